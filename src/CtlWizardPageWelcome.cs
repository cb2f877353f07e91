/*
 * Shows the wizard's welcome page, where the user sees and picks the folder to process; it sets
 * the caption, prompt and info labels and the Next button text for the current mode and activation
 * state. When Next is pressed, the folder is checked, the mode-specific Init runs, and on success
 * the wizard moves to the progress page. OnPageEnter saves the shared Next button's text, width
 * and font and the classic back button flag, and OnPageLeave puts them back. Work that needs the
 * page already on screen is deferred to a 1 ms timer tick: the silent-mode auto-start, the debug
 * menu and the active explorer folder check. The selected folder lives in Wizard.fp.oFolder and,
 * in Normal and MergeConflicts modes, is turned into m_profile; in Normal mode a contact folder
 * can hand control to FormWizard2, which gets this window's bounds.
 */
namespace DuplicateRemover
{
	using System;
	using System.Collections.Generic;
	using System.Drawing;
	using System.Windows.Forms;
	using PickFolder4Team;
	using Redemption;
	using JaldaRel.Licensing.Wrapper;

	internal partial class CtlWizardPageWelcome : CtlWizardPageBase
	{
		/// <summary>
		/// Module name passed to the logger for the Load message and for button-click errors.
		/// </summary>
		private const string dbgMODULENAME = "CtlWizardPageWelcome";

		/// <summary>
		/// Profile built from the selected folder by m_profile_SetFolder, passed to DR.Init and to
		/// the debug profile dialog, and dropped in OnPageLeave; it stays null in the two contact
		/// modes.
		/// </summary>
		private CProfile m_profile;
        /// <summary>
        /// Original Next button text, width and font, captured on entry so OnPageLeave can restore
        /// them; null means not captured yet.
        /// </summary>
        private string m_sNext;
        private int? m_nNextWidth;
        private Font m_fntNext;
        /// <summary>
        /// Previous classic back button flag, saved only in Normal mode; null tells OnPageLeave
        /// there is nothing to restore.
        /// </summary>
        private bool? m_btnBackClassic_ForceVisible;

		public CtlWizardPageWelcome( CtlWizardBase wizard, string key ):base( wizard, key )
		{
			InitializeComponent();
			// Clears the designer's sample path so nothing is shown until ctlFolder_Refresh runs
			// on page entry.
			ctlFolder.FolderPath = "";
            if (Globals.IsDebug && Globals.Options.DebugButton)
            {
                // In debug builds with the debug button option, duplicates are left in place by
                // default; the Delete Duplicates menu item shows and flips this flag.
                Wizard.fp.Debug_bLeaveDuplicates = true;
            }
            picBanner.Cursor = WinApi.CursorHand;
		}

        private void CtlWizardPageWelcome_Load( object sender, EventArgs e )
        {
            Globals.Log.Info3( dbgMODULENAME, "Load" );
        }

		public override void OnPageLocalized()
		{
			string sProductName = Globals.Lang[ "LID_PRODUCT_NAME" ];
			// Fills the {PN} placeholder with the product name; the ?? "" keeps Replace from
			// throwing when Text is null.
			lblInfoJC.Text = ( lblInfoJC.Text ?? "" ).Replace( "{PN}", sProductName ); 
			lblInfo_full.Text = ( lblInfo_full.Text ?? "" ).Replace( "{PN}", sProductName );
            lblInfo_trial.Text = (lblInfo_trial.Text ?? "").Replace("{PN}", sProductName);
            lblInfoSC.Text = (lblInfoSC.Text ?? "").Replace("{PN}", sProductName);

            picBanner.Image = FreeVersionBanner_784x80;
		}

		/// <summary>
		/// Modes that work only on contact folders, used to force, filter and check a contact
		/// folder.
		/// </summary>
		private bool ContactsFolderOnly { get { return Wizard.fp.nMode == EWizardMode.JunkContacts || Wizard.fp.nMode == EWizardMode.SimilarContacts || Wizard.fp.nMode == EWizardMode.SimilarContactsSel ; } }

