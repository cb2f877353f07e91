using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Redemption;

namespace DuplicateRemover
{
    /// <summary>
    /// Merges the similar contacts found (Wizard.fp.sc.oFoundSimilars) group by group. The
    /// contacts are shown side by side (CtlSimilarListBox); the user checks the ones to merge,
    /// chooses the original and may change the values of the merged contact (the preview of
    /// MergeDR.MergeSimilarsPreview) on the right.
    /// Merge runs Wizard.SC.Kill in a FormCustomProgress, Skip marks the group as skipped
    /// (fp.sc.bSkippedSimilars); both then search the next group (Wizard.SC.SearchNext) in the
    /// folder-wide mode. When no group is left, or on Close, the wizard goes on to its finish
    /// page (SimilarContacts) or ends (SimilarContactsSel, SimilarContactsSelCustom from
    /// Wizard.ManualMerge).
    /// </summary>
    internal partial class FormMergeSimilars : Form
    {
        private const string dbgMODULENAME = "FormMergeSimilars";

        /// <summary>
        /// The values of the merged contact that can be changed: sKey is the property of
        /// PreviewContact and of RDOContactItem, arCandidateKeys the properties whose values of
        /// the merged contacts are offered in the list; sMerged is the value of the preview.
        /// </summary>
        private class TField
        {
            public string sKey;
            public string[] arCandidateKeys;
            public ComboBox cb;
            public string sMerged;
            public bool bIgnoreCase;

            /// <summary>
            /// True when the text differs from the preview's value; e-mail addresses compare
            /// without case, since their list shows them in lower case.
            /// </summary>
            public bool IsEdited
            {
                get { return sMerged != null && string.Compare(cb.Text ?? "", sMerged, bIgnoreCase) != 0; }
            }
        }

        private static readonly string[] s_arPhoneKeys = new string[] {
            "BusinessTelephoneNumber", "Business2TelephoneNumber", "PrimaryTelephoneNumber", "MobileTelephoneNumber", "HomeTelephoneNumber" };
        private static readonly string[] s_arEmailKeys = new string[] { "Email1Address", "Email2Address", "Email3Address" };

        private List<TField> m_lstFields = new List<TField>();
        private PreviewContactList m_lst;
        private bool m_bMerged;

        public FormMergeSimilars()
        {
            InitializeComponent();

            Globals.Lang.LocalizeForm(this);
            Text = lang["FormCaption"].Replace("{PN}", Globals.Lang["LID_PRODUCT_NAME"]);
            Icon = Globals.Options.MainIcon(16, 16);
            lblInfo.Text = lang[Wizard.fp.nMode == EWizardMode.SimilarContactsSelCustom ? "lblInfoCustom" : "lblInfo"];
            ctlSimilars.MergeText = lang["chkMerge"];
            ctlSimilars.OriginalText = lang["rbOriginal"];
            ctlSimilars.ShowSimilarReasonLog = Globals.Options.DebugButton;
            // Only the folder-wide search has further groups; without Skip, Merge takes its place.
            if (Wizard.fp.nMode != EWizardMode.SimilarContacts)
            {
                btnSkip.Visible = false;
                btnMerge.Left = btnSkip.Left;
            }

            this.Scale(WinApi.PrimaryDPIScaleFactor);

            Size szSaved = Globals.Options.FormMergeSimilarsSize;
            if (szSaved.Width > 0 && szSaved.Height > 0)
                Size = szSaved;

            InitFields();

            ctlSimilars.ItemCheckChanged += new EventHandler(ctlSimilars_Changed);
            ctlSimilars.OriginalChanged += new EventHandler(ctlSimilars_Changed);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            try
            {
                int nSplitterDistance = Globals.Options.FormMergeSimilars_SplitterDistance;
                if (nSplitterDistance > 0 && nSplitterDistance < splitMain.Width - splitMain.Panel2MinSize)
                    splitMain.SplitterDistance = nSplitterDistance;
                ShowGroup();
            }
            catch (Exception ex)
            {
                Globals.Log.Error(dbgMODULENAME + ".OnLoad", ex);
            }
        }

