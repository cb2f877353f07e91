using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using JaldaRel.Windows.Forms;
using Redemption;

namespace DuplicateRemover {
	/// <summary>
	/// The program's hidden main form (Application.Run). Started by the Outlook add-in ("silent"),
	/// it waits for the add-in's copy-data commands (found by its window text WINDOW_TEXT) and
	/// lives until the add-in's Close command. Started by the user, it opens the wizard selector,
	/// starts the chosen wizard and closes when no wizard window is left.
	/// The add-in's window is the sender of its commands; the wizard results go back to it as
	/// "OnWizardAsyncResult,result,tag" (result = the EWizardResult number).
	/// </summary>
	internal partial class FormMain : FormCopyData {
		private const string dbgMODULENAME = "FormMain";

		public const string WINDOW_TEXT = "DuplicateRemover.FormMain";

		// Commands of the add-in (arguments in the order given)
		// RunWizardEx,sessionName,mode,wizard,folderEntryID,folderStoreID,defaultFolder,activeFolderEntryID,activeFolderStoreID,selContactEntryID,selContactStoreID,silent,tag
		private const string CMD_RUN_WIZARD_EX = "RunWizardEx";
		// RunProfile,profileXml,tag
		private const string CMD_RUN_PROFILE = "RunProfile";
		// ShowProfile,profileXml,tag,firstPage
		private const string CMD_SHOW_PROFILE = "ShowProfile";
		// ShowNewProfile,sessionName,folderEntryID,folderStoreID,activeFolderEntryID,activeFolderStoreID,tag,firstPage
		private const string CMD_SHOW_NEW_PROFILE = "ShowNewProfile";
		// ManualMerge,sessionName,tag,contactEntryID1,contactStoreID1,contactEntryID2,contactStoreID2,...
		private const string CMD_MANUAL_MERGE = "ManualMerge";
		// Close
		private const string CMD_CLOSE = "Close";
		// The add-in's answers to the questions below: ...,entryID,storeID (empty: none)
		private const string CMD_ACTIVE_EXPLORER_FOLDER = "ActiveExplorerFolder";
		private const string CMD_ACTIVE_EXPLORER_SELECTED_CONTACT = "ActiveExplorerSingleSelectedContactID";
		// Sent to the add-in
		private const string CMD_GET_ACTIVE_EXPLORER_FOLDER = "GetActiveExplorerFolder";
		private const string CMD_GET_ACTIVE_EXPLORER_SELECTED_CONTACT = "GetActiveExplorerSingleSelectedContactID";
		// SetActiveExplorerFolder,entryID,storeID
		private const string CMD_SET_ACTIVE_EXPLORER_FOLDER = "SetActiveExplorerFolder";
		private const string CMD_ON_WIZARD_ASYNC_RESULT = "OnWizardAsyncResult";

		private static FormMain s_instance = null;

		private readonly bool m_bShowWizardSelector;
		private IntPtr m_hwndSplash;
		private IntPtr m_hwndAddin = IntPtr.Zero;
		private bool m_bLoaded = false;
		private string m_sAnswerEntryID;
		private string m_sAnswerStoreID;

		public static FormMain Instance {
			get { return s_instance; }
		}

		/// <param name="bShowWizardSelector">false when started "silent" by the add-in</param>
		/// <param name="hwndSplash">splash window to close once the program is up (or zero)</param>
		public FormMain(bool bShowWizardSelector, IntPtr hwndSplash) : base(WINDOW_TEXT, false) {
			s_instance = this;
			m_bShowWizardSelector = bShowWizardSelector;
			m_hwndSplash = hwndSplash;
			InitializeComponent();
			// The handle is made now, so that the add-in can find the window, which is never shown.
			IntPtr hwnd = Handle;
			OnCopyData += new OnCopyDataEventHandler(FormMain_OnCopyData);
			Wizard.OnWizardAsyncResult += new OnWizardAsyncResultHandler(Wizard_OnWizardAsyncResult);
			BeginInvoke(new MethodInvoker(OnStart));
		}

		/// <summary>
		/// Hidden for good. The first show (Application.Run) still lets the form load, off-screen
		/// and hidden again at once: Mono's Windows Forms fires no timer (the wizard pages run on
		/// timers) while the main form is not loaded.
		/// </summary>
		protected override void SetVisibleCore(bool value) {
			if (value && !m_bLoaded) {
				m_bLoaded = true;
				base.SetVisibleCore(true);
			}
			base.SetVisibleCore(false);
		}