		public override void OnPageEnter()
		{
            // The assert only logs; execution continues even in SimilarContactsSel mode.
            Globals.Log.Assert( Wizard.fp.nMode != EWizardMode.SimilarContactsSel, "CtlWizardPageWelcome.OnPageEnter", "SimilarContactsSel" );

			try
			{
				ButtonBase btnNext = m_wizard.GetWizardButton( EWizardButton.wbNext );
				// Each value is captured only while unset, so text or a font this page has already
				// changed is never taken as the original.
				if ( m_sNext == null ) m_sNext = btnNext.Text;
				if ( !m_nNextWidth.HasValue) m_nNextWidth = btnNext.Width;
                if (m_fntNext == null) m_fntNext = btnNext.Font;

                // Caption chosen per mode with {PN} filled in; any other mode just logs an assert
                // and keeps the current caption.
                if ( Wizard.fp.nMode == EWizardMode.Normal ) m_wizard.Text = lang[ "FormCaption" ].Replace( "{PN}", Globals.Lang[ "LID_PRODUCT_NAME" ] );
                else if (Wizard.fp.nMode == EWizardMode.JunkContacts) m_wizard.Text = lang["FormCaptionJC"].Replace("{PN}", Globals.Lang["LID_PRODUCT_NAME"]);
                else if (Wizard.fp.nMode == EWizardMode.MergeConflicts) m_wizard.Text = lang["FormCaptionMC"].Replace("{PN}", Globals.Lang["LID_PRODUCT_NAME"]);
                else if (Wizard.fp.nMode == EWizardMode.SimilarContacts) m_wizard.Text = lang["FormCaptionSC"].Replace("{PN}", Globals.Lang["LID_PRODUCT_NAME"]);
                else Globals.Log.Assert( false, "CtlWizardPageWelcome.OnPageEnter", "63" );

                // Only one of the four prompt labels matches a given mode; in other modes all four
                // are hidden.
                lblFolder.Visible = Wizard.fp.nMode == EWizardMode.Normal;
                lblFolderJC.Visible = Wizard.fp.nMode == EWizardMode.JunkContacts;
                lblFolderMC.Visible = Wizard.fp.nMode == EWizardMode.MergeConflicts;
                lblFolderSC.Visible = Wizard.fp.nMode == EWizardMode.SimilarContacts;

				// Bold font built from the saved original, so entering the page again does not
				// build on an already changed font.
				btnNext.Font = new Font( m_fntNext, FontStyle.Bold );
                if (Wizard.fp.nMode == EWizardMode.Normal)
                {
                    // Normal mode forces the classic back button visible and keeps the old value
                    // for OnPageLeave.
                    m_btnBackClassic_ForceVisible = m_wizard.btnBackClassic_ForceVisible;
                    m_wizard.btnBackClassic_ForceVisible = true;
                }
                else
                {
                    m_btnBackClassic_ForceVisible = null;
                }
                
                // Also sets the Next text and runs UpdateLayout, so it must follow the caption and
                // label setup.
                UpdateTrialControls();

				if ( ContactsFolderOnly )
				{
					try
					{
						// In contact-only modes a selected folder that is not a contact folder is
						// released and replaced by the default Contacts folder; a failure here is
						// logged and page entry goes on.
						if ( Wizard.fp.oFolder != null && Globals.GetDefaultItemType( Wizard.fp.oFolder ) != rdoItemType.olContactItem )
						{
							Globals.ReleaseCOM( Wizard.fp.oFolder, true );
							Wizard.fp.oFolder = null;
						}
						if ( Wizard.fp.oFolder == null ) Wizard.fp.oFolder = Wizard.fp.RdoSession.GetDefaultFolder( rdoDefaultFolders.olFolderContacts );
					}
					catch( Exception err )
					{
						Globals.Log.Error( "CtlWizardPageWelcome.OnPageEnter.ContactFolder", err );
					}
				}

				ctlFolder_Refresh();

				// OnPageLeave drops the profile, so it is rebuilt from the current folder on every
				// entry.
				if ( Wizard.fp.oFolder != null ) m_profile_SetFolder( Wizard.fp.oFolder );

                // The 1 ms timer runs OnAfterPageEnter from the message loop after this method
                // returns, so dialogs and the silent auto-click happen once the page is shown.
                tmrOnAfterPageEnter.Enabled = true;
			}
			catch( Exception err )
			{
				Globals.Log.Error( "CtlWizardPageWelcome.OnPageEnter", err );
			}
		}

