using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using Redemption;

namespace DuplicateRemover
{
    /// <summary>
    /// The duplicate groups found in one folder, or in several folders searched together
    /// (IsMultiFolder), with the distribution lists that hold repeated members. The groups are
    /// loaded from the CompareLib search (Reload), kept up to date from its build changes while it
    /// runs (Update), or added one by one by the similar-contacts search (AddGroupSC).
    /// </summary>
    class CFoundGroups
    {
        private const string dbgMODULENAME = "CFoundGroups";

        #region Item2Folder
        /// <summary>
        /// The folder of each item of a search: the one folder given at construction, or, when
        /// several folders are searched together (null folder), the folder Set for the item.
        /// </summary>
        public class Item2Folder
        {
            private string m_sFolderEntryID;
            private Dictionary<string, string> m_mapItem2Folder;

            public Item2Folder(string sFolderEntryID)
            {
                m_sFolderEntryID = sFolderEntryID;
                m_mapItem2Folder = new Dictionary<string, string>();
            }

            public void Set(string sItemEntryID, string sItemStoreID, string sFolderEntryID)
            {
                m_mapItem2Folder[EntryStoreID.GetKey(sItemEntryID, sItemStoreID)] = sFolderEntryID;
            }

            public string Get(string sItemEntryID, string sItemStoreID)
            {
                string sFolderEntryID;
                if (m_mapItem2Folder.TryGetValue(EntryStoreID.GetKey(sItemEntryID, sItemStoreID), out sFolderEntryID))
                    return sFolderEntryID;
                return m_sFolderEntryID;
            }
        }
        #endregion Item2Folder

        private List<CFoundGroup> m_lstGroups;
        private Dictionary<string, CFoundGroup> m_mapGroups;
        private List<CFoundFolder> m_lstFolders;
        private Dictionary<string, CFoundFolder> m_mapFolders;
        /// <summary>
        /// Sorted item lists of the similar-contacts groups, to find a group found again.
        /// </summary>
        private HashSet<string> m_setGroupsSC;

        public string Key { get; private set; }
        public bool IsMultiFolder { get; private set; }
        public CFoundDLs DLs { get; private set; }

        /// <summary>
        /// The groups of rdoFolder, or, with bMultiFolder, of rdoFolder and the folders added later;
        /// the key is the folder's key, or the empty key for several folders.
        /// </summary>
        public CFoundGroups(RDOFolder rdoFolder, bool bMultiFolder)
        {
            Init();
            IsMultiFolder = bMultiFolder;
            AddFolder(rdoFolder);
            Key = bMultiFolder ? string.Empty : EntryStoreID.GetKey(rdoFolder.EntryID, rdoFolder.StoreID);
        }

        private CFoundGroups()
        {
            Init();
            IsMultiFolder = false;
            Key = string.Empty;
        }

        private void Init()
        {
            m_lstGroups = new List<CFoundGroup>();
            m_mapGroups = new Dictionary<string, CFoundGroup>();
            m_lstFolders = new List<CFoundFolder>();
            m_mapFolders = new Dictionary<string, CFoundFolder>();
            m_setGroupsSC = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            DLs = new CFoundDLs();
        }

        /// <summary>
        /// Groups with no folder, used until the first folder's groups are added (and by the
        /// similar-contacts search).
        /// </summary>
        public static CFoundGroups CreateTmpObject()
        {
            return new CFoundGroups();
        }

        #region Folders
        public void AddFolder(RDOFolder rdoFolder)
        {
            CFoundFolder folder = new CFoundFolder(rdoFolder);
            if (m_mapFolders.ContainsKey(folder.Key))
                return;
            m_lstFolders.Add(folder);
            m_mapFolders[folder.Key] = folder;
        }

        public int FolderCount { get { return m_lstFolders.Count; } }

        public CFoundFolder Folder(int i)
        {
            return m_lstFolders[i];
        }

        public CFoundFolder LastFolder
        {
            get { return m_lstFolders.Count == 0 ? null : m_lstFolders[m_lstFolders.Count - 1]; }
        }

        public CFoundFolder FindFolder(EntryStoreID id)
        {
            CFoundFolder folder;
            if (id == null || !m_mapFolders.TryGetValue(id.Key, out folder))
                return null;
            return folder;
        }
        #endregion Folders

        #region Groups
        public int Count { get { return m_lstGroups.Count; } }

        public CFoundGroup this[int i] { get { return m_lstGroups[i]; } }

        public CFoundGroup GetGroup(string sKey)
        {
            CFoundGroup group;
            if (sKey == null || !m_mapGroups.TryGetValue(sKey, out group))
                return null;
            return group;
        }

