namespace DuplicateRemover
{
    partial class FormMergeSimilars
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label lblInfo;
        private System.Windows.Forms.SplitContainer splitMain;
        private CtlSimilarListBox ctlSimilars;
        private System.Windows.Forms.Label lblMerged;
        private System.Windows.Forms.TableLayoutPanel tblFields;
        private System.Windows.Forms.Panel panBottom;
        private System.Windows.Forms.Button btnMerge;
        private System.Windows.Forms.Button btnSkip;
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
            this.splitMain = new System.Windows.Forms.SplitContainer();
            this.ctlSimilars = new CtlSimilarListBox();
            this.lblMerged = new System.Windows.Forms.Label();
            this.tblFields = new System.Windows.Forms.TableLayoutPanel();
            this.panBottom = new System.Windows.Forms.Panel();
            this.btnMerge = new System.Windows.Forms.Button();
            this.btnSkip = new System.Windows.Forms.Button();
            this.btnClose = new System.Windows.Forms.Button();
            this.lang = new CLangControl();
            this.splitMain.Panel1.SuspendLayout();
            this.splitMain.Panel2.SuspendLayout();
            this.splitMain.SuspendLayout();
            this.panBottom.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblInfo
            // 
            this.lblInfo.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblInfo.Location = new System.Drawing.Point(0, 0);
            this.lblInfo.Name = "lblInfo";
            this.lblInfo.Padding = new System.Windows.Forms.Padding(8, 8, 8, 0);
            this.lblInfo.Size = new System.Drawing.Size(960, 56);
            this.lblInfo.TabIndex = 0;
            this.lblInfo.Text = "<Info>";
            // 
            // splitMain
            // 
            this.splitMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitMain.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
            this.splitMain.Location = new System.Drawing.Point(0, 56);
            this.splitMain.Name = "splitMain";
            this.splitMain.Orientation = System.Windows.Forms.Orientation.Vertical;
            // 
            // splitMain.Panel1
            // 
            this.splitMain.Panel1.Controls.Add(this.ctlSimilars);
            // 
            // splitMain.Panel2
            // 
            this.splitMain.Panel2.Controls.Add(this.tblFields);
            this.splitMain.Panel2.Controls.Add(this.lblMerged);
            this.splitMain.Size = new System.Drawing.Size(960, 488);
            this.splitMain.SplitterDistance = 580;
            this.splitMain.TabIndex = 1;
            // 
            // ctlSimilars
            // 
            this.ctlSimilars.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ctlSimilars.Location = new System.Drawing.Point(0, 0);
            this.ctlSimilars.Name = "ctlSimilars";
            this.ctlSimilars.Size = new System.Drawing.Size(580, 488);
            this.ctlSimilars.TabIndex = 0;
            // 
            // lblMerged
            // 
            this.lblMerged.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblMerged.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.lblMerged.Location = new System.Drawing.Point(0, 0);
            this.lblMerged.Name = "lblMerged";
            this.lblMerged.Padding = new System.Windows.Forms.Padding(4, 8, 4, 0);
            this.lblMerged.Size = new System.Drawing.Size(376, 32);
            this.lblMerged.TabIndex = 0;
            this.lblMerged.Text = "Merged contact";
            // 
            // tblFields
            // 
            this.tblFields.AutoScroll = true;
            this.tblFields.ColumnCount = 2;
            this.tblFields.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.AutoSize));
            this.tblFields.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tblFields.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tblFields.Location = new System.Drawing.Point(0, 32);
            this.tblFields.Name = "tblFields";
            this.tblFields.Padding = new System.Windows.Forms.Padding(4, 0, 8, 0);
            this.tblFields.RowCount = 0;
            this.tblFields.Size = new System.Drawing.Size(376, 456);
            this.tblFields.TabIndex = 1;
            // 
            // panBottom
            // 
            this.panBottom.Controls.Add(this.btnMerge);
            this.panBottom.Controls.Add(this.btnSkip);
            this.panBottom.Controls.Add(this.btnClose);
            this.panBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panBottom.Location = new System.Drawing.Point(0, 544);
            this.panBottom.Name = "panBottom";
            this.panBottom.Size = new System.Drawing.Size(960, 56);
            this.panBottom.TabIndex = 2;
            // 
            // btnMerge
            // 
            this.btnMerge.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnMerge.Location = new System.Drawing.Point(598, 11);
            this.btnMerge.Name = "btnMerge";
            this.btnMerge.Size = new System.Drawing.Size(110, 34);
            this.btnMerge.TabIndex = 0;
            this.btnMerge.Text = "Merge";
            this.btnMerge.UseVisualStyleBackColor = true;
            this.btnMerge.Click += new System.EventHandler(this.btnMerge_Click);
            // 
            // btnSkip
            // 
            this.btnSkip.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSkip.Location = new System.Drawing.Point(718, 11);
            this.btnSkip.Name = "btnSkip";
            this.btnSkip.Size = new System.Drawing.Size(110, 34);
            this.btnSkip.TabIndex = 1;
            this.btnSkip.Text = "Skip";
            this.btnSkip.UseVisualStyleBackColor = true;
            this.btnSkip.Click += new System.EventHandler(this.btnSkip_Click);
            // 
            // btnClose
            // 
            this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnClose.Location = new System.Drawing.Point(838, 11);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(110, 34);
            this.btnClose.TabIndex = 2;
            this.btnClose.Text = "Close";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // lang
            // 
            this.lang.BackColor = System.Drawing.Color.White;
            this.lang.Font = new System.Drawing.Font("Courier New", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.lang.Location = new System.Drawing.Point(12, 70);
            this.lang.Name = "lang";
            this.lang.Size = new System.Drawing.Size(424, 200);
            this.lang.TabIndex = 3;
            this.lang.TextOffset = new System.Drawing.Point(0, 0);
            this.lang.UnparsedTexts = new System.Collections.Generic.List<string>(new string[] {
                "FormCaption = \"{PN} - Merge Similar Contacts\"",
                "lblInfo = \"These contacts look alike. Check the contacts to merge and choose the original, the contact that is kept: the others are merged into it and moved to a folder named after this one in Duplicate Issues\\\\Backup. On the right you can change the values of the merged contact.\"",
                "lblInfoCustom = \"Check the contacts to merge and choose the original, the contact that is kept: the others are merged into it and moved to Deleted Items. On the right you can change the values of the merged contact.\"",
                "chkMerge = \"Merge\"",
                "rbOriginal = \"Original\""});
            this.lang.Visible = false;
            // 
            // FormMergeSimilars
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.CancelButton = this.btnClose;
            this.ClientSize = new System.Drawing.Size(960, 600);
            this.Controls.Add(this.splitMain);
            this.Controls.Add(this.lblInfo);
            this.Controls.Add(this.panBottom);
            this.Controls.Add(this.lang);
            this.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.MaximizeBox = true;
            this.MinimizeBox = true;
            this.MinimumSize = new System.Drawing.Size(640, 420);
            this.Name = "FormMergeSimilars";
            this.ShowIcon = true;
            this.ShowInTaskbar = true;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Merge Similar Contacts";
            this.splitMain.Panel1.ResumeLayout(false);
            this.splitMain.Panel2.ResumeLayout(false);
            this.splitMain.ResumeLayout(false);
            this.panBottom.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