        private void UpdateTrialControls()
        {
            // A GetRest result of 0 is read as activated; any other value gives the trial UI.
            bool bIsActivated = Globals.Lib.GetRest() == 0;// activated
            string sRunButton = "";

            ButtonBase btnNext = m_wizard.GetWizardButton(EWizardButton.wbNext);
            picBanner.Visible = !bIsActivated;
            // The full or trial info text is shown only in Normal and MergeConflicts modes; the
            // contact modes have their own labels regardless of activation.
            lblInfo_full.Visible = bIsActivated && (Wizard.fp.nMode == EWizardMode.Normal || Wizard.fp.nMode == EWizardMode.MergeConflicts);
            lblInfo_trial.Visible = !bIsActivated && (Wizard.fp.nMode == EWizardMode.Normal || Wizard.fp.nMode == EWizardMode.MergeConflicts);
            lblInfoJC.Visible = Wizard.fp.nMode == EWizardMode.JunkContacts;
            lblInfoSC.Visible = Wizard.fp.nMode == EWizardMode.SimilarContacts;
            if (Wizard.fp.nMode == EWizardMode.JunkContacts) sRunButton = lang["RunJC"];
            else if (Wizard.fp.nMode == EWizardMode.MergeConflicts) sRunButton = lang["RunFullMC"];
            else if (Wizard.fp.nMode == EWizardMode.Normal) sRunButton = lang[bIsActivated ? "RunFull" : "RunTrial"];
            else if (Wizard.fp.nMode == EWizardMode.SimilarContacts) sRunButton = lang["RunSC"];
            else Globals.Log.Assert(false, "CtlWizardPageWelcome.UpdateTrialControls", "121");
            // Example: Normal mode, not activated, gives lang["RunTrial"] padded with two spaces
            // on each side, and AutoSize then widens the button to fit.
            btnNext.Text = "  " + sRunButton + "  ";
            btnNext.AutoSize = true;

            ButtonBase btnActivate = m_wizard.GetWizardButton(EWizardButton.wbActivate);
            ButtonBase btnBack = m_wizard.GetWizardButton(EWizardButton.wbBack);
            btnActivate.Visible = !bIsActivated;
            ctlBackupFolder.Visible = false;

            // Layout must be recomputed before the button positions below are compared.
            m_wizard.UpdateLayout();

            // When Back is the classic button and, after layout, its left edge lies left of the
            // Activate button's right edge, Activate is hidden so the two do not overlap.
            if (btnBack.Enabled && btnBack.Handle == m_wizard.GetWizardButton(EWizardButton.wbBackClassic).Handle && btnBack.Left < btnActivate.Right)
            {
                btnActivate.Visible = false;
            }
        }
        
