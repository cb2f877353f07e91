using System;
using System.Collections.Generic;
using System.Runtime.InteropServices.ComTypes;
using JaldaRel.Licensing.Wrapper;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Outlook;
using Redemption;

namespace DuplicateRemover
{
	/// <summary>
	/// The Outlook add-in. Outlook calls OnConnection with its Application object and its open
	/// explorers, OnNewExplorer for each explorer opened later, and OnDisconnection at the end.
	/// Each explorer gets a CExplorerWrapper (menus, buttons, their jobs), which reports back
	/// through Instance; the explorer the user last worked in is Globals.ActiveExplorer, whose
	/// folder and selection the wizards take. The application events sink adds the contact
	/// entries to the item context menu.
	/// </summary>
	public class Connect
	{
		private const string dbgMODULENAME = "Connect";

		private static Connect s_instance = null;

		private readonly Dictionary<CExplorerWrapper, Explorer> m_mapExplorers = new Dictionary<CExplorerWrapper, Explorer>();
		private Outlook2007.ApplicationEvents_11_ConnectionPoint m_oAppEvents = null;
		private _CommandBarButtonEvents_ClickEventHandler m_delegateContextClick = null;
		private CommandBarButton m_btnSimilarWizardSelCM = null;
		private CommandBarButton m_btnMergeContactsCM = null;

		private Connect()
		{
		}

		public static Connect Instance
		{
			get
			{
				if (null == s_instance)
					s_instance = new Connect();
				return s_instance;
			}
		}

		#region Outlook calls

		/// <summary>
		/// Starts the program's parts in Outlook's session and wraps the explorers. Outlook's
		/// session is the MAPI session of the default profile, which holds the explorers' folders
		/// and items under the same entry IDs.
		/// </summary>
		public void OnConnection(object application, params Explorer[] arExplorers)
		{
			try
			{
				Globals.EnsureLog();
				IntPtr hwndSplash = IntPtr.Zero;
				if (!Globals.Init(ref hwndSplash))
					return;
				RDOSession oSession = Globals.Sessions.DefaultSession;
				if (null != oSession)
					Globals.Sessions.AddinSessionName = oSession.ProfileName;
				CLib4Team.MergeContactsHandler = selContacts => Wizard.ManualMerge(Globals.Sessions.AddinSession, (List<EntryStoreID>)selContacts);

				m_delegateContextClick = OnContextMenuClick;
				m_oAppEvents = new Outlook2007.ApplicationEvents_11_ConnectionPoint();
				m_oAppEvents.ItemContextMenuDisplay += OnItemContextMenuDisplay;
				m_oAppEvents.ContextMenuClose += OnContextMenuClose;
				m_oAppEvents.Advise((IConnectionPointContainer)application);

				foreach (Explorer explorer in arExplorers)
				{
					CExplorerWrapper oWrapper = new CExplorerWrapper();
					m_mapExplorers.Add(oWrapper, explorer);
					oWrapper.Init(explorer);
				}
			}
			catch (System.Exception ex)
			{
				Globals.Log.Error(dbgMODULENAME + ".OnConnection", ex);
			}
		}

		/// <summary>
		/// A new explorer window: its menus are built when it is first activated.
		/// </summary>
		public void OnNewExplorer(Explorer explorer)
		{
			try
			{
				CExplorerWrapper oWrapper = new CExplorerWrapper();
				m_mapExplorers.Add(oWrapper, explorer);
				oWrapper.InitWaitActivate(explorer);
			}
			catch (System.Exception ex)
			{
				Globals.Log.Error(dbgMODULENAME + ".OnNewExplorer", ex);
			}
		}

		public void OnDisconnection()
		{
			try
			{
				foreach (CExplorerWrapper oWrapper in m_mapExplorers.Keys)
				{
					if (oWrapper.IsValid())
						oWrapper.Done();
				}
				m_mapExplorers.Clear();
				Globals.ActiveExplorer = null;

				ReleaseContextButtons();
				if (null != m_oAppEvents)
				{
					m_oAppEvents.Unadvise();
					m_oAppEvents.ItemContextMenuDisplay -= OnItemContextMenuDisplay;
					m_oAppEvents.ContextMenuClose -= OnContextMenuClose;
					m_oAppEvents = null;
				}
				CLib4Team.MergeContactsHandler = null;

				Globals.Done();
				Globals.Log.LogEnd();
			}
			catch (System.Exception ex)
			{
				Globals.Log.Error(dbgMODULENAME + ".OnDisconnection", ex);
			}
		}

		#endregion

		#region Calls of the explorer wrappers

		internal void OnExplorerInit(CExplorerWrapper oWrapper)
		{
			SetActiveExplorer(oWrapper);
		}

		internal void OnExplorerFolderSwitch(CExplorerWrapper oWrapper)
		{
			SetActiveExplorer(oWrapper);
		}

		internal void OnExplorerSelectionChange(CExplorerWrapper oWrapper)
		{
			SetActiveExplorer(oWrapper);
		}

