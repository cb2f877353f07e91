/*
 * Hosts a wizard of pages (selector, welcome, progress, done, free-version process, junks) and
 * adds Skip and Review buttons beside the base wizard buttons. Moving to a page whose modality
 * differs from the current page is done by closing this form and opening a new instance through
 * Globals.frmDummy.ShowFormWizard2, passing the target key, the history stack and the current
 * bounds. The wait window stays open from construction until the first page is shown, and is also
 * closed if construction throws or the form closes. Closing runs Wizard._RunWizard_Done unless
 * CloseWizard(false) was used, which the reopen path relies on so a swap does not end the wizard
 * run.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Collections.Generic;

namespace DuplicateRemover {
	internal partial class FormWizard2 : CtlWizardBase {
		private const string dbgMODULENAME = "FormWizard2";
		/// <summary>
		/// Starts true so an ordinary close ends the wizard run; CloseWizard(false) clears it
		/// before the form is swapped for a new instance.
		/// </summary>
		private bool m_bCallWizardDone = true;

		/// <summary>
		/// Cached modality of the current page; null means it has not been computed yet or there is
		/// no current page with a key.
		/// </summary>
		private bool? m_pbCurrentPageModal = null;

		/// <summary>
		/// Bounds of the previous instance, used on Load to keep the reopened wizard where the old
		/// one was.
		/// </summary>
		private Rectangle? m_prcWizard = null;
		/// <summary>
		/// Rectangle to center on when no previous wizard bounds were given.
		/// </summary>
		private Rectangle? m_prcParent = null;
		private FormPleaseWaitMT m_wait;

		public FormWizard2(	FormPleaseWaitMT wait, 
							string sPageKey = null, 
							Stack<string> stkSavedHistory = null, 
							bool? pbShowInTaskbar = null, 
							Rectangle? prcWizard = null, 
							Rectangle? prcParent = null) {
			// With no explicit choice, the window goes in the taskbar only when the starting page
			// is modeless.
			bool bShowInTaskbar = pbShowInTaskbar.HasValue ? pbShowInTaskbar.Value : !IsPageModal(sPageKey);
			try {
				m_wait = wait ?? Globals.ShowWaitWindow();
				m_prcWizard = prcWizard;
				m_prcParent = prcParent;
				MinimizeBox = bShowInTaskbar;
				ShowInTaskbar = bShowInTaskbar;
				// Taskbar windows on Windows major version 6 or later have their themed caption
				// text and icon drawing suppressed.
				if (bShowInTaskbar && !this.DesignMode && Environment.OSVersion.Version.Major >= 6)
					WinApi.SetWindowThemeAttribute(Handle, WinApi.WindowThemeNonClientAttributes.NoDrawCaption | WinApi.WindowThemeNonClientAttributes.NoDrawIcon, true);
				InitializeComponent();
                // The designer gives the extra buttons a fixed height; this makes both match the
                // Cancel button.
                btnReviewAndMerge.Height = GetWizardButton(EWizardButton.wbCancel).Height;
                btnSkip.Height = GetWizardButton(EWizardButton.wbCancel).Height;

                panBottom.Height = 55;
                Text = "";
				Icon = Globals.Options.MainIcon(16, 16);

				// Re-entrant
				FirstPageKey = !string.IsNullOrEmpty(sPageKey) ? sPageKey : (Wizard.fp.nMode == EWizardMode.NormalSimulation ? "selector" : "welcome");
				m_stkHistory = stkSavedHistory ?? new Stack<string>();
				CtlWizardPageBase page;
				page = new CtlWizard2PageSelector(this, "selector"); page.Name = "pageSelector"; page.BorderStyle = BorderStyle.None; AddWizardPage(page);
				page = new CtlWizard2PageWelcome(this, "welcome"); page.Name = "pageWelcome"; page.BorderStyle = BorderStyle.None; AddWizardPage(page);

				page = new CtlWizard2PageProgress(this, "progress"); page.Name = "pageProgress"; page.BorderStyle = BorderStyle.None; AddWizardPage(page);
				page = new CtlWizard2PageDone(this, "done"); page.Name = "pageDone"; page.BorderStyle = BorderStyle.None;
				// The done page's banner height is read before the junks page is built so the
				// junks page can be fixed to the same height.
				int nBannerHeight = ((CtlWizard2PageDone)page).BannerHeight;
				AddWizardPage(page);

				page = new CtlWizard2PageFreeVersionProcess(this, "freeversionprocess"); page.Name = "pageFreeVersionProcess"; page.BorderStyle = BorderStyle.None; AddWizardPage(page);

				page = new CtlWizard2PageJunks(this, "junks"); page.Name = "pageJunks"; page.BorderStyle = BorderStyle.None;
				((CtlWizard2PageJunks)page).FixBannerHeight(nBannerHeight);
				AddWizardPage(page);

				GetWizardButton(EWizardButton.wbDebug).Visible = Globals.Options.DebugButton;

				// Activate is shown only when GetRest is nonzero; UpdateLayout checks this again
				// when it places buttons.
				GetWizardButton(EWizardButton.wbActivate).Visible = Globals.Lib.GetRest() != 0;

				// Re-entrant
				Globals.Lang.LocalizeForm(this);
				// Each page is notified after the whole form has been localized.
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

		private void FormWizard2_Load(object sender, System.EventArgs e) {
			WinApi.SetWindowIcon(Handle, Globals.Options.MainIcon(32, 32).Handle, true);
			// Order of preference: the previous wizard's location, then centering on the parent
			// rectangle, then centering on the owner.
			if (StartPosition == FormStartPosition.Manual) {
				if (m_prcWizard != null)
					Location = m_prcWizard.Value.Location;
				else if (m_prcParent != null)
					WinApi.CenterOn(Handle, m_prcParent.Value);
				else
					CenterToParent();
			}
			base.ShowNextPage(FirstPageKey, false);
			Globals.Log.Info3(dbgMODULENAME, "Closing please wait");
			// BeginInvoke queues the close, so it runs only after Load returns and the message
			// loop reaches it.
			BeginInvoke(new Globals.SimpleDelegate(() => { Globals.CloseWaitWindow(ref m_wait); } ));
		}

		private void FormWizard2_FormClosed(object sender, FormClosedEventArgs e) {
			// Also closes the wait window here in case the form closes before the queued close
			// from Load has run.
			Globals.CloseWaitWindow(ref m_wait);
			if (m_bCallWizardDone)
				Wizard._RunWizard_Done();
		}

		public void CloseWizard(bool bCallWizardDone) {
			m_bCallWizardDone = bCallWizardDone;
			Close();
		}

		public override void UpdateLayout() {
			ButtonBase btnWizardClassicBack  = GetWizardButton(EWizardButton.wbBackClassic);
			ButtonBase btnWizardClassicNext = GetWizardButton(EWizardButton.wbNext);
			ButtonBase btnDebug = GetWizardButton(EWizardButton.wbHelp);
			ButtonBase btnActivate = GetWizardButton(EWizardButton.wbActivate);
			
			// The base layout runs first; the extra buttons are then placed relative to the Next
			// button it positioned.
			base.UpdateLayout();

            // re-entrant
            if (btnReviewAndMerge != null) {
                // Review goes left of Next with both margins as the gap, e.g. Next.Left 664,
                // margins 3 and 3, width 120 gives 538; a visible Review pushes Back to its left.
                btnReviewAndMerge.Location = new Point(
                    btnWizardClassicNext.Left - (btnWizardClassicNext.Margin.Left + btnReviewAndMerge.Margin.Right) - btnReviewAndMerge.Width,
                    btnWizardClassicNext.Top);
                if (btnReviewAndMerge.Visible)
                    btnWizardClassicBack.Left = btnReviewAndMerge.Left - (btnReviewAndMerge.Margin.Left + btnWizardClassicBack.Margin.Right) - btnWizardClassicBack.Width;
            }

            if (btnSkip != null) {
                // Skip sits left of Review when Review is visible, otherwise left of Next, and a
                // visible Skip pushes Back further left.
                ButtonBase btnDefaultButtonForSkip = (btnReviewAndMerge != null && btnReviewAndMerge.Visible ? btnReviewAndMerge : btnWizardClassicNext);
                btnSkip.Location = new Point(
                    btnDefaultButtonForSkip.Left - (btnDefaultButtonForSkip.Margin.Left + btnSkip.Margin.Right) - btnSkip.Width,
                    btnDefaultButtonForSkip.Top);
                if (btnSkip.Visible)
                    btnWizardClassicBack.Left = btnSkip.Left - (btnSkip.Margin.Left + btnWizardClassicBack.Margin.Right) - btnWizardClassicBack.Width;
            }

            if (btnDebug != null && btnActivate != null) {
                // x becomes the left edge of the leftmost visible button on the right, or the form
                // width; Activate and Debug are hidden when their right edge would reach x.
                int x = 0;
                if (btnWizardClassicBack != null && btnWizardClassicBack.Visible)
                    x = btnWizardClassicBack.Left;
                else if (btnSkip != null && btnSkip.Visible)
                    x = btnSkip.Left;
                else if (btnReviewAndMerge != null && btnReviewAndMerge.Visible)
                    x = btnReviewAndMerge.Left;
                else
                    x = Width;

                btnActivate.Visible = btnActivate.Right < x && Globals.Lib.GetRest() != 0;
                btnDebug.Visible = btnDebug.Right < x;
            }
		}

        public override ButtonBase GetWizardButton(EWizardButton eBtn) {
            // The extra EWizard2Button values map to this form's buttons; every other value goes
            // to the base lookup.
            switch ((EWizard2Button)eBtn) {
                case EWizard2Button.wbSkip: return btnSkip;
                case EWizard2Button.wbReviewAndMerge: return btnReviewAndMerge;
                default: return base.GetWizardButton(eBtn);
            }
        }

        private void btnReviewAndMerge_Click(object sender, System.EventArgs e) {
            OnWizardButtonClick((EWizardButton)EWizard2Button.wbReviewAndMerge);
        }

        private void btnSkip_Click(object sender, System.EventArgs e) {
            OnWizardButtonClick((EWizardButton)EWizard2Button.wbSkip);
		}

		protected override void OnWizardButtonClick(EWizardButton eBtn) {
            // Skip and Review are forwarded to the current page, which is asserted to be the done
            // page; with no current page the click does nothing.
            switch ((EWizard2Button)eBtn) {
                case EWizard2Button.wbSkip: {
                    if (CurrentPage != null) {
                        Globals.Log.Assert(CurrentPage is CtlWizard2PageDone, dbgMODULENAME, "191");
                        CurrentPage.OnWizardButtonClick(eBtn);
                    }
                    break;
                }
                case EWizard2Button.wbReviewAndMerge: {
                    if (CurrentPage != null) {
                        Globals.Log.Assert(CurrentPage is CtlWizard2PageDone, dbgMODULENAME, "191");
                        CurrentPage.OnWizardButtonClick(eBtn);
                    }
                    break;
                }
                default: { 
                    base.OnWizardButtonClick(eBtn);
                    break;
                }
            }
		}

		public override bool IsFirstPageModal() {
			return IsPageModal(FirstPageKey);
		}

		public static bool IsPageModal(string keyPage) {
			switch (Wizard.fp.nModalMode) {
			case EWizardModalMode.wmmModal: return true;
			case EWizardModalMode.wmmModeless: return false;
			// In this mode every page except "done" is modal, and "done" is modeless only when it
			// is the final step.
			case EWizardModalMode.wmmModalExceptFinish: return (keyPage != "done" ? true : !CtlWizard2PageDone.IsFinalStep);
			// An unknown mode asserts and falls back to modal.
			default: Globals.Log.Assert(false, "FormWizard2.IsPageModal", "0"); return true;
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
			// Null when there is no current page or its key is empty.
			m_pbCurrentPageModal = (string.IsNullOrEmpty(keyCurPage) ? null : (bool?)IsPageModal(keyCurPage));
		}

		protected override void OnCurrentPageChanged() {
			IsCurrentPageModal_refresh();
		}

		public override bool ShowNextPage(string keyNext, bool bResetHistory) {
			bool bIsNextPageModal = (!string.IsNullOrEmpty(keyNext) ? IsPageModal(keyNext) : false);
			// When the current page's modality is unknown, it is taken to equal the next page's,
			// so navigation stays inside this form.
			bool bIsCurPageModal = IsCurrentPageModal ?? bIsNextPageModal;
			if (string.IsNullOrEmpty(keyNext)) {
				Globals.Log.Assert(false, "FormWizard2.ShowNextPage", "57");
				return false;
			}
			// Equal modality: navigate normally inside this form.
			if (bIsNextPageModal == bIsCurPageModal)
				return base.ShowNextPage(keyNext, bResetHistory);

			// Otherwise the page index is cleared, history is optionally reset, the bounds are
			// captured and this form closes without the done callback before a new instance opens
			// at keyNext with that history.
			m_iCurrentPage = -1;
			if (bResetHistory)
				m_stkHistory = new Stack<string>();
			Rectangle rcWizard = new Rectangle(Location, Size);
			CloseWizard(false);
			// Re-apri wizard
			Globals.frmDummy.ShowFormWizard2(keyNext, m_stkHistory, rcWizard, null, btnBackVista_ForceVisible);
			return true;
		}

		public override bool ShowBackPage() {
			// The previous key is only peeked here; it is popped just on the reopen path, before
			// the history is handed to the new instance.
			string keyPrev = (m_stkHistory.Count > 0 ? m_stkHistory.Peek() : "");
			bool bIsPrevPageModal = (!string.IsNullOrEmpty(keyPrev) ? IsPageModal(keyPrev) : false);
			bool bIsCurPageModal = IsCurrentPageModal ?? bIsPrevPageModal;
			if (string.IsNullOrEmpty(keyPrev)) {
				Globals.Log.Assert(false, "FormWizard2.ShowBackPage", "57");
				return false;
			}
			if (bIsPrevPageModal == bIsCurPageModal)
				return base.ShowBackPage();

			m_iCurrentPage = -1;
			m_stkHistory.Pop();
			Rectangle rcWizard = new Rectangle(Location, Size);
			CloseWizard(false);
			Globals.frmDummy.ShowFormWizard2(keyPrev, m_stkHistory, rcWizard, null, btnBackVista_ForceVisible);
			return true;
		}

		/// <summary>
		/// Resets the statistics, sets the mode to Normal and returns to the selector with cleared
		/// history, which may reopen the form if the selector's modality differs.
		/// </summary>
		public void RestartWizard(bool bCheckFolderOnWelcome = true) {
			Wizard.fp.ActiveExplorer_bCheckFolderOnWelcome = bCheckFolderOnWelcome;
			Wizard.DR.ResetStats();
            Wizard.fp.nMode = EWizardMode.Normal;
			ShowNextPage("selector", true);
		}

	}

}
