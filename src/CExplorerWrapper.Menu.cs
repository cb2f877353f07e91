/*
 * Adds this program's commands to one Outlook explorer window through the command bars, on Outlook
 * versions below 14. Init builds the menu at once; InitWaitActivate defers it, with the Connect
 * notification, to the first Activate event. The OnUpdate handler OnUpdateBars then adds the same
 * commands to a second popup, to a per-item-type menu matching the current folder, and to the
 * contacts context menu. Every button shares one click delegate, and OnClick chooses the action
 * from the button's Parameter string. Folder switches and selection changes show, hide, enable or
 * disable the contact-only buttons using the selection helpers at the end, and Done releases every
 * held COM object and clears the explorer.
 */
using System;
using System.Collections.Generic;
using Microsoft.Office.Interop.Outlook;
using Microsoft.Office.Core;

namespace DuplicateRemover
{
	#region CExplorerWrapper

	internal partial class CExplorerWrapper
	{
		#region private Members

		private const string dbgMODULENAME = "CExplorerWrapper";

		/// <summary>
		/// The wrapped explorer: set by Init or InitWaitActivate and cleared by Done, which is what
		/// IsValid reports.
		/// </summary>
		private Explorer m_explorer;
		/// <summary>
		/// Set by InitWaitActivate so that the first Activate event, not Init, builds the menu and
		/// notifies Connect; OnActivate clears it.
		/// </summary>
		private bool m_bWaitActivate = false;
		/// <summary>
		/// The event delegates are kept in fields so that DetachExplorerHandlers can remove the
		/// same instances; a null field means that subscription was never made or has already been
		/// removed.
		/// </summary>
		private ExplorerEvents_ActivateEventHandler m_delegateActivate = null;
		private ExplorerEvents_FolderSwitchEventHandler m_delegateFolderSwitch = null;
		private ExplorerEvents_SelectionChangeEventHandler m_delegateSelectionChange = null;
		private ExplorerEvents_CloseEventHandler m_delegateClose = null;
		// Кнопка меню и обработчики событий кнопки
		private CommandBars m_OutlookBars = null;
		/// <summary>
		/// Handler attached to m_OutlookBars.OnUpdate; DoneMenu removes it before releasing the
		/// bars.
		/// </summary>
		private _CommandBarsEvents_OnUpdateEventHandler m_delegateOnUpdate = null;
		/// <summary>
		/// One click delegate is attached to every button built here; OnClick tells the buttons
		/// apart by their Parameter, not by which field holds them.
		/// </summary>
		private _CommandBarButtonEvents_ClickEventHandler m_delegateClick = null;
		/// <summary>
		/// Quick button on the Standard toolbar; the fields after it, up to m_btnDEBUG_Merge, are
		/// the popup and buttons that CreateMenu builds on the menu bar.
		/// </summary>
		private CommandBarButton m_btnQuick = null;
		/// <summary>
		/// Menu bar popup; a non-null value makes CreateMenu return early, so the menu is built
		/// once per window.
		/// </summary>
		private CommandBarPopup m_mnu = null;
		private CommandBarButton m_btnQuick2 = null;
		private CommandBarButton m_btnJunkWizard = null;
		private CommandBarButton m_btnConflictsWizard = null;
		private CommandBarButton m_btnSimilarWizard = null;
		private CommandBarButton m_btnSimilarWizardSel = null;
		private CommandBarButton m_btnMergeContacts = null;
		private CommandBarButton m_btnBugReport = null;
		private CommandBarButton m_btnBuy = null;
		private CommandBarButton m_btnActivate = null;
		private CommandBarButton m_btnHelp = null;
		private CommandBarButton m_btnAbout = null;
		private CommandBarButton m_btnDEBUG = null;
		private CommandBarButton m_btnDEBUG_Merge = null;

		/// <summary>
		/// Popup placed inside the popup with Id 30003 by OnUpdateBars, holding its own copies of
		/// the wizard and contact buttons; a non-null value stops OnUpdateBars from building it
		/// again.
		/// </summary>
		private CommandBarPopup m_mnu2 = null;
		private CommandBarButton m_btnQuick3 = null;
		private CommandBarButton m_btnJunkWizard3 = null;
		private CommandBarButton m_btnConflictsWizard3 = null;
		private CommandBarButton m_btnSimilarWizard3 = null;
		private CommandBarButton m_btnSimilarWizardSel3 = null;
		private CommandBarButton m_btnMergeContacts3 = null;

		/// <summary>
		/// Per-item-type copies, filled by UpdateActionMenu through ref parameters, one set for
		/// each folder type that the switch in OnUpdateBars recognizes; a field left null lets a
		/// later OnUpdate add that button.
		/// </summary>
		private CommandBarButton m_btnQuick4Mail = null;
		private CommandBarButton m_btnQuick4Appt = null;
		private CommandBarButton m_btnQuick4Cont = null;
		private CommandBarButton m_btnQuick4Jrnl = null;
		private CommandBarButton m_btnQuick4Note = null;
		private CommandBarButton m_btnQuick4Task = null;
		private CommandBarButton m_btnJunkWizard4Mail = null;
		private CommandBarButton m_btnJunkWizard4Appt = null;
		private CommandBarButton m_btnJunkWizard4Cont = null;
		private CommandBarButton m_btnJunkWizard4Jrnl = null;
		private CommandBarButton m_btnJunkWizard4Note = null;
		private CommandBarButton m_btnJunkWizard4Task = null;
		private CommandBarButton m_btnConflictsWizard4Mail = null;
		private CommandBarButton m_btnConflictsWizard4Appt = null;
		private CommandBarButton m_btnConflictsWizard4Cont = null;
		private CommandBarButton m_btnConflictsWizard4Jrnl = null;
		private CommandBarButton m_btnConflictsWizard4Note = null;
		private CommandBarButton m_btnConflictsWizard4Task = null;
		private CommandBarButton m_btnSimilarWizard4Mail = null;
		private CommandBarButton m_btnSimilarWizard4Appt = null;
		private CommandBarButton m_btnSimilarWizard4Cont = null;
		private CommandBarButton m_btnSimilarWizard4Jrnl = null;
		private CommandBarButton m_btnSimilarWizard4Note = null;
		private CommandBarButton m_btnSimilarWizard4Task = null;
		/// <summary>
		/// Contact-only buttons, added only to the menu whose id is 30141, the id that the switch
		/// passes for contact folders.
		/// </summary>
		private CommandBarButton m_btnSimilarWizardSel4Cont = null;
		private CommandBarButton m_btnMergeContacts4Cont = null;

		/// <summary>
		/// Buttons in the context menu added by CreateContextMenu; a held reference is released
		/// before a new button replaces it.
		/// </summary>
		private CommandBarButton m_btnSimilarWizardCM = null;
		private CommandBarButton m_btnMergeContactsCM = null;
		/// <summary>
		/// Button returned by AddAboutMenuButton; it stays null when that method returns null.
		/// </summary>
		private CommandBarButton m_btnAboutL4T = null;
		#endregion

		#region Public methods
		/// <summary>
		/// True from InitWaitActivate until the first Activate event, that is, while the menu and
		/// the Connect notification are still deferred.
		/// </summary>
		public bool WaitingActivateEvent()
		{
			return m_bWaitActivate;
		}
		/// <summary>
		/// Returns false after Done, because Done clears m_explorer.
		/// </summary>
		public bool IsValid()
		{
			return (null != m_explorer);
		}

		/// <summary>
		/// The order matters: the menu objects and the OnUpdate handler go first, then the explorer
		/// events are removed while m_explorer is still set, because DetachExplorerHandlers casts
		/// m_explorer to remove them; only after that is the explorer released and cleared.
		/// </summary>
		public void Done()
		{
			DoneMenu();
			DetachExplorerHandlers();
			Globals.ReleaseCOM(m_explorer);
			m_explorer = null;
		}
		/// <summary>
		/// Initializes at once for an explorer that is ready: it hooks the events, which on
		/// versions below 14 also fetches the command bars, builds the menu there, and tells
		/// Connect about the window.
		/// </summary>
		public void Init(Explorer explorer)
		{
			m_bWaitActivate = false;
			m_explorer = explorer;
			AttachExplorerHandlers();

			// CreateMenu returns early while m_OutlookBars is null, and AttachExplorerHandlers
			// sets that field just above, so these two calls must keep this order.
			if (Globals.OutlookVersion < 14)
				CreateMenu();

			// сообщим о новом окне
			Connect.Instance.OnExplorerInit(this);
		}