		/// <summary>
		/// A wrapper has closed (it is no longer valid); the active explorer becomes another open
		/// one, if any.
		/// </summary>
		internal void OnExplorerClose()
		{
			try
			{
				foreach (CExplorerWrapper oWrapper in new List<CExplorerWrapper>(m_mapExplorers.Keys))
				{
					if (!oWrapper.IsValid())
					{
						if (ReferenceEquals(m_mapExplorers[oWrapper], Globals.ActiveExplorer))
							Globals.ActiveExplorer = null;
						m_mapExplorers.Remove(oWrapper);
					}
				}
				if (null == Globals.ActiveExplorer)
				{
					foreach (Explorer explorer in m_mapExplorers.Values)
						Globals.ActiveExplorer = explorer;
				}
			}
			catch (System.Exception ex)
			{
				Globals.Log.Error(dbgMODULENAME + ".OnExplorerClose", ex);
			}
		}

		private void SetActiveExplorer(CExplorerWrapper oWrapper)
		{
			Explorer explorer;
			if (m_mapExplorers.TryGetValue(oWrapper, out explorer))
				Globals.ActiveExplorer = explorer;
		}

		#endregion

		#region Item context menu

		/// <summary>
		/// In a contacts folder, adds "similar to selected" (one contact selected) and "merge"
		/// (two or more) to the context menu; when the bar has them already, only their Enabled
		/// follows the selection.
		/// </summary>
		private void OnItemContextMenuDisplay(CommandBar oBar, Selection oSelection)
		{
			try
			{
				Explorer explorer = Globals.ActiveExplorer;
				if ((null == explorer) || !CExplorerWrapper.IsContactsFolder(explorer))
					return;
				CommandBarControl oMergeContacts = oBar.FindControl(Type: System.Reflection.Missing.Value, Id: System.Reflection.Missing.Value, Tag: "braveBex.DR.ContextMenu.MergeContacts");
				if (null != oMergeContacts)
				{
					oBar.FindControl(Type: System.Reflection.Missing.Value, Id: System.Reflection.Missing.Value, Tag: "braveBex.DR.ContextMenu.SimilarWizardSel").Enabled = CExplorerWrapper.HasSingleSelectedContact(explorer);
					oMergeContacts.Enabled = CExplorerWrapper.HasTwoSelectedContacts(explorer);
					return;
				}
				ReleaseContextButtons();

				m_btnSimilarWizardSelCM = CExplorerWrapper.AddButton(oBar.Controls, Globals.Lang["LID_BTN_SIMILAR_WIZARD_SEL"], "SimilarWizardSel", Properties.Resources.BTN_SIMILAR_WIZARD_SEL, Properties.Resources.BTN_SIMILAR_WIZARD_SEL_MASK, 1701);
				m_btnSimilarWizardSelCM.Tag = "braveBex.DR.ContextMenu.SimilarWizardSel";
				m_btnSimilarWizardSelCM.BeginGroup = true;
				m_btnSimilarWizardSelCM.Enabled = CExplorerWrapper.HasSingleSelectedContact(explorer);
				m_btnSimilarWizardSelCM.Click += m_delegateContextClick;

				m_btnMergeContactsCM = CExplorerWrapper.AddButton(oBar.Controls, Globals.Lang["RID_E_BTN_MERGE_CONTACTS"], "MergeContacts", Properties.Resources.BTN_MERGE_CONTACTS, Properties.Resources.BTN_MERGE_CONTACTS_MASK, 1701);
				m_btnMergeContactsCM.Tag = "braveBex.DR.ContextMenu.MergeContacts";
				m_btnMergeContactsCM.Enabled = CExplorerWrapper.HasTwoSelectedContacts(explorer);
				m_btnMergeContactsCM.Click += m_delegateContextClick;
			}
			catch (System.Exception ex)
			{
				Globals.Log.Error(dbgMODULENAME + ".OnItemContextMenuDisplay", ex);
			}
		}

		private void OnContextMenuClose(OlContextMenu eContextMenu)
		{
			ReleaseContextButtons();
		}

		private void OnContextMenuClick(CommandBarButton btn, ref bool cancelDefault)
		{
			string sParameter = "";
			try
			{
				sParameter = btn.Parameter;
				switch (sParameter)
				{
					case "SimilarWizardSel":
						string sEntryID, sStoreID;
						if (CExplorerWrapper.GetSingleSelectedContactID(Globals.ActiveExplorer, out sEntryID, out sStoreID))
							Wizard.RunWizard(EWizardMode.SimilarContactsSel, null, new EntryStoreID(sEntryID, sStoreID));
						break;
					case "MergeContacts":
						List<EntryStoreID> selContacts = CExplorerWrapper.GetSelectedContacts(Globals.ActiveExplorer);
						if ((null != selContacts) && (selContacts.Count >= 2))
							Globals.Lib.MergeContacts(selContacts);
						break;
				}
			}
			catch (System.Exception ex)
			{
				Globals.Log.Error(dbgMODULENAME + ".OnContextMenuClick", ex, sParameter);
			}
		}

		/// <summary>
		/// Only the references are dropped: a click that Outlook reports after the menu closed
		/// still reaches OnContextMenuClick.
		/// </summary>
		private void ReleaseContextButtons()
		{
			Globals.ReleaseCOM(m_btnSimilarWizardSelCM);
			m_btnSimilarWizardSelCM = null;
			Globals.ReleaseCOM(m_btnMergeContactsCM);
			m_btnMergeContactsCM = null;
		}

		#endregion
	}
}
