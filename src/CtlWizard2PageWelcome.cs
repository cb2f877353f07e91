/*
 * Drives the second wizard's welcome page. It picks the contacts folder to scan, shows that folder
 * on the page, builds a folder profile for it, and then either starts the scan or hands over to
 * the first wizard. OnPageEnter resolves Wizard.fp.oFolder, builds m_profile, restyles the Next
 * button, saves the back-button state and arms a one-shot timer; OnPageLeave restores what was
 * saved. The timer tick shows the debug menu once and reconciles the folder with the active
 * explorer's folder. Trial state comes from Globals.Lib.GetRest(), where zero is read as the full
 * version.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Redemption;
using LIB = Redemption;
using PickFolder4Team;
using System.Drawing;

// Disable "Missing XML comment for publicly visible type or member" warnings
#pragma warning disable 1591

namespace DuplicateRemover
{
internal partial class CtlWizard2PageWelcome : CtlWizardPageBase
{
	/// <summary>
	/// Also assigned to the control's Name in InitializeComponent.
	/// </summary>
	private const string dbgMODULENAME = "CtlWizard2PageWelcome";
	/// <summary>
	/// Set by m_profile_SetFolder and passed to Wizard.DR.Init and the debug profile dialog; it
	/// keeps its previous value when the folder is rejected or building fails.
	/// </summary>
	private CProfile m_profile;
	string btnOutlook_TextFormat;
	/// <summary>
	/// Next button props saved on entry for OnPageLeave to restore; null means there is nothing to
	/// restore.
	/// </summary>
	CtlWizardBase.TWizardButtonProps m_propsNext;
	/// <summary>
	/// Wizard's classic back-button flag as it was before this page forced it on; null when nothing
	/// is saved.
	/// </summary>
	bool? m_btnBackClassic_ForceVisible;

	/// <summary>
	/// Конструктор
	/// </summary>
	public CtlWizard2PageWelcome(CtlWizardBase wizard, string key)
		: base(wizard, key)
	{
		// Must come first, since every control field used below is created here.
		InitializeComponent();

		// Clears the placeholder path set in the designer, so no folder shows until OnPageEnter
		// fills it.
		ctlFolder.FolderPath = "";

		// Debug runs with the debug button start with duplicates kept; mnuDebug_Show shows this as
		// "Delete Duplicates" unchecked.
		if (Globals.IsDebug && Globals.Options.DebugButton)
		{
			Wizard.fp.Debug_bLeaveDuplicates = true;
		}

		// Hand cursor marks the banner as clickable; picBanner_Click handles it.
		picBanner.Cursor = WinApi.CursorHand;
	}

	//*************************************************************************

	#region > Обработчики событий страницы
	/// <summary>
	/// Действия, выполняемые после установки языка
	/// </summary>
	public override void OnPageLocalized()
	{
		// Read after localisation so the template holds the translated caption.
		btnOutlook_TextFormat = btnOutlook.Text;

		string sProductName = Globals.Lang["LID_PRODUCT_NAME"];
		// Replaces {PN} with the localized product name; a repeat call changes nothing because the
		// token is already gone.
		lblInfo_full.Text = (lblInfo_full.Text ?? "").Replace("{PN}", sProductName);
		lblInfo_trial.Text = (lblInfo_trial.Text ?? "").Replace("{PN}", sProductName);
		// Overrides the designer image with the banner shared by the base class.
		picBanner.Image = CtlWizardPageBase.FreeVersionBanner_784x80;
	}

	//*************************************************************************

	public override void OnPageEnter()
	{
		// The page expects Normal mode; the assert only logs and execution continues.
		Globals.Log.Assert(Wizard.fp.nMode == EWizardMode.Normal, "CtlWizard2PageWelcome.OnPageEnter", "SimilarContactsSel");
		try
		{
			#region > Определяем "основную" папку
			try
			{
				// A carried-over folder whose default item type is not contacts is released and
				// dropped, so the block below substitutes the default contacts folder.
				if (Wizard.fp.oFolder != null)
				{
					if (Globals.GetDefaultItemType(Wizard.fp.oFolder) != LIB.rdoItemType.olContactItem)
					{
						Globals.ReleaseCOM(Wizard.fp.oFolder, true);
						Wizard.fp.oFolder = null;
					}
				}

				// Если папка не указана или её тип неподходящий
				if (Wizard.fp.oFolder == null)
				{
					// If this throws, the error is logged and oFolder stays null, so no profile is
					// built below.
					Wizard.fp.oFolder = Wizard.fp.RdoSession.GetDefaultFolder(LIB.rdoDefaultFolders.olFolderContacts);
				}
			}
			catch (System.Exception e)
			{
				Globals.Log.Error("CtlWizard2PageWelcome.OnPageEnter.ContactFolder", e);
			}

			#endregion

			// Runs even with no folder; the path is then empty and the button caption falls back
			// to "Outlook".
			ctlFolder_Refresh();
			if (Wizard.fp.oFolder != null)
			{
				m_profile_SetFolder(Wizard.fp.oFolder);
			}

			Button btnNext = (Button)m_wizard.GetWizardButton(EWizardButton.wbNext);
			this.m_wizard.Text = this.lang[@"FormCaption"].Replace("{PN}", Globals.Lang["LID_PRODUCT_NAME"]);
			// Captured before the button is restyled; OnPageLeave passes it back to
			// SetWizardButtonProps.
			this.m_propsNext = this.m_wizard.GetWizardButtonProps(EWizardButton.wbNext);
			btnNext.Font = new Font(btnNext.Font, FontStyle.Bold);
			btnNext.AutoSize = true;
			// Old flag saved, then forced true while this page is shown.
			m_btnBackClassic_ForceVisible = m_wizard.btnBackClassic_ForceVisible;
			m_wizard.btnBackClassic_ForceVisible = true;

			UpdateTrialControls();

			// Запускаем таймер, чтобы показать отладочное меню и проверить выбранную папку
			tmrRun.Enabled = true;
		}
		catch (System.Exception e)
		{
			Globals.Log.Error("CtlWizard2PageWelcome.OnPageEnter", e);
		}
	}

	//*************************************************************************

	public override void OnPageLeave(bool bWizardClosing)
	{
		// When the wizard is closing, nothing is restored.
		if (!bWizardClosing)
		{
			if (m_propsNext != null)
			{
				m_wizard.SetWizardButtonProps(EWizardButton.wbNext, m_propsNext);
				m_propsNext = null;
			}
			if (m_btnBackClassic_ForceVisible.HasValue)
			{
				m_wizard.btnBackClassic_ForceVisible = m_btnBackClassic_ForceVisible.Value;
				m_btnBackClassic_ForceVisible = null;
			}
			m_wizard.UpdateLayout();
		}
	}
	#endregion

	private void UpdateTrialControls()
	{
		// Zero rest means paid; any non-zero value, such as the 14 set by the debug menu, means
		// trial.
		var bPaidVersion = Globals.Lib.GetRest() == 0;
		
		lblInfo_full.Visible = bPaidVersion;
		lblInfo_trial.Visible = !bPaidVersion;
		picBanner.Visible = !bPaidVersion;
		m_wizard.GetWizardButton(EWizardButton.wbActivate).Visible = !bPaidVersion;
		// Label comes from the page's own lang table, padded with two spaces on each side.
		m_wizard.GetWizardButton(EWizardButton.wbNext).Text = "  " + lang[bPaidVersion ? "RunFull" : "RunTrial"] + "  ";
		m_wizard.UpdateLayout();
	}

	//*************************************************************************

	private void tmrRun_Tick(object sender, EventArgs ea)
	{
		// Disabled first, so each OnPageEnter yields one tick; the 1 ms interval makes it fire
		// soon after entry returns.
		tmrRun.Enabled = false;
		// The flag is cleared, so the debug menu pops up at most once, and never in silent mode.
		if (Wizard.fp.Welcome_bShowDebugMenu && !Wizard.fp.bSilentMode)
		{
			Wizard.fp.Welcome_bShowDebugMenu = false;
			mnuDebug_Show(true);
			
		}

		if (Wizard.fp.nMode != EWizardMode.Normal)
		{
			return;
		}

		#region > Не сбросилась ли главная папка на ту, что мы запомнили при запуске формы
		// One-shot flag, cleared before the work so that an exception cannot make it run again.
		if (Wizard.fp.ActiveExplorer_bCheckFolderOnWelcome)
		{
			Wizard.fp.ActiveExplorer_bCheckFolderOnWelcome = false;

			var rdoFolder = (RDOFolder)null;
			try
			{
				var bPickNewFolder = false;
				rdoFolder = Globals.GetActiveExplorerFolder();
				// With no explorer folder the remembered IDs are cleared and bPickNewFolder stays
				// false, so the picker opens.
				if (rdoFolder == null)
				{
					Wizard.fp.ActiveExplorer_FolderEntryID = "";
					Wizard.fp.ActiveExplorer_FolderStoreID = "";
				}
				else if (rdoFolder.EntryID != Wizard.fp.ActiveExplorer_FolderEntryID || rdoFolder.StoreID != Wizard.fp.ActiveExplorer_FolderStoreID)
				{
					// Remembers the new explorer folder; it is adopted only if it is a supported
					// contacts folder that differs from the current oFolder.
					Wizard.fp.ActiveExplorer_FolderEntryID = rdoFolder.EntryID;
					Wizard.fp.ActiveExplorer_FolderStoreID = rdoFolder.StoreID;
					if(Globals.SupportedFolder(rdoFolder) && Globals.IsContactFolder(rdoFolder))
					{
						if (Wizard.fp.oFolder == null)
						{
							bPickNewFolder = true;
						}
						else if (	Wizard.fp.ActiveExplorer_FolderEntryID != Wizard.fp.oFolder.EntryID || 
									Wizard.fp.ActiveExplorer_FolderStoreID != Wizard.fp.oFolder.StoreID)
						{
							bPickNewFolder = true;
						}
					}
				}

				if (bPickNewFolder)
				{
					// Ownership passes to Wizard.fp.oFolder; nulling rdoFolder keeps the finally
					// block from releasing it.
					Wizard.fp.oFolder = rdoFolder;
					m_profile_SetFolder(rdoFolder);
					ctlFolder_Refresh();
					rdoFolder = null;
				}
				else
				{
					// Any case that does not adopt the explorer folder ends in the pick dialog.
					ctlFolder_ShowPickDialog();
				}
			}
			catch (System.Exception e)
			{
				Globals.Log.Error("CtlWizard2PageWelcome.tmrRun_Tick", e);
			}
			finally
			{
				// Releases the explorer folder only when it was not adopted.
				Globals.ReleaseCOM(rdoFolder, true);
			}
		}
		#endregion
	}

	//*************************************************************************

	private void btnOutlook_Click(object sender, System.EventArgs e)
	{
		// The large button behaves exactly like Next.
		OnWizardButtonClick(EWizardButton.wbNext);
	}

	//*************************************************************************

	private void picBanner_Click(object sender, EventArgs e)
	{
		Globals.BuyOnline(EBuyOnlineUtmContent.UIBanner);
	}

	#region > Обработчики событий
	public override bool OnWizardButtonClick(EWizardButton nBtn)
	{
		try
		{
			if (nBtn == EWizardButton.wbNext)
			{
				#region > Check the selected folder
				bool bCheck = false;
				bCheck = Globals.SupportedFolder(Wizard.fp.oFolder);
				// In contacts-only mode, a supported folder must also be a contacts folder.
				if (bCheck && Globals.Options.WizardsSwitching == EWizardsSwitching.Disabled)
				{
					bCheck = Globals.IsContactFolder(Wizard.fp.oFolder);
				}
				if (!bCheck)
				{
					// Passing false keeps the picker from jumping to the first wizard's welcome
					// page; a cancelled or invalid pick stops here.
					bCheck = ctlFolder_ShowPickDialog(false);
				}
				if (!bCheck)
				{
					return true;
				}
				#endregion

				// A non-contacts folder with switching enabled is processed by the first wizard's
				// progress page instead.
				if (MustSwitchToWizard1)
				{
					SwitchToWizard1_Progress();
					return true;
				}

				Globals.Log.Assert(Wizard.fp.nMode == EWizardMode.Normal, "CtlWizard2PageWelcome.btnStart_Click.", "259");
				// The page advances only if Init succeeds; otherwise it stays put.
				if (Wizard.DR.Init(m_profile))
				{
                    Wizard.fp.Progress_nMode = EProgressMode.epmNone;
					m_wizard.ShowNextPage(@"progress", true);
				}

				return true;
			}

			if (nBtn == EWizardButton.wbDebug)
			{
				// Opened from the button bar, the menu appears at the cursor.
				mnuDebug_Show(false);
			}

		}
		catch (System.Exception e)
		{
			Globals.Log.Error("CtlWizard2PageWelcome.btnStart_Click.", e, nBtn.ToString());
		}
		// Reached for other buttons, after an exception, or by falling through from the debug
		// button.
		return false;
	}
	//*************************************************************************

	public override void OnWizardClosing(System.Object sender, System.Windows.Forms.FormClosingEventArgs e)
	{
	}

	//*************************************************************************

	#endregion

	//*************************************************************************

	public override void OnActivateProduct()
	{
		// Activation can switch the page from trial to full, so the dependent controls are
		// refreshed.
		UpdateTrialControls();
	}

	//*************************************************************************

	void ctlFolder_Refresh()
	{
		string sFolderPath = null;
		try
		{
			if (Wizard.fp.oFolder != null)
			{
				string sName = Wizard.fp.oFolder.Name;
			}
			sFolderPath = (Wizard.fp.oFolder == null ? "" : Globals.GetFolderPath(Wizard.fp.oFolder, true));
			ctlFolder.FolderPath = sFolderPath;
			ctlFolder.ItemType = (Wizard.fp.oFolder == null ? -1 : (int)Globals.GetDefaultItemType(Wizard.fp.oFolder));
		}
		catch (System.Exception e)
		{
			Globals.Log.Error("CtlWizard2PageWelcome.ctlFolder_Refresh", e);
		}

		// Trims leading backslashes: "\Contacts" becomes "Contacts" and "\\Store\Contacts" becomes
		// "Store\Contacts"; a bare "\\" is left as it is.
		if(sFolderPath != null && sFolderPath.Length >= 2 && sFolderPath[0] == '\\')
		{
			if(sFolderPath[1] != '\\')
			{
				sFolderPath = sFolderPath.Substring(1);
			}
			else if(sFolderPath.Length > 2)
			{
				sFolderPath = sFolderPath.Substring(2);
			}
		}
		if(sFolderPath != null && sFolderPath.Length > 128)
		{
			// Keeps the last 128 characters, so the shown path is at most 131 characters long
			// including "...".
			sFolderPath = "..." + sFolderPath.Substring(sFolderPath.Length - 128);
		}
		btnOutlook.Text = btnOutlook_TextFormat.Replace("%FOLDER%", !String.IsNullOrEmpty(sFolderPath) ? sFolderPath : "Outlook");
	}

	//*************************************************************************

	bool ctlFolder_ShowPickDialog(bool? pbCanSwitchToWizard1Welcome = null)
	{
		RDOFolder rdoFolder = null;
		// Contacts-only mode restricts the picker and rejects non-contacts folders afterwards.
		var isOnlyContactsMode = Globals.Options.WizardsSwitching == EWizardsSwitching.Disabled;
		// An explicit argument wins; otherwise switching is allowed only when the option is
		// OnPickFolder.
		var bCanSwitchToWizard1Welcome = pbCanSwitchToWizard1Welcome != null ? pbCanSwitchToWizard1Welcome.Value : Globals.Options.WizardsSwitching == EWizardsSwitching.OnPickFolder;

		try
		{
			#region >> Вызываем диалог выбора папки
			EPickFolderFlags nFlags = EPickFolderFlags.NEW_DESIGN |
				EPickFolderFlags.USE_HWND |
				EPickFolderFlags.ENABLEFS |
				(isOnlyContactsMode ? EPickFolderFlags.RESTRICTED : EPickFolderFlags.ALL);
			rdoFolder = Globals.PickFolder(Wizard.fp.RdoSession, Wizard.fp.oFolder, m_wizard.Handle, nFlags, null);
			// On cancel the current folder is left untouched.
			if (rdoFolder == null)
			{
				return false;
			}
			#endregion
			if(isOnlyContactsMode)
			{
				if (!Globals.IsContactFolder(rdoFolder))
				{
					// The rejected folder is released, the user is told why, and the old folder is
					// kept.
					Globals.ReleaseCOM(rdoFolder, true);
					rdoFolder = null;
					System.Windows.Forms.MessageBox.Show(Globals.Lang["LID_NEED_CONTACT_FOLDER"], Globals.Lang["LID_TITLE"]);
					return false;
				}
			}
			// The old folder is released before Wizard.fp takes ownership of the new one.
			Globals.ReleaseCOM(Wizard.fp.oFolder, true);
			Wizard.fp.oFolder = rdoFolder;
			m_profile_SetFolder(rdoFolder);
			ctlFolder_Refresh();
			if(bCanSwitchToWizard1Welcome && MustSwitchToWizard1)
			{
				this.SwitchToWizard1_Welcome();
			}
			return true;
		}
		catch (System.Exception e)
		{
			Globals.Log.Error("CtlWizard2PageWelcome.ctlFolder_ShowPickDialog", e);
		}
		return false;
	}

	//*************************************************************************

	bool m_profile_SetFolder(RDOFolder oFolder)
	{
		// Junk and similar-contacts modes build no profile, and m_profile keeps its old value.
		if (Wizard.fp.nMode == EWizardMode.JunkContacts)
		{
			return false;
		}
		if (Wizard.fp.nMode == EWizardMode.SimilarContacts)
		{
			return false;
		}
		try
		{
			if (!Globals.SupportedFolder(oFolder))
			{
				return false;
			}

			// Обновляем профайл
			m_profile = Globals.ProfileTemplates.CreateFolderProfile(oFolder);
		}
		catch (System.Exception e)
		{
			Globals.Log.Error("CtlWizard2PageWelcome.m_profile_SetFolder", e);
			return false;
		}
		return true;
	}

	//*************************************************************************

	private void lnkSetFolder_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
	{
		ctlFolder_ShowPickDialog();
	}

	//*************************************************************************

	void mnuDebug_Show(bool bCenterOnDebugBtn)
	{
		// The check marks show the inverse of the debug flags.
		mnuDebugDeleteDuplicates.Checked = !Wizard.fp.Debug_bLeaveDuplicates;
		mnuDebugSkipDismissed.Checked = !Wizard.fp.Debug_bDontSkipDimissed;
		mnuDebugSimulateTV.Checked = Globals.Lib.GetRest() != 0;
		mnuDebugSimulateTV.Visible = true;
		// Both simulate items are enabled only when GetRest(true) returns zero.
		mnuDebugSimulateTV.Enabled = Globals.Lib.GetRest(true) == 0;
		mnuDebugSimulateFV.Checked = Globals.Lib.GetRest() == 0;
		mnuDebugSimulateFV.Visible = true;
		mnuDebugSimulateFV.Enabled = Globals.Lib.GetRest(true) == 0;
		// Offered only when the Vista back button and the regular back button are the same
		// control.
		mnuDebugBackBtn.Visible = m_wizard.GetWizardButton(EWizardButton.wbBackVista) == m_wizard.GetWizardButton(EWizardButton.wbBack);
		toolStripSeparator4.Visible = mnuDebugBackBtn.Visible;
		mnuDebugBackBtn.Checked = this.m_wizard.btnBackVista_ForceVisible;
		this.mnuDebugConfigProfile.Visible = !(Wizard.fp.nMode == EWizardMode.JunkContacts);
		// Centered on the debug button when the timer opens the menu, and at the cursor otherwise.
		if (bCenterOnDebugBtn)
		{
			var ctlDebug = m_wizard.GetWizardButton(EWizardButton.wbDebug);
			mnuDebug.Show(ctlDebug, new Point(ctlDebug.Width / 2, ctlDebug.Height / 2));
		}
		else
		{
			mnuDebug.Show(WinApi.GetCursorPos());
		}
	}

	private void mnuDebugConfigProfile_Click(object sender, EventArgs ea)
	{
		// Does nothing while no profile exists.
		if (m_profile != null)
		{
			try
			{
				FormDebugConfigProfile frm = new FormDebugConfigProfile();
				frm.Init(m_profile);
				frm.ShowDialog(m_wizard);
			}
			catch (Exception e)
			{
				Globals.Log.Error("CtlWizard2PageWelcome.DebugConfigProfile", e);
			}
		}
	}

	private void mnuDebugDeleteDuplicates_Click(object sender, EventArgs e)
	{
		// CheckOnClick has already toggled Checked, so the flag follows the new state.
		Wizard.fp.Debug_bLeaveDuplicates = !mnuDebugDeleteDuplicates.Checked;
	}

	private void mnuDebugSkipDismissed_Click(object sender, EventArgs e)
	{
		Wizard.fp.Debug_bDontSkipDimissed = !mnuDebugSkipDismissed.Checked;
	}

	private void mnuDebugSimulateTV_Click(object sender, EventArgs e)
	{
		// Any non-zero rest reads as trial; controls refresh only if SetRest reports success.
		if (Globals.Lib.SetRest(14))
		{
			this.UpdateTrialControls();
		}
	}

	private void mnuDebugSimulateFV_Click(object sender, EventArgs e)
	{
		if (Globals.Lib.SetRest(0))
		{
			this.UpdateTrialControls();
		}
	}

	private void mnuDebugBackBtn_Click(object sender, EventArgs e)
	{
		// This item has no CheckOnClick, so Checked still holds the old state and the flag takes
		// its inverse.
		m_wizard.btnBackVista_ForceVisible = !mnuDebugBackBtn.Checked;
	}

	private void mnuDebugSizableWindow_Click(object sender, EventArgs e)
	{
		// Toggles between a sizable, maximizable frame and a fixed one.
		if(m_wizard.FormBorderStyle != FormBorderStyle.Sizable)
		{
			m_wizard.FormBorderStyle = FormBorderStyle.Sizable;
			m_wizard.MaximizeBox = true;
		}
		else
		{
			m_wizard.MaximizeBox = false;
			m_wizard.FormBorderStyle = FormBorderStyle.FixedSingle;
		}
	}

	bool MustSwitchToWizard1
	{
		get
		{
			// Switching never happens in contacts-only mode, and otherwise only for a non-null,
			// non-contacts folder.
			if(Globals.Options.WizardsSwitching == EWizardsSwitching.Disabled) return false;

			// Переходим на 1-й визард, только если выбрана не контактная папка
			if (Wizard.fp.oFolder != null && !Globals.IsContactFolder(Wizard.fp.oFolder)) return true;

			return false;
		}
	}

	public static bool SwitchToWizard1_Selector(FormWizard2 wizard)
	{
		// Bounds and the Vista back flag are read before CloseWizard so the first wizard opens in
		// the same place; the selector starts with an empty back stack.
		var rBounds = new Rectangle(wizard.Location, wizard.Size);
		var bBackVista = wizard.btnBackVista_ForceVisible;
		var labels = new Stack<string>();
		wizard.CloseWizard(false);
		Wizard.fp.eWizard = EWizard.FormWizard;
		Globals.frmDummy.ShowFormWizard("selector", labels, rBounds, null, bBackVista);

		return true;
	}

	private bool SwitchToWizard1_Welcome()
	{
		return SwitchToWizard1_Welcome((FormWizard2)m_wizard);
	}

	public static bool SwitchToWizard1_Welcome(FormWizard2 wizard)
	{
		var rBounds = new Rectangle(wizard.Location, wizard.Size);
		var bBackVista = wizard.btnBackVista_ForceVisible;
		// "selector" on the stack lets Back return from the welcome page to the selector.
		var labels = new Stack<String>(new[] { "selector" });
		wizard.CloseWizard(false);
		Wizard.fp.eWizard = EWizard.FormWizard;
		Globals.frmDummy.ShowFormWizard("welcome", labels, rBounds, null, bBackVista);

		return true;
	}

	private bool SwitchToWizard1_Progress()
	{
		var rBounds = new Rectangle(m_wizard.Location, m_wizard.Size);
		var bBackVista = m_wizard.btnBackVista_ForceVisible;

		// Both checks run before closing, so a false result leaves this wizard open.
		if (!Globals.SupportedFolder(Wizard.fp.oFolder)) return false;

		if (!Wizard.DR.Init(m_profile)) return false;

		((FormWizard2)m_wizard).CloseWizard(false);
		Wizard.fp.eWizard = EWizard.FormWizard;
		Globals.frmDummy.ShowFormWizard("progress", new Stack<string>(), rBounds, null, bBackVista);

		return true;
	}
}
}