        /// <summary>
        /// The info text keeps its width and gets the lines it needs.
        /// </summary>
        protected override void OnLayout(LayoutEventArgs levent)
        {
            // Layout can run before InitializeComponent has made the label.
            int nWidth = (lblInfo == null) ? 0 : lblInfo.ClientSize.Width - lblInfo.Padding.Horizontal;
            if (nWidth > 0)
            {
                Size szText = TextRenderer.MeasureText(lblInfo.Text, lblInfo.Font, new Size(nWidth, int.MaxValue), TextFormatFlags.WordBreak | TextFormatFlags.NoPrefix);
                int nHeight = szText.Height + lblInfo.Padding.Vertical + 8;
                if (lblInfo.Height != nHeight)
                    lblInfo.Height = nHeight;
            }
            base.OnLayout(levent);
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            try
            {
                Globals.Options.FormMergeSimilarsSize = (WindowState == FormWindowState.Normal) ? Size : RestoreBounds.Size;
                Globals.Options.FormMergeSimilars_SplitterDistance = splitMain.SplitterDistance;
            }
            catch (Exception ex)
            {
                Globals.Log.Error(dbgMODULENAME + ".OnFormClosed", ex);
            }
            base.OnFormClosed(e);

            try
            {
                WizardGoOn();
            }
            catch (Exception ex)
            {
                Globals.Log.Error(dbgMODULENAME + ".OnFormClosed", ex);
                Wizard.fp.eWizardResult = EWizardResult.errUnknown;
                Wizard._RunWizard_Done();
            }
        }

        /// <summary>
        /// The wizard after this window: the folder-wide search shows its finish page (wizard 1)
        /// or done page (wizard 2) with the counts, the other modes end the wizard. Wizard.ManualMerge
        /// leaves no result, so it is set here.
        /// </summary>
        private void WizardGoOn()
        {
            switch (Wizard.fp.nMode)
            {
                case EWizardMode.SimilarContacts:
                    Wizard.SC.SearchDone();
                    Wizard.SC.KillDone();
                    Wizard.fp.Progress_nMode = EProgressMode.epmDone;
                    // The progress page posts the counts only when nothing was found.
                    if (Wizard.fp.StatsSC_cFound > 0)
                        Wizard.Tools.PostSimilarStats();
                    Rectangle rc = (WindowState == FormWindowState.Normal) ? Bounds : RestoreBounds;
                    if (Wizard.fp.eWizard == EWizard.FormWizard2)
                        Globals.frmDummy.ShowFormWizard2("done", new Stack<string>(), rc, null, false);
                    else
                        Globals.frmDummy.ShowFormWizard("finish", new Stack<string>(), rc, null, false);
                    break;
                case EWizardMode.SimilarContactsSelCustom:
                    Wizard.fp.eWizardResult = m_bMerged ? EWizardResult.OK : EWizardResult.Cancelled;
                    Wizard._RunWizard_Done();
                    break;
                default:
                    if (Wizard.fp.StatsSC_cFound > 0)
                        Wizard.Tools.PostSimilarStats();
                    if (!m_bMerged && Wizard.fp.eWizardResult == EWizardResult.Running)
                        Wizard.fp.eWizardResult = EWizardResult.Cancelled;
                    Wizard._RunWizard_Done();
                    break;
            }
        }

        /// <summary>
        /// Shows the current group; its order is kept (the original first, as the search and
        /// ManualMerge sorted it).
        /// </summary>
        private void ShowGroup()
        {
            m_lst = Wizard.fp.sc.oFoundSimilars;
            foreach (TField field in m_lstFields)
            {
                field.sMerged = null;
                field.cb.Text = "";
            }
            ctlSimilars.SetItems(m_lst);
            UpdateMerged();
        }

        private void ctlSimilars_Changed(object sender, EventArgs e)
        {
            UpdateMerged();
        }

