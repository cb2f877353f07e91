/*
 * Holds one group of candidate contacts and marks two of them, an original and a search-by item,
 * by EntryID rather than by position, so the marks still hold after sorting or removal. Items
 * enter through AddItem or AddSearchByItem, and setting OriginalIndex or SearchByIndex also sets
 * that item's Selected flag. The class is its own comparer, so Compare reads the order last passed
 * to Sort along with the two marked EntryIDs. GetMergeOrderList copies the selected items into a
 * new list sorted for merging, and GetEntries returns EntryIDs with the original first.
 */
#region Using directives
using System;
using System.Collections.Generic;

#endregion

namespace DuplicateRemover
{
	/// <summary>
	/// Sort passes this instance to List.Sort, which is how Compare can read m_nSortOrder and the
	/// marked IDs.
	/// </summary>
	internal class PreviewContactList : IComparer<PreviewContact>
	{
		private const string dbgMODULENAME = "PreviewContactList";

		// member variables
		private List<PreviewContact> m_lst;

		/// <summary>
		/// A null value means there is no original; its index is found again by a linear search on
		/// each read.
		/// </summary>
		private string m_sOriginalEntryID;
		private string m_sSearchByEntryID;
		/// <summary>
		/// Starts as Display, the enum's zero value, because the constructor does not set it.
		/// </summary>
		private ESortOrder m_nSortOrder;

		// construction
		public PreviewContactList()
		{
			m_lst = new List<PreviewContact>();
			m_sOriginalEntryID = null;
			m_sSearchByEntryID = null;
		}

		public void Clear()
		{
			m_lst.Clear();
			m_sOriginalEntryID = null;
			m_sSearchByEntryID = null;
			m_nSortOrder = ESortOrder.Display;
		}

		/// <summary>
		/// Only the mark is dropped; the item keeps its Selected flag.
		/// </summary>
		public void ClearOriginal()
		{
			m_sOriginalEntryID = null;
		}

		// composition
		public void AddSearchByItem(PreviewContact c)
		{
			m_lst.Add(c);
			// The item just added is at Count - 1, so it becomes the search-by item and is
			// selected through the setter.
			SearchByIndex = m_lst.Count - 1;
		}

		public void AddItem(PreviewContact c)
		{
			m_lst.Add(c);
		}

		// property accessors
		public int Count
		{
			get { return m_lst.Count; }
		}

		/// <summary>
		/// Both counts scan the whole list on every read.
		/// </summary>
		public int CountSel
		{
			get { return GetSelCount(); }
		}

		public int CountUnsel
		{
			get { return m_lst.Count - GetSelCount(); }
		}

		public PreviewContact this[int index]
		{
			get { return m_lst[index]; }
		}

		public int ItemIndex(string sEntryID)
		{
			return GetItemIndex(sEntryID);
		}

		/// <summary>
		/// Gives the position among selected items only. For Selected flags [true, false, true],
		/// the item at index 2 returns 1. A missing or unselected ID returns -1.
		/// </summary>
		public int ItemSelIndex(string sEntryID)
		{
			return GetItemSelIndex(sEntryID, true);
		}

		public int ItemUnselIndex(string sEntryID)
		{
			return GetItemSelIndex(sEntryID, false);
		}

		public void RemoveItem(int index)
		{
			m_lst.RemoveAt(index);
		}

		public string OriginalEntryID { get { return m_sOriginalEntryID; } }
		public string SearchByEntryID { get { return m_sSearchByEntryID; } }

		public PreviewContact Original
		{
			get
			{
				int nIndex = OriginalIndex;
				if (nIndex != -1)
				{
					return m_lst[nIndex];
				}
				return null;
			}
		}

		public int OriginalIndex
		{
			get
			{
				// optimisation
				if (String.IsNullOrEmpty(m_sOriginalEntryID) || m_lst.Count == 0)
				{
					return -1;
				}

				// Returns -1 if the marked item has since been removed, for example through
				// RemoveItem.
				return ItemIndex(m_sOriginalEntryID);
			}

			set
			{
				// An index of -1 or past the end throws, so callers must pass a valid position.
				PreviewContact c = m_lst[value];

				c.Selected = true;
				m_sOriginalEntryID = c.EntryID;
			}
		}

		public int SearchByIndex
		{
			get
			{
				// optimisation
				if (String.IsNullOrEmpty(m_sSearchByEntryID) || m_lst.Count == 0)
				{
					return -1;
				}

				return ItemIndex(m_sSearchByEntryID);
			}

			set
			{
				m_sSearchByEntryID = m_lst[value].EntryID;
				m_lst[value].Selected = true;
			}
		}

