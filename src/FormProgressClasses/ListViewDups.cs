/*
 * Shows found duplicates in an owner-drawn list: each list group holds one original, styled with
 * its own colour, font and postfix, followed by its duplicates, with columns chosen by the
 * profile's item type. Each ListViewItem keeps its CFoundItem in Tag, and each ListViewGroup keeps
 * a ListViewGroupTag with the original's key and a cached checkbox state. User check changes pass
 * through OnItemCheck and OnItemChecked, which keep an original and its duplicates consistent.
 * Code-driven changes go through CheckItem with m_isAppChecking set, so they only mirror into the
 * model. Init must run before the list is used.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using Microsoft.Win32;
using Redemption;



namespace DuplicateRemover.FormProgressClasses
{
	#region Classes
	internal partial class ListViewDups : ListViewEx
	{
		#region Enums
		/// <summary>
		/// Says how a column's cells are drawn. None columns draw their text normally. Any other
		/// value makes the column fixed-width and draws an image that ColumnHeaderTag.Text2Image
		/// picks from the cell's numeric text.
		/// </summary>
		private enum EIconType
		{
			None = 0,
			AllDayEvent,
			Attachment,
			Photo,
			Processed,
			Recurring,
			Reminder,
			FlagStatus,
			Priority,
		}

		private enum MyCheckBoxState
		{
			None = 0,
			Unchecked = 1,
			Mixed = 2,
			Checked = 3
		}
        /// <summary>
        /// Flags for CSelection.Get and Filter. skipUncheckableItems drops selected items that
        /// cannot be checked, skipUncheckableGroups drops whole groups whose tag has no checkbox
        /// state, and skipUncheckableAll sets both.
        /// </summary>
        [Flags]
        public enum ESelectionFilter
        {
            none = 0,
            skipUncheckableItems = 1 << 0,
            skipUncheckableGroups = 1 << 1,
            skipUncheckableAll = skipUncheckableItems | skipUncheckableGroups
        }

		/// <summary>
		/// Column indexes shared by all item types. Only the title and Processed columns sit at the
		/// same index in every per-type enum, so other indexes are cast from int and read through
		/// the per-type enum that matches ItemType.
		/// </summary>
		private enum ECol
		{
			_First = EColAppoint.DisplayTitle,
			DisplayTitle = EColAppoint.DisplayTitle,

			Processed = EColAppoint.Processed,
		}

		/// <summary>
		/// Appointment column order. It must match the Values array in _AddSubItems shifted by one,
		/// because subitem 0 holds the title; _End, 9 here, is the column count AddColumns uses.
		/// </summary>
		private enum EColAppoint
		{
			DisplayTitle = 0,
			Processed,
			Location,
			StartTime,
			EndTime,
			Recurring,
			Reminder,
			AllDayEvent,
			Folder,

			_End,
		}

		/// <summary>
		/// Contact columns: _End is 13, and _AddSubItems fills 12 values for subitems 1 to 12 in
		/// this order.
		/// </summary>
		private enum EColContact
		{
			DisplayTitle = 0,
			Processed,
			Modified,
			Email,
			Company,
			MobilePhone,
			BusinessPhone,
			HomePhone,
			BusinessFax,
			IMAddress,
			Photo,
			Attachment,
			Folder,

			_End,
		}

		/// <summary>
		/// Journal columns: _End is 7, matching the 6 values filled after the title.
		/// </summary>
		private enum EColJournal
		{
			DisplayTitle = 0,
			Processed,
			EntryType,
			StartTime,
			Duration,
			Company,
			Folder,

			_End,
		}

		/// <summary>
		/// Mail and report items share these columns: _End is 10, matching 9 values after the
		/// title.
		/// </summary>
		private enum EColMail
		{
			DisplayTitle = 0,
			Processed,
			Attachment,
			From,
			To,
			Received,
			SentOn,
			Size,
			FlagStatus,
			Folder,

			_End,
		}

		/// <summary>
		/// Note columns: _End is 9, matching 8 values after the title.
		/// </summary>
		private enum EColNote
		{
			DisplayTitle = 0,
			Processed,
			Created,
			Categories,
			NoteColor,
			Size,
			Modified,
			Contacts,
			Folder,

			_End,
		}

		/// <summary>
		/// Task columns: _End is 10, matching 9 values after the title.
		/// </summary>
		private enum EColTask
		{
			DisplayTitle = 0,
			Processed,
			StartDate,
			DueDate,
			Status,
			PercentComplete,
			Priority,
			Recurring,
			Reminder,
			Folder,

			_End,
		}
		#endregion	//Enums

		#region Constants
		private const string MODULENAME = "FormProgress.ListViewDups";
		/// <summary>
		/// Appended to every title-column text by _AddOriginal, _AddDuplicate and KeepItem.
		/// OnDrawSubItem cuts exactly this many characters off the end before drawing, so any text
		/// put in the title column must end with it.
		/// </summary>
		private const string COL0_VALUE_POSTFIX = "   ";
		#endregion

		#region Fields&Properties
		private CLangControl m_lang;
		private CImages m_images;
		private CProgress m_progress;
		private Dictionary<ECmd, CCmd> m_cmds;
		
		/// <summary>
		/// Defers a multi-item check. OnItemCheck restarts it when the user clicks a checkbox
		/// inside a multiple selection, and its Tick runs OnMultiCheck once after the click has
		/// been handled.
		/// </summary>
		private Timer m_tmrOnMultiCheck;

		/// <summary>
		/// Fore colour of an original's row and all its subitems; KeepItem moves it to the new
		/// original.
		/// </summary>
		public readonly Color CLR_ORIGINAL_COLOR = Color.Blue;

		/// <summary>
		/// Whether OnDrawSubItem draws greyed checkboxes for items that cannot be checked. It
		/// starts as Globals.IsDebug, and the property setter repaints the list.
		/// </summary>
		bool m_bShowDisabledCheckboxes = Globals.IsDebug;

		/// <summary>
		/// True while this class changes Checked itself. OnItemCheck then always allows the change,
		/// and OnItemChecked only copies Checked into the item's Selected flag instead of running
		/// the original/duplicate rules. Every setter saves and restores the previous value, so
		/// nested changes keep it set.
		/// </summary>
		private bool m_isAppChecking;
		
		private Size SmallImageSize;
		/// <summary>
		/// Header checkbox geometry measured in Init from a temporary item. m_HeaderCheckboxLeft is
		/// the glyph's offset inside the strip left of the item icon, and it is reused to place the
		/// header glyph in the title column.
		/// </summary>
		private int m_HeaderCheckboxBoundsWidth;
		private int m_HeaderCheckboxLeft;
		private Size m_HeaderCheckboxSize;
		/// <summary>
		/// Rectangles saved on every paint of the title header: the glyph itself, and a click area
		/// as wide as the glyph spanning the header height less one pixel at top and bottom, which
		/// IsMouseOnHeaderCheckbox tests.
		/// </summary>
		private Rectangle m_HeaderCheckboxRect;
		private Rectangle m_HeaderCheckboxRectClick;
		/// <summary>
		/// Combined state of all checkable groups, or null when none is checkable. With null no
		/// header glyph is drawn and header clicks do nothing.
		/// </summary>
		private ECheckboxState? m_HeaderCheckboxState;

		/// <summary>
		/// Cached number of expanded groups. Null means unknown, and RefreshExpandCollapseCmd then
		/// recounts; with a value it only applies the delta it is given.
		/// </summary>
		private int? m_pcExpandedCount;

		/// <summary>
		/// Recounts on first read; if the count is still unknown afterwards, every group is
		/// reported as expanded.
		/// </summary>
		public int ExpandedCount { get { if (!m_pcExpandedCount.HasValue) { RefreshExpandCollapseCmd(); } return m_pcExpandedCount.HasValue ? m_pcExpandedCount.Value : Groups.Count; } }
		public int CollapsedCount { get { return Groups.Count - ExpandedCount; } }

		/// <summary>
		/// When false, any click on the title column header toggles all groups. When true, only a
		/// click on the header checkbox does, and the glyph is never drawn pressed.
		/// </summary>
		public bool IsHeaderCheckboxExactClick { get; set; }
		public bool ShowDisabledCheckboxes { get { return m_bShowDisabledCheckboxes; } set { m_bShowDisabledCheckboxes = value; Invalidate(); } }
		private Font m_fntOriginal;
		private Font m_fntDuplicate;

		/// <summary>
		/// The found-group collections. With two or more, ReloadItems removes only the groups of
		/// the current collection instead of clearing the list.
		/// </summary>
		private CFoundGroupsCollection colFoundGroups { get { return Wizard.fp.colFoundGroups; } }
		private bool IsMultiGroups { get { return colFoundGroups.Count >= 2; } }

		private CFoundGroups FoundGroups { get { return Wizard.fp.oFoundGroups; } }
		private CProfile Profile { get { return Wizard.fp.oProfile; } }
		private rdoItemType ItemType { get { return Profile.ItemType; } }

		public ECheckboxState? HeaderCheckboxState { get { return m_HeaderCheckboxState; } }
		#endregion	//Fields&Properties

		#region Events&EventHandlers
		/// <summary>
		/// Raised when the combined header checkbox state changes, including changes to or from
		/// null.
		/// </summary>
		public event EventHandler HeaderCheckboxStateChanged;
		#endregion	//Events&EventHandlers

		#region Init
		public ListViewDups()
			: base()
		{

		}

		/// <summary>
		/// Must run once before the list is used. It stores the collaborators, creates the
		/// multi-check timer, builds the columns for the profile's item type and measures the
		/// checkbox metrics for the header.
		/// </summary>
		public void Init(CLangControl lang, CImages images, CProgress progress, Dictionary<ECmd, CCmd> cmds, Font fntOriginal, Font fntDuplicate, System.ComponentModel.IContainer components)
		{
			m_lang			= lang;
			m_images		= images;
			m_progress		= progress;
			m_cmds			= cmds;
			m_fntOriginal	= fntOriginal;
			m_fntDuplicate	= fntDuplicate;

			m_isAppChecking = false;
			m_tmrOnMultiCheck = new Timer(components);
			m_tmrOnMultiCheck.Enabled = false;
			// A 1 ms interval makes the tick follow a restart almost at once, after the pending
			// click messages have been handled.
			m_tmrOnMultiCheck.Interval = 1;	// ms
			m_tmrOnMultiCheck.Tick += OnMultiCheck;

			SmallImageList = m_images.Small;
			// Cached so that OnDrawColumnHeader and OnDrawSubItem can centre images without
			// querying the image list.
			SmallImageSize = SmallImageList.ImageSize;

			AddColumns();
			OwnerDraw = true; // пусть мы сами рисуем заголовок - все равно он в винде такой невзрачный...
			IsHeaderCheckboxExactClick = false;

			// A throwaway item at index 0 gives the control's real item layout. Its checkbox strip
			// width and glyph offset are recorded for the header, and the item is removed again.
			// Example: a strip from x 0 to an icon left of 20 with a 13-pixel glyph puts the glyph
			// at x 4.
			ListViewItem tmpItem = Items.Add("");
			Rectangle rcChkMetrics,
				rcMetrics = GetItemCheckboxRect(0, out rcChkMetrics);

			tmpItem.Remove();
			m_HeaderCheckboxBoundsWidth = rcChkMetrics.Width;
			m_HeaderCheckboxLeft = rcMetrics.Left - rcChkMetrics.Left;
			m_HeaderCheckboxSize = rcMetrics.Size;
			m_HeaderCheckboxState = null;

			// The collapse and expand commands are shown only when IsHandleCC6W6 holds; otherwise
			// ExpandCollapseAll treats every group as expanded.
			m_cmds[ECmd.CollapseAll].Visible = m_cmds[ECmd.ExpandAll].Visible = IsHandleCC6W6;
		}
		#endregion	//Init

		#region Save/Load ColumnsWidth
		/// <summary>
		/// Reads each resizable column's saved width from the options by item type and column name
		/// (ID2Str), passing the current width as the default along with the primary DPI width.
		/// Fixed-width icon columns keep their width. A failure is logged and stops the loop,
		/// leaving the remaining columns unchanged.
		/// </summary>
		public void LoadColumnsWidths()
		{
			try
			{
				foreach (ColumnHeader col in Columns)
				{
					ColumnHeaderTag tag = (ColumnHeaderTag)col.Tag;
					if (!tag.IsFixedWidth)
					{
						col.Width = Globals.Options.FormProgress_DupsColumnWidth(ItemType, tag.ID2Str, col.Width, WinApi.PrimaryDPI.Width);
					}
				}
			}
			catch (Exception ex)
			{
				Globals.Log.Error(MODULENAME + ".LoadColumnsWidths", ex);
			}
		}

		/// <summary>
		/// Counterpart of LoadColumnsWidths: stores the width of every resizable column under the
		/// same item type and column name key.
		/// </summary>
		public void SaveColumnsWidths()
		{
			try
			{
				foreach (ColumnHeader col in Columns)
				{
					ColumnHeaderTag tag = (ColumnHeaderTag)col.Tag;
					if (!tag.IsFixedWidth)
					{
						Globals.Options.FormProgress_DupsColumnWidth_set(ItemType, tag.ID2Str, col.Width);
					}
				}
			}
			catch (Exception ex)
			{
				Globals.Log.Error(MODULENAME + ".SaveColumnsWidths", ex);
			}
		}
		#endregion	//Save/Load ColumnsWidth

		#region ReloadItems
		/// <summary>
		/// Rebuilds the list from the current found groups. With a single collection the list is
		/// emptied; with several, only the list groups whose key exists in the current collection
		/// are removed, so groups of other collections stay. A failure is treated as fatal and asks
		/// the progress to cancel.
		/// </summary>
		public void ReloadItems()
		{
			// Adding items with Checked set raises item-check events. The flag keeps those events
			// from running the user check rules, and finally restores the old value.
			bool _IsAppChecking = m_isAppChecking;
			m_isAppChecking = true;

			try
			{
				var foundGroups = FoundGroups;
				if (!IsMultiGroups)
				{
					Items.Clear();
					Groups.Clear();
				}
				else
				{
					// Walks backwards so that removing a group does not shift the indexes still to
					// be visited; each group's items are removed before the group itself.
					for (int iGrp = Groups.Count - 1; iGrp >= 0; iGrp--)
					{
						var group = Groups[iGrp];
						string groupKey = group.Name;

						if (foundGroups.IsGroupExists(groupKey))
						{
							for (int iItem = group.Items.Count - 1; iItem >= 0; iItem--)
							{
								ListViewItem item = group.Items[iItem];
								Items.Remove(item);
							}

							Groups.Remove(group);
						}
					}
				}

				// Recounting here gives the cache a value, so each _AddOriginal below only adds
				// one for every expanded group it creates.
				RefreshExpandCollapseCmd();
				for (int gi = 0; gi < foundGroups.Count; gi++)
				{
					CFoundGroup group = foundGroups[gi];
					ListViewGroup lvGroup = null;
					ListViewItem lvOriginal = _AddOriginal(group, out lvGroup);

					for (int di = 0; di < group.Duplicates.Count; di++)
					{
						ListViewItem lvDuplicate = _AddDuplicate(lvGroup, group.Duplicates[di]);
					}
				}
			}
			catch (Exception ex)
			{
				Globals.Log.Error(MODULENAME + ".ReloadItems", ex, "FATAL ERROR");
				m_progress.IsCancelling = true;
			}
			finally
			{
				m_isAppChecking = _IsAppChecking;
			}
		}

		/// <summary>
		/// Applies a batch of incremental changes in two passes: every removal first, then every
		/// addition. An addition for a key removed in the same batch therefore does not meet a
		/// stale group or item. Additions read the group and duplicate from the model by entry and
		/// store ids. Any exception falls back to a full ReloadItems.
		/// </summary>
		public void UpdateItems(List<TSearchBuildChange> lstChanges)
		{
			bool _IsAppChecking = m_isAppChecking;
			m_isAppChecking = true;

			try
			{
				var foundGroups = FoundGroups;
				// An empty or null batch is reported through an assert, and nothing changes.
				if (lstChanges == null || lstChanges.Count == 0)
				{
					Globals.Log.Assert(false, MODULENAME + ".UpdateItems", "No changes");
					return;
				}

				// remove items
				for (int ich = 0; ich < lstChanges.Count; ich++)
				{
					TSearchBuildChange change = lstChanges[ich];

					switch (change.eChangeType)
					{
						case ESearchBuildChange.OriginalAdd:
						case ESearchBuildChange.DuplicateAdd:
							break;		// for second loop
						case ESearchBuildChange.OriginalRemove:
							_RemoveOriginal(EntryStoreID.GetKey(change.sOriginalEntryID, change.sOriginalStoreID));
							break;
						case ESearchBuildChange.DuplicateRemove:
							_RemoveDuplicate
							(
								EntryStoreID.GetKey(change.sOriginalEntryID, change.sOriginalStoreID),
								EntryStoreID.GetKey(change.sDuplicateEntryID, change.sDuplicateStoreID)
							);
							break;
						default:
							Globals.Log.Assert(false, MODULENAME + ".UpdateItems", "eChangeType");
							break;
					}
				}

				// add items
				for (int ich = 0; ich < lstChanges.Count; ich++)
				{
					TSearchBuildChange change = lstChanges[ich];

					CFoundGroup group = null;
					CFoundItem item = null;
					switch (change.eChangeType)
					{
						case ESearchBuildChange.OriginalRemove:
						case ESearchBuildChange.DuplicateRemove:
							break;
						case ESearchBuildChange.OriginalAdd:
							group = foundGroups.GetGroup(EntryStoreID.GetKey(change.sOriginalEntryID, change.sOriginalStoreID));
							ListViewItem lvOriginal = _AddOriginal(group);
							break;
						case ESearchBuildChange.DuplicateAdd:
							group = foundGroups.GetGroup(EntryStoreID.GetKey(change.sOriginalEntryID, change.sOriginalStoreID));
							item = group.Duplicates.FindItem(change.sDuplicateEntryID, change.sDuplicateStoreID);
							ListViewItem lvDuplicate = _AddDuplicate(group, item);
							break;
						default:
							Globals.Log.Assert(false, MODULENAME + ".UpdateItems", "eChangeType");
							break;
					}
				}
			}
			catch (Exception ex)
			{
				Globals.Log.Error(MODULENAME + ".UpdateItems", ex);
				ReloadItems();
			}
			finally
			{
				m_isAppChecking = _IsAppChecking;
			}
		}
		#endregion ReloadItems

		#region UpdateItems
		/// <summary>
		/// Looks the item up by its key; a missing key is logged as an error instead of being
		/// thrown to the caller.
		/// </summary>
		public void UpdateItemResult(string itemKey, string groupKey)
		{
			try
			{
				ListViewItem lvItem = Items[itemKey];
				if (lvItem == null)
				{
					throw new Exception("Cant find item");
				}

				UpdateItemResult(lvItem);
			}
			catch (Exception ex)
			{
				Globals.Log.Error(MODULENAME + ".UpdateItemResult", ex);
			}
		}

		/// <summary>
		/// Shows an item's processing result in the Processed column. The error results map to the
		/// warning image, Dismissed and Processed map to the processed image, and Skipped maps to
		/// none; unknown values are logged. The image number is stored as text and turned back into
		/// an image by ColumnHeaderTag.Text2Image when the cell is drawn.
		/// </summary>
		public void UpdateItemResult(ListViewItem lvItem)
		{
			EImage imgResult = EImage.None;

			try
			{
				CFoundItem item = (CFoundItem)lvItem.Tag;
				switch (item.Result)
				{
					case EFoundItemResult.ErrorOpen:
					case EFoundItemResult.ErrorMerge:
					case EFoundItemResult.Error:
					case EFoundItemResult.ErrorBackup:
					case EFoundItemResult.ErrorFatal:
						imgResult = EImage.Warning;
						break;
					case EFoundItemResult.Dismissed:
					case EFoundItemResult.Processed:
						imgResult = EImage.Processed;
						break;
					case EFoundItemResult.Skipped:
						imgResult = EImage.None;
						break;
					default:
						imgResult = EImage.None;
						Globals.Log.Error(MODULENAME + ".UpdateItemResult", 0, "item.Result = " + item.Result.ToString());
						break;
				}
				lvItem.SubItems[(int)ECol.Processed].Text = ((int)imgResult).ToString();
			}
			catch (Exception ex)
			{
				Globals.Log.Error(MODULENAME + ".UpdateItemResult", ex);
			}
		}
		#endregion	//UpdateItems

		#region _Add/Remove
		/// <summary>
		/// Adds an original when the caller does not need its list group.
		/// </summary>
		private ListViewItem _AddOriginal(CFoundGroup group)
		{
			ListViewGroup lvGroup = null;
			return _AddOriginal(group, out lvGroup);
		}

		/// <summary>
		/// Creates the list group for one found group, keyed by the original's key and titled with
		/// its display title, and adds the original as the group's first item, which is why the tag
		/// records index 0. The title column reads: title, a space if the title is not empty, the
		/// localized original postfix, then COL0_VALUE_POSTFIX. An empty title gives only the
		/// postfix and the three spaces. Throws when the cached properties are missing.
		/// </summary>
		private ListViewItem _AddOriginal(CFoundGroup group, out ListViewGroup lvGroup)
		{
			CFoundItem item = group.Original;
			CFoundItemProps props = item.CachedProps;
			ListViewItem lvItem = null;
			CFoundFolder folder = Wizard.fp.oFoundGroups.FindFolder(new EntryStoreID(item.FolderEntryID, item.StoreID));
			bool bExpanded = true;
			string sValue = null;
			lvGroup = null;

			if (props == null)
			{
				throw new Exception("foundItem.CachedProps == null");
			}

			sValue = string.Format("{0}{1}{2}{3}",
				props.DisplayTitle ?? string.Empty,
				string.IsNullOrEmpty(props.DisplayTitle) ? "" : " ",
				m_lang["OriginalPostfix"],
				COL0_VALUE_POSTFIX
				);

			lvGroup = Groups.Add(item.Key, props.DisplayTitle);
			lvGroup.Tag = new ListViewGroupTag(group, group.Original.Key, 0);

			lvItem = lvGroup.Items.Add(item.Key, sValue, (int)CImages.ItemType2Image(props.ItemType, true));
			lvItem.Tag = item;
			// Callers set m_isAppChecking, so setting Checked from the model only copies the value
			// back into Selected in OnItemChecked.
			lvItem.Checked = item.IsSelected4Processing;
			lvItem.ForeColor = CLR_ORIGINAL_COLOR;
			lvItem.Font = m_fntOriginal;
			_AddSubItems(lvItem, props, folder, lvItem.ForeColor, lvItem.Font);
			// The group is made collapsible before its expanded state is read below.
			SetGroupState(lvGroup, ListViewEx.GroupState.Collapsible, ListViewEx.GroupState.All);
			Items.Add(lvItem);

			// Обновляем glyph (+/-) после добавления свойств
			RefreshIsExpanded(lvGroup, out bExpanded);
			RefreshExpandCollapseCmd(bExpanded ? 1 : 0);

			return lvItem;
		}

		/// <summary>
		/// Finds the list group by the found group's key; a group missing from the list is an
		/// error.
		/// </summary>
		private ListViewItem _AddDuplicate(CFoundGroup group, CFoundItem item)
		{
			ListViewGroup lvGroup = Groups[group.Key];
			if (lvGroup == null) throw new Exception("AddDuplicate - group is not in listview");

			return _AddDuplicate(lvGroup, item);
		}

		/// <summary>
		/// Adds a duplicate after the existing items of its group using the duplicate font. Unlike
		/// the original, it passes no colour, so only the font is applied to its subitems.
		/// </summary>
		private ListViewItem _AddDuplicate(ListViewGroup lvGroup, CFoundItem item)
		{
			CFoundItemProps props = item.CachedProps;
			ListViewItem lvItem = null;
			CFoundFolder folder = Wizard.fp.oFoundGroups.FindFolder(new EntryStoreID(item.FolderEntryID, item.StoreID));

			if (props == null)
			{
				throw new Exception("AddDuplicate - item props are not loaded");
			}

			lvItem = lvGroup.Items.Add(item.Key, (props.DisplayTitle ?? string.Empty) + COL0_VALUE_POSTFIX, (int)CImages.ItemType2Image(props.ItemType, false));
			lvItem.Tag = item;
			lvItem.Checked = item.IsSelected4Processing;
			lvItem.Font = m_fntDuplicate;
			_AddSubItems(lvItem, props, folder, fnt: m_fntDuplicate);
			Items.Add(lvItem);

			return lvItem;
		}

		/// <summary>
		/// Removes a whole group and all its items; a missing group is reported through an assert.
		/// If the tag says the group was expanded, the cached expanded count drops by one.
		/// </summary>
		private void _RemoveOriginal(string key)
		{
			ListViewGroup lvGroup = null;
			ListViewGroupTag tag = null;

			lvGroup = Groups[key];
			if (lvGroup == null)
			{
				Globals.Log.Assert(false, MODULENAME + "._RemoveOriginal", "groupExists");
				return;
			}

			tag = (ListViewGroupTag)lvGroup.Tag;

			for (int i = lvGroup.Items.Count - 1; i >= 0; i--)
			{
				ListViewItem lvItem = lvGroup.Items[i];
				Items.Remove(lvItem);
			}
			Groups.Remove(lvGroup);
			RefreshExpandCollapseCmd(tag.IsExpanded ? -1 : 0);
		}

		/// <summary>
		/// Removes only the item with this key; its group stays in the list.
		/// </summary>
		private void _RemoveDuplicate(string groupKey, string itemKey)
		{
			Items.RemoveByKey(itemKey);
		}

		/// <summary>
		/// Builds the column values after the title for the profile's item type, in the order of
		/// the matching EColXxx enum minus one, and casts props to the matching properties class.
		/// Flags become "1" or "0", flag status and importance become their enum numbers, and nulls
		/// become empty strings. The colour and font, when given, are applied to every subitem, the
		/// title included.
		/// </summary>
		private void _AddSubItems(ListViewItem lvitem, CFoundItemProps props, CFoundFolder folder, Color? clrFore = null, Font fnt = null)
		{
			int cCol = 0;
			string[] Values = null;
			string sFolderName = folder == null ? string.Empty : folder.Name;

			if (props == null)
			{
				throw new Exception("_AddSubItems - item props are null");
			}

			switch (ItemType)
			{
				case rdoItemType.olAppointment:
					{
						CFoundItemProps4Appointment propsDetails = (CFoundItemProps4Appointment)props;

						cCol = 8;
						Values = new string[cCol];
						// The Processed column starts empty and is filled later by
						// UpdateItemResult.
						Values[0] = string.Empty;
						Values[1] = propsDetails.Location;
						Values[2] = propsDetails.Start2StrNS;
						Values[3] = propsDetails.End2StrNS;
						Values[4] = propsDetails.IsRecurring ? "1" : "0";
						Values[5] = propsDetails.ReminderSet ? "1" : "0";
						Values[6] = propsDetails.AllDayEvent ? "1" : "0";
						Values[7] = sFolderName;
					}
					break;
				case rdoItemType.olContact:
					{
						CFoundItemProps4Contact propsDetails = (CFoundItemProps4Contact)props;

						cCol = 12;
						Values = new string[cCol];
						Values[0] = string.Empty;
						Values[1] = propsDetails.LMT2StrNS;
						Values[2] = propsDetails.Email1Address;
						Values[3] = propsDetails.CompanyName;
						Values[4] = propsDetails.MobilePhone;
						Values[5] = propsDetails.BisinessPhone;
						Values[6] = propsDetails.HomePhone;
						Values[7] = propsDetails.BusinessFax;
						Values[8] = propsDetails.IMAddress;
						Values[9] = propsDetails.HasPicture ? "1" : "0";
						Values[10] = propsDetails.HasVisibleAttachment ? "1" : "0";
						Values[11] = sFolderName;
					}
					break;
				case rdoItemType.olJournal:
					{
						CFoundItemProps4Journal propsDetails = (CFoundItemProps4Journal)props;

						cCol = 6;
						Values = new string[cCol];
						Values[0] = string.Empty;
						Values[1] = propsDetails.EntryType;
						Values[2] = propsDetails.Start2StrNS;
						Values[3] = propsDetails.Duration2Str();
						Values[4] = propsDetails.Companies;
						Values[5] = sFolderName;
					}
					break;
				case rdoItemType.olMail:
				case rdoItemType.olReport:
					{
						CFoundItemProps4Mail propsDetails = (CFoundItemProps4Mail)props;

						cCol = 9;
						Values = new string[cCol];
						Values[0] = string.Empty;
						Values[1] = propsDetails.HasVisibleAttachment ? "1" : "0";
						Values[2] = propsDetails.From;
						Values[3] = propsDetails.To;
						Values[4] = propsDetails.ReceivedTime2StrNS;
						Values[5] = propsDetails.SentOn2StrNS;
						Values[6] = propsDetails.Size2Str;
						Values[7] = ((int)propsDetails.FlagStatus).ToString();
						Values[8] = sFolderName;
					}
					break;
				case rdoItemType.olNote:
					{
						CFoundItemProps4Note propsDetails = (CFoundItemProps4Note)props;

						cCol = 8;
						Values = new string[cCol];
						Values[0] = string.Empty;
						Values[1] = propsDetails.CreationTime2StrNS;
						Values[2] = propsDetails.Categories2Str;
						Values[3] = propsDetails.Color2Str;
						Values[4] = propsDetails.Size2Str;
						Values[5] = propsDetails.LMT2StrNS;
						Values[6] = propsDetails.Contacts;
						Values[7] = sFolderName;
					}
					break;
				case rdoItemType.olTask:
					{
						CFoundItemProps4Task propsDetails = (CFoundItemProps4Task)props;

						cCol = 9;
						Values = new string[cCol];
						Values[0] = string.Empty;
						Values[1] = propsDetails.StartDate2Str;
						Values[2] = propsDetails.DueDate2Str;
						Values[3] = propsDetails.Status2Str;
						Values[4] = propsDetails.PercentComplete2Str;
						Values[5] = ((int)propsDetails.Importance).ToString();
						Values[6] = propsDetails.IsRecurring ? "1" : "0";
						Values[7] = propsDetails.ReminderSet ? "1" : "0";
						Values[8] = sFolderName;
					}
					break;
				default:
					throw new Exception("invalid item type");
			}

			for (int i = 0; i < cCol; i++)
			{
				if (Values[i] == null)
				{
					Values[i] = string.Empty;
				}
			}

			// заполняем колонки
			if (lvitem.SubItems.Count == 1)	// add new
			{
				// Only the title subitem exists, so all values are appended at once.
				lvitem.SubItems.AddRange(Values);
			}
			else // change text
			{
				// On a refill, existing subitems are overwritten in place and any missing ones are
				// appended.
				for (int i = 0; i < cCol; i++)
				{
					if (i + 1 < lvitem.SubItems.Count)
					{
						lvitem.SubItems[i + 1].Text = Values[i];
					}
					else
					{
						lvitem.SubItems.Add(Values[i]);
					}
				}
				// Drops subitems left over from an earlier, longer fill. Index cCol is the last
				// one kept, because subitem 0 is the title. Example: cCol 8 with 11 subitems
				// removes indexes 10 and 9.
				for (int i = lvitem.SubItems.Count - 1; i >= cCol + 1; i--)
				{
					lvitem.SubItems.RemoveAt(i);
				}
			}

			if (clrFore != null || fnt != null)
			{
				foreach (ListViewItem.ListViewSubItem sitem in lvitem.SubItems)
				{
					if (clrFore != null) sitem.ForeColor = (Color)clrFore;
					if (fnt != null) sitem.Font = fnt;
				}
			}
		}
		#endregion	//_Add/Remove

		#region AddColumns
		/// <summary>
		/// Adds one column for every value of the item type's column enum, up to _End. Text columns
		/// take their default width from the language resource key col&lt;Name&gt;_Width with a
		/// built-in fallback, e.g. colLocation_Width falling back to 128 for appointments. Most
		/// icon columns use the fixed 32, while Photo and AllDayEvent read their widths like text
		/// columns. Every width passes through ScaleX, and unknown item types or column ids throw.
		/// </summary>
		private void AddColumns()
		{
			int iDefExtraColumnWidth = 32;
			int iColumnsNumber = 0;
			switch (ItemType)
			{
				case rdoItemType.olAppointment:
					iColumnsNumber = (int)EColAppoint._End;
					break;
				case rdoItemType.olContact:
					iColumnsNumber = (int)EColContact._End;
					break;
				case rdoItemType.olJournal:
					iColumnsNumber = (int)EColJournal._End;
					break;
				case rdoItemType.olMail:
				case rdoItemType.olReport:
					iColumnsNumber = (int)EColMail._End;
					break;
				case rdoItemType.olNote:
					iColumnsNumber = (int)EColNote._End;
					break;
				case rdoItemType.olTask:
					iColumnsNumber = (int)EColTask._End;
					break;
				default:
					throw new Exception("invalid item type");
			}

			for (int i = 0; i < iColumnsNumber; i++)
			{
				// The shared index is reinterpreted below through the per-type enum, so the same i
				// names different columns for different item types.
				ECol colId = (ECol)i;
				EIconType iconType = EIconType.None;
				int width = 0;
				string id = null;
				ColumnHeaderTag tag = null;
				HorizontalAlignment align = HorizontalAlignment.Left;

				switch (ItemType)
				{
					case rdoItemType.olAppointment:
						{
							EColAppoint colAppoint = (EColAppoint)colId;
							string sKeyWidth = string.Format("col{0}_Width", colAppoint.ToString());

							switch (colAppoint)
							{
                                case EColAppoint.DisplayTitle:
                                    width = m_lang.TextAsInt(sKeyWidth, 300);
									break;
                                case EColAppoint.Processed:
                                    width = iDefExtraColumnWidth; iconType = EIconType.Processed;
                                    break;
                                case EColAppoint.Location:
                                    width = m_lang.TextAsInt(sKeyWidth, 128);
									break;
                                case EColAppoint.StartTime:
                                    width = m_lang.TextAsInt(sKeyWidth, 224);
									break;
                                case EColAppoint.EndTime:
                                    width = m_lang.TextAsInt(sKeyWidth, 224);
									break;
                                case EColAppoint.Recurring:
                                    width = iDefExtraColumnWidth; iconType = EIconType.Recurring;
                                    break;
                                case EColAppoint.Reminder:
                                    width = iDefExtraColumnWidth; iconType = EIconType.Reminder;
                                    break;
                                case EColAppoint.AllDayEvent:
                                    width = m_lang.TextAsInt(sKeyWidth, 170);
									iconType = EIconType.AllDayEvent;
									align = HorizontalAlignment.Center;
									break;
                                case EColAppoint.Folder:
                                    width = m_lang.TextAsInt(sKeyWidth, 160);
									break;
								default:
									throw new Exception("invalid id");
							}
							id = colAppoint.ToString();
						}
						break;

					case rdoItemType.olContact:
						{
							EColContact colContact = (EColContact)colId;
							string sKeyWidth = string.Format("col{0}_Width", colContact.ToString());

							switch (colContact)
							{
                                case EColContact.DisplayTitle:
                                    width = m_lang.TextAsInt(sKeyWidth, 300);
									break;
                                case EColContact.Processed:
                                    width = iDefExtraColumnWidth; iconType = EIconType.Processed;
                                    break;
                                case EColContact.Modified:
                                    width = m_lang.TextAsInt(sKeyWidth, 224);
									break;
                                case EColContact.Email:
                                    width = m_lang.TextAsInt(sKeyWidth, 128);
									break;
                                case EColContact.Company:
                                    width = m_lang.TextAsInt(sKeyWidth, 128);
									break;
                                case EColContact.MobilePhone:
                                    width = m_lang.TextAsInt(sKeyWidth, 168);
									break;
                                case EColContact.BusinessPhone:
                                    width = m_lang.TextAsInt(sKeyWidth, 184);
									break;
                                case EColContact.HomePhone:
                                    width = m_lang.TextAsInt(sKeyWidth, 156);
									break;
                                case EColContact.BusinessFax:
                                    width = m_lang.TextAsInt(sKeyWidth, 160);
									break;
                                case EColContact.IMAddress:
                                    width = m_lang.TextAsInt(sKeyWidth, 136);
									break;
                                case EColContact.Folder:
                                    width = m_lang.TextAsInt(sKeyWidth, 160);
									break;
                                case EColContact.Photo:
                                    width = m_lang.TextAsInt(sKeyWidth, 84); iconType = EIconType.Photo;
                                    align = HorizontalAlignment.Center;
                                    break;
                                case EColContact.Attachment:
                                    width = iDefExtraColumnWidth; iconType = EIconType.Attachment;
                                    break;
								default:
									throw new Exception("invalid id");
							}
							id = colContact.ToString();
						}
						break;

					case rdoItemType.olJournal:
						{
							EColJournal colJournal = (EColJournal)colId;
							string sKeyWidth = string.Format("col{0}_Width", colJournal.ToString());

							switch (colJournal)
							{
                                case EColJournal.DisplayTitle:
                                    width = m_lang.TextAsInt(sKeyWidth, 300);
									break;
                                case EColJournal.Processed:
                                    width = iDefExtraColumnWidth; iconType = EIconType.Processed;
                                    break;
                                case EColJournal.EntryType:
                                    width = m_lang.TextAsInt(sKeyWidth, 168);
									break;
                                case EColJournal.StartTime:
                                    width = m_lang.TextAsInt(sKeyWidth, 224);
									break;
                                case EColJournal.Duration:
                                    width = m_lang.TextAsInt(sKeyWidth, 140);
									break;
                                case EColJournal.Company:
                                    width = m_lang.TextAsInt(sKeyWidth, 120);
									break;
                                case EColJournal.Folder:
                                    width = m_lang.TextAsInt(sKeyWidth, 160);
									break;
								default:
									throw new Exception("invalid id");
							}
							id = colJournal.ToString();
						}
						break;

					case rdoItemType.olMail:
					case rdoItemType.olReport:
						{
							EColMail colMail = (EColMail)colId;
							string sKeyWidth = string.Format("col{0}_Width", colMail.ToString());

							switch (colMail)
							{
                                case EColMail.DisplayTitle:
                                    width = m_lang.TextAsInt(sKeyWidth, 300);
									break;
                                case EColMail.Processed:
                                    width = iDefExtraColumnWidth; iconType = EIconType.Processed;
                                    break;
                                case EColMail.Attachment:
                                    width = iDefExtraColumnWidth; iconType = EIconType.Attachment;
                                    break;
                                case EColMail.From:
                                    width = m_lang.TextAsInt(sKeyWidth, 256);
									break;
                                case EColMail.To:
                                    width = m_lang.TextAsInt(sKeyWidth, 256);
									break;
                                case EColMail.Received:
                                    width = m_lang.TextAsInt(sKeyWidth, 160);
									break;
                                case EColMail.SentOn:
                                    width = m_lang.TextAsInt(sKeyWidth, 160);
									break;
                                case EColMail.Size:
                                    width = m_lang.TextAsInt(sKeyWidth, 128);
									break;
                                case EColMail.Folder:
                                    width = m_lang.TextAsInt(sKeyWidth, 160);
									break;
                                case EColMail.FlagStatus:
                                    width = iDefExtraColumnWidth; iconType = EIconType.FlagStatus;
                                    break;
								default:
									throw new Exception("invalid id");
							}
							id = colMail.ToString();
						}
						break;

					case rdoItemType.olNote:
						{
							EColNote colNote = (EColNote)colId;
							string sKeyWidth = string.Format("col{0}_Width", colNote.ToString());

							switch (colNote)
							{
                                case EColNote.DisplayTitle:
                                    width = m_lang.TextAsInt(sKeyWidth, 300);
									break;
                                case EColNote.Processed:
                                    width = iDefExtraColumnWidth; iconType = EIconType.Processed;
                                    break;
                                case EColNote.Created:
                                    width = m_lang.TextAsInt(sKeyWidth, 160);
									break;
                                case EColNote.Categories:
                                    width = m_lang.TextAsInt(sKeyWidth, 256);
									break;
                                case EColNote.NoteColor:
                                    width = m_lang.TextAsInt(sKeyWidth, 100);
									break;
                                case EColNote.Size:
                                    width = m_lang.TextAsInt(sKeyWidth, 128);
									break;
                                case EColNote.Modified:
                                    width = m_lang.TextAsInt(sKeyWidth, 160);
									break;
                                case EColNote.Contacts:
                                    width = m_lang.TextAsInt(sKeyWidth, 188);
									break;
                                case EColNote.Folder:
                                    width = m_lang.TextAsInt(sKeyWidth, 160);
									break;
								default:
									throw new Exception("invalid id");
							}
							id = colNote.ToString();
						}
						break;

					case rdoItemType.olTask:
						{
							EColTask colTask = (EColTask)colId;
							string sKeyWidth = string.Format("col{0}_Width", colTask.ToString());

							switch (colTask)
							{
								case EColTask.DisplayTitle:
									width = m_lang.TextAsInt(sKeyWidth, 300);
									break;
								case EColTask.Processed:
									width = iDefExtraColumnWidth;
									iconType = EIconType.Processed;
									break;
								case EColTask.StartDate:
                                    width = m_lang.TextAsInt(sKeyWidth, 140);
									break;
                                case EColTask.DueDate:
                                    width = m_lang.TextAsInt(sKeyWidth, 140);
									break;
                                case EColTask.Status:
                                    width = m_lang.TextAsInt(sKeyWidth, 128);
									break;
                                case EColTask.PercentComplete:
                                    width = m_lang.TextAsInt(sKeyWidth, 140);
									break;
                                case EColTask.Folder:
                                    width = m_lang.TextAsInt(sKeyWidth, 160);
									break;
                                case EColTask.Priority:
                                    width = iDefExtraColumnWidth;
                                    iconType = EIconType.Priority;
                                    break;
                                case EColTask.Recurring:
                                    width = iDefExtraColumnWidth;
                                    iconType = EIconType.Recurring;
                                    break;
                                case EColTask.Reminder:
                                    width = iDefExtraColumnWidth;
									iconType = EIconType.Reminder;
									break;
								default:
									throw new Exception("invalid id");
							}
							id = colTask.ToString();
						}
						break;

					default:
						throw new Exception("invalid item type");
				}

				// The caption resource key is col<Name>, with C appended for the contact title
				// column, and the title caption gets a leading space. Icon columns other than
				// Photo and AllDayEvent show no caption, only their header image, and their
				// minimum width is the scaled 32.
				string caption = string.Format("col{0}{1}", id, (colId == ECol.DisplayTitle && ItemType == rdoItemType.olContact) ? "C" : "");
				tag = new ColumnHeaderTag(colId, ItemType,
					string.Format("{1}{0}", m_lang[caption], (colId == ECol.DisplayTitle) ? " " : ""),
					iconType, width.ScaleX(), iDefExtraColumnWidth.ScaleX());

				ColumnHeader header = Columns.Add(id, tag.ShowCaption ? tag.Caption : string.Empty, tag.DefWidth, align, tag.HeaderIcon);
				header.Tag = tag;
			}
		}
		#endregion	//AddColumns

		#region OnColumnWidthChanging / OnColumnWidthChanged
		/// <summary>
		/// Fixed-width icon columns cannot be resized: the change is cancelled and the width is
		/// held at its default.
		/// </summary>
		protected override void OnColumnWidthChanging(ColumnWidthChangingEventArgs ea)
		{
			try
			{
				ColumnHeaderTag tag = (ColumnHeaderTag)Columns[ea.ColumnIndex].Tag;
				if (tag.IsFixedWidth)
				{
					ea.Cancel = true;
					ea.NewWidth = tag.DefWidth;
				}
			}
			catch (Exception ex)
			{
				Globals.Log.Error(MODULENAME + ".OnColumnWidthChanging", ex);
			}
			finally
			{
				base.OnColumnWidthChanging(ea);
			}
		}

		/// <summary>
		/// Widens a column back to its MinWidth when the user drags it narrower; columns without a
		/// tag are left alone.
		/// </summary>
		protected override void OnColumnWidthChanged(ColumnWidthChangedEventArgs ea)
		{
			try
			{
				ColumnHeader columnHeader = Columns[ea.ColumnIndex];
				ColumnHeaderTag columnTag = (ColumnHeaderTag)columnHeader.Tag;
				if (columnTag == null)
				{
					return;
				}
				if (columnHeader.Width < columnTag.MinWidth)
				{
					columnHeader.Width = columnTag.MinWidth;
				}
			}
			catch (Exception ex)
			{
				Globals.Log.Error(MODULENAME + ".OnColumnWidthChanged", ex);
			}
			finally
			{
				base.OnColumnWidthChanged(ea);
			}
		}
		#endregion	//OnColumnWidthChanging / OnColumnWidthChanged

		#region Check/Uncheck
		#region IsXXXCheckable
		/// <summary>
		/// A group can be checked only before processing, when its tag has a checkbox state and the
		/// found group is selectable. CanExcludeGroup and CanExcludeGroups rely on this test.
		/// </summary>
		private bool IsGroupCheckable(ListViewGroup lvGroup)
		{
			ListViewGroupTag tag = (ListViewGroupTag)lvGroup.Tag;
			if (m_progress.mode == EProgressMode.epmBeforeProcessing)
			{
				if (tag.CheckboxState.HasValue)
				{
					return tag.Group.IsSelectable4Processing;
				}
			}
			return false;
		}

        /// <summary>
        /// Counts the original plus its selectable duplicates, passing max minus one (or max itself
        /// when max is 0 or 1) to Selectable4ProcessingCount. The count is made before processing
        /// when the tag has a checkbox state, or whenever the original is selectable. A total of 1,
        /// the original alone, becomes 0. Example: max 3 with a duplicate count of 2 gives 3, which
        /// CanExcludeItem needs.
        /// </summary>
        private int GetGroupCheckableCount(ListViewGroup lvGroup, int max = 0)
		{
			ListViewGroupTag tag = (ListViewGroupTag)lvGroup.Tag;
			CFoundGroup group = tag.Group;
			int iRes = 0;

			if (m_progress.mode == EProgressMode.epmBeforeProcessing && tag.CheckboxState.HasValue || group.Original.IsSelectable4Processing)
			{
                iRes = 1 + group.Duplicates.Selectable4ProcessingCount(max > 1 ? max - 1 : max);
				iRes = iRes <= 1 ? 0 : iRes;
			}
			return iRes;
		}

		private bool IsItemCheckable(int index)
		{
			return IsItemIndexValid(index) && IsItemCheckable(Items[index]);
		}

		/// <summary>
		/// An item is checkable only inside a group whose tag has a checkbox state, and then only
		/// by the model rules below.
		/// </summary>
		private bool IsItemCheckable(ListViewItem lvItem)
		{
			ListViewGroupTag tag = (ListViewGroupTag)lvItem.Group.Tag;
			return tag.CheckboxState.HasValue &&
				IsItemCheckable(tag.Group, (CFoundItem)lvItem.Tag);
		}

		/// <summary>
		/// Before processing, and for a selectable item only: a duplicate is checkable while the
		/// original is selectable, and the original is checkable while at least one duplicate is
		/// selectable.
		/// </summary>
		private bool IsItemCheckable(CFoundGroup group, CFoundItem item)
		{
			if (m_progress.mode != EProgressMode.epmBeforeProcessing || !item.IsSelectable4Processing)
			{
				return false;
			}
			if (item.Key != group.Original.Key)
			{
				return group.Original.IsSelectable4Processing;
			}
			return group.Duplicates.IsAnySelectable4Processing;
		}
		#endregion	//IsXXXCheckable

		#region OnItemCheck/Checked
		/// <summary>
		/// Decides whether a check change may happen. A refused change is undone in finally by
		/// setting NewValue back to CurrentValue, which also covers an exception. Code-driven
		/// changes are always allowed, and outside before-processing nothing may change. When the
		/// clicked item is part of a multiple selection, the single change is refused and the timer
		/// restarted, so OnMultiCheck later applies one change to the whole selection.
		/// </summary>
		protected override void OnItemCheck(ItemCheckEventArgs ea)
		{
			bool bAllowCheck = false;
			try
			{
				var lvItem = Items[ea.Index];

                if (m_isAppChecking)
                {
                    bAllowCheck = true; // всегда можем менять .Checked для справочных целей
                }
				else if (m_progress.mode != EProgressMode.epmBeforeProcessing)
				{
					bAllowCheck = false;
				}
				else if (SelectedItems.Count > 1 && lvItem.Selected)
				{
					bAllowCheck = false;
					// Disabling and then enabling restarts the interval, so several check events
					// from one click lead to a single tick.
					m_tmrOnMultiCheck.Enabled = false;
					m_tmrOnMultiCheck.Enabled = true;
				}
				else
				{
					bAllowCheck = IsItemCheckable(lvItem);
				}
			}
			catch (Exception ex)
			{
				Globals.Log.Error(MODULENAME + ".OnItemCheck", ex);
			}
			finally
			{
				if (!bAllowCheck)
				{
					ea.NewValue = ea.CurrentValue;
				}
			}
		}

		/// <summary>
		/// During code-driven changes it only copies Checked into Selected. Checking a duplicate
		/// also checks the original, and unchecking the last selected duplicate unchecks the
		/// original. Changing the original checks every checkable item while fewer duplicates are
		/// selected than are selectable, and otherwise unchecks them all; e.g. 1 of 3 selected
		/// checks all. The group checkbox is refreshed last, which also updates the header and
		/// commands if its state changed.
		/// </summary>
		protected override void OnItemChecked(ItemCheckedEventArgs ea)
		{
			try
			{
				if (m_isAppChecking)
				{
					((CFoundItem)ea.Item.Tag).Selected = ea.Item.Checked;
				}
				else
				{
					ListViewItem lvItem = ea.Item;
					ListViewGroup lvGroup = lvItem.Group;
					ListViewGroupTag lvGroupTag = (ListViewGroupTag)lvGroup.Tag;
					ListViewItem lvOriginal = lvGroupTag.GetOriginal(lvGroup);
					CFoundGroup group = lvGroupTag.Group;
					CFoundItem item = (CFoundItem)lvItem.Tag;
					CFoundItem originalItem = (CFoundItem)lvOriginal.Tag;

					if (item.Key != originalItem.Key)
					{
						item.Selected = lvItem.Checked;
						if (lvItem.Checked)
						{
							CheckItem(lvOriginal, true);
						}
						else if (!group.Duplicates.IsAnySelected4Processing)
						{
							CheckItem(lvOriginal, false);
						}
					}
					else
					{
						int checkable = group.Duplicates.Selectable4ProcessingCount(0);
						bool bCheck = group.Duplicates.Selected4ProcessingCount(0) < checkable;
						for (int i = 0; i < lvGroup.Items.Count; i++)
						{
							ListViewItem oItem = lvGroup.Items[i];
							CFoundItem itemT = (CFoundItem)oItem.Tag;
							if (IsItemCheckable(group, itemT))
							{
								CheckItem(oItem, bCheck);
							}
						}
						item.Selected = bCheck;
					}

					RefreshGroupCheckbox(lvGroup, lvOriginal);
				}
			}
			catch (Exception ex)
			{
				Globals.Log.Error(MODULENAME + ".OnItemChecked", ex);
			}
		}

		/// <summary>
		/// The header is refreshed first, then the check commands; both read the group states
		/// updated just before.
		/// </summary>
		private void OnAfterItemsChecked()
		{
			RefreshHeaderCheckbox();
			RefreshSelectionChkCmds();
		}
		#endregion	//OnItemCheck/Checked

		#region MultiCheck
		/// <summary>
		/// A pending multi-check is cancelled when the button is released over a subitem other than
		/// the title column. Only clicks in the column that holds the checkboxes toggle the whole
		/// selection.
		/// </summary>
		protected override void OnMouseUp(MouseEventArgs ea)
		{
			try
			{
				if (m_tmrOnMultiCheck.Enabled)
				{
					ListViewHitTestInfo testInfo = HitTest(ea.Location);
					if (testInfo.Item != null && testInfo.SubItem != null &&
						testInfo.SubItem != testInfo.Item.SubItems[(int)ECol.DisplayTitle])
					{
						m_tmrOnMultiCheck.Enabled = false;
					}
				}
			}
			catch (Exception ex)
			{
				Globals.Log.Error(MODULENAME + ".OnMouseUp", ex);
			}
			finally
			{
				base.OnMouseUp(ea);
			}
		}

		/// <summary>
		/// Timer tick: stops the timer and toggles the current selection.
		/// </summary>
		private void OnMultiCheck(object sender, EventArgs ea)
		{
			m_tmrOnMultiCheck.Enabled = false;
			OnMultiCheck();
		}

		/// <summary>
		/// Toggles the checked state of a whole selection. Given a selection and its state, it
		/// checks unless the state is Checked. Otherwise it reads the checkable part of the current
		/// selection and checks unless every item is checked; e.g. 3 of 5 checked means check.
		/// Groups where something changed get the original rules and a checkbox refresh without the
		/// per-group callback, and a single OnAfterItemsChecked follows at the end.
		/// </summary>
		private void OnMultiCheck(CSelection selection = null, ECheckboxState? checkboState = null)
		{
			try
			{
				bool bShouldCheck = false;
				bool bSomeoneChecked = false;

                m_tmrOnMultiCheck.Enabled = false;

				if (m_progress.mode != EProgressMode.epmBeforeProcessing)
				{
					return;
				}
				if (selection != null)
				{
					bShouldCheck = (checkboState.Value != ECheckboxState.Checked);
				}
				else
				{
					selection = CSelection.Get(this, ESelectionFilter.skipUncheckableAll);

					int iChecked;
					int iAll = selection.GetItemsCount(out iChecked);

					bShouldCheck = iChecked < iAll;
				}

				for (int igi = 0; igi < selection.Count; igi++)
				{
					CSelectionItems group = selection[igi];
					ListViewGroup lvGroup = group.lvGroup;
					ListViewGroupTag tag = (ListViewGroupTag)lvGroup.Tag;
					ListViewItem lvOriginal = tag.GetOriginal(lvGroup);
					bool bSomeoneChecked4Group = false;

					for (int igii = 0; igii < group.Count; igii++)
					{
						CSelectionItem _lvItem = group[igii];
						if (_lvItem.lvItem.Checked != bShouldCheck)
						{
							CheckItem(_lvItem.lvItem, bShouldCheck);
							bSomeoneChecked = bSomeoneChecked4Group = true;
						}
					}

					if (bSomeoneChecked4Group)
					{
						#region ChkBehavOrig
						// Both flags are read before any change below. When checking, an unchecked
						// original gets checked, and a checked original with no checked duplicate
						// gets all its duplicates checked. When unchecking, a checked original
						// with no checked duplicate left gets unchecked, and an unchecked original
						// gets all its duplicates unchecked.
						bool chkOriginalOn = false;
						bool chkDuplicatesOn = false;
						if (bShouldCheck)
						{
							chkOriginalOn = !lvOriginal.Checked;
							chkDuplicatesOn = lvOriginal.Checked && !tag.IsAnyDuplicateChecked(lvGroup);
						}
						else
						{
							chkOriginalOn = lvOriginal.Checked && !tag.IsAnyDuplicateChecked(lvGroup);
							chkDuplicatesOn = !lvOriginal.Checked;
						}
						if (chkOriginalOn)
						{
							CheckItem(lvOriginal, bShouldCheck);
						}
						if (chkDuplicatesOn)
						{
							foreach (var lvItemT in lvGroup.Items.Cast<ListViewItem>().Where(x => (x.Checked != bShouldCheck && x.Name != lvOriginal.Name)))
							{
								CheckItem(lvItemT, bShouldCheck);
							}
						}
						#endregion	//ChkBehavOrig

						RefreshGroupCheckbox(lvGroup, lvOriginal, false);
					}
				}

				if (bSomeoneChecked)
				{
					OnAfterItemsChecked();
				}
			}
			catch (Exception ex)
			{
				Globals.Log.Error(MODULENAME + ".OnMultiCheck", ex);
			}
            finally { m_tmrOnMultiCheck.Enabled = false; }
		}
		#endregion	//MultiCheck

		#region CheckXXX
		/// <summary>
		/// Sets every group to the value without per-group refreshes, then refreshes the header and
		/// commands once. It does nothing outside before-processing.
		/// </summary>
		private void CheckAll(bool value)
		{
			try
			{
				if (m_progress.mode != EProgressMode.epmBeforeProcessing)
				{
					return;
				}

				for (int i = 0; i < Groups.Count; i++)
				{
					CheckGroup(Groups[i], value, false);
				}

				OnAfterItemsChecked();
			}
			catch (Exception ex)
			{
				Globals.Log.Error(MODULENAME + ".CheckAll", ex);
			}
		}

		/// <summary>
		/// Sets every selectable item of a checkable group, the original included, and finds the
		/// original along the way so the refresh need not look it up. It does nothing outside
		/// before-processing or without a checkbox state. A group that has a state but is not
		/// selectable is reported through an assert.
		/// </summary>
		private void CheckGroup(ListViewGroup lvGroup, bool value, bool bCallOnAfter = true)
		{
			try
			{
				ListViewGroupTag tag = (ListViewGroupTag)lvGroup.Tag;
				ListViewItem lvOriginal = null;
				if (m_progress.mode != EProgressMode.epmBeforeProcessing)
				{
					return;
				}
				if (!tag.CheckboxState.HasValue)
				{
					return;
				}
				if (!tag.Group.IsSelectable4Processing)
				{
					Globals.Log.Assert(false, MODULENAME + ".CheckGroup", "Group.IsSelectable4Processing");
					return;
				}
				for (int i = 0, iCount = lvGroup.Items.Count; i < iCount; i++)
				{
					ListViewItem lvItem = lvGroup.Items[i];
					CFoundItem foundItem = (CFoundItem)lvItem.Tag;
					if (foundItem.Key == tag.OriginalKey)
					{
						lvOriginal = lvItem;
					}
					if (foundItem.IsSelectable4Processing)
					{
						CheckItem(lvItem, value);
					}
				}

				RefreshGroupCheckbox(lvGroup, lvOriginal, bCallOnAfter);
			}
			catch (Exception ex)
			{
				Globals.Log.Error(MODULENAME + ".CheckGroup", ex);
			}
		}

		/// <summary>
		/// Changes Checked as a code-driven change, so OnItemCheck lets it through and
		/// OnItemChecked only syncs Selected. The previous flag is restored afterwards, which keeps
		/// nested calls correct. When the value is already set nothing happens, so no events fire.
		/// </summary>
		private void CheckItem(ListViewItem lvItem, bool value)
		{
			if (lvItem.Checked != value)
			{
				bool _IsAppChecking = m_isAppChecking;
				try
				{
					m_isAppChecking = true;
					lvItem.Checked = value;
				}
				catch
				{
					throw;
				}
				finally
				{
					m_isAppChecking = _IsAppChecking;
				}
			}
		}
		#endregion	//CheckXXX

		#region Refresh Checkboxes

		/// <summary>
		/// Combines the states of all checkable groups and ignores groups without a state. The
		/// first state found is taken; any different state makes the result Mixed and ends the
		/// scan. E.g. Checked, Checked, Unchecked gives Mixed, while no checkable group, or any
		/// mode other than before-processing, gives null. Only an actual change repaints the header
		/// and raises HeaderCheckboxStateChanged.
		/// </summary>
		private void RefreshHeaderCheckbox()
		{
			try
			{
				ECheckboxState? headerState = null;

				if (m_progress.mode == EProgressMode.epmBeforeProcessing)
				{
					for (int i = Groups.Count - 1; i >= 0; i--)
					{
						ListViewGroupTag tag = (ListViewGroupTag)Groups[i].Tag;
						ECheckboxState? state = tag.CheckboxState;
						if (state != null)
						{
							if (headerState == null)
							{
								headerState = state.Value;
							}
							else if (headerState.Value != state.Value)
							{
								headerState = ECheckboxState.Mixed;
							}
							if (headerState.Value == ECheckboxState.Mixed) break;
						}
					}
				}

				if (m_HeaderCheckboxState != headerState)
				{
					m_HeaderCheckboxState = headerState;
					InvalidateHeaderCheckbox();

					if (HeaderCheckboxStateChanged != null)
					{
						HeaderCheckboxStateChanged(this, new EventArgs());
					}
				}
			}
			catch (Exception ex)
			{
				Globals.Log.Error(MODULENAME + ".RefreshHeaderCheckbox", ex);
			}
		}

		/// <summary>
		/// Recomputes every group checkbox from the model without per-group callbacks, then
		/// refreshes the header once.
		/// </summary>
		private void RefreshCheckboxes()
		{
			try
			{
				if (m_progress.mode == EProgressMode.epmBeforeProcessing)
				{
					foreach (ListViewGroup lvGroup in Groups)
					{
						RefreshGroupCheckbox(lvGroup, bCallOnAfter: false);
					}
				}
				RefreshHeaderCheckbox();
			}
			catch (Exception ex)
			{
				Globals.Log.Error(MODULENAME + ".RefreshCheckboxes", ex);
			}
		}

		/// <summary>
		/// Recomputes a group's state from the model. Only when it differs from the cached tag
		/// state does it store the new state, repaint the original's checkbox and, if asked,
		/// refresh the header and commands. A passed original must belong to this group, which is
		/// checked by key.
		/// </summary>
		private void RefreshGroupCheckbox(ListViewGroup lvGroup, ListViewItem lvOriginal = null, bool bCallOnAfter = true)
		{
			try
			{
				ListViewGroupTag tag = (ListViewGroupTag)lvGroup.Tag;
				ECheckboxState? checkboxState = null;
				if (m_progress.mode != EProgressMode.epmBeforeProcessing)
				{
					return;
				}
				checkboxState = tag.Group.GetCheckboxState();
				if (checkboxState != tag.CheckboxState)
				{
					if (lvOriginal == null)
					{
						lvOriginal = tag.GetOriginal(lvGroup);
					}
					else if (lvOriginal.Name != tag.OriginalKey)
					{
						throw new Exception("lvOriginal from other group?");
					}
					tag.CheckboxState = checkboxState;
					InvalidateCheckbox(lvOriginal);
					if (bCallOnAfter)
					{
						OnAfterItemsChecked();
					}
				}
			}
			catch (Exception ex)
			{
				Globals.Log.Error(MODULENAME + ".RefreshGroupCheckbox", ex);
			}
		}
		#endregion	//Refresh Checkboxes

		#region HeaderCheckbox
		/// <summary>
		/// Tests the current mouse position against the click area saved at paint time, shifted
		/// left by the horizontal scroll position. If the scroll position cannot be read, the
		/// answer is true, so a header click still counts.
		/// </summary>
		private bool IsMouseOnHeaderCheckbox
		{
			get
			{
				try
				{
					Point mousePos = PointToClient(Control.MousePosition);

					SCROLLINFO info;
					int? hScrollPos = null;
					if (WinApi.GetScrollInfo(Handle, WinApi.SBOrientation.SB_HORZ, WinApi.ScrollInfoMask.SIF_ALL, out info))
					{
						hScrollPos = info.nPos;
					}

					if (hScrollPos == null)
					{
						return true;
					}

					return (mousePos.X >= m_HeaderCheckboxRectClick.Left - hScrollPos.Value && mousePos.X < m_HeaderCheckboxRectClick.Right - hScrollPos.Value
						&& mousePos.Y >= m_HeaderCheckboxRectClick.Top && mousePos.Y < m_HeaderCheckboxRectClick.Bottom);
				}
				catch (Exception ex)
				{
					Globals.Log.Error(MODULENAME + ".IsMouseOnHeaderCheckbox", ex);
					return false;
				}
			}
		}

		/// <summary>
		/// A click on the title column header toggles everything: if the header shows Checked, all
		/// groups are unchecked; if it shows Unchecked or Mixed, all are checked. With
		/// IsHeaderCheckboxExactClick set, the click must land on the checkbox itself.
		/// </summary>
		protected override void OnColumnClick(ColumnClickEventArgs ea)
		{
			try
			{
				if (ea.Column == (int)ECol.DisplayTitle && Items.Count > 0 && m_HeaderCheckboxState != null)
				{
					if (!IsHeaderCheckboxExactClick || IsMouseOnHeaderCheckbox)
					{
						CheckAll(m_HeaderCheckboxState.Value != ECheckboxState.Checked);
					}
				}
			}
			catch (Exception ex)
			{
				Globals.Log.Error(MODULENAME + ".OnColumnClick", ex);
			}
			finally
			{
				base.OnColumnClick(ea);
			}
		}

		/// <summary>
		/// Icon columns are drawn with their header image centred in place of text, other columns
		/// normally, and the title column with its text plus the header checkbox. The glyph sits at
		/// the offset measured in Init, centred vertically and raised one pixel; e.g. a 24-pixel
		/// header and a 13-pixel glyph give top plus 4. While the column is drawn as selected the
		/// glyph looks pressed, unless exact-click mode is on.
		/// </summary>
		protected override void OnDrawColumnHeader(DrawListViewColumnHeaderEventArgs ea)
		{
			ea.DrawDefault = true;
			try
			{
				ColumnHeaderTag tag = (ColumnHeaderTag)Columns[ea.ColumnIndex].Tag;
				if (ea.ColumnIndex != (int)ECol.DisplayTitle)
				{
					ea.DrawDefault = false;
					ea.DrawBackground();
					if (tag.HeaderIcon < 0)
					{
						ea.DrawText();
					}
					else
					{
						// The subtraction happens before the shift, so the image is centred: a
						// 32-pixel column with a 16-pixel image starts 8 pixels in.
						Point pt = new Point(ea.Bounds.Left + (ea.Bounds.Width - SmallImageSize.Width >> 1), ea.Bounds.Top + (ea.Bounds.Height - SmallImageSize.Height >> 1));
						m_images.Small.Draw(ea.Graphics, pt, tag.HeaderIcon);
					}
					return;
				}

				ea.DrawDefault = false;
				ea.DrawBackground();
				ea.DrawText();

				Point checkboxLeftTop = new Point(ea.Bounds.Left + m_HeaderCheckboxLeft, ea.Bounds.Top + (ea.Bounds.Height - m_HeaderCheckboxSize.Height >> 1) - 1);
				Size checkboxSize = CheckBoxRenderer.GetGlyphSize(ea.Graphics, CheckBoxState.CheckedNormal);

				m_HeaderCheckboxRect = new Rectangle(checkboxLeftTop, checkboxSize);
				// The click area is saved for IsMouseOnHeaderCheckbox and is taller than the
				// glyph, so a click above or below it still counts.
				m_HeaderCheckboxRectClick = new Rectangle(checkboxLeftTop.X, ea.Bounds.Top + 1, checkboxSize.Width, ea.Bounds.Height - 2);
				if (m_HeaderCheckboxState != null)
				{
					CheckBoxState state;
					bool IsColumnSelected = ((ea.State & ListViewItemStates.Selected) == ListViewItemStates.Selected);
					if (IsHeaderCheckboxExactClick)
					{
						IsColumnSelected = false;
					}
					if (m_HeaderCheckboxState == ECheckboxState.Unchecked)
					{
						state = !IsColumnSelected ? CheckBoxState.UncheckedNormal : CheckBoxState.UncheckedPressed;
					}
					else if (m_HeaderCheckboxState == ECheckboxState.Mixed)
					{
						state = !IsColumnSelected ? CheckBoxState.MixedNormal : CheckBoxState.MixedPressed;
					}
					else
					{
						state = !IsColumnSelected ? CheckBoxState.CheckedNormal : CheckBoxState.CheckedPressed;
					}
					CheckBoxRenderer.DrawCheckBox(ea.Graphics, checkboxLeftTop, state);
				}
			}
			catch (Exception ex)
			{
				Globals.Log.Error(MODULENAME + ".OnDrawColumnHeader", ex);
			}
		}

		protected override void OnDrawItem(DrawListViewItemEventArgs e)
		{
			e.DrawDefault = false; // owndraw item => default draw not need anyway
		}

		/// <summary>
		/// Paints the background for the selection and focus state. Icon columns are then drawn as
		/// a centred image decoded from the cell text, and the title column as checkbox, item icon
		/// and text. Other columns use default drawing.
		/// </summary>
		protected override void OnDrawSubItem(DrawListViewSubItemEventArgs ea)
		{
			ea.DrawDefault = true;
			try
			{
				ColumnHeaderTag tag = (ColumnHeaderTag)Columns[ea.ColumnIndex].Tag;
				bool bSelected = (ea.Item != null && ea.Item.Selected);
				bool bFocused = Focused;
				Brush backBrush;
				Color foreColor;

				// A selected row without focus is shown in the control colour only when
				// HideSelection is off; otherwise it looks unselected.
				if (bSelected & bFocused)
				{
					backBrush = SystemBrushes.Highlight;
					foreColor = SystemColors.HighlightText;
				}
				else if (bSelected && !bFocused && !HideSelection)
				{
					backBrush = SystemBrushes.Control;
					foreColor = ea.Item.ForeColor;
				}
				else
				{
					backBrush = SystemBrushes.Window;
					foreColor = ea.Item.ForeColor;
				}

				if (tag.IconType != EIconType.None && tag.ID != ECol.DisplayTitle)
				{
					ea.DrawDefault = false;

					ea.Graphics.FillRectangle(backBrush, ea.Bounds);

					EImage _imgIdx = tag.Text2Image(ea.SubItem.Text);
					if (_imgIdx != EImage.None)
					{
						Point pt = new Point(ea.Bounds.Left + (ea.Bounds.Width - SmallImageSize.Width >> 1), ea.Bounds.Top + (ea.Bounds.Height - SmallImageSize.Height >> 1));
						m_images.Small.Draw(ea.Graphics, pt, (int)_imgIdx);
					}

					return;
				}

				if (tag.ID == ECol.DisplayTitle)
				{
					ea.DrawDefault = false;
					ListViewItem lvItem = ea.Item;
					ListViewGroupTag groupTag = (ListViewGroupTag)lvItem.Group.Tag;
					bool bOriginal = groupTag.OriginalKey == lvItem.Name;
					Rectangle rcIcon = lvItem.GetBounds(ItemBoundsPortion.Icon);
					Rectangle rcLabel = lvItem.GetBounds(ItemBoundsPortion.Label);

					ea.Graphics.FillRectangle(backBrush, ea.Bounds);

					// Draw checkbox
					{
						// Checkable items get a normal glyph, shown Mixed for a checked original
						// whose group is Mixed. Uncheckable items get a disabled glyph only when
						// ShowDisabledCheckboxes is on, again Mixed for a checked original when
						// either the live state or the remembered disabled state of the group is
						// Mixed.
						CheckBoxState? _chkboxState = null;
						if (groupTag.CheckboxState != null && IsItemCheckable(ea.Item))
						{
							if (bOriginal && lvItem.Checked)
							{
								if (groupTag.CheckboxState == ECheckboxState.Mixed)
								{
									_chkboxState = CheckBoxState.MixedNormal;
								}
							}
							if (_chkboxState == null)
							{
								_chkboxState = lvItem.Checked ? CheckBoxState.CheckedNormal : CheckBoxState.UncheckedNormal;
							}
						}
						else if (m_bShowDisabledCheckboxes)
						{
							_chkboxState = lvItem.Checked ? CheckBoxState.CheckedDisabled : CheckBoxState.UncheckedDisabled;
							if (bOriginal && lvItem.Checked)
							{
								if (groupTag.CheckboxState != null && groupTag.CheckboxState == ECheckboxState.Mixed || groupTag.DisabledCheckboxState != null && groupTag.DisabledCheckboxState == ECheckboxState.Mixed)
								{
									_chkboxState = CheckBoxState.MixedDisabled;
								}
							}
						}

						if (_chkboxState != null)
						{
							Size szCheckbox = CheckBoxRenderer.GetGlyphSize(ea.Graphics, CheckBoxState.CheckedNormal);
							Rectangle rcCheckboxBounds;
							Point ptCheckbox = CalcItemCheckboxRect(ea.Bounds, rcIcon, szCheckbox, out rcCheckboxBounds).Location;
							CheckBoxRenderer.DrawCheckBox(ea.Graphics, ptCheckbox, _chkboxState.Value);
						}
					}

					// Draw icon
					{
						EImage _imgIdx = (EImage)ea.Item.ImageIndex;
						if (_imgIdx != EImage.None)
						{
							Point pt = new Point(rcIcon.Left + (rcIcon.Width - SmallImageSize.Width >> 1), rcIcon.Top + (rcIcon.Height - SmallImageSize.Height >> 1));

							// An image with the _original bit set is drawn without that bit, then
							// covered by the original overlay icon.
							if ((_imgIdx & EImage._original) != EImage._original)
							{
								m_images.Small.Draw(ea.Graphics, pt, (int)_imgIdx);
							}
							else
							{
								m_images.Small.Draw(ea.Graphics, pt, ((int)_imgIdx ^ (int)EImage._original));
								ea.Graphics.DrawIcon(m_images.SmallOriginalOverlay, new Rectangle(pt, SmallImageSize));
							}
						}
					}

					// draw text
					{
						string text = lvItem.Text;

						// Strips the postfix that was added when the text was set; every title
						// text is expected to end with it.
						if (COL0_VALUE_POSTFIX.Length > 0)
						{
							text = text.Substring(0, text.Length - COL0_VALUE_POSTFIX.Length);
						}

						TextRenderer.DrawText(
							ea.Graphics,
							text,
							lvItem.Font,
							rcLabel,
							foreColor,
							TextFormatFlags.VerticalCenter | TextFormatFlags.WordEllipsis | TextFormatFlags.NoPrefix);
					}
				}
			}
			catch (Exception ex)
			{
				Globals.Log.Error(MODULENAME + ".OnDrawSubItem", ex);
			}
		}

		/// <summary>
		/// The checkbox strip runs from the item's left edge to the icon's left edge, and the glyph
		/// is centred in it with x rounded up. Example: an item left of 0, an icon left of 20 and a
		/// 13-pixel glyph give x = (20 - 13 + 1) &gt;&gt; 1 = 4.
		/// </summary>
		private Rectangle CalcItemCheckboxRect(Rectangle rcItem, Rectangle rcIcon, Size szCheckbox, out Rectangle rcCheckboxBounds)
		{
			Point ptChkbox;
			rcCheckboxBounds = new Rectangle(rcItem.Left, rcItem.Top, rcIcon.Left - rcItem.Left, rcItem.Height);
			ptChkbox = new Point(rcCheckboxBounds.Left + (rcCheckboxBounds.Width - szCheckbox.Width + 1 >> 1), rcCheckboxBounds.Top + (rcCheckboxBounds.Height - szCheckbox.Height >> 1));
			return new Rectangle(ptChkbox, szCheckbox);
		}

		/// <summary>
		/// Returns the glyph rectangle for an item, and its strip through rcCheckboxBounds. Without
		/// a given size, it measures the glyph on the given Graphics or on a temporary one that it
		/// disposes, falling back to 13 by 13 if measuring fails. Any other error returns empty
		/// rectangles.
		/// </summary>
		private Rectangle GetItemCheckboxRect(int index, out Rectangle rcCheckboxBounds, Size? pszCheckbox = null, Graphics g = null)
		{
			rcCheckboxBounds = Rectangle.Empty;

			try
			{
				Rectangle rcItem = GetItemRect(index);
				Rectangle rcIcon = GetItemRect(index, ItemBoundsPortion.Icon);
				Size szCheckbox = new Size(13, 13);

				if (pszCheckbox != null)
				{
					szCheckbox = pszCheckbox.Value;
				}
				else
				{
					Graphics _g = null;
					szCheckbox = new Size(13, 13);

					try
					{
						if (g == null)
						{
							_g = CreateGraphics();
						}
						szCheckbox = CheckBoxRenderer.GetGlyphSize(g ?? _g, CheckBoxState.CheckedNormal);
					}
					catch (Exception ex)
					{
						Globals.Log.Error(MODULENAME + ".GetItemCheckboxRect", ex, "GetGlyphSize");
					}
					finally
					{
						if (_g != null)
						{
							_g.Dispose();
							g = null;
						}
					}
				}

				return CalcItemCheckboxRect(rcItem, rcIcon, szCheckbox, out rcCheckboxBounds);
			}
			catch (Exception ex)
			{
				Globals.Log.Error(MODULENAME + ".GetItemCheckboxRect", ex);
				return Rectangle.Empty;
			}
		}

		/// <summary>
		/// Repaints only the checkbox strip of the item, and only when its group is expanded.
		/// </summary>
		private void InvalidateCheckbox(ListViewItem lvItem)
		{
			if (IsGroupExpanded(lvItem.Group))
			{
				Rectangle rcItem = lvItem.GetBounds(ItemBoundsPortion.Entire);
				Rectangle rcIcon = lvItem.GetBounds(ItemBoundsPortion.Icon);
				Rectangle rcChkbox = new Rectangle(rcItem.Left, rcItem.Top, rcIcon.Left - rcItem.Left, rcItem.Height);

				Invalidate(rcChkbox);
			}
		}

		/// <summary>
		/// Writes the title caption back to itself so the header is updated and repainted with the
		/// new checkbox state.
		/// </summary>
		private void InvalidateHeaderCheckbox()
		{
			if (Columns.Count > 0)
			{
				Columns[(int)ECol.DisplayTitle].Text = Columns[(int)ECol.DisplayTitle].Text;
			}
		}
		#endregion	//HeaderCheckbox

		#region Selection
		/// <summary>
		/// Every selection change refreshes the enabled and visible state of the selection
		/// commands.
		/// </summary>
		protected override void OnSelectedIndexChanged(EventArgs ea)
		{
			RefreshSelectionCmds();
			base.OnSelectedIndexChanged(ea);
		}

		/// <summary>
		/// After a click on a group's collapse button or a double click on its header, the expanded
		/// count is recounted later through BeginInvoke, so the recount runs after the base
		/// handling below.
		/// </summary>
		protected override void OnGroupLButton(EHitTest6Flags hti6, ref Message m)
		{
			if ((m.Msg == WM_LBUTTONUP && (hti6 & EHitTest6Flags.ExGroupCollapse) == EHitTest6Flags.ExGroupCollapse) ||
				(m.Msg == WM_LBUTTONDBLCLK && (hti6 & EHitTest6Flags.ExGroupHeader) == EHitTest6Flags.ExGroupHeader))
			{
				BeginInvoke(new Action(() => { RefreshExpandCollapseCmd(); }));
			}
			base.OnGroupLButton(hti6, ref m);
		}

		/// <summary>
		/// Without IsHandleCC6W6, every group counts as expanded.
		/// </summary>
		private void RefreshIsExpanded(ListViewGroup lvGroup, out bool bExpanded)
		{
			((ListViewGroupTag)lvGroup.Tag).IsExpanded = bExpanded = (!IsHandleCC6W6 || IsGroupExpanded(lvGroup));
		}

		/// <summary>
		/// With a delta and a known count, it only adds the delta; otherwise it recounts every
		/// group and caches the result. On error every group is taken as expanded. Collapse All is
		/// then enabled when any group is expanded and Expand All when any is collapsed; e.g. 2 of
		/// 5 expanded enables both.
		/// </summary>
		private void RefreshExpandCollapseCmd(int? dExpanded = null)
		{
			try
			{
				if (m_pcExpandedCount.HasValue && dExpanded.HasValue)
				{
					if (dExpanded.HasValue) { m_pcExpandedCount = m_pcExpandedCount + dExpanded.Value; }
					return;
				}

				int cExpanded = 0;
				bool bExpanded;
				foreach (ListViewGroup lvGroup in Groups)
				{
					RefreshIsExpanded(lvGroup, out bExpanded);
					cExpanded += (bExpanded ? 1 : 0);
				}
				m_pcExpandedCount = cExpanded;
			}
			catch (Exception ex)
			{
				Globals.Log.Error(MODULENAME + ".RefreshExpandCollapseCmd", ex);
				m_pcExpandedCount = Groups.Count;
			}
			finally
			{
				EnableCmd(ECmd.CollapseAll, m_pcExpandedCount.HasValue && m_pcExpandedCount.Value > 0);
				EnableCmd(ECmd.ExpandAll, m_pcExpandedCount.HasValue && m_pcExpandedCount.Value < Groups.Count);
			}
		}

		public bool ExpandAll()
		{
			return ExpandCollapseAll(true);
		}

		public bool CollapseAll()
		{
			return ExpandCollapseAll(false);
		}

		/// <summary>
		/// Expands or collapses every group and counts the groups left expanded from what
		/// ExpandGroup and CollapseGroup return. Without IsHandleCC6W6, all groups count as
		/// expanded and the result equals bExpand. On error all groups count as expanded and false
		/// is returned. The command states are refreshed in every case.
		/// </summary>
		private bool ExpandCollapseAll(bool bExpand)
		{
			try
			{
				if (!IsHandleCC6W6)
				{
					m_pcExpandedCount = Groups.Count;
					return bExpand;
				}

				int cExpanded = 0;
				foreach (ListViewGroup lvGroup in Groups)
				{
					ListViewGroupTag tag = (ListViewGroupTag)lvGroup.Tag;
					if (bExpand)
					{
						tag.IsExpanded = ExpandGroup(lvGroup);
					}
					else
					{
						tag.IsExpanded = !CollapseGroup(lvGroup);
					}
					cExpanded += (tag.IsExpanded ? 1 : 0);
				}
				m_pcExpandedCount = cExpanded;
				return true;
			}
			catch (Exception ex)
			{
				Globals.Log.Error(MODULENAME + ".ExpandCollapseAll", ex);
				m_pcExpandedCount = Groups.Count;
				return false;
			}
			finally
			{
				EnableCmd(ECmd.CollapseAll, m_pcExpandedCount.HasValue && m_pcExpandedCount.Value > 0);
				EnableCmd(ECmd.ExpandAll, m_pcExpandedCount.HasValue && m_pcExpandedCount.Value < Groups.Count);
			}
		}
		#endregion	//Selection

		#region (Un)Keep/Exclude_XXXXX
		/// <summary>
		/// Keeping is offered only for exactly one selected item that is a checkable duplicate.
		/// </summary>
		public bool CanKeepItem()
		{
			return SelectedItemsCount == 1 && CanKeepItem(SelectedItems[0]);
		}

		public bool CanKeepItem(int index)
		{
			return IsItemIndexValid(index) && IsItemCheckable(index) && IsItemDuplicate(index);
		}

		public bool CanKeepItem(ListViewItem lvItem)
		{
			return lvItem != null && IsItemCheckable(lvItem) && IsItemDuplicate(lvItem);
		}

		public bool KeepItem()
		{
			return KeepItem(SelectedItemsCount == 1 ? SelectedItems[0] : null);
		}

		/// <summary>
		/// Makes a checkable duplicate the group's new original. If the old original was checked
		/// and the new one was not, the new one is checked first so the group stays selected. The
		/// model swaps the two, and the tag takes the new key and index. The old original gets the
		/// duplicate's colour, the duplicate font, its title without the original postfix and a
		/// non-original image; the new one gets the original colour, font, postfix and image.
		/// </summary>
		public bool KeepItem(ListViewItem lvNewOriginal)
		{
			try
			{
				if (!CanKeepItem(lvNewOriginal))
				{
					return false;
				}

				ListViewGroup lvGroup = lvNewOriginal.Group;
				ListViewGroupTag tag = (ListViewGroupTag)lvGroup.Tag;
				ListViewItem lvOriginal = tag.GetOriginal(lvGroup);
				CFoundGroup group = tag.Group;
				CFoundItem itemOriginal = (CFoundItem)lvOriginal.Tag;
				String sTitleOriginal = (itemOriginal.CachedProps != null ? itemOriginal.CachedProps.DisplayTitle : null);

				CFoundItem itemNewOriginal = (CFoundItem)lvNewOriginal.Tag;
				// Position of the new original among the model's duplicates, which SwapOriginal
				// needs; a negative index throws below.
				int index = group.Duplicates.FindItemIndexByKey(itemNewOriginal.Key);
				String sTitleNewOriginal = (itemNewOriginal.CachedProps != null ? itemNewOriginal.CachedProps.DisplayTitle : null);

				if (!lvNewOriginal.Checked && lvOriginal.Checked)
				{
					CheckItem(lvNewOriginal, true);
					RefreshGroupCheckbox(lvGroup, lvOriginal);
				}

				if (index < 0)
				{
					throw new Exception("newOriginalDupIndex < 0");
				}
				group.SwapOriginal(index);
				tag.SetOriginalKeyIndex(itemNewOriginal.Key, lvNewOriginal.Index);

				lvOriginal.ForeColor = lvNewOriginal.ForeColor;
				lvOriginal.Font = m_fntDuplicate;
				lvOriginal.Text = string.Format("{0}{1}{2}", sTitleOriginal ?? string.Empty, string.IsNullOrEmpty(sTitleOriginal) ? "" : " ", COL0_VALUE_POSTFIX);
				foreach (ListViewItem.ListViewSubItem subItem in lvOriginal.SubItems)
				{
					subItem.ForeColor = lvNewOriginal.ForeColor;
					subItem.Font = m_fntDuplicate;
				}
				lvOriginal.ImageIndex = (int)CImages.ItemType2Image(itemOriginal.CachedProps.ItemType, false);
				InvalidateCheckbox(lvOriginal);

				lvNewOriginal.ForeColor = CLR_ORIGINAL_COLOR;
				lvNewOriginal.Font = m_fntOriginal;
				lvNewOriginal.Text = string.Format("{0}{1}{2}{3}", sTitleNewOriginal ?? string.Empty, string.IsNullOrEmpty(sTitleNewOriginal) ? "" : " ", m_lang["OriginalPostfix"], COL0_VALUE_POSTFIX);
				foreach (ListViewItem.ListViewSubItem subItem in lvNewOriginal.SubItems)
				{
					subItem.ForeColor = CLR_ORIGINAL_COLOR;
					subItem.Font = m_fntOriginal;
				}
				lvNewOriginal.ImageIndex = (int)CImages.ItemType2Image(itemNewOriginal.CachedProps.ItemType, true);
				InvalidateCheckbox(lvNewOriginal);

				return true;
			}
			catch (Exception ex)
			{
				Globals.Log.Error(MODULENAME + ".KeepItem", ex);
				return false;
			}
			finally
			{
				RefreshSelectionCmds();
			}
		}
		
		public bool CanExcludeGroup(int groupIndex)
		{
			if (!IsGroupIndexValid(groupIndex))
			{
				return false;
			}

			return CanExcludeGroup(Groups[groupIndex]);
		}

		public bool CanExcludeGroup(ListViewGroup lvGroup)
		{
			return IsGroupCheckable(lvGroup);
		}

		public bool CanExcludeItem(int index)
		{
			return IsItemIndexValid(index) && CanExcludeItem(Items[index]);
		}

		/// <summary>
		/// A single duplicate may be excluded only when it is checkable and its group counts at
		/// least 3, the original plus two duplicates, so at least one pair remains.
		/// </summary>
		public bool CanExcludeItem(ListViewItem lvItem)
		{
			return lvItem != null && IsItemDuplicate(lvItem) && IsItemCheckable(lvItem)
				&& GetGroupCheckableCount(lvItem.Group, 3) >= 3;
		}

		/// <summary>
		/// Excluding items works within one selected group only.
		/// </summary>
		private bool CanExcludeItems(CSelection selection)
		{
			return selection != null && selection.Count == 1 && CanExcludeItems(selection[0]);
		}

		/// <summary>
		/// Several selected duplicates may be excluded when all are checkable, the original is not
		/// among them, and the group count is at least the selection plus 2. Example: with a count
		/// of 4, at most 2 can go.
		/// </summary>
		private bool CanExcludeItems(CSelectionItems selItems)
		{
			return selItems != null && selItems.Count > 0 && selItems.UncheckableCount == 0 && !selItems.IsOriginalSelected() &&
				selItems.Count + 2 <= GetGroupCheckableCount(selItems.lvGroup);
		}

		private bool CanExcludeGroup(CSelection selection)
		{
			return selection != null && selection.Count == 1 && CanExcludeGroup(selection[0]);
		}

		/// <summary>
		/// A group is excluded as a whole when it is checkable and either only the original is
		/// selected or every item of the group is selected.
		/// </summary>
		private bool CanExcludeGroup(CSelectionItems selItems)
		{
			return selItems != null && IsGroupCheckable(selItems.lvGroup) &&
				(selItems.Count == 1 && selItems.IsOriginalSelected() || selItems.Count == selItems.lvGroup.Items.Count);
		}

		/// <summary>
		/// Excluding several groups needs at least two selected groups, every one of them
		/// checkable.
		/// </summary>
		private bool CanExcludeGroups(CSelection selection)
		{
			bool bRes = (selection != null && selection.Count >= 2);
			for (int ig = 0; bRes && ig < selection.Count; ig++)
			{
				bRes = IsGroupCheckable(selection[ig].lvGroup);
			}
			return bRes;
		}

		/// <summary>
		/// Removes the selected duplicates of one group from the list and marks them Dismissed.
		/// With bDismiss, their entry and store ids are also added to the skipped entries of the
		/// profile's session, which are saved once after the loop. If the selection does not
		/// qualify, only the commands are refreshed.
		/// </summary>
		public bool ExcludeItems(bool bDismiss)
		{
			bool _bExcluded = false;
			try
			{
				CSelection selection = CSelection.Get(this);

				if (!CanExcludeItems(selection))
				{
					RefreshSelectionCmds(selection);
					return false;
				}

				CSelectionItems items = selection[0];
				ListViewGroup lvGroup = items.lvGroup;
				ListViewGroupTag _lvGroupTag = (ListViewGroupTag)lvGroup.Tag;
				ListViewItem lvOriginal = _lvGroupTag.GetOriginal(lvGroup);
				CFoundGroup group = _lvGroupTag.Group;
				DKSkippedEntries oSkippedEntries = Globals.DKSkippedEntries(Profile.Folders.SessionName);

				if (!group.IsSelectable4Processing)
				{
					throw new Exception("Uncheckable group");
				}

				for (int i = 0; i < items.Count; i++)
				{
					ListViewItem _lvItem = items[i].lvItem;
					CFoundItem item = (CFoundItem)_lvItem.Tag;

					if (!item.IsSelectable4Processing)
					{
						throw new Exception("Uncheckable item in selection");
					}
					if (item.Key == group.Original.Key)
					{
						throw new Exception("Original item in selection");
					}

					item.Result = EFoundItemResult.Dismissed;
					if (bDismiss)
					{
						oSkippedEntries.Add(item.EntryID, item.StoreID);
					}
					_lvItem.Remove();
					_bExcluded = true;
				}

				if (bDismiss & _bExcluded)
				{
					oSkippedEntries.RegSave(true);
				}

				// Removing items shifts the indexes, so the original's cached index is renewed.
				_lvGroupTag.SetOriginalKeyIndex(lvOriginal.Name, lvOriginal.Index);

				// If no duplicate stays selected, a checked original is unchecked through
				// CheckItem; otherwise the group checkbox is recomputed.
				if (lvOriginal.Checked && !group.Duplicates.IsAnySelected4Processing)
				{
					CheckItem(lvOriginal, false);
				}
				else
				{
					RefreshGroupCheckbox(lvGroup, lvOriginal);
				}

				return _bExcluded;
			}
			catch (Exception ex)
			{
				Globals.Log.Error(MODULENAME + ".ExcludeItems", ex);
				return false;
			}
			finally
			{
				if (_bExcluded)
				{
					RefreshSelectionCmds();
				}
			}
		}

		/// <summary>
		/// Excludes the single selected group. With bDismiss, the skipped entries added by
		/// ExcludeGroup_ are saved afterwards. The header and commands are refreshed after a
		/// success or an error.
		/// </summary>
		public bool ExcludeGroup(bool bDismiss)
		{
			bool _bExcluded = false, _bError = false;
			try
			{
				CSelection selection = CSelection.Get(this);

				if (!CanExcludeGroup(selection))
				{
					RefreshSelectionCmds(selection);
					return false;
				}

				_bExcluded = ExcludeGroup_(selection[0].lvGroup, bDismiss);
				if (bDismiss)
				{
					DKSkippedEntries oSkippedEntries = Globals.DKSkippedEntries(Profile.Folders.SessionName);
					oSkippedEntries.RegSave(true);
				}
				return _bExcluded;
			}
			catch (Exception ex)
			{
				Globals.Log.Error(MODULENAME + ".ExcludeGroup", ex);
				_bError = true;
				return false;
			}
			finally
			{
				if (_bExcluded || _bError)
				{
					RefreshHeaderCheckbox();
					RefreshSelectionCmds();
				}
			}
		}

		/// <summary>
		/// Marks every selectable item Skipped, or with bDismiss marks it Dismissed and adds it to
		/// the skipped entries, leaving the saving to the caller. It then removes all items and the
		/// group, walking backwards so removals do not shift the items still to be visited.
		/// </summary>
		private bool ExcludeGroup_(ListViewGroup lvGroup, bool bDismiss)
		{
			bool bExcluded = false;

			bool bSkip = !bDismiss;
			CFoundGroup group = ((ListViewGroupTag)lvGroup.Tag).Group;
			DKSkippedEntries oSkippedEntries = Globals.DKSkippedEntries(Profile.Folders.SessionName);

			if (!group.IsSelectable4Processing)
			{
				throw new Exception("Uncheckable group");
			}

			for (int i = lvGroup.Items.Count - 1; i >= 0; i--)
			{
				ListViewItem lvItem = lvGroup.Items[i];
				CFoundItem item = (CFoundItem)lvItem.Tag;

				if (item.IsSelectable4Processing)
				{
					if (bSkip)
					{
						item.Result = EFoundItemResult.Skipped;
					}
					else
					{
						item.Result = EFoundItemResult.Dismissed;
						oSkippedEntries.Add(item.EntryID, item.StoreID);
					}
				}
				lvItem.Remove();
				bExcluded = true; // маловероятно что item.IsSelectable4Processing == false, но на всякий случай так :) 
			}
			Groups.Remove(lvGroup);
			return bExcluded;
		}

		/// <summary>
		/// Excludes every selected group as skipped, never dismissed, so nothing is added to the
		/// skipped entries.
		/// </summary>
		public bool ExcludeGroups()
		{
			bool bExcluded = false;
			bool bError = false;

			try
			{
				CSelection selection = CSelection.Get(this);

				if (!CanExcludeGroups(selection))
				{
					RefreshSelectionCmds(selection);
					return false;
				}

				for (int ig = 0; ig < selection.Count; ig++)
				{
					if (ExcludeGroup_(selection[ig].lvGroup, bDismiss: false))
					{
						bExcluded = true;
					}

				}
				return bExcluded;
			}
			catch (Exception ex)
			{
				Globals.Log.Error(MODULENAME + ".ExcludeGroups", ex);
				bError = true;
				return false;
			}
			finally
			{
				if (bExcluded || bError)
				{
					RefreshHeaderCheckbox();
					RefreshSelectionCmds();
				}
			}
		}

		public int SelectedItemsCount { get { return SelectedItems != null ? SelectedItems.Count : 0; } }

		private bool IsItemIndexValid(int index) { return (index >= 0 && index < Items.Count); }

		private bool IsGroupIndexValid(int index) { return (index >= 0 && index < Groups.Count); }

		/// <summary>
		/// Returns the found item of the selected item at this position, or null when the position
		/// is out of range.
		/// </summary>
		public CFoundItem GetSelectedItem(int index = 0)
		{
			return (index < 0 || index >= SelectedItemsCount) ? null : (CFoundItem)SelectedItems[index].Tag;
		}

		private bool IsItemOriginal(int index) { return IsItemIndexValid(index) && IsItemOriginal(Items[index]); }

		private bool IsItemDuplicate(int index) { return IsItemIndexValid(index) && !IsItemOriginal(Items[index]); }

		private bool IsItemDuplicate(ListViewItem lvItem) { return lvItem != null && !IsItemOriginal(lvItem); }

		/// <summary>
		/// An item is the original when its key equals the key recorded in its group's tag.
		/// </summary>
		private bool IsItemOriginal(ListViewItem lvItem) { return lvItem.Name == ((ListViewGroupTag)lvItem.Group.Tag).OriginalKey; }

		public bool CanOpenItem()
		{
			return SelectedItemsCount == 1 && CanOpenItem(SelectedItems[0]);
		}

		public bool CanOpenItem(int index)
		{
			return IsItemIndexValid(index) && CanOpenItem(Items[index]);
		}

		/// <summary>
		/// An item can be opened unless opening it has already failed, or unless it was processed
		/// under a profile action of DeleteHard or MoveToFolder.
		/// </summary>
		public bool CanOpenItem(ListViewItem lvItem)
		{
			CFoundItem item = ((lvItem == null) ? null : (CFoundItem)lvItem.Tag);
			return (item != null && item.Result != EFoundItemResult.ErrorOpen
				&& (item.Result != EFoundItemResult.Processed || (Profile.Action != EProfileAction.DeleteHard && Profile.Action != EProfileAction.MoveToFolder)));
		}
		#endregion	//(Un)Keep/Exclude_XXXXX

		#region enable/disable cmds
		/// <summary>
		/// Toggles the checkable part of the selection. For two or more items it runs OnMultiCheck
		/// with the current state. For one item, or one group with no items left, it replays a user
		/// check of the group's original, which checks or unchecks all its duplicates by the rule
		/// in OnItemChecked. The check commands are refreshed afterwards.
		/// </summary>
		public void RunCheckUncheck()
		{
			try
			{
				ECheckboxState ? checkboState = null;
				bool? action4Group = null;
				var selection = CSelection.Get(this, ESelectionFilter.skipUncheckableAll);

				if (selection == null)
				{
					return;
				}

				checkboState = selection.GetCheckboxState(out action4Group);
				if (checkboState == null || action4Group == null)
				{
					return;
				}

				if (!action4Group.Value)
				{
					OnMultiCheck(selection, checkboState);
				}
				else
				{
					var lvGroup = selection[0].lvGroup;
					ListViewItem lvOriginal = ((ListViewGroupTag)lvGroup.Tag).GetOriginal(lvGroup);
					OnItemChecked(new ItemCheckedEventArgs(lvOriginal));
				}

			}
			catch (Exception ex)
			{
				Globals.Log.Error(MODULENAME + ".RunCheckUncheck", ex);
			}
			finally
			{
				RefreshSelectionChkCmds();
			}
		}

		#region enable/disable
		/// <summary>
		/// A command missing from the dictionary is reported through an assert and skipped;
		/// visibility changes only when a value is given.
		/// </summary>
		private void EnableCmd(ECmd key, bool enabled, bool? visible = null)
		{
			try
			{
				CCmd cmd = null;
				if (!m_cmds.TryGetValue(key, out cmd) || cmd == null)
				{
					Globals.Log.Assert(false, MODULENAME + ".EnableCmd", key.ToString());
					return;
				}
				cmd.Enabled = enabled;
				if (visible != null)
				{
					cmd.Visible = visible.Value;
				}
			}
			catch (Exception ex)
			{
				Globals.Log.Error(MODULENAME + ".EnableCmd", ex, key.ToString());
			}
		}

		/// <summary>
		/// Refreshes all selection commands for the current selection, using the default filter
		/// that skips uncheckable groups.
		/// </summary>
		public void RefreshSelectionCmds()
		{
			try
			{
				RefreshSelectionCmds(CSelection.Get(this));
			}
			catch (Exception ex)
			{
				Globals.Log.Error(MODULENAME + ".RefreshSelectionCmds", ex);
			}
		}

		void RefreshSelectionCmds(CSelection selection)
		{
			try
			{
				ECheckboxState? checkboxState = null;
				bool? action4Group = null;

				if (selection != null)
				{
					checkboxState = selection.GetCheckboxState(out action4Group);
				}

				RefreshSelectionCmds(selection, checkboxState, action4Group);
			}
			catch (Exception ex)
			{
				Globals.Log.Error(MODULENAME + ".RefreshSelectionCmds(1)", ex);
			}
		}

		/// <summary>
		/// Exclude Items Hide is shown when it can run, or when fewer than two groups are selected
		/// and the group cannot be excluded. Exclude Group is shown only when it can run. Exclude
		/// Groups is shown when it can run or when two or more groups are selected. Exclude Group
		/// Hide is always shown.
		/// </summary>
		void RefreshSelectionCmds(CSelection selection, ECheckboxState? checkboxState, bool? action4Group)
		{
			try
			{
				EnableCmd(ECmd.KeepItem, CanKeepItem());
				RefreshSelectionChkCmds(checkboxState, action4Group);

				bool canExcludeItems = CanExcludeItems(selection);
				bool canExcludeGroup = CanExcludeGroup(selection);
				bool canExcludeGroups = CanExcludeGroups(selection);
				bool bMultiSel = (selection != null && selection.Count >= 2);

				EnableCmd(ECmd.ExcludeItemsHide, canExcludeItems, canExcludeItems || !bMultiSel && !canExcludeGroup);
				EnableCmd(ECmd.ExcludeGroup, canExcludeGroup, canExcludeGroup);
				EnableCmd(ECmd.ExcludeGroups, canExcludeGroups, canExcludeGroups | bMultiSel);
				EnableCmd(ECmd.ExcludeGroupHide, canExcludeGroup, true);

				EnableCmd(ECmd.OpenItem, CanOpenItem());
			}
			catch (Exception ex)
			{
				Globals.Log.Error(MODULENAME + ".RefreshSelectionCmds(3)", ex);
			}
		}
		#endregion	//enable/disable

		/// <summary>
		/// The check commands use the selection with uncheckable items and groups filtered out.
		/// </summary>
		private void RefreshSelectionChkCmds()
		{
			try
			{
				ECheckboxState? checkboState = null;
				bool? action4Group = null;
				CSelection selection = null;

				selection = CSelection.Get(this, ESelectionFilter.skipUncheckableAll);
				if (selection != null)
				{
					checkboState = selection.GetCheckboxState(out action4Group);
				}
				RefreshSelectionChkCmds(checkboState, action4Group);
			}
			catch (Exception ex)
			{
				Globals.Log.Error(MODULENAME + ".RefreshSelectionChkCmds.1", ex);
			}
		}

		/// <summary>
		/// Exactly one of the three check commands is shown, the one matching the selection's
		/// state. With no state, only Check Checked stays visible, and it is disabled.
		/// </summary>
		void RefreshSelectionChkCmds(ECheckboxState? checkboxState, bool? action4Group)
		{
			try
			{
				if (checkboxState == null)
				{
					EnableCmd(ECmd.CheckUnchecked, false, false);
					EnableCmd(ECmd.CheckMixed, false, false);
					EnableCmd(ECmd.CheckChecked, false, true);
				}
				else
				{
					bool chk = checkboxState.Value == ECheckboxState.Unchecked;
					EnableCmd(ECmd.CheckUnchecked, chk, chk);

					chk = checkboxState.Value == ECheckboxState.Mixed;
					EnableCmd(ECmd.CheckMixed, chk, chk);

					chk = checkboxState.Value == ECheckboxState.Checked;
					EnableCmd(ECmd.CheckChecked, chk, chk);
				}
			}
			catch (Exception ex)
			{
				Globals.Log.Error(MODULENAME + ".RefreshSelectionChkCmds.2", ex);
			}
		}
		#endregion	//enable/disable cmds

		/// <summary>
		/// Recomputes the group and header checkboxes, the selection commands, and a full recount
		/// of expanded groups.
		/// </summary>
		public void RefreshAll()
		{
			RefreshCheckboxes();
			RefreshSelectionCmds();
			RefreshExpandCollapseCmd();
		}

		// http://support.microsoft.com/kb/217288
		public void EnsureVisibleLast()
		{
			try
			{
				// Scrolls to the last item of the last group; with no groups, or an empty last
				// group, nothing happens.
				ListViewGroup lvGroup = (Groups.Count == 0) ? null : Groups[Groups.Count - 1];
				int cItems = (lvGroup == null) ? 0 : lvGroup.Items.Count;
				ListViewItem lvItem = (cItems == 0 ? null : lvGroup.Items[cItems - 1]);
				if (lvItem != null)
				{
					lvItem.EnsureVisible();
				}
			}
			catch (Exception ex)
			{
				Globals.Log.Error(MODULENAME + ".EnsureVisibleLast", ex);
			}
		}

		/// <summary>
		/// Marks every selectable item of every selectable group as Skipped, shows that in its
		/// Processed column and repaints its checkbox. Group checkboxes are refreshed without
		/// callbacks, and if anything was skipped, the header and commands are refreshed once at
		/// the end.
		/// </summary>
		public void SkipUnprocessed()
		{
			bool bSkippedAtLeastOne = false;

			try
			{
				foreach (var lvGroup in Groups.Cast<ListViewGroup>())
				{
					if (((ListViewGroupTag)lvGroup.Tag).Group.IsSelectable4Processing)
					{
						foreach (var lvItem in lvGroup.Items.Cast<ListViewItem>())
						{
							var item = (CFoundItem)lvItem.Tag;
							if (item.IsSelectable4Processing)
							{
								item.Result = EFoundItemResult.Skipped;
								bSkippedAtLeastOne = true;
								InvalidateCheckbox(lvItem);
								UpdateItemResult(lvItem);
							}
						}
						RefreshGroupCheckbox(lvGroup, bCallOnAfter: false);
					}
				}
			}
			catch (Exception ex)
			{
				Globals.Log.Error(MODULENAME + ".RefreshCheckboxes", ex);
			}
			finally
			{
				if (bSkippedAtLeastOne)
				{
					OnAfterItemsChecked();
				}
			}
		}
		#endregion	//Check/Uncheck
	}
	#endregion	//Classes

	#region ListViewGroupTag
	internal partial class ListViewDups
	{
		/// <summary>
		/// Per-group data stored in ListViewGroup.Tag: the found group, the original's key with a
		/// cached index for quick lookup, the expanded flag and the checkbox state. A null
		/// CheckboxState means the group cannot be checked; the last non-null state is then kept in
		/// DisabledCheckboxState for drawing.
		/// </summary>
		private class ListViewGroupTag
		{
			public CFoundGroup Group { get; private set; }

			private ECheckboxState? m_checkboxState;

			public string OriginalKey { get; private set; }
			private int OriginalIndex { get; set; }

			public bool IsExpanded { get; set; }

			public ECheckboxState? CheckboxState { get { return m_checkboxState; } set { SetCheckboxState(value); } }
			public ECheckboxState? DisabledCheckboxState { get; private set; }

			/// <summary>
			/// The initial state comes from the model, and a group counts as expanded until
			/// RefreshIsExpanded reads its real state.
			/// </summary>
			public ListViewGroupTag(CFoundGroup group, string originalKey, int originalIndex)
			{
				Group = group;
				m_checkboxState = group.GetCheckboxState();
				IsExpanded = true;
				SetOriginalKeyIndex(originalKey, originalIndex);
			}

			public void SetOriginalKeyIndex(string key, int index)
			{
				OriginalKey = key;
				OriginalIndex = index;
			}

			/// <summary>
			/// Must be called with the group this tag belongs to, otherwise it throws. It tries the
			/// cached index first and accepts it only when the item there has the original's key.
			/// On a mismatch the index becomes -1 and the item is looked up by key, so later calls
			/// go straight to the key lookup.
			/// </summary>
			public ListViewItem GetOriginal(ListViewGroup lvGroup)
			{
				ListViewGroupTag oGroupTag = (ListViewGroupTag)lvGroup.Tag;
				ListViewItem originalItem = null;

				if (this != oGroupTag)
				{
					throw new Exception("this != oThis");
				}

				if (oGroupTag.OriginalIndex >= 0 && oGroupTag.OriginalIndex < lvGroup.Items.Count)
				{
					originalItem = lvGroup.Items[oGroupTag.OriginalIndex];
					if (originalItem.Name != oGroupTag.OriginalKey)
					{
						oGroupTag.OriginalIndex = -1;
						originalItem = null;
					}
				}

				if (originalItem == null)
				{
					originalItem = lvGroup.Items[OriginalKey];
				}
				return originalItem;
			}

			/// <summary>
			/// True when any item other than the original is checked.
			/// </summary>
			public bool IsAnyDuplicateChecked(ListViewGroup lvGroup)
			{
				var original = GetOriginal(lvGroup);
				foreach (var lvItem in lvGroup.Items.Cast<ListViewItem>())
				{
					if (lvItem.Checked && lvItem.Name != original.Name)
					{
						return true;
					}
				}
				return false;
			}

			/// <summary>
			/// Setting a state clears the disabled copy. Setting null moves the current state into
			/// DisabledCheckboxState, and a second null leaves that copy as it is.
			/// </summary>
			private void SetCheckboxState(ECheckboxState? value)
			{
				if (value != null)
				{
					m_checkboxState = value.Value;
					DisabledCheckboxState = null;
				}
				else if (m_checkboxState != null)
				{
					DisabledCheckboxState = m_checkboxState.Value;
					m_checkboxState = null;
				}
			}
		}
	}
	#endregion	//ListViewGroupTag

	#region ColumnHeaderTag
	partial class ListViewDups
	{
		/// <summary>
		/// Column description stored in ColumnHeader.Tag: the shared column index, item type,
		/// caption, icon type, default and minimum widths, and the header image index (-1 for
		/// none).
		/// </summary>
		private class ColumnHeaderTag
		{
			private const string MODULENAME = "FormProgress.ListViewDups.ColumnHeaderTag";

			public ListViewDups.ECol ID { get; private set; }
			private rdoItemType ItemType { get; set; }

			public string Caption { get; set; }
			public bool ShowCaption { get; private set; }
			public EIconType IconType { get; private set; }

			public int DefWidth { get; set; }
			public int MinWidth { get; private set; }
			/// <summary>
			/// Every icon column has a fixed width, Photo and AllDayEvent included.
			/// </summary>
			public bool IsFixedWidth { get { return IconType != EIconType.None; } }
			public int HeaderIcon { get; private set; }

			public ColumnHeaderTag(ListViewDups.ECol id, rdoItemType itemType, string caption, EIconType iconType, int defWidth, int minWidth, bool? showCaption = null)
			{
				ID = id;
				ItemType = itemType;
				Caption = caption;
				// By default, captions show for text columns and for the Photo and AllDayEvent
				// icon columns; other icon columns show only their header image.
				ShowCaption = showCaption != null ? showCaption.Value : iconType == EIconType.None || iconType == EIconType.Photo || iconType == EIconType.AllDayEvent;
				IconType = iconType;
				DefWidth = defWidth;
				MinWidth = minWidth;
				HeaderIcon = -1;
				switch (IconType)
				{
					case EIconType.Attachment:		HeaderIcon = (int)EImage.AttachHeader; break;
					case EIconType.Processed:		HeaderIcon = (int)EImage.Processed; break;
					case EIconType.Recurring:		HeaderIcon = (int)EImage.RecurringHeader; break;
					case EIconType.Reminder:		HeaderIcon = (int)EImage.ReminderHeader; break;
					case EIconType.FlagStatus:		HeaderIcon = (int)EImage.FlagHeader; break;
					case EIconType.Priority:		HeaderIcon = (int)EImage.PriorityHeader; break;

					case EIconType.None:
					case EIconType.AllDayEvent:
					case EIconType.Photo:
						break;
					default:
						Globals.Log.Assert(false, MODULENAME, "247");
						break;
				}
			}
			#region Image from caption

			/// <summary>
			/// Turns a cell's stored number into the image to draw. Empty or non-numeric text draws
			/// nothing. The flag columns draw nothing for 0 and one fixed image otherwise, and
			/// Processed casts the number back to EImage as UpdateItemResult stored it. FlagStatus
			/// maps complete and marked to their images and anything else to the no-flag image;
			/// Priority draws only low and high.
			/// </summary>
			public EImage Text2Image(string text)
			{
				if (string.IsNullOrEmpty(text)) { return EImage.None; }
				int iIcon;
				if (!int.TryParse(text, out iIcon)) { return EImage.None; }

				switch (IconType)
				{
					case EIconType.None: return EImage.None;
					case EIconType.AllDayEvent: return iIcon == 0 ? EImage.None : EImage.GrayCheck;
					case EIconType.Attachment: return iIcon == 0 ? EImage.None : EImage.Attachment;
					case EIconType.Photo: return iIcon == 0 ? EImage.None : EImage.GrayCheck;
					case EIconType.Processed: return iIcon == 0 ? EImage.None : (EImage)iIcon;
					case EIconType.Recurring: return iIcon == 0 ? EImage.None : EImage.Recurring;
					case EIconType.Reminder: return iIcon == 0 ? EImage.None : EImage.Reminder;
					case EIconType.FlagStatus:
						switch ((OlFlagStatusX)iIcon)
						{
							case OlFlagStatusX.olFlagComplete: return EImage.FlagComplete;
							case OlFlagStatusX.olFlagMarked: return EImage.FlagFollowUp;
							default: return EImage.FlagFollowNone;
						}
					case EIconType.Priority:
						switch ((rdoImportance)iIcon)
						{
							case rdoImportance.olImportanceLow: return EImage.ImportanceLow;
							case rdoImportance.olImportanceHigh: return EImage.ImportanceHigh;
							case rdoImportance.olImportanceNormal: return EImage.None;
							default: return EImage.None;
						}
					default:
						Globals.Log.Assert(false, MODULENAME, "206");
						return EImage.None;
				}
			}
			#endregion	//Image from caption

			/// <summary>
			/// Name of the column in the per-type enum, used as the settings key for saved widths;
			/// e.g. index 2 is Location for appointments but Modified for contacts.
			/// </summary>
			public string ID2Str
			{
				get
				{
					switch (ItemType)
					{
						case rdoItemType.olAppointment:
							ListViewDups.EColAppoint idAppoint = (ListViewDups.EColAppoint)ID;
							return idAppoint.ToString();
						case rdoItemType.olContact:
							ListViewDups.EColContact idContact = (ListViewDups.EColContact)ID;
							return idContact.ToString();
						case rdoItemType.olJournal:
							ListViewDups.EColJournal idJournal = (ListViewDups.EColJournal)ID;
							return idJournal.ToString();
						case rdoItemType.olMail:
						case rdoItemType.olReport:
							ListViewDups.EColMail idMail = (ListViewDups.EColMail)ID;
							return idMail.ToString();
						case rdoItemType.olNote:
							ListViewDups.EColNote idNote = (ListViewDups.EColNote)ID;
							return idNote.ToString();
						case rdoItemType.olTask:
							ListViewDups.EColTask idTask = (ListViewDups.EColTask)ID;
							return idTask.ToString();
						default:
							Globals.Log.Assert(false, MODULENAME, "324");
							return ID.ToString();
					}
				}
			}
		}
	}
	#endregion	//ColumnHeaderTag

	partial class ListViewDups
	{
        /// <summary>
        /// One selected list item, with whether it was checkable when the selection was taken.
        /// </summary>
        public class CSelectionItem
        {
            public bool IsCheckable { get; private set; }
            public ListViewItem lvItem { get; private set; }

            public CSelectionItem(ListViewItem lvItem, bool checkable)
            {
                this.lvItem = lvItem;
                IsCheckable = checkable;
            }
        }

        /// <summary>
        /// The selected items of one group, with a count of checkable ones that Add keeps up to
        /// date.
        /// </summary>
        public class CSelectionItems
        {
            public ListViewGroup lvGroup { get; private set; }
            public bool IsCheckable { get; private set; }
            List<CSelectionItem> m_lstItems;
            int m_cCheckable;

            public CSelectionItem this[int i] { get { return m_lstItems[i]; } }
            public int Count { get { return m_lstItems.Count; } }
            public int CheckableCount { get { return m_cCheckable; } }
            public int UncheckableCount { get { return this.Count - this.CheckableCount; } }

            public CSelectionItems(ListViewGroup lvGroup, bool checkable)
            {
                this.lvGroup = lvGroup;
                IsCheckable = checkable;
                m_lstItems = new List<CSelectionItem>();
                m_cCheckable = 0;
            }

            /// <summary>
            /// Returns this instance unchanged unless uncheckable items are to be skipped and some
            /// exist; in that case a new instance holds only the checkable items.
            /// </summary>
            public CSelectionItems Filter(ESelectionFilter filter)
            {
                if ((filter & ESelectionFilter.skipUncheckableItems) != ESelectionFilter.skipUncheckableItems ||
                    this.UncheckableCount == 0)
                {
                    return this;
                }
                else
                {
                    CSelectionItems resItems = new CSelectionItems(this.lvGroup, this.IsCheckable);
                    foreach (CSelectionItem item in this.m_lstItems)
                    {
                        if (item.IsCheckable) resItems.m_lstItems.Add(item);
                    }
                    return resItems;

                }
            }

            public static void Add(CSelectionItems items, ListViewItem lvItem, bool checkable)
            {
                items.m_lstItems.Add(new CSelectionItem(lvItem, checkable));
                items.m_cCheckable += (checkable) ? 1 : 0;
            }

            /// <summary>
            /// Counts the items that are both checkable and checked.
            /// </summary>
            public int GetCheckedCount()
            {
                int res = 0;
                foreach (CSelectionItem item in this.m_lstItems)
                {
                    res += (item.IsCheckable && item.lvItem.Checked) ? 1 : 0;
                }
                return res;
            }

            public bool IsOriginalSelected()
            {
                ListViewGroupTag lvGroupTag = (ListViewGroupTag)lvGroup.Tag;
                foreach (CSelectionItem item in this.m_lstItems)
                {
                    if (item.lvItem.Name == lvGroupTag.OriginalKey) return true;
                }
                return false;
            }
        }

		#region udCSelection
		/// <summary>
		/// The current list selection grouped per list group, built by Get.
		/// </summary>
		private class CSelection
		{
			private const string MODULENAME = "LisViewDups.CSelection";

			List<CSelectionItems> m_lst;

			public CSelectionItems this[int i] { get { return m_lst[i]; } }
			public int Count { get { return m_lst.Count; } }

			private CSelection()
			{
				m_lst = new List<CSelectionItems>();
			}

			/// <summary>
			/// Filtering happens only when both flags are set. Then, if some group is uncheckable
			/// or holds uncheckable items, it returns a new selection without the uncheckable
			/// groups and with each remaining group filtered; otherwise it returns this one.
			/// </summary>
			public CSelection Filter(ESelectionFilter filter)
			{
				bool filterItems = (filter & ESelectionFilter.skipUncheckableItems) == ESelectionFilter.skipUncheckableItems;
				bool filterGroups = (filter & ESelectionFilter.skipUncheckableGroups) == ESelectionFilter.skipUncheckableGroups;
				bool bFilter = false;

				if (!filterItems || !filterGroups)
				{
					return this;
				}

				foreach (CSelectionItems group in m_lst)
				{
                    bFilter = filterGroups && !group.IsCheckable || filterItems && group.UncheckableCount > 0;
					if (bFilter) break;
				}

				if (!bFilter)
				{
					return this;
				}
				else
				{
					CSelection res = new CSelection();
					foreach (CSelectionItems group in m_lst)
					{
						if (filterGroups && !group.IsCheckable) continue;

                        res.m_lst.Add(group.Filter(filter));
					}
					return res;

				}
			}

			/// <summary>
			/// Total item count across groups, with the count of checked, checkable items returned
			/// through cChecked.
			/// </summary>
			public int GetItemsCount(out int cChecked)
			{
				int cItems = 0;
				cChecked = 0;

				foreach (CSelectionItems item in m_lst)
				{
					cItems += item.Count;
					cChecked += item.GetCheckedCount();
				}
				return cItems;
			}

			/// <summary>
			/// Builds the selection from SelectedItems, grouped by group name. It returns null
			/// outside before-processing, when nothing is selected, or when every group was
			/// filtered out. By default uncheckable groups are skipped, and uncheckable items are
			/// kept unless skipUncheckableItems is set. A group can appear with no items when all
			/// of its items were filtered out.
			/// </summary>
			public static CSelection Get(ListViewDups lvDups, ESelectionFilter filter = ESelectionFilter.skipUncheckableGroups)
			{
				try
				{
					if (lvDups.m_progress.mode != EProgressMode.epmBeforeProcessing)
					{
						return null;
					}

					if (lvDups.SelectedItems.Count == 0)
					{
						return null;
					}

					Dictionary<String, CSelectionItems> dic =
						new Dictionary<string, CSelectionItems>();

					for (int i = 0; i < lvDups.SelectedItems.Count; i++)
					{
						ListViewItem lvItem = lvDups.SelectedItems[i];
						ListViewGroup lvGroup = lvItem.Group;
						ListViewGroupTag lvGroupTag = (ListViewGroupTag)lvItem.Group.Tag;
						CSelectionItems items = null;

                        bool isGroupCheckable = (lvGroupTag.CheckboxState.HasValue);
                        bool isItemCheckable = lvDups.IsItemCheckable(lvItem);   

                        if (!isGroupCheckable && (filter & ESelectionFilter.skipUncheckableGroups) == ESelectionFilter.skipUncheckableGroups)
                        {
                            continue;
                        }

						if (!dic.TryGetValue(lvGroup.Name, out items))
						{
							dic[lvGroup.Name] = items = new CSelectionItems(lvGroup, isGroupCheckable);
						}

						if (isItemCheckable || (filter & ESelectionFilter.skipUncheckableItems) != ESelectionFilter.skipUncheckableItems)
						{
							CSelectionItems.Add(items, lvItem, isItemCheckable);
						}
					}

					if (dic.Count == 0) return null;

					CSelection oRes = new CSelection();
					foreach (CSelectionItems val in dic.Values)
					{
						oRes.m_lst.Add(val);
					}
					return oRes;
				}
				catch (Exception ex)
				{
					Globals.Log.Error(MODULENAME + ".Get", ex);
					return null;
				}
			}

			/// <summary>
			/// Works on the checkable part only. One item, or a single group with no items left, is
			/// a group action whose state is that group's state. Two or more items are an item
			/// action whose state comes from the counts: none checked gives Unchecked, all gives
			/// Checked, anything else Mixed; e.g. 1 of 4 gives Mixed. Anything else, such as
			/// several empty groups, returns null with no action.
			/// </summary>
			public ECheckboxState? GetCheckboxState(out bool? action4Group)
			{
				ECheckboxState? checkboState = null;
				action4Group = null;

				try
				{
                    int cItems, cChecked, cGroups;

                    CSelection selection = this.Filter(ESelectionFilter.skipUncheckableAll);
                    cItems = selection.GetItemsCount(out cChecked);
                    cGroups = selection.Count;

                    if (cItems == 1 || (cItems == 0 && cGroups == 1))
					{
                        ListViewGroupTag oThisGroup = (ListViewGroupTag)selection[0].lvGroup.Tag;
						action4Group = true;
						if (oThisGroup.CheckboxState == null)
						{
							Globals.Log.Assert(false, MODULENAME + ".GetSelectedEx", "lvGroupTag.CheckboxState != null");
						}
						else
						{
							checkboState = oThisGroup.CheckboxState.Value;
						}
						action4Group = true;
					}
					else if (cItems >= 2)
					{
						action4Group = false;
						checkboState = cChecked == 0 ? 
							ECheckboxState.Unchecked : (cChecked < cItems) ? ECheckboxState.Mixed : ECheckboxState.Checked;
					}
					return checkboState;
				}
				catch (Exception ex)
				{
					Globals.Log.Error(MODULENAME + ".GetSelectedEx", ex);
					checkboState = null;
					return checkboState;
				}


			}
		}
		#endregion	//CSelection
	}
}
