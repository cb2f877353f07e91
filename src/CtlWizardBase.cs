using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace DuplicateRemover {
	/// <summary>
	/// The buttons of a wizard. wbBack is the Back button of the current theme (wbBackVista or
	/// wbBackClassic). wbSkip and wbReviewAndMerge are FormWizard2's own buttons and carry the
	/// values of EWizard2Button, so the two enums can be cast into each other.
	/// </summary>
	internal enum EWizardButton {
		wbNext,
		wbBack,
		wbBackClassic,
		wbBackVista,
		wbCancel,
		wbHelp,
		wbActivate,
		wbDebug,
		wbSkip = (int)EWizard2Button.wbSkip,
		wbReviewAndMerge = (int)EWizard2Button.wbReviewAndMerge,
	}

	/// <summary>
	/// Base form of every wizard: the pages (CtlWizardPageBase) are kept by key in panContent, one
	/// of them shown at a time, with a history stack for Back; the wizard buttons sit in panBottom,
	/// except the Vista Back button, which sits in the top left corner of panContent.
	/// </summary>
	internal partial class CtlWizardBase : Form {
		private const string dbgMODULENAME = "CtlWizardBase";

		/// <summary>
		/// The state of a wizard button that a page changes while it is shown and puts back when
		/// it is left (GetWizardButtonProps / SetWizardButtonProps).
		/// </summary>
		public class TWizardButtonProps {
			public string Text { get; set; }
			public Font Font { get; set; }
			public bool AutoSize { get; set; }
			public int Width { get; set; }
		}

		protected Stack<string> m_stkHistory = new Stack<string>();
		protected int m_iCurrentPage = -1;
		private List<CtlWizardPageBase> m_lstPages = new List<CtlWizardPageBase>();
		private bool m_bBackClassicForceVisible = false;
		private bool m_bBackVistaForceVisible = false;
		// Set by UpdateTheme: the Vista Back button (top left) is the wizard's Back button,
		// otherwise the classic one next to Next.
		private bool m_bBackVista = false;

		public CtlWizardBase() {
			InitializeComponent();
		}

		#region Pages

		/// <summary>
		/// Key of the page that the derived wizard shows first when it loads.
		/// </summary>
		public string FirstPageKey { get; set; }

		public int PageCount {
			get { return m_lstPages.Count; }
		}

		public CtlWizardPageBase this[int i] {
			get { return m_lstPages[i]; }
		}

		/// <summary>
		/// Null before the first page is shown, and after a derived wizard has set m_iCurrentPage
		/// to -1 to close without leaving its page.
		/// </summary>
		public CtlWizardPageBase CurrentPage {
			get { return (m_iCurrentPage >= 0 && m_iCurrentPage < m_lstPages.Count) ? m_lstPages[m_iCurrentPage] : null; }
		}

		public void AddWizardPage(CtlWizardPageBase page) {
			page.Visible = false;
			page.Dock = DockStyle.Fill;
			m_lstPages.Add(page);
			panContent.Controls.Add(page);
			// The Vista Back button stays above the pages.
			btnBackVista.BringToFront();
		}

		/// <summary>
		/// Shows the page 'key'. bNext = true moves on for good: the history is cleared, so Back
		/// cannot return to the pages before (e.g. welcome -> progress, progress -> finish, a
		/// restart at the selector). bNext = false pushes the current page, so Back returns to it.
		/// </summary>
		public virtual bool ShowNextPage(string key, bool bNext = false) {
			return ShowPage(key, bNext, true);
		}

		/// <summary>
		/// Shows the page on top of the history; false when the history is empty.
		/// </summary>
		public virtual bool ShowBackPage() {
			if (m_stkHistory.Count == 0)
				return false;
			return ShowPage(m_stkHistory.Pop(), false, false);
		}

		private bool ShowPage(string key, bool bResetHistory, bool bPushCurrent) {
			int iPage = m_lstPages.FindIndex(p => p.Key == key);
			if (iPage < 0) {
				Globals.Log.Assert(false, dbgMODULENAME + ".ShowPage", "no page " + key);
				return false;
			}
			CtlWizardPageBase pageOld = CurrentPage;
			CtlWizardPageBase pageNew = m_lstPages[iPage];
			if (pageOld != null)
				pageOld.OnPageLeave(false);

			if (bResetHistory)
				m_stkHistory.Clear();
			else if (bPushCurrent && pageOld != null && pageOld != pageNew)
				m_stkHistory.Push(pageOld.Key);

			m_iCurrentPage = iPage;
			pageNew.Visible = true;
			if (pageOld != null && pageOld != pageNew)
				pageOld.Visible = false;
			OnCurrentPageChanged();

			UpdateBackButtons();
			pageNew.OnPageEnter();
			UpdateLayout();
			return true;
		}

		protected virtual void OnCurrentPageChanged() {
		}

		/// <summary>
		/// Whether the wizard's first window is shown modal (ShowDialog) by Wizard.RunWizardEx_.
		/// </summary>
		public virtual bool IsFirstPageModal() {
			return Wizard.fp.nModalMode != EWizardModalMode.wmmModeless;
		}

		public void CloseAsync() {
			BeginInvoke(new MethodInvoker(Close));
		}

		protected override void OnFormClosing(FormClosingEventArgs e) {
			// The current page may cancel the close (e.g. the progress page while it runs).
			CtlWizardPageBase page = CurrentPage;
			if (page != null)
				page.OnWizardClosing(this, e);
			base.OnFormClosing(e);
			if (!e.Cancel && page != null)
				page.OnPageLeave(true);
		}

		#endregion
		#region Buttons

		/// <summary>
		/// Back is enabled when there is history; it is shown then, or always when forced.
		/// Pages may change the buttons afterwards in OnPageEnter.
		/// </summary>
		private void UpdateBackButtons() {
			bool bCanBack = m_stkHistory.Count > 0;
			btnBackClassic.Enabled = bCanBack;
			btnBackVista.Enabled = bCanBack;
			btnBackClassic.Visible = m_bBackClassicForceVisible || (bCanBack && !m_bBackVista);
			btnBackVista.Visible = m_bBackVistaForceVisible || (bCanBack && m_bBackVista);
		}

		public bool btnBackClassic_ForceVisible {
			get { return m_bBackClassicForceVisible; }
			set {
				m_bBackClassicForceVisible = value;
				UpdateBackButtons();
			}
		}

		public bool btnBackVista_ForceVisible {
			get { return m_bBackVistaForceVisible; }
			set {
				m_bBackVistaForceVisible = value;
				UpdateBackButtons();
			}
		}

		public virtual ButtonBase GetWizardButton(EWizardButton eBtn) {
			switch (eBtn) {
			case EWizardButton.wbNext: return btnNext;
			case EWizardButton.wbBack: return m_bBackVista ? btnBackVista : btnBackClassic;
			case EWizardButton.wbBackClassic: return btnBackClassic;
			case EWizardButton.wbBackVista: return btnBackVista;
			case EWizardButton.wbCancel: return btnCancel;
			case EWizardButton.wbHelp: return btnHelp;
			case EWizardButton.wbActivate: return btnActivate;
			case EWizardButton.wbDebug: return btnDebug;
			default:
				Globals.Log.Assert(false, dbgMODULENAME + ".GetWizardButton", eBtn.ToString());
				return null;
			}
		}

		public TWizardButtonProps GetWizardButtonProps(EWizardButton eBtn) {
			ButtonBase btn = GetWizardButton(eBtn);
			return new TWizardButtonProps { Text = btn.Text, Font = btn.Font, AutoSize = btn.AutoSize, Width = btn.Width };
		}

		public void SetWizardButtonProps(EWizardButton eBtn, TWizardButtonProps props) {
			ButtonBase btn = GetWizardButton(eBtn);
			// AutoSize first, so that a restored fixed width is kept.
			btn.AutoSize = props.AutoSize;
			btn.Text = props.Text;
			btn.Font = props.Font;
			btn.Width = props.Width;
		}

		/// <summary>
		/// The current page handles the button first; what it leaves is done here: Back shows the
		/// previous page, Cancel closes, Help shows the help, Activate activates the product.
		/// </summary>
		protected virtual void OnWizardButtonClick(EWizardButton eBtn) {
			try {
				CtlWizardPageBase page = CurrentPage;
				if (page != null && page.OnWizardButtonClick(eBtn))
					return;
				switch (eBtn) {
				case EWizardButton.wbBack:
					ShowBackPage();
					break;
				case EWizardButton.wbCancel:
					Close();
					break;
				case EWizardButton.wbHelp:
					Globals.Lib.ShowContextHelp((string)null);
					break;
				case EWizardButton.wbActivate:
					Globals.Lib.Activate();
					if (page != null)
						page.OnActivateProduct();
					UpdateLayout();
					break;
				}
			} catch (Exception ex) {
				Globals.Log.Error(dbgMODULENAME + ".OnWizardButtonClick", ex, eBtn.ToString());
			}
		}

		private void btnNext_Click(object sender, EventArgs e) {
			OnWizardButtonClick(EWizardButton.wbNext);
		}

		private void btnBack_Click(object sender, EventArgs e) {
			OnWizardButtonClick(EWizardButton.wbBack);
		}

		private void btnCancel_Click(object sender, EventArgs e) {
			OnWizardButtonClick(EWizardButton.wbCancel);
		}

		private void btnHelp_Click(object sender, EventArgs e) {
			OnWizardButtonClick(EWizardButton.wbHelp);
		}

		private void btnActivate_Click(object sender, EventArgs e) {
			OnWizardButtonClick(EWizardButton.wbActivate);
		}

		private void btnDebug_Click(object sender, EventArgs e) {
			OnWizardButtonClick(EWizardButton.wbDebug);
		}

		#endregion
		#region Layout

		/// <summary>
		/// Places the buttons of panBottom: Cancel, Next and classic Back from the right, Help,
		/// Activate and Debug from the left. Derived wizards place their own buttons after it.
		/// </summary>
		public virtual void UpdateLayout() {
			// re-entrant: panBottom's Resize comes while InitializeComponent runs
			if (panBottom == null || btnDebug == null)
				return;
			const int nMargin = 12;
			const int nGap = 8;
			int x = panBottom.ClientSize.Width - nMargin;
			foreach (ButtonBase btn in new ButtonBase[] { btnCancel, btnNext, btnBackClassic }) {
				btn.Location = new Point(x - btn.Width, (panBottom.ClientSize.Height - btn.Height) / 2);
				x = btn.Left - nGap;
			}
			x = nMargin;
			foreach (ButtonBase btn in new ButtonBase[] { btnHelp, btnActivate, btnDebug }) {
				btn.Location = new Point(x, (panBottom.ClientSize.Height - btn.Height) / 2);
				x = btn.Right + nGap;
			}
			btnBackVista.BringToFront();
		}

		private void panBottom_Resize(object sender, EventArgs e) {
			UpdateLayout();
		}

		/// <summary>
		/// Colours of the content and button areas, and which Back button is the wizard's Back:
		/// the Vista one where Windows draws visual styles (Vista and later), else the classic one.
		/// </summary>
		public void UpdateTheme() {
			m_bBackVista = Environment.OSVersion.Platform == PlatformID.Win32NT && Environment.OSVersion.Version.Major >= 6 && Application.RenderWithVisualStyles;
			panContent.BackColor = SystemColors.Window;
			btnBackVista.BackColor = SystemColors.Window;
			panBottom.BackColor = SystemColors.Control;
		}

		/// <summary>
		/// Sizes the wizard so that panContent has the page size; bMinimumSize makes that size the
		/// smallest the wizard can be resized to.
		/// </summary>
		public void ResizeByPageSize(Size szPage, bool bMinimumSize) {
			ClientSize = new Size(szPage.Width, szPage.Height + panBottom.Height);
			if (bMinimumSize)
				MinimumSize = Size;
		}

		/// <summary>
		/// Scales a wizard that is not scaled by Windows Forms itself (AutoScaleMode.None) to the
		/// screen's DPI. Must come after all sizes are set.
		/// </summary>
		public void ScaleWizard() {
			if (AutoScaleMode != AutoScaleMode.None)
				return;
			SizeF factor = WinApi.PrimaryDPIScaleFactor;
			if (factor.Width != 1F || factor.Height != 1F)
				Scale(factor);
		}

		#endregion
	}
}