		public string[] GetEntries()
		{
			// optimisation
			if (m_lst.Count == 0)
			{
				// An empty list gives null, not an empty array.
				return null;
			}

			string[] arrEntries = new string[m_lst.Count];
			int nOrigIndex = OriginalIndex;
			int nIndex = 0;
			// When there is an original, the loop starts at -1 so that the original is written
			// first, and its own slot is then skipped. For IDs A, B, C with the original at index
			// 1, the result is B, A, C.
			for (int iIndex = ((nOrigIndex == -1) ? 0 : -1); iIndex < m_lst.Count; iIndex++)
			{
				string sEntryID;
				if (iIndex == -1)
				{
					sEntryID = this[nOrigIndex].EntryID;
				}
				else if (iIndex == nOrigIndex)
				{
					continue;
				}
				else
				{
					sEntryID = this[iIndex].EntryID;
				}
				arrEntries[nIndex] = sEntryID;
				nIndex++;
			}
			return arrEntries;
		}

		public PreviewContactList GetMergeOrderList()
		{
			PreviewContactList lstMerge = new PreviewContactList();
			lstMerge.m_sOriginalEntryID = m_sOriginalEntryID;
			lstMerge.m_sSearchByEntryID = m_sSearchByEntryID;
			for (int iIndex = 0; iIndex < m_lst.Count; iIndex++)
			{
				PreviewContact pcont = m_lst[iIndex];
				if (pcont.Selected)
				{
					lstMerge.AddItem(pcont);
				}
			}
			// MergeLMT puts the original first, then selected items, then the most recently
			// modified.
			lstMerge.Sort(ESortOrder.MergeLMT);
			return lstMerge;
		}

		// sorting
		public void Sort(ESortOrder nOrder)
		{
			m_nSortOrder = nOrder;

			// The order is stored even for short lists, so a later Compare or DebugDump uses it.
			if (m_lst.Count < 2)
			{
				return;
			}

			m_lst.Sort(this);
		}

		public int Compare(PreviewContact x, PreviewContact y)
		{
			// Equal EntryIDs compare as 0 at once. Otherwise this result is the last tie-breaker
			// in every branch, so two distinct contacts never compare as equal.
			int nTest = String.Compare(x.EntryID, y.EntryID);
			int nCmp = nTest;
			if (nCmp != 0)
			{
				// Display order is: selected items first, then the search-by item, then non-empty
				// names, then case-insensitive name, then more FilledProps, then newer LMT.
				if (m_nSortOrder == ESortOrder.Display)
				{
					// selected on top
					if (x.Selected != y.Selected)
					{
						nCmp = x.Selected ? -1 : 1;
					}
					// search-by item on top
					else if (x.EntryID == m_sSearchByEntryID)
					{
						nCmp = -1;
					}
					else if (y.EntryID == m_sSearchByEntryID)
					{
						nCmp = 1;
					}
					else
					{
						string sCnxName = x.DisplayName;
						string sCnyName = y.DisplayName;

						// filled DisplayName first
						if (sCnxName.Length == 0 && sCnyName.Length > 0)
						{
							nCmp = 1;
						}
						else if (sCnxName.Length > 0 && sCnyName.Length == 0)
						{
							nCmp = -1;
						}
						else
						{
							// alphabetic order of DisplayName
							nCmp = String.Compare(sCnxName, sCnyName, true);
							// Only names that are equal ignoring case reach the FilledProps and
							// LMT tie-breaks.
							if (nCmp == 0)
							{
								// most filled properties on top
								if (x.FilledProps != y.FilledProps)
								{
									nCmp = (x.FilledProps > y.FilledProps) ? -1 : 1;
								}
								// latest modified on top									
								else if (x.LMT != y.LMT)
								{
									nCmp = (x.LMT > y.LMT) ? -1 : 1;
								}
								// fall to EntryID order
								else
								{
									nCmp = nTest;
								}
							}
						}
					}
				}
				else if (m_nSortOrder == ESortOrder.MergeLMT)
				{
					// original on top
					if (x.EntryID == m_sOriginalEntryID)
					{
						// Both marks can sit on one contact, so the original check runs before
						// everything else in the merge orders.
						nCmp = -1;
					}
					else if (y.EntryID == m_sOriginalEntryID)
					{
						nCmp = 1;
					}
					else if (x.Selected != y.Selected)
					{
						nCmp = x.Selected ? -1 : 1;
					}
					else if (x.LMT != y.LMT)
					{
						nCmp = (x.LMT > y.LMT) ? -1 : 1;
					}
					else if (x.FilledProps != y.FilledProps)
					{
						nCmp = (x.FilledProps > y.FilledProps) ? -1 : 1;
					}
					else
					{
						// fall to EntryID order
						nCmp = nTest;
					}
				}
				else if (m_nSortOrder == ESortOrder.MergeFilled)
				{
					// original on top
					if (x.EntryID == m_sOriginalEntryID) 
					{
						nCmp = -1; 
					}
					else if (y.EntryID == m_sOriginalEntryID) 
					{
						nCmp = 1; 
					}
					else if (x.Selected != y.Selected) 
					{
						nCmp = x.Selected ? -1 : 1; 
					}
					else if (x.FilledProps != y.FilledProps)
					{
						nCmp = (x.FilledProps > y.FilledProps) ? -1 : 1;
					}
					else if (x.LMT != y.LMT)
					{
						nCmp = (x.LMT > y.LMT) ? -1 : 1;
					}
					// search-by item on top
					else if (x.EntryID == m_sSearchByEntryID)
					{
						// In MergeFilled the search-by item wins only after FilledProps and LMT
						// tie. In Display it is checked before any name comparison.
						nCmp = -1;
					}
					else if (y.EntryID == m_sSearchByEntryID)
					{
						nCmp = 1;
					}
					else
					{
						// fall to EntryID order
						nCmp = nTest;
					}
				}
				else if (m_nSortOrder == ESortOrder.MergeFilled2)
				{
					// MergeFilled2 ignores selection and both marks and ranks purely by content,
					// then by name and age.
					if (x.FilledProps != y.FilledProps)
					{
						nCmp = (x.FilledProps > y.FilledProps) ? -1 : 1;
					}
					else
					{
						string sCnxName = x.DisplayName;
						string sCnyName = y.DisplayName;

						// filled DisplayName first
						if (sCnxName.Length == 0 && sCnyName.Length > 0)
						{
							nCmp = 1;
						}
						else if (sCnxName.Length > 0 && sCnyName.Length == 0)
						{
							nCmp = -1;
						}
						else
						{
							// alphabetic order of DisplayName

							nCmp = String.Compare(sCnxName, sCnyName, true);
							if (nCmp == 0)
							{
								// latest modified on top									
								if (x.LMT != y.LMT)
								{
									nCmp = (x.LMT > y.LMT) ? -1 : 1;
								}
								// fall to EntryID order
								else
								{
									nCmp = nTest;
								}
							}
						}
					}
				}
				else
				{
					// For an unlisted order the assert is logged and the plain EntryID comparison
					// is returned.
					Globals.Log.Assert(false, dbgMODULENAME, "470");
				}
			}

			return nCmp;
		}

