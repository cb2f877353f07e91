namespace DuplicateRemover
{
    partial class CtlWizard2PageFreeVersionProcess
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Panel panMain;
        private System.Windows.Forms.Label lblTitle;
        private System.Windows.Forms.Label lblFound;
        private System.Windows.Forms.Label lblText;
        private System.Windows.Forms.Button btnBuy;
        private System.Windows.Forms.Button btnActivate;
        private System.Windows.Forms.Label lblNextHint;
        private System.Windows.Forms.PictureBox picBanner;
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
            this.panMain = new System.Windows.Forms.Panel();
            this.lblTitle = new System.Windows.Forms.Label();
            this.lblFound = new System.Windows.Forms.Label();
            this.lblText = new System.Windows.Forms.Label();
            this.btnBuy = new System.Windows.Forms.Button();
            this.btnActivate = new System.Windows.Forms.Button();
            this.lblNextHint = new System.Windows.Forms.Label();
            this.picBanner = new System.Windows.Forms.PictureBox();
            this.lang = new CLangControl();
            this.panMain.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picBanner)).BeginInit();
            this.SuspendLayout();
            // 
            // panMain
            // 
            this.panMain.BackColor = System.Drawing.SystemColors.Window;
            this.panMain.Controls.Add(this.lblTitle);
            this.panMain.Controls.Add(this.lblFound);
            this.panMain.Controls.Add(this.lblText);
            this.panMain.Controls.Add(this.btnBuy);
            this.panMain.Controls.Add(this.btnActivate);
            this.panMain.Controls.Add(this.lblNextHint);
            this.panMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panMain.Location = new System.Drawing.Point(0, 0);
            this.panMain.Name = "panMain";
            this.panMain.Size = new System.Drawing.Size(784, 392);
            this.panMain.TabIndex = 0;
            // 
            // lblTitle
            // 
            this.lblTitle.AutoSize = true;
            this.lblTitle.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.lblTitle.Location = new System.Drawing.Point(26, 36);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(366, 21);
            this.lblTitle.TabIndex = 0;
            this.lblTitle.Text = "The free version does not remove duplicates";
            // 
            // lblFound
            // 
            this.lblFound.AutoSize = true;
            this.lblFound.Location = new System.Drawing.Point(26, 76);
            this.lblFound.Name = "lblFound";
            this.lblFound.Size = new System.Drawing.Size(84, 21);
            this.lblFound.TabIndex = 1;
            this.lblFound.Text = "<lblFound>";
            // 
            // lblText
            // 
            this.lblText.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.lblText.Location = new System.Drawing.Point(26, 110);
            this.lblText.Name = "lblText";
            this.lblText.Size = new System.Drawing.Size(732, 72);
            this.lblText.TabIndex = 2;
            this.lblText.Text = "The free version finds the duplicates and shows them to you, but it does not delete, merge or change any item. To remove the duplicates, buy the full version and activate it.";
            // 
            // btnBuy
            // 
            this.btnBuy.AutoSize = true;
            this.btnBuy.Location = new System.Drawing.Point(30, 196);
            this.btnBuy.MinimumSize = new System.Drawing.Size(200, 36);
            this.btnBuy.Name = "btnBuy";
            this.btnBuy.Size = new System.Drawing.Size(200, 36);
            this.btnBuy.TabIndex = 3;
            this.btnBuy.Text = "Buy the Full Version";
            this.btnBuy.UseVisualStyleBackColor = true;
            this.btnBuy.Click += new System.EventHandler(this.btnBuy_Click);
            // 
            // btnActivate
            // 
            this.btnActivate.AutoSize = true;
            this.btnActivate.Location = new System.Drawing.Point(246, 196);
            this.btnActivate.MinimumSize = new System.Drawing.Size(200, 36);
            this.btnActivate.Name = "btnActivate";
            this.btnActivate.Size = new System.Drawing.Size(200, 36);
            this.btnActivate.TabIndex = 4;
            this.btnActivate.Text = "Activate...";
            this.btnActivate.UseVisualStyleBackColor = true;
            this.btnActivate.Click += new System.EventHandler(this.btnActivate_Click);
            // 
            // lblNextHint
            // 
            this.lblNextHint.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.lblNextHint.Location = new System.Drawing.Point(26, 330);
            this.lblNextHint.Name = "lblNextHint";
            this.lblNextHint.Size = new System.Drawing.Size(732, 50);
            this.lblNextHint.TabIndex = 5;
            this.lblNextHint.Text = "<lblNextHint>";
            // 
            // picBanner
            // 
            this.picBanner.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.picBanner.Image = Properties.Resources.FreeVersionBanner_784x80_EN;
            this.picBanner.Location = new System.Drawing.Point(0, 392);
            this.picBanner.Name = "picBanner";
            this.picBanner.Size = new System.Drawing.Size(784, 80);
            this.picBanner.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.picBanner.TabIndex = 6;
            this.picBanner.TabStop = false;
            this.picBanner.Click += new System.EventHandler(this.picBanner_Click);
            // 
            // lang
            // 
            this.lang.BackColor = System.Drawing.Color.White;
            this.lang.Font = new System.Drawing.Font("Courier New", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.lang.Location = new System.Drawing.Point(800, 36);
            this.lang.Name = "lang";
            this.lang.Size = new System.Drawing.Size(424, 120);
            this.lang.TabIndex = 7;
            this.lang.TextOffset = new System.Drawing.Point(0, 0);
            this.lang.UnparsedTexts = new System.Collections.Generic.List<string>(new string[] {
                "FormCaption = \"{PN} - Free Version\"",
                "Found = \"Duplicate(s) found: %d\"",
                "Next_Free = \"Continue\"",
                "Next_Licensed = \"Remove Duplicates\"",
                "NextHint_Free = \"Click Continue to go on without removing the duplicates.\"",
                "NextHint_Licensed = \"The full version is active. Click Remove Duplicates to remove them now.\""});
            this.lang.Visible = false;
            // 
            // CtlWizard2PageFreeVersionProcess
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.Controls.Add(this.panMain);
            this.Controls.Add(this.picBanner);
            this.Controls.Add(this.lang);
            this.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.Name = "CtlWizard2PageFreeVersionProcess";
            this.Size = new System.Drawing.Size(784, 472);
            this.panMain.ResumeLayout(false);
            this.panMain.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picBanner)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
