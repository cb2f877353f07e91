namespace DuplicateRemover
{
    partial class CtlWizard3PageOriginal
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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblTitle = new System.Windows.Forms.Label();
            this.optMostFilled = new System.Windows.Forms.RadioButton();
            this.optOldest = new System.Windows.Forms.RadioButton();
            this.optLastModified = new System.Windows.Forms.RadioButton();
            this.optFieldValue = new System.Windows.Forms.RadioButton();
            this.lblField = new System.Windows.Forms.Label();
            this.cboField = new System.Windows.Forms.ComboBox();
            this.lblValue = new System.Windows.Forms.Label();
            this.cboValue = new System.Windows.Forms.ComboBox();
            this.lblValueHint = new System.Windows.Forms.Label();
            this.lblFontBold_ = new System.Windows.Forms.Label();
            this.lang = new DuplicateRemover.CLangControl();
            this.SuspendLayout();
            // 
            // lblTitle
            // 
            this.lblTitle.AutoSize = true;
            this.lblTitle.Location = new System.Drawing.Point(26, 36);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(560, 21);
            this.lblTitle.TabIndex = 0;
            this.lblTitle.Text = "Which item of each group of duplicates is the original (the item to keep)?";
            // 
            // optMostFilled
            // 
            this.optMostFilled.AutoSize = true;
            this.optMostFilled.Location = new System.Drawing.Point(56, 80);
            this.optMostFilled.Name = "optMostFilled";
            this.optMostFilled.Size = new System.Drawing.Size(330, 25);
            this.optMostFilled.TabIndex = 1;
            this.optMostFilled.TabStop = true;
            this.optMostFilled.Text = "The item with the most filled fields";
            this.optMostFilled.UseVisualStyleBackColor = true;
            this.optMostFilled.CheckedChanged += new System.EventHandler(this.opt_CheckedChanged);
            // 
            // optOldest
            // 
            this.optOldest.AutoSize = true;
            this.optOldest.Location = new System.Drawing.Point(56, 118);
            this.optOldest.Name = "optOldest";
            this.optOldest.Size = new System.Drawing.Size(300, 25);
            this.optOldest.TabIndex = 2;
            this.optOldest.TabStop = true;
            this.optOldest.Text = "The oldest item (created first)";
            this.optOldest.UseVisualStyleBackColor = true;
            this.optOldest.CheckedChanged += new System.EventHandler(this.opt_CheckedChanged);
            // 
            // optLastModified
            // 
            this.optLastModified.AutoSize = true;
            this.optLastModified.Location = new System.Drawing.Point(56, 156);
            this.optLastModified.Name = "optLastModified";
            this.optLastModified.Size = new System.Drawing.Size(300, 25);
            this.optLastModified.TabIndex = 3;
            this.optLastModified.TabStop = true;
            this.optLastModified.Text = "The last modified item";
            this.optLastModified.UseVisualStyleBackColor = true;
            this.optLastModified.CheckedChanged += new System.EventHandler(this.opt_CheckedChanged);
            // 
            // optFieldValue
            // 
            this.optFieldValue.AutoSize = true;
            this.optFieldValue.Location = new System.Drawing.Point(56, 194);
            this.optFieldValue.Name = "optFieldValue";
            this.optFieldValue.Size = new System.Drawing.Size(380, 25);
            this.optFieldValue.TabIndex = 4;
            this.optFieldValue.TabStop = true;
            this.optFieldValue.Text = "The item whose field has the following value:";
            this.optFieldValue.UseVisualStyleBackColor = true;
            this.optFieldValue.CheckedChanged += new System.EventHandler(this.opt_CheckedChanged);
            // 
            // lblField
            // 
            this.lblField.AutoSize = true;
            this.lblField.Location = new System.Drawing.Point(86, 236);
            this.lblField.Name = "lblField";
            this.lblField.Size = new System.Drawing.Size(45, 21);
            this.lblField.TabIndex = 5;
            this.lblField.Text = "Field:";
            // 
            // cboField
            // 
            this.cboField.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboField.FormattingEnabled = true;
            this.cboField.Location = new System.Drawing.Point(160, 232);
            this.cboField.MaxDropDownItems = 16;
            this.cboField.Name = "cboField";
            this.cboField.Size = new System.Drawing.Size(360, 29);
            this.cboField.TabIndex = 6;
            this.cboField.SelectedIndexChanged += new System.EventHandler(this.cboField_SelectedIndexChanged);
            // 
            // lblValue
            // 
            this.lblValue.AutoSize = true;
            this.lblValue.Location = new System.Drawing.Point(86, 276);
            this.lblValue.Name = "lblValue";
            this.lblValue.Size = new System.Drawing.Size(50, 21);
            this.lblValue.TabIndex = 7;
            this.lblValue.Text = "Value:";
            // 
            // cboValue
            // 
            this.cboValue.FormattingEnabled = true;
            this.cboValue.Location = new System.Drawing.Point(160, 272);
            this.cboValue.Name = "cboValue";
            this.cboValue.Size = new System.Drawing.Size(360, 29);
            this.cboValue.TabIndex = 8;
            // 
            // lblValueHint
            // 
            this.lblValueHint.ForeColor = System.Drawing.SystemColors.GrayText;
            this.lblValueHint.Location = new System.Drawing.Point(156, 308);
            this.lblValueHint.Name = "lblValueHint";
            this.lblValueHint.Size = new System.Drawing.Size(592, 50);
            this.lblValueHint.TabIndex = 9;
            // 
            // lblFontBold_
            // 
            this.lblFontBold_.AutoSize = true;
            this.lblFontBold_.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblFontBold_.Location = new System.Drawing.Point(600, 36);
            this.lblFontBold_.Name = "lblFontBold_";
            this.lblFontBold_.Size = new System.Drawing.Size(83, 21);
            this.lblFontBold_.TabIndex = 10;
            this.lblFontBold_.Text = "Bold Font";
            this.lblFontBold_.Visible = false;
            // 
            // lang
            // 
            this.lang.BackColor = System.Drawing.Color.White;
            this.lang.Font = new System.Drawing.Font("Courier New", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.lang.Location = new System.Drawing.Point(30, 370);
            this.lang.Name = "lang";
            this.lang.Size = new System.Drawing.Size(538, 90);
            this.lang.TabIndex = 11;
            this.lang.TextOffset = new System.Drawing.Point(0, 0);
            this.lang.UnparsedTexts = new System.Collections.Generic.List<string>(new string[] {
                "PageCaption = \"Original\"",
                "cboYes = \"Yes\"",
                "cboNo = \"No\"",
                "HintBoolean = \"Choose Yes or No.\"",
                "HintInteger = \"Enter a whole number.\"",
                "HintNumber = \"Enter a number.\"",
                "HintDate = \"Enter a date and time, for example {0}.\"",
                "HintString = \"Enter the text of the field. Leave it empty to keep the item whose field is empty.\"",
                "LID_VALIDATE_FIELD = \"Please select the field whose value marks the original.\"",
                "LID_VALIDATE_VALUE = \"The value does not fit the field '{0}'. {1}\""});
            this.lang.Visible = false;
            // 
            // CtlWizard3PageOriginal
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.Controls.Add(this.lang);
            this.Controls.Add(this.lblFontBold_);
            this.Controls.Add(this.lblValueHint);
            this.Controls.Add(this.cboValue);
            this.Controls.Add(this.lblValue);
            this.Controls.Add(this.cboField);
            this.Controls.Add(this.lblField);
            this.Controls.Add(this.optFieldValue);
            this.Controls.Add(this.optLastModified);
            this.Controls.Add(this.optOldest);
            this.Controls.Add(this.optMostFilled);
            this.Controls.Add(this.lblTitle);
            this.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.Name = "CtlWizard3PageOriginal";
            this.Size = new System.Drawing.Size(784, 472);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label lblTitle;
        private System.Windows.Forms.RadioButton optMostFilled;
        private System.Windows.Forms.RadioButton optOldest;
        private System.Windows.Forms.RadioButton optLastModified;
        private System.Windows.Forms.RadioButton optFieldValue;
        private System.Windows.Forms.Label lblField;
        private System.Windows.Forms.ComboBox cboField;
        private System.Windows.Forms.Label lblValue;
        private System.Windows.Forms.ComboBox cboValue;
        private System.Windows.Forms.Label lblValueHint;
        private System.Windows.Forms.Label lblFontBold_;
        private CLangControl lang;
    }
}
