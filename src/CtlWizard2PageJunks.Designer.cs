namespace DuplicateRemover
{
    partial class CtlWizard2PageJunks
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Panel panMain;
        private System.Windows.Forms.Label lblTitle;
        private System.Windows.Forms.Label lblInfo;
        private System.Windows.Forms.DataGridView grid;
        private System.Windows.Forms.DataGridViewCheckBoxColumn colDelete;
        private System.Windows.Forms.DataGridViewTextBoxColumn colType;
        private System.Windows.Forms.DataGridViewTextBoxColumn colFirstName;
        private System.Windows.Forms.DataGridViewTextBoxColumn colLastName;
        private System.Windows.Forms.DataGridViewTextBoxColumn colEmail;
        private System.Windows.Forms.DataGridViewTextBoxColumn colCompany;
        private System.Windows.Forms.DataGridViewTextBoxColumn colPhone;
        private System.Windows.Forms.DataGridViewTextBoxColumn colFields;
        private System.Windows.Forms.Panel panNote;
        private System.Windows.Forms.Label lblNote;
        private CLinkLabel lnkHideNote;
        private System.Windows.Forms.Label lblSummary;
        private System.Windows.Forms.PictureBox picBanner;
        private CLangControl lang;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            if (disposing && (m_fontBold != null))
            {
                m_fontBold.Dispose();
                m_fontBold = null;
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.panMain = new System.Windows.Forms.Panel();
            this.lblTitle = new System.Windows.Forms.Label();
            this.lblInfo = new System.Windows.Forms.Label();
            this.grid = new System.Windows.Forms.DataGridView();
            this.colDelete = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.colType = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colFirstName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colLastName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colEmail = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colCompany = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colPhone = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colFields = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.panNote = new System.Windows.Forms.Panel();
            this.lblNote = new System.Windows.Forms.Label();
            this.lnkHideNote = new CLinkLabel();
            this.lblSummary = new System.Windows.Forms.Label();
            this.picBanner = new System.Windows.Forms.PictureBox();
            this.lang = new CLangControl();
            this.panMain.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grid)).BeginInit();
            this.panNote.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picBanner)).BeginInit();
            this.SuspendLayout();
            // 
            // panMain
            // 
            this.panMain.BackColor = System.Drawing.SystemColors.Window;
            this.panMain.Controls.Add(this.lblTitle);
            this.panMain.Controls.Add(this.lblInfo);
            this.panMain.Controls.Add(this.grid);
            this.panMain.Controls.Add(this.panNote);
            this.panMain.Controls.Add(this.lblSummary);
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
            this.lblTitle.Location = new System.Drawing.Point(26, 16);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(205, 21);
            this.lblTitle.TabIndex = 0;
            this.lblTitle.Text = "Review the junk contacts";
            // 
            // lblInfo
            // 
            this.lblInfo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.lblInfo.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.lblInfo.Location = new System.Drawing.Point(26, 44);
            this.lblInfo.Name = "lblInfo";
            this.lblInfo.Size = new System.Drawing.Size(732, 40);
            this.lblInfo.TabIndex = 1;
            this.lblInfo.Text = "These contacts hold little more than a name, a phone number or an e-mail address. The checked ones will be deleted. To keep a contact, clear its check box; you can also correct its name, e-mail, company or phone.";
            // 
            // grid
            // 
            this.grid.AllowUserToAddRows = false;
            this.grid.AllowUserToDeleteRows = false;
            this.grid.AllowUserToResizeRows = false;
            this.grid.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.grid.BackgroundColor = System.Drawing.SystemColors.Window;
            this.grid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.grid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colDelete,
            this.colType,
            this.colFirstName,
            this.colLastName,
            this.colEmail,
            this.colCompany,
            this.colPhone,
            this.colFields});
            this.grid.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnKeystrokeOrF2;
            this.grid.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.grid.Location = new System.Drawing.Point(30, 90);
            this.grid.MultiSelect = false;
            this.grid.Name = "grid";
            this.grid.RowHeadersVisible = false;
            this.grid.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
            this.grid.Size = new System.Drawing.Size(724, 200);
            this.grid.TabIndex = 2;
            this.grid.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.grid_CellContentClick);
            this.grid.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.grid_CellValueChanged);
            this.grid.ColumnWidthChanged += new System.Windows.Forms.DataGridViewColumnEventHandler(this.grid_ColumnWidthChanged);
            this.grid.CurrentCellDirtyStateChanged += new System.EventHandler(this.grid_CurrentCellDirtyStateChanged);
            this.grid.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.grid_DataError);
            // 
            // colDelete
            // 
            this.colDelete.HeaderText = "Delete";
            this.colDelete.Name = "Delete";
            this.colDelete.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.colDelete.Width = 60;
            // 
            // colType
            // 
            this.colType.HeaderText = "Kind";
            this.colType.Name = "Type";
            this.colType.ReadOnly = true;
            this.colType.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.colType.Width = 110;
            // 
            // colFirstName
            // 
            this.colFirstName.HeaderText = "First Name";
            this.colFirstName.Name = "FirstName";
            this.colFirstName.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.colFirstName.Width = 110;
            // 
            // colLastName
            // 
            this.colLastName.HeaderText = "Last Name";
            this.colLastName.Name = "LastName";
            this.colLastName.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.colLastName.Width = 110;
            // 
            // colEmail
            // 
            this.colEmail.HeaderText = "E-mail";
            this.colEmail.Name = "Email";
            this.colEmail.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.colEmail.Width = 160;
            // 
            // colCompany
            // 
            this.colCompany.HeaderText = "Company";
            this.colCompany.Name = "Company";
            this.colCompany.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.colCompany.Width = 120;
            // 
            // colPhone
            // 
            this.colPhone.HeaderText = "Phone";
            this.colPhone.Name = "Phone";
            this.colPhone.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.colPhone.Width = 110;
            // 
            // colFields
            // 
            this.colFields.HeaderText = "All Fields";
            this.colFields.Name = "Fields";
            this.colFields.ReadOnly = true;
            this.colFields.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.colFields.Width = 250;
            // 
            // panNote
            // 
            this.panNote.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.panNote.Controls.Add(this.lblNote);
            this.panNote.Controls.Add(this.lnkHideNote);
            this.panNote.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.panNote.Location = new System.Drawing.Point(26, 294);
            this.panNote.Name = "panNote";
            this.panNote.Size = new System.Drawing.Size(732, 56);
            this.panNote.TabIndex = 3;
            // 
            // lblNote
            // 
            this.lblNote.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.lblNote.Location = new System.Drawing.Point(0, 0);
            this.lblNote.Name = "lblNote";
            this.lblNote.Size = new System.Drawing.Size(732, 36);
            this.lblNote.TabIndex = 0;
            this.lblNote.Text = "A contact you edit is kept: your changes are saved when you click Next, and a backup copy of the contact goes to Deleted Items.";
            // 
            // lnkHideNote
            // 
            this.lnkHideNote.AutoSize = true;
            this.lnkHideNote.Location = new System.Drawing.Point(0, 36);
            this.lnkHideNote.Name = "lnkHideNote";
            this.lnkHideNote.Size = new System.Drawing.Size(166, 17);
            this.lnkHideNote.TabIndex = 1;
            this.lnkHideNote.TabStop = true;
            this.lnkHideNote.Text = "Don't show this note again";
            this.lnkHideNote.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkHideNote_LinkClicked);
            // 
            // lblSummary
            // 
            this.lblSummary.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.lblSummary.Location = new System.Drawing.Point(26, 356);
            this.lblSummary.Name = "lblSummary";
            this.lblSummary.Size = new System.Drawing.Size(732, 26);
            this.lblSummary.TabIndex = 4;
            this.lblSummary.Text = "<lblSummary>";
            // 
            // picBanner
            // 
            this.picBanner.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.picBanner.Image = Properties.Resources.FreeVersionBanner_784x80_EN;
            this.picBanner.Location = new System.Drawing.Point(0, 392);
            this.picBanner.Name = "picBanner";
            this.picBanner.Size = new System.Drawing.Size(784, 80);
            this.picBanner.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.picBanner.TabIndex = 5;
            this.picBanner.TabStop = false;
            this.picBanner.Click += new System.EventHandler(this.picBanner_Click);
            // 
            // lang
            // 
            this.lang.BackColor = System.Drawing.Color.White;
            this.lang.Font = new System.Drawing.Font("Courier New", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.lang.Location = new System.Drawing.Point(800, 16);
            this.lang.Name = "lang";
            this.lang.Size = new System.Drawing.Size(424, 200);
            this.lang.TabIndex = 6;
            this.lang.TextOffset = new System.Drawing.Point(0, 0);
            this.lang.UnparsedTexts = new System.Collections.Generic.List<string>(new string[] {
                "FormCaption = \"{PN} - Junk Contacts\"",
                "Summary = \"%MARKED% of %TOTAL% contact(s) will be deleted, %EDITED% will be saved with your changes.\"",
                "Col_Delete = \"Delete\"",
                "Col_Type = \"Kind\"",
                "Col_FirstName = \"First Name\"",
                "Col_LastName = \"Last Name\"",
                "Col_Email = \"E-mail\"",
                "Col_Company = \"Company\"",
                "Col_Phone = \"Phone\"",
                "Col_Fields = \"All Fields\"",
                "Type_NotJunk = \"Not junk\"",
                "Type_NameOnly = \"Name only\"",
                "Type_PhoneOnly = \"Phone only\"",
                "Type_EmailOnly = \"E-mail only\"",
                "Type_OnlyOneOtherField = \"One other field\"",
                "Type_OtherPossibleJunk = \"Possible junk\"",
                "Type_EmptyJunk = \"Empty\""});
            this.lang.Visible = false;
            // 
            // CtlWizard2PageJunks
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.Controls.Add(this.panMain);
            this.Controls.Add(this.picBanner);
            this.Controls.Add(this.lang);
            this.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.Name = "CtlWizard2PageJunks";
            this.Size = new System.Drawing.Size(784, 472);
            this.panMain.ResumeLayout(false);
            this.panMain.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grid)).EndInit();
            this.panNote.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.picBanner)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
