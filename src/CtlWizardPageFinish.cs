/*
 * Shows the results screen at the end of the wizard and picks what to show from the run's mode and
 * the license state. The constructor stacks every result panel and note on one shared spot.
 * OnPageLocalized then saves the localized texts, with their placeholders, as templates. Each
 * InitPage call fills copies of those templates with counts from Wizard.fp and shows only the
 * matching panel. OnPageEnter runs InitPage and starts a one-shot timer, so OnPageShow can ask
 * follow-up questions once the page is up. InitPage saves the Next and Cancel button state before
 * changing it, and OnPageLeave puts it back.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using JaldaRel.Licensing;
using JaldaRel.Licensing.Wrapper;
using Redemption;
using RDO = Redemption;
using System.Drawing.Printing;
using System.Resources;
using System.Xml.Schema;
using Microsoft.Win32;

namespace DuplicateRemover
{
    partial class CtlWizardPageFinish : CtlWizardPageBase
    {
        /// <summary>
        /// Passed as the module name to the log calls in this class.
        /// </summary>
        const string dbgMODULENAME = "CtlWizardPageFinish";

        /// <summary>
        /// Localized templates saved by OnPageLocalized. InitPage replaces &lt;f&gt;, &lt;m&gt;,
        /// &lt;d&gt;, &lt;c&gt;, &lt;e&gt; and %d in fresh copies, so the templates stay intact
        /// across repeated InitPage calls. They are null until OnPageLocalized has run, and
        /// InitPage's Replace calls on them would then throw.
        /// </summary>
        private string m_sStatsFV_lblFound;
        private string m_sStatsFV_lblProcessed;
        private string m_sStatsFV_lnkProcessed;

        private string m_sStatsTV_lblFound;

        private string m_sStatsJC_lblFound;
        private string m_sStatsJC_lblProcessed;

        /// <summary>
        /// Holds the %d placeholder that InitPage fills with Wizard.fp.StatsJC_Found.
        /// </summary>
        private string m_slnkDetectedJunks;

        private string m_sStatsSC_lblFound;
        private string m_sStatsSC_lblProcessed;

        /// <summary>
        /// Set by the debug menu. When false, InitPage drops conflicts from both the duplicate
        /// count and the conflict count.
        /// </summary>
        private bool m_bShowConflicts = true;
        /// <summary>
        /// True after activation happened on this page, either through OnActivateProduct or the
        /// debug menu. It picks StatsTV over StatsFV, NoteActivated, and the bold Next button.
        /// OnPageLeave clears it.
        /// </summary>
        private bool m_bActivatedOnFinishPage = false;

        /// <summary>
        /// lnkNoteDeleted text that still holds the {FN} placeholder, so the folder name can be
        /// substituted again on every InitPage.
        /// </summary>
        private string m_sNoteDeletedFormat = string.Empty;

        /// <summary>
        /// Next button state as it was before this page changed it. A null value means it has not
        /// been saved yet. The first InitPage on each visit fills it, and OnPageLeave restores it
        /// and clears it.
        /// </summary>
        private string m_sNext;
        private Font m_fntNext;
        private int? m_nNextWidth;

        /// <summary>
        /// Same for Cancel. The similar and junk branches of InitPage save only its text and width,
        /// not its font.
        /// </summary>
        private string m_sCancel;
        private Font m_fntCancel;
        private int? m_nCancelWidth;

        public CtlWizardPageFinish(CtlWizardBase wizard, string key) :
            base(wizard, key)
        {
            InitializeComponent();

            // Saved here and saved again in OnPageLocalized, because localization may replace the
            // text.
            m_sNoteDeletedFormat = lnkNoteDeleted.Text;

            // Gives all result panels StatsEmpty's bounds so they share one spot. InitPage keeps
            // at most one of them visible at a time.
            StatsTV.Bounds = StatsEmpty.Bounds;
            StatsFV.Bounds = StatsEmpty.Bounds;

            StatsEmptyJC.Bounds = StatsEmpty.Bounds;
            StatsJC.Bounds = StatsEmpty.Bounds;

            StatsEmptySC.Bounds = StatsEmpty.Bounds;
            StatsSC.Bounds = StatsEmpty.Bounds;

            // Every backup note shares lnkNoteDeleted's position, and InitPage shows at most one
            // of them.
            lnkNoteDeletedJC.Location = lnkNoteDeleted.Location;
            lnkNoteDeletedSC.Location = lnkNoteDeleted.Location;
            lnkNoteDeletedFB.Location = lnkNoteDeleted.Location;

            // The conflict and activation notes sit where the trial note is, and only one is shown
            // at a time.
            NoteConflicts.Location = NoteTrial.Location;
            NoteActivated.Location = NoteTrial.Location;

            // Clears the path set in the designer until ctlFolder_Refresh fills in the real
            // folder.
            ctlFolder.FolderPath = "";

            picBanner.Cursor = WinApi.CursorHand;
        }

        /// <summary>
        /// Saves the just-localized texts as templates. It also fills in placeholders that never
        /// change, {FN} with the localized DeletedItems name and {PN} with the product name, and
        /// passes each link text through Globals.LinkLabel_SetLink, as InitPage does after it
        /// rewrites a link.
        /// </summary>
        public override void OnPageLocalized()
        {
            m_sStatsFV_lblFound = StatsFV_lblFound.Text;
            m_sStatsFV_lblProcessed = StatsFV_lblProcessed.Text;
            m_sStatsFV_lnkProcessed = StatsFV_lnkProcessed.Text;

            m_sStatsTV_lblFound = StatsTV_lblFound.Text;

            m_sStatsJC_lblFound = StatsJC_lblFound.Text;
            m_sStatsJC_lblProcessed = StatsJC_lblProcessed.Text;

            m_slnkDetectedJunks = lnkDetectedJunks.Text;

            m_sStatsSC_lblFound = StatsSC_lblFound.Text;
            m_sStatsSC_lblProcessed = StatsSC_lblProcessed.Text;

            Globals.LinkLabel_SetLink(StatsEmpty_lnkNote, StatsEmpty_lnkNote.Text);

            m_sNoteDeletedFormat = lnkNoteDeleted.Text;
            Globals.LinkLabel_SetLink(lnkNoteDeleted, m_sNoteDeletedFormat.Replace("{FN}", lang["DeletedItems"]));

            Globals.LinkLabel_SetLink(lnkNoteDeletedJC, lnkNoteDeletedJC.Text);
            Globals.LinkLabel_SetLink(lnkNoteDeletedSC, lnkNoteDeletedSC.Text);
            Globals.LinkLabel_SetLink(lnkNoteDeletedFB, lnkNoteDeletedFB.Text);
            Globals.LinkLabel_SetLink(NoteTrial_lnk1, NoteTrial_lnk1.Text);
            // The ?? guards against a null text, so Replace is never called on null.
            Globals.LinkLabel_SetLink(NoteActivated_lnk1, (NoteActivated_lnk1.Text ?? string.Empty).Replace("{PN}", Globals.Lang["LID_PRODUCT_NAME", new object[0]]));

            //bold
            //  StatsTV_rtf
            int r = 0;
            // Marks every '*' in the text red and bold. With "0* merged, 0* deleted." the loop
            // selects index 1, then index 12, and stops when IndexOf returns -1. Adding one to r
            // after each match makes the next search start past the star just found.
            while((r = StatsTV_rtf.Text.IndexOf('*', r)) != -1)
            {
                StatsTV_rtf.Select(r, 1);
                StatsTV_rtf.SelectionColor = Color.Red;
                StatsTV_rtf.SelectionFont = new System.Drawing.Font(StatsTV_rtf.Font, System.Drawing.FontStyle.Bold);
                r++;
            }
            // Collapses the selection to the start so no characters are left selected.
            StatsTV_rtf.Select(0,0);

            picBanner.Image = FreeVersionBanner_784x80;
        }

        /// <summary>
        /// InitPage builds the page at once. The 1 ms timer defers OnPageShow until control returns
        /// to the message loop, so its message boxes come after the page is up.
        /// </summary>
        public override void OnPageEnter()
        {
            InitPage();
            tmrOnAfterPageEnter.Enabled = true;
        }

        void OnAfterPageEnter(object sender, EventArgs e)
        {
            // Stopped first, so the tick cannot fire again while OnPageShow shows a modal box that
            // pumps messages.
            tmrOnAfterPageEnter.Enabled = false;

            OnPageShow();
        }

        /// <summary>
        /// Acts only after a similar-contacts run, and asks at most one question whose Yes answer
        /// restarts the wizard. If similar contacts were skipped and the user answers Yes, it
        /// resets stats and starts a new similar-contacts search from "welcome". Otherwise, if
        /// empty contacts were seen and the user agrees, it switches to junk-contact mode.
        /// Exceptions are logged and the page stays as it is.
        /// </summary>
        void OnPageShow()
        {
            if (Wizard.fp.nMode == EWizardMode.SimilarContacts)
            {
                // This path shows message boxes, so it must not be reached in silent mode.
                Globals.Log.Assert(!Wizard.fp.bSilentMode, "CtlWizardPageFinish.OnPageShow", "!bSilentMode");

                try
                {
                    if (Wizard.fp.sc.bSkippedSimilars && DialogResult.Yes == FormMsgbox.ShowSkippedSimilarsQuestion(false))
                    {
                        Wizard.DR.ResetStats();
                        //select mode
                        Wizard.fp.nMode = EWizardMode.SimilarContacts;
                        //initiate new search
                        m_wizard.ShowNextPage("welcome", false);
                        return;
                    }
                    if (Wizard.fp.sc.bWasEmptyContacts && DialogResult.Yes == FormMsgbox.ShowEmptyContactsQuestion(false))
                    {
                        Wizard.DR.ResetStats();
                        //select mode
                        Wizard.fp.nMode = EWizardMode.JunkContacts;
                        //initiate new search
                        m_wizard.ShowNextPage("welcome", false);
                        return;
                    }
                }
                catch (Exception e_)
                {
                    Globals.Log.Error("CtlWizardPageFinish.OnPageShow", e_);
                }
            }
        }

        /// <summary>
        /// Rebuilds the whole page from Wizard.fp. There are three branches, for similar contacts,
        /// junk contacts, and all other modes. Each sets the caption, the panel and note
        /// visibility, and the wizard buttons, then calls UpdateLayout. Visible is set on every
        /// item in each branch, so a rerun after a mode or license change leaves nothing from the
        /// previous state.
        /// </summary>
        void InitPage()
        {
            // bLicensed is true only when GetRest() returns zero. The debug menu uses the same
            // test.
            bool bLicensed = Globals.Lib.GetRest() == 0;
            bool bJC = (Wizard.fp.nMode == EWizardMode.JunkContacts);
            bool bSC = Wizard.fp.nMode == EWizardMode.SimilarContacts;

            Globals.Log.Assert(Wizard.fp.nMode != EWizardMode.SimilarContactsSel, "CtlWizardPageFinish.InitPage", "110");

            picBanner.Visible = !bLicensed;

            // The caption depends on three states: unlicensed, licensed before this page, or
            // activated on this page. The similar and junk branches below overwrite it with
            // FormCaption.
            if (!bLicensed)
            {
                m_wizard.Text = lang["FormCaptionBuy"].Replace("{PN}", Globals.Lang["LID_PRODUCT_NAME", new object[0]]);
            }
            else if (!m_bActivatedOnFinishPage)
            {
                m_wizard.Text = lang["FormCaption"].Replace("{PN}", Globals.Lang["LID_PRODUCT_NAME", new object[0]]);
            }
            else
            {
                m_wizard.Text = lang["FormCaptionActivated"].Replace("{PN}", Globals.Lang["LID_PRODUCT_NAME", new object[0]]);
            }

            ctlFolder_Refresh();

            // Similar-contacts results. StatsSC_cFound 0 shows StatsEmptySC, and any positive
            // count shows StatsSC, with <f>, <m> and <d> filled in. A backup note appears only
            // when something was merged or deleted.
            if (bSC)
            {
                Globals.Log.Assert(Wizard.fp.StatsSC_cConflicts == 0, "CtlWizardPageFinish.InitPage", "121");

                m_wizard.Text = lang["FormCaption"].Replace("{PN}", Globals.Lang["LID_PRODUCT_NAME", new object[0]]); //similar contacts

                StatsEmpty.Visible = false;
                StatsEmptyJC.Visible = false;
                StatsFV.Visible = false;
                StatsTV.Visible = false;
                StatsJC.Visible = false;
                StatsEmptySC.Visible = Wizard.fp.StatsSC_cFound == 0;
                StatsSC.Visible = Wizard.fp.StatsSC_cFound > 0;
                StatsSC_lblFound.Text = m_sStatsSC_lblFound.Replace("<f>", Wizard.fp.StatsSC_cFound.ToString());
                StatsSC_lblProcessed.Text = m_sStatsSC_lblProcessed.Replace("<m>", Wizard.fp.StatsSC_cMerged.ToString()).Replace("<d>", Wizard.fp.StatsSC_cDeleted.ToString());
                lnkDetectedJunks.Visible = false;
                lnkNoteDeleted.Visible = false;
                lnkNoteDeletedJC.Visible = false;
                lnkNoteDeletedSC.Visible = !IsBackupFinished && (Wizard.fp.StatsSC_cDeleted > 0 || Wizard.fp.StatsSC_cMerged > 0);
                lnkNoteDeletedFB.Visible = IsBackupFinished && (Wizard.fp.StatsSC_cDeleted > 0 || Wizard.fp.StatsSC_cMerged > 0);
                NoteTrial.Visible = false;
                NoteActivated.Visible = false;
                NoteConflicts.Visible = false;

                // Saves Cancel's text and width only if not yet saved, then renames it. Next is
                // hidden, and Activate shows only when unlicensed.
                ButtonBase btnCancel = m_wizard.GetWizardButton(EWizardButton.wbCancel);
                if (m_sCancel == null) m_sCancel = btnCancel.Text;
                if (!m_nCancelWidth.HasValue) m_nCancelWidth = btnCancel.Width;
                btnCancel.Text = lang["Cancel"];
                m_wizard.GetWizardButton(EWizardButton.wbNext).Visible = false;
                m_wizard.GetWizardButton(EWizardButton.wbActivate).Visible = !bLicensed;

                m_wizard.UpdateLayout();
                return;
            }

            // Junk-contacts results, built the same way as the similar branch, but with <e> for
            // edited contacts in place of merged.
            if (bJC)
            {
                // Checks that the counts are non-negative and that edited plus deleted never
                // exceeds found.
                Globals.Log.Assert(Wizard.fp.StatsJC_Found >= 0 && Wizard.fp.StatsJC_Edited >= 0 && Wizard.fp.StatsJC_Deleted >= 0 && Wizard.fp.StatsJC_Found >= (Wizard.fp.StatsJC_Edited + Wizard.fp.StatsJC_Deleted), "CtlWizardPageFinish.InitPage", "122");

                m_wizard.Text = lang["FormCaption"].Replace("{PN}", Globals.Lang["LID_PRODUCT_NAME", new object[0]]); //junk

                StatsEmpty.Visible = false;
                StatsFV.Visible = false;
                StatsTV.Visible = false;
                StatsEmptySC.Visible = false;
                StatsSC.Visible = false;
                StatsEmptyJC.Visible = Wizard.fp.StatsJC_Found == 0;
                StatsJC_lblFound.Text = m_sStatsJC_lblFound.Replace("<f>", Wizard.fp.StatsJC_Found.ToString());
                StatsJC_lblProcessed.Text = m_sStatsJC_lblProcessed.Replace("<e>", Wizard.fp.StatsJC_Edited.ToString()).Replace("<d>", Wizard.fp.StatsJC_Deleted.ToString());
                StatsJC.Visible = Wizard.fp.StatsJC_Found > 0;
                lnkDetectedJunks.Visible = false;
                lnkNoteDeleted.Visible = false;
                lnkNoteDeletedJC.Visible = !IsBackupFinished && (Wizard.fp.StatsJC_Deleted > 0 || Wizard.fp.StatsJC_Edited > 0);
                lnkNoteDeletedSC.Visible = false;
                lnkNoteDeletedFB.Visible = IsBackupFinished && (Wizard.fp.StatsJC_Deleted > 0 || Wizard.fp.StatsJC_Edited > 0);

                // This branch expects to be reached only with a license.
                Globals.Log.Assert(Globals.Lib.GetRest() == 0, "CtlWizardPageFinish.InitPage", "141");
                NoteTrial.Visible = false;
                NoteActivated.Visible = false;
                NoteConflicts.Visible = false;

                ButtonBase btnCancel = m_wizard.GetWizardButton(EWizardButton.wbCancel);
                if (m_sCancel == null) m_sCancel = btnCancel.Text;
                if (!m_nCancelWidth.HasValue) m_nCancelWidth = btnCancel.Width;
                btnCancel.Text = lang["Cancel"];
                m_wizard.GetWizardButton(EWizardButton.wbNext).Visible = false;
                m_wizard.GetWizardButton(EWizardButton.wbActivate).Visible = !bLicensed;

                m_wizard.UpdateLayout();
                return;
            }

            // The checks below cover all other modes: counts are non-negative, and merged plus
            // deleted plus conflicts never exceeds duplicates.
            Globals.Log.Assert(Wizard.fp.Stats.Originals >= 0 && Wizard.fp.Stats.Duplicates >= 0 && Wizard.fp.Stats.Merged >= 0 && Wizard.fp.Stats.Deleted >= 0 && Wizard.fp.Stats.Conflicts >= 0, "CtlWizardPageFinish.InitPage", "Wizard.fp.Stats.Check1");
            Globals.Log.Assert((Wizard.fp.Stats.Merged + Wizard.fp.Stats.Deleted + Wizard.fp.Stats.Conflicts) <= Wizard.fp.Stats.Duplicates, "CtlWizardPageFinish.InitPage", "Wizard.fp.Stats.Check2");
            Globals.Log.Assert(Wizard.fp.StatsDL_cItemsFound >= 0 && Wizard.fp.StatsDL_cItemsProcessed >= 0 && Wizard.fp.StatsDL_cMembersDeleted >= 0 && Wizard.fp.StatsDL_cMembersDuplicates >= 0, "CtlWizardPageFinish.InitPage", "Wizard.fp.Stats.Check3");
            Globals.Log.Assert(Wizard.fp.StatsDL_cItemsProcessed <= Wizard.fp.StatsDL_cItemsFound && Wizard.fp.StatsDL_cMembersDeleted <= Wizard.fp.StatsDL_cMembersDuplicates, "CtlWizardPageFinish.InitPage", "Wizard.fp.Stats.Check4");

            // Distribution-list members are added to the item counts. For example, 5 duplicate
            // items plus 2 duplicate members gives cDuplicates 7, and 3 deleted plus 1 deleted
            // member gives cDeleted 4. Merged and conflict counts come only from items.
            int cDuplicates = Wizard.fp.Stats.Duplicates + Wizard.fp.StatsDL_cMembersDuplicates;
            int cDeleted = Wizard.fp.Stats.Deleted + Wizard.fp.StatsDL_cMembersDeleted;
            int cMerged = Wizard.fp.Stats.Merged;
            int cConflicts = Wizard.fp.Stats.Conflicts;

            // With conflicts hidden, 7 duplicates including 2 conflicts become 5 duplicates and 0
            // conflicts.
            if (!m_bShowConflicts && cConflicts > 0)
            {
                cDuplicates -= cConflicts;
                cConflicts = 0;
            }

            StatsFV.Visible = false;
            StatsTV.Visible = false;
            StatsEmpty.Visible = false;

            StatsEmptyJC.Visible = false;
            StatsJC.Visible = false;

            StatsEmptySC.Visible = false;
            StatsSC.Visible = false;

            // Zero duplicates shows the empty panel. An unlicensed state, or activation on this
            // page, shows StatsTV with its starred placeholder text and only the found count
            // filled in. A license held before reaching this page shows StatsFV with real merged
            // and deleted counts.
            if (cDuplicates == 0)
            {
                StatsEmpty.Visible = true;
            }
            else if (!bLicensed || m_bActivatedOnFinishPage)
            {
                StatsTV_lblFound.Text = m_sStatsTV_lblFound.Replace("<f>", cDuplicates.ToString());
                StatsTV.Visible = true;
            }
            else //bLicensed && !m_bActivatedOnFinishPage
            {
                StatsFV_lblFound.Text = m_sStatsFV_lblFound.Replace("<f>", cDuplicates.ToString());
                StatsFV_lblProcessed.Text = m_sStatsFV_lblProcessed.Replace("<m>", cMerged.ToString()).Replace("<d>", cDeleted.ToString());
                // Both labels sit at (26,34). With conflicts, the plain label is hidden and the
                // link version, which also carries the conflict count, is brought to the front.
                StatsFV_lblProcessed.Visible = cConflicts == 0;
                Globals.LinkLabel_SetLink(StatsFV_lnkProcessed, m_sStatsFV_lnkProcessed.Replace("<m>", cMerged.ToString()).Replace("<d>", cDeleted.ToString()).Replace("<c>", cConflicts.ToString()));
                StatsFV_lnkProcessed.Visible = cConflicts > 0;
                if (cConflicts > 0) StatsFV_lnkProcessed.BringToFront();
                StatsFV.Visible = true;
            }

            // Hidden while its text is rewritten, then shown only if junk contacts were found.
            lnkDetectedJunks.Visible = false;
            Globals.LinkLabel_SetLink(lnkDetectedJunks, m_slnkDetectedJunks.Replace("%d", Wizard.fp.StatsJC_Found.ToString()));
            lnkDetectedJunks.Visible = Wizard.fp.StatsJC_Found > 0;

            lnkNoteDeleted.Visible = !IsBackupFinished && (cDeleted > 0 || cMerged > 0);
            // In MergeConflicts mode the link names a fixed backup path. Other modes use the
            // localized Deleted Items name.
            Globals.LinkLabel_SetLink(lnkNoteDeleted, m_sNoteDeletedFormat.Replace("{FN}", Wizard.fp.nMode == EWizardMode.MergeConflicts ? "Duplicate Issues\\Backup" : lang["DeletedItems"]));

            lnkNoteDeletedJC.Visible = false;
            lnkNoteDeletedSC.Visible = false;
            lnkNoteDeletedFB.Visible = IsBackupFinished && (cDeleted > 0 || cMerged > 0);

            NoteTrial.Visible = false;
            NoteActivated.Visible = false;
            NoteConflicts.Visible = false;

            // The link sits just right of the red "* -" marker and overlaps it by 3 px. With the
            // marker at Left 0 and Width 27, the link goes to 24. With no duplicates the marker is
            // hidden and the link moves to the left edge.
            if (!bLicensed)
            {
                NoteTrial_lbl0.Visible = cDuplicates > 0;
                if (cDuplicates > 0)
                    NoteTrial_lnk1.Left = NoteTrial_lbl0.Left + NoteTrial_lbl0.Width - 3;
                else
                    NoteTrial_lnk1.Left = 3;
                NoteTrial_lnk1.BringToFront();
                NoteTrial.Visible = true;
            }
            else if (m_bActivatedOnFinishPage)
            {
                NoteActivated_lbl0.Visible = cDuplicates > 0;
                if (cDuplicates > 0)
                    NoteActivated_lnk1.Left = NoteActivated_lbl0.Left + NoteActivated_lbl0.Width - 3;
                else
                    NoteActivated_lnk1.Left = 4;
                NoteActivated_lnk1.BringToFront();
                NoteActivated.Visible = true;
            }

            // Saves each button's original text, font and width only the first time on this visit.
            // Later calls in the same visit, such as after activation, would otherwise save this
            // page's own changes.
            ButtonBase btnNext = m_wizard.GetWizardButton(EWizardButton.wbNext);
            ButtonBase btnCancel_ = m_wizard.GetWizardButton(EWizardButton.wbCancel);
            if (m_sNext == null) m_sNext = btnNext.Text;
            if (m_fntNext == null) m_fntNext = btnNext.Font;
            if (!m_nNextWidth.HasValue) m_nNextWidth = btnNext.Width;
            if (m_sCancel == null) m_sCancel = btnCancel_.Text;
            if (m_fntCancel == null) m_fntCancel = btnCancel_.Font;
            if (!m_nCancelWidth.HasValue) m_nCancelWidth = btnCancel_.Width;
            m_wizard.GetWizardButton(EWizardButton.wbActivate).Visible = !bLicensed;

            // After activation here with duplicates present, Next is bold and ends with the
            // Next_Resolve caption. Otherwise Cancel is bold and Next ends with Next_SearchAgain.
            if (bLicensed && m_bActivatedOnFinishPage && cDuplicates > 0)
            {
                btnNext.Font = new Font(m_fntNext, FontStyle.Bold);
// to auto-size
                btnNext.AutoSize = true;
                btnNext.Text = "  " + lang["Next_SearchAgain"] + "  ";
                btnNext.Text = "  " + lang["Next_Resolve"] + "  ";

                btnCancel_.Font = m_fntCancel;
            }
            else
            {
                btnNext.Font = m_fntNext;
//to auto-size
                btnNext.AutoSize = true;
// to prevent wider space for 'Try Again' after 'Remove Duplicates'
                btnNext.Text = "  " + lang["Next_Resolve"] + "  ";
                btnNext.Text = "  " + lang["Next_SearchAgain"] + "  ";
                btnCancel_.Font = new Font(m_fntCancel, FontStyle.Bold);
            }

            // Next appears only in Normal mode, even though its caption is set above.
            btnNext.Visible = Wizard.fp.nMode == EWizardMode.Normal;
            m_wizard.GetWizardButton(EWizardButton.wbCancel).Text = lang["Cancel"];

            m_wizard.UpdateLayout();
        }

        void CtlWizardPageFinish_Load(object sender, EventArgs e)
        {
            Globals.Log.Info3(dbgMODULENAME, "Load");
        }

        /// <summary>
        /// Restores the saved button states unless the wizard is closing. It then clears the
        /// activation flag and all saved states either way, so the next visit saves fresh
        /// originals.
        /// </summary>
        public override void OnPageLeave(bool bWizardClosing)
        {
            if (!bWizardClosing)
            {
                ButtonBase btnNext = m_wizard.GetWizardButton(EWizardButton.wbNext);
                ButtonBase btnCancel_ = m_wizard.GetWizardButton(EWizardButton.wbCancel);

                if (m_sNext != null) btnNext.Text = m_sNext;
                if (m_fntNext != null) btnNext.Font = m_fntNext;
                if (m_nNextWidth.HasValue) btnNext.Width = m_nNextWidth.Value;

                if (m_sCancel != null) btnCancel_.Text = m_sCancel;
                if (m_fntCancel != null) btnCancel_.Font = m_fntCancel;
                if (m_nCancelWidth.HasValue) btnCancel_.Width = m_nCancelWidth.Value;

                // InitPage may have hidden Next, and other pages expect it to be visible.
                btnNext.Visible = true;

                m_wizard.UpdateLayout();
            }

            m_bActivatedOnFinishPage = false;
            m_sNext = null;
            m_fntNext = null;
            m_nNextWidth = null;
            m_sCancel = null;
            m_fntCancel = null;
            m_nCancelWidth = null;
        }

        /// <summary>
        /// Next starts a new Normal-mode search from the "selector" page. It first resets stats and
        /// asks the welcome page to check the explorer folder. The method returns true only on that
        /// path.
        /// </summary>
        public override bool OnWizardButtonClick(EWizardButton nBtn)
        {
            if (nBtn == EWizardButton.wbNext)
            {
                Wizard.fp.ActiveExplorer_bCheckFolderOnWelcome = true;
                Wizard.DR.ResetStats();
                //select mode
                Wizard.fp.nMode = EWizardMode.Normal;
                //initiate new search
                m_wizard.ShowNextPage("selector", true);
                return true;
            }
            else if (nBtn == EWizardButton.wbDebug)
            {
                ShowDebugMenu(false);
            }
            return false;
        }

        public override void OnWizardClosing(object sender, FormClosingEventArgs e)
        {
        }

        /// <summary>
        /// Records that activation happened here, then redraws, which switches to StatsTV,
        /// NoteActivated and the bold Next button.
        /// </summary>
        public override void OnActivateProduct()
        {
            m_bActivatedOnFinishPage = true;
            InitPage();
        }

#pragma warning disable 0219
#pragma warning disable 0168

        void btnMergeConflicts_Click(object sender, EventArgs e)
        {
            Globals.Log.Assert(false, dbgMODULENAME, "369");
        }

        /// <summary>
        /// A null folder gives an empty path and item type -1, the designer default. Lookup errors
        /// are logged and leave the previous values.
        /// </summary>
        void ctlFolder_Refresh()
        {
            try
            {
                ctlFolder.FolderPath = Wizard.fp.oFolder == null ? "" : DuplicateRemover.Globals.GetFolderPath(Wizard.fp.oFolder, true);
                ctlFolder.ItemType = Wizard.fp.oFolder == null ? -1 : (int)DuplicateRemover.Globals.GetDefaultItemType(Wizard.fp.oFolder);
            }
            catch (Exception e)
            {
                Globals.Log.Error("CtlWizardPageFinish.ctlFolder_Refresh", e);
            }
        }

        /// <summary>
        /// Check marks mirror the current license state and the two flags. The license items are
        /// enabled only when GetRest(true) returns zero. The menu opens at the cursor or at the
        /// center of the Debug button.
        /// </summary>
        void ShowDebugMenu(bool bCenterOnDebugBtn)
        {
            mnuDebugTrial.Checked = Globals.Lib.GetRest() > 0;
            mnuDebugTrial.Enabled = Globals.Lib.GetRest(true) == 0;
            mnuDebugTrial.Visible = true;
            mnuDebugActivatedOnThisPage.Checked = Globals.Lib.GetRest() == 0 && m_bActivatedOnFinishPage;
            mnuDebugActivatedOnThisPage.Enabled = Globals.Lib.GetRest(true) == 0;
            mnuDebugActivatedOnThisPage.Visible = true;
            mnuDebugActivated.Checked = Globals.Lib.GetRest() == 0 && !m_bActivatedOnFinishPage;
            mnuDebugActivated.Enabled = Globals.Lib.GetRest(true) == 0;
            mnuDebugActivated.Visible = true;
            mnuDebugHideConflicts.Checked = !m_bShowConflicts;
            mnuDebugShowConflicts.Checked = m_bShowConflicts;

            // MergeConflicts hides the license items. Junk mode also hides the conflict toggles
            // and shows Edit Stats.
            if (Wizard.fp.nMode == EWizardMode.MergeConflicts)
            {
                mnuDebugTrial.Visible = false;
                mnuDebugActivatedOnThisPage.Visible = false;
                mnuDebugActivated.Visible = false;
            }
            else if (Wizard.fp.nMode == EWizardMode.JunkContacts)
            {
                mnuDebugTrial.Visible = false;
                mnuDebugActivatedOnThisPage.Visible = false;
                mnuDebugActivated.Visible = false;
                mnuDebugHideConflicts.Visible = false;
                mnuDebugShowConflicts.Visible = false;
                mnuDebugEditStats.Visible = true;
            }

            if (!bCenterOnDebugBtn)
            {
                mnuDebug.Show(WinApi.GetCursorPos());
            }
            else
            {
                ButtonBase btnDebug = m_wizard.GetWizardButton(EWizardButton.wbDebug);
                // to show below button
                Point ptDebug = new Point(btnDebug.Width / 2, btnDebug.Height / 2);
                mnuDebug.Show(btnDebug, ptDebug);
            }
        }

        /// <summary>
        /// When SetRest reports success, InitPage reads the new value through GetRest() and
        /// redraws.
        /// </summary>
        void mnuDebugTrial_Click(object sender, EventArgs e)
        {
            if (Globals.Lib.SetRest(14))
            {
                InitPage();
            }
        }

        /// <summary>
        /// SetRest(0) makes GetRest() return zero, so InitPage treats the state as licensed. The
        /// flag selects the just-activated layout.
        /// </summary>
        void mnuDebugActivatedOnThisPage_Click(object sender, EventArgs e)
        {
            if (Globals.Lib.SetRest(0))
            {
                m_bActivatedOnFinishPage = true;
                InitPage();
            }
        }

        /// <summary>
        /// Licensed, but shown as if the license was held before this page, which gives StatsFV
        /// with real counts.
        /// </summary>
        void mnuDebugActivated_Click(object sender, EventArgs e)
        {
            if (Globals.Lib.SetRest(0))
            {
                m_bActivatedOnFinishPage = false;
                InitPage();
            }
        }
        
        void mnuDebugHideConflicts_Click(object sender, EventArgs e)
        {
            m_bShowConflicts = false;
            InitPage();
        }

        void mnuDebugShowConflicts_Click(object sender, EventArgs e)
        {
            m_bShowConflicts = true;
            InitPage();
        }

        /// <summary>
        /// Stats are edited in a modal dialog, and the page is rebuilt after it closes.
        /// </summary>
        void mnuDebugEditStats_Click(object sender, EventArgs e)
        {
            FormDebugEditStats frmDebugEditStats = new FormDebugEditStats();
            frmDebugEditStats.ShowDialog(m_wizard);
            InitPage();
        }

        /// <summary>
        /// Follows the same path as clicking Next.
        /// </summary>
        void StatsEmpty_lnkNote_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            OnWizardButtonClick(EWizardButton.wbNext);
        }

        /// <summary>
        /// Opens the help topic on conflicts.
        /// </summary>
        void StatsFV_lnkProcessed_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            ((CLib4Team)(Globals.Lib)).ShowContextHelp("Wizard_Conflicts.htm");
        }

        void lnkNoteDeleted_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            OpenBackupFolder();
        }

        void NoteTrial_lnk1_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Globals.BuyOnline(EBuyOnlineUtmContent.UIDialog);
        }

        void NoteActivated_lnk1_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            OnWizardButtonClick(EWizardButton.wbNext);
        }

        void lnkNoteDeletedJC_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            OpenBackupFolder();
        }

        /// <summary>
        /// Requires a non-empty found-junks list. It then switches to junk mode with processing
        /// progress and opens the "junks" page.
        /// </summary>
        void lnkDetectedJunks_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            bool bFound = (null == Wizard.fp.oFoundJunks || null == Wizard.fp.oFoundJunks.Items || 0 == Wizard.fp.oFoundJunks.Items.Count) == false;

            Globals.Log.Assert(bFound, "CtlWizardPageFinish.lnkDetectedJunks_LinkClicked", "0");
            if (!bFound) return;

            Wizard.fp.nMode = EWizardMode.JunkContacts;
            Wizard.fp.Progress_nMode = DuplicateRemover.EProgressMode.epmProcessing;

            m_wizard.ShowNextPage("junks", true);
        }

        void lnkNoteDeletedSC_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            OpenBackupFolder();
        }

        /// <summary>
        /// Similar-contact modes open the tool's backup folder for the chosen folder. Other modes
        /// open Deleted Items in the folder's own store, and if that lookup returns null, the
        /// Deleted Items of the default store. The release calls come after the try/catch, which
        /// swallows errors, so they run on both paths. oStore stays null in the similar modes.
        /// </summary>
        void OpenBackupFolder()
        {
            RDOStore oStore = null;
            RDOFolder oBackupFolder = null;
            bool bIsSimilarContactsMode = Wizard.fp.nMode == EWizardMode.MergeConflicts || Wizard.fp.nMode == EWizardMode.SimilarContacts || Wizard.fp.nMode == EWizardMode.SimilarContactsSel;

            try
            {
                if (bIsSimilarContactsMode)
                    oBackupFolder = Wizard.Tools.GetBackupFolder(Wizard.fp.oFolder);
                else
                {
                    oStore = Wizard.fp.oFolder.Store;
                    oBackupFolder = Globals.GetDefaultFolder(Wizard.fp.RdoSession, rdoDefaultFolders.olFolderDeletedItems, oStore, false);
                    if (oBackupFolder == null)
                    {
                        oBackupFolder = Globals.GetDefaultFolder(Wizard.fp.RdoSession, rdoDefaultFolders.olFolderDeletedItems, null, true);
                    }
                }

                Globals.SetActiveExplorerFolder(oBackupFolder);
            }
            catch (Exception e)
            {
                Globals.Log.Error("CtlWizardPageFinish.OpenBackupFolder", e);
            }

            Globals.ReleaseCOM(oBackupFolder, true);
            Globals.ReleaseCOM(oStore, true);
        }

        /// <summary>
        /// Closes the whole wizard.
        /// </summary>
        void lnkNoteDeletedFB_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            m_wizard.Close();
        }

        /// <summary>
        /// Chooses between the Folder Backup note and the other backup notes in every InitPage
        /// branch.
        /// </summary>
        bool IsBackupFinished
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Opens the online purchase with the banner as source. The trial note's link passes
        /// UIDialog instead.
        /// </summary>
        void picBanner_Click(object sender, EventArgs e)
        {
            Globals.BuyOnline(EBuyOnlineUtmContent.UIBanner);
        }

#pragma warning restore 0219
#pragma warning restore 0168
    }
}