        /// <summary>
        /// The index of the group, -1 if there is none.
        /// </summary>
        public int GetGroupIndex(string sKey)
        {
            CFoundGroup group = GetGroup(sKey);
            return group == null ? -1 : m_lstGroups.IndexOf(group);
        }

        public bool IsGroupExists(string sKey)
        {
            return sKey != null && m_mapGroups.ContainsKey(sKey);
        }

        /// <summary>
        /// The number of duplicates of all groups.
        /// </summary>
        public int DuplicateCount
        {
            get
            {
                int c = 0;
                foreach (CFoundGroup group in m_lstGroups)
                    c += group.Duplicates.Count;
                return c;
            }
        }

        /// <summary>
        /// The number of duplicates left in conflict with their original.
        /// </summary>
        public int ConflictsCount()
        {
            int c = 0;
            foreach (CFoundGroup group in m_lstGroups)
                c += group.Duplicates.ConflictsCount();
            return c;
        }

        /// <summary>
        /// Selects (or clears) every item of every group.
        /// </summary>
        public void SelectAll(bool bSelect)
        {
            foreach (CFoundGroup group in m_lstGroups)
            {
                group.Original.Selected = bSelect;
                for (int i = 0; i < group.Duplicates.Count; i++)
                    group.Duplicates[i].Selected = bSelect;
            }
        }

        /// <summary>
        /// The items of all groups that can still be processed, as CFoundGroup counts them.
        /// </summary>
        public int Selectable4ProcessingCount(bool bCountOriginal)
        {
            int c = 0;
            foreach (CFoundGroup group in m_lstGroups)
                c += group.Selectable4ProcessingCount(bCountOriginal);
            return c;
        }

        /// <summary>
        /// Marks the groups the user dismissed before (and left unchanged since) as dismissed.
        /// Reports how many originals and duplicates that were.
        /// </summary>
        public void RegLoadDismissedState(out int cOriginalsDismissed, out int cDuplicatesDismissed)
        {
            cOriginalsDismissed = 0;
            cDuplicatesDismissed = 0;
            HashAlgorithm hashAlgorithm = null;
            try
            {
                hashAlgorithm = new MD5CryptoServiceProvider();
                foreach (CFoundGroup group in m_lstGroups)
                {
                    int cDismissed;
                    group.RegLoadDismissedState(hashAlgorithm, out cDismissed);
                    if (cDismissed > 0)
                    {
                        cOriginalsDismissed++;
                        cDuplicatesDismissed += cDismissed;
                    }
                }
            }
            catch (Exception ex)
            {
                Globals.Log.Error(dbgMODULENAME + ".RegLoadDismissedState", ex);
            }
            finally
            {
                if (hashAlgorithm != null)
                    hashAlgorithm.Dispose();
            }
        }

        private void AddGroup(CFoundGroup group)
        {
            m_lstGroups.Add(group);
            m_mapGroups[group.Key] = group;
        }

        private void RemoveGroup(CFoundGroup group)
        {
            m_lstGroups.Remove(group);
            m_mapGroups.Remove(group.Key);
        }

        private void ClearGroups()
        {
            m_lstGroups.Clear();
            m_mapGroups.Clear();
            m_setGroupsSC.Clear();
        }
        #endregion Groups

        #region Load from CompareLib
        /// <summary>
        /// Makes a found item; with bLoadProps its properties are read (as peItemType, or as its
        /// message class says), or taken over from mapOldProps when the item was loaded before.
        /// </summary>
        private static CFoundItem NewItem(string sEntryID, string sStoreID, int? nDuplicateIndex, bool bLoadProps, rdoItemType? peItemType,
            Item2Folder i2f, Dictionary<string, CFoundItemProps> mapOldProps)
        {
            CFoundItem item = new CFoundItem(sEntryID, sStoreID, i2f == null ? null : i2f.Get(sEntryID, sStoreID), nDuplicateIndex);
            if (bLoadProps)
                LoadProps(item, peItemType, mapOldProps);
            return item;
        }

        private CFoundGroup NewGroup(string sEntryID, string sStoreID, bool bLoadProps, rdoItemType? peItemType,
            Item2Folder i2f, Dictionary<string, CFoundItemProps> mapOldProps)
        {
            CFoundGroup group = new CFoundGroup(sEntryID, sStoreID, i2f == null ? null : i2f.Get(sEntryID, sStoreID));
            if (bLoadProps)
                LoadProps(group.Original, peItemType, mapOldProps);
            return group;
        }