		/// <summary>
		/// Deferred initialization: only the events are hooked now, and OnActivate does the menu
		/// and the Connect notification later.
		/// </summary>
		public void InitWaitActivate(Explorer explorer)
		{
			m_bWaitActivate = true;
			m_explorer = explorer;
			AttachExplorerHandlers();
		}
		#endregion

		#region EventHandlers

		/// <summary>
		/// Runs the deferred part of initialization a single time; later Activate events find
		/// m_bWaitActivate false and do nothing.
		/// </summary>
		private void OnActivate()
		{
			if (m_bWaitActivate)
			{
				// The flag is cleared before the build so that later Activate events skip this
				// block.
				m_bWaitActivate = false;

				if (Globals.OutlookVersion < 14)
					CreateMenu();

				// сообщим о новом окне
				Connect.Instance.OnExplorerInit(this);
			}
		}
		/// <summary>
		/// Done runs first, so the wrapper has let go of the explorer, its events and its menu
		/// objects before Connect handles the close.
		/// </summary>
		private void OnClose()
		{
			Done();
			Connect.Instance.OnExplorerClose();// Здесь должно быть последнее действие
		}
		/// <summary>
		/// The contact-only buttons in all three places (the menu bar popup, the second popup and
		/// the contacts action menu) are shown only when the new current folder holds contacts; the
		/// null checks skip copies that were never built. Exceptions are logged, not rethrown.
		/// </summary>
		private void OnFolderSwitch()
		{
			try
			{
				if (Globals.OutlookVersion < 14)
				{
					bool bVisible = IsContactsFolder(m_explorer);
					if (null != m_btnSimilarWizardSel)
						m_btnSimilarWizardSel.Visible = bVisible;
					if (null != m_btnSimilarWizardSel3)
						m_btnSimilarWizardSel3.Visible = bVisible;
					if (null != m_btnSimilarWizardSel4Cont)
						m_btnSimilarWizardSel4Cont.Visible = bVisible;
					if (null != m_btnMergeContacts)
						m_btnMergeContacts.Visible = bVisible;
					if (null != m_btnMergeContacts3)
						m_btnMergeContacts3.Visible = bVisible;
					if (null != m_btnMergeContacts4Cont)
						m_btnMergeContacts4Cont.Visible = bVisible;
				}

				// Connect is notified on every version, even where no buttons are updated.
				Connect.Instance.OnExplorerFolderSwitch(this);
			}
			catch (System.Exception ex)
			{
				Globals.Log.Error("CExplorerWrapper.OnFolderSwitch", ex);
			}
		}
		/// <summary>
		/// Search-from-selection buttons need exactly one selected item that is a contact; merge
		/// buttons need two or more contacts among the selected items. Example: one contact plus
		/// one mail item gives bOnlyOne false (the count is 2) and bTwoOrMoreSelected false (only
		/// one contact); three contacts give false and true.
		/// </summary>
		private void OnSelectionChange()
		{
			try
			{
				if (Globals.OutlookVersion < 14)
				{
					bool bOnlyOne = HasSingleSelectedContact(m_explorer);
					bool bTwoOrMoreSelected = HasTwoSelectedContacts(m_explorer);
					if (null != m_btnSimilarWizardSel)
						m_btnSimilarWizardSel.Enabled = bOnlyOne;
					if (null != m_btnSimilarWizardSel3)
						m_btnSimilarWizardSel3.Enabled = bOnlyOne;
					if (null != m_btnSimilarWizardSel4Cont)
						m_btnSimilarWizardSel4Cont.Enabled = bOnlyOne;
					if (null != m_btnMergeContacts)
						m_btnMergeContacts.Enabled = bTwoOrMoreSelected;
					if (null != m_btnMergeContacts3)
						m_btnMergeContacts3.Enabled = bTwoOrMoreSelected;
					if (null != m_btnMergeContacts4Cont)
						m_btnMergeContacts4Cont.Enabled = bTwoOrMoreSelected;
				}
				
				// As in OnFolderSwitch, Connect is notified whatever the Outlook version.
				Connect.Instance.OnExplorerSelectionChange(this);
			}
			catch (System.Exception ex)
			{
				Globals.Log.Error("CExplorerWrapper.OnSelectionChange", ex);
			}
		}
		#endregion

		#region private methods

		/// <summary>
		/// Removes each subscription only when its delegate field is set and then clears that
		/// field, so a second call, or a call after a partly failed attach, skips the missing ones;
		/// m_explorer must still be set whenever any field is non-null.
		/// </summary>
		private void DetachExplorerHandlers()
		{
			if (null != m_delegateActivate)
			{
				((ExplorerEvents_Event)m_explorer).Activate -= m_delegateActivate;
				Globals.ReleaseCOM(m_delegateActivate);
				m_delegateActivate = null;
			}
			if (null != m_delegateFolderSwitch)
			{
				((ExplorerEvents_Event)m_explorer).FolderSwitch -= m_delegateFolderSwitch;
				Globals.ReleaseCOM(m_delegateFolderSwitch);
				m_delegateFolderSwitch = null;
			}
			if (null != m_delegateSelectionChange)
			{
				((ExplorerEvents_Event)m_explorer).SelectionChange -= m_delegateSelectionChange;
				Globals.ReleaseCOM(m_delegateSelectionChange);
				m_delegateSelectionChange = null;
			}
			if (null != m_delegateClose)
			{
				((ExplorerEvents_Event)m_explorer).Close -= m_delegateClose;
				Globals.ReleaseCOM(m_delegateClose);
				m_delegateClose = null;
			}
		}

		/// <summary>
		/// Добавим кнопку "LID_BTN_ABOUT_L4T" в "braveBex About"
		/// </summary>
		/// <param name="explorer">Explorer</param>
		/// <param name="sParameter">Параметр кнопки</param>
		/// <returns>Кнопка</returns>
		private static CommandBarButton AddAboutMenuButton(Explorer explorer, string sParameter = null)
		{
			// Each intermediate COM object is held in a local so that the finally block can
			// release it whether or not an exception occurred; only the new button leaves this
			// method, and the caller keeps it.
			CommandBars tmpBars = null;
			CommandBar tmpBar = null;
			CommandBarPopup mnuAbout = null;
			CommandBar mnuAboutBar = null;
			CommandBarControls mnuAboutControls = null;
			CommandBarPopup btnAboutModif = null;
			CommandBarControls aboutModifControls = null;
			CommandBarButton btnAboutDR = null;

			// Outlook 2010, 2013
			if (Globals.OutlookVersion >= 14)
				return null;

			try
			{
				tmpBars = explorer.CommandBars;
				// Looks up the top-level control with Id 30010 on the menu bar; Recursive false
				// keeps the search out of nested popups.
				tmpBar = tmpBars["Menu Bar"];
				mnuAbout = tmpBar.FindControl(
					Type: System.Reflection.Missing.Value,
					Id: 30010,
					Tag: System.Reflection.Missing.Value,
					Visible: System.Reflection.Missing.Value,
					Recursive: false
				) as CommandBarPopup;
				// When no control with Id 30010 is found, the cast gives null and this line
				// throws; the outer catch logs it and the method returns null.
				mnuAboutBar = mnuAbout.CommandBar;
				mnuAboutControls = mnuAbout.Controls;

				// Lookup failures are swallowed, so a failed search falls through to creating the
				// tagged popup.
				try
				{
					btnAboutModif = mnuAboutBar.FindControl(
						Type: System.Reflection.Missing.Value,
						Id: System.Reflection.Missing.Value,
						Tag: "braveBex About",
						Visible: System.Reflection.Missing.Value,
						Recursive: System.Reflection.Missing.Value
					) as CommandBarPopup;
				}
				catch
				{
				}
				// The tagged popup is shared: if an earlier call already created it, the new
				// button is appended to that popup instead of creating a second one.
				if (null == btnAboutModif)
				{
					// Temporary: true marks the control for Office not to keep it after the
					// application closes, so it is created again on each run.
					btnAboutModif = mnuAboutControls.Add(
						Type: MsoControlType.msoControlPopup,
						Id: System.Reflection.Missing.Value,
						Parameter: System.Reflection.Missing.Value,
						Before: System.Reflection.Missing.Value,
						Temporary: true
					) as CommandBarPopup;
					btnAboutModif.Tag = "braveBex About";
					btnAboutModif.Caption = Globals.Lang["LID_MNU_ABOUT_L4T"];
				}

				aboutModifControls = btnAboutModif.Controls;
				btnAboutDR = aboutModifControls.Add(
						Type: MsoControlType.msoControlButton,
						Id: System.Reflection.Missing.Value,
						Parameter: System.Reflection.Missing.Value,
						Before: System.Reflection.Missing.Value,
						Temporary: true
					) as CommandBarButton;
				btnAboutDR.Style = MsoButtonStyle.msoButtonCaption;
				// The {PN} placeholder in the caption template is replaced with the product-name
				// string.
				btnAboutDR.Caption = Globals.Lang["LID_BTN_ABOUT_L4T"].Replace("{PN}", Globals.Lang["LID_PRODUCT_NAME"]);
				// Parameter is the string OnClick switches on, and CreateMenu passes "About". A
				// null argument becomes an empty string, which OnClick logs as a warning and
				// ignores.
				btnAboutDR.Parameter = (sParameter ?? string.Empty);
			}
			catch (System.Exception ex)
			{
				Globals.Log.Error("CExplorerWrapper.AddAboutMenuButton", ex);
			}
			finally
			{
				// Released innermost first; the returned button is not released here.
				Globals.ReleaseCOM(aboutModifControls);
				Globals.ReleaseCOM(btnAboutModif);
				Globals.ReleaseCOM(mnuAboutControls);
				Globals.ReleaseCOM(mnuAboutBar);
				Globals.ReleaseCOM(mnuAbout);
				Globals.ReleaseCOM(tmpBar);
				Globals.ReleaseCOM(tmpBars);
			}
			// Null on version 14 and above, or when any step before the button was created threw.
			// If a later property assignment threw, the partly set-up button is still returned.
			return btnAboutDR;
		}