        /// <summary>
        /// Merges the checked contacts into a copy of the original the way the merge will
        /// (MergeDR.MergeSimilarsPreview, in merge order) and shows its values. A value the user
        /// changed stays as typed.
        /// </summary>
        private void UpdateMerged()
        {
            try
            {
                PreviewContactList lstMerge = (m_lst == null) ? new PreviewContactList() : m_lst.GetMergeOrderList();
                PreviewContact oMerged = null;
                if (lstMerge.Count > 0)
                {
                    oMerged = lstMerge[0].Clone();
                    TSimilarContactsMergeOptions options = new TSimilarContactsMergeOptions();
                    for (int i = 1; i < lstMerge.Count; i++)
                        MergeDR.MergeSimilarsPreview(oMerged, lstMerge[i], options);
                }

                foreach (TField field in m_lstFields)
                {
                    string sMerged = (oMerged == null) ? "" : GetValue(oMerged, field.sKey);
                    bool bEdited = field.IsEdited;
                    List<string> lstValues = new List<string>();
                    AddCandidate(lstValues, sMerged);
                    for (int i = 0; i < lstMerge.Count; i++)
                    {
                        foreach (string sKey in field.arCandidateKeys)
                            AddCandidate(lstValues, GetValue(lstMerge[i], sKey));
                    }
                    string sText = bEdited ? field.cb.Text : sMerged;
                    SetItems(field.cb, lstValues);
                    field.cb.Text = sText;
                    field.sMerged = sMerged;
                }
            }
            catch (Exception ex)
            {
                Globals.Log.Error(dbgMODULENAME + ".UpdateMerged", ex);
            }
            btnMerge.Enabled = m_lst != null && m_lst.CountSel >= 2 && m_lst.OriginalIndex >= 0;
        }

        private static void AddCandidate(List<string> lstValues, string s)
        {
            if (string.IsNullOrEmpty(s))
                return;
            foreach (string sValue in lstValues)
            {
                if (string.Compare(sValue, s, true) == 0)
                    return;
            }
            lstValues.Add(s);
        }

        /// <summary>
        /// The rows of the values that can be changed: names with ACComboBox, e-mail addresses
        /// with ACComboBoxEx (compared without case), phone numbers with ACComboBoxPhone (found by
        /// their digits), the web page with ACComboBox0. The labels are the global property names.
        /// </summary>
        private void InitFields()
        {
            tblFields.SuspendLayout();
            AddField("FirstName", new ACComboBox());
            AddField("LastName", new ACComboBox());
            AddField("CompanyName", new ACComboBox());
            AddField("JobTitle", new ACComboBox());
            AddField("Department", new ACComboBox());
            foreach (string sKey in s_arEmailKeys)
            {
                ACComboBoxEx cb = new ACComboBoxEx();
                cb.Init(ACComboBoxEx.EText2KeyMode.ToLower);
                AddField(sKey, cb, s_arEmailKeys).bIgnoreCase = true;
            }
            foreach (string sKey in s_arPhoneKeys)
                AddField(sKey, new ACComboBoxPhone(), s_arPhoneKeys);
            AddField("BusinessHomePage", new ACComboBox0());
            // The last row takes the room left, so that the rows above keep their height.
            tblFields.RowCount++;
            tblFields.RowStyles.Add(new RowStyle(SizeType.Percent, 100.0f));
            tblFields.ResumeLayout(true);
        }

        private TField AddField(string sKey, ComboBox cb, string[] arCandidateKeys = null)
        {
            TField field = new TField();
            field.sKey = sKey;
            field.arCandidateKeys = arCandidateKeys ?? new string[] { sKey };
            field.cb = cb;

            Label lbl = new Label();
            lbl.AutoSize = true;
            lbl.Anchor = AnchorStyles.Left;
            lbl.Text = Globals.Lang["LID_PROPC_" + sKey.ToUpperInvariant()];
            cb.Name = "cb" + sKey;
            cb.DropDownStyle = ComboBoxStyle.DropDown;
            cb.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            cb.Font = Font;

            int iRow = tblFields.RowCount;
            tblFields.RowCount++;
            tblFields.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            tblFields.Controls.Add(lbl, 0, iRow);
            tblFields.Controls.Add(cb, 1, iRow);
            m_lstFields.Add(field);
            return field;
        }