        private void OnAfterPageEnter(object sender, EventArgs ea)
        {
            // Disabled first so the tick runs only once per page entry.
            tmrOnAfterPageEnter.Enabled = false;

            // Silent mode skips all UI and presses Next at once; OnWizardButtonClick then either
            // proceeds or closes with an error result.
            if (Wizard.fp.bSilentMode)
            {
                this.OnWizardButtonClick(EWizardButton.wbNext);
                return;
            }
            
            if (Wizard.fp.Welcome_bShowDebugMenu)
            {
                // One-shot flag: it is cleared before the menu is shown, so the menu opens this
                // way once.
                Wizard.fp.Welcome_bShowDebugMenu = false;
                mnuDebug_Show(true);
            }

            // The active explorer folder check applies only to Normal mode.
            if (Wizard.fp.nMode != EWizardMode.Normal) return;

            if ( Wizard.fp.ActiveExplorer_bCheckFolderOnWelcome )
             {
                 // Cleared first, so the check runs only once even if it throws.
                 Wizard.fp.ActiveExplorer_bCheckFolderOnWelcome = false;
                 RDOFolder oFolder = null;
                 try
                 {
                     bool bSetFolder = false;
                     oFolder = Globals.GetActiveExplorerFolder();
                     // The last seen explorer folder ids are remembered; the explorer folder is
                     // adopted only when it differs from last time, is supported and differs from
                     // the current selection. Example: the same folder as on the last check leaves
                     // bSetFolder false, so the pick dialog opens instead.
                     if (oFolder == null)
                     {
                         Wizard.fp.ActiveExplorer_FolderEntryID = "";
                         Wizard.fp.ActiveExplorer_FolderStoreID = "";
                     }
                     else if (oFolder.EntryID != Wizard.fp.ActiveExplorer_FolderEntryID || oFolder.StoreID != Wizard.fp.ActiveExplorer_FolderStoreID)
                     {
                         Wizard.fp.ActiveExplorer_FolderEntryID = oFolder.EntryID;
                         Wizard.fp.ActiveExplorer_FolderStoreID = oFolder.StoreID;
                         if (Globals.SupportedFolder(oFolder))
                         {
	                         if ( Wizard.fp.oFolder == null ) 
                             {
                                 bSetFolder = true;
	                         }
                             else if (Wizard.fp.ActiveExplorer_FolderEntryID != Wizard.fp.oFolder.EntryID || Wizard.fp.ActiveExplorer_FolderStoreID != Wizard.fp.oFolder.StoreID)
                             {
                                 bSetFolder = true;
                             }
                         }
                     }

                     if (!bSetFolder)
                     {
                         ctlFolder_ShowPickDialog();
                     }
                     else
                     {
                         Wizard.fp.oFolder = oFolder;
                         m_profile_SetFolder(oFolder);
                         ctlFolder_Refresh();
                         // The folder now belongs to Wizard.fp.oFolder; clearing the local keeps
                         // the ReleaseCOM below from releasing it.
                         oFolder = null;
                     }
                 }
                 catch (Exception err)
                 {
                     Globals.Log.Error("CtlWizardPageWelcome.OnAfterPageEnter", err);
                 }
                 // Runs after the try, so a folder that was not adopted is released even when an
                 // exception was logged.
                 Globals.ReleaseCOM(oFolder, true);
             }
        }

        public override void OnPageLeave(bool bWizardClosing)
        {
			// When the wizard is closing the button restore is skipped, but the cached profile,
			// text and width are still cleared.
			if ( !bWizardClosing )
			{
				ButtonBase btnNext = m_wizard.GetWizardButton( EWizardButton.wbNext );
                if (m_sNext != null) btnNext.Text = m_sNext;
                if (m_fntNext != null) btnNext.Font = m_fntNext;
				if ( m_nNextWidth.HasValue ) btnNext.Width = m_nNextWidth.Value;
                // Restored only if this page changed it, then cleared so it is not applied twice.
                if (m_btnBackClassic_ForceVisible.HasValue)
                {
                    m_wizard.btnBackClassic_ForceVisible = m_btnBackClassic_ForceVisible.Value;
                    m_btnBackClassic_ForceVisible = null;
                }
				m_wizard.UpdateLayout();
			}       

			m_profile = null;
            m_sNext = null;
			m_nNextWidth = null;
        }

