using System;
using System.Windows.Forms;
using System.Drawing;
using System.Collections.Generic;

namespace DuplicateRemover {
	/// <summary>
	/// Wizard 1: duplicates in one folder of any type, and the junk, similar contacts and merge
	/// conflicts modes. Pages: selector, welcome, progress, finish, actions, junks.
	/// </summary>
	internal partial class FormWizard : CtlWizardBase {
		private const string dbgMODULENAME = "FormWizard";
		private bool m_bCallWizardDone = true;

		private bool? m_pbCurrentPageModal = null;

		private Rectangle? m_prcWizard = null;
		private Rectangle? m_prcParent = null;
		private FormPleaseWaitMT m_wait;

		public FormWizard(	FormPleaseWaitMT wait, 
							string sPageKey = null, 
							Stack<string> stkSavedHistory = null, 
							bool? pbShowInTaskbar = null, 
							Rectangle? prcWizard = null, 
							Rectangle? prcParent = null) {
			string sFirstPageKey = !string.IsNullOrEmpty(sPageKey) ? sPageKey : "welcome";
			// Modeless pages get a taskbar entry and minimize box, modal pages do not, unless the
			// caller decides.
			bool bShowInTaskbar = pbShowInTaskbar.HasValue ? pbShowInTaskbar.Value : !IsPageModal(sFirstPageKey);
			try {
				// Without a wait window from the caller one is shown here; it is closed once the
				// first page is shown, or when the wizard closes (a silent run shows nothing else).
				m_wait = wait ?? Globals.ShowWaitWindow();
				m_prcWizard = prcWizard;
				m_prcParent = prcParent;
				MinimizeBox = bShowInTaskbar;
				ShowInTaskbar = bShowInTaskbar;
				if (bShowInTaskbar && !this.DesignMode && Environment.OSVersion.Version.Major >= 6)
					WinApi.SetWindowThemeAttribute(Handle, WinApi.WindowThemeNonClientAttributes.NoDrawCaption | WinApi.WindowThemeNonClientAttributes.NoDrawIcon, true);
				InitializeComponent();

				panBottom.Height = 55;
				Text = "";
				Icon = Globals.Options.MainIcon(16, 16);

				FirstPageKey = sFirstPageKey;
				m_stkHistory = stkSavedHistory ?? new Stack<string>();
				CtlWizardPageBase page;
				page = new CtlWizardPageSelector(this, "selector"); page.Name = "pageSelector"; page.BorderStyle = BorderStyle.None; AddWizardPage(page);
				page = new CtlWizardPageWelcome(this, "welcome"); page.Name = "pageWelcome"; page.BorderStyle = BorderStyle.None; AddWizardPage(page);
				page = new CtlWizardPageProgress(this, "progress"); page.Name = "pageProgress"; page.BorderStyle = BorderStyle.None; AddWizardPage(page);
				page = new CtlWizardPageFinish(this, "finish"); page.Name = "pageFinish"; page.BorderStyle = BorderStyle.None; AddWizardPage(page);
				page = new CtlWizardPageActions(this, "actions"); page.Name = "pageActions"; page.BorderStyle = BorderStyle.None; AddWizardPage(page);
				page = new CtlWizard2PageJunks(this, "junks"); page.Name = "pageJunks"; page.BorderStyle = BorderStyle.None; AddWizardPage(page);

				GetWizardButton(EWizardButton.wbDebug).Visible = Globals.Options.DebugButton;
				GetWizardButton(EWizardButton.wbActivate).Visible = Globals.Lib.GetRest() != 0;

				Globals.Lang.LocalizeForm(this);
				for (int i = 0; i < PageCount; ++i)
					this[i].OnPageLocalized();
				UpdateTheme();

				if (!this.DesignMode)
					ResizeByPageSize(new Size(784, 472), true);

				// ScaleWizard must be the LAST call
				ScaleWizard();
			} catch {
				Globals.CloseWaitWindow(ref m_wait);
				throw;
			}
		}

		/// <summary>
		/// A silent run (Wizard.fp.bSilentMode) shows only the wait window: the wizard runs its
		/// pages without showing itself. When the wizard is activated, Wizard.IsWizardRunning
		/// ends the silent mode and shows it.
		/// </summary>
		protected override void SetVisibleCore(bool value) {
			if (value && Wizard.fp.bSilentMode) {
				// The handle lets the pages close the wizard (CloseAsync, FormClosed).
				if (!IsHandleCreated)
					CreateHandle();
				if (CurrentPage == null)
					base.ShowNextPage(FirstPageKey, false);
				return;
			}
			base.SetVisibleCore(value);
		}