		/// <summary>
		/// Adds the two contact buttons to the "Context Menu" bar, only for versions 10 to 13 and
		/// only while the current folder holds contacts. OnUpdateBars calls it on every bar update,
		/// and the tag lookups below keep it from adding the same buttons twice.
		/// </summary>
		private void CreateContextMenu()
		{
			CommandBar cmdBar = null;
			CommandBarButton btnSimilarWizardSel = null;
			CommandBarButton btnMergeContacts = null;
			// Holds the bar's Protection value; it is read and written back only inside the branch
			// that adds buttons.
			int dbgProtection;

			// для Outlook 2010 и 2013 не будем добавлять в контектстное меню
			if (Globals.OutlookVersion <= 9 || Globals.OutlookVersion >= 14)
				return;

			if (!IsContactsFolder(m_explorer))
				return;
			// Indexing a bar that does not exist throws; the exception is swallowed and handled
			// like a null bar.
			try
			{
				cmdBar = m_OutlookBars["Context Menu"];
			}
			catch
			{
			}
			if (null == cmdBar)
			{
				return;
			}
			try
			{
				// The tags mark buttons that this code added earlier; when both are found, nothing
				// is added.
				btnSimilarWizardSel = cmdBar.FindControl(Type: System.Reflection.Missing.Value, Id: System.Reflection.Missing.Value, Tag: "braveBex.DR.ContextMenu.SimilarWizardSel") as CommandBarButton;
				btnMergeContacts = cmdBar.FindControl(Type: System.Reflection.Missing.Value, Id: System.Reflection.Missing.Value, Tag: "braveBex.DR.ContextMenu.MergeContacts") as CommandBarButton;
				if ((null == btnSimilarWizardSel) || (null == btnMergeContacts))
				{
					// The loop stops at the first of these control ids found on the bar, and if
					// any one is present, no buttons are added.
					bool bExist = false;
					int[] arrCtrlId = new int[]
					{
						7887,
						1747,
						1880,
						1878,
						1746,
						1917,
						1916,
						2990
					};
					// GetLength(0) is the length of this one-dimensional array, 8 ids.
					for (int i = 0; !bExist && (i < arrCtrlId.GetLength(0)); i++)
					{
						CommandBarControl oControl = cmdBar.FindControl(Type: System.Reflection.Missing.Value, Id: arrCtrlId[i], Tag: System.Reflection.Missing.Value, Visible: System.Reflection.Missing.Value, Recursive: System.Reflection.Missing.Value);
						bExist = (oControl != null);
						// Only whether the control exists is used, so each found control is
						// released at once.
						Globals.ReleaseCOM(oControl);
					}
					if (!bExist)
					{
						// Сохраним старое значение Protection
						dbgProtection = (int)cmdBar.Protection;
						// Если Protection msoBarNoCustomize, то сбросим этот Protection, чтобы можно была работать с контрол независимо от результата присоединения в GUI COM-addin
						if ((int)MsoBarProtection.msoBarNoCustomize == ((int)MsoBarProtection.msoBarNoCustomize & dbgProtection))
						{
							// Clears just the no-customize bit. Subtraction has the same effect as
							// clearing the bit here because the test above proved the bit is set;
							// other protection flags stay as they were.
							dbgProtection -= ((int)MsoBarProtection.msoBarNoCustomize);
							cmdBar.Protection = (MsoBarProtection)dbgProtection;
						}
						if (null == btnSimilarWizardSel)
						{
							btnSimilarWizardSel = AddButton(cmdBar.Controls, Globals.Lang["LID_BTN_SIMILAR_WIZARD_SEL"], "SimilarWizardSel", Properties.Resources.BTN_SIMILAR_WIZARD_SEL, Properties.Resources.BTN_SIMILAR_WIZARD_SEL_MASK, 1701);
							btnSimilarWizardSel.Tag = "braveBex.DR.ContextMenu.SimilarWizardSel";	// по имени будем проверять, не создали ли мы уже кнопку в стандартном контекстном меню
							btnSimilarWizardSel.BeginGroup = true;
							// The initial enabled state is what OnSelectionChange would compute
							// for the current selection.
							btnSimilarWizardSel.Enabled = HasSingleSelectedContact(m_explorer);
							btnSimilarWizardSel.Click += m_delegateClick;
							// Any button held from an earlier creation is released before the
							// field takes the new one; the local is then set to null so that the
							// release at the end of the method does not release the stored button.
							Globals.ReleaseCOM(m_btnSimilarWizardCM);
							m_btnSimilarWizardCM = btnSimilarWizardSel;
							btnSimilarWizardSel = null;
						}
						if (null == btnMergeContacts)
						{
							btnMergeContacts = AddButton(cmdBar.Controls, Globals.Lang["RID_E_BTN_MERGE_CONTACTS"], "MergeContacts", Properties.Resources.BTN_MERGE_CONTACTS, Properties.Resources.BTN_MERGE_CONTACTS_MASK, 1701);
							btnMergeContacts.Tag = "braveBex.DR.ContextMenu.MergeContacts";	// по имени будем проверять, не создали ли мы уже кнопку в стандартном контекстном меню
							btnMergeContacts.BeginGroup = false;
							btnMergeContacts.Enabled = HasTwoSelectedContacts(m_explorer);
							btnMergeContacts.Click += m_delegateClick;
							Globals.ReleaseCOM(m_btnMergeContactsCM);
							m_btnMergeContactsCM = btnMergeContacts;
							btnMergeContacts = null;
						}
						// Writes dbgProtection back to the bar; after the subtraction above, this
						// is the value without the no-customize bit.
						cmdBar.Protection = (MsoBarProtection)dbgProtection;
					}
				}
			}
			catch (System.Exception ex)
			{
				Globals.Log.Error("CExplorerWrapper.CreateContextMenu", ex);
			}
			// These locals are non-null here only for buttons found by tag, or for a new button
			// that an exception kept from being moved into its field.
			Globals.ReleaseCOM(btnSimilarWizardSel);
			Globals.ReleaseCOM(btnMergeContacts);
			Globals.ReleaseCOM(cmdBar);
		}

