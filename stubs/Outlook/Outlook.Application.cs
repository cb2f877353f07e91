// Stand-in for the application side of Microsoft.Office.Interop.Outlook (Outlook's object model as
// an add-in sees it): the ApplicationEvents_11 event interface, OlContextMenu, and ApplicationClass,
// a plain application object that is a COM connection-point container the way Outlook's
// Application is. A sink (Outlook2007.ApplicationEvents_11_ConnectionPoint) finds the connection
// point for ApplicationEvents_11 and advises on it; the host side (RaiseItemContextMenuDisplay)
// then calls every advised sink as Outlook would.

using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using Microsoft.Office.Core;

namespace Microsoft.Office.Interop.Outlook
{
	public enum OlContextMenu
	{
		olItemContextMenu = 0,
	}

	/// <summary>
	/// Outlook's application events (the event interface a sink implements).
	/// </summary>
	[Guid("0006302C-0000-0000-C000-000000000046")]
	public interface ApplicationEvents_11
	{
		void ItemSend(object Item, ref bool Cancel);
		void NewMail();
		void Reminder(object Item);
		void OptionsPagesAdd(object Pages);
		void Startup();
		void Quit();
		void AdvancedSearchComplete(object SearchObject);
		void AdvancedSearchStopped(object SearchObject);
		void MAPILogonComplete();
		void NewMailEx(string EntryIDCollection);
		void AttachmentContextMenuDisplay(object CommandBar, object AttachmentSelection);
		void FolderContextMenuDisplay(object CommandBar, object Folder);
		void StoreContextMenuDisplay(object CommandBar, object Store);
		void ShortcutContextMenuDisplay(object CommandBar, object Shortcut);
		void ViewContextMenuDisplay(object CommandBar, object View);
		void ItemContextMenuDisplay(object CommandBar, object Selection);
		void ContextMenuClose(int ContextMenu);
		void ItemLoad(object Item);
		void BeforeFolderSharingDialog(object FolderToShare, ref bool Cancel);
	}

	/// <summary>
	/// The application object: a connection-point container with one connection point, for
	/// ApplicationEvents_11.
	/// </summary>
	public class ApplicationClass : IConnectionPointContainer
	{
		private const int CONNECT_E_NOCONNECTION = unchecked((int)0x80040200);
		private const int CONNECT_E_CANNOTCONNECT = unchecked((int)0x80040202);

		private readonly EventsConnectionPoint m_cpEvents;

		public ApplicationClass()
		{
			m_cpEvents = new EventsConnectionPoint(this);
		}

		public void FindConnectionPoint(ref Guid riid, out IConnectionPoint ppCP)
		{
			if (riid != typeof(ApplicationEvents_11).GUID)
				throw new COMException("No connection point for " + riid.ToString("B"), CONNECT_E_NOCONNECTION);
			ppCP = m_cpEvents;
		}

		public void EnumConnectionPoints(out IEnumConnectionPoints ppEnum)
		{
			// not called by the program
			throw new NotImplementedException();
		}

		/// <summary>
		/// Host side: the user opens the context menu of the selected items; every advised sink
		/// gets ItemContextMenuDisplay.
		/// </summary>
		public void RaiseItemContextMenuDisplay(CommandBar CommandBar, Selection Selection)
		{
			foreach (ApplicationEvents_11 sink in m_cpEvents.Sinks())
				sink.ItemContextMenuDisplay(CommandBar, Selection);
		}

		private class EventsConnectionPoint : IConnectionPoint
		{
			private readonly ApplicationClass m_app;
			private readonly Dictionary<int, ApplicationEvents_11> m_sinks = new Dictionary<int, ApplicationEvents_11>();
			private int m_nLastCookie = 0;

			public EventsConnectionPoint(ApplicationClass app)
			{
				m_app = app;
			}

			public List<ApplicationEvents_11> Sinks()
			{
				// a copy, so a sink may unadvise while it is called
				return new List<ApplicationEvents_11>(m_sinks.Values);
			}

			public void GetConnectionInterface(out Guid pIID)
			{
				pIID = typeof(ApplicationEvents_11).GUID;
			}

			public void GetConnectionPointContainer(out IConnectionPointContainer ppCPC)
			{
				ppCPC = m_app;
			}

			public void Advise(object pUnkSink, out int pdwCookie)
			{
				ApplicationEvents_11 sink = pUnkSink as ApplicationEvents_11;
				if (null == sink)
					throw new COMException("The sink does not implement ApplicationEvents_11", CONNECT_E_CANNOTCONNECT);
				pdwCookie = ++m_nLastCookie;
				m_sinks.Add(pdwCookie, sink);
			}

			public void Unadvise(int dwCookie)
			{
				if (!m_sinks.Remove(dwCookie))
					throw new COMException("No connection with cookie " + dwCookie, CONNECT_E_NOCONNECTION);
			}

			public void EnumConnections(out IEnumConnections ppEnum)
			{
				// not called by the program
				throw new NotImplementedException();
			}
		}
	}
}
