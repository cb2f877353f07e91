namespace DuplicateRemover
{
	internal partial class CtlWizard2PageWelcome
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.Label lblFolder;
		private CtlFolder ctlFolder;
		private CLinkLabel lnkSetFolder;
		private System.Windows.Forms.Label lblMergixNote;
		private DuplicateRemover.CLangControl lang;
		private System.Windows.Forms.ContextMenuStrip mnuDebug;
		private System.Windows.Forms.ToolStripMenuItem mnuDebugConfigProfile;
		private System.Windows.Forms.ToolStripMenuItem mnuDebugDeleteDuplicates;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
		private System.Windows.Forms.ToolStripMenuItem mnuDebugSimulateTV;
		private System.Windows.Forms.ToolStripMenuItem mnuDebugSimulateFV;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
		private System.Windows.Forms.ToolStripMenuItem mnuDebugBackBtn;
		private System.Windows.Forms.Timer tmrRun;
		private ButtonCommandLinkLike btnOutlook;
		private System.Windows.Forms.PictureBox picBanner;
		private System.Windows.Forms.ToolStripMenuItem mnuDebugSizableWindow;
		private System.Windows.Forms.ToolStripMenuItem mnuDebugSkipDismissed;
		private System.Windows.Forms.Label lblInfo_trial;
		private System.Windows.Forms.Label lblInfo_full;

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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CtlWizard2PageWelcome));
            this.mnuDebug = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.mnuDebugConfigProfile = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuDebugDeleteDuplicates = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuDebugSkipDismissed = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.mnuDebugSimulateTV = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuDebugSimulateFV = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.mnuDebugBackBtn = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuDebugSizableWindow = new System.Windows.Forms.ToolStripMenuItem();
            this.tmrRun = new System.Windows.Forms.Timer(this.components);
            this.lblMergixNote = new System.Windows.Forms.Label();
            this.lblFolder = new System.Windows.Forms.Label();
            this.ctlFolder = new DuplicateRemover.CtlFolder();
            this.lnkSetFolder = new DuplicateRemover.CLinkLabel();
            this.btnOutlook = new DuplicateRemover.ButtonCommandLinkLike();
            this.picBanner = new System.Windows.Forms.PictureBox();
            this.lblInfo_trial = new System.Windows.Forms.Label();
            this.lblInfo_full = new System.Windows.Forms.Label();
            this.lang = new DuplicateRemover.CLangControl();
            this.mnuDebug.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picBanner)).BeginInit();
            this.SuspendLayout();
            // 
            // mnuDebug
            // 
            this.mnuDebug.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuDebugConfigProfile,
            this.mnuDebugDeleteDuplicates,
            this.mnuDebugSkipDismissed,
            this.toolStripSeparator3,
            this.mnuDebugSimulateTV,
            this.mnuDebugSimulateFV,
            this.toolStripSeparator4,
            this.mnuDebugBackBtn,
            this.mnuDebugSizableWindow});
            this.mnuDebug.Name = "mnuDebug";
            this.mnuDebug.Size = new System.Drawing.Size(243, 170);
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
            // mnuDebugSkipDismissed
            // 
            this.mnuDebugSkipDismissed.Checked = true;
            this.mnuDebugSkipDismissed.CheckOnClick = true;
            this.mnuDebugSkipDismissed.CheckState = System.Windows.Forms.CheckState.Checked;
            this.mnuDebugSkipDismissed.Name = "mnuDebugSkipDismissed";
            this.mnuDebugSkipDismissed.Size = new System.Drawing.Size(242, 22);
            this.mnuDebugSkipDismissed.Text = "Skip Dismissed";
            this.mnuDebugSkipDismissed.Click += new System.EventHandler(this.mnuDebugSkipDismissed_Click);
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
            this.mnuDebugBackBtn.Click += new System.EventHandler(this.mnuDebugBackBtn_Click);
            // 
            // mnuDebugSizableWindow
            // 
            this.mnuDebugSizableWindow.Name = "mnuDebugSizableWindow";
            this.mnuDebugSizableWindow.Size = new System.Drawing.Size(242, 22);
            this.mnuDebugSizableWindow.Text = "Sizable window";
            this.mnuDebugSizableWindow.Click += new System.EventHandler(this.mnuDebugSizableWindow_Click);
            // 
            // tmrRun
            // 
            this.tmrRun.Interval = 1;
            this.tmrRun.Tick += new System.EventHandler(this.tmrRun_Tick);
            // 
            // lblMergixNote
            // 
            this.lblMergixNote.AutoSize = true;
            this.lblMergixNote.Location = new System.Drawing.Point(60, 357);
            this.lblMergixNote.Name = "lblMergixNote";
            this.lblMergixNote.Size = new System.Drawing.Size(678, 21);
            this.lblMergixNote.TabIndex = 20;
            this.lblMergixNote.Text = "*You will be transferred to Mergix web service and would be asked to log in (regis" +
    "ter an account)";
            this.lblMergixNote.Visible = false;
            // 
            // lblFolder
            // 
            this.lblFolder.AutoSize = true;
            this.lblFolder.Location = new System.Drawing.Point(26, 36);
            this.lblFolder.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblFolder.Name = "lblFolder";
            this.lblFolder.Size = new System.Drawing.Size(340, 21);
            this.lblFolder.TabIndex = 19;
            this.lblFolder.Text = "Select where do you want to remove duplicates:";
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
            this.ctlFolder.TabIndex = 17;
            this.ctlFolder.TabStop = false;
            // 
            // lnkSetFolder
            // 
            this.lnkSetFolder.AutoSize = true;
            this.lnkSetFolder.Location = new System.Drawing.Point(84, 123);
            this.lnkSetFolder.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lnkSetFolder.Name = "lnkSetFolder";
            this.lnkSetFolder.Size = new System.Drawing.Size(154, 21);
            this.lnkSetFolder.TabIndex = 18;
            this.lnkSetFolder.TabStop = true;
            this.lnkSetFolder.Text = "Select another folder";
            this.lnkSetFolder.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkSetFolder_LinkClicked);
            // 
            // btnOutlook
            // 
            this.btnOutlook.BackColor = System.Drawing.SystemColors.Window;
            this.btnOutlook.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.btnOutlook.Icon = ((System.Drawing.Icon)(resources.GetObject("btnOutlook.Icon")));
            this.btnOutlook.Location = new System.Drawing.Point(40, 270);
            this.btnOutlook.Name = "btnOutlook";
            this.btnOutlook.Size = new System.Drawing.Size(698, 84);
            this.btnOutlook.TabIndex = 24;
            this.btnOutlook.Text = "Remove Duplicates in Microsoft Outlook";
            this.btnOutlook.Visible = false;
            this.btnOutlook.Click += new System.EventHandler(this.btnOutlook_Click);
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
            // lblInfo_trial
            // 
            this.lblInfo_trial.AutoSize = true;
            this.lblInfo_trial.Location = new System.Drawing.Point(26, 190);
            this.lblInfo_trial.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblInfo_trial.Name = "lblInfo_trial";
            this.lblInfo_trial.Size = new System.Drawing.Size(585, 63);
            this.lblInfo_trial.TabIndex = 38;
            this.lblInfo_trial.Text = "During free trial braveBex Duplicate Remover will only search for duplicates.\nThe f" +
    "ull version will delete and merge found duplicates. All removed duplicates will \n" +
    "be backed up automatically.";
            this.lblInfo_trial.Visible = false;
            // 
            // lblInfo_full
            // 
            this.lblInfo_full.AutoSize = true;
            this.lblInfo_full.Location = new System.Drawing.Point(26, 190);
            this.lblInfo_full.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblInfo_full.Name = "lblInfo_full";
            this.lblInfo_full.Size = new System.Drawing.Size(475, 42);
            this.lblInfo_full.TabIndex = 39;
            this.lblInfo_full.Text = "braveBex Duplicate Remover will search, delete and merge duplicates.\nAll removed d" +
    "uplicates will be backed up automatically.";
            this.lblInfo_full.Visible = false;
            // 
            // lang
            // 
            this.lang.BackColor = System.Drawing.Color.White;
            this.lang.Font = new System.Drawing.Font("Courier New", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.lang.Location = new System.Drawing.Point(372, 76);
            this.lang.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.lang.Name = "lang";
            this.lang.Size = new System.Drawing.Size(366, 47);
            this.lang.TabIndex = 23;
            this.lang.TextOffset = new System.Drawing.Point(0, 0);
            this.lang.UnparsedTexts = ((System.Collections.Generic.List<string>)(resources.GetObject("lang.UnparsedTexts")));
            this.lang.Visible = false;
            // 
            // CtlWizard2PageWelcome
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.Controls.Add(this.lang);
            this.Controls.Add(this.lblInfo_trial);
            this.Controls.Add(this.picBanner);
            this.Controls.Add(this.lblMergixNote);
            this.Controls.Add(this.lblFolder);
            this.Controls.Add(this.ctlFolder);
            this.Controls.Add(this.lnkSetFolder);
            this.Controls.Add(this.btnOutlook);
            this.Controls.Add(this.lblInfo_full);
            this.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.Name = dbgMODULENAME;
            this.Size = new System.Drawing.Size(784, 472);
            this.mnuDebug.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.picBanner)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion
	}
}
