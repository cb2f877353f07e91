/*
 * Keeps an ordered list of folders alongside a dictionary keyed by each folder's Key, so Find is a
 * direct lookup while the list holds the order. Add and Insert reject empty IDs, duplicate keys
 * and folders from a session other than the one set by the first folder. AddSubfolders walks
 * Redemption folder collections and releases each COM object it obtains. RemoveAt updates both
 * containers, while Move and SortByPath reorder only the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Redemption;

namespace DuplicateRemover
{
    class CProfileFolders
    {
        public string SessionName { get; private set; }
        List<CProfileFolder> m_lst;
        Dictionary<string, CProfileFolder> m_map;

        public CProfileFolders()
        {
            m_lst = new List<CProfileFolder>();
            m_map = new Dictionary<string, CProfileFolder>();
        }

        public void CopyFrom(CProfileFolders other)
        {
            Clear();
            SessionName = other.SessionName;
            // Folders enter here without Insert's checks, so the source's order and session are
            // taken as they are.
            foreach (CProfileFolder fldr in other.m_lst)
            {
                CProfileFolder copy = new CProfileFolder(fldr);
                m_lst.Add(copy);
                m_map[copy.Key] = copy;
            }
        }

        public void Clear()
        {
            // Resetting SessionName lets the next insert into the empty list adopt that folder's
            // session.
            SessionName = null;
            m_lst.Clear();
            m_map.Clear();
        }

        public int Count { get { return m_lst.Count; } }

        public CProfileFolder First 
        { 
            get  
            { 
                return m_lst.Count == 0 ? null : m_lst[0]; 
            } 
        }
        
        public CProfileFolder this[int index]
        {
            get { return m_lst[index]; }
        }
        
        public CProfileFolder Find(string entryID, string storeID)
        {
            CProfileFolder ret = null;
            string key = EntryStoreID.GetKey(entryID, storeID);
            if (!m_map.TryGetValue(key, out ret))
                return null;
            return ret;
        }
        
        public void RemoveAt(int index)
        {
            // The key is read before the removal, and an out-of-range index throws before the map
            // changes.
            string key = m_lst[index].Key;
            m_lst.RemoveAt(index);
            m_map.Remove(key);
        }
        
        public bool Move(int indexFrom, int indexTo)
        {
            if (indexFrom < 0 || indexFrom >= m_lst.Count ||
                indexTo < 0 || indexTo >= m_lst.Count)
                return false;

            if (indexFrom == indexTo)
                return true;

            // Removing and then inserting puts the folder at indexTo: moving index 0 to 2 in
            // [A,B,C] gives [B,C,A]. The map is untouched because no key changes.
            CProfileFolder fldr = m_lst[indexFrom];
            m_lst.RemoveAt(indexFrom);
            m_lst.Insert(indexTo, fldr);

            return true;
        }
        
        public bool Add(CProfileFolder folder)
        {
            return Insert(m_lst.Count, folder);
        }
        
        public bool Add(RDOFolder rdoFolder)
        {
            return Insert(m_lst.Count, new CProfileFolder(rdoFolder));
        }
        
        public bool Insert(int index, CProfileFolder folder)
        {
            if (folder.IsEmptyID)
                return false;
            if (m_map.ContainsKey(folder.Key))
                return false; // already exists
            // Sessions compare case-insensitively, and an empty list accepts any session.
            if (m_lst.Count > 0 &&
                String.Compare(SessionName, folder.SessionName, StringComparison.OrdinalIgnoreCase) != 0)
                return false;

            if(m_lst.Count == 0)
                SessionName = folder.SessionName;

            m_lst.Insert(index, folder);
            m_map[folder.Key] = folder;
            return true;
        }

        public int AddSubfolders(RDOFolder rdoFolder, rdoItemType itemType, bool bRecursive)
        {
            int nCount = 0;
            RDOFolders lstFolders = null;
            try
            {
                lstFolders = rdoFolder.Folders;
                for (int i = 1; i <= lstFolders.Count; i++)
                {
                    RDOFolder subFolder = null;
                    try
                    {
                        subFolder = lstFolders[i];

                        object objFlag = subFolder.Fields[MAPITags.PR_ATTR_HIDDEN];
                        // A hidden folder is skipped together with all its subfolders, because
                        // continue also bypasses the recursive call below.
                        if (objFlag != null && (bool)objFlag)
                            continue;

                        if (Globals.GetDefaultItemType(subFolder) == itemType)
                            nCount += Add(subFolder) ? 1 : 0;

                        if (bRecursive)
                            nCount += AddSubfolders(subFolder, itemType, bRecursive);
                    }
                    catch (Exception ex)
                    {
                        // An error on one subfolder is logged and the loop goes on, and finally
                        // still releases that subfolder.
                        Globals.Log.Error("CProfileFolders.AddSubfolders", ex, "subFolder");
                    }
                    finally
                    {
                        Globals.ReleaseCOM(ref subFolder);
                    }
                }

                return nCount;
            }
            catch (Exception ex)
            {
                Globals.Log.Error("CProfileFolders.AddSubfolders", ex);
                return nCount;
            }
            finally
            {
                Globals.ReleaseCOM(ref lstFolders);
            }
        }

        public void SortByPath()
        {
            if (m_lst.Count < 2)
                return;

            m_lst.Sort(SortByPathCmp);
        }

        private int SortByPathCmp(CProfileFolder x, CProfileFolder y)
        {
            // A null Path compares as empty, so folders without a path sort first,
            // case-insensitively.
            return String.Compare(x.Path ?? "", y.Path ?? "", true);
        }
    }
}
