using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DuplicateRemover.FormProgressClasses;

namespace DuplicateRemover
{
    /// <summary>
    /// Review window of the advanced (DK) search. It searches the profile in Wizard.fp
    /// (Wizard.DR.Search, once per folder when the profile searches folders separately), shows the
    /// groups as they are found (ListViewDups), lets the user pick what to process, processes the
    /// checked duplicates with the profile's action (Wizard.DR.Process) and shows the per-folder
    /// report (ListViewReport). Wizard.DR.Init has been called by the opener; closing ends the
    /// wizard session (Wizard._RunWizard_Done).
    /// </summary>
    internal partial class FormProgress : Form, IProgress
    {
        private const string dbgMODULENAME = "FormProgress";

        private CImages m_images;
        private CProgress m_progress;
        private Dictionary<ECmd, CCmd> m_cmds;
        private Font m_fntOriginal;
        private Font m_fntDuplicate;

        /// <summary>
        /// A pass searches, reviews and processes one folder when the profile searches folders
        /// separately, else all folders at once.
        /// </summary>
        private int m_cPasses;
        private int m_iPass;
        /// <summary>
        /// The answer of FormProgressHint kept for the remaining folders.
        /// </summary>
        private FormProgressHint.EResult? m_eHintRemembered;
        /// <summary>
        /// True while a search or processing runs (from the timer or a button); closing then only
        /// cancels, and the window closes when the run returns.
        /// </summary>
        private bool m_bRunning;
        private bool m_bCloseRequested;
        private bool m_bCancelled;
        private int m_iStatusFolder = -2;
        private string m_sStatusFolder;

        private CProfile Profile { get { return Wizard.fp.oProfile; } }

        public FormProgress()
        {
            InitializeComponent();

            Globals.Lang.LocalizeForm(this);
            this.Scale(WinApi.PrimaryDPIScaleFactor);
            this.Icon = Globals.Options.MainIcon(16, 16);

            m_images = new CImages();
            m_progress = new CProgress(this);

            m_cmds = new Dictionary<ECmd, CCmd>();
            AddCmd(ECmd.KeepItem, tbtnKeepItem, mnuKeepItem);
            AddCmd(ECmd.CheckUnchecked, tbtnCheckUnchecked, mnuCheckUnchecked);
            AddCmd(ECmd.CheckMixed, tbtnCheckMixed, mnuCheckMixed);
            AddCmd(ECmd.CheckChecked, tbtnCheckChecked, mnuCheckChecked);
            AddCmd(ECmd.ExcludeItemsHide, tbtnExcludeItemsHide, mnuExcludeItemsHide);
            AddCmd(ECmd.ExcludeGroup, tbtnExcludeGroup, mnuExcludeGroup);
            AddCmd(ECmd.ExcludeGroups, tbtnExcludeGroups, mnuExcludeGroups);
            AddCmd(ECmd.ExcludeGroupHide, tbtnExcludeGroupHide, mnuExcludeGroupHide);
            AddCmd(ECmd.OpenItem, tbtnOpenItem, mnuOpenItem);
            AddCmd(ECmd.ExpandAll, tbtnExpandAll, mnuExpandAll);
            AddCmd(ECmd.CollapseAll, tbtnCollapseAll, mnuCollapseAll);
            AddCmd(ECmd.CancelPopup, null, mnuCancelPopup);
            tsCmds.ImageScalingSize = m_images.Big.ImageSize;

            m_fntDuplicate = lvDups.Font;
            m_fntOriginal = new Font(lvDups.Font, FontStyle.Bold);

            lvReport.Init(lang, m_images.Small.ImageSize);
            lvReport.LoadColumnsWidths();

            m_cPasses = (Profile.SearchSeparately && Profile.Folders.Count >= 2) ? Profile.Folders.Count : 1;
            m_iPass = 0;

            // The opener places the window by its size, so the stored size is set here.
            Size = Globals.Options.FormProgress_GetSize(MinimumSize, Size, WinApi.PrimaryDPI);
            if (Globals.Options.FormProgress_IsMaximized)
                WindowState = FormWindowState.Maximized;
        }

        private void AddCmd(ECmd cmd, ToolStripButton tbtn, ToolStripMenuItem mbtn)
        {
            m_cmds[cmd] = new CCmd(lang, m_images, cmd, tbtn, mbtn, null);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            try
            {
                // The list measures its check boxes on its window, so it is set up once the
                // window exists.
                lvDups.Init(lang, m_images, m_progress, m_cmds, m_fntOriginal, m_fntDuplicate, components);
                lvDups.LoadColumnsWidths();
                tsSep3.Visible = mnuSep3.Visible = m_cmds[ECmd.ExpandAll].Visible;

                // The stored size can be larger than the window it was centred on.
                Rectangle rcWork = Screen.GetWorkingArea(this);
                if (WindowState == FormWindowState.Normal && !rcWork.Contains(Bounds))
                {
                    Location = new Point(Math.Max(rcWork.Left, Math.Min(Left, rcWork.Right - Width)),
                        Math.Max(rcWork.Top, Math.Min(Top, rcWork.Bottom - Height)));
                }
            }
            catch (Exception ex)
            {
                Globals.Log.Error(dbgMODULENAME + ".OnLoad", ex);
            }
            UpdateControls();
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            // The search starts from the message queue, after the window has been painted.
            tmrRun.Enabled = true;
        }

