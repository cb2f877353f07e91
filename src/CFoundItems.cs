/*
 * Keeps found items in display order in a list, with a parallel key-to-item dictionary for fast
 * lookup by entry and store ID; index lookups still scan the list. Insert and Remove keep both
 * structures in step, so callers should change the collection only through them. The counting
 * helpers walk the list for selection and conflict state and can stop early.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DuplicateRemover
{
	class CFoundItems
	{
		private List<CFoundItem> m_lstItems;
		private Dictionary<string, CFoundItem> m_mapKey2Item;

		public int Count { get { return m_lstItems.Count(); } }
		public CFoundItem this[int index] { get { return m_lstItems[index]; } }

		public CFoundItems()
		{
			m_lstItems = new List<CFoundItem>();
			m_mapKey2Item = new Dictionary<string, CFoundItem>();
		}

		#region Списки выделенных объектов

		public bool IsAnySelected4Processing { get { return (Selected4ProcessingCount(1) > 0); } }

		/// <summary>
		/// Counting stops once cMax matches are found; with the default 0 the count, being at least
		/// 1 at each check, never equals cMax, so all selected items are counted.
		/// </summary>
		public int Selected4ProcessingCount(int cMax = 0)
		{
			int nCount = 0;
			foreach (CFoundItem item in m_lstItems)
			{
				if (!item.IsSelected4Processing) continue;
				if (++nCount == cMax) break;
			}
			return nCount;
		}

		public bool IsAnySelectable4Processing { get { return Selectable4ProcessingCount(1) > 0; } }
		
		public int Selectable4ProcessingCount(int cMax = 0)
		{
			int nCount = 0;
			foreach (CFoundItem item in m_lstItems)
			{
				if (!item.IsSelectable4Processing) continue;
				if (++nCount == cMax) break;
			}
			return nCount;
		}

		public bool HasConflicts()
		{
			foreach (CFoundItem item in m_lstItems)
			{
				if (item.Result != EFoundItemResult.Conflict) continue;
				return true;
			}
			return false;
		}

		public int ConflictsCount()
		{
			int nCount = 0;
			foreach (CFoundItem item in m_lstItems)
			{
				if (item.Result != EFoundItemResult.Conflict) continue;
				nCount++;
			}
			return nCount;
		}
		#endregion

		public void Add(CFoundItem item)
		{
			Insert(item, Count);
		}

		public void Insert(CFoundItem item, int index)
		{
			// An out-of-range index is reported through the log assertion and then treated as an
			// append.
			if (index < 0 || index > Count)
			{
				Globals.Log.Assert(false, "CFoundItems.Insert", "index");
				index = Count;
			}

			if (index == Count) m_lstItems.Add(item);
			else m_lstItems.Insert(index, item);

			// Indexer assignment, not Add: a duplicate key replaces the dictionary entry while the
			// list keeps both items, so key lookups then find only the newer one.
			m_mapKey2Item[item.Key] = item;
		}

		public void Remove(int index)
		{
			CFoundItem oItem = m_lstItems[index];

			m_lstItems.RemoveAt(index);
			// The key is removed from the dictionary even if another list item shares it, so that
			// item can then be found only by index.
			m_mapKey2Item.Remove(oItem.Key);
		}
		#region Поиск

		// Находит объект по EntryID & StoreID
		public CFoundItem FindItem(string EntryID, string StoreID)
		{
			return FindItemByKey(EntryStoreID.GetKey(EntryID, StoreID));
		}

		// Находит объект по ключу
		public CFoundItem FindItemByKey(string Key)
		{
			CFoundItem result = null;

			if (!m_mapKey2Item.TryGetValue(Key, out result)) return null;
			return result;

		}

		// Как FindItem(), только возвращает индекс
		public int FindItemIndex(string EntryID, string StoreID)
		{
			return FindItemIndexByKey(EntryStoreID.GetKey(EntryID, StoreID));
		}

		/// <returns>The index of the specified value in the list, if value is found; otherwise, -1.</returns>
		public int FindItemIndexByKey(string Key)
		{
			for (int i = 0; i < m_lstItems.Count; i++)
			{
				if (Key == m_lstItems[i].Key) return i;
			}
			return -1;
		}
		#endregion
	}
}
