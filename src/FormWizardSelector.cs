/*
 * Shows a modal chooser with two large command-link buttons, each of which closes the dialog with
 * its own result. DialogResultEx carries that choice on top of the standard WinForms DialogResult
 * values, so the typed property and ShowDialog overloads only cast. The constructor builds the
 * designer controls, then adjusts the inherited wizard buttons, localizes the form, sets banner
 * visibility, sizes and scales the page, and loads the button icons. OnWizardButtonClick handles
 * the inherited Cancel, Help and Activate buttons.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;

namespace DuplicateRemover {
	internal class FormWizardSelector : CtlWizardBase {
		
		/// <summary>
		/// Each member reuses a standard DialogResult value, so DRWizard travels as Yes and
		/// DKWizard as No, and the casts in DialogResult and ShowDialog lose nothing.
		/// </summary>
		public enum DialogResultEx {
			Cancel = System.Windows.Forms.DialogResult.Cancel,
			DRWizard = System.Windows.Forms.DialogResult.Yes,
			DKWizard = System.Windows.Forms.DialogResult.No,
		}
		public new DialogResultEx DialogResult {
			get { return (DialogResultEx)base.DialogResult; }
			set { base.DialogResult = (System.Windows.Forms.DialogResult)value; }
		}
		private const string MODULENAME = "FormWizardSelector";

		private IContainer components;
		private Button btnDK_;
		private Button btnDR_;
		private Label lblTip;
		private PictureBox picBanner;
		private ButtonCommandLinkLike btnDR;
		private ButtonCommandLinkLike btnDK;
		private CLangControl lang;
		private Label lblFreeVersion;

		#region Construction

		public FormWizardSelector() {
			InitializeComponent();

			// This runs only in a taskbar-shown window outside the designer on OS major version 6
			// or later. It stops the non-client area from drawing the caption text and the icon.
			if (ShowInTaskbar && !DesignMode && Environment.OSVersion.Version.Major >= 6) {
				WinApi.SetWindowThemeAttribute(Handle,
					WinApi.WindowThemeNonClientAttributes.NoDrawCaption
					| WinApi.WindowThemeNonClientAttributes.NoDrawIcon,
					true);
			}
			// The same GetRest() test is used below: a nonzero result shows the Activate button,
			// the banner and the notice label.
			GetWizardButton(EWizardButton.wbActivate).Visible = Globals.Lib.GetRest() != 0;
			GetWizardButton(EWizardButton.wbDebug).Text = "";
			GetWizardButton(EWizardButton.wbDebug).Visible = false;
			GetWizardButton(EWizardButton.wbBackClassic).Text = "";
			GetWizardButton(EWizardButton.wbBackClassic).Visible = false;
			GetWizardButton(EWizardButton.wbBackVista).Visible = true;
			GetWizardButton(EWizardButton.wbNext).Text = "";
			GetWizardButton(EWizardButton.wbNext).Visible = false;

			Globals.Lang.LocalizeForm(this);

			// These texts come from the hidden lang control's string table and replace the
			// designer texts on both button pairs.
			btnDR.Text = lang["textDR"];
			btnDR.TextDesc = lang["descDR"];
			btnDK.Text = lang["textDK"];
			btnDK.TextDesc = lang["descDK"];
			btnDR_.Text = lang["textDR"];
			btnDK_.Text = lang["textDK"];

			picBanner.Image = CtlWizardPageBase.FreeVersionBanner_784x80;
			bool full = Globals.Lib.GetRest() == 0;
			picBanner.Visible = !full;
			lblFreeVersion.Visible = !full;
			UpdateTheme();

			if (!DesignMode) {
				// A page of 784x472 matches the 784-pixel-wide banner image.
				ResizeByPageSize(new Size(784, 472), true);
			}

			ScaleWizard();

			// The icons are built at 48x48, scaled by WinApi.Scale. If this fails, the error is
			// only logged and the designer images stay in place.
			try {
				var iconSizeX3 = WinApi.Scale(new Size(48, 48));
				var iconDR = new Icon(Properties.Resources.MAIN_ICON_LEFT_ALIGNED, iconSizeX3);
				var iconDK = new Icon(Properties.Resources.ICO_ADVANCED_WIZARD, iconSizeX3);

				btnDR_.Image = iconDR.ToBitmap();
				btnDK_.Image = iconDK.ToBitmap();

				btnDR.Icon = iconDR;
				btnDK.Icon = iconDK;
			} catch (Exception exc) {
				Globals.Log.Error("FormWizardSelector.FormWizardSelector", exc, "button icons");
			}
		}

		protected override void OnLoad(EventArgs ea) {
			try {
				base.OnLoad(ea);

				// Sets the 16x16 small window icon and then the 32x32 large one.
				WinApi.SetWindowIcon(Handle, Globals.Options.MainIcon(16, 16, true).Handle, false);
				WinApi.SetWindowIcon(Handle, Globals.Options.MainIcon(32, 32, true).Handle, true);
			} catch (Exception exc) {
				Globals.Log.Error("FormWizardSelector.OnLoad", exc);
			}
		}

		protected override void Dispose(bool disposing) {
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#endregion
		#region Events
		private void btnDR_Click(object sender, EventArgs e) {
			// Setting DialogResult on a modal form closes it, so ShowDialog returns this value.
			DialogResult = DialogResultEx.DRWizard;
		}

		private void btnDK_Click(object sender, EventArgs e) {
			DialogResult = DialogResultEx.DKWizard;
		}

		private void picBanner_Click(object sender, EventArgs e) {
			Globals.BuyOnline(EBuyOnlineUtmContent.UIBanner);
		}

		protected override void OnWizardButtonClick(EWizardButton eBtn) {
			try {
				switch (eBtn) {
				case EWizardButton.wbCancel:
					DialogResult = DialogResultEx.Cancel;
					break;
				case EWizardButton.wbHelp:
					((JaldaRel.Licensing.Wrapper.CLib4Team)Globals.Lib).ShowContextHelp((string)null);
					break;
				case EWizardButton.wbActivate:
					base.OnWizardButtonClick(eBtn);
					// Activation may change GetRest(), so the banner's visibility is checked again
					// here.
					picBanner.Visible = Globals.Lib.GetRest() != 0;
					break;
				default:
					// Any other inherited wizard button reaching this handler is reported as a
					// failed assertion.
					Globals.Log.Assert(false, MODULENAME + ".OnWizardButtonClick", eBtn.ToString());
					break;
				}
			} catch (Exception exc) {
				Globals.Log.Error(MODULENAME + ".OnWizardButtonClick", exc);
			}
		}
		#endregion
		#region Wizard's climate
		public new DialogResultEx ShowDialog() {
			return (DialogResultEx)base.ShowDialog();
		}
		public new DialogResultEx ShowDialog(IWin32Window owner) {
			return (DialogResultEx)base.ShowDialog(owner);
		}

		#endregion
		#region Windows Form Designer generated code

		private void InitializeComponent() {
			ComponentResourceManager resources = new ComponentResourceManager(typeof(FormWizardSelector));
			this.btnDK_ = new Button();
			this.btnDR_ = new Button();
			this.lblTip = new Label();
			this.picBanner = new PictureBox();
			this.btnDR = new ButtonCommandLinkLike();
			this.btnDK = new ButtonCommandLinkLike();
			this.lang = new CLangControl();
			this.lblFreeVersion = new Label();
			this.panContent.SuspendLayout();
			((ISupportInitialize)(this.picBanner)).BeginInit();
			this.SuspendLayout();
			// 
			// panContent
			// 
			this.panContent.Controls.Add(this.lang);
			this.panContent.Controls.Add(this.lblFreeVersion);
			this.panContent.Controls.Add(this.btnDK);
			this.panContent.Controls.Add(this.btnDR);
			this.panContent.Controls.Add(this.picBanner);
			this.panContent.Controls.Add(this.lblTip);
			this.panContent.Controls.Add(this.btnDK_);
			this.panContent.Controls.Add(this.btnDR_);
			// 
			// btnDK_
			// 
			this.btnDK_.Image = Properties.Resources.bmp48x48;
			this.btnDK_.Location = new Point(472, 227);
			this.btnDK_.Margin = new Padding(3, 3, 3, 30);
			this.btnDK_.Name = "btnDK_";
			this.btnDK_.Size = new Size(289, 110);
			this.btnDK_.TabIndex = 3;
			this.btnDK_.Text = "Manually";
			this.btnDK_.TextImageRelation = TextImageRelation.ImageBeforeText;
			this.btnDK_.UseVisualStyleBackColor = true;
			this.btnDK_.Visible = false;
			this.btnDK_.Click += new EventHandler(this.btnDK_Click);
			// 
			// btnDR_
			// 
			this.btnDR_.Image = Properties.Resources.bmp48x48;
			this.btnDR_.Location = new Point(473, 99);
			this.btnDR_.Margin = new Padding(3, 3, 3, 15);
			this.btnDR_.Name = "btnDR_";
			this.btnDR_.Size = new Size(289, 110);
			this.btnDR_.TabIndex = 2;
			this.btnDR_.Text = "Automatically";
			this.btnDR_.TextImageRelation = TextImageRelation.ImageBeforeText;
			this.btnDR_.UseVisualStyleBackColor = true;
			this.btnDR_.Visible = false;
			this.btnDR_.Click += new EventHandler(this.btnDR_Click);
			// 
			// lblTip
			// 
			this.lblTip.AutoSize = true;
			this.lblTip.Location = new Point(49, 31);
			this.lblTip.Name = "lblTip";
			this.lblTip.Size = new Size(301, 21);
			this.lblTip.TabIndex = 4;
			this.lblTip.Text = "Select the method of removing duplicates:";
			// 
			// picBanner
			// 
			this.picBanner.Cursor = Cursors.Hand;
			this.picBanner.Dock = DockStyle.Bottom;
			this.picBanner.Image = Properties.Resources.FreeVersionBanner_784x80_EN;
			this.picBanner.Location = new Point(0, 402);
			this.picBanner.Name = "picBanner";
			this.picBanner.Size = new Size(794, 80);
			this.picBanner.SizeMode = PictureBoxSizeMode.StretchImage;
			this.picBanner.TabIndex = 37;
			this.picBanner.TabStop = false;
			this.picBanner.Click += new EventHandler(this.picBanner_Click);
			// 
			// btnDR
			// 
			this.btnDR.BackColor = SystemColors.Window;
			this.btnDR.Font = new Font("Segoe UI", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
			this.btnDR.FontDesc = new Font("Segoe UI", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
			this.btnDR.Icon = ((Icon)(resources.GetObject("btnDR.Icon")));
			this.btnDR.Location = new Point(53, 72);
			this.btnDR.Margin = new Padding(3, 20, 3, 0);
			this.btnDR.Name = "btnDR";
			this.btnDR.Padding = new Padding(8, 0, 8, 0);
			this.btnDR.Size = new Size(591, 110);
			this.btnDR.TabIndex = 38;
			this.btnDR.Text = "Automatically";
			this.btnDR.TextDesc = "Find and process duplicates in one folder.";
			this.btnDR.Click += new EventHandler(this.btnDR_Click);
			// 
			// btnDK
			// 
			this.btnDK.BackColor = SystemColors.Window;
			this.btnDK.Font = new Font("Segoe UI", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
			this.btnDK.FontDesc = new Font("Segoe UI", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
			this.btnDK.Icon = ((Icon)(resources.GetObject("btnDK.Icon")));
			this.btnDK.Location = new Point(53, 202);
			this.btnDK.Margin = new Padding(3, 20, 3, 0);
			this.btnDK.Name = "btnDK";
			this.btnDK.Padding = new Padding(8, 0, 8, 0);
			this.btnDK.Size = new Size(591, 110);
			this.btnDK.TabIndex = 39;
			this.btnDK.Text = "Manually";
			this.btnDK.TextDesc = "Select multiple folders.\nReview every duplicate before processing.";
			this.btnDK.Click += new EventHandler(this.btnDK_Click);
			// 
			// lang
			// 
			this.lang.BackColor = Color.White;
			this.lang.Font = new Font("Courier New", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
			this.lang.Location = new Point(381, 31);
			this.lang.Name = "lang";
			this.lang.Size = new Size(401, 77);
			this.lang.TabIndex = 40;
			this.lang.TextOffset = new Point(0, 0);
			this.lang.UnparsedTexts = ((List<string>)(resources.GetObject("lang.UnparsedTexts")));
			this.lang.Visible = false;
			// 
			// lblFreeVersion
			// 
			this.lblFreeVersion.AutoSize = true;
			this.lblFreeVersion.Location = new Point(49, 327);
			this.lblFreeVersion.Margin = new Padding(3, 15, 3, 0);
			this.lblFreeVersion.Name = "lblFreeVersion";
			this.lblFreeVersion.Size = new Size(521, 42);
			this.lblFreeVersion.TabIndex = 41;
			this.lblFreeVersion.Text = "The Free version of Duplicate Remover only allows you to view duplicates.\r\nTo merge or remove Duplicates, please purchase the Full version.";
			// 
			// FormWizardSelector
			// 
			this.AutoScaleDimensions = new SizeF(9F, 21F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.ClientSize = new Size(794, 571);
			this.Location = new Point(0, 0);
			this.Name = "FormWizardSelector";
			this.ShowInTaskbar = true;
			this.StartPosition = FormStartPosition.CenterScreen;
			this.Text = "Remove Duplicates";
			this.panContent.ResumeLayout(false);
			this.panContent.PerformLayout();
			((ISupportInitialize)(this.picBanner)).EndInit();
			this.ResumeLayout(false);
		}

		#endregion
	}
}
