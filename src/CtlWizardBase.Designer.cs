namespace DuplicateRemover
{
    partial class CtlWizardBase
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        protected System.Windows.Forms.Panel panContent;
        protected System.Windows.Forms.Panel panBottom;
        private System.Windows.Forms.Button btnBackVista;
        private System.Windows.Forms.Button btnBackClassic;
        private System.Windows.Forms.Button btnNext;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnHelp;
        private System.Windows.Forms.Button btnActivate;
        private System.Windows.Forms.Button btnDebug;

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
            this.panContent = new System.Windows.Forms.Panel();
            this.btnBackVista = new System.Windows.Forms.Button();
            this.panBottom = new System.Windows.Forms.Panel();
            this.btnBackClassic = new System.Windows.Forms.Button();
            this.btnNext = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnHelp = new System.Windows.Forms.Button();
            this.btnActivate = new System.Windows.Forms.Button();
            this.btnDebug = new System.Windows.Forms.Button();
            this.panContent.SuspendLayout();
            this.panBottom.SuspendLayout();
            this.SuspendLayout();
            // 
            // panContent
            // 
            this.panContent.BackColor = System.Drawing.SystemColors.Window;
            this.panContent.Controls.Add(this.btnBackVista);
            this.panContent.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panContent.Location = new System.Drawing.Point(0, 0);
            this.panContent.Margin = new System.Windows.Forms.Padding(0);
            this.panContent.Name = "panContent";
            this.panContent.Size = new System.Drawing.Size(794, 516);
            this.panContent.TabIndex = 0;
            // 
            // btnBackVista
            // 
            this.btnBackVista.BackColor = System.Drawing.SystemColors.Window;
            this.btnBackVista.Enabled = false;
            this.btnBackVista.FlatAppearance.BorderSize = 0;
            this.btnBackVista.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnBackVista.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.btnBackVista.Location = new System.Drawing.Point(2, 2);
            this.btnBackVista.Margin = new System.Windows.Forms.Padding(0);
            this.btnBackVista.Name = "btnBackVista";
            this.btnBackVista.Size = new System.Drawing.Size(28, 28);
            this.btnBackVista.TabIndex = 0;
            this.btnBackVista.TabStop = false;
            this.btnBackVista.Text = "\u2190";
            this.btnBackVista.UseVisualStyleBackColor = false;
            this.btnBackVista.Visible = false;
            this.btnBackVista.Click += new System.EventHandler(this.btnBack_Click);
            // 
            // panBottom
            // 
            this.panBottom.BackColor = System.Drawing.SystemColors.Control;
            this.panBottom.Controls.Add(this.btnBackClassic);
            this.panBottom.Controls.Add(this.btnNext);
            this.panBottom.Controls.Add(this.btnCancel);
            this.panBottom.Controls.Add(this.btnHelp);
            this.panBottom.Controls.Add(this.btnActivate);
            this.panBottom.Controls.Add(this.btnDebug);
            this.panBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panBottom.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.panBottom.Location = new System.Drawing.Point(0, 516);
            this.panBottom.Margin = new System.Windows.Forms.Padding(0);
            this.panBottom.Name = "panBottom";
            this.panBottom.Size = new System.Drawing.Size(794, 55);
            this.panBottom.TabIndex = 1;
            this.panBottom.Resize += new System.EventHandler(this.panBottom_Resize);
            // 
            // btnBackClassic
            // 
            this.btnBackClassic.Enabled = false;
            this.btnBackClassic.Location = new System.Drawing.Point(406, 11);
            this.btnBackClassic.Name = "btnBackClassic";
            this.btnBackClassic.Size = new System.Drawing.Size(120, 34);
            this.btnBackClassic.TabIndex = 3;
            this.btnBackClassic.Text = "< Back";
            this.btnBackClassic.UseVisualStyleBackColor = true;
            this.btnBackClassic.Visible = false;
            this.btnBackClassic.Click += new System.EventHandler(this.btnBack_Click);
            // 
            // btnNext
            // 
            this.btnNext.Location = new System.Drawing.Point(534, 11);
            this.btnNext.Name = "btnNext";
            this.btnNext.Size = new System.Drawing.Size(120, 34);
            this.btnNext.TabIndex = 0;
            this.btnNext.Text = "Next >";
            this.btnNext.UseVisualStyleBackColor = true;
            this.btnNext.Click += new System.EventHandler(this.btnNext_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(662, 11);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(120, 34);
            this.btnCancel.TabIndex = 1;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnHelp
            // 
            this.btnHelp.Location = new System.Drawing.Point(12, 11);
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Size = new System.Drawing.Size(100, 34);
            this.btnHelp.TabIndex = 4;
            this.btnHelp.Text = "Help";
            this.btnHelp.UseVisualStyleBackColor = true;
            this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
            // 
            // btnActivate
            // 
            this.btnActivate.Location = new System.Drawing.Point(120, 11);
            this.btnActivate.Name = "btnActivate";
            this.btnActivate.Size = new System.Drawing.Size(120, 34);
            this.btnActivate.TabIndex = 5;
            this.btnActivate.Text = "Activate...";
            this.btnActivate.UseVisualStyleBackColor = true;
            this.btnActivate.Click += new System.EventHandler(this.btnActivate_Click);
            // 
            // btnDebug
            // 
            this.btnDebug.Location = new System.Drawing.Point(248, 11);
            this.btnDebug.Name = "btnDebug";
            this.btnDebug.Size = new System.Drawing.Size(80, 34);
            this.btnDebug.TabIndex = 6;
            this.btnDebug.Text = "Debug";
            this.btnDebug.UseVisualStyleBackColor = true;
            this.btnDebug.Visible = false;
            this.btnDebug.Click += new System.EventHandler(this.btnDebug_Click);
            // 
            // CtlWizardBase
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(794, 571);
            this.Controls.Add(this.panContent);
            this.Controls.Add(this.panBottom);
            this.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Name = "CtlWizardBase";
            this.panContent.ResumeLayout(false);
            this.panBottom.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