        private static void SetItems(ComboBox cb, List<string> lstValues)
        {
            cb.Items.Clear();
            foreach (string s in lstValues)
            {
                if (cb is ACComboBox)
                    ((ACComboBox)cb).Add(s);
                else if (cb is ACComboBoxEx)
                    ((ACComboBoxEx)cb).Add(s);
                else if (cb is ACComboBox0)
                    ((ACComboBox0)cb).Add(s);
                else
                    cb.Items.Add(s);
            }
        }

        private static string GetValue(PreviewContact c, string sKey)
        {
            switch (sKey)
            {
                case "FirstName": return c.FirstName;
                case "LastName": return c.LastName;
                case "CompanyName": return c.CompanyName;
                case "JobTitle": return c.JobTitle;
                case "Department": return c.Department;
                case "Email1Address": return c.Email1Address;
                case "Email2Address": return c.Email2Address;
                case "Email3Address": return c.Email3Address;
                case "BusinessTelephoneNumber": return c.BusinessTelephoneNumber;
                case "Business2TelephoneNumber": return c.Business2TelephoneNumber;
                case "PrimaryTelephoneNumber": return c.PrimaryTelephoneNumber;
                case "MobileTelephoneNumber": return c.MobileTelephoneNumber;
                case "HomeTelephoneNumber": return c.HomeTelephoneNumber;
                case "BusinessHomePage": return c.BusinessHomePage;
                default: throw new Exception("Invalid field(" + sKey + ")");
            }
        }

        /// <summary>
        /// An e-mail address is written as an SMTP address shown under itself.
        /// </summary>
        private static void SetValue(RDOContactItem oContact, string sKey, string sValue)
        {
            string sType = string.IsNullOrEmpty(sValue) ? "" : "SMTP";
            switch (sKey)
            {
                case "FirstName": oContact.FirstName = sValue; break;
                case "LastName": oContact.LastName = sValue; break;
                case "CompanyName": oContact.CompanyName = sValue; break;
                case "JobTitle": oContact.JobTitle = sValue; break;
                case "Department": oContact.Department = sValue; break;
                case "Email1Address": oContact.Email1AddressType = sType; oContact.Email1Address = sValue; oContact.Email1DisplayName = sValue; break;
                case "Email2Address": oContact.Email2AddressType = sType; oContact.Email2Address = sValue; oContact.Email2DisplayName = sValue; break;
                case "Email3Address": oContact.Email3AddressType = sType; oContact.Email3Address = sValue; oContact.Email3DisplayName = sValue; break;
                case "BusinessTelephoneNumber": oContact.BusinessTelephoneNumber = sValue; break;
                case "Business2TelephoneNumber": oContact.Business2TelephoneNumber = sValue; break;
                case "PrimaryTelephoneNumber": oContact.PrimaryTelephoneNumber = sValue; break;
                case "MobileTelephoneNumber": oContact.MobileTelephoneNumber = sValue; break;
                case "HomeTelephoneNumber": oContact.HomeTelephoneNumber = sValue; break;
                case "BusinessHomePage": oContact.BusinessHomePage = sValue; break;
                default: throw new Exception("Invalid field(" + sKey + ")");
            }
        }

