namespace DuplicateRemover
{
    partial class FormMsgbox
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.PictureBox picIcon;
        private System.Windows.Forms.Label lblText;
        private System.Windows.Forms.CheckBox chkDontAsk;
        private System.Windows.Forms.Button btnYes;
        private System.Windows.Forms.Button btnNo;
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
            this.picIcon = new System.Windows.Forms.PictureBox();
            this.lblText = new System.Windows.Forms.Label();
            this.chkDontAsk = new System.Windows.Forms.CheckBox();
            this.btnYes = new System.Windows.Forms.Button();
            this.btnNo = new System.Windows.Forms.Button();
            this.lang = new CLangControl();
            ((System.ComponentModel.ISupportInitialize)(this.picIcon)).BeginInit();
            this.SuspendLayout();
            // 
            // picIcon
            // 
            this.picIcon.Location = new System.Drawing.Point(16, 18);
            this.picIcon.Name = "picIcon";
            this.picIcon.Size = new System.Drawing.Size(32, 32);
            this.picIcon.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.picIcon.TabIndex = 0;
            this.picIcon.TabStop = false;
            // 
            // lblText
            // 
            this.lblText.Location = new System.Drawing.Point(62, 16);
            this.lblText.Name = "lblText";
            this.lblText.Size = new System.Drawing.Size(396, 60);
            this.lblText.TabIndex = 1;
            this.lblText.Text = "<Question>";
            // 
            // chkDontAsk
            // 
            this.chkDontAsk.AutoSize = true;
            this.chkDontAsk.Location = new System.Drawing.Point(64, 86);
            this.chkDontAsk.Name = "chkDontAsk";
            this.chkDontAsk.Size = new System.Drawing.Size(220, 21);
            this.chkDontAsk.TabIndex = 2;
            this.chkDontAsk.Text = "Don't ask me again";
            this.chkDontAsk.UseVisualStyleBackColor = true;
            // 
            // btnYes
            // 
            this.btnYes.DialogResult = System.Windows.Forms.DialogResult.Yes;
            this.btnYes.Location = new System.Drawing.Point(262, 122);
            this.btnYes.Name = "btnYes";
            this.btnYes.Size = new System.Drawing.Size(96, 30);
            this.btnYes.TabIndex = 3;
            this.btnYes.Text = "Yes";
            this.btnYes.UseVisualStyleBackColor = true;
            // 
            // btnNo
            // 
            this.btnNo.DialogResult = System.Windows.Forms.DialogResult.No;
            this.btnNo.Location = new System.Drawing.Point(364, 122);
            this.btnNo.Name = "btnNo";
            this.btnNo.Size = new System.Drawing.Size(96, 30);
            this.btnNo.TabIndex = 4;
            this.btnNo.Text = "No";
            this.btnNo.UseVisualStyleBackColor = true;
            // 
            // lang
            // 
            this.lang.BackColor = System.Drawing.Color.White;
            this.lang.Font = new System.Drawing.Font("Courier New", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.lang.Location = new System.Drawing.Point(12, 160);
            this.lang.Name = "lang";
            this.lang.Size = new System.Drawing.Size(424, 60);
            this.lang.TabIndex = 5;
            this.lang.TextOffset = new System.Drawing.Point(0, 0);
            this.lang.UnparsedTexts = new System.Collections.Generic.List<string>(new string[] {
                "SuggestedStageQuestion = \"No more contacts that match exactly were found. Other contacts are only similar to each other. Do you want to review these suggested groups too?\"",
                "SkippedSimilarsQuestion = \"Some groups of similar contacts were skipped. Do you want to search the folder again to review them?\"",
                "SkippedEmptiesQuestion = \"Some contacts have neither a name nor a company and were not compared. Do you want to review them in the Junk Contacts wizard?\""});
            this.lang.Visible = false;
            // 
            // FormMsgbox
            // 
            this.AcceptButton = this.btnYes;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.CancelButton = this.btnNo;
            this.ClientSize = new System.Drawing.Size(474, 166);
            this.Controls.Add(this.picIcon);
            this.Controls.Add(this.lblText);
            this.Controls.Add(this.chkDontAsk);
            this.Controls.Add(this.btnYes);
            this.Controls.Add(this.btnNo);
            this.Controls.Add(this.lang);
            this.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormMsgbox";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Duplicate Remover";
            ((System.ComponentModel.ISupportInitialize)(this.picIcon)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