		protected override void OnFormClosed(FormClosedEventArgs e) {
			Application.Idle -= new EventHandler(Application_Idle);
			Wizard.OnWizardAsyncResult -= new OnWizardAsyncResultHandler(Wizard_OnWizardAsyncResult);
			base.OnFormClosed(e);
		}

		#region Start and end

		private void OnStart() {
			try {
				if (m_hwndSplash != IntPtr.Zero) {
					SendCloseMessage(m_hwndSplash);
					m_hwndSplash = IntPtr.Zero;
				}
			} catch (Exception ex) {
				Globals.Log.Error(dbgMODULENAME + ".OnStart", ex, "splash");
			}
			if (!m_bShowWizardSelector)
				return;

			try {
				FormWizardSelector.DialogResultEx eChoice;
				Rectangle rcSelector;
				using (FormWizardSelector frmSelector = new FormWizardSelector()) {
					eChoice = frmSelector.ShowDialog();
					rcSelector = frmSelector.Bounds;
				}
				switch (eChoice) {
				case FormWizardSelector.DialogResultEx.DRWizard:
					Application.Idle += new EventHandler(Application_Idle);
					Wizard.RunWizard(EWizardMode.Normal);
					// RunWizard takes no place: the wizard it has shown (modeless) moves to the selector's.
					foreach (Form frm in Application.OpenForms)
						if (frm is CtlWizardBase)
							frm.Location = rcSelector.Location;
					break;
				case FormWizardSelector.DialogResultEx.DKWizard:
					Application.Idle += new EventHandler(Application_Idle);
					ShowDKWizard(rcSelector);
					break;
				default:
					Close();
					break;
				}
			} catch (Exception ex) {
				Globals.Log.Error(dbgMODULENAME + ".OnStart", ex);
				Close();
			}
		}

		/// <summary>
		/// The advanced (DK) wizard on a new profile, in the add-in's session (else the default
		/// one), on its Folders page (the method was chosen in the selector), starting with the add-in's
		/// explorer folder when it is known, at the selector's place rcSelector.
		/// </summary>
		private void ShowDKWizard(Rectangle rcSelector) {
			RDOSession oSession = Globals.Sessions.AddinSession ?? Globals.Sessions.DefaultSession;
			EntryStoreID idFolder = null;
			RDOFolder oFolder = GetAddinActiveExpolorerFolder(3000);
			if (oFolder != null) {
				idFolder = new EntryStoreID(oFolder.EntryID, oFolder.StoreID);
				Globals.ReleaseCOM(oFolder);
			}
			Globals.frmDummy.ShowFormWizard3(oSession.ProfileName, idFolder, idFolder, null, FormWizard3.EPageKey.Folders, rectWizard2: rcSelector);
		}

		/// <summary>
		/// Started by the user, the program ends when the wizard has ended: no wizard window is
		/// open (Wizard.IsWizardRunning counts a modal run, the forms of a wizard and a silent
		/// run) and none is waiting in Globals.frmDummy to be opened.
		/// </summary>
		private void Application_Idle(object sender, EventArgs e) {
			if (Wizard.IsWizardRunning(false) || Wizard.fp.bSilentMode)
				return;
			if (Globals.frmDummy != null && Globals.frmDummy.FormToShow != FormDummy.EShowForm.None)
				return;
			Application.Idle -= new EventHandler(Application_Idle);
			Close();
		}

		#endregion
		#region Commands of the add-in

