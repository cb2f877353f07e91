/*
 * A borderless progress dialog that runs a caller's long task inside its own message loop and
 * shows progress read from the shared Wizard.fp state. Once the form loads, a one-shot timer
 * raises Run, and the form closes itself when the handler returns. An optional show timer keeps
 * the form off screen and disabled until the delay passes. While the task runs, it calls OnChange
 * to map counts onto the bar and label, and DoEvents to pump messages at a limited rate. Closing
 * sets Wizard.fp.Progress_bCancelling so the task can see a user cancel.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using Microsoft.Win32;

namespace DuplicateRemover {
	internal partial class FormCustomProgress : Form, IWizardProgress {
		const string dbgMODULENAME = ".FormCustomProgress";
		const int PROGRESS_DELAY = 500;
		/// <summary>
		/// Bar scale: a ratio of 0.4567 gives bar value 456 and percent 45, so the bar moves in
		/// tenths of a percent.
		/// </summary>
		const int MAX_VALUE = 1000;

		bool m_bCanClose = true;
		bool m_bShowMsgbox = true;
		System.Windows.Forms.Form m_frmOwner;
		int m_nShowDelay;
		int m_nProgressValue;
		int m_nProgressPercent;
		bool m_bProgressNeedsRedraw;
		bool m_bVista;
		/// <summary>
		/// m_dt1 is when DoEvents last pumped messages and m_dt2 is when OnChange last ran;
		/// DoEvents compares the two.
		/// </summary>
		DateTime m_dt1;
		DateTime m_dt2;
		Size m_szForm = new Size(0,0);

		public event EventHandler		Run;
		public event EventHandler		ProgressPercentChanged;

		public FormCustomProgress(Form frmOwner, int nShowDelay = -1) {
			InitializeComponent();
			this.m_frmOwner = frmOwner;
			m_bVista = Environment.OSVersion.Version.Major >= 6;
			m_nProgressValue = 0;
			this.ctlProgress.Maximum = MAX_VALUE;
			this.ctlProgress.Value = m_nProgressValue;
			m_dt1 = DateTime.Now;
			m_dt2 = m_dt1;
			this.lblProgress.Text = "";
			// The default -1, or any negative value, selects PROGRESS_DELAY (500 ms); 0 shows the
			// form at once and starts no show timer.
			m_nShowDelay = nShowDelay >= 0 ? nShowDelay : PROGRESS_DELAY;
			Wizard.fp.Progress_bCancelling = false;

			Globals.Lang.LocalizeForm(this);

			this.Scale(WinApi.PrimaryDPIScaleFactor);

			// The real size is kept in m_szForm for tmrShow_Tick and Resume. With a show delay the
			// form starts as a 1x1 window far off screen, so it stays invisible while the work runs.
			m_szForm = this.Size;
			if (m_nShowDelay > 0) {
				this.StartPosition = FormStartPosition.Manual;
				this.Size = new Size(1, 1);
				this.Location = new Point(-5000, -5000);
			}
			(this as IWizardProgress).Init();
		}

		/// <summary>
		/// The 1 ms run timer lets the form finish showing before Run starts. During a show delay
		/// the form stays disabled while off screen, until tmrShow_Tick enables it.
		/// </summary>
		protected override void OnLoad(EventArgs e) {
			this.tmrRun.Interval = 1;
			this.tmrRun.Enabled = true;
			if (m_nShowDelay > 0) {
				this.tmrShow.Interval = m_nShowDelay;
				this.tmrShow.Enabled = true;
				this.Enabled = false;
			}
		}

		/// <summary>
		/// One-shot: moves the form from its 1x1 off-screen state to the saved size, centred on the
		/// owner. It then pumps messages and repaints so the form appears while the task still
		/// holds the thread.
		/// </summary>
		void tmrShow_Tick(object sender, EventArgs e) {
			tmrShow.Enabled = false;
			this.Enabled = true;
			WinApi.CenterOnOwner(this.Handle, m_szForm);
			Application.DoEvents();
			this.Invalidate(true);
			this.Update();
			Application.DoEvents();
		}
		/// <summary>
		/// The timer is stopped first so Run fires only once; OnRun blocks inside this tick until
		/// the task ends.
		/// </summary>
		void tmrRun_Tick(object sender, EventArgs e) {
			tmrRun.Enabled = false;
			OnRun();
		}

		/// <summary>
		/// Exceptions from Run are logged and swallowed so that Close below still runs.
		/// </summary>
		protected virtual void OnRun() {
			if (this.Run != null) {
				try { this.Run(this, new EventArgs()); }
				catch { Globals.Log.Info(dbgMODULENAME, "91"); } // Otherwise we wil not end closing nicely
			}
			this.Close();
		}

		new public void Close() {
			// OnFormClosing sets Progress_bCancelling to true. Saving and restoring it keeps a
			// normal end from reading as a cancel, while a cancel flagged earlier is kept.
			bool bCancel = Wizard.fp.Progress_bCancelling;
			m_bShowMsgbox = false;
			m_bCanClose = true;
			// Still disabled while the show delay runs; Mono does not close a disabled form.
			this.Enabled = true;
			base.Close();
			Wizard.fp.Progress_bCancelling = bCancel;
		}

		/// <summary>
		/// Goes through base.Close while m_bShowMsgbox is still true, so OnFormClosing asks the
		/// user to confirm.
		/// </summary>
		void btnCancel_Click(object sender, EventArgs e) {
			base.Close();
		}

		/// <summary>
		/// If the user answers No, the close is cancelled and the cancelling flag is left
		/// unchanged. Yes disables Cancel and stops further prompts. Once the close goes ahead,
		/// both timers are stopped so no tick fires on a closing form.
		/// </summary>
		protected override void OnFormClosing(FormClosingEventArgs e) {
			if (m_bShowMsgbox) {
				if (MessageBox.Show(this, lang["ProgressCancelText"], lang["ProgressCancelTitle"].Replace("{PN}", Globals.Lang["LID_PRODUCT_NAME"]), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No) {
					e.Cancel = true;
					base.OnFormClosing(e);
					return;
				}
				m_bShowMsgbox = false;
				btnCancel.Enabled = false;
			}
			
			Wizard.fp.Progress_bCancelling = true;
			e.Cancel = !m_bCanClose;
			base.OnFormClosing(e);
			if (!e.Cancel) {
				tmrShow.Enabled = false;
				tmrRun.Enabled = false;
			}
		}

		protected override void OnPaint(PaintEventArgs e) {
			base.OnPaint(e);
			ControlPaint.DrawBorder3D(e.Graphics, this.ClientRectangle, Border3DStyle.Raised);
		}

		Form IWizardProgress.GetWizard() {
			return this.m_frmOwner;
		}

		/// <summary>
		/// Still in the show delay: the timer stops and the form stays disabled, so Resume restarts
		/// the delay. Already shown: the form only moves off screen.
		/// </summary>
		void IWizardProgress.Pause() {
			if (this.tmrShow.Enabled) {
				this.tmrShow.Enabled = false;
				Enabled = false;
			} else {
				this.Location = new Point(-5000, -5000);
			}
		}

		/// <summary>
		/// Enabled being false marks a show delay that has not finished yet, as set by OnLoad or
		/// Pause.
		/// </summary>
		void IWizardProgress.Resume() {
			if (!Enabled) {
				this.tmrShow.Enabled = true;
			} else {
				WinApi.CenterOnOwner(this.Handle, m_szForm);
				Application.DoEvents();
			}
		}

		/// <summary>
		/// Chooses the label text and bar style from the wizard mode. JunkContacts and unknown
		/// modes use Marquee. OnChange then sets the starting bar value.
		/// </summary>
		void IWizardProgress.Init() {
			string sText = "";
			this.m_nProgressPercent = 0;
			switch (Wizard.fp.nMode) {
			case EWizardMode.SimilarContacts: // fall down
			case EWizardMode.SimilarContactsSel:
				sText = this.lang[(Wizard.fp.Progress_nMode == EProgressMode.epmSearching) ? "lblProgressSearch" : "lblProgressMerge"];
				this.ctlProgress.Style = System.Windows.Forms.ProgressBarStyle.Blocks;
				break;
			case EWizardMode.SimilarContactsSelCustom:
				Globals.Log.Assert(Wizard.fp.Progress_nMode != EProgressMode.epmSearching , dbgMODULENAME + ".IWizardProgress.Init", "107");
				sText = this.lang["lblProgressMergeCustom"];
				this.ctlProgress.Style = System.Windows.Forms.ProgressBarStyle.Blocks;
				break;
			case EWizardMode.JunkContacts:
				Globals.Log.Assert(Wizard.fp.Progress_nMode == EProgressMode.epmProcessing, dbgMODULENAME + ".IWizardProgress.Init", "Wizard.fp.Progress_nMode");
				sText = Globals.Lang["LID_PROGRESS_SAVING_EDITED_JUNKS"];
				this.ctlProgress.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
				break;
			case EWizardMode.Normal: // fall down
			case EWizardMode.MergeConflicts:
				Globals.Log.Assert(Wizard.fp.Progress_nMode == EProgressMode.epmProcessing, dbgMODULENAME + ".IWizardProgress.Init", "Wizard.fp.Progress_nMode(190)");
				sText = Globals.Lang.GetFormText("FormWizard2", "panContent.pageProgress.lang.ProgressRemove");
				// %d takes the percent, which is 0 at this point.
				sText = sText.Replace("%d", this.m_nProgressPercent.ToString());
				this.ctlProgress.Style = System.Windows.Forms.ProgressBarStyle.Blocks;
				break;
			default:
				Globals.Log.Assert(false, dbgMODULENAME + ".IWizardProgress.Init", "Wizard.fp.nMode");
				this.ctlProgress.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
				break;
			}
			this.lblProgress.Text = sText;
			(this as IWizardProgress).OnChange();
		}

		void IWizardProgress.OnChange() {
			// These defaults keep the ratio at 0 for JunkContacts and unknown modes, which read no
			// counts.
			double dCur = 0, dMax = 100;
			int nProgress = 0;
			int nProgressPercent = 0;

			switch (Wizard.fp.nMode) {
			case EWizardMode.SimilarContacts: // fall down
			case EWizardMode.SimilarContactsSel:
			case EWizardMode.SimilarContactsSelCustom:
				switch (Wizard.fp.Progress_nMode) {
				case EProgressMode.epmSearching:
					dCur = Wizard.fp.Progress_SearchCur;
					dMax = Wizard.fp.Progress_SearchMax;
					break;
				case EProgressMode.epmProcessing:
					dCur = Wizard.fp.Progress_ProcessCur;
					dMax = Wizard.fp.Progress_ProcessMax;
					break;
				default:
					Globals.Log.Error(dbgMODULENAME + ".IWizardProgress.OnChange", 0, "Unknown Wizard.fp.Progress_nMode", Wizard.fp.Progress_nMode.ToString());
					return;
				}
				break;
			case EWizardMode.JunkContacts:
				Globals.Log.Assert(Wizard.fp.Progress_nMode == EProgressMode.epmProcessing, dbgMODULENAME + ".IWizardProgress.OnChange", "Wizard.fp.Progress_nMode");
				break;
			case EWizardMode.Normal: // fall by
			case EWizardMode.MergeConflicts:
				Globals.Log.Assert(Wizard.fp.Progress_nMode == EProgressMode.epmProcessing, dbgMODULENAME + ".IWizardProgress.OnChange", "Wizard.fp.Progress_nMode(190)");
				dCur = Wizard.fp.Progress_ProcessCur;
				dMax = Wizard.fp.Progress_ProcessMax;
				break;
			default:
				Globals.Log.Assert(false, dbgMODULENAME + ".IWizardProgress.OnChange", "Wizard.fp.nMode");
				break;
			}

			// A zero maximum gives ratio 0. Example: current 250 of max 400 gives 0.625, so the
			// bar is 625 and the percent is 62.
			double dRatio = dMax == 0 ? 0 : dCur / dMax;
			nProgress = (int)(dRatio * MAX_VALUE);
			nProgressPercent = (int)(dRatio * 100);

			if (this.m_nProgressValue != nProgress) {
				this.m_nProgressValue = nProgress;
				// On version 6 and later the bar is set one below the target and then to the
				// target. At 0 it is set directly, since -1 is below the bar's minimum.
				if (!m_bVista || m_nProgressValue == 0) {
					this.ctlProgress.Value = this.m_nProgressValue;
				} else {
					this.ctlProgress.Value = this.m_nProgressValue - 1;
					this.ctlProgress.Value = this.m_nProgressValue;
				}
			}
			// ProgressPercentChanged fires in every mode when the whole percent changes. Only
			// Normal and MergeConflicts rewrite the label; they also flag a redraw so the next
			// DoEvents pumps at once.
			if (this.m_nProgressPercent != nProgressPercent) {
				this.m_nProgressPercent = nProgressPercent;
				switch (Wizard.fp.nMode) {
				case EWizardMode.Normal: // Fall by
				case EWizardMode.MergeConflicts:
					Globals.Log.Assert(Wizard.fp.Progress_nMode == EProgressMode.epmProcessing, dbgMODULENAME + ".IWizardProgress.OnChange", "Wizard.fp.Progress_nMode(190)");
					this.lblProgress.Text = Globals.Lang.GetFormText("FormWizard2", "panContent.pageProgress.lang.ProgressRemove").Replace("%d", this.m_nProgressPercent.ToString());
					this.m_bProgressNeedsRedraw = true;
					break;
				}
				this.OnProgressPercentChanged();
			}

			// Stamps this change for DoEvents. The elapsed time runs to the last OnChange, not to
			// now, so without OnChange calls no timed pump happens.
			m_dt2 = DateTime.Now;
		}

		protected virtual void OnProgressPercentChanged() {
			if (this.ProgressPercentChanged != null) {
				try { this.ProgressPercentChanged(this, new EventArgs()); }
				catch (Exception ex) { Globals.Log.Error(dbgMODULENAME + ".OnProgressPercentChanged", ex); }
			}
		}

		void IWizardProgress.OnItemProcessed(string itemKey, string groupKey) {
		}

		bool IWizardProgress.NeedsRedraw() {
			return this.m_bProgressNeedsRedraw;
		}

		/// <summary>
		/// Pumps messages when a redraw is pending or nMaxInterval is 0. Otherwise it pumps when
		/// the gap from the last pump to the last OnChange reaches nMaxInterval, or is negative
		/// after a clock change. Example: interval 200 with OnChange 250 ms after the last pump
		/// triggers a pump. Pumping resets both stamps and the redraw flag.
		/// </summary>
		void IWizardProgress.DoEvents(int nMaxInterval) {
			bool bDoEvents = false;
			if ((this as IWizardProgress).NeedsRedraw() || nMaxInterval == 0)
				bDoEvents = true;
			else {
				TimeSpan dtElapsed = m_dt2 - m_dt1;
				double nElapsed = dtElapsed.TotalMilliseconds;
				bDoEvents = (nElapsed >= nMaxInterval || nElapsed < 0);
			}
			if (bDoEvents) {
				Application.DoEvents();
				m_dt1 = DateTime.Now;
				m_dt2 = m_dt1;
				m_bProgressNeedsRedraw = false;
			}
		}
		
	}

}
