/*
 * Holds the result groups of a scan, one CFoundGroups per folder, both in insertion order and in a
 * dictionary keyed by CFoundGroups.Key. Add enforces a single layout: either exactly one
 * multi-folder group on its own or any number of single-folder groups, each key at most once. Find
 * maps a folder ID to its key and returns null when nothing is stored under it.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Redemption;

namespace DuplicateRemover
{
    class CFoundGroupsCollection
    {
        private const string MODULENAME = "CFound";

        private const string KEY_ALL_GROUPS = "";
        private List<CFoundGroups> m_lst;
        private Dictionary<string, CFoundGroups> m_map;

        public int Count { get { return m_lst.Count; } }
        public CFoundGroups this[int i] { get { return m_lst[i]; } }
        public CFoundGroups Last 
        {
            get 
            {
                return m_lst.Count == 0 ? null : m_lst[m_lst.Count-1]; 
            }
        }

        public CFoundGroupsCollection()
        { 
            m_lst = new List<CFoundGroups>(); 
            m_map = new Dictionary<string, CFoundGroups>(); 
        }

        public CFoundGroups Add(RDOFolder rdoFolder, bool bMultifolder)
        {
            var newGroups = new CFoundGroups(rdoFolder, bMultifolder);
            // The new CFoundGroups is built before these checks, so its Key is known; a rejected
            // one is never stored.
            if (m_map.ContainsKey(newGroups.Key))
            {
                throw new Exception("group with same key already added");
            }

            if (newGroups.IsMultiFolder)
            {
                if (this.Count != 0)
                {
                    throw new Exception("You cant add multi-folder group to non-empty list ");
                }
            }
            else
            {
                // Checking only Last suffices: a multi-folder group can only be added to an empty
                // list, so if one exists it is the sole element.
                if (this.Count != 0 && this.Last.IsMultiFolder)
                {
                    throw new Exception("You cant add one-folder group to list with multi-folder group");
                }
            }
            
            m_lst.Add(newGroups);
            m_map[newGroups.Key] = newGroups;
            return newGroups;
        }

        public CFoundGroups Find(ConstEntryStoreID folderID)
        {
            // A null ID is looked up under string.Empty instead of failing.
            return (folderID == null) ? Find(string.Empty) : Find(folderID.Key);
        }
        public CFoundGroups Find(EntryStoreID folderID)
        {
            return (folderID == null) ? Find(string.Empty) : Find(folderID.Key);
        }

        private CFoundGroups Find(string folderKey)
        {
            CFoundGroups folder;
            if (!m_map.TryGetValue(folderKey, out folder))
            {
                return null;
            }
            return folder;
        }
    }
}
