/*
 * Holds one distribution list found during a scan: its entry, store and folder IDs, the
 * last-modification time and member count seen at that moment, and the positions of its duplicate
 * members. IsOutdated compares a fresh time and count with the stored ones, CopyFrom clones the
 * record including a new member-duplicate list, and CFoundDLs keeps the records in a zero-based
 * list and counts those not yet processed.
 */
using System;
using System.Collections.Generic;

namespace DuplicateRemover
{
    class CFoundDL
    {
        public string EntryID { get; private set; }
        public string StoreID { get; private set; }
        public string FolderEntryID { get; private set; }
        /// <summary>
        /// Computed on every read from the folder entry ID and store ID, so it follows any change
        /// made through Init_.
        /// </summary>
        public string FolderKey { get { return EntryStoreID.GetKey(FolderEntryID, StoreID); } }
        public DateTime LMT { get; private set; }
        public int MembersCount { get; private set; }
        public bool Processed { get; set; }
        public CMemberDups MemberDups { get; private set; }

        public class CMemberDup
        {
            public int Index { get; private set; }
            public CMemberDup(int Index) 
            { 
                this.Index = Index; 
            }
        }

        public class CMemberDups
        {
            private List<CMemberDup> m_lst = new List<CMemberDup>();
            public int Count { get { return m_lst.Count; } }
            public CMemberDup Item(int index)  { return m_lst[index]; }

            /// <summary>
            /// A null list gives an empty set, never null; each index is wrapped in its own
            /// CMemberDup.
            /// </summary>
            public static CMemberDups Create(List<int> lstIndexes)
            {
                CMemberDups res = new CMemberDups();
                int n = (lstIndexes == null ? 0 : lstIndexes.Count);
                for (int i = 0; i < n; ++i)
                {
                    res.m_lst.Add(new CMemberDup(lstIndexes[i]));
                }
                return res;
            }
            public static CMemberDups CreateCopy(CMemberDups oOther)
            {
                CMemberDups res = new CMemberDups();
                int n = oOther.Count;
                for (int i = 0; i < n; ++i)
                {
                    var item = oOther.Item(i);
                    res.m_lst.Add(new CMemberDup(item.Index));
                }
                return res;
            }
        }
        /// <summary>
        /// This constructor leaves MemberDups null, while the other one always assigns a set,
        /// possibly empty.
        /// </summary>
        public CFoundDL() { Init_(null, null, null, DateTime.MinValue, 0); }
        public CFoundDL(string EntryID, string StoreID, string FolderEntryID, DateTime LMT, int MembersCount, List<int> MemberDupsIndexes) 
        {
            Init_(EntryID, StoreID, FolderEntryID, LMT, MembersCount);
            this.MemberDups = CMemberDups.Create(MemberDupsIndexes);
        }

        private void Init_(string EntryID, string StoreID, string FolderEntryID, DateTime LMT, int MembersCount) 
        {
            this.EntryID = EntryID;
            this.StoreID = StoreID;
            this.FolderEntryID = FolderEntryID;
            this.LMT = LMT;
            this.MembersCount = MembersCount;
			// Cleared here, so each caller must set MemberDups itself after Init_.
			this.MemberDups = null;
            this.Processed = false;
        }

        public void CopyFrom(CFoundDL other)
        {
            Init_(other.EntryID, other.StoreID, other.FolderEntryID, other.LMT, other.MembersCount);
            // New CMemberDup objects are built so the copy shares no list with other; Processed is
            // copied last because Init_ resets it to false.
            this.MemberDups = CMemberDups.CreateCopy(other.MemberDups);
            this.Processed = other.Processed;
        }

        public void ResetDups()
        {
            MemberDups = CMemberDups.Create(null);
        }

        /// <summary>
        /// True when either value differs, e.g. the same time but 12 members instead of 11 marks
        /// the record as outdated.
        /// </summary>
        public bool IsOutdated(DateTime LMT, int MembersCount) {
            return (this.LMT != LMT || this.MembersCount != MembersCount);
        }
    }
    class CFoundDLs
    {
        private List<CFoundDL> m_lstItems = new List<CFoundDL>();
        public int Count { get { return m_lstItems.Count; } }
        public CFoundDL this[int index] { get { return m_lstItems[index]; } }
        public void Add(CFoundDL item) { m_lstItems.Add(item); }
        public void Remove(int index) { m_lstItems.RemoveAt(index); }
        public int UnProcessedCount
        {
            get
            {
                int iUnProcessed = 0;
                foreach (CFoundDL dl in m_lstItems)
                {
                    // Adds 1 for every record whose Processed flag is false.
                    iUnProcessed += (dl.Processed ? 0 : 1);
                }
                return iUnProcessed;
            }
        }
    }
}