        /// <summary>
        /// Merges the checked contacts into the original (Wizard.SC.Kill: the duplicates go to
        /// Duplicate Issues\Backup\(folder name), in the manual merge to Deleted Items), then
        /// writes the values the user changed into the original, then goes on with the next group.
        /// The free version refuses: the buy dialog is shown and nothing is merged (Kill and
        /// SaveEditedValues check the licence again).
        /// </summary>
        private void btnMerge_Click(object sender, EventArgs e)
        {
            try
            {
                if (m_lst == null || m_lst.CountSel < 2 || m_lst.Original == null)
                    return;
                if (Globals.Lib.GetRest() != 0 && !CForms.ShowBuyFullVersion(EBuyOnlineUtmContent.UIDialog, false, false))
                    return;

                PreviewContact oOriginal = m_lst.Original;
                string sEntryID = oOriginal.EntryID;
                string sStoreID = oOriginal.StoreID;
                Dictionary<string, string> mapEdited = new Dictionary<string, string>();
                foreach (TField field in m_lstFields)
                {
                    if (field.IsEdited)
                        mapEdited[field.sKey] = field.cb.Text ?? "";
                }

                Wizard.fp.Progress_nMode = EProgressMode.epmProcessing;
                Wizard.fp.Progress_ProcessCur = 0;
                using (FormCustomProgress frmProgress = new FormCustomProgress(this))
                {
                    frmProgress.Run += delegate(object s, EventArgs ev) { Wizard.SC.Kill((IWizardProgress)s); };
                    frmProgress.ShowDialog(this);
                }

                // Kill counts each duplicate merged into the original; none means it stopped
                // before the original was changed.
                if (Wizard.fp.Progress_ProcessCur > 0)
                {
                    m_bMerged = true;
                    SaveEditedValues(sEntryID, sStoreID, mapEdited);
                }

                if (Wizard.fp.Progress_bCancelling || Wizard.fp.nMode != EWizardMode.SimilarContacts)
                {
                    Close();
                    return;
                }
                NextGroup();
            }
            catch (Exception ex)
            {
                Globals.Log.Error(dbgMODULENAME + ".btnMerge_Click", ex);
            }
        }

        /// <summary>
        /// Writes the changed values into the merged original and saves it; only in the full
        /// version, like the merge itself.
        /// </summary>
        private void SaveEditedValues(string sEntryID, string sStoreID, Dictionary<string, string> mapEdited)
        {
            if (mapEdited.Count == 0)
                return;
            if (Globals.Lib.GetRest() != 0)
                return;
            if (Wizard.fp.Debug_bLeaveDuplicates)
            {
                Globals.Log.Info(dbgMODULENAME + ".SaveEditedValues", "DebugMode: oOriginal.Save skipped");
                return;
            }

            RDOContactItem oContact = null;
            try
            {
                oContact = (RDOContactItem)Wizard.fp.RdoSession.GetMessageFromID(sEntryID, sStoreID);
                foreach (KeyValuePair<string, string> kv in mapEdited)
                    SetValue(oContact, kv.Key, kv.Value);
                oContact.Save();
                // The search's cached values of the original are old now.
                Wizard.SC.RemoveFromCache(sEntryID);
            }
            catch (Exception ex)
            {
                Globals.Log.Error(dbgMODULENAME + ".SaveEditedValues", ex);
            }
            finally
            {
                Globals.ReleaseCOM(oContact);
            }
        }

        private void btnSkip_Click(object sender, EventArgs e)
        {
            try
            {
                Wizard.fp.sc.bSkippedSimilars = true;
                NextGroup();
            }
            catch (Exception ex)
            {
                Globals.Log.Error(dbgMODULENAME + ".btnSkip_Click", ex);
            }
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Searches the next group (Wizard.SC.SearchNext, which may ask whether the suggested
        /// contacts are searched too) in a FormCustomProgress. The list is emptied first: at the
        /// end of the search SearchNext returns without touching it. No group, a failed or a
        /// cancelled search closes the window.
        /// </summary>
        private void NextGroup()
        {
            bool bFound = false;
            Wizard.fp.sc.oFoundSimilars.Clear();
            Wizard.fp.Progress_nMode = EProgressMode.epmSearching;
            using (FormCustomProgress frmProgress = new FormCustomProgress(this))
            {
                frmProgress.Run += delegate(object s, EventArgs e) { bFound = Wizard.SC.SearchNext((IWizardProgress)s, true); };
                frmProgress.ShowDialog(this);
            }

            if (!bFound || Wizard.fp.Progress_bCancelling || Wizard.fp.sc.oFoundSimilars.Count < 2)
            {
                Close();
                return;
            }
            ShowGroup();
        }
    }
}