		public override bool OnWizardButtonClick( EWizardButton nBtn )
		{
			try
			{
                if (nBtn == EWizardButton.wbNext)
				{
					bool bSupportedFolder = false;
                    // Merge mode asks for confirmation unless silent; any answer other than Yes
                    // returns true without going on.
                    if (Wizard.fp.nMode == EWizardMode.MergeConflicts && !Wizard.fp.bSilentMode)
                    {
                        FormMergeWarning dlgMergeWarning = new FormMergeWarning();
                        if (dlgMergeWarning.ShowDialog(m_wizard) != DialogResult.Yes)
                        {
                            return true;
                        }
                    }


					// The folder must be supported and, in contact-only modes, also a contact
					// folder; interactive mode offers one pick dialog with wizard switching off
					// and then checks again.
					bSupportedFolder = Globals.SupportedFolder( Wizard.fp.oFolder );
					if ( bSupportedFolder  &&  ContactsFolderOnly )
					{
						bSupportedFolder = Globals.IsContactFolder( Wizard.fp.oFolder );
					}
					if ( !bSupportedFolder && !Wizard.fp.bSilentMode )
					{
						ctlFolder_ShowPickDialog( false );
						bSupportedFolder = Globals.SupportedFolder( Wizard.fp.oFolder );
						if ( bSupportedFolder  &&  ContactsFolderOnly )
						{
							bSupportedFolder = Globals.IsContactFolder( Wizard.fp.oFolder );
						}
					}
					if ( !bSupportedFolder )
					{
						// Silent mode records errUnsupportedFolder and closes; interactive mode
						// stays on the page.
						if ( Wizard.fp.bSilentMode )
						{
							Wizard.fp.eWizardResult = EWizardResult.errUnsupportedFolder;
							m_wizard.CloseAsync();
						}
						return true;
					}

                    // A contact folder in interactive Normal mode hands over to FormWizard2's
                    // progress page instead of continuing here.
                    if (MustSwitchToWizard2)
                    {
                        this.SwitchToWizard2_Progress();
                        return true;
                    }

					bool bOk = false;
					// Only a successful Init moves on; SimilarContactsSel and unknown modes leave
					// bOk false, so silent mode closes with errDRInit and interactive mode stays.
					switch ( Wizard.fp.nMode )
					{
						case EWizardMode.Normal:
                        case EWizardMode.MergeConflicts:
							bOk = Wizard.DR.Init( m_profile );
							break;

						case EWizardMode.JunkContacts:
							bOk = Wizard.JC.Init();
							break;

						case EWizardMode.SimilarContacts:
							bOk = Wizard.SC.Init();
							break;

                        case EWizardMode.SimilarContactsSel:
							Globals.Log.Assert( false, "CtlWizardPageWelcome.btnStart_Click.", "SimilarContactsSel" );
							break;

						default:
							Globals.Log.Assert( false, "CtlWizardPageWelcome.btnStart_Click.", "Wizard.fp.nMode" );
							break;
					}

					if ( bOk )
					{
						m_wizard.ShowNextPage( "progress", true );
					}
					else if ( Wizard.fp.bSilentMode )
					{
						Wizard.fp.eWizardResult = EWizardResult.errDRInit; 
						m_wizard.CloseAsync();
					}

					// Every Next click that gets this far returns true; other buttons, including
					// Debug, and any exception fall through to false.
					return true;
				}


            	if ( nBtn == EWizardButton.wbDebug )
				{    
                    mnuDebug_Show( false );
       		    } 
			}
            catch( Exception err )
            {
                Globals.Log.Error( dbgMODULENAME + ".btnStart_Click.", err, nBtn.ToString() );
            }
            return false;
		}

	    public override void OnWizardClosing( object sender, FormClosingEventArgs e )
	    {
	    }