		/// <summary>
		/// Builds the program's own controls once per window: the Quick button on the "Standard"
		/// toolbar; a menu in the "Menu Bar" before Help (Id 30010) with the wizards, the contact
		/// entries (shown in a contacts folder, enabled by the selection as in OnFolderSwitch and
		/// OnSelectionChange), report, purchase, activation (while not activated), help and about,
		/// and the debug entries when the DebugButton option is on; and the about entry of
		/// AddAboutMenuButton. A part that fails is logged and the rest is still built.
		/// </summary>
		private void CreateMenu()
		{
			CommandBar barStandard = null;
			CommandBar barMenu = null;
			CommandBarControl mnuHelp = null;
			CommandBarControls oControls = null;

			// m_OutlookBars is set only by AttachExplorerHandlers, and a non-null m_mnu means the
			// menu already exists, so calls before the bars are fetched or after a successful
			// build do nothing.
			if ((null == m_OutlookBars) || (null != m_mnu))
				return;
			try
			{
				barStandard = m_OutlookBars["Standard"];
				m_btnQuick = AddQuickButton(barStandard.Controls, true, 0);
				m_btnQuick.Click += m_delegateClick;
			}
			catch (System.Exception ex)
			{
				Globals.Log.Error("CExplorerWrapper.CreateMenu", ex, "Standard");
			}
			// The menu bar part has its own try, so it still runs when the Standard toolbar part
			// fails, and its errors are logged with the "Menu Bar" context.
			try
			{
				barMenu = m_OutlookBars["Menu Bar"];
				mnuHelp = barMenu.FindControl(
					Type: System.Reflection.Missing.Value,
					Id: 30010,
					Tag: System.Reflection.Missing.Value,
					Visible: System.Reflection.Missing.Value,
					Recursive: false
				);
				// Before takes the found control's Index, so the popup goes just before it; when
				// the lookup returns null, Missing appends the popup at the end of the bar.
				m_mnu = barMenu.Controls.Add(
						Type: MsoControlType.msoControlPopup,
						Id: System.Reflection.Missing.Value,
						Parameter: System.Reflection.Missing.Value,
						Before: (null == mnuHelp) ? System.Reflection.Missing.Value : (object)mnuHelp.Index,
						Temporary: true
					) as CommandBarPopup;
				m_mnu.Caption = Globals.Lang["LID_MNU_DR"].Replace("{PN}", Globals.Lang["LID_PRODUCT_NAME"]);
				m_mnu.Visible = true;
				oControls = m_mnu.Controls;

				// AddQuickButton sets a generic caption, which is overwritten here with the
				// caption for this menu.
				m_btnQuick2 = AddQuickButton(oControls, true, 0);
				m_btnQuick2.Caption = Globals.Lang["LID_BTN_WIZARD"];
				m_btnQuick2.Click += m_delegateClick;
				m_btnJunkWizard = AddButton(oControls, Globals.Lang["LID_BTN_JUNK_WIZARD"], "JunkWizard", Properties.Resources.BTN_JUNK_WIZARD, Properties.Resources.BTN_JUNK_WIZARD_MASK, 1701);
				m_btnJunkWizard.Click += m_delegateClick;
				m_btnConflictsWizard = AddButton(oControls, Globals.Lang["LID_BTN_CONFLICTS_WIZARD"], "ConflictsWizard", Properties.Resources.BTN_MERGECONFLICTS_WIZARD, Properties.Resources.BTN_MERGECONFLICTS_WIZARD_MASK, 1701);
				m_btnConflictsWizard.Click += m_delegateClick;
				m_btnSimilarWizard = AddButton(oControls, Globals.Lang["LID_BTN_SIMILAR_WIZARD"], "SimilarWizard", Properties.Resources.BTN_SIMILAR_WIZARD, Properties.Resources.BTN_SIMILAR_WIZARD_MASK, 1701);
				m_btnSimilarWizard.Click += m_delegateClick;
				m_btnSimilarWizardSel = AddButton(oControls, Globals.Lang["LID_BTN_SIMILAR_WIZARD_SEL"], "SimilarWizardSel", Properties.Resources.BTN_SIMILAR_WIZARD_SEL, Properties.Resources.BTN_SIMILAR_WIZARD_SEL_MASK, 1701);
				m_btnSimilarWizardSel.Visible = IsContactsFolder(m_explorer);
				m_btnSimilarWizardSel.Enabled = HasSingleSelectedContact(m_explorer);
				m_btnSimilarWizardSel.Click += m_delegateClick;
				m_btnMergeContacts = AddButton(oControls, Globals.Lang["RID_E_BTN_MERGE_CONTACTS"], "MergeContacts", Properties.Resources.BTN_MERGE_CONTACTS, Properties.Resources.BTN_MERGE_CONTACTS_MASK, 1701);
				m_btnMergeContacts.Visible = IsContactsFolder(m_explorer);
				m_btnMergeContacts.Enabled = HasTwoSelectedContacts(m_explorer);
				// BeginGroup puts a separator above this button in the popup.
				m_btnMergeContacts.BeginGroup = true;
				m_btnMergeContacts.Click += m_delegateClick;

				// Caption-only buttons: the three-argument AddButton passes no images and face id
				// -1.
				m_btnBugReport = AddButton(oControls, Globals.Lang["LID_BTN_BUG_REPORT"], "BugReport");
				m_btnBugReport.BeginGroup = true;
				m_btnBugReport.Click += m_delegateClick;
				m_btnBuy = AddButton(oControls, Globals.Lang["LID_BTN_BUY"], "BuyOnline");
				m_btnBuy.Click += m_delegateClick;
				m_btnActivate = AddButton(oControls, Globals.Lang["LID_BTN_ACTIVATE"], "Activate");
				// Visible only while Globals.Lib.GetRest() returns nonzero; OnClick and
				// UpdateTrialControls apply the same rule again later.
				m_btnActivate.Visible = (0 != Globals.Lib.GetRest());
				m_btnActivate.Click += m_delegateClick;
				m_btnHelp = AddButton(oControls, Globals.Lang["LID_BTN_HELP"], "Help");
				m_btnHelp.BeginGroup = true;
				m_btnHelp.Click += m_delegateClick;
				m_btnAbout = AddButton(oControls, Globals.Lang["LID_BTN_ABOUT_L4T"].Replace("{PN}", Globals.Lang["LID_PRODUCT_NAME"]), "About");
				m_btnAbout.Click += m_delegateClick;
				// The DEBUG captions are fixed strings, not looked up in Globals.Lang.
				if (Globals.Options.DebugButton)
				{
					m_btnDEBUG = AddButton(oControls, "DEBUG: Session...", "Debug");
					m_btnDEBUG.BeginGroup = true;
					m_btnDEBUG.Click += m_delegateClick;
					m_btnDEBUG_Merge = AddButton(oControls, "DEBUG: Manual Merge...", "DebugMerge");
					m_btnDEBUG_Merge.Click += m_delegateClick;
				}
			}
			catch (System.Exception ex)
			{
				// If m_mnu had been assigned when the exception occurred, later CreateMenu calls
				// return early, and the rest of the popup is not built for this window.
				Globals.Log.Error("CExplorerWrapper.CreateMenu", ex, "Menu Bar");
			}
			finally
			{
				// Only the temporary lookups are released; the popup and its buttons stay
				// referenced by their fields until DoneMenu.
				Globals.ReleaseCOM(oControls);
				Globals.ReleaseCOM(mnuHelp);
				Globals.ReleaseCOM(barMenu);
				Globals.ReleaseCOM(barStandard);
			}

			// Runs outside both try blocks; AddAboutMenuButton catches its own errors and can
			// return null, hence the check before the handler is attached.
			m_btnAboutL4T = AddAboutMenuButton(m_explorer, "About");
			if (null != m_btnAboutL4T)
				m_btnAboutL4T.Click += m_delegateClick;
		}