        private static void LoadProps(CFoundItem item, rdoItemType? peItemType, Dictionary<string, CFoundItemProps> mapOldProps)
        {
            CFoundItemProps props = null;
            if (mapOldProps == null || !mapOldProps.TryGetValue(item.Key, out props))
                props = CFoundItemProps.CreateAndLoad(item.EntryID, item.StoreID, peItemType);
            item.CachedProps = props;
        }

        /// <summary>
        /// The loaded properties of the current items by item key, to reuse on a reload.
        /// </summary>
        private Dictionary<string, CFoundItemProps> GetLoadedProps()
        {
            Dictionary<string, CFoundItemProps> map = new Dictionary<string, CFoundItemProps>();
            foreach (CFoundGroup group in m_lstGroups)
            {
                foreach (CFoundItem item in group.GetAllItems(false))
                {
                    if (item.CachedProps != null)
                        map[item.Key] = item.CachedProps;
                }
            }
            return map;
        }

        /// <summary>
        /// Reads the groups of the current CompareLib search: each original with its duplicates.
        /// </summary>
        private List<CFoundGroup> LoadGroups(CCompareLib lib, bool bLoadProps, rdoItemType? peItemType, Item2Folder i2f,
            Dictionary<string, CFoundItemProps> mapOldProps)
        {
            List<CFoundGroup> lstGroups = new List<CFoundGroup>();
            int cOriginals = lib.OriginalCount();
            for (int iOriginal = 0; iOriginal < cOriginals; iOriginal++)
            {
                string sEntryID, sStoreID;
                if (!lib.GetOriginal(iOriginal, out sEntryID, out sStoreID))
                    throw new Exception("GetOriginal(" + iOriginal + ") failed");
                CFoundGroup group = NewGroup(sEntryID, sStoreID, bLoadProps, peItemType, i2f, mapOldProps);

                int cDuplicates = lib.DuplicateCount(iOriginal);
                for (int iDuplicate = 0; iDuplicate < cDuplicates; iDuplicate++)
                {
                    if (!lib.GetDuplicate(iOriginal, iDuplicate, out sEntryID, out sStoreID))
                        throw new Exception("GetDuplicate(" + iOriginal + ", " + iDuplicate + ") failed");
                    group.Duplicates.Add(NewItem(sEntryID, sStoreID, iDuplicate, bLoadProps, peItemType, i2f, mapOldProps));
                }
                lstGroups.Add(group);
            }
            return lstGroups;
        }

        /// <summary>
        /// Replaces the groups by those of the current CompareLib search. The distribution lists
        /// and folders stay.
        /// </summary>
        public void Reload(CCompareLib lib, bool bLoadProps, rdoItemType? peItemType, Item2Folder i2f)
        {
            try
            {
                Dictionary<string, CFoundItemProps> mapOldProps = bLoadProps ? GetLoadedProps() : null;
                List<CFoundGroup> lstGroups = LoadGroups(lib, bLoadProps, peItemType, i2f, mapOldProps);
                ClearGroups();
                foreach (CFoundGroup group in lstGroups)
                    AddGroup(group);
            }
            catch (Exception ex)
            {
                Globals.Log.Error(dbgMODULENAME + ".Reload", ex);
            }
        }

        /// <summary>
        /// Checks the groups kept up to date by Update against the finished CompareLib search.
        /// When they differ, they are replaced (bLoopRequired: the lists showing them must be
        /// rebuilt); when they match, they and their items' state are kept.
        /// </summary>
        public void ReloadAndVerify(CCompareLib lib, bool bLoadProps, rdoItemType eItemType, Item2Folder i2f, out bool bLoopRequired)
        {
            bLoopRequired = false;
            try
            {
                Dictionary<string, CFoundItemProps> mapOldProps = bLoadProps ? GetLoadedProps() : null;
                List<CFoundGroup> lstGroups = LoadGroups(lib, bLoadProps, eItemType, i2f, mapOldProps);
                if (IsSame(lstGroups))
                    return;

                Globals.Log.Warning(dbgMODULENAME + ".ReloadAndVerify", "Updated groups differ from the search, reloaded");
                ClearGroups();
                foreach (CFoundGroup group in lstGroups)
                    AddGroup(group);
                bLoopRequired = true;
            }
            catch (Exception ex)
            {
                Globals.Log.Error(dbgMODULENAME + ".ReloadAndVerify", ex);
            }
        }

