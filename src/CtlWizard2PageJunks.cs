using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace DuplicateRemover
{
    /// <summary>
    /// The "junks" page of FormWizard2 and FormWizard: it lists the junk contacts found
    /// (Wizard.fp.oFoundJunks) that are not processed yet. The user marks the ones to delete or
    /// corrects the fields of the others (first and last name, one e-mail, company, one phone);
    /// Next goes on to the "progress" page, which runs Wizard.JC.Kill on them (the marked ones go
    /// to Deleted Items, the edited ones are saved with a backup copy).
    /// The page is entered with Wizard.fp.nMode = JunkContacts and Progress_nMode = epmProcessing.
    /// </summary>
    partial class CtlWizard2PageJunks : CtlWizardPageBase
    {
        private const string dbgMODULENAME = "CtlWizard2PageJunks";

        // The junks shown, in row order (each row's Tag is its JunkContact too).
        private List<JunkContact> m_lstJunks = new List<JunkContact>();
        // Set while the grid is filled from code, so the change events do not write back.
        private bool m_bFilling;

        public CtlWizard2PageJunks(CtlWizardBase wizard, string key)
            : base(wizard, key)
        {
            InitializeComponent();

            lblSummary.Text = "";
            panNote.Visible = false;
            picBanner.Cursor = WinApi.CursorHand;

            // The column widths the user set last time; the column names are the option keys.
            m_bFilling = true;
            try
            {
                foreach (DataGridViewColumn col in grid.Columns)
                {
                    int nWidth = Globals.Options.FormEditJunks_GetColWidth(col.Name, col.Width);
                    if (nWidth > 0)
                        col.Width = nWidth;
                }
            }
            catch (Exception ex)
            {
                Globals.Log.Error(dbgMODULENAME + ".ctor", ex);
            }
            finally
            {
                m_bFilling = false;
            }
        }

        /// <summary>
        /// The host gives the banner height of its other pages, so the banner looks the same here.
        /// </summary>
        public void FixBannerHeight(int nHeight)
        {
            if (nHeight > 0)
                picBanner.Height = nHeight;
        }

        public override void OnPageLocalized()
        {
            picBanner.Image = FreeVersionBanner_784x80;
            colDelete.HeaderText = lang["Col_Delete"];
            colType.HeaderText = lang["Col_Type"];
            colFirstName.HeaderText = lang["Col_FirstName"];
            colLastName.HeaderText = lang["Col_LastName"];
            colEmail.HeaderText = lang["Col_Email"];
            colCompany.HeaderText = lang["Col_Company"];
            colPhone.HeaderText = lang["Col_Phone"];
            colFields.HeaderText = lang["Col_Fields"];
        }

        public override void OnPageEnter()
        {
            try
            {
                Globals.Log.Assert(Wizard.fp.nMode == EWizardMode.JunkContacts, dbgMODULENAME + ".OnPageEnter", "nMode");
                Globals.Log.Assert(Wizard.fp.Progress_nMode == EProgressMode.epmProcessing, dbgMODULENAME + ".OnPageEnter", "Progress_nMode");

                m_wizard.Text = lang["FormCaption"].Replace("{PN}", Globals.Lang["LID_PRODUCT_NAME"]);

                // The progress page before this one hides Next; the history was reset on the way
                // here, so there is no page to go back to.
                ButtonBase btnNext = m_wizard.GetWizardButton(EWizardButton.wbNext);
                btnNext.Visible = true;
                btnNext.Enabled = true;
                ButtonBase btnBack = m_wizard.GetWizardButton(EWizardButton.wbBack);
                btnBack.Visible = false;
                btnBack.Enabled = false;

                picBanner.Visible = Globals.Lib.GetRest() != 0;

                FillGrid();
                UpdateSummary();

                m_wizard.UpdateLayout();
            }
            catch (Exception ex)
            {
                Globals.Log.Error(dbgMODULENAME + ".OnPageEnter", ex);
            }
        }

        public override void OnPageLeave(bool bWizardClosing)
        {
            try
            {
                grid.EndEdit();
            }
            catch (Exception ex)
            {
                Globals.Log.Error(dbgMODULENAME + ".OnPageLeave", ex);
            }
        }

        public override void OnActivateProduct()
        {
            picBanner.Visible = Globals.Lib.GetRest() != 0;
        }

        public override bool OnWizardButtonClick(EWizardButton eBtn)
        {
            switch (eBtn)
            {
                case EWizardButton.wbNext:
                    OnNextClick();
                    return true;
                default:
                    return false;
            }
        }

        private void OnNextClick()
        {
            try
            {
                grid.EndEdit();

                if (Wizard.fp.oFoundJunks == null)
                {
                    Globals.Log.Assert(false, dbgMODULENAME + ".OnNextClick", "oFoundJunks");
                    return;
                }

                // In the free version Wizard.JC.Kill deletes and saves nothing: the user is told so
                // (the dialog shows only then) and goes on without the deletion warning.
                bool bLicensed = CForms.ShowBuyFullVersion(EBuyOnlineUtmContent.UIDialog, false, false);
                if (bLicensed && Wizard.fp.oFoundJunks.IsAnyMarked4Delete(true) && CForms.ShowDeleteJunkWarning(false) != DialogResult.Yes)
                    return;

                // The progress page runs Wizard.JC.Kill, because Progress_nMode is epmProcessing.
                m_wizard.ShowNextPage("progress", true);
            }
            catch (Exception ex)
            {
                Globals.Log.Error(dbgMODULENAME + ".OnNextClick", ex);
            }
        }

        private void FillGrid()
        {
            m_bFilling = true;
            try
            {
                grid.Rows.Clear();
                m_lstJunks = (Wizard.fp.oFoundJunks == null) ? new List<JunkContact>() : Wizard.fp.oFoundJunks.RestrictUprocessed();
                foreach (JunkContact jc in m_lstJunks)
                {
                    DataGridViewRow row = grid.Rows[grid.Rows.Add()];
                    row.Tag = jc;
                    Row_Update(row);
                }
            }
            catch (Exception ex)
            {
                Globals.Log.Error(dbgMODULENAME + ".FillGrid", ex);
            }
            finally
            {
                m_bFilling = false;
            }
        }

        /// <summary>
        /// Writes the contact's values into its row. Only editable junks (JunkContact.IsEditable)
        /// have editable cells; an edited field is shown in bold.
        /// </summary>
        private void Row_Update(DataGridViewRow row)
        {
            JunkContact jc = (JunkContact)row.Tag;
            bool bEditable = jc.IsEditable();

            row.Cells[colDelete.Index].Value = jc.Marked4Delete;
            row.Cells[colType.Index].Value = lang["Type_" + jc.JunkType.ToString()];
            row.Cells[colFields.Index].Value = jc.Fields();

            Row_UpdateCell(row, colFirstName, jc.FirstName, bEditable, bEditable && jc.IsFirstNameDirty());
            Row_UpdateCell(row, colLastName, jc.LastName, bEditable, bEditable && jc.IsLastNameDirty());
            Row_UpdateCell(row, colEmail, jc.Email, bEditable, bEditable && jc.IsEmailDirty());
            Row_UpdateCell(row, colCompany, jc.Company, bEditable, bEditable && jc.IsCompanyDirty());
            Row_UpdateCell(row, colPhone, jc.Phone, bEditable, bEditable && jc.IsPhoneDirty());
        }

        private void Row_UpdateCell(DataGridViewRow row, DataGridViewColumn col, string sValue, bool bEditable, bool bDirty)
        {
            DataGridViewCell cell = row.Cells[col.Index];
            cell.Value = sValue ?? "";
            cell.ReadOnly = !bEditable;
            cell.Style.BackColor = bEditable ? SystemColors.Window : SystemColors.Control;
            cell.Style.Font = bDirty ? FontBold : null;
        }

        private Font m_fontBold;
        private Font FontBold { get { return m_fontBold = m_fontBold ?? new Font(grid.Font, FontStyle.Bold); } }

        private void UpdateSummary()
        {
            int cMarked = 0, cEdited = 0;
            foreach (JunkContact jc in m_lstJunks)
            {
                if (jc.Marked4Delete)
                    cMarked++;
                else if (jc.IsEditable() && jc.IsDirty())
                    cEdited++;
            }
            lblSummary.Text = lang["Summary"]
                .Replace("%MARKED%", cMarked.ToString())
                .Replace("%TOTAL%", m_lstJunks.Count.ToString())
                .Replace("%EDITED%", cEdited.ToString());
            panNote.Visible = cEdited > 0 && Globals.Options.ShowEditedJunksNote;
        }

        private void grid_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            // A check box is taken over at once, not only when the cell is left.
            if (grid.IsCurrentCellDirty && grid.CurrentCell is DataGridViewCheckBoxCell)
                grid.CommitEdit(DataGridViewDataErrorContexts.Commit);
        }

        private void grid_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            // Mono raises no CurrentCellDirtyStateChanged for a clicked check box: the click is
            // taken over here, so the summary follows it at once.
            if (e.ColumnIndex == colDelete.Index)
                grid.CommitEdit(DataGridViewDataErrorContexts.Commit);
        }

        private void grid_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (m_bFilling || e.RowIndex < 0 || e.ColumnIndex < 0)
                return;
            try
            {
                DataGridViewRow row = grid.Rows[e.RowIndex];
                JunkContact jc = row.Tag as JunkContact;
                if (jc == null)
                    return;

                object oValue = row.Cells[e.ColumnIndex].Value;
                string sValue = (oValue == null) ? "" : oValue.ToString();
                if (e.ColumnIndex == colDelete.Index)
                    jc.Marked4Delete = (oValue is bool) && (bool)oValue;
                else if (!jc.IsEditable())
                    return;
                else if (e.ColumnIndex == colFirstName.Index)
                    jc.FirstName = sValue;
                else if (e.ColumnIndex == colLastName.Index)
                    jc.LastName = sValue;
                else if (e.ColumnIndex == colEmail.Index)
                    jc.Email = sValue;
                else if (e.ColumnIndex == colCompany.Index)
                    jc.Company = sValue;
                else if (e.ColumnIndex == colPhone.Index)
                    jc.Phone = sValue;
                else
                    return;

                // A contact the user corrects is meant to be kept, so it is no longer marked for
                // deletion and Wizard.JC.Kill saves it.
                if (e.ColumnIndex != colDelete.Index && jc.IsDirty())
                    jc.Marked4Delete = false;

                m_bFilling = true;
                try
                {
                    Row_Update(row);
                }
                finally
                {
                    m_bFilling = false;
                }
                UpdateSummary();
            }
            catch (Exception ex)
            {
                Globals.Log.Error(dbgMODULENAME + ".grid_CellValueChanged", ex);
            }
        }

        private void grid_ColumnWidthChanged(object sender, DataGridViewColumnEventArgs e)
        {
            // Only the user's changes are kept, not the scaling of the hidden page.
            if (m_bFilling || !Visible)
                return;
            try
            {
                Globals.Options.FormEditJunks_SetColWidth(e.Column.Name, e.Column.Width);
            }
            catch (Exception ex)
            {
                Globals.Log.Error(dbgMODULENAME + ".grid_ColumnWidthChanged", ex);
            }
        }

        private void grid_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            Globals.Log.Error(dbgMODULENAME + ".grid_DataError", e.Exception);
            e.ThrowException = false;
        }

        private void lnkHideNote_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Globals.Options.ShowEditedJunksNote = false;
            panNote.Visible = false;
        }

        private void picBanner_Click(object sender, EventArgs e)
        {
            Globals.BuyOnline(EBuyOnlineUtmContent.UIBanner);
        }
    }
}