		/// <summary>
		/// As the command bars' OnUpdate handler it can run many times, so each part checks its
		/// fields and adds only what is missing: the second popup once, the buttons for the current
		/// folder's item type, then the context-menu buttons.
		/// </summary>
		private void OnUpdateBars()
		{
			try
			{
				if (null == m_mnu2)
				{
					// Встроимся в последний пункт "Help", вместе с или вместо "1С - Предприятие"
					CommandBarPopup btnHelp = m_OutlookBars["Menu Bar"].FindControl(
							Type: System.Reflection.Missing.Value,
							Id: 30003,
							Tag: System.Reflection.Missing.Value,
							Visible: System.Reflection.Missing.Value,
							Recursive: System.Reflection.Missing.Value
						) as CommandBarPopup;
					// Nothing is built if the popup with Id 30003 is absent; m_mnu2 stays null, so
					// the next update tries again.
					if (null != btnHelp)
					{
						// Найдем "1С - Предприятие" в "Help"
						CommandBarButton btn1C = btnHelp.CommandBar.FindControl(
							Type: System.Reflection.Missing.Value,
							Id: 478,// 478 - Item Id of the "1С - Предприятие" new type button
							Tag: System.Reflection.Missing.Value,
							Visible: System.Reflection.Missing.Value,
							Recursive: System.Reflection.Missing.Value
							) as CommandBarButton;
						// Insert position: just after the control with Id 478 if it exists,
						// otherwise Controls.Count + 1, after the last item. Example: a popup with
						// 5 controls gives nBefore 6; if control 478 has Index 3, nBefore is 4.
						int nBefore;
						if (null == btn1C)
							nBefore = btnHelp.Controls.Count + 1;
						else
						{
							nBefore = btn1C.Index + 1;
							Globals.ReleaseCOM(btn1C);
							btn1C = null;
						}

						// Найдем и встроимся в "Help"
						m_mnu2 = btnHelp.Controls.Add(
								Type:Microsoft.Office.Core.MsoControlType.msoControlPopup,
								Id:System.Reflection.Missing.Value,
								Parameter:System.Reflection.Missing.Value,
								Before:nBefore,
								Temporary:true
							) as CommandBarPopup;
						m_mnu2.Caption = Globals.Lang["LID_MNU_DR"].Replace("{PN}", Globals.Lang["LID_PRODUCT_NAME"]);
						m_mnu2.Visible = true;

						
						// Buttons go into m_mnu2.CommandBar.Controls, the new popup's own control
						// collection.
						m_btnQuick3 = AddQuickButton(m_mnu2.CommandBar.Controls, true, 0);
						m_btnQuick3.Caption = Globals.Lang["LID_BTN_WIZARD"];
						m_btnQuick3.Click += m_delegateClick;

						m_btnJunkWizard3 = AddButton(m_mnu2.CommandBar.Controls, Globals.Lang["LID_BTN_JUNK_WIZARD"], "JunkWizard", Properties.Resources.BTN_JUNK_WIZARD, Properties.Resources.BTN_JUNK_WIZARD_MASK, 1701);
						m_btnJunkWizard3.Click += m_delegateClick;
						m_btnConflictsWizard3 = AddButton(m_mnu2.CommandBar.Controls, Globals.Lang["LID_BTN_CONFLICTS_WIZARD"], "ConflictsWizard", Properties.Resources.BTN_MERGECONFLICTS_WIZARD, Properties.Resources.BTN_MERGECONFLICTS_WIZARD_MASK, 1701);
						m_btnConflictsWizard3.Click += m_delegateClick;
						m_btnSimilarWizard3 = AddButton(m_mnu2.CommandBar.Controls, Globals.Lang["LID_BTN_SIMILAR_WIZARD"], "SimilarWizard", Properties.Resources.BTN_SIMILAR_WIZARD, Properties.Resources.BTN_SIMILAR_WIZARD_MASK, 1701);
						m_btnSimilarWizard3.Click += m_delegateClick;
						m_btnSimilarWizardSel3 = AddButton(m_mnu2.CommandBar.Controls, Globals.Lang["LID_BTN_SIMILAR_WIZARD_SEL"], "SimilarWizardSel", Properties.Resources.BTN_SIMILAR_WIZARD_SEL, Properties.Resources.BTN_SIMILAR_WIZARD_SEL_MASK, 1701);
						m_btnSimilarWizardSel3.Visible = IsContactsFolder(m_explorer);
						m_btnSimilarWizardSel3.Enabled = HasSingleSelectedContact(m_explorer);
						m_btnSimilarWizardSel3.Click += m_delegateClick;
						m_btnMergeContacts3 = AddButton(m_mnu2.CommandBar.Controls, Globals.Lang["RID_E_BTN_MERGE_CONTACTS"], "MergeContacts", Properties.Resources.BTN_MERGE_CONTACTS, Properties.Resources.BTN_MERGE_CONTACTS_MASK, 1701);
						m_btnMergeContacts3.Visible = IsContactsFolder(m_explorer);
						m_btnMergeContacts3.Enabled = HasTwoSelectedContacts(m_explorer);
						m_btnMergeContacts3.BeginGroup = true;
						m_btnMergeContacts3.Click += m_delegateClick;

						// btnHelp is released only on this branch, where it is known to be
						// non-null.
						Globals.ReleaseCOM(btnHelp);
						btnHelp = null;
					}
				}

				// Создадим меню "Действия" вместе со встроенными кнопками
				MAPIFolder folder = m_explorer.CurrentFolder;
				// Each recognized default item type has its own set of fields and its own menu id;
				// other types add nothing. Example: in a task folder the olTaskItem case fills the
				// Task fields using id 30149.
				switch (Globals.GetDefaultItemType(folder))
				{
					case OlItemType.olMailItem:		UpdateActionMenu(ref m_btnQuick4Mail, ref m_btnJunkWizard4Mail, ref m_btnConflictsWizard4Mail, ref m_btnSimilarWizard4Mail, 30131); break;
					case OlItemType.olAppointmentItem:		UpdateActionMenu(ref m_btnQuick4Appt, ref m_btnJunkWizard4Appt, ref m_btnConflictsWizard4Appt, ref m_btnSimilarWizard4Appt, 30142); break;
					case OlItemType.olContactItem:	UpdateActionMenu(ref m_btnQuick4Cont, ref m_btnJunkWizard4Cont, ref m_btnConflictsWizard4Cont, ref m_btnSimilarWizard4Cont, 30141); break;
					case OlItemType.olJournalItem:		UpdateActionMenu(ref m_btnQuick4Jrnl, ref m_btnJunkWizard4Jrnl, ref m_btnConflictsWizard4Jrnl, ref m_btnSimilarWizard4Jrnl, 30081); break;
					case OlItemType.olNoteItem:		UpdateActionMenu(ref m_btnQuick4Note, ref m_btnJunkWizard4Note, ref m_btnConflictsWizard4Note, ref m_btnSimilarWizard4Note, 30119); break;
					case OlItemType.olTaskItem:		UpdateActionMenu(ref m_btnQuick4Task, ref m_btnJunkWizard4Task, ref m_btnConflictsWizard4Task, ref m_btnSimilarWizard4Task, 30149); break;
				}
				Globals.ReleaseCOM(folder);

				// Дополнительное меню в контекстное меню окна контактов
				CreateContextMenu();
			}
			catch (System.Exception ex)
			{
				// An exception in any part, including the folder lookup, skips the parts after it
				// for this update; the fields left null let the next OnUpdate try again.
				Globals.Log.Error("CExplorerWrapper.OnUpdateBars", ex);
			}
		}
		/// <summary>
		/// Fills each of the four ref fields that is still null with a new button in the menu found
		/// by nActionMenuID; because they are passed by ref, the new buttons are stored straight
		/// into the caller's per-type fields. The two contact-only buttons are added only when
		/// nActionMenuID is 30141, the id the switch uses for contact folders.
		/// </summary>
		private void UpdateActionMenu(ref CommandBarButton btnQuick, ref CommandBarButton btnJunkWizard, ref CommandBarButton btnConflictsWizard, ref CommandBarButton btnSimilarWizard, int nActionMenuID)
		{
			CommandBarControls oControls = null;
			// Все кнопки в меню "Действия" уже встроены
			if ((null != btnQuick) && (null != btnJunkWizard) && (null != btnConflictsWizard) && (null != btnSimilarWizard))
				return;
			try
			{
				oControls = MenuBar_ActionsControls(nActionMenuID);
				// When the menu is missing the lookup returns null and every field stays null, so
				// the next update tries again.
				if (null != oControls)
				{
					if (null == btnQuick)
					{
						btnQuick = AddQuickButton(oControls, true, 0);
						// The quick button starts a separate group within the menu.
						btnQuick.BeginGroup = true;
						btnQuick.Click += m_delegateClick;
					}

					if (null == btnJunkWizard)
					{
						btnJunkWizard = AddButton(oControls, Globals.Lang["LID_BTN_JUNK_WIZARD"], "JunkWizard", Properties.Resources.BTN_JUNK_WIZARD, Properties.Resources.BTN_JUNK_WIZARD_MASK, 1701);
						btnJunkWizard.Click += m_delegateClick;
					}
					if (null == btnConflictsWizard)
					{
						btnConflictsWizard = AddButton(oControls, Globals.Lang["LID_BTN_CONFLICTS_WIZARD"], "ConflictsWizard", Properties.Resources.BTN_MERGECONFLICTS_WIZARD, Properties.Resources.BTN_MERGECONFLICTS_WIZARD_MASK, 1701);
						btnConflictsWizard.Click += m_delegateClick;
					}
					if (null == btnSimilarWizard)
					{
						btnSimilarWizard = AddButton(oControls, Globals.Lang["LID_BTN_SIMILAR_WIZARD"], "SimilarWizard", Properties.Resources.BTN_SIMILAR_WIZARD, Properties.Resources.BTN_SIMILAR_WIZARD_MASK, 1701);
						btnSimilarWizard.Click += m_delegateClick;
					}
					if ((null == m_btnSimilarWizardSel4Cont) && (30141 == nActionMenuID))// contacts
					{
						m_btnSimilarWizardSel4Cont = AddButton(oControls, Globals.Lang["LID_BTN_SIMILAR_WIZARD_SEL"], "SimilarWizardSel", Properties.Resources.BTN_SIMILAR_WIZARD_SEL, Properties.Resources.BTN_SIMILAR_WIZARD_SEL_MASK, 1701);
						// Visibility follows the current folder, as OnFolderSwitch sets it later.
						m_btnSimilarWizardSel4Cont.Visible = IsContactsFolder(m_explorer);
						m_btnSimilarWizardSel4Cont.Enabled = HasSingleSelectedContact(m_explorer);
						m_btnSimilarWizardSel4Cont.Click += m_delegateClick;
					}
					if ((null == m_btnMergeContacts4Cont) && (30141 == nActionMenuID))// contacts
					{
						m_btnMergeContacts4Cont = AddButton(oControls, Globals.Lang["RID_E_BTN_MERGE_CONTACTS"], "MergeContacts", Properties.Resources.BTN_MERGE_CONTACTS, Properties.Resources.BTN_MERGE_CONTACTS_MASK, 1701);
						m_btnMergeContacts4Cont.Visible = IsContactsFolder(m_explorer);
						m_btnMergeContacts4Cont.Enabled = HasTwoSelectedContacts(m_explorer);
						m_btnMergeContacts4Cont.BeginGroup = true;
						m_btnMergeContacts4Cont.Click += m_delegateClick;
					}
				}
			}
			catch (System.Exception ex)
			{
				Globals.Log.Error("CExplorerWrapper.UpdateActionMenu", ex);
			}
			// Only the collection is released; the buttons stay in the ref fields.
			Globals.ReleaseCOM(oControls);
		}