		public override void OnActivateProduct()
		{
            // Re-runs the trial checks so the banner, info text and Activate button follow the new
            // activation state at once.
            UpdateTrialControls();
		}

		private void ctlFolder_Refresh()
		{
			try
			{
                // No folder gives an empty path and item type -1; contact-only modes assert that
                // the type is contact or -1.
                ctlFolder.FolderPath = Wizard.fp.oFolder == null ? "" : Globals.GetFolderPath( Wizard.fp.oFolder, true ) ;
                ctlFolder.ItemType = Wizard.fp.oFolder == null ? -1 : (int)Globals.GetDefaultItemType( Wizard.fp.oFolder );
                if (ContactsFolderOnly) Globals.Log.Assert(ctlFolder.ItemType == -1 || ctlFolder.ItemType == (int)rdoItemType.olContactItem, "CtlWizardPageWelcome.ctlFolder_Refresh", "332");
			}
			catch( Exception err )
			{
				Globals.Log.Error( "CtlWizardPageWelcome.ctlFolder_Refresh", err );
			}        
		}


		private void ctlFolder_ShowPickDialog( bool? pbCanSwitchToWizard2Welcome = null )
		{
			RDOFolder oFolder = null;
			// A null argument falls back to the WizardsSwitching option; OnWizardButtonClick
			// passes false, so that call never hands over to FormWizard2.
			bool bCanSwitchToWizard2 = pbCanSwitchToWizard2Welcome.HasValue ? pbCanSwitchToWizard2Welcome.Value : Globals.Options.WizardsSwitching == EWizardsSwitching.OnPickFolder;

			// Meant only for interactive use, since it opens a modal picker.
			Globals.Log.Assert( !Wizard.fp.bSilentMode, "CtlWizardPageWelcome.ctlFolder_PickDialog", "0" );
			try
			{
				// The picker opens at the current folder, is owned by the wizard window, and is
				// limited to contact folders in contact-only modes.
				oFolder = Globals.PickFolder( 
					Wizard.fp.RdoSession, 
					Wizard.fp.oFolder, 
					m_wizard.Handle, 
					EPickFolderFlags.resizable | EPickFolderFlags.repsysFolder | EPickFolderFlags.hidden | EPickFolderFlags.virtualFolder | EPickFolderFlags.unreadItems | EPickFolderFlags.newFolder | (ContactsFolderOnly ? EPickFolderFlags.contactFolderOnly : EPickFolderFlags.anyFolder), 
					null
					);
				// Cancel leaves the current selection and profile unchanged.
				if ( oFolder == null ) return;
				// The choice is checked again after the picker; a non-contact folder is released
				// and the user is told a contact folder is needed.
				if ( ContactsFolderOnly && !Globals.IsContactFolder( oFolder ) )
				{
					Globals.ReleaseCOM( oFolder, true );
					oFolder = null;
					MessageBox.Show( Globals.Lang[ "LID_NEED_CONTACT_FOLDER" ], Globals.Lang[ "LID_TITLE" ] );
					return;
				}

				// The previous folder is released before it is replaced, so the page keeps just
				// one folder reference.
				Globals.ReleaseCOM( Wizard.fp.oFolder, true );
				Wizard.fp.oFolder = oFolder;
				m_profile_SetFolder( oFolder );
				ctlFolder_Refresh();
                // Switching may close this wizard and open FormWizard2's welcome page when a
                // contact folder was picked in Normal mode.
                if (bCanSwitchToWizard2 && this.MustSwitchToWizard2)
                {
                    this.SwitchToWizard2_Welcome();
                }
			}
			catch( Exception err )
			{
				Globals.Log.Error( "CtlWizardPageWelcome.ctlFolder_PickDialog", err );
			}
		}

