/*
 * Completes the selector page for the first wizard. The automatic choice asks for a folder if none
 * is set, then either goes on to this wizard's welcome page or switches to the contacts wizard.
 * The manual choice closes this wizard and opens the manual one on the same screen area. The debug
 * menu can move to wizard 2 or 3 in the same ways.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Redemption;


namespace DuplicateRemover
{
	class CtlWizardPageSelector : CtlWizardPageSelectorBase
	{
		#region Constants
		// ---------------------------------------------------------------------
		// Constants

		const string MODULENAME = "CtlWizardPageSelector.1";
		#endregion


		// ---------------------------------------------------------------------
		// CtlWizardPageSelector.c-tor

		public CtlWizardPageSelector( CtlWizardBase wizard, string key ) : base( wizard, key )
		{
		}

		// ---------------------------------------------------------------------
		// OnAutoWizardClick

		protected override	void	OnAutoWizardClick		( )
		{
			try
			{
				// With no folder set yet, the folder picker is shown; cancelling it leaves the
				// user on this page.
				if ( null == Wizard.fp.oFolder )
				{
					if ( !PickFolder( ) )
					{
						return;
					}
				}

				// This switches to the contacts wizard only when switching is set to OnPickFolder, the
				// mode is Normal and the chosen folder is a contact folder; otherwise the auto
				// wizard continues on its welcome page.
				if ( EWizardsSwitching.OnPickFolder == Globals.Options.WizardsSwitching && EWizardMode.Normal == Wizard.fp.nMode
					&& null != Wizard.fp.oFolder && Globals.IsContactFolder( Wizard.fp.oFolder ) )
				{
					// m_wizard must be a FormWizard here; any other type throws
					// InvalidCastException, which is only logged.
					CtlWizardPageWelcome.SwitchToWizard2_Welcome( (FormWizard) m_wizard );
				}
				else
				{
					m_wizard.ShowNextPage( "welcome" );
				}
			}
			catch ( Exception ex )
			{
				Globals.Log.Error( "CtlWizardPageSelector.1.OnAutoWizardClick", ex );
			}
		}

		// ---------------------------------------------------------------------
		// OnManualWizardClick

		protected override	void	OnManualWizardClick		( )
		{
			SwitchToManualWizard( FormWizard3.EPageKey.Folders );
		}

		// ---------------------------------------------------------------------
		// SwitchToManualWizard

		void						SwitchToManualWizard	( FormWizard3.EPageKey page )
		{
			try
			{
				// Bounds, profile name and folder IDs are read before CloseWizard, so the new
				// wizard opens with the same position and context.
				Rectangle	rect			= new Rectangle( m_wizard.Location, m_wizard.Size );
				string		strProfileName	= Wizard.fp.RdoSession.ProfileName;
				EntryStoreID	Folder_ID		= Wizard.fp.oFolder_SafeID;
				EntryStoreID	ExplorerFolder_ID	= Wizard.fp.ActiveExplorer_FolderID;

				FormWizard	frm	= ( FormWizard )m_wizard;
				frm.CloseWizard( true );

				Globals.frmDummy.ShowFormWizard3( strProfileName, Folder_ID, ExplorerFolder_ID, Wizard.fp.tagWizard,
					page, null, null, rect );
			}
			catch ( Exception ex )
			{
				Globals.Log.Error( "CtlWizardPageSelector.1.SwitchToWizard3", ex );
			}
		}

		// ---------------------------------------------------------------------
		// OnDebugSwitchToWizard

		protected override	void	OnDebugSwitchToWizard( int iWizard )
		{
			try
			{
				if ( 2 == iWizard )
				{
					CtlWizardPageWelcome.SwitchToWizard2_Selector( (FormWizard) m_wizard );
				}
				else
				if ( 3 == iWizard )
				{
					SwitchToManualWizard( FormWizard3.EPageKey.Selector );
				}
				else
				{
					// Any number other than 2 or 3 throws and is only logged; item 1 is disabled
					// in the menu whenever the host is a FormWizard.
					throw new ArgumentException( );
				}
			}
			catch ( Exception ex )
			{
				Globals.Log.Error( "CtlWizardPageSelector.1.OnDebugSwitchToWizard", ex );
			}
		}
	}
}
