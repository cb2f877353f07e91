/*
 * Shows the statistics page at the end of a wizard pass and decides the next step. It reads shared
 * state from the static Wizard.fp: the wizard mode, the progress mode, the cancelling flag and the
 * counters. From these it picks a page mode and a next action, fills and arranges one of two stats
 * panels, and sets the text, font and visibility of the wizard buttons. OnPageEnter must run
 * before InitPage, because InitPage builds the button fonts from the Next and Cancel properties
 * that OnPageEnter saves; OnPageLeave restores them. Next, Skip and Review-and-Merge clicks change
 * the Wizard.fp modes and show another page; the debug menu items rebuild the page.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DuplicateRemover {
    /// <summary>
    /// All decisions read the static Wizard.fp, so the static properties below give the same answer
    /// for every instance at a given moment.
    /// </summary>
    internal class CtlWizard2PageDone: CtlWizardPageBase {
    //--Private Consts
        private const string dbgMODULENAME = "CtlWizardPageFinish";

        /// <summary>
        /// Member names are part of language keys such as "NextHint_" + name and "Next_" + name, so
        /// renaming a member changes which strings are looked up.
        /// </summary>
        private enum EPageAction { DupsRemove = 1, ViewJunks = 3, SearchSimilars = 4, RestartWizard = 5 };
        /// <summary>
        /// Member names build the "FormCaption_", "Folder_" and "Stats_" language keys in InitPage,
        /// so a rename needs matching language entries.
        /// </summary>
        private enum EPageMode { DupsSearched = 1, DupsRemoved = 2, Junks = 3, Similars = 4, Cancelled = 5 };
        /// <summary>
        /// Each member is one bit and maps to one row of panStats. The layout loops start at 1,
        /// double each time and stop after SimilarsDeleted, so a new row must be the next power of
        /// two and must not lie above that limit.
        /// </summary>
        [Flags]
        private enum EPageStat {
            /// <summary>
            /// None is the default for unused argument pairs of panStats_UpdateLayout and adds no
            /// bits to the OR.
            /// </summary>
            None = 0x00000000,
            DupsFound = 0x00000001,
            DupsMerged = 0x00000002,
            DupsDeleted = 0x00000004,
            DupsConflicts = 0x00000008,
            JunksFound = 0x00000010,
            JunksEdited = 0x00000020,
            JunksDeleted = 0x00000040,
            /// <summary>
            /// InitPageStats_ writes no value to this row's count label, so it keeps the text set
            /// in InitializeComponent.
            /// </summary>
            PossibleSimilarsFound = 0x00000080,
            SimilarsFound = 0x00000100,
            SimilarsMerged = 0x00000200,
            SimilarsDeleted = 0x00000400
        }


    //--Private Var
        private bool picBanner_Visible { get {
            // Reads the cached flag rather than picBanner.Visible, which in WinForms reads false
            // while any parent is hidden. A null cache counts as visible, matching the banner's
            // initial state.
            return !m_picBanner_pbVisible.HasValue || m_picBanner_pbVisible.Value;
        } set {
            // Sets the control and the cache together so the getter stays consistent with what was
            // last requested.
            picBanner.Visible = value;
            m_picBanner_pbVisible = value;
        } }
        /// <summary>
        /// When true, the merged, deleted and edited rows show even with zero counts. While false,
        /// each of those rows depends only on the count tests in InitPageStats_.
        /// </summary>
        private bool m_bShowZeroProcessedStats;
        /// <summary>
        /// Toggled by the debug menu. When false, a non-zero conflict count is shown as 0 and the
        /// conflicts row is hidden.
        /// </summary>
        private bool m_bShowConflicts = true;
        /// <summary>
        /// X position of the count column, shared by both stats panels so their columns line up.
        /// </summary>
        private int m_nStatsLeft;
        /// <summary>
        /// Panel position used to bring a panel back on screen; a panel that is not shown is moved
        /// to (Width*2, Height*2), outside the control.
        /// </summary>
        private Point m_ptPanStatsLocation;
        /// <summary>
        /// Null means the banner visibility has never been set through picBanner_Visible.
        /// </summary>
        private bool? m_picBanner_pbVisible = null;
        /// <summary>
        /// Snapshot taken in OnPageEnter. It is restored and set back to null in OnPageLeave, so
        /// each snapshot is applied only once.
        /// </summary>
        private CtlWizardBase.TWizardButtonProps m_propsNext;
        private CtlWizardBase.TWizardButtonProps m_propsCancel;

        /// <summary>
        /// Clears every count and caption so no designer placeholder text is seen before InitPage
        /// fills the page.
        /// </summary>
        public CtlWizard2PageDone( CtlWizardBase wizard, string key ): base( wizard, key ) {
            this.InitializeComponent();

            this.panStats.BorderStyle = BorderStyle.None;

            this.lblFolder.Text = "";
            this.lblStats.Text = "";
            this.lblNextHint.Text = "";
            this.ctlFolder.FolderPath = "";
            this.lblStat_DupsFound_count.Text = "";
            this.lblStat_DupsMerged_count.Text = "";
            this.lblStat_DupsDeleted_count.Text = "";
            this.lblStat_DupsConflicts_count.Text = "";
            this.lblStat_JunksFound_count.Text = "";
            this.lblStat_JunksEdited_count.Text = "";
            this.lblStat_JunksDeleted_count.Text = "";
            this.lblStat_SimilarsFound_count.Text = "";
            this.lblStat_SimilarsMerged_count.Text = "";
            this.lblStat_SimilarsDeleted_count.Text = "";

            // panStats2 takes exactly the rectangle of panStats; InitPageStats_ later decides
            // which of the two stays there and which moves away.
            panStats2.Location = panStats.Location;
            panStats2.Size = panStats.Size;
            panStats2.BorderStyle = BorderStyle.None;
            lblStat2_Dups1_countProcessed.Text = "";
            lblStat2_Dups3_countFound.Text = "";
            lblStat2_Junks1_countProcessed.Text = "";
            lblStat2_Junks3_countFound.Text = "";
            lblStat2_Similars1_countProcessed.Text = "";
            lblStat2_Similars3_countFound.Text = "";

            // Stored scaled by WinApi.Scale so that panels moved away can be restored to the
            // scaled position.
            m_ptPanStatsLocation = WinApi.Scale(panStats.Location);
            // Column x is multiplied by the primary DPI factor; for example, a Left of 14 at a
            // factor of 1.5 gives 21.
            m_nStatsLeft = (int)( lblStat_DupsFound_count.Left * WinApi.PrimaryDPIScaleFactor.Width );
            // int.MaxValue sets every flag bit, so every row starts with the bold template font;
            // false turns off the lookup assert for each row.
            this.panStats_SetBold( (EPageStat) int.MaxValue, false );

            picBanner.Cursor = WinApi.CursorHand;
        }

        /// <summary>
        /// Reports the banner height whether or not the banner is currently visible.
        /// </summary>
        public int BannerHeight { get { return picBanner.Height; } }

    //--Private ReadOnly Props
        private static EPageMode PageMode { get { return GetPageMode(); } }
        /// <summary>
        /// The cancelling flag wins unless bIgnoreCancell is true; InitPageStats_ passes true so
        /// that a cancelled run still shows the stats of its underlying mode.
        /// </summary>
        private static EPageMode GetPageMode( bool bIgnoreCancell = false ) {
            if( Wizard.fp.Progress_bCancelling && !bIgnoreCancell ) {
                return EPageMode.Cancelled;
            }

            switch( Wizard.fp.nMode ) {
                case EWizardMode.Normal: {
                    switch( Wizard.fp.Progress_nMode ) {
                        case EProgressMode.epmSearching: return EPageMode.DupsSearched;
                        case EProgressMode.epmProcessing: return EPageMode.DupsRemoved;
                        default:
                        // An unexpected progress mode is logged and treated as epmProcessing,
                        // which gives DupsRemoved.
                        Globals.Log.Assert( false, "CtlWizardPageFinish.GetPageMode", "73" );
                        goto case EProgressMode.epmProcessing;
                    };
                };
                case EWizardMode.JunkContacts: {
                    return EPageMode.Junks;
                };
                case EWizardMode.SimilarContacts: {
                    return EPageMode.Similars;
                };
                default :
                // Any wizard mode not listed, SimilarContactsSel included, is logged and treated
                // as SimilarContacts.
                Globals.Log.Assert( false, "CtlWizardPageFinish.GetPageMode", "81" );
                goto case EWizardMode.SimilarContacts;
            }
        }

        /// <summary>
        /// Maps the current page mode to the action offered by the Next button. Similars and
        /// Cancelled end the flow with RestartWizard.
        /// </summary>
        private static EPageAction PageAction { get {
            switch( PageMode ) {
                // The duplicate total adds contact duplicates and distribution-list member
                // duplicates. For example, 0 + 0 duplicates with StatsJC_Found of 3 gives
                // ViewJunks; 0 + 0 with 0 junks gives SearchSimilars; any positive total gives
                // DupsRemove.
                case EPageMode.DupsSearched: return ( ( Wizard.fp.Stats.Duplicates + Wizard.fp.StatsDL_cMembersDuplicates ) <= 0 ) ? ( ( Wizard.fp.StatsJC_Found <= 0 ) ? EPageAction.SearchSimilars : EPageAction.ViewJunks ) : EPageAction.DupsRemove;
                // After duplicates are removed, found junks are offered next; with none, the
                // similar search is offered.
                case EPageMode.DupsRemoved:  return ( Wizard.fp.StatsJC_Found <= 0 ) ? EPageAction.SearchSimilars : EPageAction.ViewJunks;
                case EPageMode.Junks:        return EPageAction.SearchSimilars;
                case EPageMode.Similars:     return EPageAction.RestartWizard;
                case EPageMode.Cancelled:    return EPageAction.RestartWizard;
                default:
                Globals.Log.Assert( false, "CtlWizardPageFinish.PageAction", "140" );
                return EPageAction.RestartWizard;
            }
        } }

        /// <summary>
        /// True when the page mode is Similars or Cancelled, or when the mode is unexpected, since
        /// all of these lead to RestartWizard.
        /// </summary>
        public static bool IsFinalStep { get { return PageAction == EPageAction.RestartWizard; } }
        private static bool IsReviewAndMergeAvailable { get {
            // A null group collection counts as zero selectable groups, which makes
            // Review-and-Merge unavailable.
            int nFoundGroups = (Wizard.fp.oFoundGroups == null) ? 0 : Wizard.fp.oFoundGroups.Selectable4ProcessingCount(true);
            // Needs all three conditions. Duplicates counted only from distribution lists can give
            // DupsRemove with no selectable groups, and in that case the option stays off.
            return PageMode == EPageMode.DupsSearched && PageAction == EPageAction.DupsRemove && nFoundGroups > 0;
        } }

    //--Event Handlers

        private void picBanner_Click( object sender, EventArgs e ) {
            // Hands the click to Globals.BuyOnline with the UIBanner content value.
            Globals.BuyOnline( EBuyOnlineUtmContent.UIBanner );
        }
        private void lblStat_DupsConflicts_text_LinkClicked( object sender, LinkLabelLinkClickedEventArgs e ) {
            // The hard cast throws InvalidCastException if Globals.Lib is of another type.
            JaldaRel.Licensing.Wrapper.CLib4Team lib = (JaldaRel.Licensing.Wrapper.CLib4Team) Globals.Lib;
            lib.ShowContextHelp( "Wizard_Conflicts.htm" );
        }

    //--Public Override Methods

        public override void OnPageLocalized() {
            // The translated conflicts text is passed back to Globals.LinkLabel_SetLink.
            // InitializeComponent sets an empty LinkArea, so any link in this label comes from
            // this call.
            Globals.LinkLabel_SetLink( this.lblStat_DupsConflicts_text, this.lblStat_DupsConflicts_text.Text );
            // Overwrites the constructor values with the column x and panel location of the
            // controls as they are after localization.
            m_nStatsLeft = lblStat_DupsFound_count.Left;
            m_ptPanStatsLocation = WinApi.Scale(panStats.Location);
            // Parks panStats2 away from view until InitPageStats_ decides where it goes.
            panStats2.Location = new Point(Width * 2, Height * 2);
            picBanner.Image = FreeVersionBanner_784x80;
        }

        /// <summary>
        /// The button snapshots must be taken before InitPage, which builds the Next and Cancel
        /// fonts from them.
        /// </summary>
        public override void OnPageEnter() {
            m_propsNext = m_wizard.GetWizardButtonProps( EWizardButton.wbNext );
            m_propsCancel = m_wizard.GetWizardButtonProps( EWizardButton.wbCancel );

            InitPage();

            // Enables and shows Back on this page; a Back click restarts the wizard through
            // OnWizardButtonClick.
            ButtonBase btnBackShadow = m_wizard.GetWizardButton( EWizardButton.wbBack );
            btnBackShadow.Enabled = true;
            btnBackShadow.Visible = true;

            m_wizard.UpdateLayout();
        }

        public override void OnPageLeave( bool bWizardClosing ) {
            // When the wizard is closing, nothing is restored.
            if( !bWizardClosing ) {
                // Puts back the button properties saved on entry; setting the field to null stops
                // a later leave from applying the same stale snapshot.
                if( m_propsNext != null ) {
                    m_wizard.SetWizardButtonProps( EWizardButton.wbNext, m_propsNext );
                    m_propsNext = null;
                }
                if( m_propsCancel != null ) {
                    m_wizard.SetWizardButtonProps( EWizardButton.wbCancel, m_propsCancel );
                    m_propsCancel = null;
                }

                {
                    // Hides the two extra buttons this page may have shown, so the next page
                    // starts without them.
                    ButtonBase btnReviewAndMerge = m_wizard.GetWizardButton( EWizardButton.wbReviewAndMerge );
                    btnReviewAndMerge.Visible = false;
                    btnReviewAndMerge.Enabled = false;

                    ButtonBase btnSkip = m_wizard.GetWizardButton( EWizardButton.wbSkip );
                    btnSkip.Visible = false;
                    btnSkip.Enabled = false;
                }

                {
                    ButtonBase wbBackShadow = m_wizard.GetWizardButton( EWizardButton.wbBack );
                    ButtonBase wbBack = m_wizard.GetWizardButton( EWizardButton.wbBackVista );
                    wbBackShadow.Enabled = false;
                    // When wbBack and wbBackVista resolve to the same button, its visibility
                    // follows btnBackVista_ForceVisible; otherwise the shadow Back button is
                    // hidden.
                    wbBackShadow.Visible = ( wbBackShadow == wbBack ) ? m_wizard.btnBackVista_ForceVisible : false;
                }

                m_wizard.UpdateLayout();
            }
        }

        /// <summary>
        /// No cleanup is needed when the wizard closes on this page.
        /// </summary>
        public override void OnWizardClosing( object sender, FormClosingEventArgs e ) {
        }

        /// <summary>
        /// Rebuilds the page so the banner, panel heights and Next target follow the new GetRest
        /// result.
        /// </summary>
        public override void OnActivateProduct() {
            InitPage();
        }

    //--Private Methods

        private void ctlFolder_Refresh() {
            try {
                // A null folder gives an empty path and item type -1. Exceptions from the Globals
                // lookups are logged and swallowed, so the control may keep an earlier value.
                this.ctlFolder.FolderPath = ( Wizard.fp.oFolder == null ) ? "" : Globals.GetFolderPath( Wizard.fp.oFolder );
                this.ctlFolder.ItemType = ( Wizard.fp.oFolder == null ) ? -1 : (int) Globals.GetDefaultItemType( Wizard.fp.oFolder );
            } catch( Exception ex ) {
                Globals.Log.Error( "CtlWizardPageFinish.ctlFolder_Refresh", ex );
            }
        }

        private void InitPage() {
            // A GetRest result of 0 hides the banner; any other result shows it.
            bool bLicenceExists = ( Globals.Lib.GetRest() == 0 );

            ButtonBase btnNext = m_wizard.GetWizardButton( EWizardButton.wbNext );
            ButtonBase btnCancel = m_wizard.GetWizardButton( EWizardButton.wbCancel );
            ButtonBase btnReviewAndMerge = m_wizard.GetWizardButton( EWizardButton.wbReviewAndMerge );
            ButtonBase btnSkip = m_wizard.GetWizardButton( EWizardButton.wbSkip );

            // SimilarContactsSel would reach the default branch of GetPageMode and show as
            // Similars, so it is asserted against here.
            Globals.Log.Assert( ( Wizard.fp.nMode != EWizardMode.SimilarContactsSel ), "CtlWizardPageFinish.InitPage", "110" );

            // Runs only when the visibility must flip, so repeated calls do not stack the height
            // changes. For example, with an 80-pixel banner going hidden, both panels grow by 80
            // and the hint moves down 80; showing it reverses this.
            if( picBanner_Visible == bLicenceExists ) {
                picBanner_Visible = !bLicenceExists;

                panStats.Height += bLicenceExists ? ( picBanner.Height ) : ( -picBanner.Height );
                panStats2.Height += bLicenceExists ? ( picBanner.Height ) : ( -picBanner.Height );

                lblNextHint.Top += bLicenceExists ? ( picBanner.Height ) : ( -picBanner.Height );
            }

            // Stats are filled first; the page mode and action used below come from the same
            // Wizard.fp state.
            InitPageStats_();

            // The caption key is built from the page mode name, and {PN} is replaced with the
            // product name.
            m_wizard.Text = lang[ "FormCaption_" + PageMode.ToString() ].Replace( "{PN}", Globals.Lang[ "LID_PRODUCT_NAME" ] );
            lblFolder.Text = lang[ "Folder_" + PageMode.ToString() ];
            lblStats.Text = lang[ "Stats_" + PageMode.ToString() ];

            if( !IsReviewAndMergeAvailable ) {
                // %NEXT% in the hint is replaced with the same text as the Next button, so the
                // hint always names the button's current label.
                lblNextHint.Text = lang[ "NextHint_" + PageAction.ToString() ].Replace( "%NEXT%", lang[ "Next_" + PageAction.ToString() ] );
                btnNext.Text = " " + lang[ "Next_" + PageAction.ToString() ] + " ";
            } else {
                // Uses the "RM" variants of the keys and puts the Review-and-Merge button's
                // current text in place of %MANUAL_MERGE%.
                lblNextHint.Text = lang[ "NextHint_" + PageAction.ToString() + "RM" ].Replace( "%NEXT%", lang[ "Next_" + PageAction.ToString() + "RM" ] ).Replace( "%MANUAL_MERGE%", btnReviewAndMerge.Text );
                btnNext.Text = "  " + lang[ "Next_" + PageAction.ToString() + (IsReviewAndMergeAvailable ? "RM" : "") ] + "  ";
            }
            // On the final step, Cancel is labelled Close.
            btnCancel.Text = lang[ ( PageAction == EPageAction.RestartWizard ) ? "Close" : "Cancel" ];

            // On the final step Close is bold and Next regular; otherwise Next is bold. The fonts
            // are built fresh from the saved properties each time, so repeated calls never stack
            // styles. This throws if OnPageEnter has not saved the properties.
            btnCancel.Font = ( PageAction != EPageAction.RestartWizard ) ? m_propsCancel.Font : new Font( m_propsCancel.Font, FontStyle.Bold );
            btnNext.Font = ( PageAction == EPageAction.RestartWizard ) ? m_propsNext.Font : new Font( m_propsNext.Font, FontStyle.Bold );

            // Next starts at Cancel's width before AutoSize is turned on; with the default
            // GrowOnly mode of a Button it keeps at least that width and grows for longer text.
            btnNext.Width = btnCancel.Width;
            btnNext.AutoSize = true;

            // Review-and-Merge and Skip are always shown and enabled together.
            btnReviewAndMerge.Visible = IsReviewAndMergeAvailable;
            btnReviewAndMerge.Enabled = IsReviewAndMergeAvailable;

            btnSkip.Visible = IsReviewAndMergeAvailable;
            btnSkip.Enabled = IsReviewAndMergeAvailable;

            m_wizard.UpdateLayout();

            // The folder display is refreshed last, after the buttons have been laid out.
            ctlFolder_Refresh();
        }

        private void InitPageStats_() {
            bool bLicenceExists = Globals.Lib.GetRest() == 0;
            bool bPageCancelling = Wizard.fp.Progress_bCancelling;
            // Found duplicates combine contact duplicates with distribution-list member
            // duplicates; the deleted count below is combined the same way.
            int cDuplicates = Wizard.fp.Stats.Duplicates + Wizard.fp.StatsDL_cMembersDuplicates;
            int cProcessed = cDuplicates;
            int cMerged = Wizard.fp.Stats.Merged;

            int cDeleted = Wizard.fp.Stats.Deleted + Wizard.fp.StatsDL_cMembersDeleted;
            int cConflicts = Wizard.fp.Stats.Conflicts;
            bool bShowConflicts = cConflicts > 0;

            // These checks only log; the page still shows whatever values are present. For
            // example, check 2 expects merged 3 + deleted 4 + conflicts 2 = 9 to be no more than
            // Duplicates.
            Globals.Log.Assert( (Wizard.fp.Stats.Originals >= 0) && (Wizard.fp.Stats.Duplicates >= 0) && (Wizard.fp.Stats.Merged >= 0) && (Wizard.fp.Stats.Deleted >= 0) && (Wizard.fp.Stats.Conflicts >= 0), "CtlWizardPageFinish.InitPageStats_", "Wizard.fp.Stats.Check1" );
            Globals.Log.Assert( (Wizard.fp.Stats.Merged + Wizard.fp.Stats.Deleted + Wizard.fp.Stats.Conflicts <= Wizard.fp.Stats.Duplicates), "CtlWizardPageFinish.InitPageStats_", "Wizard.fp.Stats.Check2" );
            Globals.Log.Assert( (Wizard.fp.StatsDL_cItemsFound >= 0) && (Wizard.fp.StatsDL_cItemsProcessed >= 0) && (Wizard.fp.StatsDL_cMembersDeleted >= 0) && (Wizard.fp.StatsDL_cMembersDuplicates >= 0), "CtlWizardPageFinish.InitPageStats_", "Wizard.fp.Stats.Check3" );
            Globals.Log.Assert( (Wizard.fp.StatsDL_cItemsProcessed <= Wizard.fp.StatsDL_cItemsFound) && (Wizard.fp.StatsDL_cMembersDeleted <= Wizard.fp.StatsDL_cMembersDuplicates), "CtlWizardPageFinish.InitPageStats_", "Wizard.fp.Stats.Check4" );
            Globals.Log.Assert( (Wizard.fp.StatsJC_Found >= 0) && (Wizard.fp.StatsJC_Edited >= 0) && (Wizard.fp.StatsJC_Deleted >= 0) && (Wizard.fp.StatsJC_Found >= (Wizard.fp.StatsJC_Edited + Wizard.fp.StatsJC_Deleted)), "CtlWizardPageFinish.InitPageStats_", "122" );
            Globals.Log.Assert( Wizard.fp.StatsSC_cConflicts == 0, "CtlWizardPageFinish.InitPageStats_", "121" );

            // Applies only when conflicts are hidden and some exist. For example, 10 duplicates
            // with 2 conflicts gives cProcessed 8 and a shown conflict count of 0.
            if( !m_bShowConflicts & bShowConflicts ) {
                cProcessed -= cConflicts;
                cConflicts = 0;
            }

            this.lblStat_DupsFound_count.Text = cDuplicates.ToString();
            this.lblStat_DupsMerged_count.Text = cMerged.ToString();
            this.lblStat_DupsDeleted_count.Text = cDeleted.ToString();
            this.lblStat_DupsConflicts_count.Text = cConflicts.ToString();
            this.lblStat_JunksFound_count.Text = Wizard.fp.StatsJC_Found.ToString();
            this.lblStat_JunksEdited_count.Text = Wizard.fp.StatsJC_Edited.ToString();
            this.lblStat_JunksDeleted_count.Text = Wizard.fp.StatsJC_Deleted.ToString();
            this.lblStat_SimilarsFound_count.Text = Wizard.fp.StatsSC_cFound.ToString();
            this.lblStat_SimilarsMerged_count.Text = Wizard.fp.StatsSC_cMerged.ToString();
            this.lblStat_SimilarsDeleted_count.Text = Wizard.fp.StatsSC_cDeleted.ToString();
            // The second panel reads "processed out of found". For example, 3 merged + 4 deleted
            // of 10 found gives "7 out of 10".
            lblStat2_Dups1_countProcessed.Text = ( cMerged + cDeleted ).ToString();
            lblStat2_Dups3_countFound.Text = cDuplicates.ToString();
            lblStat2_Junks1_countProcessed.Text = (Wizard.fp.StatsJC_Edited + Wizard.fp.StatsJC_Deleted).ToString();
            lblStat2_Junks3_countFound.Text = Wizard.fp.StatsJC_Found.ToString();
            lblStat2_Similars1_countProcessed.Text = ( Wizard.fp.StatsSC_cMerged + Wizard.fp.StatsSC_cDeleted ).ToString();
            lblStat2_Similars3_countFound.Text = Wizard.fp.StatsSC_cFound.ToString();

            // Ignores the cancelling flag, so a cancelled run still shows the panel for its
            // underlying mode; the Cancelled case is asserted unreachable.
            switch( GetPageMode(true) ) {
                case EPageMode.DupsSearched: {
                    // In each non-Similars mode, panStats is put back at its saved place and
                    // panStats2 is moved off the control.
                    panStats.Location = m_ptPanStatsLocation;
                    panStats_UpdateLayout(
                        EPageStat.DupsFound,    true,
                        EPageStat.JunksFound,   true,
                        EPageStat.PossibleSimilarsFound, true
                    );
                    panStats2.Location = new Point(this.Width * 2, this.Height * 2);
                    panStats2_UpdateLayout();
                    break;
                };
                case EPageMode.DupsRemoved: {
                    panStats.Location = m_ptPanStatsLocation;
                    // Merged also shows when nothing was deleted, so at least one of Merged and
                    // Deleted is always listed. For example, 0 merged and 0 deleted shows "0
                    // Duplicate(s) Merged".
                    panStats_UpdateLayout(
                        EPageStat.DupsFound,    true,
                        EPageStat.DupsMerged,   ( m_bShowZeroProcessedStats || cMerged > 0 || cDeleted == 0 ),
                        EPageStat.DupsDeleted,  ( m_bShowZeroProcessedStats || cDeleted > 0 ),
                        EPageStat.DupsConflicts,( m_bShowConflicts && cConflicts > 0 ),
                        EPageStat.JunksFound,   true,
                        EPageStat.PossibleSimilarsFound, true
                    );
                    panStats2.Location = new Point(this.Width * 2, this.Height * 2);
                    panStats2_UpdateLayout();
                    break;
                };
                case EPageMode.Junks: {
                    panStats.Location = m_ptPanStatsLocation;
                    // Deleted also shows when nothing was edited, so at least one of Edited and
                    // Deleted is always listed.
                    panStats_UpdateLayout(
                        EPageStat.JunksFound,   true,
                        EPageStat.JunksEdited,  ( m_bShowZeroProcessedStats || Wizard.fp.StatsJC_Edited > 0 ),
                        EPageStat.JunksDeleted, ( m_bShowZeroProcessedStats || Wizard.fp.StatsJC_Deleted > 0 || Wizard.fp.StatsJC_Edited == 0 ),
                        EPageStat.PossibleSimilarsFound, true
                    );
                    panStats2.Location = new Point(this.Width * 2, this.Height * 2);
                    panStats2_UpdateLayout();
                    break;
                };
                case EPageMode.Similars: {
                    // Only Similars swaps the panels: panStats is moved off the control but still
                    // laid out, and panStats2 takes the saved place with all three lines visible
                    // and bold.
                    panStats.Location = new Point(this.Width * 2, this.Height * 2);
                    panStats_UpdateLayout(
                        EPageStat.DupsFound,    ( cMerged == 0 && cDeleted == 0 ),
                        EPageStat.DupsMerged,   ( m_bShowZeroProcessedStats || cMerged > 0 || cDeleted == 0 ),
                        EPageStat.DupsDeleted,  ( m_bShowZeroProcessedStats || cDeleted > 0 ),
                        EPageStat.DupsConflicts,( m_bShowConflicts && cConflicts > 0 ),
                        EPageStat.JunksFound,   ( Wizard.fp.StatsJC_Edited == 0 && Wizard.fp.Stats.Deleted == 0 ),
                        EPageStat.JunksEdited,  ( m_bShowZeroProcessedStats || Wizard.fp.StatsJC_Edited > 0 ),
                        EPageStat.JunksDeleted, ( m_bShowZeroProcessedStats || Wizard.fp.StatsJC_Deleted > 0 || Wizard.fp.StatsJC_Edited == 0 ),
                        EPageStat.PossibleSimilarsFound, false,
                        EPageStat.SimilarsFound,   true,
                        EPageStat.SimilarsMerged,  ( m_bShowZeroProcessedStats || Wizard.fp.StatsSC_cMerged > 0 || Wizard.fp.StatsSC_cDeleted == 0 ),
                        EPageStat.SimilarsDeleted, ( m_bShowZeroProcessedStats || Wizard.fp.StatsSC_cDeleted > 0 )
                    );
                    panStats2.Location = m_ptPanStatsLocation;
                    panStats2_UpdateLayout();
                    break;
                };
                case EPageMode.Cancelled: {
                    // Unreachable with GetPageMode(true); if it is reached, it is logged and shown
                    // as Similars.
                    Globals.Log.Assert( false, "CtlWizardPageFinish.InitPageStats_", "PageMode_GetEx( true ) != Cancelled" );
                    goto case EPageMode.Similars;
                };
                default :
                Globals.Log.Assert( false, "CtlWizardPageFinish.InitPageStats_", "PageMode" );
                goto case EPageMode.Similars;
            }
        }

        /// <summary>
        /// Returns null for a flag with no row; lblStat_get logs an assert in that case.
        /// </summary>
        private Label lblStatCount( EPageStat eStat ) {
            Label lblCount = null, lblText = null;
            this.lblStat_get( eStat, out lblCount, out lblText );
            return lblCount;
        }
        /// <summary>
        /// Maps a single bit to its count and text labels. None, combined bits or unknown values
        /// give two nulls and false; bLogAssert controls whether that case is logged.
        /// </summary>
        private bool lblStat_get( EPageStat eStat, out Label lblCount, out Label lblText, bool bLogAssert = true ) {
            switch( eStat ) {
                case EPageStat.DupsFound: {
                    lblCount = this.lblStat_DupsFound_count;
                    lblText = this.lblStat_DupsFound_text;
                    break;
                }
                case EPageStat.DupsMerged: {
                    lblCount = this.lblStat_DupsMerged_count;
                    lblText = this.lblStat_DupsMerged_text;
                    break;
                }
                case EPageStat.DupsDeleted: {
                    lblCount = this.lblStat_DupsDeleted_count;
                    lblText = this.lblStat_DupsDeleted_text;
                    break;
                }
                case EPageStat.DupsConflicts: {
                    lblCount = this.lblStat_DupsConflicts_count;
                    lblText = this.lblStat_DupsConflicts_text;
                    break;
                }
                case EPageStat.JunksFound: {
                    lblCount = this.lblStat_JunksFound_count;
                    lblText = this.lblStat_JunksFound_text;
                    break;
                }
                case EPageStat.JunksEdited: {
                    lblCount = this.lblStat_JunksEdited_count;
                    lblText = this.lblStat_JunksEdited_text;
                    break;
                }
                case EPageStat.JunksDeleted: {
                    lblCount = this.lblStat_JunksDeleted_count;
                    lblText = this.lblStat_JunksDeleted_text;
                    break;
                }
                case EPageStat.PossibleSimilarsFound: {
                    lblCount = this.lblStat_PossibleSimilarsFound_count;
                    lblText = this.lblStat_PossibleSimilarsFound_text;
                    break;
                }
                case EPageStat.SimilarsFound: {
                    lblCount = this.lblStat_SimilarsFound_count;
                    lblText = this.lblStat_SimilarsFound_text;
                    break;
                }
                case EPageStat.SimilarsMerged: {
                    lblCount = this.lblStat_SimilarsMerged_count;
                    lblText = this.lblStat_SimilarsMerged_text;
                    break;
                }
                case EPageStat.SimilarsDeleted: {
                    lblCount = this.lblStat_SimilarsDeleted_count;
                    lblText = this.lblStat_SimilarsDeleted_text;
                    break;
                }
                default :
                if( bLogAssert )
                    Globals.Log.Assert( false, dbgMODULENAME, "lblStat_get" );
                lblCount = null;
                lblText = null;
                return false;
            }
            return true;
        }
        private void panStats_UpdateLayout(
            EPageStat eStat01, bool bVisible01,
            EPageStat eStat02 = EPageStat.None, bool bVisible02 = false,
            EPageStat eStat03 = EPageStat.None, bool bVisible03 = false,
            EPageStat eStat04 = EPageStat.None, bool bVisible04 = false,
            EPageStat eStat05 = EPageStat.None, bool bVisible05 = false,
            EPageStat eStat06 = EPageStat.None, bool bVisible06 = false,
            EPageStat eStat07 = EPageStat.None, bool bVisible07 = false,
            EPageStat eStat08 = EPageStat.None, bool bVisible08 = false,
            EPageStat eStat09 = EPageStat.None, bool bVisible09 = false,
            EPageStat eStat10 = EPageStat.None, bool bVisible10 = false,
            EPageStat eStat11 = EPageStat.None, bool bVisible11 = false
        ) {
            // ORs together the flags whose visibility argument is true; unused pairs add None, and
            // a flag listed twice is harmless.
            EPageStat eVisibleStats =
                ( bVisible01 ? eStat01 : EPageStat.None ) |
                ( bVisible02 ? eStat02 : EPageStat.None ) |
                ( bVisible03 ? eStat03 : EPageStat.None ) |
                ( bVisible04 ? eStat04 : EPageStat.None ) |
                ( bVisible05 ? eStat05 : EPageStat.None ) |
                ( bVisible06 ? eStat06 : EPageStat.None ) |
                ( bVisible07 ? eStat07 : EPageStat.None ) |
                ( bVisible08 ? eStat08 : EPageStat.None ) |
                ( bVisible09 ? eStat09 : EPageStat.None ) |
                ( bVisible10 ? eStat10 : EPageStat.None ) |
                ( bVisible11 ? eStat11 : EPageStat.None );

            // The DupsFound labels act as the template for the margins and natural height of every
            // row.
            Padding margin = lblStat_DupsFound_count.Margin;
            int labelHeight = lblStat_DupsFound_text.Height;
            int nTop = margin.Top;
            {
                int nStatsVisible = 0, nMaxWidth = 0;
                // Visits bits 1, 2, 4 up to 1024, which are the eleven rows. It shows or hides
                // each label pair and records the widest visible count label.
                for( int nStat = 1; EPageStat.SimilarsDeleted >= (EPageStat) nStat; nStat *= 2 ) {
                    EPageStat eStatX = (EPageStat) nStat;
                    Label lblCount = null, lblText = null;
                    bool bVisible = (eStatX & eVisibleStats) == eStatX;
                    if( lblStat_get( eStatX, out lblCount, out lblText, bVisible ) ) {
                        lblCount.Visible = bVisible;
                        lblText.Visible = bVisible;
                        if( bVisible ) {
                            nStatsVisible += 1;
                            if( nMaxWidth < lblCount.Width )
                                nMaxWidth = lblCount.Width;
                        }
                    }
                }
                // When no row is visible, all labels are already hidden and nothing is positioned.
                if( nStatsVisible > 0 ) {
                    int statsCount = ( Globals.Lib.GetRest() == 0 ) ? 5 : 4;
                    // Rows share the panel height in at least 5 slots when GetRest is 0 (banner
                    // hidden, taller panel) and 4 otherwise. For example, a height of 169 with 3
                    // rows and 4 slots gives 169/4 - (1+1) = 40.
                    int nStatLabelHeight = panStats.Height / ( nStatsVisible >= statsCount ? nStatsVisible : statsCount ) - (margin.Top + margin.Bottom);
                    // Rows are only stretched, never squeezed. Stretching 21 to 40 moves the first
                    // row down by (40-21)/2 = 9, and each later row is 40 + 1 below the one
                    // before.
                    if( nStatLabelHeight > labelHeight ) {
                        nTop += ( nStatLabelHeight - labelHeight ) / 2;
                        labelHeight = nStatLabelHeight;
                    }

                    for( int nStat = 1; EPageStat.SimilarsDeleted >= (EPageStat) nStat; nStat *= 2 ) {
                        EPageStat eStatX = (EPageStat) nStat;
                        Label lblCount = null, lblText = null;
                        bool bVisible = (eStatX & eVisibleStats) == eStatX;
                        if( lblStat_get( eStatX, out lblCount, out lblText, bVisible ) ) {
                            if( bVisible ) {
                                // Count labels are right-aligned in a column nMaxWidth wide; for
                                // example, width 19 in a 30-wide column sits 11 pixels right of
                                // m_nStatsLeft. The text label follows the column plus the right
                                // margin.
                                lblCount.Location = new Point( ( m_nStatsLeft + ( nMaxWidth - lblCount.Width ) ), nTop );
                                lblText.Location = new Point( ( m_nStatsLeft + nMaxWidth + margin.Right ), nTop );

                                nTop += labelHeight + margin.Bottom;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Rows whose bit is set take the hidden lblFontBold font, and the others take
        /// lblFontNormal. A font is assigned only when it differs, and a null pbLogAsserts logs
        /// only for bold lookups.
        /// </summary>
        private void panStats_SetBold( EPageStat eBoldStats, bool? pbLogAsserts = null ) {
            for( int nStat = 1; EPageStat.SimilarsDeleted >= (EPageStat) nStat; nStat *= 2 ) {
                EPageStat eStatX = (EPageStat) nStat;
                Label lblCount = null, lblText = null;
                bool bVisible = (eStatX & eBoldStats) == eStatX;
                if( lblStat_get( eStatX, out lblCount, out lblText, pbLogAsserts ?? bVisible ) ) {
                    Font fontBoldFlagX = bVisible ? lblFontBold.Font : lblFontNormal.Font;
                    if( lblCount.Font != fontBoldFlagX )
                        lblCount.Font = fontBoldFlagX;
                    if( lblText.Font != fontBoldFlagX )
                        lblText.Font = fontBoldFlagX;
                }
            }
        }
        /// <summary>
        /// Lays out a three-line grid for duplicates, junks and similars. Its columns are the
        /// processed count, a connector text, the found count and a description.
        /// </summary>
        private void panStats2_UpdateLayout(
            bool bDupsVisible = true, bool bDupsBold = true,
            bool bJunksVisible = true, bool bJunksBold = true,
            bool bSimilarsVisible = true, bool bSimilarsBold = true
        ) {
            Padding margin = lblStat2_Dups1_countProcessed.Margin;
            int labelHeight = lblStat2_Dups1_countProcessed.Height;
            int nTop = margin.Top;
            // Holds the widest visible label of each column, so all lines align column by column.
            int[] arrWidth = new int[4];
            Label[,] labels = new Label[3, 4] {
                { lblStat2_Dups1_countProcessed, lblStat2_Dups2_text, lblStat2_Dups3_countFound, lblStat2_Dups4_text },
                { lblStat2_Junks1_countProcessed, lblStat2_Junks2_text, lblStat2_Junks3_countFound, lblStat2_Junks4_text },
                { lblStat2_Similars1_countProcessed, lblStat2_Similars2_text, lblStat2_Similars3_countFound, lblStat2_Similars4_text },
            };
            bool[] pbVisible01 = new bool[] { bDupsVisible, bJunksVisible, bSimilarsVisible };
            bool[] pbBold = new bool[] { bDupsBold, bJunksBold, bSimilarsBold };
            int cVisibleLines = ( pbVisible01[0] ? 1 : 0 ) + ( pbVisible01[1] ? 1 : 0 ) + ( pbVisible01[2] ? 1 : 0 );

            for( int nV = 0; nV < 3; ++nV ) {
                for( int nC = 0; nC < 4; ++nC ) {
                    Label label = labels[ nV, nC ];
                    // Hidden lines are excluded from the column widths and keep their current
                    // fonts.
                    label.Visible = pbVisible01[ nV ];
                    if( pbVisible01[ nV ] ) {
                        Font fontNeeded = ( pbBold[ nV ] ) ? lblFontBold.Font : lblFontNormal.Font;
                        if( label.Font != fontNeeded )
                            label.Font = fontNeeded;
                        if( arrWidth[ nC ] < label.Width )
                            arrWidth[ nC ] = label.Width;
                    }
                }
            }

            // With no visible line, everything has already been hidden, so no positions are set.
            if( cVisibleLines <= 0 ) {
                return;
            }

            int statsCount = ( Globals.Lib.GetRest() == 0 ) ? 5 : 4;
            // Uses the same slot rule as panStats and is measured on panStats.Height, which equals
            // panStats2's height since both are resized together.
            int nStatLabelHeight = panStats.Height / ( cVisibleLines >= statsCount ? cVisibleLines : statsCount ) - (margin.Top + margin.Bottom);
            if( labelHeight < nStatLabelHeight ) {
                nTop += ( nStatLabelHeight - labelHeight ) / 2;
                labelHeight = nStatLabelHeight;
            }

            for( int nV = 0; nV < 3; ++nV ) {
                if( pbVisible01[nV] ) {
                    int nLeft01 = m_nStatsLeft;
                    for( int nC = 0; nC < 4; ++nC ) {
                        Label label = labels[ nV, nC ];
                        int nLeftOffset = 0;
                        // Columns 0 and 2 are right-aligned and column 1 is centred, with >> 1
                        // halving the spare space; for example, 56 - 50 gives an offset of 3.
                        // Column 3 is left-aligned.
                        switch( nC ) {
                            case 0:
                            case 2: {
                                nLeftOffset = arrWidth[ nC ] - label.Width;
                                break;
                            }
                            case 1: {
                                nLeftOffset = ( arrWidth[ nC ] - label.Width ) >> 1;
                                break;
                            }
                            case 3: {
                                break;
                            }
                            default : {
                                Globals.Log.Assert( false, "CtlWizardPageFinish.panStats2_UpdateLayout", "768" );
                                break;
                            }
                        }
                        label.Location = new Point( ( nLeft01 + nLeftOffset ), nTop );
                        // The next column starts after this column's widest label plus the label's
                        // left and right margins, which are 0 for labels set up by InitStatLabel.
                        nLeft01 += margin.Left + arrWidth[ nC ] + margin.Right;
                    }

                    nTop += labelHeight + margin.Bottom;
                }
            }
        }

        private void ShowDebugMenu(bool bCenterOnDebugBtn) {
            // Sets the check states from current values before showing, so the menu reflects the
            // live state each time it opens.
            mnuDebugDeleteDuplicates.Checked = !Wizard.fp.Debug_bLeaveDuplicates;
            mnuDebugTrial.Checked = (Globals.Lib.GetRest() != 0);
            // Both licence items are enabled only when GetRest(true) returns 0.
            mnuDebugTrial.Enabled = (Globals.Lib.GetRest( true ) == 0);
            mnuDebugTrial.Visible = true;
            mnuDebugActivated.Checked = (Globals.Lib.GetRest() == 0);
            mnuDebugActivated.Enabled = (Globals.Lib.GetRest( true ) == 0);
            mnuDebugActivated.Visible = true;
            mnuDebugHideConflicts.Checked = !m_bShowConflicts;
            mnuDebugShowConflicts.Checked = m_bShowConflicts;

            // Anchors the menu at the centre of the Debug button, or at the cursor;
            // OnWizardButtonClick always asks for the cursor.
            if( bCenterOnDebugBtn ) {
                ButtonBase btnDebug = m_wizard.GetWizardButton( EWizardButton.wbDebug );
                Point ptDebugBtnCenter = new Point( btnDebug.Width / 2, btnDebug.Height / 2 );
                mnuDebug.Show( btnDebug, ptDebugBtnCenter );
            } else {
                mnuDebug.Show( WinApi.GetCursorPos() );
            }
        }

        private void mnuDebugDeleteDuplicates_Click( object sender, EventArgs e ) {
            // CheckOnClick has already toggled Checked when Click is raised, so this reads the new
            // state.
            Wizard.fp.Debug_bLeaveDuplicates = !mnuDebugDeleteDuplicates.Checked;
        }

        private void mnuDebugTrial_Click( object sender, EventArgs e ) {
            // The page is rebuilt only when SetRest reports success.
            if( Globals.Lib.SetRest( 14 ) ) {
                InitPage();
            }
        }

        private void mnuDebugActivated_Click( object sender, EventArgs e ) {
            if( Globals.Lib.SetRest( 0 ) ) {
                InitPage();
            }
        }

        private void mnuDebugHideConflicts_Click( object sender, EventArgs e ) {
            // Changing the flag needs InitPage so that the counts and row visibility are
            // recomputed.
            m_bShowConflicts = false;
            InitPage();
        }

        private void mnuDebugShowConflicts_Click( object sender, EventArgs e ) {
            m_bShowConflicts = true;
            InitPage();
        }

        private void mnuDebugEditStats_Click( object sender, EventArgs e ) {
            FormDebugEditStats frm = new FormDebugEditStats();
            // Opens a modal dialog; the page is rebuilt after it closes, whatever the result.
            frm.ShowDialog( m_wizard );

            InitPage();
        }

    //--Public Methods

        public static bool ShowFoundJunks( CtlWizardBase wizard ) {
            // Refuses, with an assert, when there is no wizard or no found junk items; the caller
            // then gets false and no page change.
            if( (wizard == null) || (Wizard.fp.oFoundJunks == null) || (Wizard.fp.oFoundJunks.Items.Count == 0) ) {
                Globals.Log.Assert( false, "CtlWizardPageFinish.ShowFoundJunks", "0" );
                return false;
            }

            // The mode must be set before ShowNextPage so the target page sees junk processing.
            Wizard.fp.nMode = EWizardMode.JunkContacts;
            Wizard.fp.Progress_nMode = EProgressMode.epmProcessing;
            wizard.ShowNextPage( "junks", true );

            return true;
        }
        public static bool SearchSimilars( CtlWizardBase wizard ) {
            if( wizard == null ) {
                Globals.Log.Assert( false, "CtlWizardPageFinish.SearchSimilars", "0" );
                return false;
            }

            // Resets the progress mode to epmNone before the progress page starts the similar
            // search.
            Wizard.fp.nMode = EWizardMode.SimilarContacts;
            Wizard.fp.Progress_nMode = EProgressMode.epmNone;
            wizard.ShowNextPage( "progress", true );

            return true;
        }

    //--Public Override Methods

        public override bool OnWizardButtonClick( EWizardButton eBtn ) {
            // Returns true when the button was handled here. Back restarts with false and the
            // final Next restarts with true.
            switch( eBtn ) {
                case EWizardButton.wbBack: {
                    ((FormWizard2) m_wizard).RestartWizard( false );
                    return true;
                }
                case EWizardButton.wbNext: {
                    return OnNextClick();
                }
                case EWizardButton.wbDebug: {
                    ShowDebugMenu( false );
                    return true;
                }

                ////Custom Wizard Commands

                case EWizardButton.wbReviewAndMerge: {
                    OnReviewAndMerge();
                    return true;
                }
                case EWizardButton.wbSkip: {
                    OnSkip();
                    return true;
                }
                default :
                return false;
            }
        }

        private void OnSkip() {
            // Skip is only valid while Review-and-Merge is offered. It moves past the duplicates
            // to the found junks, or to the similar search when there are none.
            if( !IsReviewAndMergeAvailable ) {
                Globals.Log.Assert( false, "CtlWizardPageFinish.OnSkip", "IsReviewAndMergeAvailable" );
                return;
            }

            if( Wizard.fp.oFoundJunks != null && Wizard.fp.oFoundJunks.Items.Count > 0 ) {
                ShowFoundJunks( m_wizard );
            } else {
                SearchSimilars( m_wizard );
            }
        }
        private void OnReviewAndMerge() {
            bool bMergeAllScheduled = false;

            Globals.Log.Assert( IsReviewAndMergeAvailable, "CtlWizardPageFinish.OnReviewAndMerge", "IsReviewAndMergeAvailable" );

            // On an exception from the dialog, the finally block still reselects all groups before
            // the method returns.
            try {
                FormMergeContacts formMergeContacts = new FormMergeContacts();
                formMergeContacts.ShowDialog( m_wizard );
                bMergeAllScheduled = formMergeContacts.MergeAllScheduled;
            } catch ( Exception ex ) {
                Globals.Log.Error( "CtlWizardPageFinish.OnReviewAndMerge", ex );
                return;
            } finally {
                if( Wizard.fp.oFoundGroups != null ) {
                    // Every group is selected again after the dialog, so a later processing pass
                    // sees the full set.
                    Wizard.fp.oFoundGroups.SelectAll( true );
                }
            }

            try {
                if( bMergeAllScheduled ) {
                    // A scheduled merge-all goes straight to the Next action, which is DupsRemove
                    // here.
                    OnNextClick();
                } else {
                    // Runs only when no selectable groups remain; otherwise the page is left as it
                    // is. With unprocessed distribution lists the page is only refreshed.
                    // Otherwise the progress mode becomes epmProcessing, so InitPage then shows
                    // the DupsRemoved stats.
                    if( ( Wizard.fp.oFoundGroups == null ? 0 : Wizard.fp.oFoundGroups.Selectable4ProcessingCount( true ) ) <= 0 ) {
                        if( ( Wizard.fp.oFoundDLs == null ? 0 : Wizard.fp.oFoundDLs.UnProcessedCount ) > 0 ) {
                            InitPage();
                        } else {
                            Wizard.fp.Progress_nMode = EProgressMode.epmProcessing;
                            Wizard.Tools.PostProcessStats();

                            InitPage();
                        }
                    }
                }
            } catch( Exception ex ) {
                Globals.Log.Error( "CtlWizardPageFinish.OnReviewAndMerge", ex );
                return;
            }
        }
        private bool OnNextClick() {
            switch( PageAction ) {
                case EPageAction.DupsRemove: {
                    // A non-zero GetRest routes duplicate removal to the "freeversionprocess" page
                    // instead of "progress".
                    if( Globals.Lib.GetRest() != 0 ) {
                        m_wizard.ShowNextPage( "freeversionprocess", true );
                    } else {
                        m_wizard.ShowNextPage( "progress", true );
                    }
                    return true;
                }
                case EPageAction.ViewJunks: {
                    ShowFoundJunks( m_wizard );
                    return true;
                }
                case EPageAction.SearchSimilars: {
                    SearchSimilars( m_wizard );
                    return true;
                }
                case EPageAction.RestartWizard: {
                    ((FormWizard2) m_wizard).RestartWizard( true );
                    return true;
                }
                // Unexpected actions are logged but still reported as handled.
                default:
                Globals.Log.Assert( false, "CtlWizardPageFinish.OnNextClick", "284" );
                return true;
            }
        }

    //--Designer

        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Hidden control whose indexer supplies the localized strings. Its texts are loaded from
        /// resources in InitializeComponent.
        /// </summary>
        private CLangControl lang;
        private CtlFolder ctlFolder;
        private Label lblFolder;
        private Label lblNextHint;
        private Label lblStats;
        private Panel panStats;
        private Label lblStat_PossibleSimilarsFound_text;
        private Label lblStat_PossibleSimilarsFound_count;
        private CLinkLabel lblStat_DupsConflicts_text;
        private Label lblStat_DupsConflicts_count;
        private Label lblStat_DupsDeleted_text;
        private Label lblStat_DupsDeleted_count;
        private Label lblStat_SimilarsFound_text;
        private Label lblStat_SimilarsFound_count;
        private Label lblStat_SimilarsDeleted_text;
        private Label lblStat_SimilarsDeleted_count;
        private Label lblStat_SimilarsMerged_text;
        private Label lblStat_SimilarsMerged_count;
        private Label lblStat_JunksEdited_text;
        private Label lblStat_JunksEdited_count;
        private Label lblStat_JunksDeleted_text;
        private Label lblStat_JunksDeleted_count;
        private Label lblStat_JunksFound_text;
        private Label lblStat_JunksFound_count;
        private Label lblStat_DupsMerged_text;
        private Label lblStat_DupsMerged_count;
        private Label lblStat_DupsFound_text;
        private Label lblStat_DupsFound_count;
        private ContextMenuStrip mnuDebug;
        private ToolStripMenuItem mnuDebugTrial;
        private ToolStripMenuItem mnuDebugActivated;
        private ToolStripSeparator sepDebug1;
        private ToolStripMenuItem mnuDebugHideConflicts;
        private ToolStripMenuItem mnuDebugShowConflicts;
        private ToolStripSeparator sepDebug2;
        private ToolStripMenuItem mnuDebugEditStats;
        private ToolStripMenuItem mnuDebugDeleteDuplicates;
        private ToolStripSeparator toolStripSeparator1;
        /// <summary>
        /// lblFontNormal and lblFontBold are hidden template labels. Their fonts are shared by
        /// every stats label through panStats_SetBold and panStats2_UpdateLayout.
        /// </summary>
        private Label lblFontNormal;
        private Label lblFontBold;
        /// <summary>
        /// Second stats panel with processed/found lines, overlaid on panStats; the one not in use
        /// is moved off the control.
        /// </summary>
        private Panel panStats2;
        private Label lblStat2_Similars3_countFound;
        private Label lblStat2_Similars2_text;
        private Label lblStat2_Similars4_text;
        private Label lblStat2_Similars1_countProcessed;
        private Label lblStat2_Junks3_countFound;
        private Label lblStat2_Junks2_text;
        private Label lblStat2_Junks4_text;
        private Label lblStat2_Junks1_countProcessed;
        private Label lblStat2_Dups3_countFound;
        private Label lblStat2_Dups2_text;
        private Label lblStat2_Dups4_text;
        private Label lblStat2_Dups1_countProcessed;
        private PictureBox picBanner;

        protected override void Dispose( bool disposing ) {
            // Frees the container that owns the debug menu.
            if( disposing && ( components != null ) ) {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        /// <summary>
        /// Applies the common stats-label settings: bold font, AutoSize and a margin of 0,1,0,1.
        /// The layout methods read that margin from the template labels, and AutoSize makes the
        /// given size only a starting value.
        /// </summary>
        private static void InitStatLabel( Label label, string name, int x, int y, int width, int tabIndex, string text ) {
            label.AutoSize = true;
            label.Font = new Font( "Segoe UI", 12F, FontStyle.Bold, GraphicsUnit.Point, ( (byte)( 204 ) ) );
            label.Location = new Point( x, y );
            label.Margin = new Padding( 0, 1, 0, 1 );
            label.Name = name;
            label.Size = new Size( width, 21 );
            label.TabIndex = tabIndex;
            label.Text = text;
        }

        /// <summary>
        /// Gives each debug item the same size and wires its Click handler.
        /// </summary>
        private static void InitDebugMenuItem( ToolStripMenuItem item, string name, string text, EventHandler onClick ) {
            item.Name = name;
            item.Size = new Size( 165, 22 );
            item.Text = text;
            item.Click += onClick;
        }

        /// <summary>
        /// Creates every control and suspends layout while configuring them. The panels and labels
        /// are then added, and layout resumes at the end.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager( typeof( CtlWizard2PageDone ) );
            this.mnuDebug = new ContextMenuStrip( this.components );
            this.mnuDebugDeleteDuplicates = new ToolStripMenuItem();
            this.toolStripSeparator1 = new ToolStripSeparator();
            this.mnuDebugTrial = new ToolStripMenuItem();
            this.mnuDebugActivated = new ToolStripMenuItem();
            this.sepDebug1 = new ToolStripSeparator();
            this.mnuDebugHideConflicts = new ToolStripMenuItem();
            this.mnuDebugShowConflicts = new ToolStripMenuItem();
            this.sepDebug2 = new ToolStripSeparator();
            this.mnuDebugEditStats = new ToolStripMenuItem();
            this.picBanner = new PictureBox();
            this.panStats2 = new Panel();
            this.lblStat2_Similars3_countFound = new Label();
            this.lblStat2_Similars2_text = new Label();
            this.lblStat2_Similars4_text = new Label();
            this.lblStat2_Similars1_countProcessed = new Label();
            this.lblStat2_Junks3_countFound = new Label();
            this.lblStat2_Junks2_text = new Label();
            this.lblStat2_Junks4_text = new Label();
            this.lblStat2_Junks1_countProcessed = new Label();
            this.lblStat2_Dups3_countFound = new Label();
            this.lblStat2_Dups2_text = new Label();
            this.lblStat2_Dups4_text = new Label();
            this.lblStat2_Dups1_countProcessed = new Label();
            this.lang = new CLangControl();
            this.panStats = new Panel();
            this.lblFontNormal = new Label();
            this.lblFontBold = new Label();
            this.lblStat_PossibleSimilarsFound_text = new Label();
            this.lblStat_PossibleSimilarsFound_count = new Label();
            this.lblStat_DupsConflicts_text = new CLinkLabel();
            this.lblStat_DupsConflicts_count = new Label();
            this.lblStat_DupsDeleted_text = new Label();
            this.lblStat_DupsDeleted_count = new Label();
            this.lblStat_SimilarsFound_text = new Label();
            this.lblStat_SimilarsFound_count = new Label();
            this.lblStat_SimilarsDeleted_text = new Label();
            this.lblStat_SimilarsDeleted_count = new Label();
            this.lblStat_SimilarsMerged_text = new Label();
            this.lblStat_SimilarsMerged_count = new Label();
            this.lblStat_JunksEdited_text = new Label();
            this.lblStat_JunksEdited_count = new Label();
            this.lblStat_JunksDeleted_text = new Label();
            this.lblStat_JunksDeleted_count = new Label();
            this.lblStat_JunksFound_text = new Label();
            this.lblStat_JunksFound_count = new Label();
            this.lblStat_DupsMerged_text = new Label();
            this.lblStat_DupsMerged_count = new Label();
            this.lblStat_DupsFound_text = new Label();
            this.lblStat_DupsFound_count = new Label();
            this.lblStats = new Label();
            this.ctlFolder = new CtlFolder();
            this.lblFolder = new Label();
            this.lblNextHint = new Label();
            this.mnuDebug.SuspendLayout();
            ( (System.ComponentModel.ISupportInitialize)( this.picBanner ) ).BeginInit();
            this.panStats2.SuspendLayout();
            this.panStats.SuspendLayout();
            this.SuspendLayout();
            //
            // mnuDebug
            //
            this.mnuDebug.Items.AddRange( new ToolStripItem[] {
                this.mnuDebugDeleteDuplicates,
                this.toolStripSeparator1,
                this.mnuDebugTrial,
                this.mnuDebugActivated,
                this.sepDebug1,
                this.mnuDebugHideConflicts,
                this.mnuDebugShowConflicts,
                this.sepDebug2,
                this.mnuDebugEditStats } );
            this.mnuDebug.Name = "mnuDebug";
            this.mnuDebug.Size = new Size( 166, 154 );
            //
            // mnuDebugDeleteDuplicates
            //
            this.mnuDebugDeleteDuplicates.Checked = true;
            this.mnuDebugDeleteDuplicates.CheckOnClick = true;
            this.mnuDebugDeleteDuplicates.CheckState = CheckState.Checked;
            InitDebugMenuItem( this.mnuDebugDeleteDuplicates, "mnuDebugDeleteDuplicates", "Delete Duplicates", new EventHandler( this.mnuDebugDeleteDuplicates_Click ) );
            //
            // toolStripSeparator1
            //
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new Size( 162, 6 );
            //
            // mnuDebugTrial, mnuDebugActivated
            //
            InitDebugMenuItem( this.mnuDebugTrial, "mnuDebugTrial", "Trial", new EventHandler( this.mnuDebugTrial_Click ) );
            InitDebugMenuItem( this.mnuDebugActivated, "mnuDebugActivated", "Full version", new EventHandler( this.mnuDebugActivated_Click ) );
            //
            // sepDebug1
            //
            this.sepDebug1.Name = "sepDebug1";
            this.sepDebug1.Size = new Size( 162, 6 );
            //
            // mnuDebugHideConflicts, mnuDebugShowConflicts
            //
            InitDebugMenuItem( this.mnuDebugHideConflicts, "mnuDebugHideConflicts", "Hide Conflicts", new EventHandler( this.mnuDebugHideConflicts_Click ) );
            InitDebugMenuItem( this.mnuDebugShowConflicts, "mnuDebugShowConflicts", "Show Conflicts", new EventHandler( this.mnuDebugShowConflicts_Click ) );
            //
            // sepDebug2
            //
            this.sepDebug2.Name = "sepDebug2";
            this.sepDebug2.Size = new Size( 162, 6 );
            //
            // mnuDebugEditStats
            //
            InitDebugMenuItem( this.mnuDebugEditStats, "mnuDebugEditStats", "Edit Stats", new EventHandler( this.mnuDebugEditStats_Click ) );
            //
            // picBanner
            //
            this.picBanner.Dock = DockStyle.Bottom;
            this.picBanner.Image = Properties.Resources.FreeVersionBanner_784x80_EN;
            this.picBanner.Location = new Point( 0, 392 );
            this.picBanner.Name = "picBanner";
            this.picBanner.Size = new Size( 1784, 80 );
            this.picBanner.SizeMode = PictureBoxSizeMode.StretchImage;
            this.picBanner.TabIndex = 49;
            this.picBanner.TabStop = false;
            this.picBanner.Click += new EventHandler( this.picBanner_Click );
            //
            // panStats2
            //
            this.panStats2.BorderStyle = BorderStyle.FixedSingle;
            this.panStats2.Controls.Add( this.lblStat2_Similars3_countFound );
            this.panStats2.Controls.Add( this.lblStat2_Similars2_text );
            this.panStats2.Controls.Add( this.lblStat2_Similars4_text );
            this.panStats2.Controls.Add( this.lblStat2_Similars1_countProcessed );
            this.panStats2.Controls.Add( this.lblStat2_Junks3_countFound );
            this.panStats2.Controls.Add( this.lblStat2_Junks2_text );
            this.panStats2.Controls.Add( this.lblStat2_Junks4_text );
            this.panStats2.Controls.Add( this.lblStat2_Junks1_countProcessed );
            this.panStats2.Controls.Add( this.lblStat2_Dups3_countFound );
            this.panStats2.Controls.Add( this.lblStat2_Dups2_text );
            this.panStats2.Controls.Add( this.lblStat2_Dups4_text );
            this.panStats2.Controls.Add( this.lblStat2_Dups1_countProcessed );
            this.panStats2.Location = new Point( 401, 29 );
            this.panStats2.Name = "panStats2";
            this.panStats2.Size = new Size( 335, 137 );
            this.panStats2.TabIndex = 48;
            //
            // panStats2 labels
            //
            InitStatLabel( this.lblStat2_Similars3_countFound, "lblStat2_Similars3_countFound", 89, 47, 19, 59, "1" );
            InitStatLabel( this.lblStat2_Similars2_text, "lblStat2_Similars2_text", 33, 47, 56, 58, "out of" );
            InitStatLabel( this.lblStat2_Similars4_text, "lblStat2_Similars4_text", 108, 47, 206, 57, "Similar Contats Processed" );
            InitStatLabel( this.lblStat2_Similars1_countProcessed, "lblStat2_Similars1_countProcessed", 14, 47, 19, 56, "1" );
            InitStatLabel( this.lblStat2_Junks3_countFound, "lblStat2_Junks3_countFound", 89, 24, 19, 55, "1" );
            InitStatLabel( this.lblStat2_Junks2_text, "lblStat2_Junks2_text", 33, 24, 56, 54, "out of" );
            InitStatLabel( this.lblStat2_Junks4_text, "lblStat2_Junks4_text", 108, 24, 208, 53, "Junk Contact(s) Processed" );
            InitStatLabel( this.lblStat2_Junks1_countProcessed, "lblStat2_Junks1_countProcessed", 14, 24, 19, 52, "1" );
            InitStatLabel( this.lblStat2_Dups3_countFound, "lblStat2_Dups3_countFound", 89, 1, 19, 51, "1" );
            InitStatLabel( this.lblStat2_Dups2_text, "lblStat2_Dups2_text", 33, 1, 56, 50, "out of" );
            InitStatLabel( this.lblStat2_Dups4_text, "lblStat2_Dups4_text", 108, 1, 183, 45, "Duplicate(s) Processed" );
            InitStatLabel( this.lblStat2_Dups1_countProcessed, "lblStat2_Dups1_countProcessed", 14, 1, 19, 44, "1" );
            //
            // lang
            //
            this.lang.BackColor = Color.White;
            this.lang.Font = new Font( "Courier New", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ( (byte)( 204 ) ) );
            this.lang.Location = new Point( 974, 29 );
            this.lang.Margin = new Padding( 4, 3, 4, 3 );
            this.lang.Name = "lang";
            this.lang.Size = new Size( 670, 354 );
            this.lang.TabIndex = 39;
            this.lang.TextOffset = new Point( 0, 0 );
            this.lang.UnparsedTexts = ( (System.Collections.Generic.List<string>)( resources.GetObject( "lang.UnparsedTexts" ) ) );
            this.lang.Visible = false;
            //
            // panStats
            //
            this.panStats.BorderStyle = BorderStyle.FixedSingle;
            this.panStats.Controls.Add( this.lblFontNormal );
            this.panStats.Controls.Add( this.lblFontBold );
            this.panStats.Controls.Add( this.lblStat_PossibleSimilarsFound_text );
            this.panStats.Controls.Add( this.lblStat_PossibleSimilarsFound_count );
            this.panStats.Controls.Add( this.lblStat_DupsConflicts_text );
            this.panStats.Controls.Add( this.lblStat_DupsConflicts_count );
            this.panStats.Controls.Add( this.lblStat_DupsDeleted_text );
            this.panStats.Controls.Add( this.lblStat_DupsDeleted_count );
            this.panStats.Controls.Add( this.lblStat_SimilarsFound_text );
            this.panStats.Controls.Add( this.lblStat_SimilarsFound_count );
            this.panStats.Controls.Add( this.lblStat_SimilarsDeleted_text );
            this.panStats.Controls.Add( this.lblStat_SimilarsDeleted_count );
            this.panStats.Controls.Add( this.lblStat_SimilarsMerged_text );
            this.panStats.Controls.Add( this.lblStat_SimilarsMerged_count );
            this.panStats.Controls.Add( this.lblStat_JunksEdited_text );
            this.panStats.Controls.Add( this.lblStat_JunksEdited_count );
            this.panStats.Controls.Add( this.lblStat_JunksDeleted_text );
            this.panStats.Controls.Add( this.lblStat_JunksDeleted_count );
            this.panStats.Controls.Add( this.lblStat_JunksFound_text );
            this.panStats.Controls.Add( this.lblStat_JunksFound_count );
            this.panStats.Controls.Add( this.lblStat_DupsMerged_text );
            this.panStats.Controls.Add( this.lblStat_DupsMerged_count );
            this.panStats.Controls.Add( this.lblStat_DupsFound_text );
            this.panStats.Controls.Add( this.lblStat_DupsFound_count );
            this.panStats.Location = new Point( 73, 168 );
            this.panStats.Name = "panStats";
            this.panStats.Size = new Size( 663, 169 );
            this.panStats.TabIndex = 44;
            //
            // lblFontNormal
            //
            this.lblFontNormal.AutoSize = true;
            this.lblFontNormal.Font = new Font( "Segoe UI", 12F );
            this.lblFontNormal.Location = new Point( 529, 37 );
            this.lblFontNormal.Margin = new Padding( 3, 1, 3, 1 );
            this.lblFontNormal.Name = "lblFontNormal";
            this.lblFontNormal.Size = new Size( 72, 21 );
            this.lblFontNormal.TabIndex = 67;
            this.lblFontNormal.Text = "<BOLD>";
            this.lblFontNormal.Visible = false;
            //
            // lblFontBold
            //
            this.lblFontBold.AutoSize = true;
            this.lblFontBold.Font = new Font( "Segoe UI", 12F, FontStyle.Bold, GraphicsUnit.Point, ( (byte)( 204 ) ) );
            this.lblFontBold.Location = new Point( 529, 14 );
            this.lblFontBold.Margin = new Padding( 3, 1, 3, 1 );
            this.lblFontBold.Name = "lblFontBold";
            this.lblFontBold.Size = new Size( 74, 21 );
            this.lblFontBold.TabIndex = 66;
            this.lblFontBold.Text = "<BOLD>";
            this.lblFontBold.Visible = false;
            //
            // panStats labels
            //
            InitStatLabel( this.lblStat_PossibleSimilarsFound_text, "lblStat_PossibleSimilarsFound_text", 39, 162, 265, 65, "Possible Similar Contact(s) Found" );
            InitStatLabel( this.lblStat_PossibleSimilarsFound_count, "lblStat_PossibleSimilarsFound_count", 3, 162, 30, 64, ">1" );
            InitStatLabel( this.lblStat_DupsConflicts_text, "lblStat_DupsConflicts_text", 39, 70, 356, 51, "Duplicate(s) <link>Conflicts</link> Detected" );
            this.lblStat_DupsConflicts_text.LinkArea = new LinkArea( 0, 0 );
            this.lblStat_DupsConflicts_text.LinkClicked += new LinkLabelLinkClickedEventHandler( this.lblStat_DupsConflicts_text_LinkClicked );
            InitStatLabel( this.lblStat_DupsConflicts_count, "lblStat_DupsConflicts_count", 14, 70, 19, 50, "1" );
            InitStatLabel( this.lblStat_DupsDeleted_text, "lblStat_DupsDeleted_text", 38, 47, 167, 49, "Duplicate(s) Deleted" );
            InitStatLabel( this.lblStat_DupsDeleted_count, "lblStat_DupsDeleted_count", 14, 47, 19, 48, "1" );
            InitStatLabel( this.lblStat_SimilarsFound_text, "lblStat_SimilarsFound_text", 38, 185, 198, 59, "Similar Contact(s) Found" );
            InitStatLabel( this.lblStat_SimilarsFound_count, "lblStat_SimilarsFound_count", 14, 185, 19, 58, "1" );
            InitStatLabel( this.lblStat_SimilarsDeleted_text, "lblStat_SimilarsDeleted_text", 37, 231, 210, 63, "Similar Contact(s) Deleted" );
            InitStatLabel( this.lblStat_SimilarsDeleted_count, "lblStat_SimilarsDeleted_count", 14, 231, 19, 62, "1" );
            InitStatLabel( this.lblStat_SimilarsMerged_text, "lblStat_SimilarsMerged_text", 38, 208, 209, 61, "Similar Contact(s) Merged" );
            InitStatLabel( this.lblStat_SimilarsMerged_count, "lblStat_SimilarsMerged_count", 14, 208, 19, 60, "1" );
            InitStatLabel( this.lblStat_JunksEdited_text, "lblStat_JunksEdited_text", 39, 116, 181, 55, "Junk Contact(s) Edited" );
            InitStatLabel( this.lblStat_JunksEdited_count, "lblStat_JunksEdited_count", 14, 116, 19, 54, "1" );
            InitStatLabel( this.lblStat_JunksDeleted_text, "lblStat_JunksDeleted_text", 39, 139, 192, 57, "Junk Contact(s) Deleted" );
            InitStatLabel( this.lblStat_JunksDeleted_count, "lblStat_JunksDeleted_count", 14, 139, 19, 56, "1" );
            InitStatLabel( this.lblStat_JunksFound_text, "lblStat_JunksFound_text", 38, 93, 180, 53, "Junk Contact(s) Found" );
            InitStatLabel( this.lblStat_JunksFound_count, "lblStat_JunksFound_count", 14, 93, 19, 52, "1" );
            InitStatLabel( this.lblStat_DupsMerged_text, "lblStat_DupsMerged_text", 39, 24, 166, 47, "Duplicate(s) Merged" );
            InitStatLabel( this.lblStat_DupsMerged_count, "lblStat_DupsMerged_count", 14, 24, 19, 46, "1" );
            InitStatLabel( this.lblStat_DupsFound_text, "lblStat_DupsFound_text", 39, 1, 155, 45, "Duplicate(s) Found" );
            InitStatLabel( this.lblStat_DupsFound_count, "lblStat_DupsFound_count", 14, 1, 19, 44, "1" );
            //
            // lblStats
            //
            this.lblStats.AutoSize = true;
            this.lblStats.Location = new Point( 26, 138 );
            this.lblStats.Name = "lblStats";
            this.lblStats.Size = new Size( 83, 21 );
            this.lblStats.TabIndex = 41;
            this.lblStats.Text = "<lblStats>";
            //
            // ctlFolder
            //
            this.ctlFolder.BackColor = SystemColors.Window;
            this.ctlFolder.FolderFont = new Font( "Segoe UI", 12F, FontStyle.Regular, GraphicsUnit.Point, ( (byte)( 204 ) ) );
            this.ctlFolder.FolderPath = "Hello\\World";
            this.ctlFolder.Font = new Font( "Segoe UI", 12F, FontStyle.Regular, GraphicsUnit.Point, ( (byte)( 204 ) ) );
            this.ctlFolder.ItemType = 2;
            this.ctlFolder.Location = new Point( 30, 69 );
            this.ctlFolder.Margin = new Padding( 4, 3, 4, 3 );
            this.ctlFolder.Name = "ctlFolder";
            this.ctlFolder.Size = new Size( 728, 54 );
            this.ctlFolder.TabIndex = 1;
            this.ctlFolder.TabStop = false;
            //
            // lblFolder
            //
            this.lblFolder.AutoSize = true;
            this.lblFolder.Location = new Point( 26, 36 );
            this.lblFolder.Margin = new Padding( 4, 0, 4, 0 );
            this.lblFolder.Name = "lblFolder";
            this.lblFolder.Size = new Size( 93, 21 );
            this.lblFolder.TabIndex = 0;
            this.lblFolder.Text = "<lblFolder>";
            //
            // lblNextHint
            //
            this.lblNextHint.AutoSize = true;
            this.lblNextHint.Font = new Font( "Segoe UI", 12F, FontStyle.Regular, GraphicsUnit.Point, ( (byte)( 204 ) ) );
            this.lblNextHint.Location = new Point( 26, 341 );
            this.lblNextHint.Name = "lblNextHint";
            this.lblNextHint.Size = new Size( 147, 42 );
            this.lblNextHint.TabIndex = 24;
            this.lblNextHint.Text = "<lblNextHint.line1>\r\n<lblNextHint.line2>";
            //
            // CtlWizard2PageDone
            //
            this.AutoScaleMode = AutoScaleMode.None;
            this.BackColor = SystemColors.Window;
            this.BorderStyle = BorderStyle.FixedSingle;
            this.Controls.Add( this.picBanner );
            this.Controls.Add( this.panStats2 );
            this.Controls.Add( this.lang );
            this.Controls.Add( this.panStats );
            this.Controls.Add( this.lblStats );
            this.Controls.Add( this.ctlFolder );
            this.Controls.Add( this.lblFolder );
            this.Controls.Add( this.lblNextHint );
            this.Font = new Font( "Segoe UI", 12F, FontStyle.Regular, GraphicsUnit.Point, ( (byte)( 204 ) ) );
            this.Margin = new Padding( 4, 5, 4, 5 );
            this.Name = "CtlWizard2PageDone";
            this.Size = new Size( 1784, 472 );
            this.mnuDebug.ResumeLayout( false );
            ( (System.ComponentModel.ISupportInitialize)( this.picBanner ) ).EndInit();
            this.panStats2.ResumeLayout( false );
            this.panStats2.PerformLayout();
            this.panStats.ResumeLayout( false );
            this.panStats.PerformLayout();
            this.ResumeLayout( false );
            this.PerformLayout();
        }
    }
} // namespace
