/*
 * Runs the long-running duplicate search, duplicate processing, junk removal or similar-contact
 * search on a wizard page, and shows its progress. OnPageEnter resets the page and starts a 1 ms
 * timer. The timer's first tick stops it and calls Run once. Run picks the operation from
 * Wizard.fp.nMode and Progress_nMode and passes this page to the worker as IWizardProgress. The
 * worker reports through OnChange, which maps current/maximum counters onto a 0..1000 bar and a
 * whole percent in the caption and label, and through DoEvents, which pumps messages only after a
 * visible change or a long enough gap. While Run works, closing the form is refused and may set
 * Progress_bCancelling, which Run checks after each worker call.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace DuplicateRemover
{
    class CtlWizard2PageProgress : CtlWizardPageBase, IWizardProgress
    {
        /// <summary>
        /// Prefix for every log entry and assertion written by this page.
        /// </summary>
        const string dbgMODULENAME = "CtlWizard2PageProgress";
        /// <summary>
        /// Range of the progress bar: ten steps per percent, so the bar moves in 0.1% steps while
        /// the texts show whole percents.
        /// </summary>
        const int MAX_VALUE = 1000;
        // The wizard form title
        string m_sProgressTitleFmt;
        // The lblProgress text
        string m_sProgressFmt;
        /// <summary>
        /// Last percent written to the caption and label; lets UpdateProgress skip text updates
        /// while the whole percent is unchanged.
        /// </summary>
        int m_nProgressPercent;
        /// <summary>
        /// Last value written to the bar, in 0..MAX_VALUE; compared with the new value so the bar
        /// is only touched when it moves.
        /// </summary>
        int m_nProgressValue;
        /// <summary>
        /// True on Windows major version 6 or later; selects the two-step bar update in
        /// UpdateProgress.
        /// </summary>
        bool m_bVista;
        // recent time-stamps to check if we should call DoEvents() and update the UI.
        System.DateTime m_dt1, m_dt2;
        /// <summary>
        /// True while Run is inside a worker call; OnWizardClosing then refuses to close. Cleared
        /// before each navigation away, on a critical error and in OnPageLeave.
        /// </summary>
        bool m_bFormClosingMsgbox;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label lblFolder;
        private System.Windows.Forms.Label lblNote;
        private System.Windows.Forms.Label lblProgress;
        private System.Windows.Forms.ProgressBar ctlProgress;
        private CtlFolder ctlFolder;
        private CLangControl lang;
        private System.Windows.Forms.Timer tmrRun;
        private System.Windows.Forms.PictureBox picBanner;
        /// <summary>
        /// Set when the texts change or the page is reinitialized, and cleared by DoEvents after it
        /// pumps; starting true makes the first DoEvents call pump unconditionally.
        /// </summary>
        bool m_bProgressNeedsRedraw = true;
        
        /// <summary>Ctor</summary>
        public CtlWizard2PageProgress(CtlWizardBase wizard, string key)
            : base(wizard, key)
        {
            InitializeComponent();
            // Clears the designer placeholder texts; InitPage fills them in on page entry.
            lblFolder.Text = "";
            lblProgress.Text = "";
            lblNote.Text = "";
            ctlFolder.FolderPath = "";
            // Vista and later share major version 6, so the flag also covers Windows 7 and newer.
            m_bVista = System.Environment.OSVersion.Version.Major >= 6;
            // Equal stamps mean a zero elapsed span for DoEvents until UpdateProgress moves m_dt2.
            m_dt1 = System.DateTime.Now;
            m_dt2 = m_dt1;
            picBanner.Cursor = WinApi.CursorHand;
        }
        /// <summary>Sets the banner image after the page was localized</summary>
        public override void OnPageLocalized()
        {
            // Replaces the image assigned in InitializeComponent once localization has run.
            picBanner.Image = FreeVersionBanner_784x80;
        }
        /// <summary>Initializes the wizard page before display</summary>
        public override void OnPageEnter()
        {
            // Errors are logged, not rethrown, so the page still shows even if setup fails.
            try
            {
                InitPage(false);
                // Run is started from the timer rather than here, so the page finishes appearing
                // before the work blocks the UI thread.
                tmrRun.Enabled = true;
            }
            catch (Exception ex)
            {
                Globals.Log.Error(dbgMODULENAME + ".OnPageEnter", ex);
            }
        }
        /// <summary>Updates the wizard page (no modification to controls' layout)</summary>
        private void UpdatePage() { InitPage(bUpdateOnly: true); }
        /// <summary>Modifies the wizard page layout before display</summary>
        private void InitPage(bool bUpdateOnly = false)
        {
            try
            {
                // GetRest returning 0 counts as the free version; the banner and the Activate
                // button are shown only when it is non-zero.
                bool bFreeVersion = Globals.Lib.GetRest() == 0;
                m_bProgressNeedsRedraw = true;
                // A full init resets the counters for a new phase; an update-only pass keeps them,
                // so OnActivateProduct can refresh texts without restarting the progress.
                if (!bUpdateOnly)
                {
                    m_nProgressPercent = 0;
                    m_nProgressValue = 0;
                    Wizard.fp.Progress_SearchCur = 0;
                    Wizard.fp.Progress_ProcessCur = 0;
                }
                // set title of the progress form
                switch (Wizard.fp.nMode)
                {
                    case EWizardMode.Normal:
                    case EWizardMode.MergeConflicts:
                        // {PN} becomes the product name; %d stays in the format and is replaced by
                        // the percent on each update.
                        m_sProgressTitleFmt = this.lang["FormCaption"].Replace("{PN}", Globals.Lang["LID_PRODUCT_NAME"]);
                        break;
                    case EWizardMode.JunkContacts:
                        m_sProgressTitleFmt = this.lang["FormCaptionJC"].Replace("{PN}", Globals.Lang["LID_PRODUCT_NAME"]);
                        break;
                    case EWizardMode.SimilarContacts:
                    case EWizardMode.SimilarContactsSel:
                        m_sProgressTitleFmt = this.lang["FormCaptionSC"].Replace("{PN}", Globals.Lang["LID_PRODUCT_NAME"]);
                        break;
                    default:
                        // should not get here
                        Globals.Log.Assert(false, dbgMODULENAME + ".InitPageEx", "148");
                        m_sProgressTitleFmt = this.lang["FormCaption"].Replace("{PN}", Globals.Lang["LID_PRODUCT_NAME"]);
                        break;
                }
                // The caption has no multi-pass form, so a pass number above 1 is only logged and
                // the single-pass caption is kept.
                if (Wizard.fp.Progress_iSearch > 1)
                {
                    Globals.Log.Error(dbgMODULENAME + ".InitPageEx", 0, "m_sProgressTitleFmt is not implemented for 2 phase progress");
                }

                // Update UI
                m_wizard.Text = Replace(m_sProgressTitleFmt, "%d", m_nProgressPercent.ToString());
                // tune text label above folder path
                lblFolder_Refresh();
                // update folder control
                ctlFolder_Refresh();
                // tune the progresss label (format for "1% done:")
                ProgressFmt_Refresh();
                // reset the progress message
                lblProgress.Text = Replace(m_sProgressFmt, "%d", m_nProgressPercent.ToString());
                // Maximum is set before Value, so 0 is within range when the bar is reset.
                if (!bUpdateOnly)
                {
                    // reset the progress value
                    ctlProgress.Maximum = MAX_VALUE;
                    ctlProgress.Value = 0;
                }
                // After a full reset both the computed and stored values are 0, so nothing
                // changes; in an update-only pass this re-syncs the bar with the counters.
                UpdateProgress();
                // tune the note message
                lblNote_Refresh();
                picBanner.Visible = !bFreeVersion;
                // Next and Debug stay hidden while the work runs, and Activate is shown disabled;
                // OnPageLeave restores them when moving on.
                m_wizard.GetWizardButton(EWizardButton.wbNext).Visible = false;
                m_wizard.GetWizardButton(EWizardButton.wbDebug).Visible = false;
                m_wizard.GetWizardButton(EWizardButton.wbActivate).Visible = !bFreeVersion;
                m_wizard.GetWizardButton(EWizardButton.wbActivate).Enabled = false;
                m_wizard.UpdateLayout();
            }
            catch (Exception ex)
            {
                Globals.Log.Error(dbgMODULENAME + ".InitPageEx", ex);
            }
        }
        /// <summary>Updates the current progress chart and label</summary>
        private void UpdateProgress()
        {
            try
            {
                // dCur is the finished fraction, 0..1, taken from the counters of the current
                // phase; a zero maximum leaves it at 0 instead of dividing by zero.
                double dCur = 0;
                switch (Wizard.fp.Progress_nMode)
                {
                    default:
                        dCur = 0;
                        Globals.Log.Error(dbgMODULENAME + ".UpdateProgress", 0, "Unknown Wizard.fp.Progress_nMode", Wizard.fp.Progress_nMode.ToString());
                        break;
                    case EProgressMode.epmNone:
                        dCur = 0;
                        break;
                    case EProgressMode.epmSearching:
                        {
                            dCur = 0;
                            if (Wizard.fp.Progress_SearchMax != 0)
                                dCur = Wizard.fp.Progress_SearchCur / Wizard.fp.Progress_SearchMax;
                            break;
                        }
                    case EProgressMode.epmProcessing:
                        {
                            dCur = 0;
                            if (Wizard.fp.Progress_ProcessMax != 0)
                                dCur = (double)Wizard.fp.Progress_ProcessCur / Wizard.fp.Progress_ProcessMax;
                            break;
                        }
                }
                // refresh the main progress chart and the wizard caption
                int iValue = (int)(dCur * MAX_VALUE);
                // Example: ProcessCur 37 of ProcessMax 200 gives dCur 0.185, bar value 185 and
                // percent 18 (both truncated). A repeat report with the same counters changes
                // nothing.
                if (m_nProgressValue != iValue)
                {
                    m_nProgressValue = iValue;
                    // Windows 7 animates the progress-bar value if it is already set to the same value.
                    // A workaround to prevent animation is to to set it to a lower value and then to the actual value.
                    if (!m_bVista || m_nProgressValue == 0)
                    {
                        ctlProgress.Value = m_nProgressValue;
                    }
                    else
                    {
                        // The value is first set one lower, then to its target. A value of 0 takes
                        // the other branch, because -1 is outside the bar's range.
                        ctlProgress.Value = m_nProgressValue - 1;
                        ctlProgress.Value = m_nProgressValue;
                    }
                    // Refresh label and caption
                    int nNew = (int)(dCur * 100);
                    // The percent changes at most once every ten bar steps; only then are caption
                    // and label rewritten and a redraw requested.
                    if (nNew != m_nProgressPercent)
                    {
                        m_nProgressPercent = nNew;
                        m_wizard.Text = m_sProgressTitleFmt.Replace("%d", m_nProgressPercent.ToString());
                        lblProgress.Text = m_sProgressFmt.Replace("%d", m_nProgressPercent.ToString());
                        m_bProgressNeedsRedraw = true;
                    }
                }
            }
            catch (Exception ex) { Globals.Log.Error(dbgMODULENAME + ".UpdateProgress", ex); }
            // Stamps the latest progress report even when the update failed; DoEvents measures
            // from the last pump (m_dt1) to this stamp.
            m_dt2 = DateTime.Now;
        }
        /// <summary>True if wizard is in JunkContacts mode</summary>
        private bool IsJunkMode { get { return Wizard.fp.nMode == EWizardMode.JunkContacts; } }
        /// <summary>True if wizard is in one of similar-search modes</summary>
        private bool IsSimilarMode { get { return Wizard.fp.nMode == EWizardMode.SimilarContacts || Wizard.fp.nMode == EWizardMode.SimilarContactsSel; } }
        /// <summary>True if wizard is in non-Junk (and not -Similar) mode</summary>
        private bool IsOtherMode { get { return !IsJunkMode && !IsSimilarMode; } }

        // IWizardProgress
        Form IWizardProgress.GetWizard() { return m_wizard; }
        /// <summary>
        /// Pause, Resume and OnItemProcessed have empty bodies here; only Init, OnChange,
        /// NeedsRedraw and DoEvents affect the page.
        /// </summary>
        void IWizardProgress.Pause() { }
        void IWizardProgress.Resume(){ }
        /// <summary>
        /// Full reset, used by Run when switching from the search phase to the processing phase.
        /// </summary>
        void IWizardProgress.Init() { InitPage(bUpdateOnly: false); }
        void IWizardProgress.OnChange() { UpdateProgress(); }
        void IWizardProgress.OnItemProcessed(string itemKey, string groupKey) {  }
        bool IWizardProgress.NeedsRedraw() { return m_bProgressNeedsRedraw; }
        /// <summary>Calls Application.DoEvents() to update UI and keep app responsive</summary>
        /// <param name="nMaxInterval">maximum number of milliseconds between Application.DoEvents() calls</param>
        void IWizardProgress.DoEvents(int nMaxInterval)
        {
            // The span is taken between the last pump and the last progress report, not the
            // current time. Example: pump at t, OnChange at t+120 ms, nMaxInterval 100 gives 120 ≥
            // 100, so it pumps.
            bool bDoEvents = false;
            // A pending redraw or a zero interval always pumps.
            if (m_bProgressNeedsRedraw || nMaxInterval == 0)
            {
                bDoEvents = true;
            }
            else
            {
                var dtTotal = (m_dt2 - m_dt1).TotalMilliseconds;
                // A negative span means the clock went back. It pumps and resets both stamps, so
                // the gap cannot stay negative and block pumping.
                bDoEvents = dtTotal >= nMaxInterval || dtTotal < 0; // extra: detect when time was set backward in current session
            }
            if (bDoEvents)
            {
                Application.DoEvents();
                m_dt1 = DateTime.Now;
                m_dt2 = m_dt1;
                // Pumping paints the pending texts, so the redraw request is satisfied.
                m_bProgressNeedsRedraw = false;
            }
        }

        /// <summary>Readjusts the wizard page after user navigated away of it and clicked Next button</summary>
        /// <param name="bWizardClosing">True when pages are changing due to wizard closing</param>
        public override void OnPageLeave(bool bWizardClosing)
        {
            // When the wizard is closing, the buttons are left as they are, since the form is
            // going away.
            if (!bWizardClosing)
            {
                m_wizard.GetWizardButton(EWizardButton.wbCancel).Enabled = true;
                m_wizard.GetWizardButton(EWizardButton.wbNext).Visible = true;
                m_wizard.GetWizardButton(EWizardButton.wbActivate).Enabled = true;
                m_wizard.GetWizardButton(EWizardButton.wbDebug).Visible = Globals.Options.DebugButton;
            }
            // Leaving the page ends the close guard, so later close requests are not blocked.
            m_bFormClosingMsgbox = false;
        }

        /// <summary>Reacts to Wizard button click, returns True if the click was processed here</summary>
        public override bool OnWizardButtonClick(EWizardButton nBtn)
        {
            if (nBtn == EWizardButton.wbNext)
            {
                // Returning true marks Next as handled here, so the base handler does not navigate
                // while this page is shown.
                return true; // no, processing continues
            }
            return false; // let base.OnWizardButtonClick() process the click
        }

        /// <summary>Handles Form.Closing event</summary>
        public override void OnWizardClosing(object sender, FormClosingEventArgs ea)
        {
            // While Run is working, the close is always cancelled. The question is asked only once
            // per run: after a Yes, further close attempts are silently refused.
            if (m_bFormClosingMsgbox)
            {
                // stop processing
                if (!Wizard.fp.Progress_bCancelling)
                    if (System.Windows.Forms.DialogResult.Yes == System.Windows.Forms.MessageBox.Show(Globals.Lang["LID_PROGRESS_CANCELWARNING"],
                            Globals.Lang["LID_TITLE"], MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2))
                    {
                        // The worker and Run poll this flag and stop; disabling Cancel prevents a
                        // second request.
                        Wizard.fp.Progress_bCancelling = true;
                        m_wizard.GetWizardButton(EWizardButton.wbCancel).Enabled = false;
                    }
                // Cancelled for both answers; after a Yes, Run moves to the "done" page once the
                // worker returns.
                ea.Cancel = true;
                return;
            }
        }
        /// <summary>Handles transition from Trial to Full version of the product</summary>
        public override void OnActivateProduct()
        {
            UpdatePage();
        }
        /// <summary>Updates the folder path and item type shown by the folder control</summary>
        private void ctlFolder_Refresh()
        {
            try
            {
                // With no folder, the path is empty and the item type is -1.
                string sPath = Wizard.fp.oFolder == null ? "" : Globals.GetFolderPath(Wizard.fp.oFolder, true);
                int nType = Wizard.fp.oFolder == null ? -1 : (int)Globals.GetDefaultItemType(Wizard.fp.oFolder);
                // When searching by a selected contact, the contact's display name is appended
                // with a backslash, e.g. "Contacts" becomes "Contacts\<name>", and the type
                // becomes contact. A missing contact only logs an assertion.
                if (Wizard.fp.nMode == EWizardMode.SimilarContactsSel)
                {
                    if (Wizard.fp.sc.oSearchByContact == null)
                    {
                        Globals.Log.Assert(false, dbgMODULENAME + ".ctlFolder_Refresh", "497");
                    }
                    else
                    {
                        sPath += (sPath.Length == 0 ? "" : @"\") + PreviewContact.GetDisplayName(Wizard.fp.sc.oSearchByContact, false);
                    }
                    nType = (int)Redemption.rdoItemType.olContactItem;
                }
                ctlFolder.FolderPath = sPath;
                ctlFolder.ItemType = nType;
            }
            catch (Exception ex) { Globals.Log.Error(dbgMODULENAME + ".ctlFolder_Refresh", ex); }
        }
        private void picBanner_Click(object sender, EventArgs e)
        {
            // Opens the online purchase page, tagged with the UI-banner source.
            Globals.BuyOnline(EBuyOnlineUtmContent.UIBanner);
        }
        private void lblFolder_Refresh()
        {
            string sFolder = string.Empty;
            // Each wizard mode has its own caption above the folder; an unknown mode logs an
            // assertion and leaves the label empty.
            switch (Wizard.fp.nMode)
            {
                case EWizardMode.Normal:
                    sFolder = lang["Folder"];
                    break;
                case EWizardMode.MergeConflicts:
                    sFolder = lang["FolderMC"];
                    break;
                case EWizardMode.JunkContacts:
                    sFolder = lang["FolderJC"];
                    break;
                case EWizardMode.SimilarContacts: 
                    sFolder = lang["FolderSC"];
                    break;
                case EWizardMode.SimilarContactsSel:
                    sFolder = lang["FolderSCSel"];
                    break;
                default:
                    Globals.Log.Assert(false, dbgMODULENAME, "66");
                    break;
            }
            lblFolder.Text = sFolder;
        }
        /// <summary>Refreshes the lblNote according version limitations</summary>
        private void lblNote_Refresh()
        {
            // tune note message
            bool bFreeVersion = Globals.Lib.GetRest() == 0;
            string s = string.Empty;
            // Paid versions get one note; the free version gets a junk-removal note or a general
            // note.
            if (!bFreeVersion)
            {
                s = lang["NoteTV"];
            }
            else if (Wizard.fp.nMode == EWizardMode.JunkContacts)
            {
                s = lang["NoteFVJC"];
            }
            else
            {
                s = lang["NoteFV"];
            }
            lblNote.Text = s;
        }
        /// <summary>Refreshes the format string used to display percent: "Search for duplicates (1% done):"</summary>
        private void ProgressFmt_Refresh()
        {
            // Every phase except processing (none, searching, done) uses the search wording.
            bool bSearch = Wizard.fp.Progress_nMode != EProgressMode.epmProcessing;
            switch (Wizard.fp.nMode)
            {
                case EWizardMode.Normal:
                case EWizardMode.MergeConflicts:
                    // Passes after the first use the "2" formats, with {2} replaced by the pass
                    // number, e.g. pass 3 shows 3.
                    if (Wizard.fp.Progress_iSearch <= 1)
                    {
                        m_sProgressFmt = bSearch ? lang["ProgressSearch"] : lang["ProgressRemove"];
                    }
                    else
                    {
                        m_sProgressFmt = bSearch ? lang["ProgressSearch2"] : lang["ProgressRemove2"];
                        m_sProgressFmt = Replace(m_sProgressFmt, "{2}", Wizard.fp.Progress_iSearch.ToString());
                    }
                    break;
                case EWizardMode.JunkContacts:
                    m_sProgressFmt = bSearch ? lang["ProgressSearchJC"] : lang["ProgressRemoveJC"] ;
                    break;
                case EWizardMode.SimilarContacts:
                case EWizardMode.SimilarContactsSel:
                    // Similar modes only search on this page, so they have no removal wording.
                    m_sProgressFmt = lang["ProgressSearchSC"];
                    break;
                default:
                    Globals.Log.Assert(false, dbgMODULENAME, "117");
                    m_sProgressFmt = "";
                    break;
            }
        }
        /// <summary>Replaces all occurrences of the specified string with the other string</summary>
        private static string Replace(string s, string sOldValue, string sNewValue)
        {
            // A null source becomes an empty result instead of throwing.
            if (s == null)
                s = "";
            return s.Replace(sOldValue, sNewValue);
        }
        private void tmrRun_Tick(object sender, EventArgs e)
        {
            Run();
        }
        private void Run()
        {
            // The timer is stopped first: the workers pump messages through DoEvents, and another
            // tick during that would enter Run again.
            tmrRun.Enabled = false;
            // From here until a navigation away, OnWizardClosing refuses to close the form.
            m_bFormClosingMsgbox = true;
            try
            {
                // ok, find dupes
                if (Wizard.fp.nMode == EWizardMode.Normal || Wizard.fp.nMode == EWizardMode.MergeConflicts)
                {
                    // Normal and MergeConflicts run in two phases. Entry with epmNone searches and
                    // then goes to "done"; entry with epmSearching, left by an earlier search,
                    // processes the found groups.
                    if (Wizard.fp.Progress_nMode == EProgressMode.epmNone)
                    {
                        // if first method Search Begin
                        Wizard.fp.Progress_nMode = EProgressMode.epmSearching;
                        Wizard.DR.Search(this);
                        if (Wizard.fp.Progress_bCancelling)
                        {
                            Run_OnCancelled();
                            return;
                        }
                        Wizard.Tools.PostSearchStats();
                        // The debug sample dialog appears only when groups were found and the
                        // debug option is on.
                        if (Wizard.fp.oFoundGroups.Count > 0 && Globals.Options.DebugButton)
                        {   // found contacts, show a sample set in debug-mode copy-paste format
                            FormDebugDuplicates frmDebugDuplicates = new FormDebugDuplicates();
                            frmDebugDuplicates.ShowDialog(m_wizard);
                            Application.DoEvents();
                        }
                        // The guard is cleared before navigating, so the page change and any later
                        // close are not blocked.
                        m_bFormClosingMsgbox = false;
                        m_wizard.ShowNextPage("done", bNext: true);
                    }
                    else if (Wizard.fp.Progress_nMode == EProgressMode.epmSearching)
                    {   // if second method Process Begin
                        // The mode must change before Init, so ProgressFmt_Refresh picks the
                        // removal wording and the counters and bar restart for this phase.
                        Wizard.fp.Progress_nMode = EProgressMode.epmProcessing;
                        ((IWizardProgress)this).Init();
                        Wizard.DR.Process(this);
                        // Conflicts are counted before the cancel check, so the stats are filled
                        // even when the user cancelled.
                        Wizard.fp.Stats.Conflicts_ = Wizard.fp.oFoundGroups.ConflictsCount();
                        if (Wizard.fp.Progress_bCancelling)
                        {
                            Run_OnCancelled();
                            return;
                        }
                        Wizard.Tools.PostProcessStats();
                        Application.DoEvents();
                        m_bFormClosingMsgbox = false;
                        m_wizard.ShowNextPage("done", bNext: true);
                    }
                    else
                    {
                        throw new Exception("Wizard.fp.Progress_nMode");
                    }
                }
                else if (Wizard.fp.nMode == EWizardMode.JunkContacts)
                {
                    // Junk removal must be entered already in the processing phase; any other
                    // phase throws, which is logged and closes the wizard.
                    if (Wizard.fp.Progress_nMode != EProgressMode.epmProcessing)
                    {
                        throw new NotImplementedException("Junk search is not implemented for EWizardMode.JunkContacts;\nJunks are searched in EWizardMode.Normal/MergeConflicts modes");
                    }
                    Wizard.fp.Progress_nMode = EProgressMode.epmProcessing;
                    Wizard.JC.Kill(this);
                    if (Wizard.fp.Progress_bCancelling)
                    {
                        Run_OnCancelled();
                        return;
                    }
                    Wizard.Tools.PostJunksProcessStats();
                    m_bFormClosingMsgbox = false;
                    // Marks the work finished before showing the result page.
                    Wizard.fp.Progress_nMode = EProgressMode.epmDone;
                    m_wizard.ShowNextPage("done", bNext: true);
                }
                else if (Wizard.fp.nMode == EWizardMode.SimilarContacts || Wizard.fp.nMode == EWizardMode.SimilarContactsSel)
                {
                    Wizard.fp.Progress_nMode = EProgressMode.epmSearching;
                    Wizard.SC.SearchFirst(this);
                    if (Wizard.fp.Progress_bCancelling)
                    {
                        Run_OnCancelled();
                        return;
                    }
                    // Similar-search stats are posted here only when nothing was found.
                    if (Wizard.fp.StatsSC_cFound <= 0)
                    {
                        Wizard.Tools.PostSimilarStats();
                    }
                    Application.DoEvents();
                    m_bFormClosingMsgbox = false;
                    // With at least two similars found, this wizard closes and the merge form
                    // opens at the same position and size, captured before closing.
                    if (Wizard.fp.sc.oFoundSimilars.Count >= 2)
                    {
                        // switch to MergeSimilarContacts
                        System.Drawing.Rectangle rec = new System.Drawing.Rectangle(m_wizard.Location, m_wizard.Size);
                        ((FormWizard2)m_wizard).CloseWizard(false);
                        Globals.frmDummy.ShowFormMergeSimilars(rec);
                    }
                    else
                    {
                        // Fewer than two results means no merge is possible, so the work is marked
                        // done.
                        Wizard.fp.Progress_nMode = EProgressMode.epmDone;
                        // nohing was found
                        if (Wizard.fp.nMode == EWizardMode.SimilarContacts)
                        {
                            m_wizard.ShowNextPage("done", bNext: true);
                        }
                        else
                        {
                            // Selection mode is not expected to come up empty. It logs an
                            // assertion, shows a notice and closes the wizard instead of showing
                            // the result page.
                            Globals.Log.Assert(false, dbgMODULENAME + ".Run", "SimilarContactsSel");
                            System.Windows.Forms.MessageBox.Show(lang["MsgNoSimilar"], Globals.Lang["LID_TITLE"], MessageBoxButtons.OK, MessageBoxIcon.Information);
                            m_wizard.Close();
                        }
                    }
                }
                else
                {
                    // Any other mode ends up in the handler below, which logs and closes the
                    // wizard.
                    throw new Exception("unknown mode");
                }
            }
            catch (Exception ex)
            {
                // Any exception, including the ones thrown above, is logged and closes the wizard.
                Globals.Log.Error(dbgMODULENAME + ".Run", ex);
                Run_OnCriticalError();
            }
        }
        /// <summary>Moves to the final page. This happens when user clicked [cancel]</summary>
        private void Run_OnCancelled()
        {
            // Cancelling ends on the same "done" page as a normal finish.
            m_wizard.ShowNextPage("done", bNext: true);
        }
        private void Run_OnCriticalError()
        {
            // The guard is cleared first; otherwise OnWizardClosing would cancel this Close.
            m_bFormClosingMsgbox = false;
            m_wizard.Close();
        }
        /// <summary>Delay operation by x seconds; calls DoEvents() to keep app viable; respects user clicking Cancel-button</summary>
        private void Run_DebugPause()
        {
            // 1000 iterations of a 10 ms sleep give about 10 seconds. Each pass pumps with
            // interval 0 and returns early once cancelling is set.
            for (int i = 0; i < MAX_VALUE; ++i)
            {
                System.Threading.Thread.Sleep(10);
                ((IWizardProgress)this).DoEvents(nMaxInterval: 0);
                if (Wizard.fp.Progress_bCancelling)
                {
                    Run_OnCancelled();
                    return;
                }
            }
        }

        /// <summary>Clean up any resources being used.</summary>
        protected override void Dispose(bool disposing)
        {
            // components holds only items built with it, here the timer.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: a 1 ms run timer, a hidden lang control whose indexer supplies the
        /// localized texts, and a bottom-docked 784×80 banner.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CtlWizard2PageProgress));
            this.tmrRun = new System.Windows.Forms.Timer(this.components);
            this.picBanner = new System.Windows.Forms.PictureBox();
            this.lang = new CLangControl();
            this.ctlFolder = new CtlFolder();
            this.lblProgress = new System.Windows.Forms.Label();
            this.ctlProgress = new System.Windows.Forms.ProgressBar();
            this.lblFolder = new System.Windows.Forms.Label();
            this.lblNote = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.picBanner)).BeginInit();
            this.SuspendLayout();
            // 
            // tmrRun
            // 
            this.tmrRun.Interval = 1;
            this.tmrRun.Tick += new System.EventHandler(this.tmrRun_Tick);
            // 
            // picBanner
            // 
            this.picBanner.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.picBanner.Image = global::DuplicateRemover.Properties.Resources.FreeVersionBanner_784x80_EN;
            this.picBanner.Location = new System.Drawing.Point(0, 392);
            this.picBanner.Name = "picBanner";
            this.picBanner.Size = new System.Drawing.Size(784, 80);
            this.picBanner.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.picBanner.TabIndex = 36;
            this.picBanner.TabStop = false;
            this.picBanner.Click += new System.EventHandler(this.picBanner_Click);
            // 
            // lang
            // 
            this.lang.BackColor = System.Drawing.Color.White;
            this.lang.Font = new System.Drawing.Font("Courier New", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.lang.Location = new System.Drawing.Point(454, 53);
            this.lang.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.lang.Name = "lang";
            this.lang.Size = new System.Drawing.Size(660, 288);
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
            // lblFolder
            // 
            this.lblFolder.AutoSize = true;
            this.lblFolder.Location = new System.Drawing.Point(26, 36);
            this.lblFolder.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblFolder.Name = "lblFolder";
            this.lblFolder.Size = new System.Drawing.Size(93, 21);
            this.lblFolder.TabIndex = 18;
            this.lblFolder.Text = "<lblFolder>";
            // 
            // lblNote
            // 
            this.lblNote.Location = new System.Drawing.Point(26, 271);
            this.lblNote.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblNote.Name = "lblNote";
            this.lblNote.Size = new System.Drawing.Size(732, 53);
            this.lblNote.TabIndex = 19;
            this.lblNote.Text = "<note>\r\n<note>";
            // 
            // CtlWizard2PageProgress
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.Controls.Add(this.picBanner);
            this.Controls.Add(this.lang);
            this.Controls.Add(this.ctlFolder);
            this.Controls.Add(this.lblProgress);
            this.Controls.Add(this.ctlProgress);
            this.Controls.Add(this.lblFolder);
            this.Controls.Add(this.lblNote);
            this.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.Name = "CtlWizard2PageProgress";
            this.Size = new System.Drawing.Size(784, 472);
            ((System.ComponentModel.ISupportInitialize)(this.picBanner)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