		private void FormMain_OnCopyData(object sender, CopyDataEventArgs e) {
			try {
				if (e.hwndFrom != IntPtr.Zero)
					m_hwndAddin = e.hwndFrom;
				switch (e.Cmd) {
				case CMD_ACTIVE_EXPLORER_FOLDER:
				case CMD_ACTIVE_EXPLORER_SELECTED_CONTACT:
					// the answer comes while SendCopyDataTimeout waits for it
					m_sAnswerEntryID = e.SafeArgs(0);
					m_sAnswerStoreID = e.SafeArgs(1);
					e.Result = new IntPtr(1);
					break;
				case CMD_RUN_WIZARD_EX:
				case CMD_RUN_PROFILE:
				case CMD_SHOW_PROFILE:
				case CMD_SHOW_NEW_PROFILE:
				case CMD_MANUAL_MERGE:
				case CMD_CLOSE:
					// Run after the add-in's SendMessage has returned: a wizard may stay modal for long.
					BeginInvoke(new Action<CopyDataEventArgs>(RunCommand), e);
					e.Result = new IntPtr(1);
					break;
				default:
					Globals.Log.Warning(dbgMODULENAME + ".OnCopyData", "unknown command: " + e.Cmd);
					e.Result = IntPtr.Zero;
					break;
				}
			} catch (Exception ex) {
				Globals.Log.Error(dbgMODULENAME + ".OnCopyData", ex, e.CmdAndArgs);
			}
		}

		private void RunCommand(CopyDataEventArgs e) {
			EWizardResult eResult = EWizardResult.errArgs;
			object tag = null;
			try {
				switch (e.Cmd) {
				case CMD_RUN_WIZARD_EX: {
					tag = e.SafeArgs(11);
					EWizardMode? peMode = Wizard.Str2EWizardMode(e.SafeArgs(1));
					if (peMode.HasValue)
						eResult = Wizard.RunWizardEx(Arg(e, 0), peMode.Value, Wizard.Str2EWizard(e.SafeArgs(2)),
							Arg(e, 3), Arg(e, 4), Wizard.Str2ERdoDefaultFolder(e.SafeArgs(5)),
							Arg(e, 6), Arg(e, 7), Arg(e, 8), Arg(e, 9), e.SafeArgs_GetBool(10), tag);
					break;
				}
				case CMD_RUN_PROFILE: {
					tag = e.SafeArgs(1);
					CProfile profile = ProfileFromXml(e.SafeArgs(0));
					if (profile != null)
						eResult = Wizard.RunProfile(profile, tag);
					break;
				}
				case CMD_SHOW_PROFILE: {
					tag = e.SafeArgs(1);
					CProfile profile = ProfileFromXml(e.SafeArgs(0));
					if (profile != null)
						eResult = Wizard.ShowProfile(profile, tag, Str2PageKey(e.SafeArgs(2)));
					break;
				}
				case CMD_SHOW_NEW_PROFILE:
					tag = e.SafeArgs(5);
					eResult = Wizard.ShowNewProfile(Arg(e, 0), ID(e, 1), ID(e, 3), tag, Str2PageKey(e.SafeArgs(6)));
					break;
				case CMD_MANUAL_MERGE: {
					tag = e.SafeArgs(1);
					List<EntryStoreID> lstContactIDs = new List<EntryStoreID>();
					for (int i = 2; i < e.cArgs; i += 2) {
						EntryStoreID id = ID(e, i);
						if (id != null)
							lstContactIDs.Add(id);
					}
					eResult = Wizard.ManualMerge(Globals.Sessions.GetSession(Arg(e, 0), true), lstContactIDs, tag);
					break;
				}
				case CMD_CLOSE:
					Close();
					return;
				}
			} catch (Exception ex) {
				Globals.Log.Error(dbgMODULENAME + ".RunCommand", ex, e.CmdAndArgs);
				eResult = EWizardResult.errUnknown;
			}
			// A wizard still running answers through Wizard.OnWizardAsyncResult when it ends.
			if (eResult != EWizardResult.Running)
				SendWizardResult(eResult, tag);
		}

		/// <summary>
		/// The argument i, null when missing or empty.
		/// </summary>
		private static string Arg(CopyDataEventArgs e, int i) {
			string s = e.SafeArgs(i);
			return string.IsNullOrEmpty(s) ? null : s;
		}

		/// <summary>
		/// The arguments i (entry ID) and i + 1 (store ID), null when the entry ID is missing.
		/// </summary>
		private static EntryStoreID ID(CopyDataEventArgs e, int i) {
			string sEntryID = Arg(e, i);
			return sEntryID == null ? null : new EntryStoreID(sEntryID, Arg(e, i + 1));
		}

		private static FormWizard3.EPageKey? Str2PageKey(string s) {
			FormWizard3.EPageKey eKey;
			if (!string.IsNullOrEmpty(s) && Enum.TryParse(s, true, out eKey))
				return eKey;
			return null;
		}

