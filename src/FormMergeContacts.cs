using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace DuplicateRemover
{
    /// <summary>
    /// "Review &amp; Merge" of the done page (CtlWizard2PageDone.OnReviewAndMerge): the groups of
    /// duplicate contacts found (Wizard.fp.oFoundGroups) in a CtlContactsDuplicates list, where
    /// the user leaves contacts out, merges one group (Wizard.DR.ProcessGroup in a
    /// FormCustomProgress) or dismisses a group. "Merge All" closes the form with
    /// MergeAllScheduled set; the done page then goes on as if Next was clicked.
    /// </summary>
    partial class FormMergeContacts : Form
    {
        private const string dbgMODULENAME = "FormMergeContacts";

        public bool MergeAllScheduled { get; private set; }

        public FormMergeContacts()
        {
            InitializeComponent();

            Globals.Lang.LocalizeForm(this);
            Text = lang["FormCaption"].Replace("{PN}", Globals.Lang["LID_PRODUCT_NAME"]);
            // The list reads its texts (buttons, results, tool tips) from this form's lang control.
            CtlContactsDuplicates.mapLang = lang.GetDictionary();

            this.Scale(WinApi.PrimaryDPIScaleFactor);
            ctlDuplicates.InitScaleFactor(WinApi.PrimaryDPIScaleFactor);
            // The list's double-buffered drawing moves the buffer through a private field of the
            // .NET Framework's BufferedGraphics; where that field is missing (Mono) it draws directly.
            ctlDuplicates.CustomDrawDoubleBuffered = typeof(BufferedGraphics).GetField("targetLoc", BindingFlags.Instance | BindingFlags.NonPublic) != null;

            Size szSaved = Globals.Options.FormMergeContactsSize;
            if (szSaved.Width > 0 && szSaved.Height > 0)
                Size = szSaved;

            ctlDuplicates.ClickMerge += new CtlContactsDuplicates.GroupEventHandler(ctlDuplicates_ClickMerge);
            ctlDuplicates.GroupDismissed += new CtlContactsDuplicates.GroupEventHandler(ctlDuplicates_GroupDismissed);
            ctlDuplicates.GroupSelectionChanged += new CtlContactsDuplicates.GroupEventHandler(ctlDuplicates_GroupSelectionChanged);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            try
            {
                ctlDuplicates.InitGroups();
            }
            catch (Exception ex)
            {
                Globals.Log.Error(dbgMODULENAME + ".OnLoad", ex);
            }
            UpdateButtons();
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            try
            {
                Globals.Options.FormMergeContactsSize = (WindowState == FormWindowState.Normal) ? Size : RestoreBounds.Size;
            }
            catch (Exception ex)
            {
                Globals.Log.Error(dbgMODULENAME + ".OnFormClosed", ex);
            }
            base.OnFormClosed(e);
        }

        private void UpdateButtons()
        {
            int cSelectable = (Wizard.fp.oFoundGroups == null) ? 0 : Wizard.fp.oFoundGroups.Selectable4ProcessingCount(true);
            btnMergeAll.Enabled = cSelectable > 0;
        }

        /// <summary>
        /// Merges the one group in a FormCustomProgress. The free version refuses: the buy
        /// dialog is shown and nothing is merged (Wizard.DR checks the licence again).
        /// </summary>
        private void ctlDuplicates_ClickMerge(object sender, CFoundGroup group)
        {
            if (group == null)
                return;
            EProgressMode eProgressMode = Wizard.fp.Progress_nMode;
            try
            {
                if (Globals.Lib.GetRest() != 0 && !CForms.ShowBuyFullVersion(EBuyOnlineUtmContent.UIDialog, false, false))
                    return;

                // FormCustomProgress shows the merge of the Normal mode while Progress_nMode is
                // epmProcessing; the done page still shows the search result afterwards.
                Wizard.fp.Progress_nMode = EProgressMode.epmProcessing;
                // Shown at once (no show delay): the delayed form stays disabled until it is shown,
                // and Mono does not close a disabled form when a short merge ends before that.
                using (FormCustomProgress frmProgress = new FormCustomProgress(this, 0))
                {
                    string sGroupKey = group.Key;
                    frmProgress.Run += delegate(object s, EventArgs e) { Wizard.DR.ProcessGroup((IWizardProgress)s, sGroupKey); };
                    frmProgress.ShowDialog(this);
                }
                Wizard.fp.Stats.Conflicts_ = Wizard.fp.oFoundGroups.ConflictsCount();
            }
            catch (Exception ex)
            {
                Globals.Log.Error(dbgMODULENAME + ".ctlDuplicates_ClickMerge", ex);
            }
            finally
            {
                Wizard.fp.Progress_nMode = eProgressMode;
                // Cancelling the merge of one group does not cancel the wizard.
                Wizard.fp.Progress_bCancelling = false;
                UpdateButtons();
            }
        }

        private void ctlDuplicates_GroupDismissed(object sender, CFoundGroup group)
        {
            UpdateButtons();
        }

        private void ctlDuplicates_GroupSelectionChanged(object sender, CFoundGroup group)
        {
            UpdateButtons();
        }

        private void btnMergeAll_Click(object sender, EventArgs e)
        {
            MergeAllScheduled = true;
            DialogResult = DialogResult.OK;
        }
    }
}