        private void tmrRun_Tick(object sender, EventArgs e)
        {
            tmrRun.Enabled = false;
            RunPass();
        }

        #region Search / process
        /// <summary>
        /// Searches the current pass (all searches of the profile); then processes at once or
        /// waits for the review, as the profile and FormProgressHint say.
        /// </summary>
        private void RunPass()
        {
            bool bProcessNow = false;
            m_bRunning = true;
            try
            {
                m_progress.mode = EProgressMode.epmSearching;
                while (true)
                {
                    Wizard.DR.Search(m_progress);
                    if (m_progress.IsCancelling)
                        break;
                    Wizard.Tools.PostSearchStats();
                    // The search index stays on the last search, so that the process statistics
                    // see it; FinishPass moves it back for the next folder.
                    if (Wizard.DR.IsLastSearch() || !Wizard.DR.IncSearch(m_progress))
                        break;
                }
                if (m_progress.IsCancelling)
                {
                    OnCancelled();
                    return;
                }

                CFoundGroups groups = Wizard.fp.oFoundGroups;
                CFoundDLs dls = Wizard.fp.oFoundDLs;
                bool bAnything = (groups != null && groups.Count > 0) || (Profile.SearchDL && dls != null && dls.UnProcessedCount > 0);
                if (!bAnything)
                {
                    FinishPass();
                    return;
                }

                if (!Profile.ShowBeforeProcessing)
                {
                    bProcessNow = true;
                }
                else
                {
                    FormProgressHint.EResult eResult;
                    if (m_eHintRemembered.HasValue)
                    {
                        eResult = m_eHintRemembered.Value;
                    }
                    else
                    {
                        using (FormProgressHint frmHint = new FormProgressHint(m_iPass + 1 < m_cPasses))
                        {
                            frmHint.ShowDialog(this);
                            eResult = frmHint.DialogResult;
                            if (frmHint.DontShow4Rest)
                                m_eHintRemembered = eResult;
                        }
                    }
                    bProcessNow = (eResult == FormProgressHint.EResult.Process);
                }

                m_progress.mode = EProgressMode.epmBeforeProcessing;
            }
            catch (Exception ex)
            {
                Globals.Log.Error(dbgMODULENAME + ".RunPass", ex);
                m_progress.mode = EProgressMode.epmDone;
            }
            finally
            {
                m_bRunning = false;
                OnRunReturned();
            }

            if (bProcessNow && !m_bCloseRequested)
                ProcessPass();
        }

        /// <summary>
        /// Processes the checked duplicates of the current pass with the profile's action. In the
        /// free version the buy dialog comes first; without a licence nothing is processed and the
        /// review stays.
        /// </summary>
        private void ProcessPass()
        {
            if (Globals.Lib.GetRest() != 0 && !CForms.ShowBuyFullVersion(EBuyOnlineUtmContent.UIDialog, false, false))
            {
                UpdateControls();
                return;
            }

            m_bRunning = true;
            try
            {
                m_progress.mode = EProgressMode.epmProcessing;
                Wizard.DR.Process(m_progress);
                if (m_progress.IsCancelling)
                {
                    OnCancelled();
                    return;
                }
                Wizard.Tools.PostProcessStats();
                FinishPass();
            }
            catch (Exception ex)
            {
                Globals.Log.Error(dbgMODULENAME + ".ProcessPass", ex);
                m_progress.mode = EProgressMode.epmDone;
            }
            finally
            {
                m_bRunning = false;
                OnRunReturned();
            }
        }

        /// <summary>
        /// Shows the report and goes on with the next folder, or ends.
        /// </summary>
        private void FinishPass()
        {
            lvReport.RefreshReport();
            splitMain.Panel2Collapsed = false;

            m_iPass++;
            if (m_iPass < m_cPasses && !m_bCloseRequested)
            {
                // What was left unchecked in this folder can't be checked in the next review. It
                // is marked after the report, which counts such items as not processed.
                lvDups.SkipUnprocessed();
                // Back to the first search of the profile (nothing to do with a single search).
                Wizard.DR.IncSearch(m_progress);
                tmrRun.Enabled = true;
            }
            else
            {
                m_progress.mode = EProgressMode.epmDone;
            }
        }