		/// <summary>
		/// Releases every command-bar object this wrapper holds and sets each field to null, then
		/// removes the OnUpdate handler and releases the command bars. With m_OutlookBars null,
		/// CreateMenu returns early until AttachExplorerHandlers fetches the bars again.
		/// </summary>
		private void DoneMenu()
		{
			// Для всех кнопок - сбросим обработчик события нажатия
			if (null != m_delegateClick)
			{
				Globals.ReleaseCOM(m_delegateClick);
				m_delegateClick = null;
			}
			// Для всех кнопок - сбросим на всех кнопках - вроде бы с 2007-го обработчики ни какну не пересекаются
			if (null != m_btnQuick)
			{
				Globals.ReleaseCOM(m_btnQuick);
				m_btnQuick = null;
			}
			if (null != m_btnQuick2)
			{
				Globals.ReleaseCOM(m_btnQuick2);
				m_btnQuick2 = null;
			}
			if (null != m_btnJunkWizard)
			{
				Globals.ReleaseCOM(m_btnJunkWizard);
				m_btnJunkWizard = null;
			}
			if (null != m_btnConflictsWizard)
			{
				Globals.ReleaseCOM(m_btnConflictsWizard);
				m_btnConflictsWizard = null;
			}
			if (null != m_btnSimilarWizard)
			{
				Globals.ReleaseCOM(m_btnSimilarWizard);
				m_btnSimilarWizard = null;
			}
			if (null != m_btnSimilarWizardSel)
			{
				Globals.ReleaseCOM(m_btnSimilarWizardSel);
				m_btnSimilarWizardSel = null;
			}
			if (null != m_btnMergeContacts)
			{
				Globals.ReleaseCOM(m_btnMergeContacts);
				m_btnMergeContacts = null;
			}
			if (null != m_btnBugReport)
			{
				Globals.ReleaseCOM(m_btnBugReport);
				m_btnBugReport = null;
			}
			if (null != m_btnBuy)
			{
				Globals.ReleaseCOM(m_btnBuy);
				m_btnBuy = null;
			}
			if (null != m_btnActivate)
			{
				Globals.ReleaseCOM(m_btnActivate);
				m_btnActivate = null;
			}
			if (null != m_btnHelp)
			{
				Globals.ReleaseCOM(m_btnHelp);
				m_btnHelp = null;
			}
			if (null != m_btnAbout)
			{
				Globals.ReleaseCOM(m_btnAbout);
				m_btnAbout = null;
			}
			if (null != m_btnDEBUG)
			{
				Globals.ReleaseCOM(m_btnDEBUG);
				m_btnDEBUG = null;
			}
			if (null != m_btnDEBUG_Merge)
			{
				Globals.ReleaseCOM(m_btnDEBUG_Merge);
				m_btnDEBUG_Merge = null;
			}
			// Each popup is released after its child buttons.
			Globals.ReleaseCOM(m_mnu);
			m_mnu = null;

			Globals.ReleaseCOM(m_btnQuick3);
			m_btnQuick3 = null;
			Globals.ReleaseCOM(m_btnJunkWizard3);
			m_btnJunkWizard3 = null;
			Globals.ReleaseCOM(m_btnConflictsWizard3);
			m_btnConflictsWizard3 = null;
			Globals.ReleaseCOM(m_btnSimilarWizard3);
			m_btnSimilarWizard3 = null;
			Globals.ReleaseCOM(m_btnSimilarWizardSel3);
			m_btnSimilarWizardSel3 = null;
			Globals.ReleaseCOM(m_btnMergeContacts3);
			m_btnMergeContacts3 = null;
			Globals.ReleaseCOM(m_mnu2);
			m_mnu2 = null;

			Globals.ReleaseCOM(m_btnQuick4Mail);
			m_btnQuick4Mail = null;
			Globals.ReleaseCOM(m_btnQuick4Appt);
			m_btnQuick4Appt = null;
			Globals.ReleaseCOM(m_btnQuick4Cont);
			m_btnQuick4Cont = null;
			Globals.ReleaseCOM(m_btnQuick4Jrnl);
			m_btnQuick4Jrnl = null;
			Globals.ReleaseCOM(m_btnQuick4Note);
			m_btnQuick4Note = null;
			Globals.ReleaseCOM(m_btnQuick4Task);
			m_btnQuick4Task = null;

			Globals.ReleaseCOM(m_btnJunkWizard4Mail);
			m_btnJunkWizard4Mail = null;
			Globals.ReleaseCOM(m_btnJunkWizard4Appt);
			m_btnJunkWizard4Appt = null;
			Globals.ReleaseCOM(m_btnJunkWizard4Cont);
			m_btnJunkWizard4Cont = null;
			Globals.ReleaseCOM(m_btnJunkWizard4Jrnl);
			m_btnJunkWizard4Jrnl = null;
			Globals.ReleaseCOM(m_btnJunkWizard4Note);
			m_btnJunkWizard4Note = null;
			Globals.ReleaseCOM(m_btnJunkWizard4Task);
			m_btnJunkWizard4Task = null;

			Globals.ReleaseCOM(m_btnConflictsWizard4Mail);
			m_btnConflictsWizard4Mail = null;
			Globals.ReleaseCOM(m_btnConflictsWizard4Appt);
			m_btnConflictsWizard4Appt = null;
			Globals.ReleaseCOM(m_btnConflictsWizard4Cont);
			m_btnConflictsWizard4Cont = null;
			Globals.ReleaseCOM(m_btnConflictsWizard4Jrnl);
			m_btnConflictsWizard4Jrnl = null;
			Globals.ReleaseCOM(m_btnConflictsWizard4Note);
			m_btnConflictsWizard4Note = null;
			Globals.ReleaseCOM(m_btnConflictsWizard4Task);
			m_btnConflictsWizard4Task = null;

			Globals.ReleaseCOM(m_btnSimilarWizard4Mail);
			m_btnSimilarWizard4Mail = null;
			Globals.ReleaseCOM(m_btnSimilarWizard4Appt);
			m_btnSimilarWizard4Appt = null;
			Globals.ReleaseCOM(m_btnSimilarWizard4Cont);
			m_btnSimilarWizard4Cont = null;
			Globals.ReleaseCOM(m_btnSimilarWizard4Jrnl);
			m_btnSimilarWizard4Jrnl = null;
			Globals.ReleaseCOM(m_btnSimilarWizard4Note);
			m_btnSimilarWizard4Note = null;
			Globals.ReleaseCOM(m_btnSimilarWizard4Task);
			m_btnSimilarWizard4Task = null;

			Globals.ReleaseCOM(m_btnSimilarWizardSel4Cont);
			m_btnSimilarWizardSel4Cont = null;
			Globals.ReleaseCOM(m_btnMergeContacts4Cont);
			m_btnMergeContacts4Cont = null;


			Globals.ReleaseCOM(m_btnSimilarWizardCM);
			m_btnSimilarWizardCM = null;
			Globals.ReleaseCOM(m_btnMergeContactsCM);
			m_btnMergeContactsCM = null;

			Globals.ReleaseCOM(m_btnAboutL4T);
			m_btnAboutL4T = null;
			
			// Сбросим обработчик события создания панелей в Outlook
			if (null != m_OutlookBars)
				if (null != m_delegateOnUpdate)
					m_OutlookBars.OnUpdate -= m_delegateOnUpdate;
			Globals.ReleaseCOM(m_delegateOnUpdate);
			m_delegateOnUpdate = null;
			Globals.ReleaseCOM(m_OutlookBars);
			m_OutlookBars = null;
		}

