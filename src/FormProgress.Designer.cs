namespace DuplicateRemover
{
    partial class FormProgress
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.tmrRun = new System.Windows.Forms.Timer(this.components);
            this.tsCmds = new System.Windows.Forms.ToolStrip();
            this.tbtnKeepItem = new System.Windows.Forms.ToolStripButton();
            this.tbtnCheckUnchecked = new System.Windows.Forms.ToolStripButton();
            this.tbtnCheckMixed = new System.Windows.Forms.ToolStripButton();
            this.tbtnCheckChecked = new System.Windows.Forms.ToolStripButton();
            this.tsSep1 = new System.Windows.Forms.ToolStripSeparator();
            this.tbtnExcludeItemsHide = new System.Windows.Forms.ToolStripButton();
            this.tbtnExcludeGroup = new System.Windows.Forms.ToolStripButton();
            this.tbtnExcludeGroups = new System.Windows.Forms.ToolStripButton();
            this.tbtnExcludeGroupHide = new System.Windows.Forms.ToolStripButton();
            this.tsSep2 = new System.Windows.Forms.ToolStripSeparator();
            this.tbtnOpenItem = new System.Windows.Forms.ToolStripButton();
            this.tsSep3 = new System.Windows.Forms.ToolStripSeparator();
            this.tbtnExpandAll = new System.Windows.Forms.ToolStripButton();
            this.tbtnCollapseAll = new System.Windows.Forms.ToolStripButton();
            this.mnuDups = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.mnuKeepItem = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuCheckUnchecked = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuCheckMixed = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuCheckChecked = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuSep1 = new System.Windows.Forms.ToolStripSeparator();
            this.mnuExcludeItemsHide = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuExcludeGroup = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuExcludeGroups = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuExcludeGroupHide = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuSep2 = new System.Windows.Forms.ToolStripSeparator();
            this.mnuOpenItem = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuSep3 = new System.Windows.Forms.ToolStripSeparator();
            this.mnuExpandAll = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuCollapseAll = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuSep4 = new System.Windows.Forms.ToolStripSeparator();
            this.mnuCancelPopup = new System.Windows.Forms.ToolStripMenuItem();
            this.panTop = new System.Windows.Forms.Panel();
            this.lblStatus = new System.Windows.Forms.Label();
            this.pbProgress = new System.Windows.Forms.ProgressBar();
            this.splitMain = new System.Windows.Forms.SplitContainer();
            this.lvDups = new DuplicateRemover.FormProgressClasses.ListViewDups();
            this.lvReport = new DuplicateRemover.FormProgressClasses.ListViewReport();
            this.colFolder = new System.Windows.Forms.ColumnHeader();
            this.colResult = new System.Windows.Forms.ColumnHeader();
            this.panBottom = new System.Windows.Forms.Panel();
            this.btnProcess = new System.Windows.Forms.Button();
            this.btnSkip = new System.Windows.Forms.Button();
            this.btnClose = new System.Windows.Forms.Button();
            this.lang = new DuplicateRemover.CLangControl();
            this.tsCmds.SuspendLayout();
            this.mnuDups.SuspendLayout();
            this.panTop.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitMain)).BeginInit();
            this.splitMain.Panel1.SuspendLayout();
            this.splitMain.Panel2.SuspendLayout();
            this.splitMain.SuspendLayout();
            this.panBottom.SuspendLayout();
            this.SuspendLayout();
            // 
            // tmrRun
            // 
            this.tmrRun.Interval = 1;
            this.tmrRun.Tick += new System.EventHandler(this.tmrRun_Tick);
            // 
            // tsCmds
            // 
            this.tsCmds.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.tsCmds.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tbtnKeepItem,
            this.tbtnCheckUnchecked,
            this.tbtnCheckMixed,
            this.tbtnCheckChecked,
            this.tsSep1,
            this.tbtnExcludeItemsHide,
            this.tbtnExcludeGroup,
            this.tbtnExcludeGroups,
            this.tbtnExcludeGroupHide,
            this.tsSep2,
            this.tbtnOpenItem,
            this.tsSep3,
            this.tbtnExpandAll,
            this.tbtnCollapseAll});
            this.tsCmds.Location = new System.Drawing.Point(0, 0);
            this.tsCmds.Name = "tsCmds";
            this.tsCmds.Size = new System.Drawing.Size(1000, 25);
            this.tsCmds.TabIndex = 0;
            // 
            // tbtnKeepItem
            // 
            this.tbtnKeepItem.AutoToolTip = false;
            this.tbtnKeepItem.Name = "tbtnKeepItem";
            this.tbtnKeepItem.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.tbtnKeepItem.Click += new System.EventHandler(this.cmd_Click);
            // 
            // tbtnCheckUnchecked
            // 
            this.tbtnCheckUnchecked.AutoToolTip = false;
            this.tbtnCheckUnchecked.Name = "tbtnCheckUnchecked";
            this.tbtnCheckUnchecked.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.tbtnCheckUnchecked.Click += new System.EventHandler(this.cmd_Click);
            // 
            // tbtnCheckMixed
            // 
            this.tbtnCheckMixed.AutoToolTip = false;
            this.tbtnCheckMixed.Name = "tbtnCheckMixed";
            this.tbtnCheckMixed.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.tbtnCheckMixed.Click += new System.EventHandler(this.cmd_Click);
            // 
            // tbtnCheckChecked
            // 
            this.tbtnCheckChecked.AutoToolTip = false;
            this.tbtnCheckChecked.Name = "tbtnCheckChecked";
            this.tbtnCheckChecked.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.tbtnCheckChecked.Click += new System.EventHandler(this.cmd_Click);
            // 
            // tsSep1
            // 
            this.tsSep1.Name = "tsSep1";
            // 
            // tbtnExcludeItemsHide
            // 
            this.tbtnExcludeItemsHide.AutoToolTip = false;
            this.tbtnExcludeItemsHide.Name = "tbtnExcludeItemsHide";
            this.tbtnExcludeItemsHide.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.tbtnExcludeItemsHide.Click += new System.EventHandler(this.cmd_Click);
            // 
            // tbtnExcludeGroup
            // 
            this.tbtnExcludeGroup.AutoToolTip = false;
            this.tbtnExcludeGroup.Name = "tbtnExcludeGroup";
            this.tbtnExcludeGroup.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.tbtnExcludeGroup.Click += new System.EventHandler(this.cmd_Click);
            // 
            // tbtnExcludeGroups
            // 
            this.tbtnExcludeGroups.AutoToolTip = false;
            this.tbtnExcludeGroups.Name = "tbtnExcludeGroups";
            this.tbtnExcludeGroups.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.tbtnExcludeGroups.Click += new System.EventHandler(this.cmd_Click);
            // 
            // tbtnExcludeGroupHide
            // 
            this.tbtnExcludeGroupHide.AutoToolTip = false;
            this.tbtnExcludeGroupHide.Name = "tbtnExcludeGroupHide";
            this.tbtnExcludeGroupHide.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.tbtnExcludeGroupHide.Click += new System.EventHandler(this.cmd_Click);
            // 
            // tsSep2
            // 
            this.tsSep2.Name = "tsSep2";
            // 
            // tbtnOpenItem
            // 
            this.tbtnOpenItem.AutoToolTip = false;
            this.tbtnOpenItem.Name = "tbtnOpenItem";
            this.tbtnOpenItem.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.tbtnOpenItem.Click += new System.EventHandler(this.cmd_Click);
            // 
            // tsSep3
            // 
            this.tsSep3.Name = "tsSep3";
            // 
            // tbtnExpandAll
            // 
            this.tbtnExpandAll.AutoToolTip = false;
            this.tbtnExpandAll.Name = "tbtnExpandAll";
            this.tbtnExpandAll.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.tbtnExpandAll.Click += new System.EventHandler(this.cmd_Click);
            // 
            // tbtnCollapseAll
            // 
            this.tbtnCollapseAll.AutoToolTip = false;
            this.tbtnCollapseAll.Name = "tbtnCollapseAll";
            this.tbtnCollapseAll.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.tbtnCollapseAll.Click += new System.EventHandler(this.cmd_Click);
            // 
            // mnuDups
            // 
            this.mnuDups.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuKeepItem,
            this.mnuCheckUnchecked,
            this.mnuCheckMixed,
            this.mnuCheckChecked,
            this.mnuSep1,
            this.mnuExcludeItemsHide,
            this.mnuExcludeGroup,
            this.mnuExcludeGroups,
            this.mnuExcludeGroupHide,
            this.mnuSep2,
            this.mnuOpenItem,
            this.mnuSep3,
            this.mnuExpandAll,
            this.mnuCollapseAll,
            this.mnuSep4,
            this.mnuCancelPopup});
            this.mnuDups.Name = "mnuDups";
            this.mnuDups.Opening += new System.ComponentModel.CancelEventHandler(this.mnuDups_Opening);
            // 
            // mnuKeepItem
            // 
            this.mnuKeepItem.Name = "mnuKeepItem";
            this.mnuKeepItem.Click += new System.EventHandler(this.cmd_Click);
            // 
            // mnuCheckUnchecked
            // 
            this.mnuCheckUnchecked.Name = "mnuCheckUnchecked";
            this.mnuCheckUnchecked.Click += new System.EventHandler(this.cmd_Click);
            // 
            // mnuCheckMixed
            // 
            this.mnuCheckMixed.Name = "mnuCheckMixed";
            this.mnuCheckMixed.Click += new System.EventHandler(this.cmd_Click);
            // 
            // mnuCheckChecked
            // 
            this.mnuCheckChecked.Name = "mnuCheckChecked";
            this.mnuCheckChecked.Click += new System.EventHandler(this.cmd_Click);
            // 
            // mnuSep1
            // 
            this.mnuSep1.Name = "mnuSep1";
            // 
            // mnuExcludeItemsHide
            // 
            this.mnuExcludeItemsHide.Name = "mnuExcludeItemsHide";
            this.mnuExcludeItemsHide.Click += new System.EventHandler(this.cmd_Click);
            // 
            // mnuExcludeGroup
            // 
            this.mnuExcludeGroup.Name = "mnuExcludeGroup";
            this.mnuExcludeGroup.Click += new System.EventHandler(this.cmd_Click);
            // 
            // mnuExcludeGroups
            // 
            this.mnuExcludeGroups.Name = "mnuExcludeGroups";
            this.mnuExcludeGroups.Click += new System.EventHandler(this.cmd_Click);
            // 
            // mnuExcludeGroupHide
            // 
            this.mnuExcludeGroupHide.Name = "mnuExcludeGroupHide";
            this.mnuExcludeGroupHide.Click += new System.EventHandler(this.cmd_Click);
            // 
            // mnuSep2
            // 
            this.mnuSep2.Name = "mnuSep2";
            // 
            // mnuOpenItem
            // 
            this.mnuOpenItem.Name = "mnuOpenItem";
            this.mnuOpenItem.Click += new System.EventHandler(this.cmd_Click);
            // 
            // mnuSep3
            // 
            this.mnuSep3.Name = "mnuSep3";
            // 
            // mnuExpandAll
            // 
            this.mnuExpandAll.Name = "mnuExpandAll";
            this.mnuExpandAll.Click += new System.EventHandler(this.cmd_Click);
            // 
            // mnuCollapseAll
            // 
            this.mnuCollapseAll.Name = "mnuCollapseAll";
            this.mnuCollapseAll.Click += new System.EventHandler(this.cmd_Click);
            // 
            // mnuSep4
            // 
            this.mnuSep4.Name = "mnuSep4";
            // 
            // mnuCancelPopup
            // 
            this.mnuCancelPopup.Name = "mnuCancelPopup";
            this.mnuCancelPopup.Click += new System.EventHandler(this.cmd_Click);
            // 
            // panTop
            // 
            this.panTop.Controls.Add(this.pbProgress);
            this.panTop.Controls.Add(this.lblStatus);
            this.panTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.panTop.Location = new System.Drawing.Point(0, 25);
            this.panTop.Name = "panTop";
            this.panTop.Size = new System.Drawing.Size(1000, 56);
            this.panTop.TabIndex = 1;
            // 
            // lblStatus
            // 
            this.lblStatus.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblStatus.AutoEllipsis = true;
            this.lblStatus.Location = new System.Drawing.Point(12, 6);
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Size = new System.Drawing.Size(976, 22);
            this.lblStatus.TabIndex = 0;
            // 
            // pbProgress
            // 
            this.pbProgress.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pbProgress.Location = new System.Drawing.Point(12, 32);
            this.pbProgress.Name = "pbProgress";
            this.pbProgress.Size = new System.Drawing.Size(976, 16);
            this.pbProgress.TabIndex = 1;
            // 
            // splitMain
            // 
            this.splitMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitMain.Location = new System.Drawing.Point(0, 81);
            this.splitMain.Name = "splitMain";
            this.splitMain.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitMain.Panel1
            // 
            this.splitMain.Panel1.Controls.Add(this.lvDups);
            // 
            // splitMain.Panel2
            // 
            this.splitMain.Panel2.Controls.Add(this.lvReport);
            this.splitMain.Panel2Collapsed = true;
            this.splitMain.Size = new System.Drawing.Size(1000, 519);
            this.splitMain.SplitterDistance = 360;
            this.splitMain.TabIndex = 2;
            // 
            // lvDups
            // 
            this.lvDups.CheckBoxes = true;
            this.lvDups.ContextMenuStrip = this.mnuDups;
            this.lvDups.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lvDups.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lvDups.FullRowSelect = true;
            this.lvDups.HideSelection = false;
            this.lvDups.Location = new System.Drawing.Point(0, 0);
            this.lvDups.Name = "lvDups";
            this.lvDups.Size = new System.Drawing.Size(1000, 519);
            this.lvDups.TabIndex = 0;
            this.lvDups.UseCompatibleStateImageBehavior = false;
            this.lvDups.View = System.Windows.Forms.View.Details;
            this.lvDups.HeaderCheckboxStateChanged += new System.EventHandler(this.lvDups_HeaderCheckboxStateChanged);
            // 
            // lvReport
            // 
            this.lvReport.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.colFolder,
            this.colResult});
            this.lvReport.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lvReport.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lvReport.FullRowSelect = true;
            this.lvReport.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.lvReport.HideSelection = false;
            this.lvReport.Location = new System.Drawing.Point(0, 0);
            this.lvReport.MultiSelect = false;
            this.lvReport.Name = "lvReport";
            this.lvReport.Size = new System.Drawing.Size(1000, 155);
            this.lvReport.TabIndex = 0;
            this.lvReport.UseCompatibleStateImageBehavior = false;
            this.lvReport.View = System.Windows.Forms.View.Details;
            // 
            // colFolder
            // 
            this.colFolder.Text = "Folder";
            this.colFolder.Width = 240;
            // 
            // colResult
            // 
            this.colResult.Text = "Result";
            this.colResult.Width = 720;
            // 
            // panBottom
            // 
            this.panBottom.Controls.Add(this.btnProcess);
            this.panBottom.Controls.Add(this.btnSkip);
            this.panBottom.Controls.Add(this.btnClose);
            this.panBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panBottom.Location = new System.Drawing.Point(0, 600);
            this.panBottom.Name = "panBottom";
            this.panBottom.Size = new System.Drawing.Size(1000, 56);
            this.panBottom.TabIndex = 3;
            // 
            // btnProcess
            // 
            this.btnProcess.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnProcess.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnProcess.Location = new System.Drawing.Point(608, 11);
            this.btnProcess.Name = "btnProcess";
            this.btnProcess.Size = new System.Drawing.Size(140, 34);
            this.btnProcess.TabIndex = 0;
            this.btnProcess.Text = "&Process";
            this.btnProcess.UseVisualStyleBackColor = true;
            this.btnProcess.Click += new System.EventHandler(this.btnProcess_Click);
            // 
            // btnSkip
            // 
            this.btnSkip.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSkip.Location = new System.Drawing.Point(756, 11);
            this.btnSkip.Name = "btnSkip";
            this.btnSkip.Size = new System.Drawing.Size(124, 34);
            this.btnSkip.TabIndex = 1;
            this.btnSkip.Text = "&Skip Folder";
            this.btnSkip.UseVisualStyleBackColor = true;
            this.btnSkip.Click += new System.EventHandler(this.btnSkip_Click);
            // 
            // btnClose
            // 
            this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnClose.Location = new System.Drawing.Point(888, 11);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(100, 34);
            this.btnClose.TabIndex = 2;
            this.btnClose.Text = "Close";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // lang
            // 
            this.lang.BackColor = System.Drawing.Color.White;
            this.lang.Font = new System.Drawing.Font("Courier New", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.lang.Location = new System.Drawing.Point(12, 100);
            this.lang.Name = "lang";
            this.lang.Size = new System.Drawing.Size(600, 300);
            this.lang.TabIndex = 4;
            this.lang.TextOffset = new System.Drawing.Point(0, 0);
            this.lang.UnparsedTexts = new System.Collections.Generic.List<string>(new string[] {
                "KeepItem = \"Keep this item as the original\"",
                "KeepItem_t = \"Keep as Original\"",
                "CheckUnchecked = \"Check the selected items\"",
                "CheckUnchecked_t = \"Check\"",
                "CheckMixed = \"Check the selected items\"",
                "CheckMixed_t = \"Check\"",
                "CheckChecked = \"Uncheck the selected items\"",
                "CheckChecked_t = \"Uncheck\"",
                "ExcludeItemsHide = \"Exclude the selected duplicates and hide them from later searches\"",
                "ExcludeItemsHide_t = \"Exclude and Hide\"",
                "ExcludeGroup = \"Exclude this group from processing\"",
                "ExcludeGroup_t = \"Exclude Group\"",
                "ExcludeGroups = \"Exclude the selected groups from processing\"",
                "ExcludeGroups_t = \"Exclude Groups\"",
                "ExcludeGroupHide = \"Exclude this group and hide it from later searches\"",
                "ExcludeGroupHide_t = \"Hide Group\"",
                "OpenItem = \"Open the item\"",
                "OpenItem_t = \"Open\"",
                "CancelPopup = \"Cancel\"",
                "CancelPopup_t = \"Cancel\"",
                "ExpandAll = \"Expand all groups\"",
                "ExpandAll_t = \"Expand All\"",
                "CollapseAll = \"Collapse all groups\"",
                "CollapseAll_t = \"Collapse All\"",
                "OriginalPostfix = \"(original)\"",
                "colDisplayTitle = \"Subject\"",
                "colDisplayTitleC = \"Full Name\"",
                "colProcessed = \"Processed\"",
                "colLocation = \"Location\"",
                "colStartTime = \"Start\"",
                "colEndTime = \"End\"",
                "colRecurring = \"Recurring\"",
                "colReminder = \"Reminder\"",
                "colAllDayEvent = \"All Day Event\"",
                "colFolder = \"Folder\"",
                "colModified = \"Modified\"",
                "colEmail = \"E-mail\"",
                "colCompany = \"Company\"",
                "colMobilePhone = \"Mobile Phone\"",
                "colBusinessPhone = \"Business Phone\"",
                "colHomePhone = \"Home Phone\"",
                "colBusinessFax = \"Business Fax\"",
                "colIMAddress = \"IM Address\"",
                "colPhoto = \"Photo\"",
                "colAttachment = \"Attachment\"",
                "colEntryType = \"Entry Type\"",
                "colDuration = \"Duration\"",
                "colFrom = \"From\"",
                "colTo = \"To\"",
                "colReceived = \"Received\"",
                "colSentOn = \"Sent\"",
                "colSize = \"Size\"",
                "colFlagStatus = \"Flag Status\"",
                "colCreated = \"Created\"",
                "colCategories = \"Categories\"",
                "colNoteColor = \"Color\"",
                "colContacts = \"Contacts\"",
                "colStartDate = \"Start Date\"",
                "colDueDate = \"Due Date\"",
                "colStatus = \"Status\"",
                "colPercentComplete = \"% Complete\"",
                "colPriority = \"Priority\"",
                "ReportFormat0 = \"No duplicates among {0} items\"",
                "ReportFormat = \"{0} duplicates found, {1} {2}, {3} items updated; {4} items in the folder\"",
                "ReportFormatDeletedSoft = \"moved to Deleted Items\"",
                "ReportFormatDeletedHard = \"deleted permanently\"",
                "ReportFormatMoved = \"moved to the folder\"",
                "ReportFormatFlagged = \"flagged\"",
                "ReportFormatCategorized = \"categorized\"",
                "ReportFormatDL = \"{0} distribution lists with duplicate members, {1} cleaned up, {2} members removed; {3} distribution lists in the folder\"",
                "DLs = \"Distribution Lists\"",
                "StatusSearching = \"Searching for duplicates in '{0}': {1}%\"",
                "StatusProcessing = \"Processing the checked duplicates: {0}%\"",
                "StatusReview = \"{0} group(s) with {1} duplicate(s) found. Check the duplicates to process and click Process.\"",
                "StatusDone = \"Finished: {0} of {1} duplicate(s) processed.\"",
                "StatusNothingFound = \"No duplicates found.\"",
                "StatusCancelled = \"Cancelled.\"",
                "StatusCancelling = \"Cancelling...\"",
                "btnClose_Cancel = \"Cancel\"",
                "btnClose_Close = \"Close\""});
            this.lang.Visible = false;
            // 
            // FormProgress
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(1000, 656);
            this.Controls.Add(this.splitMain);
            this.Controls.Add(this.panTop);
            this.Controls.Add(this.tsCmds);
            this.Controls.Add(this.panBottom);
            this.Controls.Add(this.lang);
            this.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.MinimumSize = new System.Drawing.Size(640, 420);
            this.Name = "FormProgress";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Duplicate Remover - Review Duplicates";
            this.tsCmds.ResumeLayout(false);
            this.tsCmds.PerformLayout();
            this.mnuDups.ResumeLayout(false);
            this.panTop.ResumeLayout(false);
            this.splitMain.Panel1.ResumeLayout(false);
            this.splitMain.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitMain)).EndInit();
            this.splitMain.ResumeLayout(false);
            this.panBottom.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Timer tmrRun;
        private System.Windows.Forms.ToolStrip tsCmds;
        private System.Windows.Forms.ToolStripButton tbtnKeepItem;
        private System.Windows.Forms.ToolStripButton tbtnCheckUnchecked;
        private System.Windows.Forms.ToolStripButton tbtnCheckMixed;
        private System.Windows.Forms.ToolStripButton tbtnCheckChecked;
        private System.Windows.Forms.ToolStripSeparator tsSep1;
        private System.Windows.Forms.ToolStripButton tbtnExcludeItemsHide;
        private System.Windows.Forms.ToolStripButton tbtnExcludeGroup;
        private System.Windows.Forms.ToolStripButton tbtnExcludeGroups;
        private System.Windows.Forms.ToolStripButton tbtnExcludeGroupHide;
        private System.Windows.Forms.ToolStripSeparator tsSep2;
        private System.Windows.Forms.ToolStripButton tbtnOpenItem;
        private System.Windows.Forms.ToolStripSeparator tsSep3;
        private System.Windows.Forms.ToolStripButton tbtnExpandAll;
        private System.Windows.Forms.ToolStripButton tbtnCollapseAll;
        private System.Windows.Forms.ContextMenuStrip mnuDups;
        private System.Windows.Forms.ToolStripMenuItem mnuKeepItem;
        private System.Windows.Forms.ToolStripMenuItem mnuCheckUnchecked;
        private System.Windows.Forms.ToolStripMenuItem mnuCheckMixed;
        private System.Windows.Forms.ToolStripMenuItem mnuCheckChecked;
        private System.Windows.Forms.ToolStripSeparator mnuSep1;
        private System.Windows.Forms.ToolStripMenuItem mnuExcludeItemsHide;
        private System.Windows.Forms.ToolStripMenuItem mnuExcludeGroup;
        private System.Windows.Forms.ToolStripMenuItem mnuExcludeGroups;
        private System.Windows.Forms.ToolStripMenuItem mnuExcludeGroupHide;
        private System.Windows.Forms.ToolStripSeparator mnuSep2;
        private System.Windows.Forms.ToolStripMenuItem mnuOpenItem;
        private System.Windows.Forms.ToolStripSeparator mnuSep3;
        private System.Windows.Forms.ToolStripMenuItem mnuExpandAll;
        private System.Windows.Forms.ToolStripMenuItem mnuCollapseAll;
        private System.Windows.Forms.ToolStripSeparator mnuSep4;
        private System.Windows.Forms.ToolStripMenuItem mnuCancelPopup;
        private System.Windows.Forms.Panel panTop;
        private System.Windows.Forms.Label lblStatus;
        private System.Windows.Forms.ProgressBar pbProgress;
        private System.Windows.Forms.SplitContainer splitMain;
        private DuplicateRemover.FormProgressClasses.ListViewDups lvDups;
        private DuplicateRemover.FormProgressClasses.ListViewReport lvReport;
        private System.Windows.Forms.ColumnHeader colFolder;
        private System.Windows.Forms.ColumnHeader colResult;
        private System.Windows.Forms.Panel panBottom;
        private System.Windows.Forms.Button btnProcess;
        private System.Windows.Forms.Button btnSkip;
        private System.Windows.Forms.Button btnClose;
        private CLangControl lang;
    }
}
