/*
 * Holds one group of matching items: an Original plus its Duplicates, each with selection flags
 * and a Result. The group combines these into counts, a checkbox state and an overall result.
 * SwapOriginal promotes a duplicate to original and keeps the duplicates ordered by duplicate
 * index. DismissGroup saves a dismissal under the session's profile name as two hex hashes, one
 * over the items' binary entry IDs and one over their last-modification times, and
 * RegLoadDismissedState recomputes the same hashes to restore that state.
 */
using System.Collections.Generic;

using Redemption;

using System.Text;
using System.Security.Cryptography;
using RED = Redemption;

namespace DuplicateRemover
	{
	class CFoundGroup
		{
		private const string MODULENAME = "CFoundGroup";

		/// <summary>
		/// Set once from the first Original's key, and SwapOriginal leaves it unchanged.
		/// </summary>
		public string Key { get; private set; }

		// For items storage
		public CFoundItem Original { get; private set; }
		public CFoundItems Duplicates { get; private set; }

		public CFoundGroup(string OriginalEntryID, string OriginalStoreID, string OriginalFolderEntryID)
			{
			this.Original = new CFoundItem(OriginalEntryID, OriginalStoreID, OriginalFolderEntryID, null);
			this.Key = Original.Key;
			this.Duplicates = new CFoundItems();
			}


		public bool IsSelected4Processing
			{
			get { return Original.IsSelected4Processing && Duplicates.IsAnySelected4Processing; }
			}

		/// <summary>
		/// Returns 0 unless the Original is selected. When counting the Original, it adds 1 only if
		/// some duplicate is selected: 3 selected duplicates give 4, and none gives 0.
		/// </summary>
		public int Selected4ProcessingCount(bool bCountOriginal)
			{
			if (!Original.IsSelected4Processing)
				return 0;
			int cDuplicates = Duplicates.Selected4ProcessingCount(0);
			if (bCountOriginal)
				{
				if (cDuplicates > 0)
					return cDuplicates + 1;
				else
					return 0;
				}
			else
				return cDuplicates;
			}

		public bool IsSelectable4Processing
			{
			get { return Original.IsSelectable4Processing && Duplicates.IsAnySelectable4Processing; }
			}

		public int Selectable4ProcessingCount(bool bCountOriginal)
			{
			if (!Original.IsSelectable4Processing)
				return 0;
			int cDuplicates = Duplicates.Selectable4ProcessingCount(0);
			if (bCountOriginal)
				{
				if (cDuplicates > 0)
					return cDuplicates + 1;
				else
					return 0;
				}
			else
				return cDuplicates;
			}


		/// <summary>
		/// A null result means no checkbox: either the Original can't be selected or there is no
		/// selectable duplicate.
		/// </summary>
		public ECheckboxState? GetCheckboxState()
			{
			if (!Original.IsSelectable4Processing)
				return null;
			else if (!Original.IsSelected4Processing)
				return ECheckboxState.Unchecked;
			else
				{
				int cSelectable = Duplicates.Selectable4ProcessingCount(0);
				int cSelected = Duplicates.Selected4ProcessingCount(0);
				if (cSelectable == 0)
					return null;
				// The Original is selected, so if all duplicates are also selected, then return Checked else return Intermediate
				return (cSelectable == cSelected) ? ECheckboxState.Checked : ECheckboxState.Mixed;
				}
			}


		/// <summary>
		/// Marks selectable but unselected duplicates as Skipped; the Original is never changed
		/// here.
		/// </summary>
		public void SkipUnselected()
			{
			for (int i = 0; i < Duplicates.Count; i++)
				{
				CFoundItem oItem = Duplicates[i];
				if (oItem.IsSelectable4Processing && !oItem.Selected)
					oItem.Result = EFoundItemResult.Skipped;
				}
			}

		/// <summary>
		/// The loop starts at -1 so the Original is counted along with every duplicate. Any Result
		/// not listed is counted as an error, and the assertion expects such values to be negative.
		/// </summary>
		public void GetStats(out int cDismissed, out int cKilled, out int cConflicts, out int cErrors)
			{
			cDismissed = 0;
			cKilled = 0;
			cConflicts = 0;
			cErrors = 0;
			for (int id = -1; id < Duplicates.Count; id++)
				{
				CFoundItem oItem = (id == -1) ? Original : Duplicates[id];
				switch (oItem.Result)
					{
					case EFoundItemResult.None:
						break;
					case EFoundItemResult.Skipped:
						break;
					case EFoundItemResult.Conflict:
						cConflicts++;
						break;
					case EFoundItemResult.Processed:
						cKilled++;
						break;
					case EFoundItemResult.Dismissed:
						cDismissed++;
						break;
					default:
						cErrors++;
						Globals.Log.Assert((int)oItem.Result < 0, "CFoundGroup.GetStats", "item.Result");
						break;
					}
				}
			}

		/// <summary>
		/// Returns None while the group can still be selected. Otherwise the first matching
		/// category wins, in the order Dismissed, Processed, Conflict, Error, so one dismissed item
		/// makes the whole group Dismissed.
		/// </summary>
		public EFoundGroupResult GetGroupResult()
			{
			if (this.IsSelectable4Processing)
				return EFoundGroupResult.None;
			int cDismissed, cKilled, cConflict, cErrors;
			GetStats(out cDismissed, out cKilled, out cConflict, out cErrors);
			if (cDismissed > 0)
				return EFoundGroupResult.Dismissed;
			if (cKilled > 0)
				return EFoundGroupResult.Processed;
			if (cConflict > 0)
				return EFoundGroupResult.Conflict;
			if (cErrors > 0)
				return EFoundGroupResult.Error;
			Globals.Log.Assert(false, "CFoundGroup.GetGroupResult", "59");
			return EFoundGroupResult.Error;
			}


		public CFoundItem FindItem(string EntryID, string StoreID, out bool bItemIsOriginal)
			{
			string sKey = EntryStoreID.GetKey(EntryID, StoreID);
			return FindItemByKey(sKey, out bItemIsOriginal);
			}


		/// <summary>
		/// Duplicates are searched first, and the Original is only compared when no duplicate
		/// matches.
		/// </summary>
		public CFoundItem FindItemByKey(string Key, out bool bItemIsOriginal)
			{
			CFoundItem oItem = Duplicates.FindItemByKey(Key);
			bItemIsOriginal = false;
			if (oItem == null)
				{
				bItemIsOriginal = (Key == Original.Key);
				if (bItemIsOriginal)
					oItem = Original;
				}
			return oItem;
			}

		/// <summary>
		/// With bSkipKilled, items whose IsProcessed is true are left out, including the Original.
		/// </summary>
		public List<CFoundItem> GetAllItems(bool bSortByDupIndex, bool bSkipKilled = false)
			{
			List<CFoundItem> lstItems = new List<CFoundItem>();
			if (!(bSkipKilled && Original.IsProcessed))
				lstItems.Add(Original);
			for (int i = 0; i < Duplicates.Count; i++)
				{
				CFoundItem oItem = Duplicates[i];
				if (!(bSkipKilled && oItem.IsProcessed))
					lstItems.Add(oItem);
				}
			if (bSortByDupIndex && lstItems.Count > 0)
				lstItems.Sort(GetAllItems_CmpByDupIndex);
			return lstItems;
			}

		/// <summary>
		/// A missing DuplicateIndex maps to 0 and index n maps to n+1. Indices null, 1, 0 become 0,
		/// 2, 1, which sorts as null, 0, 1.
		/// </summary>
		static private int GetAllItems_CmpByDupIndex(CFoundItem x, CFoundItem y)
			{
			// the comparision is negative if the value of x is less than the value of y. 
			// The comparison is positive if the value of x is greater than the value of y. 
			// A value of zero indicates the values are equals.
			int xIndex = x.DuplicateIndex == null ? 0 : x.DuplicateIndex.Value + 1; // Original = -1, 0, 1, 2, ...
			int yIndex = y.DuplicateIndex == null ? 0 : y.DuplicateIndex.Value + 1; // Original = -1, 0, 1, 2, ...
			return xIndex - yIndex;
			}

		/// <summary>
		/// The old Original goes to position 0 if it has no DuplicateIndex. Otherwise it goes
		/// before the first duplicate with a larger index, where a missing index counts as -1, or
		/// at the end. For example, an old index 2 among remaining indices 0, 1, 3 lands at
		/// position 2.
		/// </summary>
		public void SwapOriginal(int index)
			{
			CFoundItem origOriginal = Original;
			int ins = -1;

			// Make a copy of the required duplicate, then set it in place of the Orriginal, and then remove it from the list
			Original = Duplicates[index];
			Duplicates.Remove(index);

			if (origOriginal.DuplicateIndex == null)
				ins = 0;
			else
				{
				// Seek to the position where to move the original
				ins = Duplicates.Count;
				for (int i = 0; i < Duplicates.Count; ++i)
					if (origOriginal.DuplicateIndex.Value < (Duplicates[i].DuplicateIndex ?? -1))
						{
						ins = i;
						break;
						}
				}
			// Put the original in its place
			Duplicates.Insert(origOriginal, ins);
			}

		/// <summary>
		/// Processed items are included, and the list is sorted so the hashed byte order is fixed.
		/// A match marks every item Dismissed and reports all items except one as dismissed
		/// duplicates. Exceptions are logged, and the count then stays 0.
		/// </summary>
		public void RegLoadDismissedState(HashAlgorithm hashAlgorithm, out int cDismissedDuplicates)
			{
			cDismissedDuplicates = 0;
			try
				{
				List<CFoundItem> lstItems = this.GetAllItems(true, false);
				if (lstItems.Count < 2)
					{
					Globals.Log.Assert(false, "CFoundGroup.DismissGroup", "items.Count");
					return;
					}

				// The stored hashes only match when hashAlgorithm is the same kind used in
				// DismissGroup.
				if (Globals.Options.IsGroupDismissed(Wizard.fp.RdoSession.ProfileName, CFoundGroup.ComputeIDsHash(lstItems, hashAlgorithm), CFoundGroup.ComputeLMTsHash(lstItems, hashAlgorithm), true))
					{
					for (int i = 0; i < lstItems.Count; i++)
						lstItems[i].Result = EFoundItemResult.Dismissed;
					cDismissedDuplicates = lstItems.Count - 1;
					}
				}
			catch (System.Exception ex)
				{
				Globals.Log.Error("CFoundGroup.DismissGroup", ex);
				}
			}

		public bool DismissGroup()
			{
			try
				{
				List<CFoundItem> lstItems = null;
				HashAlgorithm hashAlgorithm = null;

				// Безопасная проверка
				lstItems = this.GetAllItems(true, true);
				// Processed items are excluded, and at least two unprocessed items are needed to
				// form a group.
				if (lstItems.Count < 2)
					{
					Globals.Log.Warning("CFoundGroup.DismissGroup", "Group can be dismissed, coz unkilled count < 2 ");
					return false;
					}

				//Dismiss this group
				foreach (CFoundItem item in lstItems)
					item.Result = EFoundItemResult.Dismissed;

				hashAlgorithm = new MD5CryptoServiceProvider();
				Globals.Options.DismissGroup(Wizard.fp.RdoSession.ProfileName, CFoundGroup.ComputeIDsHash(lstItems, hashAlgorithm), CFoundGroup.ComputeLMTsHash(lstItems, hashAlgorithm));

				// Индикация для успешного завершения операции
				return true;
				}
			catch (System.Exception ex2)
				{
				Globals.Log.Error("CFoundGroup.DismissGroup", ex2);
				return false;
				}
			}

		/// <summary>
		/// Each EntryID is read as a hex string, two characters per byte, and all IDs are joined in
		/// list order before hashing. Two 48-character IDs give a 48-byte buffer. The hash bytes
		/// are returned as uppercase hex, and an empty string is returned when there are no ID
		/// bytes.
		/// </summary>
		static private string ComputeIDsHash(List<CFoundItem> lstItems, HashAlgorithm hashAlgorithm)
			{
			byte[] arIDsBin = null;
			int cchIDsBin = 0;
			int posData = 0;
			byte[] arHash = null;
			StringBuilder oSB = null;

			for (int i = 0; i < lstItems.Count; ++i)
				{
				int cchEntryID = lstItems[i].EntryID.Length;
				cchIDsBin += cchEntryID >> 1;
				Globals.Log.Assert((cchEntryID & 1) == 0, "CFoundGroup.ComputeIDsHash", "cchEntryID & 1 == 0");
				}
			if (cchIDsBin == 0)
				return string.Empty;
			arIDsBin = new byte[cchIDsBin];
			for (int i = 0; i < lstItems.Count; ++i)
				{
				int rc = Hex2Binary(lstItems[i].EntryID, arIDsBin, ref posData);
				Globals.Log.Assert(rc == 0, "CFoundGroup.ComputeIDsHash", "167");
				}
			Globals.Log.Assert(posData == cchIDsBin, "CFoundGroup.ComputeIDsHash", "posData == cbData");
			arHash = hashAlgorithm.ComputeHash(arIDsBin);
			oSB = new StringBuilder(arHash.Length);
			for (int k = 0; k < arHash.Length; k++)
				oSB.Append(arHash[k].ToString("X2"));
			return oSB.ToString();
			}

		/// <summary>
		/// Each item adds the 8 BitConverter bytes of its last-modification time as a UTC FILETIME.
		/// An item without CachedProps is skipped without advancing posData, so the buffer's last 8
		/// bytes stay zero.
		/// </summary>
		static private string ComputeLMTsHash(List<CFoundItem> lstItems, HashAlgorithm hashAlgorithm)
			{
			byte[] arLMTs = null;
			int cbLMTs = 0;
			int posData = 0;
			{
			cbLMTs = lstItems.Count * 8;
			if (cbLMTs == 0)
				return string.Empty;
			arLMTs = new byte[cbLMTs];
			for (int i = 0; i < lstItems.Count; ++i)
				{
				CFoundItem item = lstItems[i];
				if (item.CachedProps == null)
					{
					Globals.Log.Assert(false, "CFoundGroup.ComputeLMTsHash", "oItem.CachedProps != null");
					continue;
					}
				byte[] arBinLMT = System.BitConverter.GetBytes(item.CachedProps.LMT.ToFileTimeUtc());
				for (int j = 0; j < 8; j++)
					arLMTs[posData++] = arBinLMT[j];
				}
			Globals.Log.Assert(posData == cbLMTs, "CFoundGroup.ComputeLMTsHash", "posData == cbData");
			}
			return Binary2Hex(hashAlgorithm.ComputeHash(arLMTs));
			}

		/// <summary>
		/// Returns null, not an empty string, for a null or empty array.
		/// </summary>
		static private string Binary2Hex(byte[] arBin)
			{
			int cBin = (arBin != null) ? arBin.Length : 0;
			StringBuilder oSB = null;
			if (cBin == 0)
				return (null);
			oSB = new System.Text.StringBuilder(cBin << 1);
			for (int i = 0; i < cBin; i++)
				oSB.Append(arBin[i].ToString("X2"));
			return oSB.ToString();
			}

		/// <summary>
		/// Writes sSrc.Length/2 bytes into arDst starting at iDst and advances iDst, so the caller
		/// can append several strings in a row. Digits are matched case-insensitively through
		/// ToUpper. Returns 0 on success, -1 for empty input, and 1 if the length is odd (the last
		/// character is ignored) or a character is not hex (that byte becomes 0).
		/// </summary>
		static private int Hex2Binary(string sSrc, byte[] arDst, ref int iDst)
			{
			const string cHexDigits = "0123456789ABCDEF";
			if (string.IsNullOrEmpty(sSrc))
				return (-1);
			int rc = 0;
			if ((sSrc.Length & 1) == 1)
				{
				Globals.Log.Assert(false, "CFoundGroupHex2Binary", "sSrc.Length & 1");
				rc = 1;
				}
			int i;
			{
			int cBinDst = sSrc.Length >> 1;
			if (cBinDst == 0)
				return -1;
			sSrc = sSrc.ToUpper();
			for (i = 0; i < cBinDst;)
				{
				int HiDigit = cHexDigits.IndexOf(sSrc[2 * i]);
				int LoDigit = cHexDigits.IndexOf(sSrc[2 * i + 1]);
				if (HiDigit < 0 || LoDigit < 0)
					{
					Globals.Log.Assert(false, "CFoundGroupHex2Binary", "sEntryID[*] is hexdigit");
					HiDigit = LoDigit = 0;
					rc = 1;
					}
				// For example, "3F" gives (3 << 4) + 15 = 63.
				arDst[iDst] = (byte)((HiDigit << 4) + LoDigit);
				i++; iDst++;
				}
			}
			return rc;
			}
		}
	}
