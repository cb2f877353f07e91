namespace DuplicateRemover
{
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    internal partial class CtlWizardPageWelcome : CtlWizardPageBase
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose( bool disposing )
        {
            if ( disposing && ( components != null ) )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CtlWizardPageWelcome));
            this.ctlFolder = new DuplicateRemover.CtlFolder();
            this.lnkSetFolder = new DuplicateRemover.CLinkLabel();
            this.lblFolder = new System.Windows.Forms.Label();
            this.lblInfo_full = new System.Windows.Forms.Label();
            this.lblInfo_trial = new System.Windows.Forms.Label();
            this.mnuDebug = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.mnuDebugConfigProfile = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuDebugDeleteDuplicates = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.mnuDebugSimulateTV = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuDebugSimulateFV = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuDebugInstalledFB = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.mnuDebugBackBtn = new System.Windows.Forms.ToolStripMenuItem();
            this.tmrOnAfterPageEnter = new System.Windows.Forms.Timer(this.components);
            this.lang = new DuplicateRemover.CLangControl();
            this.lblFolderJC = new System.Windows.Forms.Label();
            this.lblInfoJC = new System.Windows.Forms.Label();
            this.lblFolderMC = new System.Windows.Forms.Label();
            this.lblFolderSC = new System.Windows.Forms.Label();
            this.lblInfoSC = new System.Windows.Forms.Label();
            this.ctlBackupFolder = new DuplicateRemover.CheckBoxFB();
            this.picBanner = new System.Windows.Forms.PictureBox();
            this.mnuDebug.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picBanner)).BeginInit();
            this.SuspendLayout();
            // 
            // ctlFolder
            // 
            this.ctlFolder.BackColor = System.Drawing.SystemColors.Window;
            this.ctlFolder.FolderFont = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.ctlFolder.FolderPath = "Hello\\World";
            this.ctlFolder.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.ctlFolder.ItemType = 2;
            this.ctlFolder.Location = new System.Drawing.Point(30, 69);
            this.ctlFolder.Margin = new System.Windows.Forms.Padding(0, 3, 0, 0);
            this.ctlFolder.Name = "ctlFolder";
            this.ctlFolder.Size = new System.Drawing.Size(728, 54);
            this.ctlFolder.TabIndex = 1;
            this.ctlFolder.TabStop = false;
            // 
            // lnkSetFolder
            // 
            this.lnkSetFolder.AutoSize = true;
            this.lnkSetFolder.Location = new System.Drawing.Point(84, 123);
            this.lnkSetFolder.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lnkSetFolder.Name = "lnkSetFolder";
            this.lnkSetFolder.Size = new System.Drawing.Size(154, 21);
            this.lnkSetFolder.TabIndex = 2;
            this.lnkSetFolder.TabStop = true;
            this.lnkSetFolder.Text = "Select another folder";
            this.lnkSetFolder.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkSetFolder_LinkClicked);
            // 
            // lblFolder
            // 
            this.lblFolder.AutoSize = true;
            this.lblFolder.Location = new System.Drawing.Point(26, 36);
            this.lblFolder.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblFolder.Name = "lblFolder";
            this.lblFolder.Size = new System.Drawing.Size(315, 21);
            this.lblFolder.TabIndex = 3;
            this.lblFolder.Text = "Search for duplicates in the following folder:";
            // 
            // lblInfo_full
            // 
            this.lblInfo_full.AutoSize = true;
            this.lblInfo_full.Location = new System.Drawing.Point(26, 190);
            this.lblInfo_full.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblInfo_full.Name = "lblInfo_full";
            this.lblInfo_full.Size = new System.Drawing.Size(475, 42);
            this.lblInfo_full.TabIndex = 4;
            this.lblInfo_full.Text = "braveBex Duplicate Remover will search, delete and merge duplicates.\nAll removed du" +
                "plicates will be backed up automatically.";
            this.lblInfo_full.Visible = false;
            // 
            // lblInfo_trial
            // 
            this.lblInfo_trial.AutoSize = true;
            this.lblInfo_trial.Location = new System.Drawing.Point(26, 190);
            this.lblInfo_trial.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblInfo_trial.Name = "lblInfo_trial";
            this.lblInfo_trial.Size = new System.Drawing.Size(585, 63);
            this.lblInfo_trial.TabIndex = 5;
            this.lblInfo_trial.Text = "During free trial braveBex Duplicate Remover will only search for duplicates.\nThe f" +
                "ull version will delete and merge found duplicates. All removed duplicates will" +
                " \nbe backed up automatically.";
            this.lblInfo_trial.Visible = false;
            // 
            // mnuDebug
            // 
            this.mnuDebug.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuDebugConfigProfile,
            this.mnuDebugDeleteDuplicates,
            this.toolStripSeparator3,
            this.mnuDebugSimulateTV,
            this.mnuDebugSimulateFV,
            this.mnuDebugInstalledFB,
            this.toolStripSeparator4,
            this.mnuDebugBackBtn});
            this.mnuDebug.Name = "mnuDebug";
            this.mnuDebug.Size = new System.Drawing.Size(243, 148);
            // 
            // mnuDebugConfigProfile
            // 
            this.mnuDebugConfigProfile.Name = "mnuDebugConfigProfile";
            this.mnuDebugConfigProfile.Size = new System.Drawing.Size(242, 22);
            this.mnuDebugConfigProfile.Text = "Config Profile";
            this.mnuDebugConfigProfile.Click += new System.EventHandler(this.mnuDebugConfigProfile_Click);
            // 
            // mnuDebugDeleteDuplicates
            // 
            this.mnuDebugDeleteDuplicates.Checked = true;
            this.mnuDebugDeleteDuplicates.CheckOnClick = true;
            this.mnuDebugDeleteDuplicates.CheckState = System.Windows.Forms.CheckState.Checked;
            this.mnuDebugDeleteDuplicates.Name = "mnuDebugDeleteDuplicates";
            this.mnuDebugDeleteDuplicates.Size = new System.Drawing.Size(242, 22);
            this.mnuDebugDeleteDuplicates.Text = "Delete Duplicates";
            this.mnuDebugDeleteDuplicates.Click += new System.EventHandler(this.mnuDebugDeleteDuplicates_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(239, 6);
            // 
            // mnuDebugSimulateTV
            // 
            this.mnuDebugSimulateTV.Name = "mnuDebugSimulateTV";
            this.mnuDebugSimulateTV.Size = new System.Drawing.Size(242, 22);
            this.mnuDebugSimulateTV.Text = "Trial";
            this.mnuDebugSimulateTV.Click += new System.EventHandler(this.mnuDebugSimulateTV_Click);
            // 
            // mnuDebugSimulateFV
            // 
            this.mnuDebugSimulateFV.Name = "mnuDebugSimulateFV";
            this.mnuDebugSimulateFV.Size = new System.Drawing.Size(242, 22);
            this.mnuDebugSimulateFV.Text = "Full version";
            this.mnuDebugSimulateFV.Click += new System.EventHandler(this.mnuDebugSimulateFV_Click);
            // 
            // mnuDebugInstalledFB
            // 
            this.mnuDebugInstalledFB.Name = "mnuDebugInstalledFB";
            this.mnuDebugInstalledFB.Size = new System.Drawing.Size(242, 22);
            this.mnuDebugInstalledFB.Text = "Folder Backup Installed";
            this.mnuDebugInstalledFB.Click += new System.EventHandler(this.mnuDebugInstalledFB_Click);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new System.Drawing.Size(239, 6);
            // 
            // mnuDebugBackBtn
            // 
            this.mnuDebugBackBtn.Name = "mnuDebugBackBtn";
            this.mnuDebugBackBtn.Size = new System.Drawing.Size(242, 22);
            this.mnuDebugBackBtn.Text = "Force to show vista back button";
            this.mnuDebugBackBtn.Click += new System.EventHandler(this.mnuDebugShowBackBtn_Click);
            // 
            // tmrOnAfterPageEnter
            // 
            this.tmrOnAfterPageEnter.Interval = 1;
            this.tmrOnAfterPageEnter.Tick += new System.EventHandler(this.OnAfterPageEnter);
            // 
            // lang
            // 
            this.lang.BackColor = System.Drawing.Color.White;
            this.lang.Font = new System.Drawing.Font("Courier New", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.lang.Location = new System.Drawing.Point(264, 240);
            this.lang.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.lang.Name = "lang";
            this.lang.Size = new System.Drawing.Size(471, 119);
            this.lang.TabIndex = 12;
            this.lang.TextOffset = new System.Drawing.Point(0, 0);
            this.lang.UnparsedTexts = ((System.Collections.Generic.List<string>)(resources.GetObject("lang.UnparsedTexts")));
            this.lang.Visible = false;
            // 
            // lblFolderJC
            // 
            this.lblFolderJC.AutoSize = true;
            this.lblFolderJC.Location = new System.Drawing.Point(26, 36);
            this.lblFolderJC.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblFolderJC.Name = "lblFolderJC";
            this.lblFolderJC.Size = new System.Drawing.Size(322, 21);
            this.lblFolderJC.TabIndex = 13;
            this.lblFolderJC.Text = "Cleanup junk contacts in the following folder:";
            this.lblFolderJC.Visible = false;
            // 
            // lblInfoJC
            // 
            this.lblInfoJC.AutoSize = true;
            this.lblInfoJC.Location = new System.Drawing.Point(26, 190);
            this.lblInfoJC.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblInfoJC.Name = "lblInfoJC";
            this.lblInfoJC.Size = new System.Drawing.Size(475, 21);
            this.lblInfoJC.TabIndex = 14;
            this.lblInfoJC.Text = "braveBex Duplicate Remover will search for and display junk contacts.";
            this.lblInfoJC.Visible = false;
            // 
            // lblFolderMC
            // 
            this.lblFolderMC.AutoSize = true;
            this.lblFolderMC.Location = new System.Drawing.Point(26, 36);
            this.lblFolderMC.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblFolderMC.Name = "lblFolderMC";
            this.lblFolderMC.Size = new System.Drawing.Size(333, 21);
            this.lblFolderMC.TabIndex = 15;
            this.lblFolderMC.Text = "Merge conflicting items in the following folder:";
            this.lblFolderMC.Visible = false;
            // 
            // lblFolderSC
            // 
            this.lblFolderSC.AutoSize = true;
            this.lblFolderSC.Location = new System.Drawing.Point(26, 36);
            this.lblFolderSC.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblFolderSC.Name = "lblFolderSC";
            this.lblFolderSC.Size = new System.Drawing.Size(353, 21);
            this.lblFolderSC.TabIndex = 16;
            this.lblFolderSC.Text = "Search for similar contacts in the following folder:";
            this.lblFolderSC.Visible = false;
            // 
            // lblInfoSC
            // 
            this.lblInfoSC.AutoSize = true;
            this.lblInfoSC.Location = new System.Drawing.Point(26, 190);
            this.lblInfoSC.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblInfoSC.Name = "lblInfoSC";
            this.lblInfoSC.Size = new System.Drawing.Size(492, 21);
            this.lblInfoSC.TabIndex = 17;
            this.lblInfoSC.Text = "braveBex Duplicate Remover will search for and display similar contacts.";
            this.lblInfoSC.Visible = false;
            // 
            // ctlBackupFolder
            // 
            this.ctlBackupFolder.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.ctlBackupFolder.Location = new System.Drawing.Point(30, 356);
            this.ctlBackupFolder.Margin = new System.Windows.Forms.Padding(4, 6, 4, 6);
            this.ctlBackupFolder.Name = "ctlBackupFolder";
            this.ctlBackupFolder.Size = new System.Drawing.Size(626, 27);
            this.ctlBackupFolder.TabIndex = 18;
            // 
            // picBanner
            // 
            this.picBanner.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.picBanner.Image = global::DuplicateRemover.Properties.Resources.FreeVersionBanner_784x80_EN;
            this.picBanner.Location = new System.Drawing.Point(0, 392);
            this.picBanner.Name = "picBanner";
            this.picBanner.Size = new System.Drawing.Size(784, 80);
            this.picBanner.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.picBanner.TabIndex = 37;
            this.picBanner.TabStop = false;
            this.picBanner.Click += new System.EventHandler(this.picBanner_Click);
            // 
            // CtlWizardPageWelcome
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.Controls.Add(this.lang);
            this.Controls.Add(this.lblInfo_trial);
            this.Controls.Add(this.picBanner);
            this.Controls.Add(this.ctlBackupFolder);
            this.Controls.Add(this.lblFolderSC);
            this.Controls.Add(this.ctlFolder);
            this.Controls.Add(this.lnkSetFolder);
            this.Controls.Add(this.lblFolder);
            this.Controls.Add(this.lblFolderJC);
            this.Controls.Add(this.lblFolderMC);
            this.Controls.Add(this.lblInfoSC);
            this.Controls.Add(this.lblInfoJC);
            this.Controls.Add(this.lblInfo_full);
            this.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.Name = "CtlWizardPageWelcome";
            this.Size = new System.Drawing.Size(784, 472);
            this.Load += new System.EventHandler(this.CtlWizardPageWelcome_Load);
            this.mnuDebug.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.picBanner)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private CtlFolder ctlFolder;
        private CLinkLabel lnkSetFolder;
        private Label lblFolder;
        private Label lblInfo_full;
        private Label lblInfo_trial;
        private ContextMenuStrip mnuDebug;
        private ToolStripMenuItem mnuDebugConfigProfile;
        private ToolStripMenuItem mnuDebugDeleteDuplicates;
        private ToolStripSeparator toolStripSeparator3;
        private ToolStripMenuItem mnuDebugSimulateTV;
        private ToolStripMenuItem mnuDebugSimulateFV;
        private Timer tmrOnAfterPageEnter;
        private CLangControl lang;
        private ToolStripSeparator toolStripSeparator4;
        private ToolStripMenuItem mnuDebugBackBtn;
        private Label lblFolderJC;
        private Label lblInfoJC;
        private Label lblFolderMC;
        private Label lblFolderSC;
        private Label lblInfoSC;
        private ToolStripMenuItem mnuDebugInstalledFB;
        private CheckBoxFB ctlBackupFolder;
        private PictureBox picBanner;
#endregion

    }
}