		/// <summary>
		/// Returns true only when a profile was built; contact modes, unsupported folders and
		/// exceptions return false and leave the previous m_profile in place.
		/// </summary>
		private bool m_profile_SetFolder( RDOFolder oFolder )
		{
			if ( Wizard.fp.nMode == EWizardMode.JunkContacts )
			{
				return false;
			}
            else if ( Wizard.fp.nMode == EWizardMode.SimilarContacts )
            {
                return false;
            }

            try
            {
                if (!Globals.SupportedFolder(oFolder))
                {
                    return false;
                }

                m_profile = Globals.ProfileTemplates.CreateFolderProfile( oFolder );
			}
			catch( Exception err )
			{
				Globals.Log.Error( "CtlWizardPageWelcome.m_profile_SetFolder", err );
				return false;
			}
			return true;
		}


		private void lnkSetFolder_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			ctlFolder_ShowPickDialog();
		}

        private void mnuDebug_Show(bool bCenterOnDebugBtn)
        {

            // Menu state is read fresh from the current values every time the menu opens.
            mnuDebugDeleteDuplicates.Checked = !Wizard.fp.Debug_bLeaveDuplicates;
            mnuDebugSimulateTV.Checked = Globals.Lib.GetRest() != 0;
            mnuDebugSimulateTV.Visible = true;
            // The trial and full simulation items can be clicked only when GetRest(true) returns
            // 0.
            mnuDebugSimulateTV.Enabled = Globals.Lib.GetRest(true ) == 0;
            mnuDebugSimulateFV.Checked = Globals.Lib.GetRest() == 0;
            mnuDebugSimulateFV.Visible = true;
            mnuDebugSimulateFV.Enabled = Globals.Lib.GetRest(true ) == 0;
            mnuDebugInstalledFB.Visible = false;
            // The back button item and its separator appear only when Back is the Vista button.
            mnuDebugBackBtn.Visible = m_wizard.GetWizardButton(EWizardButton.wbBackVista ) == m_wizard.GetWizardButton(EWizardButton.wbBack );
            toolStripSeparator4.Visible = mnuDebugBackBtn.Visible;
            mnuDebugBackBtn.Checked = m_wizard.btnBackVista_ForceVisible;
            mnuDebugConfigProfile.Visible = !(Wizard.fp.nMode == EWizardMode.JunkContacts);
            // Merge mode hides the trial and full simulation items and their separator.
            if (Wizard.fp.nMode == EWizardMode.MergeConflicts)
            {
                mnuDebugSimulateTV.Visible = false;
                mnuDebugSimulateFV.Visible = false;
                toolStripSeparator3.Visible = false;
            }

            // A click on the Debug button opens the menu at the cursor; the one-shot flag path
            // centres it on the Debug button.
            if (!bCenterOnDebugBtn)
            {
                mnuDebug.Show(WinApi.GetCursorPos());
                return;
            }

            ButtonBase btnDebug = m_wizard.GetWizardButton(EWizardButton.wbDebug );
            mnuDebug.Show(btnDebug, new Point(btnDebug.Width / 2, btnDebug.Height / 2));
			
        }

	    private void mnuDebugConfigProfile_Click(object sender, EventArgs ea)
	    {
		    // Does nothing when no profile exists, as in the contact modes.
		    if ( m_profile != null )
		    {
			    try
			    {
				    FormDebugConfigProfile frmDebugConfigProfile = new FormDebugConfigProfile();
				    frmDebugConfigProfile.Init( m_profile );
				    frmDebugConfigProfile.ShowDialog( m_wizard );
			    }
			    catch( Exception err )
			    {
				    Globals.Log.Error( "CtlWizardPageWelcome.DebugConfigProfile", err );
			    }
		    }
	    }

		private void mnuDebugDeleteDuplicates_Click(object sender, EventArgs e)
		{
			// CheckOnClick has already flipped Checked before Click fires, so the flag follows the
			// new check state.
			Wizard.fp.Debug_bLeaveDuplicates = !mnuDebugDeleteDuplicates.Checked;
		}

