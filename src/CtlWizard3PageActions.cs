/*
 * Runs the wizard page where the user chooses what to do with found duplicates: soft or hard
 * delete, move to a folder, flag, or assign categories, plus a modified-date range, a merge choice
 * and a show-before option. OnPageEnter must run first: it loads the shared wizard Data into the
 * radio buttons and fills the two combos, and ApplyData later reads those combos by index. The
 * target folder and categories are edited in working copies (m_folder, m_categories) through
 * picker dialogs. They reach Data only in ApplyData. On Next, ApplyData validates and saves, then
 * the Data becomes a profile, the first profile folder is opened, the progress form is shown and
 * the wizard closes. The Next button is restyled on enter and restored on leave.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using Redemption;
using Microsoft.Win32;

namespace DuplicateRemover
{
    class CtlWizard3PageActions : CtlWizardPageBase
    {
        /// <summary>
        /// Used as the prefix of every log entry here and, in InitializeComponent, as the control's
        /// Name.
        /// </summary>
        private const string MODULENAME = "CtlWizard3PageActions";
        #region Fields
        /// <summary>
        /// Snapshot of the Next button's properties, taken in OnPageEnter before the button is
        /// bolded and resized. OnPageLeave restores it and sets this back to null, so null means
        /// there is nothing to restore.
        /// </summary>
        CtlWizardBase.TWizardButtonProps m_propsNext;
        /// <summary>
        /// Right margin of lnkMoveAll scaled for the screen DPI. UpdateLinks subtracts it from the
        /// page width to get one common right edge for all four links.
        /// </summary>
        int m_valueMargin;
        #endregion

        #region Properties
        /// <summary>
        /// The cast throws if the owning wizard is not a FormWizard3.
        /// </summary>
        private FormWizard3 Wizard { get { return (FormWizard3)m_wizard; } }
        /// <summary>
        /// Shared wizard state. This page reads it in OnPageEnter and writes it only in ApplyData.
        /// </summary>
        private FormWizard3Classes.CData Data { get { return this.Wizard.Data; } }
        #endregion

        /// <summary>
        /// Created on the first OnPageEnter only and then kept. The picture boxes can show images
        /// taken from this list, so it must outlive the method that fills it.
        /// </summary>
        private ImageList m_il;
        /// <summary>
        /// Working copy of the move target. The folder picker changes it, and ApplyData copies it
        /// into Data.ActionSettings.Folder.
        /// </summary>
        private CProfileFolder m_folder = new CProfileFolder();
        /// <summary>
        /// Working copy of the chosen categories. lnkCategory_Click replaces the whole reference
        /// with the dialog's result.
        /// </summary>
        private CCategories m_categories = new CCategories();

        #region Methods
        /// <summary>
        /// The page is registered with the wizard under the name of the Actions page key.
        /// </summary>
        public CtlWizard3PageActions(FormWizard3 wizard) : base(wizard, FormWizard3.EPageKey.Actions.ToString())
        {
            InitializeComponent();

            // Read after InitializeComponent, because lnkMoveAll exists only from then on.
            this.m_valueMargin = WinApi.ScaleX(this.lnkMoveAll.Margin.Right);
        }

        /// <summary>
        /// Localized texts change the widths of the auto-sized radio buttons, so the links beside
        /// them are laid out again.
        /// </summary>
        public override void OnPageLocalized()
        {
            this.UpdateLinks();
        }

        /// <summary>
        /// Places each of the four link labels right after its radio button and stretches it toward
        /// the common right edge. Example: optMoveAll sits at left 75 with width 147, so its Right
        /// is 222 and lnkMoveAll.Left becomes 222. The flag options have no links, so they are not
        /// in the loop.
        /// </summary>
        private void UpdateLinks()
        {
            try
            {
            int wMax = this.Width - this.m_valueMargin;

            // Exactly four option/link pairs; the default branch cannot be reached while the loop
            // stops at 4.
            for (int idx = 0; idx < 4; ++idx)
            {
                LinkLabel lnk;
                RadioButton opt;

                switch (idx)
                {
                    case 0: lnk = lnkMoveAll; opt = optMoveAll; break;
                    case 1: lnk = lnkMoveDups; opt = optMoveDups; break;
                    case 2: lnk = lnkCategoryAll; opt = optCategoryAll; break;
                    case 3: lnk = lnkCategoryDups; opt = optCategoryDups; break;
                    default: throw new Exception();
                }

                // sync font
                if (lnk.Font != opt.Font)
                    lnk.Font = opt.Font;

                // set right
                int left = opt.Right;
                int width = wMax - lnk.Left;
                // Properties are assigned only when they differ, which avoids extra layout passes,
                // because this runs on every CheckedChanged.
                if (lnk.Left != left)
                    lnk.Left = left;
                if (lnk.Width != width)
                    lnk.Width = width;
            }
            }
            catch (Exception e)
            {
                // Layout errors are logged and swallowed so the page stays usable.
                Globals.Log.Error(MODULENAME + ".OnPageLocalized", e);
            }
        }

        /// <summary>
        /// Loads Data into the controls each time the page is shown. Any exception is logged and
        /// the remaining steps are skipped.
        /// </summary>
        public override void OnPageEnter()
        {
            try
            {
                // window title
                this.Wizard.SetFormText(this.Data.SearchSeparatly ? 4 : 5, this.lang["PageCaption"]);

                //
                // wizard buttons
                //
                this.m_propsNext = m_wizard.GetWizardButtonProps(EWizardButton.wbNext);
                {
                    // The Next button is bolded, auto-sized and padded with two spaces on each
                    // side. Its old properties were captured just above so OnPageLeave can undo
                    // this.
                    ButtonBase btn = m_wizard.GetWizardButton(EWizardButton.wbNext);
                    btn.Font = new Font(btn.Font, FontStyle.Bold);
                    btn.AutoSize = true;
                    btn.Text = "  " + this.lang["btnNext"] + "  ";
                }

                // If the item type has changed since the action settings were last made, the
                // settings no longer fit and are reset to defaults: soft delete, no day limit,
                // merge on, show before on. On the first visit Action_ItemType has no value, so
                // only the current type is recorded and the existing settings are kept.
                if (this.Data.Action_ItemType != this.Data.ItemType)
                {
                    if (this.Data.Action_ItemType.HasValue)
                    {
                        this.Data.Action = EProfileAction.DeleteSoft;
                        this.Data.ActionSettings.Clear();
                        this.Data.DayRange = null;
                        this.Data.MergeItems = true;
                        this.Data.ShowBeforeProcessing = true;
                    }
                    this.Data.Action_ItemType = this.Data.ItemType;
                }

                // icons
                if (this.m_il == null)
                {
                    // A failure while loading icons is logged on its own, so the rest of the page
                    // still loads with empty picture boxes.
                    try
                    {
                        this.m_il = new ImageList();
                        this.m_il.ImageSize = this.picDeleteSoft.Size;
                        this.m_il.ColorDepth = ColorDepth.Depth32Bit;
                        {
                            // The Icon constructor picks the image in the icon nearest the
                            // requested size. If that image matches exactly, its bitmap is used
                            // directly; otherwise the ImageList's copy is used, which the list has
                            // scaled to ImageSize.
                            Icon i = new Icon(Properties.Resources.icoDeletedActive2010,
                                this.m_il.ImageSize);
                            this.m_il.Images.Add(i);
                            Image img = i.Size == this.m_il.ImageSize ? i.ToBitmap() :
                                this.m_il.Images[this.m_il.Images.Count - 1];
                            this.picDeleteSoft.Image = img;
                        }
                        {
                            // One image serves both move options; the flag and category blocks
                            // below do the same.
                            Icon i = new Icon(Properties.Resources.icoMoveItem,
                                this.m_il.ImageSize);
                            this.m_il.Images.Add(i);
                            Image img = i.Size == this.m_il.ImageSize ? i.ToBitmap() :
                                this.m_il.Images[this.m_il.Images.Count - 1];
                            this.picMoveAll.Image = img;
                            this.picMoveDups.Image = img;
                        }
                        {
                            Icon i = new Icon(Properties.Resources.icoFlagFollowUp,
                                this.m_il.ImageSize);
                            this.m_il.Images.Add(i);
                            Image img = i.Size == this.m_il.ImageSize ? i.ToBitmap() :
                                this.m_il.Images[this.m_il.Images.Count - 1];
                            this.picMarkAll.Image = img;
                            this.picMarkDups.Image = img;
                        }
                        {
                            Icon i = new Icon(Properties.Resources.icoCategorize,
                                this.m_il.ImageSize);
                            this.m_il.Images.Add(i);
                            Image img = i.Size == this.m_il.ImageSize ? i.ToBitmap() :
                                this.m_il.Images[this.m_il.Images.Count - 1];
                            this.picCategoryAll.Image = img;
                            this.picCategoryDups.Image = img;
                        }
                        {
                            Icon i = new Icon(Properties.Resources.icoDeleteHard,
                                this.m_il.ImageSize);
                            this.m_il.Images.Add(i);
                            Image img = i.Size == this.m_il.ImageSize ? i.ToBitmap() :
                                this.m_il.Images[this.m_il.Images.Count - 1];
                            this.picDeleteHard.Image = img;
                        }
                    }
                    catch (Exception e)
                    {
                        Globals.Log.Error(MODULENAME + ".OnPageEnter", e);
                    }
                }

                // data
                switch (this.Data.Action)
                {
                    // Maps the stored action back to a radio button. For move, flag and category,
                    // the matching Original flag chooses between the "all items" and the
                    // "duplicates only" variant. Checking a button raises opt_CheckedChanged,
                    // which updates the fonts and links.
                    case EProfileAction.DeleteSoft:
                        this.optDeleteSoft.Checked = true;
                        break;
                    case EProfileAction.DeleteHard:
                        this.optDeleteHard.Checked = true;
                        break;
                    case EProfileAction.MoveToFolder:
                        if (this.Data.ActionSettings.MoveOriginal)
                            this.optMoveAll.Checked = true;
                        else
                            this.optMoveDups.Checked = true;
                        break;
                    case EProfileAction.MarkWithFlag:
                        if (this.Data.ActionSettings.FlagOriginal)
                            this.optMarkAll.Checked = true;
                        else
                            this.optMarkDups.Checked = true;
                        break;
                    case EProfileAction.MarkWithCategory:
                        if (this.Data.ActionSettings.CategoryOriginal)
                            this.optCategoryAll.Checked = true;
                        else
                            this.optCategoryDups.Checked = true;
                        break;
                    // An unknown action is reported and the page falls back to soft delete.
                    default:
                        Globals.Log.Assert(false, MODULENAME + ".OnPageEnter", this.Data.Action.ToString());
                        this.optDeleteSoft.Checked = true;
                        break;
                }

                // Copies are made here so that picker edits do not touch Data until ApplyData
                // runs.
                this.m_folder.CopyFrom(this.Data.ActionSettings.Folder);
                // An empty folder shows the localized placeholder text instead of a path.
                this.lnkMoveAll.Text = !this.m_folder.IsEmpty ? this.m_folder.Path : this.lang["Folder"];
                this.lnkMoveDups.Text = !this.m_folder.IsEmpty ? this.m_folder.Path : this.lang["Folder"];

                this.m_categories.CopyFrom(this.Data.ActionSettings.Categories);
                this.lnkCategoryAll.Text = this.m_categories.Count > 0 ?
                    m_categories.ToString() : this.lang["Category"];
                this.lnkCategoryDups.Text = this.lnkCategoryAll.Text;

                // range cbo
                if (this.cboRange.Items.Count == 0)
                {
                    // The combo is filled only once. Each item carries a day count, and null
                    // stands for no date limit.
                    this.cboRange.Items.Add(new CboRangeItem(this.lang["LID_CBO_RANGE_24HOURS"], 1));
                    this.cboRange.Items.Add(new CboRangeItem(this.lang["LID_CBO_RANGE_7DAYS"], 7));
                    this.cboRange.Items.Add(new CboRangeItem(this.lang["LID_CBO_RANGE_30DAYS"], 30));
                    this.cboRange.Items.Add(new CboRangeItem(this.lang["LID_CBO_RANGE_90DAYS"], 90));
                    this.cboRange.Items.Add(new CboRangeItem(this.lang["LID_CBO_RANGE_ANY"], null));
                }
                // Defaults to the last item, the no-limit one, when nothing matches. Example:
                // DayRange 7 selects index 1, while DayRange 14 matches no item and selects index
                // 4.
                int selIdx = this.cboRange.Items.Count - 1;
                for (int i = 0; i < this.cboRange.Items.Count; ++i)
                {
                    CboRangeItem ri = (CboRangeItem)this.cboRange.Items[i];
                    // Two nulls count as a match; otherwise both values must be present and equal.
                    if ((this.Data.DayRange == null && ri.Range == null) ||
                        (this.Data.DayRange != null && ri.Range != null &&
                        ((uint)this.Data.DayRange) == ((uint)ri.Range)))
                    {
                        selIdx = i;
                        break;
                    }
                }
                this.cboRange.SelectedIndex = selIdx;

                // The checkbox is refreshed after the radio button is set, because its Enabled
                // state depends on the chosen option. Setting Checked in code does not raise
                // Click, so opt_Click does not do this here.
                this.chkMoveToOriginalFolder.Checked = this.Data.ActionSettings.FlagMoveToOriginalFolder;
                this.chkMoveToOriginalFolder_Refresh();

                // merge items
                if (this.cboMerge.Items.Count == 0)
                {
                    this.cboMerge.Items.Add(new CboMergeItem(this.lang["cboMergeTrue"], true));
                    this.cboMerge.Items.Add(new CboMergeItem(this.lang["cboMergeFalse"], false));
                }
                // Index 0 is the "true" item. Both bool values are in the list, so the loop always
                // finds a match.
                int idxSel = 0;
                for (int i = 0; i < this.cboMerge.Items.Count; ++i )
                {
                    CboMergeItem mi = (CboMergeItem)this.cboMerge.Items[i];

                    if (mi.Value == this.Data.MergeItems)
                    {
                        idxSel = i;
                        break;
                    }
                }
                this.cboMerge.SelectedIndex = idxSel;

                // chkShowBefore
                this.chkShowBefore.Checked = this.Data.ShowBeforeProcessing;
            }
            catch (Exception e)
            {
                Globals.Log.Error(MODULENAME + ".OnPageEnter", e);
            }
        }

        // --- --- --- --- ---
        private class CboRangeItem
        {
            /// <summary>
            /// Combo entry for the date range. Range is the number of days, and null means any
            /// date. ToString supplies the displayed text.
            /// </summary>
            public uint? Range { get; private set; }
            public string Text { get; private set; }
            public override string ToString()
            {
                return this.Text;
            }
            public CboRangeItem(string text, uint? range)
            {
                this.Range = range;
                this.Text = text;
            }
        }
        private class CboMergeItem
        {
            /// <summary>
            /// Combo entry for the merge choice; ToString supplies the displayed text.
            /// </summary>
            public bool Value { get; private set; }
            public string Text { get; private set; }
            public override string ToString()
            {
                return this.Text;
            }
            public CboMergeItem(string text, bool value)
            {
                this.Value = value;
                this.Text = text;
            }
        }

        /// <summary>
        /// Returns true, if OK
        /// </summary>
        /// <param name="bOnNext">When clicking the Next button, show message boxes</param>
        private bool ApplyData(bool bOnNext)
        {
            // All checks run before anything is written, so a failed check leaves Data as it was.
            // Any exception is logged and gives false.
            try
            {
            // -- validation --
            if (!this.optDeleteSoft.Checked && !this.optDeleteHard.Checked &&
                !this.optMoveAll.Checked && !this.optMoveDups.Checked &&
                !this.optMarkAll.Checked && !this.optMarkDups.Checked &&
                !this.optCategoryAll.Checked && !this.optCategoryDups.Checked)
            {
                // Should not happen with radio buttons, since OnPageEnter always checks one; it is
                // asserted and treated as invalid.
                Globals.Log.Assert(false, MODULENAME + ".ApplyData", "opt*.Checked");
                return false;
            }
            // folder path
            if (this.optMoveAll.Checked || this.optMoveDups.Checked)
            {
                // A move needs a target folder. Only the Next path shows a message; the Back path
                // fails silently.
                if (this.m_folder.IsEmpty)
                {
                    if (bOnNext)
                        MessageBox.Show(this.lang["LID_VALIDATE_MESSAGE3"],
                            Globals.Lang["LID_TITLE"], MessageBoxButtons.OK,
                            MessageBoxIcon.Warning);
                    return false;
                }
            }
            // category
            if (this.optCategoryAll.Checked || this.optCategoryDups.Checked)
            {
                // Category options need at least one category.
                if (this.m_categories.Count == 0)
                {
                    if (bOnNext)
                        MessageBox.Show(this.lang["LID_VALIDATE_MESSAGE7"],
                            Globals.Lang["LID_TITLE"], MessageBoxButtons.OK,
                            MessageBoxIcon.Warning);
                    return false;
                }
            }

            // -- cboRange --
            if (this.cboRange.SelectedIndex < 0)
            {
                // A negative index means the combo was never filled or selected, for example if
                // OnPageEnter failed early.
                Globals.Log.Assert(false, MODULENAME + ".ApplyData", "opt*.Checked");
                return false;
            }

            // -- main chk options --
            if (this.optDeleteSoft.Checked)
                this.Data.Action = EProfileAction.DeleteSoft;
            else if (this.optDeleteHard.Checked)
                this.Data.Action = EProfileAction.DeleteHard;
            else if (this.optMoveAll.Checked || this.optMoveDups.Checked)
            {
                // The All variant stores true in MoveOriginal and the Dups variant stores false;
                // the flag and category branches follow the same pattern.
                this.Data.Action = EProfileAction.MoveToFolder;
                this.Data.ActionSettings.MoveOriginal = this.optMoveAll.Checked;
            }
            else if (this.optMarkAll.Checked || this.optMarkDups.Checked)
            {
                this.Data.Action = EProfileAction.MarkWithFlag;
                this.Data.ActionSettings.FlagOriginal = this.optMarkAll.Checked;
            }
            else if (this.optCategoryAll.Checked || this.optCategoryDups.Checked)
            {
                this.Data.Action = EProfileAction.MarkWithCategory;
                this.Data.ActionSettings.CategoryOriginal = this.optCategoryAll.Checked;
            }
            else
            {
                Globals.Log.Assert(false, MODULENAME + ".ApplyData", "214");
                return false;
            }
            // Folder and categories are saved whatever the action is, so they are still there when
            // the user comes back to this page.
            this.Data.ActionSettings.Folder.CopyFrom(this.m_folder);
            this.Data.ActionSettings.Categories.CopyFrom(this.m_categories);
            this.Data.DayRange = ((CboRangeItem)cboRange.Items[cboRange.SelectedIndex]).Range;
            this.Data.ActionSettings.FlagMoveToOriginalFolder = this.chkMoveToOriginalFolder.Checked;

            // merge searched items
            this.Data.MergeItems = ((CboMergeItem)this.cboMerge.Items[this.cboMerge.SelectedIndex]).Value;

            // chkShowBefore
            this.Data.ShowBeforeProcessing = this.chkShowBefore.Checked;

            return true;
            }
            catch (Exception e)
            {
                Globals.Log.Error(MODULENAME + ".ApplyData", e);
                return false;
            }
        }

        /// <summary>
        /// The Next button is restored only when the wizard stays open, and the layout is rerun
        /// because AutoSize changed the button's size.
        /// </summary>
        public override void OnPageLeave(bool bWizardClosing)
        {
            if (!bWizardClosing)
            {
                if (this.m_propsNext != null)
                {
                    this.m_wizard.SetWizardButtonProps(EWizardButton.wbNext, this.m_propsNext);
                    this.m_propsNext = null;
                }
                this.m_wizard.UpdateLayout();
            }
        }

        /// <summary>
        /// Next validates and saves, builds the profile and initializes the job. A false result at
        /// any of these steps returns false before the wizard is closed.
        /// </summary>
        public override bool OnWizardButtonClick(EWizardButton eBtn)
        {
            bool ret = false;
            CProfile profile = null;

            try
            {
                switch (eBtn)
                {
                    case EWizardButton.wbNext:
                        // validate & save
                        if (!this.ApplyData(true))
                            return false;

                        // getting profile
                        profile = this.Data.ToProfile();
                        if (profile == null)
                            return false;

                        // set parameters
                        if (!DuplicateRemover.Wizard.DR.Init(profile))
                            return false;

                        // close the wizard and start the job
                        try
                        {
                            // The previous folder's COM reference is released and the field
                            // cleared first, so a failing GetFolderFromID leaves null rather than
                            // a released object. The job folder is the first folder of the
                            // profile.
                            Globals.ReleaseCOM(DuplicateRemover.Wizard.fp.oFolder);
                            DuplicateRemover.Wizard.fp.oFolder = null;
                            DuplicateRemover.Wizard.fp.oFolder =
                                DuplicateRemover.Wizard.fp.RdoSession.GetFolderFromID(
                                    profile.Folders.First.EntryID,
                                    profile.Folders.First.StoreID);

                            // The progress form is placed over the wizard's current bounds.
                            DuplicateRemover.Wizard.fp.Progress_nMode = EProgressMode.epmNone;
                            Globals.frmDummy.ShowFormProgress(
                                new Rectangle(this.Wizard.Location, this.Wizard.Size));

                            this.Wizard.CloseWizard(false);
                        }
                        catch(Exception e1)
                        {
                            // A failure while closing or showing progress is only logged; ret is
                            // still set to true below.
                            Globals.Log.Error(MODULENAME + ".OnWizardButtonClick", e1,
                                eBtn.ToString() + ".CloseWizard+ShowProgress");
                        }
                        ret = true;
                        break;

                    // Back saves what it can without message boxes and ignores the result, so
                    // invalid choices are simply not stored.
                    case EWizardButton.wbBack:
                        this.ApplyData(false);
                        break;
                }
            }
            catch (Exception e)
            {
                Globals.Log.Error(MODULENAME + ".OnWizardButtonClick", e, eBtn.ToString());
                ret = false;
            }
            return ret;
        }

        /// <summary>
        /// Closing needs no work here; unsaved edits in the working copies are dropped.
        /// </summary>
        public override void OnWizardClosing(object sender, FormClosingEventArgs e)
        {
            // nop
        }

        public override void OnActivateProduct()
        {
            UpdateTrialControls();
        }

        private void UpdateTrialControls()
        {
            // The Activate button stays visible only while GetRest returns a value other than 0.
            bool bTrialOver = Globals.Lib.GetRest() == 0;

            // buttons
            m_wizard.GetWizardButton(EWizardButton.wbActivate).Visible = !bTrialOver;

            m_wizard.UpdateLayout();
        }
        #endregion

        /// <summary>
        /// Enabled only when folders are searched together, at least two are selected, and a flag
        /// or category option is chosen. Example: three folders, not searched separately, with
        /// optMarkDups selected, gives enabled; with optDeleteSoft it is disabled. Disabling does
        /// not clear the Checked value that ApplyData saves.
        /// </summary>
        private void chkMoveToOriginalFolder_Refresh()
        {
            this.chkMoveToOriginalFolder.Enabled = !this.Data.SearchSeparatly &&
                (this.Data.SelectedFoldersCount >= 2) &&
                (this.optMarkAll.Checked || this.optMarkDups.Checked || this.optCategoryAll.Checked || this.optCategoryDups.Checked);
        }

        /// <summary>
        /// Fires for both the button being unchecked and the one being checked, so the bold font
        /// moves to the new choice. The bold font is borrowed from the hidden lblFontBold_ label.
        /// </summary>
        private void opt_CheckedChanged(object sender, EventArgs ea)
        {
            try
            {
            RadioButton opt = sender as RadioButton;
            if (opt == null)
            {
                Globals.Log.Assert(false, MODULENAME + ".opt_CheckedChanged", "478");
                return;
            }

            // font
            opt.Font = opt.Checked ? this.lblFontBold_.Font : this.Font;

            // update
            this.UpdateLinks();
            }
            catch (Exception e)
            {
                Globals.Log.Error(MODULENAME + ".opt_CheckedChanged", e);
            }
        }

        /// <summary>
        /// Click fires only on user clicks, so only user changes refresh the checkbox this way.
        /// </summary>
        private void opt_Click(object sender, EventArgs e)
        {
            this.chkMoveToOriginalFolder_Refresh();
        }

        /// <summary>
        /// Opens a folder picker limited to the current item type, then stores the chosen folder
        /// for both move links.
        /// </summary>
        private void lnkFolder_Click(object sender, LinkLabelLinkClickedEventArgs ea)
        {
            Redemption.RDOFolder oFolderInit = null;
            Redemption.RDOFolder oFolder = null;

            try
            {
                // --- ---
                PickFolder4Team.EPickFolderFlags eFlags =
                    PickFolder4Team.EPickFolderFlags.pffRestrictMails |
                    PickFolder4Team.EPickFolderFlags.pffRestrictAppointments |
                    PickFolder4Team.EPickFolderFlags.pffRestrictContacts |
                    PickFolder4Team.EPickFolderFlags.pffRestrictTasks |
                    PickFolder4Team.EPickFolderFlags.pffRestrictJournals |
                    PickFolder4Team.EPickFolderFlags.pffRestrictNotes |
                    PickFolder4Team.EPickFolderFlags.pffRestrictPosts |
                    PickFolder4Team.EPickFolderFlags.pffRestrictDistLists |
                    PickFolder4Team.EPickFolderFlags.pffShowNewButton |
                    PickFolder4Team.EPickFolderFlags.pffDontAllowDeletedItems |
                    PickFolder4Team.EPickFolderFlags.pffDontAllowRootFolders;

                // The flags above restrict every type, and this switch allows only the types that
                // match the searched items; mail and post are allowed together. Any other type
                // throws, is logged, and no picker opens.
                switch ((Redemption.rdoItemType)this.Data.ItemType)
                {
                    case rdoItemType.olAppointmentItem:
                        eFlags |= PickFolder4Team.EPickFolderFlags.pffAllowAppointments;
                        break;
                    case rdoItemType.olContactItem:
                        eFlags |= PickFolder4Team.EPickFolderFlags.pffAllowContacts;
                        break;
                    case rdoItemType.olTaskItem:
                        eFlags |= PickFolder4Team.EPickFolderFlags.pffAllowTasks;
                        break;
                    case rdoItemType.olJournalItem:
                        eFlags |= PickFolder4Team.EPickFolderFlags.pffAllowJournals;
                        break;
                    case rdoItemType.olMailItem:
                    case rdoItemType.olPostItem:
                        eFlags |= PickFolder4Team.EPickFolderFlags.pffAllowMails;
                        eFlags |= PickFolder4Team.EPickFolderFlags.pffAllowPosts;
                        break;
                    case rdoItemType.olNoteItem:
                        eFlags |= PickFolder4Team.EPickFolderFlags.pffAllowNotes;
                        break;
                    default:
                        throw new Exception("Invalid item type");
                }

                // --- ---
                if (!this.m_folder.IsEmptyID)
                {
                    // An existing folder opens as the picker's initial selection; with no IDs the
                    // picker starts without one.
                    oFolderInit = this.Wizard.rdoSession.GetFolderFromID(
                        this.m_folder.EntryID, this.m_folder.StoreID);
                }
                oFolder = Globals.PickFolder(this.Wizard.rdoSession, oFolderInit, this.Handle, eFlags);
                // A null result leaves the folder and links unchanged.
                if (oFolder != null)
                {
                    this.m_folder.Set(oFolder);
                    this.lnkMoveAll.Text = this.m_folder.Path;
                    this.lnkMoveDups.Text = this.m_folder.Path;

                    // Picking through a link also selects that link's move option.
                    if (sender == this.lnkMoveAll)
                        optMoveAll.Checked = true;
                    else if (sender == this.lnkMoveDups)
                        optMoveDups.Checked = true;
                    else
                        Globals.Log.Assert(false, MODULENAME + ".lnkFolder_Click", "sender");
                }
            }
            catch (Exception e)
            {
                Globals.Log.Error(MODULENAME + ".lnkFolder_Click", e);
            }
            finally
            {
                // Both COM references are released even after an error.
                Globals.ReleaseCOM(oFolderInit);
                Globals.ReleaseCOM(oFolder);
            }
        }

        /// <summary>
        /// Shows the category dialog seeded with the working categories. On OK the dialog's set
        /// replaces them, both links show it, and the clicked link's option is selected.
        /// </summary>
        private void lnkCategory_Click(object sender, LinkLabelLinkClickedEventArgs ea)
        {
            try
            {
                FormCategories f = new FormCategories(this.Wizard.rdoSession,
                    this.m_categories);
                if (f.ShowDialog(this) == DialogResult.OK)
                {
                    this.m_categories = f.Categories;
                    this.lnkCategoryAll.Text = this.m_categories.ToString();
                    this.lnkCategoryDups.Text = this.lnkCategoryAll.Text;

                    if (sender == this.lnkCategoryAll)
                        optCategoryAll.Checked = true;
                    else if (sender == this.lnkCategoryDups)
                        optCategoryDups.Checked = true;
                    else
                        Globals.Log.Assert(false, MODULENAME + ".lnkCategory_Click", "sender");
                }
            }
            catch (Exception e)
            {
                Globals.Log.Error(MODULENAME + ".lnkCategory_Click", e);
            }
        }

        #region Designer
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Disposes the designer's component container before the base control.
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CtlWizard3PageActions));
            this.lblMerge = new System.Windows.Forms.Label();
            this.cboMerge = new System.Windows.Forms.ComboBox();
            this.lblFontBold_ = new System.Windows.Forms.Label();
            this.picCategoryDups = new System.Windows.Forms.PictureBox();
            this.picDeleteHard = new System.Windows.Forms.PictureBox();
            this.picCategoryAll = new System.Windows.Forms.PictureBox();
            this.picMarkDups = new System.Windows.Forms.PictureBox();
            this.picMarkAll = new System.Windows.Forms.PictureBox();
            this.picMoveDups = new System.Windows.Forms.PictureBox();
            this.picMoveAll = new System.Windows.Forms.PictureBox();
            this.picDeleteSoft = new System.Windows.Forms.PictureBox();
            this.lang = new DuplicateRemover.CLangControl();
            this.optDeleteHard = new System.Windows.Forms.RadioButton();
            this.chkShowBefore = new System.Windows.Forms.CheckBox();
            this.chkMoveToOriginalFolder = new System.Windows.Forms.CheckBox();
            this.cboRange = new System.Windows.Forms.ComboBox();
            this.lnkCategoryDups = new System.Windows.Forms.LinkLabel();
            this.lnkCategoryAll = new System.Windows.Forms.LinkLabel();
            this.lblRange = new System.Windows.Forms.Label();
            this.optCategoryDups = new System.Windows.Forms.RadioButton();
            this.lnkMoveDups = new System.Windows.Forms.LinkLabel();
            this.lnkMoveAll = new System.Windows.Forms.LinkLabel();
            this.optDeleteSoft = new System.Windows.Forms.RadioButton();
            this.optMoveDups = new System.Windows.Forms.RadioButton();
            this.optCategoryAll = new System.Windows.Forms.RadioButton();
            this.optMarkDups = new System.Windows.Forms.RadioButton();
            this.optMarkAll = new System.Windows.Forms.RadioButton();
            this.optMoveAll = new System.Windows.Forms.RadioButton();
            this.lblTop = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.picCategoryDups)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picDeleteHard)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picCategoryAll)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picMarkDups)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picMarkAll)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picMoveDups)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picMoveAll)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picDeleteSoft)).BeginInit();
            this.SuspendLayout();
            // 
            // lblMerge
            // 
            this.lblMerge.AutoSize = true;
            this.lblMerge.Location = new System.Drawing.Point(202, 401);
            this.lblMerge.Name = "lblMerge";
            this.lblMerge.Size = new System.Drawing.Size(254, 21);
            this.lblMerge.TabIndex = 97;
            this.lblMerge.Text = "from duplicates to the original item";
            // 
            // cboMerge
            // 
            this.cboMerge.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboMerge.FormattingEnabled = true;
            this.cboMerge.Location = new System.Drawing.Point(48, 397);
            this.cboMerge.Margin = new System.Windows.Forms.Padding(3, 10, 3, 10);
            this.cboMerge.Name = "cboMerge";
            this.cboMerge.Size = new System.Drawing.Size(148, 29);
            this.cboMerge.TabIndex = 96;
            // 
            // lblFontBold_
            // 
            this.lblFontBold_.AutoSize = true;
            this.lblFontBold_.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblFontBold_.Location = new System.Drawing.Point(445, 203);
            this.lblFontBold_.Name = "lblFontBold_";
            this.lblFontBold_.Size = new System.Drawing.Size(45, 21);
            this.lblFontBold_.TabIndex = 93;
            this.lblFontBold_.Text = "Bold";
            this.lblFontBold_.Visible = false;
            // 
            // picCategoryDups
            // 
            this.picCategoryDups.Location = new System.Drawing.Point(48, 264);
            this.picCategoryDups.Margin = new System.Windows.Forms.Padding(3, 3, 0, 3);
            this.picCategoryDups.Name = "picCategoryDups";
            this.picCategoryDups.Size = new System.Drawing.Size(24, 24);
            this.picCategoryDups.TabIndex = 92;
            this.picCategoryDups.TabStop = false;
            // 
            // picDeleteHard
            // 
            this.picDeleteHard.Location = new System.Drawing.Point(48, 296);
            this.picDeleteHard.Margin = new System.Windows.Forms.Padding(3, 3, 0, 3);
            this.picDeleteHard.Name = "picDeleteHard";
            this.picDeleteHard.Size = new System.Drawing.Size(24, 24);
            this.picDeleteHard.TabIndex = 91;
            this.picDeleteHard.TabStop = false;
            // 
            // picCategoryAll
            // 
            this.picCategoryAll.Location = new System.Drawing.Point(48, 232);
            this.picCategoryAll.Margin = new System.Windows.Forms.Padding(3, 3, 0, 3);
            this.picCategoryAll.Name = "picCategoryAll";
            this.picCategoryAll.Size = new System.Drawing.Size(24, 24);
            this.picCategoryAll.TabIndex = 90;
            this.picCategoryAll.TabStop = false;
            // 
            // picMarkDups
            // 
            this.picMarkDups.Location = new System.Drawing.Point(48, 200);
            this.picMarkDups.Margin = new System.Windows.Forms.Padding(3, 3, 0, 3);
            this.picMarkDups.Name = "picMarkDups";
            this.picMarkDups.Size = new System.Drawing.Size(24, 24);
            this.picMarkDups.TabIndex = 89;
            this.picMarkDups.TabStop = false;
            // 
            // picMarkAll
            // 
            this.picMarkAll.Location = new System.Drawing.Point(48, 167);
            this.picMarkAll.Margin = new System.Windows.Forms.Padding(3, 3, 0, 3);
            this.picMarkAll.Name = "picMarkAll";
            this.picMarkAll.Size = new System.Drawing.Size(24, 24);
            this.picMarkAll.TabIndex = 88;
            this.picMarkAll.TabStop = false;
            // 
            // picMoveDups
            // 
            this.picMoveDups.Location = new System.Drawing.Point(48, 137);
            this.picMoveDups.Margin = new System.Windows.Forms.Padding(3, 3, 0, 3);
            this.picMoveDups.Name = "picMoveDups";
            this.picMoveDups.Size = new System.Drawing.Size(24, 24);
            this.picMoveDups.TabIndex = 87;
            this.picMoveDups.TabStop = false;
            // 
            // picMoveAll
            // 
            this.picMoveAll.Location = new System.Drawing.Point(48, 108);
            this.picMoveAll.Margin = new System.Windows.Forms.Padding(3, 3, 0, 3);
            this.picMoveAll.Name = "picMoveAll";
            this.picMoveAll.Size = new System.Drawing.Size(24, 24);
            this.picMoveAll.TabIndex = 86;
            this.picMoveAll.TabStop = false;
            // 
            // picDeleteSoft
            // 
            this.picDeleteSoft.Location = new System.Drawing.Point(48, 78);
            this.picDeleteSoft.Margin = new System.Windows.Forms.Padding(3, 3, 0, 3);
            this.picDeleteSoft.Name = "picDeleteSoft";
            this.picDeleteSoft.Size = new System.Drawing.Size(24, 24);
            this.picDeleteSoft.TabIndex = 85;
            this.picDeleteSoft.TabStop = false;
            // 
            // lang
            // 
            this.lang.BackColor = System.Drawing.Color.White;
            this.lang.Font = new System.Drawing.Font("Courier New", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.lang.Location = new System.Drawing.Point(413, 4);
            this.lang.Margin = new System.Windows.Forms.Padding(4);
            this.lang.Name = "lang";
            this.lang.Size = new System.Drawing.Size(396, 178);
            this.lang.TabIndex = 63;
            this.lang.TextOffset = new System.Drawing.Point(0, 0);
            this.lang.UnparsedTexts = ((System.Collections.Generic.List<string>)(resources.GetObject("lang.UnparsedTexts")));
            this.lang.Visible = false;
            // 
            // optDeleteHard
            // 
            this.optDeleteHard.AutoSize = true;
            this.optDeleteHard.Location = new System.Drawing.Point(75, 295);
            this.optDeleteHard.Name = "optDeleteHard";
            this.optDeleteHard.Size = new System.Drawing.Size(236, 25);
            this.optDeleteHard.TabIndex = 84;
            this.optDeleteHard.TabStop = true;
            this.optDeleteHard.Text = "Permanently delete duplicates";
            this.optDeleteHard.UseVisualStyleBackColor = true;
            this.optDeleteHard.CheckedChanged += new System.EventHandler(this.opt_CheckedChanged);
            this.optDeleteHard.Click += new System.EventHandler(this.opt_Click);
            // 
            // chkShowBefore
            // 
            this.chkShowBefore.AutoSize = true;
            this.chkShowBefore.Location = new System.Drawing.Point(51, 429);
            this.chkShowBefore.Name = "chkShowBefore";
            this.chkShowBefore.Size = new System.Drawing.Size(270, 25);
            this.chkShowBefore.TabIndex = 83;
            this.chkShowBefore.Text = "Show duplicates before processing";
            this.chkShowBefore.UseVisualStyleBackColor = true;
            this.chkShowBefore.Visible = false;
            // 
            // chkMoveToOriginalFolder
            // 
            this.chkMoveToOriginalFolder.AutoSize = true;
            this.chkMoveToOriginalFolder.Location = new System.Drawing.Point(51, 366);
            this.chkMoveToOriginalFolder.Name = "chkMoveToOriginalFolder";
            this.chkMoveToOriginalFolder.Size = new System.Drawing.Size(374, 25);
            this.chkMoveToOriginalFolder.TabIndex = 81;
            this.chkMoveToOriginalFolder.Text = "Move duplicates to folder containing original item";
            this.chkMoveToOriginalFolder.UseVisualStyleBackColor = true;
            // 
            // cboRange
            // 
            this.cboRange.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboRange.FormattingEnabled = true;
            this.cboRange.Location = new System.Drawing.Point(390, 329);
            this.cboRange.Margin = new System.Windows.Forms.Padding(3, 10, 3, 10);
            this.cboRange.Name = "cboRange";
            this.cboRange.Size = new System.Drawing.Size(213, 29);
            this.cboRange.TabIndex = 80;
            // 
            // lnkCategoryDups
            // 
            this.lnkCategoryDups.AutoEllipsis = true;
            this.lnkCategoryDups.Location = new System.Drawing.Point(316, 266);
            this.lnkCategoryDups.Margin = new System.Windows.Forms.Padding(0, 0, 35, 0);
            this.lnkCategoryDups.Name = "lnkCategoryDups";
            this.lnkCategoryDups.Size = new System.Drawing.Size(433, 21);
            this.lnkCategoryDups.TabIndex = 79;
            this.lnkCategoryDups.TabStop = true;
            this.lnkCategoryDups.Text = "category";
            this.lnkCategoryDups.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkCategory_Click);
            // 
            // lnkCategoryAll
            // 
            this.lnkCategoryAll.AutoEllipsis = true;
            this.lnkCategoryAll.Location = new System.Drawing.Point(305, 233);
            this.lnkCategoryAll.Margin = new System.Windows.Forms.Padding(0, 0, 35, 0);
            this.lnkCategoryAll.Name = "lnkCategoryAll";
            this.lnkCategoryAll.Size = new System.Drawing.Size(444, 21);
            this.lnkCategoryAll.TabIndex = 78;
            this.lnkCategoryAll.TabStop = true;
            this.lnkCategoryAll.Text = "category";
            this.lnkCategoryAll.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkCategory_Click);
            // 
            // lblRange
            // 
            this.lblRange.AutoSize = true;
            this.lblRange.Location = new System.Drawing.Point(47, 333);
            this.lblRange.Margin = new System.Windows.Forms.Padding(3, 10, 3, 10);
            this.lblRange.Name = "lblRange";
            this.lblRange.Size = new System.Drawing.Size(337, 21);
            this.lblRange.TabIndex = 77;
            this.lblRange.Text = "Apply the selected action to the items modified:";
            // 
            // optCategoryDups
            // 
            this.optCategoryDups.AutoSize = true;
            this.optCategoryDups.Location = new System.Drawing.Point(75, 264);
            this.optCategoryDups.Margin = new System.Windows.Forms.Padding(3, 3, 0, 3);
            this.optCategoryDups.Name = "optCategoryDups";
            this.optCategoryDups.Size = new System.Drawing.Size(242, 25);
            this.optCategoryDups.TabIndex = 76;
            this.optCategoryDups.TabStop = true;
            this.optCategoryDups.Text = "Assign a category to duplicates";
            this.optCategoryDups.UseVisualStyleBackColor = true;
            this.optCategoryDups.CheckedChanged += new System.EventHandler(this.opt_CheckedChanged);
            this.optCategoryDups.Click += new System.EventHandler(this.opt_Click);
            // 
            // lnkMoveDups
            // 
            this.lnkMoveDups.AutoEllipsis = true;
            this.lnkMoveDups.Location = new System.Drawing.Point(268, 140);
            this.lnkMoveDups.Margin = new System.Windows.Forms.Padding(0, 0, 35, 0);
            this.lnkMoveDups.Name = "lnkMoveDups";
            this.lnkMoveDups.Size = new System.Drawing.Size(481, 21);
            this.lnkMoveDups.TabIndex = 75;
            this.lnkMoveDups.TabStop = true;
            this.lnkMoveDups.Text = "folder";
            this.lnkMoveDups.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkFolder_Click);
            // 
            // lnkMoveAll
            // 
            this.lnkMoveAll.AutoEllipsis = true;
            this.lnkMoveAll.Location = new System.Drawing.Point(222, 111);
            this.lnkMoveAll.Margin = new System.Windows.Forms.Padding(0, 0, 35, 0);
            this.lnkMoveAll.Name = "lnkMoveAll";
            this.lnkMoveAll.Size = new System.Drawing.Size(527, 21);
            this.lnkMoveAll.TabIndex = 74;
            this.lnkMoveAll.TabStop = true;
            this.lnkMoveAll.Text = "folder";
            this.lnkMoveAll.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkFolder_Click);
            // 
            // optDeleteSoft
            // 
            this.optDeleteSoft.AutoSize = true;
            this.optDeleteSoft.Location = new System.Drawing.Point(75, 78);
            this.optDeleteSoft.Name = "optDeleteSoft";
            this.optDeleteSoft.Size = new System.Drawing.Size(341, 25);
            this.optDeleteSoft.TabIndex = 73;
            this.optDeleteSoft.TabStop = true;
            this.optDeleteSoft.Text = "Move duplicates to the \"Deleted Items\" folder";
            this.optDeleteSoft.UseVisualStyleBackColor = true;
            this.optDeleteSoft.CheckedChanged += new System.EventHandler(this.opt_CheckedChanged);
            this.optDeleteSoft.Click += new System.EventHandler(this.opt_Click);
            // 
            // optMoveDups
            // 
            this.optMoveDups.AutoSize = true;
            this.optMoveDups.Location = new System.Drawing.Point(75, 138);
            this.optMoveDups.Margin = new System.Windows.Forms.Padding(3, 3, 0, 3);
            this.optMoveDups.Name = "optMoveDups";
            this.optMoveDups.Size = new System.Drawing.Size(193, 25);
            this.optMoveDups.TabIndex = 72;
            this.optMoveDups.TabStop = true;
            this.optMoveDups.Text = "Move duplicates only to";
            this.optMoveDups.UseVisualStyleBackColor = true;
            this.optMoveDups.CheckedChanged += new System.EventHandler(this.opt_CheckedChanged);
            this.optMoveDups.Click += new System.EventHandler(this.opt_Click);
            // 
            // optCategoryAll
            // 
            this.optCategoryAll.AutoSize = true;
            this.optCategoryAll.Location = new System.Drawing.Point(75, 231);
            this.optCategoryAll.Margin = new System.Windows.Forms.Padding(3, 3, 0, 3);
            this.optCategoryAll.Name = "optCategoryAll";
            this.optCategoryAll.Size = new System.Drawing.Size(230, 25);
            this.optCategoryAll.TabIndex = 71;
            this.optCategoryAll.TabStop = true;
            this.optCategoryAll.Text = "Assign a category to all items";
            this.optCategoryAll.UseVisualStyleBackColor = true;
            this.optCategoryAll.CheckedChanged += new System.EventHandler(this.opt_CheckedChanged);
            this.optCategoryAll.Click += new System.EventHandler(this.opt_Click);
            // 
            // optMarkDups
            // 
            this.optMarkDups.AutoSize = true;
            this.optMarkDups.Location = new System.Drawing.Point(75, 200);
            this.optMarkDups.Name = "optMarkDups";
            this.optMarkDups.Size = new System.Drawing.Size(330, 25);
            this.optMarkDups.TabIndex = 70;
            this.optMarkDups.TabStop = true;
            this.optMarkDups.Text = "Flag duplicates only with a \"Follow Up Flag\"";
            this.optMarkDups.UseVisualStyleBackColor = true;
            this.optMarkDups.CheckedChanged += new System.EventHandler(this.opt_CheckedChanged);
            this.optMarkDups.Click += new System.EventHandler(this.opt_Click);
            // 
            // optMarkAll
            // 
            this.optMarkAll.AutoSize = true;
            this.optMarkAll.Location = new System.Drawing.Point(75, 169);
            this.optMarkAll.Name = "optMarkAll";
            this.optMarkAll.Size = new System.Drawing.Size(284, 25);
            this.optMarkAll.TabIndex = 69;
            this.optMarkAll.TabStop = true;
            this.optMarkAll.Text = "Flag all items with a \"Follow Up Flag\"";
            this.optMarkAll.UseVisualStyleBackColor = true;
            this.optMarkAll.CheckedChanged += new System.EventHandler(this.opt_CheckedChanged);
            this.optMarkAll.Click += new System.EventHandler(this.opt_Click);
            // 
            // optMoveAll
            // 
            this.optMoveAll.AutoSize = true;
            this.optMoveAll.Location = new System.Drawing.Point(75, 109);
            this.optMoveAll.Margin = new System.Windows.Forms.Padding(3, 3, 0, 3);
            this.optMoveAll.Name = "optMoveAll";
            this.optMoveAll.Size = new System.Drawing.Size(147, 25);
            this.optMoveAll.TabIndex = 65;
            this.optMoveAll.TabStop = true;
            this.optMoveAll.Text = "Move all items to";
            this.optMoveAll.UseVisualStyleBackColor = true;
            this.optMoveAll.CheckedChanged += new System.EventHandler(this.opt_CheckedChanged);
            this.optMoveAll.Click += new System.EventHandler(this.opt_Click);
            // 
            // lblTop
            // 
            this.lblTop.AutoSize = true;
            this.lblTop.Location = new System.Drawing.Point(26, 36);
            this.lblTop.Name = "lblTop";
            this.lblTop.Size = new System.Drawing.Size(329, 21);
            this.lblTop.TabIndex = 64;
            this.lblTop.Text = "What would you like to do with the duplicates:";
            // 
            // CtlWizard3PageActions
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.Controls.Add(this.lblMerge);
            this.Controls.Add(this.cboMerge);
            this.Controls.Add(this.lblFontBold_);
            this.Controls.Add(this.picCategoryDups);
            this.Controls.Add(this.picDeleteHard);
            this.Controls.Add(this.picCategoryAll);
            this.Controls.Add(this.picMarkDups);
            this.Controls.Add(this.picMarkAll);
            this.Controls.Add(this.picMoveDups);
            this.Controls.Add(this.picMoveAll);
            this.Controls.Add(this.picDeleteSoft);
            this.Controls.Add(this.lang);
            this.Controls.Add(this.optDeleteHard);
            this.Controls.Add(this.chkShowBefore);
            this.Controls.Add(this.chkMoveToOriginalFolder);
            this.Controls.Add(this.cboRange);
            this.Controls.Add(this.lnkCategoryDups);
            this.Controls.Add(this.lnkCategoryAll);
            this.Controls.Add(this.lblRange);
            this.Controls.Add(this.optCategoryDups);
            this.Controls.Add(this.lnkMoveDups);
            this.Controls.Add(this.lnkMoveAll);
            this.Controls.Add(this.optDeleteSoft);
            this.Controls.Add(this.optMoveDups);
            this.Controls.Add(this.optCategoryAll);
            this.Controls.Add(this.optMarkDups);
            this.Controls.Add(this.optMarkAll);
            this.Controls.Add(this.optMoveAll);
            this.Controls.Add(this.lblTop);
            this.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.Name = MODULENAME;
            this.Size = new System.Drawing.Size(784, 472);
            ((System.ComponentModel.ISupportInitialize)(this.picCategoryDups)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picDeleteHard)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picCategoryAll)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picMarkDups)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picMarkAll)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picMoveDups)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picMoveAll)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picDeleteSoft)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Hidden control that supplies this page's localized strings through its indexer.
        /// </summary>
        private CLangControl lang;
        private System.Windows.Forms.Label lblTop;
        private System.Windows.Forms.RadioButton optMoveAll;
        private System.Windows.Forms.RadioButton optMarkAll;
        private System.Windows.Forms.RadioButton optMarkDups;
        private System.Windows.Forms.RadioButton optCategoryAll;
        private System.Windows.Forms.RadioButton optMoveDups;
        private System.Windows.Forms.RadioButton optDeleteSoft;
        private System.Windows.Forms.LinkLabel lnkMoveAll;
        private System.Windows.Forms.LinkLabel lnkMoveDups;
        private System.Windows.Forms.RadioButton optCategoryDups;
        private System.Windows.Forms.Label lblRange;
        private System.Windows.Forms.LinkLabel lnkCategoryAll;
        private System.Windows.Forms.LinkLabel lnkCategoryDups;
        private System.Windows.Forms.ComboBox cboRange;
        private System.Windows.Forms.CheckBox chkMoveToOriginalFolder;
        /// <summary>
        /// Hidden in the designer, yet still loaded in OnPageEnter and saved in ApplyData.
        /// </summary>
        private System.Windows.Forms.CheckBox chkShowBefore;
        private System.Windows.Forms.RadioButton optDeleteHard;
        private System.Windows.Forms.PictureBox picDeleteSoft;
        private System.Windows.Forms.PictureBox picMoveAll;
        private System.Windows.Forms.PictureBox picMoveDups;
        private System.Windows.Forms.PictureBox picMarkAll;
        private System.Windows.Forms.PictureBox picMarkDups;
        private System.Windows.Forms.PictureBox picCategoryAll;
        private System.Windows.Forms.PictureBox picDeleteHard;
        private System.Windows.Forms.PictureBox picCategoryDups;
        /// <summary>
        /// Hidden label used only as the source of the bold font for the checked option.
        /// </summary>
        private System.Windows.Forms.Label lblFontBold_;
        private System.Windows.Forms.ComboBox cboMerge;
        private System.Windows.Forms.Label lblMerge;
        #endregion
    }
}