        private void OnCancelled()
        {
            m_bCancelled = true;
            lvReport.RefreshReport();
            splitMain.Panel2Collapsed = false;
            m_progress.mode = EProgressMode.epmDone;
        }

        private void OnRunReturned()
        {
            UpdateControls();
            if (m_bCloseRequested)
                BeginInvoke(new MethodInvoker(Close));
        }
        #endregion

        #region Controls
        /// <summary>
        /// Buttons, progress bar and status text for the current mode.
        /// </summary>
        private void UpdateControls()
        {
            try
            {
                EProgressMode mode = m_progress.mode;
                bool bRunning = (mode == EProgressMode.epmSearching || mode == EProgressMode.epmProcessing);
                bool bReview = (mode == EProgressMode.epmBeforeProcessing);

                pbProgress.Visible = bRunning;
                btnProcess.Visible = bReview;
                btnProcess.Enabled = bReview && !m_bRunning && lvDups.HeaderCheckboxState.HasValue && lvDups.HeaderCheckboxState.Value != ECheckboxState.Unchecked;
                btnSkip.Visible = bReview && m_iPass + 1 < m_cPasses;
                btnSkip.Enabled = !m_bRunning;
                btnClose.Text = bRunning ? lang["btnClose_Cancel"] : lang["btnClose_Close"];
                btnClose.Enabled = !m_progress.IsCancelling || !bRunning;

                UpdateStatus();
            }
            catch (Exception ex)
            {
                Globals.Log.Error(dbgMODULENAME + ".UpdateControls", ex);
            }
        }

        private void UpdateStatus()
        {
            string sText = string.Empty;
            switch (m_progress.mode)
            {
                case EProgressMode.epmSearching:
                    if (m_progress.IsCancelling)
                    {
                        sText = lang["StatusCancelling"];
                        break;
                    }
                    // The bar shows all folders, the text the current one.
                    pbProgress.Value = m_progress.AllSearchPercentInt;
                    sText = string.Format(lang["StatusSearching"], StatusFolderName, m_progress.SearchPercentInt);
                    break;
                case EProgressMode.epmProcessing:
                    if (m_progress.IsCancelling)
                    {
                        sText = lang["StatusCancelling"];
                        break;
                    }
                    pbProgress.Value = m_progress.ProcessPercentInt;
                    sText = string.Format(lang["StatusProcessing"], m_progress.ProcessPercentInt);
                    break;
                case EProgressMode.epmBeforeProcessing:
                    {
                        // Excluded groups and items are left out of the counts.
                        int cGroups = 0, cDuplicates = 0;
                        CFoundGroups groups = Wizard.fp.oFoundGroups;
                        for (int i = 0; groups != null && i < groups.Count; i++)
                        {
                            if (groups[i].IsSelectable4Processing)
                            {
                                cGroups++;
                                cDuplicates += groups[i].Duplicates.Selectable4ProcessingCount(0);
                            }
                        }
                        sText = string.Format(lang["StatusReview"], cGroups, cDuplicates);
                    }
                    break;
                case EProgressMode.epmDone:
                    {
                        DKStats4Folder stats = lvReport.Stats == null ? null : lvReport.Stats.GetSummaryStats();
                        if (m_bCancelled)
                            sText = lang["StatusCancelled"];
                        else if (stats == null || (stats.duplicates.Total == 0 && stats.DLs.Total == 0))
                            sText = lang["StatusNothingFound"];
                        else
                            sText = string.Format(lang["StatusDone"], stats.duplicates.Processed, stats.duplicates.Total);
                    }
                    break;
            }
            if (lblStatus.Text != sText)
                lblStatus.Text = sText;
        }

        /// <summary>
        /// The name of the folder being searched, read once per folder.
        /// </summary>
        private string StatusFolderName
        {
            get
            {
                int iFolder = Wizard.fp.Progress_iFolder;
                if (iFolder != m_iStatusFolder)
                {
                    m_iStatusFolder = iFolder;
                    try
                    {
                        m_sStatusFolder = Wizard.fp.oFolder == null ? string.Empty : Wizard.fp.oFolder.Name;
                    }
                    catch (Exception ex)
                    {
                        Globals.Log.Error(dbgMODULENAME + ".StatusFolderName", ex);
                        m_sStatusFolder = string.Empty;
                    }
                }
                return m_sStatusFolder;
            }
        }

