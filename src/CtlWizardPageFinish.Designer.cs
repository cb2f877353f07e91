namespace DuplicateRemover
{
    partial class CtlWizardPageFinish
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CtlWizardPageFinish));
            this.sepDebug2 = new System.Windows.Forms.ToolStripSeparator();
            this.mnuDebug = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.mnuDebugTrial = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuDebugActivatedOnThisPage = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuDebugActivated = new System.Windows.Forms.ToolStripMenuItem();
            this.sepDebug1 = new System.Windows.Forms.ToolStripSeparator();
            this.mnuDebugHideConflicts = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuDebugShowConflicts = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuDebugEditStats = new System.Windows.Forms.ToolStripMenuItem();
            this.tmrOnAfterPageEnter = new System.Windows.Forms.Timer(this.components);
            this.lnkDetectedJunks = new CLinkLabel();
            this.StatsTV = new System.Windows.Forms.Panel();
            this.StatsTV_rtf = new System.Windows.Forms.RichTextBox();
            this.StatsTV_lblFound = new System.Windows.Forms.Label();
            this.NoteConflicts = new System.Windows.Forms.Panel();
            this.btnMergeConflicts = new System.Windows.Forms.Button();
            this.NoteConflicts_lbl1 = new System.Windows.Forms.Label();
            this.picBanner = new System.Windows.Forms.PictureBox();
            this.lnkNoteDeletedFB = new CLinkLabel();
            this.lang = new CLangControl();
            this.lnkNoteDeletedSC = new CLinkLabel();
            this.StatsSC = new System.Windows.Forms.Panel();
            this.StatsSC_lblProcessed = new System.Windows.Forms.Label();
            this.StatsSC_lblFound = new System.Windows.Forms.Label();
            this.StatsEmptySC = new System.Windows.Forms.Panel();
            this.StatsEmptySC_lblFound = new System.Windows.Forms.Label();
            this.lnkNoteDeleted = new CLinkLabel();
            this.lnkNoteDeletedJC = new CLinkLabel();
            this.StatsJC = new System.Windows.Forms.Panel();
            this.StatsJC_lblProcessed = new System.Windows.Forms.Label();
            this.StatsJC_lblFound = new System.Windows.Forms.Label();
            this.StatsEmptyJC = new System.Windows.Forms.Panel();
            this.StatsEmptyJC_lblFound = new System.Windows.Forms.Label();
            this.ctlFolder = new CtlFolder();
            this.StatsFV = new System.Windows.Forms.Panel();
            this.StatsFV_lblProcessed = new System.Windows.Forms.Label();
            this.StatsFV_lblFound = new System.Windows.Forms.Label();
            this.StatsFV_lnkProcessed = new CLinkLabel();
            this.lblCompleted = new System.Windows.Forms.Label();
            this.StatsEmpty = new System.Windows.Forms.Panel();
            this.StatsEmpty_lnkNote = new CLinkLabel();
            this.StatsEmpty_lblFound = new System.Windows.Forms.Label();
            this.NoteActivated = new System.Windows.Forms.Panel();
            this.NoteActivated_lnk1 = new CLinkLabel();
            this.NoteActivated_lbl0 = new System.Windows.Forms.Label();
            this.NoteTrial = new System.Windows.Forms.Panel();
            this.NoteTrial_lnk1 = new CLinkLabel();
            this.NoteTrial_lbl0 = new System.Windows.Forms.Label();
            this.mnuDebug.SuspendLayout();
            this.StatsTV.SuspendLayout();
            this.NoteConflicts.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picBanner)).BeginInit();
            this.StatsSC.SuspendLayout();
            this.StatsEmptySC.SuspendLayout();
            this.StatsJC.SuspendLayout();
            this.StatsEmptyJC.SuspendLayout();
            this.StatsFV.SuspendLayout();
            this.StatsEmpty.SuspendLayout();
            this.NoteActivated.SuspendLayout();
            this.NoteTrial.SuspendLayout();
            this.SuspendLayout();
            // 
            // sepDebug2
            // 
            this.sepDebug2.Name = "sepDebug2";
            this.sepDebug2.Size = new System.Drawing.Size(255, 6);
            // 
            // mnuDebug
            // 
            this.mnuDebug.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuDebugTrial,
            this.mnuDebugActivatedOnThisPage,
            this.mnuDebugActivated,
            this.sepDebug1,
            this.mnuDebugHideConflicts,
            this.mnuDebugShowConflicts,
            this.sepDebug2,
            this.mnuDebugEditStats});
            this.mnuDebug.Name = "mnuDebug";
            this.mnuDebug.Size = new System.Drawing.Size(259, 148);
            // 
            // mnuDebugTrial
            // 
            this.mnuDebugTrial.Name = "mnuDebugTrial";
            this.mnuDebugTrial.Size = new System.Drawing.Size(258, 22);
            this.mnuDebugTrial.Text = "Trial";
            this.mnuDebugTrial.Click += new System.EventHandler(this.mnuDebugTrial_Click);
            // 
            // mnuDebugActivatedOnThisPage
            // 
            this.mnuDebugActivatedOnThisPage.Name = "mnuDebugActivatedOnThisPage";
            this.mnuDebugActivatedOnThisPage.Size = new System.Drawing.Size(258, 22);
            this.mnuDebugActivatedOnThisPage.Text = "Full version(activated on this page)";
            this.mnuDebugActivatedOnThisPage.Click += new System.EventHandler(this.mnuDebugActivatedOnThisPage_Click);
            // 
            // mnuDebugActivated
            // 
            this.mnuDebugActivated.Name = "mnuDebugActivated";
            this.mnuDebugActivated.Size = new System.Drawing.Size(258, 22);
            this.mnuDebugActivated.Text = "Full version";
            this.mnuDebugActivated.Click += new System.EventHandler(this.mnuDebugActivated_Click);
            // 
            // sepDebug1
            // 
            this.sepDebug1.Name = "sepDebug1";
            this.sepDebug1.Size = new System.Drawing.Size(255, 6);
            // 
            // mnuDebugHideConflicts
            // 
            this.mnuDebugHideConflicts.Name = "mnuDebugHideConflicts";
            this.mnuDebugHideConflicts.Size = new System.Drawing.Size(258, 22);
            this.mnuDebugHideConflicts.Text = "Hide Conflicts";
            this.mnuDebugHideConflicts.Click += new System.EventHandler(this.mnuDebugHideConflicts_Click);
            // 
            // mnuDebugShowConflicts
            // 
            this.mnuDebugShowConflicts.Name = "mnuDebugShowConflicts";
            this.mnuDebugShowConflicts.Size = new System.Drawing.Size(258, 22);
            this.mnuDebugShowConflicts.Text = "Show Conflicts";
            this.mnuDebugShowConflicts.Click += new System.EventHandler(this.mnuDebugShowConflicts_Click);
            // 
            // mnuDebugEditStats
            // 
            this.mnuDebugEditStats.Name = "mnuDebugEditStats";
            this.mnuDebugEditStats.Size = new System.Drawing.Size(258, 22);
            this.mnuDebugEditStats.Text = "Edit Stats";
            this.mnuDebugEditStats.Click += new System.EventHandler(this.mnuDebugEditStats_Click);
            // 
            // tmrOnAfterPageEnter
            // 
            this.tmrOnAfterPageEnter.Interval = 1;
            this.tmrOnAfterPageEnter.Tick += new System.EventHandler(this.OnAfterPageEnter);
            // 
            // lnkDetectedJunks
            // 
            this.lnkDetectedJunks.AutoSize = true;
            this.lnkDetectedJunks.LinkArea = new System.Windows.Forms.LinkArea(0, 0);
            this.lnkDetectedJunks.Location = new System.Drawing.Point(56, 188);
            this.lnkDetectedJunks.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lnkDetectedJunks.Name = "lnkDetectedJunks";
            this.lnkDetectedJunks.Size = new System.Drawing.Size(432, 21);
            this.lnkDetectedJunks.TabIndex = 37;
            this.lnkDetectedJunks.Text = "<link>%d possible junk contact(s)</link> were not removed.";
            this.lnkDetectedJunks.Visible = false;
            this.lnkDetectedJunks.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkDetectedJunks_LinkClicked);
            // 
            // StatsTV
            // 
            this.StatsTV.Controls.Add(this.StatsTV_rtf);
            this.StatsTV.Controls.Add(this.StatsTV_lblFound);
            this.StatsTV.Location = new System.Drawing.Point(766, 123);
            this.StatsTV.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.StatsTV.Name = "StatsTV";
            this.StatsTV.Size = new System.Drawing.Size(244, 69);
            this.StatsTV.TabIndex = 23;
            this.StatsTV.Visible = false;
            // 
            // StatsTV_rtf
            // 
            this.StatsTV_rtf.BackColor = System.Drawing.SystemColors.Window;
            this.StatsTV_rtf.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.StatsTV_rtf.Cursor = System.Windows.Forms.Cursors.Default;
            this.StatsTV_rtf.Location = new System.Drawing.Point(26, 34);
            this.StatsTV_rtf.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.StatsTV_rtf.Name = "StatsTV_rtf";
            this.StatsTV_rtf.ReadOnly = true;
            this.StatsTV_rtf.Size = new System.Drawing.Size(555, 23);
            this.StatsTV_rtf.TabIndex = 8;
            this.StatsTV_rtf.TabStop = false;
            this.StatsTV_rtf.Text = "0* merged, 0* deleted.";
            // 
            // StatsTV_lblFound
            // 
            this.StatsTV_lblFound.AutoSize = true;
            this.StatsTV_lblFound.Font = new System.Drawing.Font("Segoe UI Semibold", 15.75F, System.Drawing.FontStyle.Bold);
            this.StatsTV_lblFound.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(20)))), ((int)(((byte)(51)))), ((int)(((byte)(156)))));
            this.StatsTV_lblFound.Location = new System.Drawing.Point(4, 0);
            this.StatsTV_lblFound.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.StatsTV_lblFound.Name = "StatsTV_lblFound";
            this.StatsTV_lblFound.Size = new System.Drawing.Size(230, 30);
            this.StatsTV_lblFound.TabIndex = 2;
            this.StatsTV_lblFound.Text = "<f> duplicate(s) found";
            // 
            // NoteConflicts
            // 
            this.NoteConflicts.Controls.Add(this.btnMergeConflicts);
            this.NoteConflicts.Controls.Add(this.NoteConflicts_lbl1);
            this.NoteConflicts.Location = new System.Drawing.Point(1499, 223);
            this.NoteConflicts.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.NoteConflicts.Name = "NoteConflicts";
            this.NoteConflicts.Size = new System.Drawing.Size(725, 69);
            this.NoteConflicts.TabIndex = 27;
            // 
            // btnMergeConflicts
            // 
            this.btnMergeConflicts.BackColor = System.Drawing.SystemColors.Control;
            this.btnMergeConflicts.Location = new System.Drawing.Point(418, 24);
            this.btnMergeConflicts.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.btnMergeConflicts.Name = "btnMergeConflicts";
            this.btnMergeConflicts.Size = new System.Drawing.Size(207, 39);
            this.btnMergeConflicts.TabIndex = 1;
            this.btnMergeConflicts.Text = "Merge Conflicting Items...";
            this.btnMergeConflicts.UseVisualStyleBackColor = true;
            this.btnMergeConflicts.Click += new System.EventHandler(this.btnMergeConflicts_Click);
            // 
            // NoteConflicts_lbl1
            // 
            this.NoteConflicts_lbl1.AutoSize = true;
            this.NoteConflicts_lbl1.Location = new System.Drawing.Point(3, 0);
            this.NoteConflicts_lbl1.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.NoteConflicts_lbl1.Name = "NoteConflicts_lbl1";
            this.NoteConflicts_lbl1.Size = new System.Drawing.Size(450, 21);
            this.NoteConflicts_lbl1.TabIndex = 0;
            this.NoteConflicts_lbl1.Text = "Some duplicate items were not merged due to conflicting fields.";
            // 
            // picBanner
            // 
            this.picBanner.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.picBanner.Image = global::DuplicateRemover.Properties.Resources.FreeVersionBanner_784x80_EN;
            this.picBanner.Location = new System.Drawing.Point(0, 392);
            this.picBanner.Name = "picBanner";
            this.picBanner.Size = new System.Drawing.Size(2784, 80);
            this.picBanner.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.picBanner.TabIndex = 46;
            this.picBanner.TabStop = false;
            this.picBanner.Click += new System.EventHandler(this.picBanner_Click);
            // 
            // lnkNoteDeletedFB
            // 
            this.lnkNoteDeletedFB.AutoSize = true;
            this.lnkNoteDeletedFB.LinkArea = new System.Windows.Forms.LinkArea(0, 0);
            this.lnkNoteDeletedFB.Location = new System.Drawing.Point(1993, 199);
            this.lnkNoteDeletedFB.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lnkNoteDeletedFB.Name = "lnkNoteDeletedFB";
            this.lnkNoteDeletedFB.Size = new System.Drawing.Size(684, 21);
            this.lnkNoteDeletedFB.TabIndex = 45;
            this.lnkNoteDeletedFB.Text = "To restore data just go to <link>Folder Backup tab</link>, click \"Restore\" and select backup copy.";
            this.lnkNoteDeletedFB.Visible = false;
            this.lnkNoteDeletedFB.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkNoteDeletedFB_LinkClicked);
            // 
            // lang
            // 
            this.lang.BackColor = System.Drawing.Color.White;
            this.lang.Font = new System.Drawing.Font("Courier New", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.lang.Location = new System.Drawing.Point(766, 3);
            this.lang.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.lang.Name = "lang";
            this.lang.Size = new System.Drawing.Size(670, 114);
            this.lang.TabIndex = 35;
            this.lang.TextOffset = new System.Drawing.Point(0, 0);
            this.lang.UnparsedTexts = ((System.Collections.Generic.List<string>)(resources.GetObject("lang.UnparsedTexts")));
            this.lang.Visible = false;
            // 
            // lnkNoteDeletedSC
            // 
            this.lnkNoteDeletedSC.AutoSize = true;
            this.lnkNoteDeletedSC.LinkArea = new System.Windows.Forms.LinkArea(0, 0);
            this.lnkNoteDeletedSC.Location = new System.Drawing.Point(1421, 199);
            this.lnkNoteDeletedSC.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lnkNoteDeletedSC.Name = "lnkNoteDeletedSC";
            this.lnkNoteDeletedSC.Size = new System.Drawing.Size(547, 21);
            this.lnkNoteDeletedSC.TabIndex = 44;
            this.lnkNoteDeletedSC.Text = "All removed similar contacts have been backed up in the <link>folder</link>.";
            this.lnkNoteDeletedSC.Visible = false;
            this.lnkNoteDeletedSC.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkNoteDeletedSC_LinkClicked);
            // 
            // StatsSC
            // 
            this.StatsSC.Controls.Add(this.StatsSC_lblProcessed);
            this.StatsSC.Controls.Add(this.StatsSC_lblFound);
            this.StatsSC.Location = new System.Drawing.Point(2326, 120);
            this.StatsSC.Margin = new System.Windows.Forms.Padding(0);
            this.StatsSC.Name = "StatsSC";
            this.StatsSC.Size = new System.Drawing.Size(292, 69);
            this.StatsSC.TabIndex = 43;
            this.StatsSC.Visible = false;
            // 
            // StatsSC_lblProcessed
            // 
            this.StatsSC_lblProcessed.AutoSize = true;
            this.StatsSC_lblProcessed.Location = new System.Drawing.Point(26, 34);
            this.StatsSC_lblProcessed.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.StatsSC_lblProcessed.Name = "StatsSC_lblProcessed";
            this.StatsSC_lblProcessed.Size = new System.Drawing.Size(200, 21);
            this.StatsSC_lblProcessed.TabIndex = 8;
            this.StatsSC_lblProcessed.Text = "<m> merged, <d> deleted.";
            // 
            // StatsSC_lblFound
            // 
            this.StatsSC_lblFound.AutoSize = true;
            this.StatsSC_lblFound.Font = new System.Drawing.Font("Segoe UI Semibold", 15.75F, System.Drawing.FontStyle.Bold);
            this.StatsSC_lblFound.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(20)))), ((int)(((byte)(51)))), ((int)(((byte)(156)))));
            this.StatsSC_lblFound.Location = new System.Drawing.Point(4, 0);
            this.StatsSC_lblFound.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.StatsSC_lblFound.Name = "StatsSC_lblFound";
            this.StatsSC_lblFound.Size = new System.Drawing.Size(282, 30);
            this.StatsSC_lblFound.TabIndex = 0;
            this.StatsSC_lblFound.Text = "<f> similar contact(s) found";
            // 
            // StatsEmptySC
            // 
            this.StatsEmptySC.Controls.Add(this.StatsEmptySC_lblFound);
            this.StatsEmptySC.Location = new System.Drawing.Point(2054, 120);
            this.StatsEmptySC.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.StatsEmptySC.Name = "StatsEmptySC";
            this.StatsEmptySC.Size = new System.Drawing.Size(268, 69);
            this.StatsEmptySC.TabIndex = 42;
            this.StatsEmptySC.Visible = false;
            // 
            // StatsEmptySC_lblFound
            // 
            this.StatsEmptySC_lblFound.AutoSize = true;
            this.StatsEmptySC_lblFound.Font = new System.Drawing.Font("Segoe UI Semibold", 15.75F, System.Drawing.FontStyle.Bold);
            this.StatsEmptySC_lblFound.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(20)))), ((int)(((byte)(51)))), ((int)(((byte)(156)))));
            this.StatsEmptySC_lblFound.Location = new System.Drawing.Point(4, 0);
            this.StatsEmptySC_lblFound.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.StatsEmptySC_lblFound.Name = "StatsEmptySC_lblFound";
            this.StatsEmptySC_lblFound.Size = new System.Drawing.Size(260, 30);
            this.StatsEmptySC_lblFound.TabIndex = 1;
            this.StatsEmptySC_lblFound.Text = "No similar contacts found";
            // 
            // lnkNoteDeleted
            // 
            this.lnkNoteDeleted.AutoSize = true;
            this.lnkNoteDeleted.LinkArea = new System.Windows.Forms.LinkArea(0, 0);
            this.lnkNoteDeleted.Location = new System.Drawing.Point(35, 211);
            this.lnkNoteDeleted.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lnkNoteDeleted.Name = "lnkNoteDeleted";
            this.lnkNoteDeleted.Size = new System.Drawing.Size(543, 21);
            this.lnkNoteDeleted.TabIndex = 24;
            this.lnkNoteDeleted.Text = "All removed duplicates have been backed up in the <link>{FN}</link> folder.";
            this.lnkNoteDeleted.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkNoteDeleted_LinkClicked);
            // 
            // lnkNoteDeletedJC
            // 
            this.lnkNoteDeletedJC.AutoSize = true;
            this.lnkNoteDeletedJC.LinkArea = new System.Windows.Forms.LinkArea(0, 0);
            this.lnkNoteDeletedJC.Location = new System.Drawing.Point(762, 199);
            this.lnkNoteDeletedJC.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lnkNoteDeletedJC.Name = "lnkNoteDeletedJC";
            this.lnkNoteDeletedJC.Size = new System.Drawing.Size(629, 21);
            this.lnkNoteDeletedJC.TabIndex = 40;
            this.lnkNoteDeletedJC.Text = "All removed junk contacts have been backed up in the <link>Deleted Items</link> folder.";
            this.lnkNoteDeletedJC.Visible = false;
            this.lnkNoteDeletedJC.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkNoteDeletedJC_LinkClicked);
            // 
            // StatsJC
            // 
            this.StatsJC.Controls.Add(this.StatsJC_lblProcessed);
            this.StatsJC.Controls.Add(this.StatsJC_lblFound);
            this.StatsJC.Location = new System.Drawing.Point(1780, 120);
            this.StatsJC.Margin = new System.Windows.Forms.Padding(0);
            this.StatsJC.Name = "StatsJC";
            this.StatsJC.Size = new System.Drawing.Size(270, 69);
            this.StatsJC.TabIndex = 39;
            this.StatsJC.Visible = false;
            // 
            // StatsJC_lblProcessed
            // 
            this.StatsJC_lblProcessed.AutoSize = true;
            this.StatsJC_lblProcessed.Location = new System.Drawing.Point(26, 34);
            this.StatsJC_lblProcessed.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.StatsJC_lblProcessed.Name = "StatsJC_lblProcessed";
            this.StatsJC_lblProcessed.Size = new System.Drawing.Size(183, 21);
            this.StatsJC_lblProcessed.TabIndex = 8;
            this.StatsJC_lblProcessed.Text = "<e> edited, <d> deleted.";
            // 
            // StatsJC_lblFound
            // 
            this.StatsJC_lblFound.AutoSize = true;
            this.StatsJC_lblFound.Font = new System.Drawing.Font("Segoe UI Semibold", 15.75F, System.Drawing.FontStyle.Bold);
            this.StatsJC_lblFound.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(20)))), ((int)(((byte)(51)))), ((int)(((byte)(156)))));
            this.StatsJC_lblFound.Location = new System.Drawing.Point(4, 0);
            this.StatsJC_lblFound.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.StatsJC_lblFound.Name = "StatsJC_lblFound";
            this.StatsJC_lblFound.Size = new System.Drawing.Size(260, 30);
            this.StatsJC_lblFound.TabIndex = 0;
            this.StatsJC_lblFound.Text = "<f> junk contact(s) found";
            // 
            // StatsEmptyJC
            // 
            this.StatsEmptyJC.Controls.Add(this.StatsEmptyJC_lblFound);
            this.StatsEmptyJC.Location = new System.Drawing.Point(1529, 123);
            this.StatsEmptyJC.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.StatsEmptyJC.Name = "StatsEmptyJC";
            this.StatsEmptyJC.Size = new System.Drawing.Size(247, 69);
            this.StatsEmptyJC.TabIndex = 38;
            this.StatsEmptyJC.Visible = false;
            // 
            // StatsEmptyJC_lblFound
            // 
            this.StatsEmptyJC_lblFound.AutoSize = true;
            this.StatsEmptyJC_lblFound.Font = new System.Drawing.Font("Segoe UI Semibold", 15.75F, System.Drawing.FontStyle.Bold);
            this.StatsEmptyJC_lblFound.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(20)))), ((int)(((byte)(51)))), ((int)(((byte)(156)))));
            this.StatsEmptyJC_lblFound.Location = new System.Drawing.Point(4, 0);
            this.StatsEmptyJC_lblFound.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.StatsEmptyJC_lblFound.Name = "StatsEmptyJC_lblFound";
            this.StatsEmptyJC_lblFound.Size = new System.Drawing.Size(238, 30);
            this.StatsEmptyJC_lblFound.TabIndex = 1;
            this.StatsEmptyJC_lblFound.Text = "No junk contacts found";
            // 
            // ctlFolder
            // 
            this.ctlFolder.BackColor = System.Drawing.SystemColors.Window;
            this.ctlFolder.FolderFont = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.ctlFolder.FolderPath = "Hello\\World";
            this.ctlFolder.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.ctlFolder.ItemType = -1;
            this.ctlFolder.Location = new System.Drawing.Point(30, 69);
            this.ctlFolder.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.ctlFolder.Name = "ctlFolder";
            this.ctlFolder.Size = new System.Drawing.Size(728, 54);
            this.ctlFolder.TabIndex = 34;
            this.ctlFolder.TabStop = false;
            // 
            // StatsFV
            // 
            this.StatsFV.Controls.Add(this.StatsFV_lblProcessed);
            this.StatsFV.Controls.Add(this.StatsFV_lblFound);
            this.StatsFV.Controls.Add(this.StatsFV_lnkProcessed);
            this.StatsFV.Location = new System.Drawing.Point(1021, 123);
            this.StatsFV.Margin = new System.Windows.Forms.Padding(0);
            this.StatsFV.Name = "StatsFV";
            this.StatsFV.Size = new System.Drawing.Size(504, 69);
            this.StatsFV.TabIndex = 21;
            this.StatsFV.Visible = false;
            // 
            // StatsFV_lblProcessed
            // 
            this.StatsFV_lblProcessed.AutoSize = true;
            this.StatsFV_lblProcessed.Location = new System.Drawing.Point(26, 34);
            this.StatsFV_lblProcessed.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.StatsFV_lblProcessed.Name = "StatsFV_lblProcessed";
            this.StatsFV_lblProcessed.Size = new System.Drawing.Size(200, 21);
            this.StatsFV_lblProcessed.TabIndex = 8;
            this.StatsFV_lblProcessed.Text = "<m> merged, <d> deleted.";
            // 
            // StatsFV_lblFound
            // 
            this.StatsFV_lblFound.AutoSize = true;
            this.StatsFV_lblFound.Font = new System.Drawing.Font("Segoe UI Semibold", 15.75F, System.Drawing.FontStyle.Bold);
            this.StatsFV_lblFound.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(20)))), ((int)(((byte)(51)))), ((int)(((byte)(156)))));
            this.StatsFV_lblFound.Location = new System.Drawing.Point(4, 0);
            this.StatsFV_lblFound.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.StatsFV_lblFound.Name = "StatsFV_lblFound";
            this.StatsFV_lblFound.Size = new System.Drawing.Size(230, 30);
            this.StatsFV_lblFound.TabIndex = 0;
            this.StatsFV_lblFound.Text = "<f> duplicate(s) found";
            // 
            // StatsFV_lnkProcessed
            // 
            this.StatsFV_lnkProcessed.AutoSize = true;
            this.StatsFV_lnkProcessed.LinkArea = new System.Windows.Forms.LinkArea(0, 0);
            this.StatsFV_lnkProcessed.Location = new System.Drawing.Point(26, 34);
            this.StatsFV_lnkProcessed.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.StatsFV_lnkProcessed.Name = "StatsFV_lnkProcessed";
            this.StatsFV_lnkProcessed.Size = new System.Drawing.Size(470, 21);
            this.StatsFV_lnkProcessed.TabIndex = 7;
            this.StatsFV_lnkProcessed.Text = "<m> merged, <d> deleted, <c> <link>conflict(s)</link> detected.";
            this.StatsFV_lnkProcessed.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.StatsFV_lnkProcessed_LinkClicked);
            // 
            // lblCompleted
            // 
            this.lblCompleted.AutoSize = true;
            this.lblCompleted.Location = new System.Drawing.Point(26, 36);
            this.lblCompleted.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblCompleted.Name = "lblCompleted";
            this.lblCompleted.Size = new System.Drawing.Size(137, 21);
            this.lblCompleted.TabIndex = 19;
            this.lblCompleted.Text = "Search completed.";
            // 
            // StatsEmpty
            // 
            this.StatsEmpty.Controls.Add(this.StatsEmpty_lnkNote);
            this.StatsEmpty.Controls.Add(this.StatsEmpty_lblFound);
            this.StatsEmpty.Location = new System.Drawing.Point(30, 132);
            this.StatsEmpty.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.StatsEmpty.Name = "StatsEmpty";
            this.StatsEmpty.Size = new System.Drawing.Size(728, 69);
            this.StatsEmpty.TabIndex = 22;
            // 
            // StatsEmpty_lnkNote
            // 
            this.StatsEmpty_lnkNote.AutoSize = true;
            this.StatsEmpty_lnkNote.LinkArea = new System.Windows.Forms.LinkArea(0, 0);
            this.StatsEmpty_lnkNote.Location = new System.Drawing.Point(26, 34);
            this.StatsEmpty_lnkNote.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.StatsEmpty_lnkNote.Name = "StatsEmpty_lnkNote";
            this.StatsEmpty_lnkNote.Size = new System.Drawing.Size(518, 21);
            this.StatsEmpty_lnkNote.TabIndex = 2;
            this.StatsEmpty_lnkNote.Text = "To search for duplicates in another folder click <link>New Search</link>.";
            this.StatsEmpty_lnkNote.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.StatsEmpty_lnkNote_LinkClicked);
            // 
            // StatsEmpty_lblFound
            // 
            this.StatsEmpty_lblFound.AutoSize = true;
            this.StatsEmpty_lblFound.Font = new System.Drawing.Font("Segoe UI Semibold", 15.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.StatsEmpty_lblFound.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(20)))), ((int)(((byte)(51)))), ((int)(((byte)(156)))));
            this.StatsEmpty_lblFound.Location = new System.Drawing.Point(4, 0);
            this.StatsEmpty_lblFound.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.StatsEmpty_lblFound.Name = "StatsEmpty_lblFound";
            this.StatsEmpty_lblFound.Size = new System.Drawing.Size(208, 30);
            this.StatsEmpty_lblFound.TabIndex = 1;
            this.StatsEmpty_lblFound.Text = "No duplicates found";
            // 
            // NoteActivated
            // 
            this.NoteActivated.Controls.Add(this.NoteActivated_lnk1);
            this.NoteActivated.Controls.Add(this.NoteActivated_lbl0);
            this.NoteActivated.Location = new System.Drawing.Point(766, 223);
            this.NoteActivated.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.NoteActivated.Name = "NoteActivated";
            this.NoteActivated.Size = new System.Drawing.Size(725, 69);
            this.NoteActivated.TabIndex = 26;
            // 
            // NoteActivated_lnk1
            // 
            this.NoteActivated_lnk1.AutoSize = true;
            this.NoteActivated_lnk1.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.NoteActivated_lnk1.LinkArea = new System.Windows.Forms.LinkArea(0, 0);
            this.NoteActivated_lnk1.Location = new System.Drawing.Point(23, 0);
            this.NoteActivated_lnk1.Margin = new System.Windows.Forms.Padding(0, 0, 4, 0);
            this.NoteActivated_lnk1.Name = "NoteActivated_lnk1";
            this.NoteActivated_lnk1.Size = new System.Drawing.Size(646, 21);
            this.NoteActivated_lnk1.TabIndex = 2;
            this.NoteActivated_lnk1.Text = "Sample Duplicate Remover activated. <link>Click here</link> to remove duplicates.";
            this.NoteActivated_lnk1.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.NoteActivated_lnk1_LinkClicked);
            // 
            // NoteActivated_lbl0
            // 
            this.NoteActivated_lbl0.AutoSize = true;
            this.NoteActivated_lbl0.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Bold);
            this.NoteActivated_lbl0.ForeColor = System.Drawing.Color.Red;
            this.NoteActivated_lbl0.Location = new System.Drawing.Point(0, 0);
            this.NoteActivated_lbl0.Margin = new System.Windows.Forms.Padding(0, 0, 4, 0);
            this.NoteActivated_lbl0.Name = "NoteActivated_lbl0";
            this.NoteActivated_lbl0.Size = new System.Drawing.Size(27, 21);
            this.NoteActivated_lbl0.TabIndex = 1;
            this.NoteActivated_lbl0.Text = "* -";
            // 
            // NoteTrial
            // 
            this.NoteTrial.Controls.Add(this.NoteTrial_lnk1);
            this.NoteTrial.Controls.Add(this.NoteTrial_lbl0);
            this.NoteTrial.Location = new System.Drawing.Point(33, 237);
            this.NoteTrial.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.NoteTrial.Name = "NoteTrial";
            this.NoteTrial.Size = new System.Drawing.Size(725, 69);
            this.NoteTrial.TabIndex = 25;
            // 
            // NoteTrial_lnk1
            // 
            this.NoteTrial_lnk1.AutoSize = true;
            this.NoteTrial_lnk1.LinkArea = new System.Windows.Forms.LinkArea(0, 0);
            this.NoteTrial_lnk1.Location = new System.Drawing.Point(23, 0);
            this.NoteTrial_lnk1.Margin = new System.Windows.Forms.Padding(0, 0, 4, 0);
            this.NoteTrial_lnk1.Name = "NoteTrial_lnk1";
            this.NoteTrial_lnk1.Size = new System.Drawing.Size(536, 21);
            this.NoteTrial_lnk1.TabIndex = 3;
            this.NoteTrial_lnk1.Text = "Please note - <link>Purchase</link> the Full Version to Remove Duplicates.";
            this.NoteTrial_lnk1.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.NoteTrial_lnk1_LinkClicked);
            // 
            // NoteTrial_lbl0
            // 
            this.NoteTrial_lbl0.AutoSize = true;
            this.NoteTrial_lbl0.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.NoteTrial_lbl0.ForeColor = System.Drawing.Color.Red;
            this.NoteTrial_lbl0.Location = new System.Drawing.Point(0, 0);
            this.NoteTrial_lbl0.Margin = new System.Windows.Forms.Padding(0, 0, 4, 0);
            this.NoteTrial_lbl0.Name = "NoteTrial_lbl0";
            this.NoteTrial_lbl0.Size = new System.Drawing.Size(27, 21);
            this.NoteTrial_lbl0.TabIndex = 0;
            this.NoteTrial_lbl0.Text = "* -";
            // 
            // CtlWizardPageFinish
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.Controls.Add(this.lnkDetectedJunks);
            this.Controls.Add(this.StatsTV);
            this.Controls.Add(this.NoteConflicts);
            this.Controls.Add(this.picBanner);
            this.Controls.Add(this.lnkNoteDeletedFB);
            this.Controls.Add(this.lang);
            this.Controls.Add(this.lnkNoteDeletedSC);
            this.Controls.Add(this.StatsSC);
            this.Controls.Add(this.StatsEmptySC);
            this.Controls.Add(this.lnkNoteDeleted);
            this.Controls.Add(this.lnkNoteDeletedJC);
            this.Controls.Add(this.StatsJC);
            this.Controls.Add(this.StatsEmptyJC);
            this.Controls.Add(this.ctlFolder);
            this.Controls.Add(this.StatsFV);
            this.Controls.Add(this.lblCompleted);
            this.Controls.Add(this.StatsEmpty);
            this.Controls.Add(this.NoteActivated);
            this.Controls.Add(this.NoteTrial);
            this.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.Name = "CtlWizardPageFinish";
            this.Size = new System.Drawing.Size(2784, 472);
            this.Load += new System.EventHandler(this.CtlWizardPageFinish_Load);
            this.mnuDebug.ResumeLayout(false);
            this.StatsTV.ResumeLayout(false);
            this.StatsTV.PerformLayout();
            this.NoteConflicts.ResumeLayout(false);
            this.NoteConflicts.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picBanner)).EndInit();
            this.StatsSC.ResumeLayout(false);
            this.StatsSC.PerformLayout();
            this.StatsEmptySC.ResumeLayout(false);
            this.StatsEmptySC.PerformLayout();
            this.StatsJC.ResumeLayout(false);
            this.StatsJC.PerformLayout();
            this.StatsEmptyJC.ResumeLayout(false);
            this.StatsEmptyJC.PerformLayout();
            this.StatsFV.ResumeLayout(false);
            this.StatsFV.PerformLayout();
            this.StatsEmpty.ResumeLayout(false);
            this.StatsEmpty.PerformLayout();
            this.NoteActivated.ResumeLayout(false);
            this.NoteActivated.PerformLayout();
            this.NoteTrial.ResumeLayout(false);
            this.NoteTrial.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.ToolStripSeparator sepDebug2;
        private System.Windows.Forms.Button btnMergeConflicts;
        private System.Windows.Forms.Label NoteConflicts_lbl1;
        private CLinkLabel NoteActivated_lnk1;
        private System.Windows.Forms.ContextMenuStrip mnuDebug;
        private System.Windows.Forms.ToolStripMenuItem mnuDebugTrial;
        private System.Windows.Forms.ToolStripMenuItem mnuDebugActivatedOnThisPage;
        private System.Windows.Forms.ToolStripMenuItem mnuDebugActivated;
        private System.Windows.Forms.ToolStripSeparator sepDebug1;
        private System.Windows.Forms.ToolStripMenuItem mnuDebugHideConflicts;
        private System.Windows.Forms.ToolStripMenuItem mnuDebugShowConflicts;
        private System.Windows.Forms.ToolStripMenuItem mnuDebugEditStats;
        private System.Windows.Forms.Panel NoteConflicts;
        private System.Windows.Forms.Label NoteActivated_lbl0;
        private System.Windows.Forms.Panel NoteActivated;
        private System.Windows.Forms.Panel StatsFV;
        private System.Windows.Forms.Label StatsFV_lblProcessed;
        private System.Windows.Forms.Label StatsFV_lblFound;
        private CLinkLabel StatsFV_lnkProcessed;
        private System.Windows.Forms.Label lblCompleted;
        private System.Windows.Forms.Panel StatsEmpty;
        private CLinkLabel StatsEmpty_lnkNote;
        private System.Windows.Forms.Label StatsEmpty_lblFound;
        private System.Windows.Forms.RichTextBox StatsTV_rtf;
        private CLinkLabel NoteTrial_lnk1;
        private System.Windows.Forms.Panel NoteTrial;
        private System.Windows.Forms.Label NoteTrial_lbl0;
        private CLinkLabel lnkNoteDeleted;
        private System.Windows.Forms.Label StatsTV_lblFound;
        private System.Windows.Forms.Panel StatsTV;
        private CtlFolder ctlFolder;
        private CLangControl lang;
        private CLinkLabel lnkDetectedJunks;
        private System.Windows.Forms.Panel StatsEmptyJC;
        private System.Windows.Forms.Label StatsEmptyJC_lblFound;
        private System.Windows.Forms.Panel StatsJC;
        private System.Windows.Forms.Label StatsJC_lblProcessed;
        private System.Windows.Forms.Label StatsJC_lblFound;
        private CLinkLabel lnkNoteDeletedJC;
        private System.Windows.Forms.Panel StatsEmptySC;
        private System.Windows.Forms.Label StatsEmptySC_lblFound;
        private System.Windows.Forms.Panel StatsSC;
        private System.Windows.Forms.Label StatsSC_lblProcessed;
        private System.Windows.Forms.Label StatsSC_lblFound;
        private CLinkLabel lnkNoteDeletedSC;
        private System.Windows.Forms.Timer tmrOnAfterPageEnter;
        private CLinkLabel lnkNoteDeletedFB;
        private System.Windows.Forms.PictureBox picBanner;
    }
}
