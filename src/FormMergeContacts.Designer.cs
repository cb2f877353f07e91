namespace DuplicateRemover
{
    partial class FormMergeContacts
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label lblInfo;
        private CtlContactsDuplicates ctlDuplicates;
        private System.Windows.Forms.Panel panBottom;
        private System.Windows.Forms.Button btnMergeAll;
        private System.Windows.Forms.Button btnClose;
        private CLangControl lang;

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
            this.lblInfo = new System.Windows.Forms.Label();
            this.ctlDuplicates = new CtlContactsDuplicates();
            this.panBottom = new System.Windows.Forms.Panel();
            this.btnMergeAll = new System.Windows.Forms.Button();
            this.btnClose = new System.Windows.Forms.Button();
            this.lang = new CLangControl();
            this.panBottom.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblInfo
            // 
            this.lblInfo.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblInfo.Location = new System.Drawing.Point(0, 0);
            this.lblInfo.Name = "lblInfo";
            this.lblInfo.Padding = new System.Windows.Forms.Padding(8, 8, 8, 0);
            this.lblInfo.Size = new System.Drawing.Size(884, 56);
            this.lblInfo.TabIndex = 0;
            this.lblInfo.Text = "Each group shows the contact that is kept and its duplicates. Clear the check box of a contact to leave it out of the merge. Merge merges one group at once; Dismiss keeps later searches from showing the group again.";
            // 
            // ctlDuplicates
            // 
            this.ctlDuplicates.BackColor = System.Drawing.SystemColors.Window;
            this.ctlDuplicates.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ctlDuplicates.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawVariable;
            this.ctlDuplicates.IntegralHeight = false;
            this.ctlDuplicates.Location = new System.Drawing.Point(0, 56);
            this.ctlDuplicates.Name = "ctlDuplicates";
            this.ctlDuplicates.Size = new System.Drawing.Size(884, 449);
            this.ctlDuplicates.TabIndex = 1;
            // 
            // panBottom
            // 
            this.panBottom.Controls.Add(this.btnMergeAll);
            this.panBottom.Controls.Add(this.btnClose);
            this.panBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panBottom.Location = new System.Drawing.Point(0, 505);
            this.panBottom.Name = "panBottom";
            this.panBottom.Size = new System.Drawing.Size(884, 56);
            this.panBottom.TabIndex = 2;
            // 
            // btnMergeAll
            // 
            this.btnMergeAll.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnMergeAll.Location = new System.Drawing.Point(622, 11);
            this.btnMergeAll.Name = "btnMergeAll";
            this.btnMergeAll.Size = new System.Drawing.Size(130, 34);
            this.btnMergeAll.TabIndex = 0;
            this.btnMergeAll.Text = "Merge All";
            this.btnMergeAll.UseVisualStyleBackColor = true;
            this.btnMergeAll.Click += new System.EventHandler(this.btnMergeAll_Click);
            // 
            // btnClose
            // 
            this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnClose.Location = new System.Drawing.Point(762, 11);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(110, 34);
            this.btnClose.TabIndex = 1;
            this.btnClose.Text = "Close";
            this.btnClose.UseVisualStyleBackColor = true;
            // 
            // lang
            // 
            this.lang.BackColor = System.Drawing.Color.White;
            this.lang.Font = new System.Drawing.Font("Courier New", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.lang.Location = new System.Drawing.Point(12, 70);
            this.lang.Name = "lang";
            this.lang.Size = new System.Drawing.Size(424, 300);
            this.lang.TabIndex = 3;
            this.lang.TextOffset = new System.Drawing.Point(0, 0);
            this.lang.UnparsedTexts = new System.Collections.Generic.List<string>(new string[] {
                "FormCaption = \"{PN} - Review and Merge Duplicate Contacts\"",
                "btnMerge = \"Merge\"",
                "btnDismiss = \"Dismiss\"",
                "lblDetails = \"Details\"",
                "MsgDismissWarning = \"Dismiss the group of {0}? Later searches will not show it again until one of its contacts changes.\"",
                "lblResult_Merged = \"Merged\"",
                "lblResult_Deleted = \"Deleted\"",
                "lblResult_Modified = \"Modified\"",
                "lblResult_Conflict = \"Conflict\"",
                "lblResult_Dismissed = \"Dismissed\"",
                "lblResult_Skipped = \"Skipped\"",
                "lblResult_Error = \"Error\"",
                "ttResult_Modified = \"The contact was changed by the merge.\"",
                "ttResult_Deleted = \"The duplicate was merged into the kept contact and moved to Deleted Items.\"",
                "ttResult_Dismissed = \"The group was dismissed.\"",
                "ttResult_Skipped = \"The contact was left out of the merge.\"",
                "ttResult_Error = \"The contact could not be processed.\"",
                "ttResult_ErrorBackup = \"The backup copy of the contact could not be made.\"",
                "ttResult_ErrorMerge = \"The contact could not be merged.\"",
                "ttResult_ErrorDelete = \"The duplicate could not be deleted.\"",
                "ttResult_ErrorOpen = \"The contact could not be opened.\""});
            this.lang.Visible = false;
            // 
            // FormMergeContacts
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.CancelButton = this.btnClose;
            this.ClientSize = new System.Drawing.Size(884, 561);
            this.Controls.Add(this.ctlDuplicates);
            this.Controls.Add(this.lblInfo);
            this.Controls.Add(this.panBottom);
            this.Controls.Add(this.lang);
            this.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.MaximizeBox = true;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(600, 400);
            this.Name = "FormMergeContacts";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Review and Merge";
            this.panBottom.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