        private void RunCmd(ECmd cmd)
        {
            try
            {
                switch (cmd)
                {
                    case ECmd.KeepItem:
                        lvDups.KeepItem();
                        break;
                    case ECmd.CheckUnchecked:
                    case ECmd.CheckMixed:
                    case ECmd.CheckChecked:
                        lvDups.RunCheckUncheck();
                        break;
                    case ECmd.ExcludeItemsHide:
                        lvDups.ExcludeItems(true);
                        break;
                    case ECmd.ExcludeGroup:
                        lvDups.ExcludeGroup(false);
                        break;
                    case ECmd.ExcludeGroups:
                        lvDups.ExcludeGroups();
                        break;
                    case ECmd.ExcludeGroupHide:
                        lvDups.ExcludeGroup(true);
                        break;
                    case ECmd.OpenItem:
                        OpenItem((CFoundItem)lvDups.SelectedItems[0].Tag);
                        break;
                    case ECmd.ExpandAll:
                        lvDups.ExpandAll();
                        break;
                    case ECmd.CollapseAll:
                        lvDups.CollapseAll();
                        break;
                    case ECmd.CancelPopup:
                        break;
                    default:
                        Globals.Log.Assert(false, dbgMODULENAME + ".RunCmd", cmd.ToString());
                        break;
                }
                UpdateControls();
            }
            catch (Exception ex)
            {
                Globals.Log.Error(dbgMODULENAME + ".RunCmd", ex, cmd.ToString());
            }
        }

        /// <summary>
        /// Shows the item in Outlook's item window; an item that the action moved is opened where it went.
        /// </summary>
        private void OpenItem(CFoundItem item)
        {
            EntryStoreID id = item.MovedID ?? item.ID;
            Redemption.RDOMail rdoItem = null;
            try
            {
                rdoItem = Wizard.fp.RdoSession.GetMessageFromID(id.EntryID, id.StoreID);
                rdoItem.Display();
            }
            finally
            {
                Globals.ReleaseCOM(rdoItem);
            }
        }

        private void cmd_Click(object sender, EventArgs e)
        {
            ToolStripItem item = sender as ToolStripItem;
            if (item != null && item.Tag is ECmd)
                RunCmd((ECmd)item.Tag);
        }

        private void mnuDups_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            lvDups.RefreshSelectionCmds();
        }

        private void lvDups_HeaderCheckboxStateChanged(object sender, EventArgs e)
        {
            UpdateControls();
        }

        private void btnProcess_Click(object sender, EventArgs e)
        {
            if (m_bRunning || m_progress.mode != EProgressMode.epmBeforeProcessing)
                return;
            ProcessPass();
        }

        private void btnSkip_Click(object sender, EventArgs e)
        {
            if (m_bRunning || m_progress.mode != EProgressMode.epmBeforeProcessing)
                return;
            FinishPass();
            UpdateControls();
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            if (m_bRunning)
            {
                m_progress.IsCancelling = true;
                UpdateControls();
                return;
            }
            Close();
        }
        #endregion

        #region Closing
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // A running search or processing is cancelled first; the window closes when it has
            // returned.
            if (m_bRunning)
            {
                e.Cancel = true;
                m_bCloseRequested = true;
                m_progress.IsCancelling = true;
                UpdateControls();
                return;
            }
            base.OnFormClosing(e);
            if (e.Cancel)
                return;

            try
            {
                tmrRun.Enabled = false;
                Globals.Options.FormProgress_IsMaximized = (WindowState == FormWindowState.Maximized);
                if (WindowState == FormWindowState.Normal)
                    Globals.Options.FormProgress_SetSize(Size);
                Globals.Options.FormProgress_DPI = WinApi.PrimaryDPI;
                lvDups.SaveColumnsWidths();
                lvReport.SaveColumnsWidths();
            }
            catch (Exception ex)
            {
                Globals.Log.Error(dbgMODULENAME + ".OnFormClosing", ex);
            }
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            base.OnFormClosed(e);
            Wizard._RunWizard_Done();
        }
        #endregion

        #region IProgress
        void IProgress.OnModeChanged(EProgressMode prevMode)
        {
            try
            {
                // Check boxes and commands depend on the mode.
                lvDups.RefreshAll();
                lvDups.Invalidate();
                m_progress.NeedsRedraw = true;
                UpdateControls();
            }
            catch (Exception ex)
            {
                Globals.Log.Error(dbgMODULENAME + ".OnModeChanged", ex);
            }
        }

        void IProgress.OnChange()
        {
            try
            {
                UpdateStatus();
            }
            catch (Exception ex)
            {
                Globals.Log.Error(dbgMODULENAME + ".OnChange", ex);
            }
        }

        void IProgress.OnItemProcessed(string itemKey, string groupKey)
        {
            lvDups.UpdateItemResult(itemKey, groupKey);
        }

        void IProgress.OnFoundGroupsUpdated(List<TSearchBuildChange> lstChanges)
        {
            lvDups.UpdateItems(lstChanges);
            lvDups.EnsureVisibleLast();
        }

        void IProgress.OnFoundGroupsReloaded()
        {
            lvDups.ReloadItems();
            lvDups.EnsureVisibleLast();
        }
        #endregion
    }
}