        private void mnuDebugSimulateTV_Click(object sender, EventArgs e)
        {
            // 14 is passed to simulate the trial and 0 the full version; controls are refreshed
            // only when SetRest returns true.
            if (Globals.Lib.SetRest(14))
            {
                UpdateTrialControls();
            }
        }

        private void mnuDebugSimulateFV_Click(object sender, EventArgs e)
        {
            if (Globals.Lib.SetRest(0))
            {
                UpdateTrialControls();
            }
        }

        private void mnuDebugInstalledFB_Click(object sender, EventArgs e)
        {
            UpdateTrialControls();
        }

        private void mnuDebugShowBackBtn_Click(object sender, EventArgs e)
        {
            // This item has no CheckOnClick, so Checked still shows the old state and the flag
            // becomes its inverse; mnuDebug_Show reads the flag back when the menu next opens.
            m_wizard.btnBackVista_ForceVisible = !mnuDebugBackBtn.Checked;
        }

        private void picBanner_Click(object sender, EventArgs e)
        {
            Globals.BuyOnline( EBuyOnlineUtmContent.UIBanner );
        }


        private bool MustSwitchToWizard2
        {
            // True only for interactive Normal mode with a contact folder selected and switching
            // not disabled.
            get { return !Wizard.fp.bSilentMode  &&  Globals.Options.WizardsSwitching != EWizardsSwitching.Disabled && Wizard.fp.nMode == EWizardMode.Normal  &&  Wizard.fp.oFolder != null  &&  Globals.IsContactFolder( Wizard.fp.oFolder ); }
        }
        
        public static bool SwitchToWizard2_Selector( FormWizard wizard )
        {
            // Bounds and the Vista back flag are captured before CloseWizard, then handed to
            // FormWizard2, which opens on the named page with the given stack.
            Rectangle rcDlg = new Rectangle( wizard.Location, wizard.Size );
            bool bBackVisible = wizard.btnBackVista_ForceVisible;

            Stack<string> stack = new Stack<string>();

            wizard.CloseWizard( false );
            Wizard.fp.eWizard = EWizard.FormWizard2;
            Globals.frmDummy.ShowFormWizard2( "selector", stack, rcDlg, null, bBackVisible);

            return true;
        }

        private bool SwitchToWizard2_Welcome()
        {
            return SwitchToWizard2_Welcome( (FormWizard)m_wizard );
        }
        
        public static bool SwitchToWizard2_Welcome( FormWizard wizard )
        {
            Rectangle rcDlg = new Rectangle(wizard.Location, wizard.Size);
            bool bBackVisible = wizard.btnBackVista_ForceVisible;

            // The stack is seeded with "selector", while the selector switch starts with an empty
            // stack.
            Stack<string> stack = new Stack<string>(new[] { "selector" });

            wizard.CloseWizard( false );
            Wizard.fp.eWizard = EWizard.FormWizard2;
            Globals.frmDummy.ShowFormWizard2( "welcome", stack, rcDlg, null, bBackVisible );

            return true;
        }

        private bool SwitchToWizard2_Progress()
        {
            Rectangle rcDlg = new Rectangle( m_wizard.Location, m_wizard.Size );
            bool bBackVisible = m_wizard.btnBackVista_ForceVisible;

            // The folder check and DR.Init run before the wizard is closed, so a failure returns
            // false and leaves this wizard open; OnWizardButtonClick ignores the result.
            if ( !Globals.SupportedFolder( Wizard.fp.oFolder ) ) return false;
            if ( !Wizard.DR.Init( m_profile ) ) return false;

            ( (FormWizard)m_wizard ).CloseWizard( false );
            Wizard.fp.eWizard = EWizard.FormWizard2;
            Globals.frmDummy.ShowFormWizard2( "progress", new Stack<string>(), rcDlg, null, bBackVisible );

            return true;
        }
	}
}
