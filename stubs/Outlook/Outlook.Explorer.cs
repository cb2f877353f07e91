// Stand-in for the explorer side of Microsoft.Office.Interop.Outlook (Outlook's object model as an
// add-in sees it): Explorer/_Explorer with its ExplorerEvents_Event events, MAPIFolder,
// ContactItem, Selection, the OlItemType and OlObjectClass enums and the ExplorerEvents_*
// delegates, with the members the program calls. The interfaces carry the names the code uses;
// the *Class classes are plain working objects:
//   ExplorerClass     - an explorer window: its command bars, current folder and selection.
//                       Host side: SetCurrentFolder (also the CurrentFolder setter), SetSelection.
//   MAPIFolderClass   - a folder named by EntryID/StoreID (the program maps it to its MAPI store
//                       by these IDs), with its DefaultItemType and Name.
//   ItemClass         - an item of any class (Class, EntryID, Parent folder), read late-bound.
//   ContactItemClass  - a contact item.
//   SelectionClass    - the selected items, 1-based.

using System;
using System.Collections.Generic;
using Microsoft.Office.Core;

namespace Microsoft.Office.Interop.Outlook
{
	public enum OlItemType
	{
		olMailItem = 0,
		olAppointmentItem = 1,
		olContactItem = 2,
		olTaskItem = 3,
		olJournalItem = 4,
		olNoteItem = 5,
	}

	public enum OlObjectClass
	{
		olAppointment = 26,
		olContact = 40,
		olJournal = 42,
		olMail = 43,
		olNote = 44,
		olPost = 45,
		olTask = 48,
	}

	public delegate void ExplorerEvents_ActivateEventHandler();
	public delegate void ExplorerEvents_CloseEventHandler();
	public delegate void ExplorerEvents_FolderSwitchEventHandler();
	public delegate void ExplorerEvents_SelectionChangeEventHandler();

	public interface _Explorer
	{
		CommandBars CommandBars { get; }
		/// <summary>Setting it opens the folder in the explorer (as SetCurrentFolder).</summary>
		MAPIFolder CurrentFolder { get; set; }
		Selection Selection { get; }
	}

	public interface ExplorerEvents_Event
	{
		event ExplorerEvents_ActivateEventHandler Activate;
		event ExplorerEvents_CloseEventHandler Close;
		event ExplorerEvents_FolderSwitchEventHandler FolderSwitch;
		event ExplorerEvents_SelectionChangeEventHandler SelectionChange;
	}

	public interface Explorer : _Explorer
	{
	}

	public interface MAPIFolder
	{
		string EntryID { get; }
		string StoreID { get; }
		string Name { get; }
		OlItemType DefaultItemType { get; }
	}

	public interface ContactItem
	{
		OlObjectClass Class { get; }
		string EntryID { get; }
		/// <summary>The MAPIFolder that holds the item.</summary>
		object Parent { get; }
	}

	public interface Selection
	{
		int Count { get; }
		/// <summary>The item at this 1-based position.</summary>
		object this[object Index] { get; }
	}

	public class ExplorerClass : Explorer, ExplorerEvents_Event
	{
		public ExplorerClass(CommandBars CommandBars, MAPIFolder CurrentFolder)
		{
			this.CommandBars = CommandBars;
			this.CurrentFolder = CurrentFolder;
			Selection = new SelectionClass();
		}

		public CommandBars CommandBars { get; }
		private MAPIFolder m_folder;
		public MAPIFolder CurrentFolder { get { return m_folder; } set { SetCurrentFolder(value); } }
		public Selection Selection { get; private set; }

		// the host here never activates or closes the window
		public event ExplorerEvents_ActivateEventHandler Activate { add { } remove { } }
		public event ExplorerEvents_CloseEventHandler Close { add { } remove { } }
		public event ExplorerEvents_FolderSwitchEventHandler FolderSwitch;
		public event ExplorerEvents_SelectionChangeEventHandler SelectionChange;

		/// <summary>
		/// Host side: the user opens another folder. As in Outlook, the selection becomes empty;
		/// FolderSwitch is raised, then SelectionChange.
		/// </summary>
		public void SetCurrentFolder(MAPIFolder folder)
		{
			m_folder = folder;
			Selection = new SelectionClass();
			FolderSwitch?.Invoke();
			SelectionChange?.Invoke();
		}

		/// <summary>
		/// Host side: the user selects these items (ContactItemClass, ItemClass); raises
		/// SelectionChange.
		/// </summary>
		public void SetSelection(params object[] items)
		{
			Selection = new SelectionClass(items);
			SelectionChange?.Invoke();
		}
	}

	public class MAPIFolderClass : MAPIFolder
	{
		public MAPIFolderClass(string EntryID, string StoreID, OlItemType DefaultItemType, string Name)
		{
			this.EntryID = EntryID;
			this.StoreID = StoreID;
			this.DefaultItemType = DefaultItemType;
			this.Name = Name;
		}

		public string EntryID { get; }
		public string StoreID { get; }
		public string Name { get; }
		public OlItemType DefaultItemType { get; }
	}

	/// <summary>
	/// An item as the code reads it late-bound: Class, EntryID and Parent.
	/// </summary>
	public class ItemClass
	{
		public ItemClass(OlObjectClass Class, string EntryID, MAPIFolder Parent)
		{
			this.Class = Class;
			this.EntryID = EntryID;
			this.Parent = Parent;
		}

		public OlObjectClass Class { get; }
		public string EntryID { get; }
		public object Parent { get; }
	}

	public class ContactItemClass : ItemClass, ContactItem
	{
		public ContactItemClass(string EntryID, MAPIFolder Parent)
			: base(OlObjectClass.olContact, EntryID, Parent)
		{
		}
	}

	public class SelectionClass : Selection
	{
		private readonly List<object> m_items;

		public SelectionClass(params object[] items)
		{
			m_items = new List<object>(items ?? new object[0]);
		}

		public int Count => m_items.Count;

		public object this[object Index]
		{
			get
			{
				int nIndex = Convert.ToInt32(Index);
				if (nIndex < 1 || nIndex > m_items.Count)
					throw new ArgumentOutOfRangeException(nameof(Index));
				return m_items[nIndex - 1];
			}
		}
	}
}