		private void FormWizard_Load(object sender, System.EventArgs e) {
			WinApi.SetWindowIcon(Handle, Globals.Options.MainIcon(32, 32).Handle, true);
			// Placement order: saved wizard bounds first, then centred on the given parent
			// rectangle, else centred on the owner form.
			if (StartPosition == FormStartPosition.Manual) {
				if (m_prcWizard != null)
					Location = m_prcWizard.Value.Location;
				else if (m_prcParent != null)
					WinApi.CenterOn(Handle, m_prcParent.Value);
				else
					CenterToParent();
			}
			// A wizard that ran silently is already on its page.
			if (CurrentPage == null)
				base.ShowNextPage(FirstPageKey, false);
			Globals.Log.Info3(dbgMODULENAME, "Closing please wait");
			BeginInvoke(new MethodInvoker(() => { Globals.CloseWaitWindow(ref m_wait); }));
		}

		private void FormWizard_FormClosed(object sender, FormClosedEventArgs e) {
			Globals.CloseWaitWindow(ref m_wait);
			// Cleared by CloseWizard(false) when another window goes on with the wizard.
			if (m_bCallWizardDone)
				Wizard._RunWizard_Done();
		}

		public void CloseWizard(bool bCallWizardDone) {
			m_bCallWizardDone = bCallWizardDone;
			Close();
		}

		public override bool IsFirstPageModal() {
			return IsPageModal(FirstPageKey);
		}

		public static bool IsPageModal(string keyPage) {
			switch (Wizard.fp.nModalMode) {
			case EWizardModalMode.wmmModal: return true;
			case EWizardModalMode.wmmModeless: return false;
			case EWizardModalMode.wmmModalExceptFinish: return keyPage != "finish";
			default: Globals.Log.Assert(false, dbgMODULENAME + ".IsPageModal", "0"); return true;
			}
		}

		bool? IsCurrentPageModal {
			get {
				if (m_pbCurrentPageModal == null)
					IsCurrentPageModal_refresh();
				return m_pbCurrentPageModal;
			}
		}
		void IsCurrentPageModal_refresh() {
			string keyCurPage = (CurrentPage != null ? CurrentPage.Key : string.Empty);
			m_pbCurrentPageModal = (string.IsNullOrEmpty(keyCurPage) ? null : (bool?)IsPageModal(keyCurPage));
		}

		protected override void OnCurrentPageChanged() {
			IsCurrentPageModal_refresh();
		}

		/// <summary>
		/// A page of the other modality cannot be shown in this window: the wizard is closed and
		/// reopened on that page (with history and bounds) by Globals.frmDummy.
		/// </summary>
		public override bool ShowNextPage(string key, bool bNext = false) {
			if (string.IsNullOrEmpty(key)) {
				Globals.Log.Assert(false, dbgMODULENAME + ".ShowNextPage", "key");
				return false;
			}
			bool bIsNextPageModal = IsPageModal(key);
			bool bIsCurPageModal = IsCurrentPageModal ?? bIsNextPageModal;
			if (bIsNextPageModal == bIsCurPageModal)
				return base.ShowNextPage(key, bNext);

			m_iCurrentPage = -1;
			if (bNext)
				m_stkHistory = new Stack<string>();
			Rectangle rcWizard = new Rectangle(Location, Size);
			CloseWizard(false);
			Globals.frmDummy.ShowFormWizard(key, m_stkHistory, rcWizard, null, btnBackVista_ForceVisible);
			return true;
		}

		public override bool ShowBackPage() {
			string keyPrev = (m_stkHistory.Count > 0 ? m_stkHistory.Peek() : "");
			if (string.IsNullOrEmpty(keyPrev))
				return false;
			bool bIsPrevPageModal = IsPageModal(keyPrev);
			bool bIsCurPageModal = IsCurrentPageModal ?? bIsPrevPageModal;
			if (bIsPrevPageModal == bIsCurPageModal)
				return base.ShowBackPage();

			m_iCurrentPage = -1;
			m_stkHistory.Pop();
			Rectangle rcWizard = new Rectangle(Location, Size);
			CloseWizard(false);
			Globals.frmDummy.ShowFormWizard(keyPrev, m_stkHistory, rcWizard, null, btnBackVista_ForceVisible);
			return true;
		}
	}
}