		/// <summary>
		/// nBefore 0 appends at the end; any other value is passed as the Before position. The
		/// button is temporary, shows an icon with a caption or only an icon as bCaption says, gets
		/// FaceId 1701 and then tries a custom picture and mask, and carries the Parameter "Quick",
		/// which OnClick maps to the normal wizard.
		/// </summary>
		private CommandBarButton AddQuickButton(CommandBarControls oControls, bool bCaption, int nBefore)
		{
			CommandBarButton oButton = nBefore == 0
										? oControls.Add(MsoControlType.msoControlButton, System.Reflection.Missing.Value, System.Reflection.Missing.Value, System.Reflection.Missing.Value, true) as CommandBarButton
										: oControls.Add(MsoControlType.msoControlButton, System.Reflection.Missing.Value, System.Reflection.Missing.Value, nBefore, true) as CommandBarButton;
			oButton.Style = bCaption ? MsoButtonStyle.msoButtonIconAndCaption : MsoButtonStyle.msoButtonIcon;
			oButton.FaceId = 1701;	// не смог выявить нужную иконку в системе
			oButton.Caption = Globals.Lang["LID_BTN_WIZARD2"];
			oButton.TooltipText = Globals.Lang["LID_BTN_WIZARD_TT"];
			oButton.Parameter = "Quick";	// по параметру будет определять, какое событие вызывать для встроенных кнопок
			oButton.Visible = true;
			// Picture and mask failures are swallowed, so the button is still returned with its
			// face id.
			try
			{
				oButton.Picture = Globals.ImageToPictureDisp(Properties.Resources.BTN_WIZARD);
				oButton.Mask = Globals.ImageToPictureDisp(Properties.Resources.BTN_WIZARD_MASK);
			}
			catch { }
			return oButton;
		}

		///<summary>
		/// Получить коллекцию nActionsID(в Outlook2003 это FindControl(36)), 
		/// вызывающий диагностику в случае ошибки.
		///</summary>
		private CommandBarControls MenuBar_ActionsControls(int nActionsID)
		{
			// Returns the controls of the popup with the given id on the menu bar, or null when
			// the bar or the popup is missing or a lookup throws; the caller keeps the returned
			// collection and releases it.
			CommandBar mnuOutlook = null;
			CommandBarPopup mnuActions = null;
			CommandBarControls oControls = null;// Функция не вернула значение
			try
			{
				mnuOutlook = m_OutlookBars["Menu Bar"];
				if (null != mnuOutlook)
				{
					// When FindControl returns null, the cast gives null without throwing.
					mnuActions = (CommandBarPopup)mnuOutlook.FindControl(MsoControlType.msoControlPopup, nActionsID);
					if (null != mnuActions)
						oControls = mnuActions.Controls;
				}
			}
			catch (System.Exception ex)
			{
				Globals.Log.Error("CExplorerWrapper.MenuBar_ActionsControls", ex);
			}
			// The popup and the bar are released before the return; only the collection leaves
			// this method.
			Globals.ReleaseCOM(mnuActions);
			Globals.ReleaseCOM(mnuOutlook);
			return oControls;
		}
		/// <summary>
		/// Caption-only overload: no images and face id -1 give the msoButtonCaption style in the
		/// full overload.
		/// </summary>
		private CommandBarButton AddButton(CommandBarControls oControls, string sCaption, string sParameter)
		{
			return AddButton(oControls, sCaption, sParameter, null, null, -1);
		}
		/// <summary>
		/// Adds a temporary button at the end of oControls. The style is caption-only only when
		/// nFaceId is -1 and bmpFace is null, otherwise icon and caption; FaceId is set only when
		/// nFaceId is not -1, and picture or mask errors do not stop the method.
		/// </summary>
		public static CommandBarButton AddButton(CommandBarControls oControls, string sCaption, string sParameter, System.Drawing.Bitmap bmpFace, System.Drawing.Bitmap bmpMask, int nFaceId)
		{
			CommandBarButton oButton = oControls.Add(MsoControlType.msoControlButton, System.Reflection.Missing.Value, System.Reflection.Missing.Value, System.Reflection.Missing.Value, true) as CommandBarButton;
			oButton.Style = ((nFaceId == -1) && bmpFace == null) ? MsoButtonStyle.msoButtonCaption : MsoButtonStyle.msoButtonIconAndCaption;
			oButton.Caption = sCaption;
			oButton.Parameter = sParameter;
			if (nFaceId != -1)
				oButton.FaceId = nFaceId;
			try
			{
				// Called even when the bitmaps are null, as in the caption-only case; any
				// exception from it is swallowed.
				oButton.Picture = Globals.ImageToPictureDisp(bmpFace);
				oButton.Mask = Globals.ImageToPictureDisp(bmpMask);
			}
			catch { }
			return oButton;
		}

