using System;
using System.Windows.Forms;

namespace DuplicateRemover
{
	partial class CtlWizardPageProgress
	{
        private const int MAX_VALUE = 1000;
		private bool		m_bProgressTrial = false;
        private string		m_sProgressTitleFmt;
        private string		m_sProgressFmt;
        private int			m_nProgressPercent = 0;
        private int			m_nProgressValue = 0;
		private bool		m_bVista = false;
        private DateTime    m_dt1, m_dt2;
        private bool        m_bFormClosingMsgbox = false;
        private bool        m_bNeedsRedraw = true;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label lblFolderMC;
        private System.Windows.Forms.Label lblFolderJC;
        private System.Windows.Forms.Label lblNoteFVJC;
		private System.Windows.Forms.Label lblFolderSC;
        private System.Windows.Forms.Label lblFolderSCSel;
        private System.Windows.Forms.Label lblNoteFVFB;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CtlWizardPageProgress));
            this.tmrOnAfterPageEnter = new System.Windows.Forms.Timer(this.components);
            this.picBanner = new System.Windows.Forms.PictureBox();
            this.lblFolderSCSel = new System.Windows.Forms.Label();
            this.lblFolderSC = new System.Windows.Forms.Label();
            this.lang = new CLangControl();
            this.ctlFolder = new DuplicateRemover.CtlFolder();
            this.lblProgress = new System.Windows.Forms.Label();
            this.ctlProgress = new System.Windows.Forms.ProgressBar();
            this.lblFolderJC = new System.Windows.Forms.Label();
            this.lblFolderMC = new System.Windows.Forms.Label();
            this.lblFolder = new System.Windows.Forms.Label();
            this.lblNoteFV = new System.Windows.Forms.Label();
            this.lblNoteFVFB = new System.Windows.Forms.Label();
            this.lblNoteFVJC = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.picBanner)).BeginInit();
            this.SuspendLayout();
            // 
            // tmrOnAfterPageEnter
            // 
            this.tmrOnAfterPageEnter.Interval = 1;
            this.tmrOnAfterPageEnter.Tick += new System.EventHandler(this.OnAfterPageEnter);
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
            // lblFolderSCSel
            // 
            this.lblFolderSCSel.AutoSize = true;
            this.lblFolderSCSel.Location = new System.Drawing.Point(26, 36);
            this.lblFolderSCSel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblFolderSCSel.Name = "lblFolderSCSel";
            this.lblFolderSCSel.Size = new System.Drawing.Size(303, 21);
            this.lblFolderSCSel.TabIndex = 34;
            this.lblFolderSCSel.Text = "Search for similar contacts for this contact:";
            this.lblFolderSCSel.Visible = false;
            // 
            // lblFolderSC
            // 
            this.lblFolderSC.AutoSize = true;
            this.lblFolderSC.Location = new System.Drawing.Point(26, 36);
            this.lblFolderSC.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblFolderSC.Name = "lblFolderSC";
            this.lblFolderSC.Size = new System.Drawing.Size(353, 21);
            this.lblFolderSC.TabIndex = 33;
            this.lblFolderSC.Text = "Search for similar contacts in the following folder:";
            this.lblFolderSC.Visible = false;
            // 
            // lang
            // 
            this.lang.BackColor = System.Drawing.Color.White;
            this.lang.Font = new System.Drawing.Font("Courier New", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.lang.Location = new System.Drawing.Point(265, 78);
            this.lang.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.lang.Name = "lang";
            this.lang.Size = new System.Drawing.Size(515, 131);
            this.lang.TabIndex = 27;
            this.lang.TextOffset = new System.Drawing.Point(0, 0);
            this.lang.UnparsedTexts = ((System.Collections.Generic.List<string>)(resources.GetObject("lang.UnparsedTexts")));
            this.lang.Visible = false;
            // 
            // ctlFolder
            // 
            this.ctlFolder.BackColor = System.Drawing.SystemColors.Window;
            this.ctlFolder.FolderFont = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.ctlFolder.FolderPath = "Hello\\World";
            this.ctlFolder.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.ctlFolder.ItemType = 2;
            this.ctlFolder.Location = new System.Drawing.Point(30, 69);
            this.ctlFolder.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.ctlFolder.Name = "ctlFolder";
            this.ctlFolder.Size = new System.Drawing.Size(728, 54);
            this.ctlFolder.TabIndex = 26;
            this.ctlFolder.TabStop = false;
            // 
            // lblProgress
            // 
            this.lblProgress.Location = new System.Drawing.Point(26, 184);
            this.lblProgress.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblProgress.Name = "lblProgress";
            this.lblProgress.Size = new System.Drawing.Size(732, 26);
            this.lblProgress.TabIndex = 17;
            this.lblProgress.Text = "<Progress>";
            // 
            // ctlProgress
            // 
            this.ctlProgress.Location = new System.Drawing.Point(26, 215);
            this.ctlProgress.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.ctlProgress.Name = "ctlProgress";
            this.ctlProgress.Size = new System.Drawing.Size(732, 31);
            this.ctlProgress.TabIndex = 15;
            // 
            // lblFolderJC
            // 
            this.lblFolderJC.AutoSize = true;
            this.lblFolderJC.Location = new System.Drawing.Point(26, 36);
            this.lblFolderJC.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblFolderJC.Name = "lblFolderJC";
            this.lblFolderJC.Size = new System.Drawing.Size(322, 21);
            this.lblFolderJC.TabIndex = 29;
            this.lblFolderJC.Text = "Cleanup junk contacts in the following folder:";
            this.lblFolderJC.Visible = false;
            // 
            // lblFolderMC
            // 
            this.lblFolderMC.AutoSize = true;
            this.lblFolderMC.Location = new System.Drawing.Point(26, 36);
            this.lblFolderMC.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblFolderMC.Name = "lblFolderMC";
            this.lblFolderMC.Size = new System.Drawing.Size(333, 21);
            this.lblFolderMC.TabIndex = 28;
            this.lblFolderMC.Text = "Merge conflicting items in the following folder:";
            this.lblFolderMC.Visible = false;
            // 
            // lblFolder
            // 
            this.lblFolder.AutoSize = true;
            this.lblFolder.Location = new System.Drawing.Point(26, 36);
            this.lblFolder.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblFolder.Name = "lblFolder";
            this.lblFolder.Size = new System.Drawing.Size(315, 21);
            this.lblFolder.TabIndex = 18;
            this.lblFolder.Text = "Search for duplicates in the following folder:";
            // 
            // lblNoteFV
            // 
            this.lblNoteFV.Location = new System.Drawing.Point(26, 271);
            this.lblNoteFV.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblNoteFV.Name = "lblNoteFV";
            this.lblNoteFV.Size = new System.Drawing.Size(732, 53);
            this.lblNoteFV.TabIndex = 19;
            this.lblNoteFV.Text = "All deleted and merged duplicates will be backed up to the Deleted Items folder.";
            // 
            // lblNoteFVFB
            // 
            this.lblNoteFVFB.Location = new System.Drawing.Point(26, 271);
            this.lblNoteFVFB.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblNoteFVFB.Name = "lblNoteFVFB";
            this.lblNoteFVFB.Size = new System.Drawing.Size(732, 53);
            this.lblNoteFVFB.TabIndex = 35;
            this.lblNoteFVFB.Text = "All the content of this folder will be backed up using Folder Backup. To restore " +
    "data just go to Folder Backup tab, click \"Restore\" and select backup copy.";
            this.lblNoteFVFB.Visible = false;
            // 
            // lblNoteFVJC
            // 
            this.lblNoteFVJC.Location = new System.Drawing.Point(26, 271);
            this.lblNoteFVJC.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblNoteFVJC.Name = "lblNoteFVJC";
            this.lblNoteFVJC.Size = new System.Drawing.Size(732, 53);
            this.lblNoteFVJC.TabIndex = 30;
            this.lblNoteFVJC.Text = "All deleted and edited junk contacts will be backed up to the Deleted Items folder" +
    ".";
            this.lblNoteFVJC.Visible = false;
            // 
            // CtlWizardPageProgress
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.Controls.Add(this.picBanner);
            this.Controls.Add(this.lblFolderSCSel);
            this.Controls.Add(this.lblFolderSC);
            this.Controls.Add(this.lang);
            this.Controls.Add(this.ctlFolder);
            this.Controls.Add(this.lblProgress);
            this.Controls.Add(this.ctlProgress);
            this.Controls.Add(this.lblFolderJC);
            this.Controls.Add(this.lblFolderMC);
            this.Controls.Add(this.lblFolder);
            this.Controls.Add(this.lblNoteFV);
            this.Controls.Add(this.lblNoteFVFB);
            this.Controls.Add(this.lblNoteFVJC);
            this.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.Name = "CtlWizardPageProgress";
            this.Size = new System.Drawing.Size(784, 472);
            this.Load += new System.EventHandler(this.CtlWizardPageProgress_Load);
            ((System.ComponentModel.ISupportInitialize)(this.picBanner)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

		}

		#endregion

        private Timer tmrOnAfterPageEnter;
        private Label	lblFolder;
        private Label	lblNoteFV;
        private Label	lblProgress;
        private ProgressBar	ctlProgress;
        private CtlFolder ctlFolder;
        private CLangControl lang;
        private PictureBox picBanner;
	}
}
