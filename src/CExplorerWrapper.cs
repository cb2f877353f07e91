/*
 * Subscribes the wrapper to the explorer's Activate, FolderSwitch, SelectionChange and Close
 * events, each in its own try so that one failure does not stop the others.
 */
using Microsoft.Office.Interop.Outlook;

namespace DuplicateRemover
{
	#region CExplorerWrapper

	internal partial class CExplorerWrapper
	{
		#region private Members
		#endregion

		#region Initialize

		/// <summary>
		/// The delegates are stored in fields so that DetachExplorerHandlers can remove the same
		/// instances later.
		/// </summary>
		private void AttachExplorerHandlers()
		{
			try
			{
				m_delegateActivate = OnActivate;
				((ExplorerEvents_Event)m_explorer).Activate += m_delegateActivate;
			}
			catch (System.Exception ex)
			{
				Globals.Log.Error("CExplorerWrapper.AttachExplorerActivateHandler", ex);
			}
			try
			{
				m_delegateFolderSwitch = OnFolderSwitch;
				((ExplorerEvents_Event)m_explorer).FolderSwitch += m_delegateFolderSwitch;
			}
			catch (System.Exception ex)
			{
				Globals.Log.Error("CExplorerWrapper.AttachExplorerFolderSwitchHandler", ex);
			}
			try
			{
				m_delegateSelectionChange = OnSelectionChange;
				((ExplorerEvents_Event)m_explorer).SelectionChange += m_delegateSelectionChange;
			}
			catch (System.Exception ex)
			{
				Globals.Log.Error("CExplorerWrapper.AttachExplorerSelectionChangeHandler", ex);
			}
			try
			{
				m_delegateClose = OnClose;
				((ExplorerEvents_Event)m_explorer).Close += m_delegateClose;
			}
			catch (System.Exception ex)
			{
				Globals.Log.Error("CExplorerWrapper.AttachExplorerHandlers", ex);
			}

			// The command-bar hooks are set up for versions below 14, or in test mode. The click
			// and OnUpdate delegates are created once, and the bars are fetched once with
			// OnUpdateBars attached; CreateMenu needs the m_OutlookBars set here.
			if (Globals.OutlookVersion < 14 || Globals.TestingTest)
			{
				if (null == m_delegateClick)
					m_delegateClick = OnClick;
				if (null == m_delegateOnUpdate)
					m_delegateOnUpdate = OnUpdateBars;
				if (null == m_OutlookBars)
				{
					try
					{
						m_OutlookBars = ((_Explorer)m_explorer).CommandBars;
						if (null != m_OutlookBars)
							m_OutlookBars.OnUpdate += m_delegateOnUpdate;
					}
					catch (System.Exception ex)
					{
						Globals.Log.Error("CExplorerWrapper.AttachExplorerHandlers", ex);
					}
				}
			}
		}
		#endregion		
	}
	#endregion
}