		/// <summary>
		/// The single handler for every button. The Parameter string chooses the action, and all
		/// copies of a button share the same string, so they behave alike wherever they sit;
		/// exceptions are logged together with the parameter.
		/// </summary>
		private void OnClick(CommandBarButton btn, ref bool cancelDefault)
		{
			string sParameter = "";
			try
			{
				sParameter = btn.Parameter;
				// A button with no Parameter is logged as a warning and ignored.
				if (string.IsNullOrEmpty(sParameter))
				{
					Globals.Log.Warning("CExplorerWrapper.OnClick", "btn.Parameter is null or empty");
					return;
				}
				switch (sParameter)
				{
					case "Quick":
						Wizard.RunWizard(EWizardMode.Normal);
						break;
					case "BugReport":
						Globals.Lib.ReportProblem();
						break;
					case "BuyOnline":
						Globals.BuyOnline(EBuyOnlineUtmContent.UIDialog);
						break;
					case "Activate":
						Globals.Lib.Activate();
						// After activation the clicked button hides itself once GetRest returns 0;
						// UpdateTrialControls applies the same rule to m_btnActivate.
						btn.Visible = (0 != Globals.Lib.GetRest());
						break;
					case "Help":
						Globals.Lib.ShowContextHelp("About_Duplicate_Remover");
						break;
					case "About":
						Globals.Lib.ShowAbout();
						break;
					case "Debug":
						Globals.ShowDebugForm(Globals.Sessions.AddinSession);
						break;
					case "DebugMerge":
						CForms.ShowDebugMerge();
						break;
					case "JunkWizard":
						Wizard.RunWizard(EWizardMode.JunkContacts);
						break;
					case "ConflictsWizard":
						Wizard.RunWizard(EWizardMode.MergeConflicts);
						break;
					case "SimilarWizard":
						Wizard.RunWizard(EWizardMode.SimilarContacts);
						break;
					case "SimilarWizardSel":
						// Starts the wizard only when exactly one contact is selected at the
						// moment of the click; otherwise nothing happens.
						string sEntryID, sStoreID;
						if (!GetSingleSelectedContactID(m_explorer, out sEntryID, out sStoreID))
							break;
						Wizard.RunWizard(EWizardMode.SimilarContactsSel, null, new EntryStoreID(sEntryID, sStoreID));
						break;
					case "MergeContacts":
						// Получим выбранные контакты
						var selContacts = GetSelectedContacts(m_explorer);
						if (null == selContacts || selContacts.Count < 2)
							break;
						Globals.Lib.MergeContacts(selContacts);
						break;
					default:
						// Unrecognized strings are logged and nothing is run.
						Globals.Log.Error("CExplorerWrapper.OnClick", 0, "Unknown parameter = " + sParameter);
						break;
				}
			}
			catch (System.Exception ex)
			{
				Globals.Log.Error("CExplorerWrapper.OnClick", ex, sParameter);
			}
		}
		/// <summary>
		/// True only when the selection holds exactly one item and that item is a contact; the
		/// contact is fetched only for this test and is released at once.
		/// </summary>
		public static bool HasSingleSelectedContact(Explorer oExplorer)
		{
			bool bRet = false;
			ContactItem oContact = null;
			oContact = GetSingleSelectedContact(oExplorer);
			if (null != oContact)
			{
				bRet = true;
				Globals.ReleaseCOM(oContact);
			}
			return bRet;
		}
		/// <summary>
		/// Returns the one selected item as a ContactItem, or null when the selection count is not
		/// 1, the item is not a contact, or an error occurred. The item's Class property is read
		/// through late-bound reflection, since the selection returns untyped objects; the caller
		/// keeps a non-null result and releases it.
		/// </summary>
		public static ContactItem GetSingleSelectedContact(Explorer oExplorer)
		{
			Selection oSelection = null;
			object oItem = null;
			ContactItem oContact = null;
			try
			{
				oSelection = oExplorer.Selection;
				if (1 == oSelection.Count)
				{
					oItem = oSelection[1];
					if (OlObjectClass.olContact == (OlObjectClass)oItem.GetType().InvokeMember("Class", System.Reflection.BindingFlags.GetProperty, null, oItem, null))
						oContact = oItem as ContactItem;
				}
			}
			catch (System.Exception ex)
			{
				Globals.Log.Error("CExplorerWrapper.GetSingleSelectedContact", ex);
			}
			Globals.ReleaseCOM(oSelection);
			// A non-contact item is released here, while a contact is handed to the caller
			// unreleased.
			if ((oItem != null) && (oContact == null))
				Globals.ReleaseCOM(oItem);
			oItem = null;
			return oContact;
		}
		/// <summary>
		/// Fills in the entry id of the selected contact and the store id of its parent folder.
		/// Both out strings start empty, and false is returned when there is no single selected
		/// contact or reading the ids throws.
		/// </summary>
		public static bool GetSingleSelectedContactID(Explorer oExplorer, out string sEntryID, out string sStoreID)
		{
			bool bRet = false;
			ContactItem oContact = null;
			MAPIFolder oFolder = null;
			sEntryID = "";
			sStoreID = "";
			try
			{
				oContact = GetSingleSelectedContact(oExplorer);
				if (null != oContact)
				{
					oFolder = (MAPIFolder)oContact.Parent;
					sEntryID = oContact.EntryID;
					sStoreID = oFolder.StoreID;
					bRet = true;
				}
			}
			catch (System.Exception ex)
			{
				Globals.Log.Error("CExplorerWrapper.GetSingleSelectedContactID", ex);
			}
			Globals.ReleaseCOM(oFolder);
			Globals.ReleaseCOM(oContact);
			return bRet;
		}
		/// <summary>
		/// Passing cMax 2 stops the scan at the second contact found. Example: a selection of mail,
		/// contact, contact stops at the third item with Count 2, so the result is true.
		/// </summary>
		public static bool HasTwoSelectedContacts(Explorer oExplorer)
		{
			List<EntryStoreID> tmpContacts = GetSelectedContacts(oExplorer, 2);
			return (null != tmpContacts) && (tmpContacts.Count >= 2);
		}
		/// <summary>
		/// Collects the entry and store ids of the contacts in the selection and skips other items;
		/// cMax 0 means no limit, and a positive cMax stops the scan once that many are collected.
		/// Returns null rather than an empty list when no contact is selected, and null as well
		/// when any item throws, so partial results are dropped.
		/// </summary>
		public static List<EntryStoreID> GetSelectedContacts(Explorer oExplorer, int cMax = 0)
		{
			List<EntryStoreID> aRet = null;
			Selection oSelection = null;
			object oItem = null;
			ContactItem oContact = null;
			MAPIFolder oFolder = null;
			try
			{
				oSelection = oExplorer.Selection;
				// The selection is 1-based, so i runs from 1 to Count inclusive; Count is read
				// only once.
				for (int i = 1, count = oSelection.Count; i <= count; i++)
				{
					oItem = oSelection[i];
					if (OlObjectClass.olContact == (OlObjectClass)oItem.GetType().InvokeMember("Class", System.Reflection.BindingFlags.GetProperty, null, oItem, null))
					{
						oContact = oItem as ContactItem;
						oFolder = (MAPIFolder)oContact.Parent;
						if (null == aRet)
							aRet = new List<EntryStoreID>();
						aRet.Add(new EntryStoreID(oContact.EntryID, oFolder.StoreID));
						// oContact refers to the same object as oItem, which is released below, so
						// this field is just cleared.
						oContact = null;
						Globals.ReleaseCOM(oFolder);
						oFolder = null;
						// On the break, oItem is still set and is released in the finally block.
						if ((0 < cMax) && (aRet.Count >= cMax))
							break;
					}
					Globals.ReleaseCOM(oItem);
					oItem = null;
				}
			}
			catch (System.Exception ex)
			{
				Globals.Log.Error("CExplorerWrapper.GetSelectedContacts", ex);
				aRet = null;
			}
			finally
			{
				Globals.ReleaseCOM(oSelection);
				Globals.ReleaseCOM(oItem);
				Globals.ReleaseCOM(oFolder);
			}
			return aRet;
		}
		/// <summary>
		/// True when the current folder's default item type is contact; false on any error,
		/// including when there is no current folder.
		/// </summary>
		public static bool IsContactsFolder(Explorer oExplorer)
		{
			bool bRet = false;
			MAPIFolder oFolder = null;
			try
			{
				oFolder = oExplorer.CurrentFolder;
				bRet = oFolder.DefaultItemType == OlItemType.olContactItem;
			}
			catch (System.Exception ex)
			{
				Globals.Log.Error("CExplorerWrapper.809", ex);
			}
			Globals.ReleaseCOM(oFolder);
			return bRet;
		}
		#endregion

		#region Current Windows HWND

		/// <summary>
		/// Native window handle of the explorer, or IntPtr.Zero when there is no explorer or the
		/// lookup throws. Each read logs whether the handle is a window and, if it is, whether it
		/// is visible.
		/// </summary>
		public IntPtr HWND
		{
			get
			{
				IntPtr hRet = IntPtr.Zero;
				try
				{
					if (null != m_explorer)
					{
						hRet = Globals.GetOutlookExplorerHWND(m_explorer);
						if (!WinApi.IsWindow(hRet))
							Globals.Log.Info("CExplorerWrapper.HWND.get", "Explorer.HWND = 0x" + hRet.ToString("x") + " Is Not Window ");
						else
							Globals.Log.Info("CExplorerWrapper.HWND.get", "Explorer.HWND = 0x" + hRet.ToString("x") + "; IsVisible = " + WinApi.IsWindowVisible(hRet).ToString());
					}
				}
				catch (System.Exception ex)
				{
					Globals.Log.Error("CExplorerWrapper.HWND.get", ex);
				}
				return hRet;
			}
		}

		/// <summary>
		/// Applies the activation button rule again: the button is visible while GetRest returns
		/// nonzero. Nothing happens when the menu was never built.
		/// </summary>
		public void UpdateTrialControls()
		{
			try
			{
				if (null != m_btnActivate)
					m_btnActivate.Visible = (0 != Globals.Lib.GetRest());
			}
			catch (System.Exception ex)
			{
				Globals.Log.Error("CExplorerWrapper.UpdateTrialControls", ex);
			}
		}
		#endregion
	}
	#endregion
}
