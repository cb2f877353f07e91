/*
 * Builds the first wizard page, where the user chooses between an automatic and a manual way of
 * handling duplicates by clicking one of two command-link buttons. The host wizard calls
 * OnPageLocalized, OnPageEnter and OnPageLeave. Entering hides the shared Next button and leaving
 * shows it again, so this page moves on only through its own buttons. Button clicks go to the
 * empty virtual hooks OnAutoWizardClick and OnManualWizardClick, and the debug menu goes to
 * OnDebugSwitchToWizard; a subclass overrides these to choose what comes next. The free-version
 * banner and label show whenever GetRest returns non-zero, and PickFolder lets subclasses replace
 * the folder held in the wizard's shared state.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Windows.Forms;
using DuplicateRemover.Properties;
using Redemption;


namespace DuplicateRemover
{
	// ---------------------------------------------------------------------
	// class CtlWizardPageSelectorBase

	class CtlWizardPageSelectorBase : CtlWizardPageBase
	{
		#region Constants
		// ---------------------------------------------------------------------
		// Constants

		const string MODULENAME = "CtlWizardPageSelector.Base";
		#endregion


		#region Member CtlWizard
		// ---------------------------------------------------------------------
		// Member CtlWizard

		bool	m_iconsIntialized;
		#endregion


		#region Designer members
		// ---------------------------------------------------------------------
		// Designer members

		IContainer				components;
		/// <summary>
		/// Hidden control whose indexer supplies the page's localized strings, e.g. lang["textDR"]
		/// for the automatic button's caption.
		/// </summary>
		CLangControl			lang;
		Label					lblFreeVersion;
		ButtonCommandLinkLike	btnDK;
		ButtonCommandLinkLike	btnDR;
		PictureBox				picBanner;
		Label					lblTip;
		/// <summary>
		/// Debug context menu; it is created inside components, so Dispose releases it.
		/// </summary>
		ContextMenuStrip		mnuDebug;
		ToolStripMenuItem		mnuDebugSwitchToWizard1;
		ToolStripMenuItem		mnuDebugSwitchToWizard2;
		ToolStripMenuItem		mnuDebugSwitchToWizard3;
		#endregion


		// ---------------------------------------------------------------------
		// CtlWizardPageSelectorBase

		public CtlWizardPageSelectorBase	( CtlWizardBase wizard, string key ) : base( wizard, key )
		{
			// This call is required by the Windows Form Designer.
			InitializeComponent( );
		}

		// ---------------------------------------------------------------------
		// OnPageLocalized

		public override	void			OnPageLocalized		( )
		{
			// Any exception is logged and swallowed; properties set before the failing line keep
			// their new values and later ones keep the designer values.
			try
			{
				btnDR.Text		= lang["textDR"];
				btnDR.TextDesc	= lang["descDR"];
				btnDK.Text		= lang["textDK"];
				btnDK.TextDesc	= lang["descDK"];
				picBanner.Image	= FreeVersionBanner_784x80;
			}
			catch ( Exception ex )
			{
				Globals.Log.Error( "CtlWizardPageSelector.Base.OnPageLocalized", ex );
			}
		}

		// ---------------------------------------------------------------------
		// OnPageEnter

		public override	void			OnPageEnter			( )
		{
			try
			{
				m_wizard.Text		= lang["FormCaption"];

				// The Next button is hidden and disabled because the choice on this page is made
				// with btnDR and btnDK; OnPageLeave restores it.
				ButtonBase	btnNext	= m_wizard.GetWizardButton( EWizardButton.wbNext );
				btnNext.Visible	= false;
				btnNext.Enabled	= false;

				m_wizard.UpdateLayout( );

				UpdateTrialControls( );

				// Icons are built only on the first entry; the flag is set before the work, so if
				// loading an icon throws, later entries do not retry it.
				if ( !m_iconsIntialized )
				{
					m_iconsIntialized = true;

					// A 48x48 size passed through WinApi.Scale; the Icon constructor takes the
					// image in each icon resource that best matches that size.
					Size	IconSize	= WinApi.Scale( new Size( 48, 48 ) );
					Icon	Icon1		= new Icon( Resources.MAIN_ICON_LEFT_ALIGNED, IconSize );
					Icon	Icon2		= new Icon( Resources.ICO_ADVANCED_WIZARD, IconSize );

					btnDR.Icon		= Icon1;
					btnDK.Icon		= Icon2;
				}
			}
			catch ( Exception ex )
			{
				Globals.Log.Error( "CtlWizardPageSelector.Base.OnPageEnter", ex );
			}
		}

		// ---------------------------------------------------------------------
		// OnPageLeave

		public override	void			OnPageLeave			( bool bWizardClosing )
		{
			try
			{
				// When the wizard is closing, the Next button is left hidden and no relayout is
				// done.
				if ( !bWizardClosing )
				{
					ButtonBase	btnNext	= m_wizard.GetWizardButton( EWizardButton.wbNext );
					btnNext.Visible	= true;
					btnNext.Enabled	= true;

					m_wizard.UpdateLayout( );
				}
			}
			catch ( Exception ex )
			{
				Globals.Log.Error( "CtlWizardPageSelector.Base.OnPageLeave", ex );
			}
		}

		// ---------------------------------------------------------------------
		// OnActivateProduct

		public override	void			OnActivateProduct	( )
		{
			// Refreshes the free-version banner and label after product activation.
			UpdateTrialControls( );
		}

		// ---------------------------------------------------------------------
		// UpdateTrialControls

		void							UpdateTrialControls	( )
		{
			// A zero result from GetRest counts as licensed and hides both controls; any other
			// value, positive or negative, shows them.
			bool	IsLicensed	= Globals.Lib.GetRest( ) == 0;

			picBanner.Visible		= !IsLicensed;
			lblFreeVersion.Visible	= !IsLicensed;
		}

		// ---------------------------------------------------------------------
		// picBanner_Click

		void						picBanner_Click		( object sender, EventArgs e )
		{
			// Clicking the banner opens the online purchase, passing UIBanner as the UTM content
			// value.
			Globals.BuyOnline( EBuyOnlineUtmContent.UIBanner );
		}

		// ---------------------------------------------------------------------
		// btnDR_Click

		void						btnDR_Click			( object sender, EventArgs e )
		{
			// Forwards to the virtual hook; the base hook is empty, so the button does nothing
			// unless a subclass overrides it.
			OnAutoWizardClick( );
		}

		// ---------------------------------------------------------------------
		// btnDK_Click

		void						btnDK_Click			( object sender, EventArgs e )
		{
			OnManualWizardClick( );
		}

		// ---------------------------------------------------------------------
		// OnAutoWizardClick

		protected virtual void		OnAutoWizardClick	( )
		{
		}

		// ---------------------------------------------------------------------
		// OnManualWizardClick

		protected virtual void		OnManualWizardClick	( )
		{
		}

		// ---------------------------------------------------------------------
		// OnDebugSwitchToWizard

		protected virtual void		OnDebugSwitchToWizard( int iWizard )
		{
		}

		// ---------------------------------------------------------------------
		// PickFolder

		protected		bool		PickFolder	( )
		{
			// Declared outside the try so the finally block can release a folder that was picked
			// but not yet handed over.
			RDOFolder	oFolder	= null;
			try
			{
				oFolder	= Globals.PickFolder( Wizard.fp.RdoSession, Wizard.fp.oFolder, m_wizard.Handle,
					PickFolder4Team.EPickFolderFlags.pffDefaultDR,
					null );
				// A null result means no folder was chosen; the folder already in Wizard.fp stays
				// unchanged.
				if ( null == oFolder )
				{
					return false;
				}

				// The previously held folder is released before its reference is overwritten, so
				// the old COM object is not dropped without release.
				Globals.ReleaseCOM( Wizard.fp.oFolder );
				Wizard.fp.oFolder	= oFolder;
				// Clearing the local hands ownership to Wizard.fp; without this, the finally block
				// would release the folder that was just stored.
				oFolder			= null;

				return true;
			}
			catch ( Exception ex )
			{
				Globals.Log.Error( "CtlWizardPageSelector.Base.PickFolder", ex );
				return false;
			}
			finally
			{
				// Releases the picked folder only when it was not transferred, for example after
				// an exception between the pick and the hand-over.
				Globals.ReleaseCOM( oFolder );
			}
		}

		// ---------------------------------------------------------------------
		// OnWizardButtonClick

		public override	bool		OnWizardButtonClick( EWizardButton nBtn )
		{
			// The debug button opens a menu instead of navigating and returns true to mark the
			// click as handled; every other button goes to the base class.
			if ( EWizardButton.wbDebug == nBtn )
			{
				ButtonBase	btnDebug	= m_wizard.GetWizardButton( EWizardButton.wbDebug );

				// Each item is checked, and then disabled, when the host wizard is of its type, so
				// the menu never offers a switch to the current wizard.
				mnuDebugSwitchToWizard1.Checked		= m_wizard is FormWizard;
				mnuDebugSwitchToWizard1.Enabled		= !mnuDebugSwitchToWizard1.Checked;
				mnuDebugSwitchToWizard2.Checked		= m_wizard is FormWizard2;
				mnuDebugSwitchToWizard2.Enabled		= !mnuDebugSwitchToWizard2.Checked;
				mnuDebugSwitchToWizard3.Checked		= m_wizard is FormWizard3;
				mnuDebugSwitchToWizard3.Enabled		= !mnuDebugSwitchToWizard3.Checked;

				// Opens the menu at the centre of the debug button, in the button's own
				// coordinates.
				mnuDebug.Show( m_wizard.GetWizardButton( EWizardButton.wbDebug ),
					new Point( btnDebug.Width / 2, btnDebug.Height / 2 ) );

				return true;
			}

			return base.OnWizardButtonClick( nBtn );
		}

		// ---------------------------------------------------------------------
		// mnuDebugSwitchToWizard_Click

		void						mnuDebugSwitchToWizard_Click( object sender, EventArgs e )
		{
			// One handler serves all three items; the sender decides which number is passed to
			// OnDebugSwitchToWizard.
			if ( sender == mnuDebugSwitchToWizard1 )
			{
				OnDebugSwitchToWizard( 1 );
			}
			else
			if ( sender == mnuDebugSwitchToWizard2 )
			{
				OnDebugSwitchToWizard( 2 );
			}
			else
			if ( sender == mnuDebugSwitchToWizard3 )
			{
				OnDebugSwitchToWizard( 3 );
			}
			else
			{
				// An unknown sender only raises the logged assertion; no switch happens.
				Globals.Log.Assert( false, MODULENAME, "mnuDebugSwitchToWizard_Click( sender )" );
			}
		}

		// ---------------------------------------------------------------------
		// Dispose

		protected override	void	Dispose		( bool disposing )
		{
			// components holds mnuDebug, so disposing it releases the context menu.
			if ( disposing && components != null )
			{
				components.Dispose( );
			}
			base.Dispose( disposing );
		}

		// ---------------------------------------------------------------------
		// InitializeComponent

		void						InitializeComponent	( )
		{
			// BeginInit and SuspendLayout below pair with EndInit and ResumeLayout at the end, so
			// no layout runs while properties are set.
			this.components		= new Container( );
			ComponentResourceManager	resources	= new ComponentResourceManager( typeof( CtlWizardPageSelectorBase ) );
			this.lang						= new CLangControl( );
			this.lblFreeVersion				= new Label( );
			this.btnDK						= new ButtonCommandLinkLike( );
			this.btnDR						= new ButtonCommandLinkLike( );
			this.picBanner					= new PictureBox( );
			this.lblTip						= new Label( );
			// Passing components places the menu in the container that Dispose clears.
			this.mnuDebug					= new ContextMenuStrip( this.components );
			this.mnuDebugSwitchToWizard1	= new ToolStripMenuItem( );
			this.mnuDebugSwitchToWizard2	= new ToolStripMenuItem( );
			this.mnuDebugSwitchToWizard3	= new ToolStripMenuItem( );
			( ( ISupportInitialize )( this.picBanner ) ).BeginInit( );
			this.mnuDebug.SuspendLayout( );
			this.SuspendLayout( );
			//
			// lang
			//
			this.lang.BackColor			= Color.White;
			this.lang.Font				= new Font( "Courier New", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ( ( byte )( 204 ) ) );
			this.lang.Location			= new Point( 381, 31 );
			this.lang.Name				= "lang";
			this.lang.Size				= new Size( 401, 77 );
			this.lang.TabIndex			= 48;
			this.lang.TextOffset		= new Point( 0, 0 );
			this.lang.UnparsedTexts		= ( ( List<string> )( resources.GetObject( "lang.UnparsedTexts" ) ) );
			// The language control stays hidden; it only supplies strings to the code through its
			// indexer.
			this.lang.Visible			= false;
			//
			// lblFreeVersion
			//
			this.lblFreeVersion.AutoSize	= true;
			this.lblFreeVersion.Location	= new Point( 49, 327 );
			this.lblFreeVersion.Margin		= new Padding( 3, 15, 3, 0 );
			this.lblFreeVersion.Name		= "lblFreeVersion";
			this.lblFreeVersion.Size		= new Size( 521, 42 );
			this.lblFreeVersion.TabIndex	= 49;
			this.lblFreeVersion.Text		= "The Free version of Duplicate Remover only allows you to view duplicates.\r\nTo merge or remove Duplicates, please purchase the Full version.";
			//
			// btnDK
			//
			this.btnDK.BackColor	= SystemColors.Window;
			this.btnDK.Font			= new Font( "Segoe UI", 12F, FontStyle.Regular, GraphicsUnit.Point, ( ( byte )( 204 ) ) );
			this.btnDK.FontDesc		= new Font( "Segoe UI", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ( ( byte )( 204 ) ) );
			// Designer icon; OnPageEnter replaces it with a scaled one on the first entry.
			this.btnDK.Icon			= ( ( Icon )( resources.GetObject( "btnDK.Icon" ) ) );
			this.btnDK.Location		= new Point( 53, 202 );
			this.btnDK.Margin		= new Padding( 3, 20, 3, 0 );
			this.btnDK.Name			= "btnDK";
			this.btnDK.Padding		= new Padding( 8, 0, 8, 0 );
			this.btnDK.Size			= new Size( 591, 110 );
			this.btnDK.TabIndex		= 47;
			this.btnDK.Text			= "Manually";
			this.btnDK.TextDesc		= "Select multiple folders.\nReview every duplicate before processing.";
			this.btnDK.Click		+= new EventHandler( this.btnDK_Click );
			//
			// btnDR
			//
			this.btnDR.BackColor	= SystemColors.Window;
			this.btnDR.Font			= new Font( "Segoe UI", 12F, FontStyle.Regular, GraphicsUnit.Point, ( ( byte )( 204 ) ) );
			this.btnDR.FontDesc		= new Font( "Segoe UI", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ( ( byte )( 204 ) ) );
			this.btnDR.Icon			= ( ( Icon )( resources.GetObject( "btnDR.Icon" ) ) );
			this.btnDR.Location		= new Point( 53, 72 );
			this.btnDR.Margin		= new Padding( 3, 20, 3, 0 );
			this.btnDR.Name			= "btnDR";
			this.btnDR.Padding		= new Padding( 8, 0, 8, 0 );
			this.btnDR.Size			= new Size( 591, 110 );
			this.btnDR.TabIndex		= 46;
			this.btnDR.Text			= "Automatically";
			this.btnDR.TextDesc		= "Find and process duplicates in one folder.";
			this.btnDR.Click		+= new EventHandler( this.btnDR_Click );
			//
			// picBanner
			//
			this.picBanner.Cursor		= Cursors.Hand;
			// Docked to the bottom edge, so it stays below the buttons when the page is resized;
			// OnPageLocalized replaces its image.
			this.picBanner.Dock			= DockStyle.Bottom;
			this.picBanner.Image		= Resources.FreeVersionBanner_784x80_EN;
			this.picBanner.Location		= new Point( 0, 392 );
			this.picBanner.Name			= "picBanner";
			this.picBanner.Size			= new Size( 784, 80 );
			this.picBanner.SizeMode		= PictureBoxSizeMode.StretchImage;
			this.picBanner.TabIndex		= 45;
			this.picBanner.TabStop		= false;
			this.picBanner.Click		+= new EventHandler( this.picBanner_Click );
			//
			// lblTip
			//
			this.lblTip.AutoSize	= true;
			this.lblTip.Location	= new Point( 49, 31 );
			this.lblTip.Name		= "lblTip";
			this.lblTip.Size		= new Size( 301, 21 );
			this.lblTip.TabIndex	= 44;
			this.lblTip.Text		= "Select the method of removing duplicates:";
			//
			// mnuDebug
			//
			this.mnuDebug.Items.AddRange( new ToolStripItem[] {
				this.mnuDebugSwitchToWizard1,
				this.mnuDebugSwitchToWizard2,
				this.mnuDebugSwitchToWizard3 } );
			this.mnuDebug.Name		= "mnuDebug";
			this.mnuDebug.Size		= new Size( 249, 92 );
			//
			// mnuDebugSwitchToWizard1
			//
			this.mnuDebugSwitchToWizard1.Name	= "mnuDebugSwitchToWizard1";
			this.mnuDebugSwitchToWizard1.Size	= new Size( 248, 22 );
			this.mnuDebugSwitchToWizard1.Text	= "Wizard 1 (Auto for non-contacts)";
			this.mnuDebugSwitchToWizard1.Click	+= new EventHandler( this.mnuDebugSwitchToWizard_Click );
			//
			// mnuDebugSwitchToWizard2
			//
			this.mnuDebugSwitchToWizard2.Name	= "mnuDebugSwitchToWizard2";
			this.mnuDebugSwitchToWizard2.Size	= new Size( 248, 22 );
			this.mnuDebugSwitchToWizard2.Text	= "Wizard 2 (Auto for contacts)";
			this.mnuDebugSwitchToWizard2.Click	+= new EventHandler( this.mnuDebugSwitchToWizard_Click );
			//
			// mnuDebugSwitchToWizard3
			//
			this.mnuDebugSwitchToWizard3.Name	= "mnuDebugSwitchToWizard3";
			this.mnuDebugSwitchToWizard3.Size	= new Size( 248, 22 );
			this.mnuDebugSwitchToWizard3.Text	= "Wizard 3 (Manual)";
			this.mnuDebugSwitchToWizard3.Click	+= new EventHandler( this.mnuDebugSwitchToWizard_Click );
			//
			// CtlWizardPageSelectorBase
			//
			this.AutoScaleMode	= AutoScaleMode.None;
			this.BackColor		= SystemColors.Window;
			this.BorderStyle	= BorderStyle.FixedSingle;
			this.Controls.Add( this.lang );
			this.Controls.Add( this.lblFreeVersion );
			this.Controls.Add( this.btnDK );
			this.Controls.Add( this.btnDR );
			this.Controls.Add( this.picBanner );
			this.Controls.Add( this.lblTip );
			this.Font			= new Font( "Segoe UI", 12F, FontStyle.Regular, GraphicsUnit.Point, ( ( byte )( 204 ) ) );
			this.Margin			= new Padding( 4, 5, 4, 5 );
			this.Name			= "CtlWizardPageSelectorBase";
			this.Size			= new Size( 784, 472 );
			( ( ISupportInitialize )( this.picBanner ) ).EndInit( );
			this.mnuDebug.ResumeLayout( false );
			this.ResumeLayout( false );
			// Applies the layout that was suspended above, now that all controls have been added.
			this.PerformLayout( );
		}
	}
}