        /// <summary>
        /// True if lstGroups hold the same groups as this, each with the same duplicates in the
        /// same order (the order of the groups does not matter).
        /// </summary>
        private bool IsSame(List<CFoundGroup> lstGroups)
        {
            if (lstGroups.Count != m_lstGroups.Count)
                return false;
            foreach (CFoundGroup other in lstGroups)
            {
                CFoundGroup group = GetGroup(other.Key);
                if (group == null || group.Duplicates.Count != other.Duplicates.Count)
                    return false;
                for (int i = 0; i < other.Duplicates.Count; i++)
                {
                    if (group.Duplicates[i].Key != other.Duplicates[i].Key)
                        return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Applies the build changes of the running CompareLib search, in their order. Returns false
        /// when a change does not fit the groups (the caller then reloads them).
        /// </summary>
        public bool Update(List<TSearchBuildChange> lstChanges, bool bLoadProps, rdoItemType eItemType, Item2Folder i2f)
        {
            try
            {
                if (lstChanges == null)
                    return false;
                foreach (TSearchBuildChange change in lstChanges)
                {
                    string sOriginalKey = EntryStoreID.GetKey(change.sOriginalEntryID, change.sOriginalStoreID);
                    CFoundGroup group = GetGroup(sOriginalKey);
                    switch (change.eChangeType)
                    {
                        case ESearchBuildChange.OriginalAdd:
                            if (group != null)
                                return false;
                            AddGroup(NewGroup(change.sOriginalEntryID, change.sOriginalStoreID, bLoadProps, eItemType, i2f, null));
                            break;

                        case ESearchBuildChange.OriginalRemove:
                            if (group == null)
                                return false;
                            RemoveGroup(group);
                            break;

                        case ESearchBuildChange.DuplicateAdd:
                            {
                                if (group == null || group.Duplicates.FindItem(change.sDuplicateEntryID, change.sDuplicateStoreID) != null)
                                    return false;
                                CFoundItem item = NewItem(change.sDuplicateEntryID, change.sDuplicateStoreID, change.nDuplicateIndex, bLoadProps, eItemType, i2f, null);
                                int index = change.nDuplicateIndex;
                                if (index < 0 || index > group.Duplicates.Count)
                                    index = group.Duplicates.Count;
                                group.Duplicates.Insert(item, index);
                            }
                            break;

                        case ESearchBuildChange.DuplicateRemove:
                            {
                                if (group == null)
                                    return false;
                                int index = group.Duplicates.FindItemIndex(change.sDuplicateEntryID, change.sDuplicateStoreID);
                                if (index < 0)
                                    return false;
                                group.Duplicates.Remove(index);
                            }
                            break;

                        default:
                            Globals.Log.Error(dbgMODULENAME + ".Update", 0, "Unknown change type " + change.eChangeType.ToString());
                            return false;
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                Globals.Log.Error(dbgMODULENAME + ".Update", ex);
                return false;
            }
        }
        #endregion Load from CompareLib

        #region Similar contacts
        /// <summary>
        /// The set of entries as one text, the same for any order.
        /// </summary>
        private static string GetEntriesKeySC(string[] arEntries)
        {
            List<string> lst = new List<string>();
            foreach (string s in arEntries)
            {
                if (!String.IsNullOrEmpty(s))
                    lst.Add(s.ToUpperInvariant());
            }
            lst.Sort(StringComparer.Ordinal);
            return String.Join("|", lst.ToArray());
        }

        /// <summary>
        /// True if a similar-contacts group of exactly these entries (in any order) was added.
        /// sKey is not used.
        /// </summary>
        public bool GroupExistsSC(string[] arEntries, string sKey)
        {
            if (arEntries == null || arEntries.Length == 0)
                return false;
            return m_setGroupsSC.Contains(GetEntriesKeySC(arEntries));
        }

        /// <summary>
        /// Adds a similar-contacts group: the first entry is the original, the others its
        /// duplicates, all in the wizard's folder. sKey is not used.
        /// </summary>
        public void AddGroupSC(string[] arEntries, string sKey)
        {
            try
            {
                if (arEntries == null || arEntries.Length == 0)
                    return;
                string sStoreID = null;
                string sFolderEntryID = null;
                if (Wizard.fp.oFolder != null)
                {
                    sStoreID = Wizard.fp.oFolder.StoreID;
                    sFolderEntryID = Wizard.fp.oFolder.EntryID;
                }

                CFoundGroup group = new CFoundGroup(arEntries[0], sStoreID, sFolderEntryID);
                for (int i = 1; i < arEntries.Length; i++)
                    group.Duplicates.Add(new CFoundItem(arEntries[i], sStoreID, sFolderEntryID, i - 1));
                if (IsGroupExists(group.Key))
                    RemoveGroup(GetGroup(group.Key));
                AddGroup(group);
                m_setGroupsSC.Add(GetEntriesKeySC(arEntries));
            }
            catch (Exception ex)
            {
                Globals.Log.Error(dbgMODULENAME + ".AddGroupSC", ex);
            }
        }
        #endregion Similar contacts
    }
}