		// implementation
		public void DebugDump()
		{
			Globals.Log.Info("PreviewContactList.DebugDump", "(LastSort=" + m_nSortOrder.ToString() + "-----------------------------------");

			for (int iIndex = 0; iIndex < m_lst.Count; iIndex++)
			{
				PreviewContact pcont = m_lst[iIndex];

				string sFilledProps = " [FilledProps = " + pcont.FilledProps.ToString() + "]";
				string sLMT = " [LMT = " + pcont.LMT.ToString() + "]";

				// Display dumps show FilledProps before LMT, and the merge orders show LMT first.
				Globals.Log.Info("", iIndex.ToString()
					+ ": [Original = " + ((pcont.EntryID == m_sOriginalEntryID) ? "1" : "0") + "] "
					+ "[Selected = " + ((pcont.Selected) ? "1" : "0") + "]"
					+ ((m_nSortOrder == ESortOrder.Display) ? (sFilledProps + sLMT) :  (sLMT + sFilledProps))
					+ " [DisplayName = " + pcont.ToString() + "]");
			}
		}

		// local implementation
		private int GetItemIndex(string sEntryID)
		{
			for (int iIndex = 0; iIndex < m_lst.Count; iIndex++)
			{
				// The first match wins, so if an EntryID appears twice it resolves to the earlier
				// item.
				if (sEntryID == m_lst[iIndex].EntryID)
				{
					return iIndex;
				}
			}

			return -1;
		}

		private int GetItemSelIndex(string sEntryID, bool bSelected)
		{
			int nSelIndex = -1;

			int nItemIndex = GetItemIndex(sEntryID);
			if (nItemIndex == -1)
			{
				return -1;
			}

			// An item whose Selected flag differs from bSelected is not counted in that subset, so
			// -1 is returned.
			if (bSelected != m_lst[nItemIndex].Selected)
			{
				return -1;
			}

			nSelIndex = 0;
			for (int iIndex = 0; iIndex < nItemIndex; iIndex++)
			{
				if (bSelected == m_lst[iIndex].Selected)
				{
					nSelIndex++;
				}
			}

			return nSelIndex;
		}

		private int GetSelCount()
		{
			int nCount = 0;

			for (int iIndex = 0; iIndex < m_lst.Count; iIndex++)
			{
				if (m_lst[iIndex].Selected)
				{
					nCount++;
				}
			}

			return nCount;
		}

		/// <summary>
		/// Values 1 to 3 are used only by GetMergeOrderList and by callers of Sort; 0 is also the
		/// value restored by Clear.
		/// </summary>
		public enum ESortOrder : int
		{
			Display = 0,
			MergeLMT = 1,
			MergeFilled = 2,
			MergeFilled2 = 3,
		}
	}
}