		/// <summary>
		/// A profile written by CProfile.ToXmlElement, with its name, item type and folders (a
		/// profile element without an item type keeps the default one of a new CProfile).
		/// </summary>
		private static CProfile ProfileFromXml(string sXml) {
			if (string.IsNullOrEmpty(sXml))
				return null;
			XmlDocument xml = new XmlDocument();
			xml.LoadXml(sXml);
			CProfile profile = new CProfile();
			if (!profile.FromXmlElement(xml.DocumentElement, profile.ItemType, EProfileXmlFlags.None)) {
				Globals.Log.Error(dbgMODULENAME + ".ProfileFromXml", (int)EResult.eResultGeneral, "invalid profile");
				return null;
			}
			return profile;
		}

		private void Wizard_OnWizardAsyncResult(EWizardResult eResult, object tag) {
			SendWizardResult(eResult, tag);
		}

		private void SendWizardResult(EWizardResult eResult, object tag) {
			if (m_hwndAddin == IntPtr.Zero)
				return;
			try {
				SendCopyData(m_hwndAddin, CMD_ON_WIZARD_ASYNC_RESULT, (int)eResult, tag);
			} catch (Exception ex) {
				Globals.Log.Error(dbgMODULENAME + ".SendWizardResult", ex);
			}
		}

		#endregion
		#region Questions to the add-in

		/// <summary>
		/// The folder of the add-in's active explorer, opened in the add-in's session; null when no
		/// add-in window is known, on no answer within nTimeoutMs, or when there is no folder.
		/// </summary>
		public RDOFolder GetAddinActiveExpolorerFolder(int nTimeoutMs) {
			string sEntryID, sStoreID;
			if (!AskAddin(CMD_GET_ACTIVE_EXPLORER_FOLDER, nTimeoutMs, out sEntryID, out sStoreID))
				return null;
			try {
				RDOSession oSession = Globals.Sessions.AddinSession;
				return oSession == null ? null : oSession.GetFolderFromID(sEntryID, sStoreID);
			} catch (Exception ex) {
				Globals.Log.Error(dbgMODULENAME + ".GetAddinActiveExpolorerFolder", ex);
				return null;
			}
		}

		/// <summary>
		/// The one contact selected in the add-in's active explorer; empty IDs when no add-in
		/// window is known, on no answer within nTimeoutMs, or when not exactly one contact is
		/// selected.
		/// </summary>
		public void GetAddinActiveExplorerSingleSelectedContactID(out string sEntryID, out string sStoreID, int nTimeoutMs) {
			if (!AskAddin(CMD_GET_ACTIVE_EXPLORER_SELECTED_CONTACT, nTimeoutMs, out sEntryID, out sStoreID)) {
				sEntryID = null;
				sStoreID = null;
			}
		}

		/// <summary>
		/// Asks the add-in to show the folder in its active explorer; false when no add-in window
		/// is known or it did not take the command.
		/// </summary>
		public bool SetAddinActiveExplorerFolder(RDOFolder oFolder) {
			return m_hwndAddin != IntPtr.Zero && SendCopyData(m_hwndAddin, CMD_SET_ACTIVE_EXPLORER_FOLDER, oFolder.EntryID, oFolder.StoreID) != IntPtr.Zero;
		}

		/// <summary>
		/// Sends sCmd to the add-in; its answer (entry and store ID) arrives as a command of its own
		/// while SendCopyDataTimeout waits. False when nothing was answered.
		/// </summary>
		private bool AskAddin(string sCmd, int nTimeoutMs, out string sEntryID, out string sStoreID) {
			sEntryID = null;
			sStoreID = null;
			if (m_hwndAddin == IntPtr.Zero)
				return false;
			try {
				m_sAnswerEntryID = null;
				m_sAnswerStoreID = null;
				if (SendCopyDataTimeout(m_hwndAddin, nTimeoutMs, sCmd) == IntPtr.Zero) {
					Globals.Log.Warning(dbgMODULENAME + ".AskAddin", sCmd + ": no answer");
					return false;
				}
				sEntryID = m_sAnswerEntryID;
				sStoreID = m_sAnswerStoreID;
			} catch (Exception ex) {
				Globals.Log.Error(dbgMODULENAME + ".AskAddin", ex, sCmd);
			}
			return !string.IsNullOrEmpty(sEntryID);
		}

		#endregion
	}
}
