/*
 * Stores an item's identity as an entry ID paired with a store ID, in a mutable class and a
 * read-only snapshot class, and converts the pair to and from a compact string key. The key
 * replaces the store ID with a small integer index. That index comes from a process-wide static
 * table the first time a store ID is seen, so FromKey can only rebuild IDs whose keys were
 * produced earlier in the same process. ConstEntryStoreID computes its key once, while
 * EntryStoreID recomputes it on every read.
 */
using System;
using System.Collections.Generic;

namespace DuplicateRemover
{
    class ConstEntryStoreID
    {
        public string EntryID { get; private set; }
        public string StoreID { get; private set; }
        public string Key { get; private set; }
        
        /// <summary>
        /// Copies the already computed key, so later edits to the source EntryStoreID do not change
        /// this snapshot's Key.
        /// </summary>
        public ConstEntryStoreID(EntryStoreID id)
        {
            EntryID = id.EntryID;
            StoreID = id.StoreID;
            Key = id.Key;

        }
        public ConstEntryStoreID(ConstEntryStoreID id)
        {
            EntryID = id.EntryID;
            StoreID = id.StoreID;
            Key = id.Key;
        }
        /// <summary>
        /// Unlike Set, this keeps null arguments as they are; GetKey treats null and empty the
        /// same, so the key is unaffected.
        /// </summary>
        public ConstEntryStoreID(string entryID, string storeID)
        {
            EntryID = entryID;
            StoreID = storeID;
            Key = EntryStoreID.GetKey(EntryID,StoreID);
        }
        public EntryStoreID ToNonConst() { return new EntryStoreID(this);}
    }
    class EntryStoreID
    {
        public string EntryID;
        public string StoreID;
        /// <summary>
        /// Recomputed on every read, so it follows changes made through Set, Clear or the public
        /// fields. A read may also register a new store ID in the static table.
        /// </summary>
        public string Key { get { return GetKey(EntryID, StoreID); } }

        /// <summary>
        /// Index-to-store-ID list and its reverse map; together they give each distinct store ID
        /// one stable index for the life of the process.
        /// </summary>
        static List<string> m_lstStoreID = new List<string>();
        static Dictionary<string, int> m_mapStoreID2Index = new Dictionary<string, int>();
        /// <summary>
        /// Returns the known index, or appends the store ID and returns its new position. For
        /// example, the first store seen gets 0, a second distinct one gets 1, and a repeat of the
        /// first gets 0 again.
        /// </summary>
        static int GetStoreIndex(string StoreID)
        {
            int nIndex = -1;
            if (!m_mapStoreID2Index.TryGetValue(StoreID, out nIndex))
            {
                m_lstStoreID.Add(StoreID);
                nIndex = m_lstStoreID.Count - 1;
                m_mapStoreID2Index[StoreID] = nIndex;
            }
            return nIndex;
        }

        public EntryStoreID(string EntryID = null, string StoreID = null)
        {
            Set(EntryID, StoreID);
        }

        public EntryStoreID(ConstEntryStoreID id)
        {
            Set(id.EntryID, id.StoreID);

        }
        public ConstEntryStoreID ToConst() { return new ConstEntryStoreID(this); }

        public bool IsEmpty { get { return string.IsNullOrEmpty(EntryID); } }
        public void Set(string EntryID, string StoreID)
        {
            // Null arguments become empty strings, so the fields are never null after Set or
            // Clear.
            this.EntryID = EntryID ?? string.Empty;
            this.StoreID = StoreID ?? string.Empty;
        }
        public void Clear()
        {
            this.EntryID = string.Empty;
            this.StoreID = string.Empty;
        }

        public static string GetKey(string EntryID, string StoreID)
        {
            bool bHasEntryID = !string.IsNullOrEmpty(EntryID);
            bool bHasStoreID = !string.IsNullOrEmpty(StoreID);
            // Both parts empty gives an empty key. If only one part is present, its side of the
            // dot is left blank, e.g. ("AB", "") gives "AB.".
            if (!bHasEntryID && !bHasStoreID) return string.Empty;
            // Example: entry "AB" with a store already registered at index 2 gives "AB.2".
            return string.Format("{0}.{1}"
                , !bHasEntryID ? string.Empty : EntryID
                , !bHasStoreID ? string.Empty : GetStoreIndex(StoreID).ToString()
                );
        }

        public static EntryStoreID FromKey(string Key)
        {
            // Splits at the last dot, so an entry ID containing dots keeps them. The text after
            // the dot must parse as an integer, and an index not present in the static list makes
            // the list lookup throw.
            int nIndexOfSeparator = Key.LastIndexOf('.');
            int nIndex = -1;
            if (nIndexOfSeparator < 0 || !int.TryParse(Key.Substring(nIndexOfSeparator + 1), out nIndex)) throw new Exception("Invalid Key - " + Key);

            return new EntryStoreID(Key.Substring(0, nIndexOfSeparator), m_lstStoreID[nIndex]);
        }
    }
}
