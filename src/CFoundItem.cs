/*
 * Represents one found item, located by an entry ID and a store ID plus its folder, together with
 * its selection flag, its processing result and the property keys on which it conflicts with an
 * original item. The nested conflict class is loaded through Init with a semicolon-separated key
 * string, which it sorts into a fixed contact display order. From those keys it lazily builds two
 * grouped views: a full one that merges name parts and multi-value overflow keys, and a capped one
 * of at most three groups. Names and descriptions come from Globals.Lang resources and from the
 * cached props of this item and of the original. The text builders return null unless the parent's
 * Result is Conflict.
 */
using System;
namespace DuplicateRemover
{
    class CFoundItem
    {
        private const string MODULENAME = "CFoundItem";

        public string EntryID { get; private set; }
        public string StoreID { get; private set; }
        /// <summary>
        /// A new EntryStoreID is created on every read, so two reads of ID are separate objects;
        /// Key is built by GetKey from the same two strings.
        /// </summary>
        public EntryStoreID ID { get { return new EntryStoreID(EntryID, StoreID); } }
        public string Key { get { return EntryStoreID.GetKey(EntryID, StoreID); } }

        public string FolderEntryID { get; private set; }
        /// <summary>
        /// The folder ID pairs FolderEntryID with this item's own StoreID, so the folder is
        /// addressed in the same store as the item.
        /// </summary>
        public EntryStoreID FolderID { get { return new EntryStoreID(FolderEntryID, StoreID); } }
        public string FolderKey { get { return EntryStoreID.GetKey(FolderEntryID, StoreID); } }

        public string MovedEntryID { get; set; }
        public string MovedStoreID { get; set; }
        public string MovedFolderEntryID { get; set; }
        /// <summary>
        /// MovedID is null unless both MovedEntryID and MovedStoreID are non-empty;
        /// MovedFolderEntryID plays no part in it.
        /// </summary>
        public EntryStoreID MovedID { get { return string.IsNullOrEmpty(MovedEntryID) || string.IsNullOrEmpty(MovedStoreID) ? null : new EntryStoreID(MovedEntryID, MovedStoreID); } }

        public int? DuplicateIndex { get; private set; }
        /// <summary>
        /// A missing index reads as -1, so an item built without a DuplicateIndex gives
        /// DuplicateIndexValue -1.
        /// </summary>
        public int DuplicateIndexValue { get { return DuplicateIndex.HasValue ? DuplicateIndex.Value : -1; } }

        public CFoundItemProps CachedProps { get; set; }

        /// <summary>
        /// Items start out selected, so a new item counts as chosen until something clears it.
        /// </summary>
        private bool m_bSelected = true;
        public bool Selected { get { return m_bSelected; } set { this.SetSelected(value); } }
        /// <summary>
        /// Needs both the user's choice and a selectable result; for example, a selected item whose
        /// Result is Skipped gives false.
        /// </summary>
        public bool IsSelected4Processing { get { return Selected && IsSelectable4Processing; } }
        /// <summary>
        /// Processed, ProcessedAsOriginal, Skipped, ErrorFatal and Dismissed make an item
        /// unselectable; any other result, Conflict included, leaves it selectable.
        /// </summary>
        public bool IsSelectable4Processing { get { return !IsProcessed && !IsProcessedAsOriginal && !IsSkipped && !IsFatalError && !IsDismissed; } }

        private EFoundItemResult m_eResult;
        public EFoundItemResult Result { get { return m_eResult; } set { m_eResult = value; } }
        public bool IsProcessed { get { return m_eResult == EFoundItemResult.Processed; } }
        public bool IsProcessedAsOriginal { get { return m_eResult == EFoundItemResult.ProcessedAsOriginal; } }
        public bool IsSkipped { get { return m_eResult == EFoundItemResult.Skipped; } }
        /// <summary>
        /// Treats any enum member with a negative underlying value as an error, so this depends on
        /// how EFoundItemResult numbers its members.
        /// </summary>
        public bool IsError { get { return m_eResult < 0; } }
        public bool IsFatalError { get { return m_eResult == EFoundItemResult.ErrorFatal; } }
        public bool IsDismissed { get { return m_eResult == EFoundItemResult.Dismissed; } }

        public CConflicts Conflicts { get; private set; }

        public int ModifyCount { get; set; }

        /// <summary>
        /// DuplicateIndex is optional and stays null when omitted. CachedProps starts null and must
        /// be assigned before any conflict description that reads display values is requested.
        /// </summary>
        public CFoundItem(string EntryID, string StoreID, string FolderEntryID, int? DuplicateIndex = null)
        {
            this.EntryID = EntryID;
            this.StoreID = StoreID;
            this.FolderEntryID = FolderEntryID;
            this.DuplicateIndex = DuplicateIndex;

            CachedProps = null;

            // The conflicts object keeps this item as its parent so it can read Result and
            // CachedProps when building text.
            Conflicts = new CConflicts(this);

            ModifyCount = 0;
        }

        /// <summary>
        /// The Selected setter routes through here; at present it only stores the flag.
        /// </summary>
        private void SetSelected(bool bSelected)
        {
            m_bSelected = bSelected;
        }

        /// <summary>
        /// Keeps the conflicting property keys of the parent item in display order and turns them,
        /// one by one or in groups, into localized names and descriptions.
        /// </summary>
        public class CConflicts
        {
            private const string MODULENAME = "CFoundItem.CConflicts";

            /// <summary>
            /// Used for the Conflict gate on every text builder and as the source of this item's
            /// display values.
            /// </summary>
            private CFoundItem m_parent;

            /// <summary>
            /// Null when Init received no keys; Count then reads 0 and every index accessor returns
            /// null.
            /// </summary>
            private string[] m_arPropKeys;

            public int Count { get { return m_arPropKeys == null ? 0 : m_arPropKeys.Length; } }

            /// <summary>
            /// An index out of range returns null rather than throwing; indexes refer to the sorted
            /// key order.
            /// </summary>
            public string PropKey(int i)
            {
                return i < 0 || i >= Count ? null : m_arPropKeys[i];
            }

            public string PropName(int i)
            {
                return i < 0 || i >= Count ? null : GetPropName(i);
            }

            public string Desc(int i)
            {
                return i < 0 || i >= Count ? null : GetDesc(i);
            }

            /// <summary>
            /// oOriginal is the item this one is compared with; its cached props supply the second
            /// value in the full text.
            /// </summary>
            public string DescFull(CFoundItem oOriginal, int i)
            {
                return i < 0 || i >= Count ? null : GetDescFull(oOriginal, i);
            }

            /// <summary>
            /// Reading this builds the grouped list on first use.
            /// </summary>
            public int GrouppedCount { get { return m_lstGrouppedProps.Count; } }
            /// <summary>
            /// Unlike the per-key accessors, this indexes the list directly, so an out-of-range
            /// index throws ArgumentOutOfRangeException.
            /// </summary>
            public EGroup GrouppedType(int i) { return m_lstGrouppedProps[i].GroupType; }
            public string GrouppedPropNames(int i)
            {
                return GetGrouppedPropNames(i);
            }
            public string GrouppedDesc(int i)
            {
                return GetGrouppedDesc(i);
            }
            public string GrouppedDescFull(CFoundItem oOriginal, int i)
            {
                return GetGrouppedDescFull(oOriginal, i);
            }
            public string GrouppedDescFull4All(CFoundItem oOriginal)
            {
                return GetGrouppedDescFull4All(oOriginal);
            }

            /// <summary>
            /// The F members work on the capped list, which is the full grouped list itself when it
            /// holds three groups or fewer.
            /// </summary>
            public int GrouppedCountF { get { return m_lstGrouppedPropsF.Count; } }
            public EGroup GrouppedTypeF(int i) { return m_lstGrouppedPropsF[i].GroupType; }
            public string GrouppedPropNamesF(int i)
            {
                // The bounds check is made against the capped list, and the group found there goes
                // to the same formatter the full list uses.
                return GetGrouppedPropNames(i < 0 || i >= m_lstGrouppedPropsF.Count ? null : m_lstGrouppedPropsF[i]);
            }
            public string GrouppedDescF(int i)
            {
                return GetGrouppedDesc(i < 0 || i >= m_lstGrouppedPropsF.Count ? null : m_lstGrouppedPropsF[i]);
            }

            public CConflicts(CFoundItem parent)
            {
                m_parent = parent;
            }

            /// <summary>
            /// Null or whitespace input leaves no keys. Split keeps empty entries, so "A;;B" gives
            /// three keys with an empty middle one, and a later name lookup on it logs an assertion
            /// and returns "Unknown".
            /// </summary>
            public void Init(string sPropKeys)
            {
                m_arPropKeys = null;
                // The grouping depends on the sorted keys, so its caches must be dropped on
                // every reload.
                m_lstGrouppedProps_ = null;
                m_lstGrouppedPropsF_ = null;
                if (string.IsNullOrWhiteSpace(sPropKeys))
                {
                    return;
                }

                m_arPropKeys = sPropKeys.Trim().Split(new char[] { ';' });
                // Sorting here puts PropKey, FindKey and the grouping that follows into display
                // order.
                this.SortInDisplayOrder();
            }

            /// <summary>
            /// Linear search with ordinal string equality; it returns the first matching sorted
            /// index or -1, and a null sKey never matches a loaded key.
            /// </summary>
            public int FindKey(string sKey)
            {
                for (int c = 0; c < Count; ++c)
                {
                    if (sKey == PropKey(c))
                    {
                        return c;
                    }
                }
                return -1;
            }

            /// <summary>
            /// A single static map, built on first use and shared by all instances, that ranks each
            /// known key by its display position.
            /// </summary>
            private static System.Collections.Generic.Dictionary<string, int> mapDisplayOrder_;
            private static System.Collections.Generic.Dictionary<string, int> mapDisplayOrder
            {
                get
                {
                    if (mapDisplayOrder_ == null)
                    {
                        // Ranks run from 0 to 18 in insertion order: Contact.Type is 0, Title 1,
                        // FirstName 2, MiddleName 3, LastName 4, Suffix 5, and so on up to Gender
                        // at 18.
                        int i = 0;
                        mapDisplayOrder_ = new System.Collections.Generic.Dictionary<string, int>();
                        mapDisplayOrder_["Contact.Type"] = i++;
                        mapDisplayOrder_["Contact.Title"] = i++;
                        mapDisplayOrder_["Contact.FirstName"] = i++;
                        mapDisplayOrder_["Contact.MiddleName"] = i++;
                        mapDisplayOrder_["Contact.LastName"] = i++;
                        mapDisplayOrder_["Contact.Suffix"] = i++;
                        mapDisplayOrder_["Contact.CompanyName"] = i++;
                        mapDisplayOrder_["Contact.Department"] = i++;
                        mapDisplayOrder_["Contact.AnyPhone"] = i++;
                        mapDisplayOrder_["Contact.AnyEmailAddress"] = i++;
                        mapDisplayOrder_["Contact.AnyAddress"] = i++;
                        mapDisplayOrder_["Contact.IMAddress"] = i++;
                        mapDisplayOrder_["Contact.OfficeLocation"] = i++;
                        mapDisplayOrder_["Contact.NickName"] = i++;
                        mapDisplayOrder_["Contact.Birthday"] = i++;
                        mapDisplayOrder_["Contact.Anniversary"] = i++;
                        mapDisplayOrder_["Contact.CustomerID"] = i++;
                        mapDisplayOrder_["Contact.GovernmentIDNumber"] = i++;
                        mapDisplayOrder_["Contact.Gender"] = i++;
                    }
                    return mapDisplayOrder_;
                }
            }

            /// <summary>
            /// Re-sorts only when needed. It first scans for any pair where a rank drops, and if
            /// the ranks never decrease it leaves the array untouched.
            /// </summary>
            private void SortInDisplayOrder()
            {
                int nCount = m_arPropKeys == null ? 0 : m_arPropKeys.Length;
                bool bNeedsSorting = false;

                if (nCount >= 2)
                {
                    int nLastOrder = int.MaxValue;
                    // TryGetValue sets the out value to 0 on a miss, overwriting int.MaxValue, so
                    // a key that is not in the map ranks 0, the same as Contact.Type.
                    mapDisplayOrder.TryGetValue(m_arPropKeys[0], out nLastOrder);
                    for (int c = 1; c < nCount; ++c)
                    {
                        int nOrder = int.MaxValue;
                        mapDisplayOrder.TryGetValue(m_arPropKeys[c], out nOrder);
                        // The comparison is strict, so equal neighbouring ranks do not force a
                        // sort.
                        if (nLastOrder > nOrder)
                        {
                            bNeedsSorting = true;
                            break;
                        }
                        nLastOrder = nOrder;
                    }
                }

                if (bNeedsSorting)
                {
                    // Pairs each key with its rank; as above, unknown keys get rank 0.
                    System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, int>> lstPairs = new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, int>>();

                    for (int c = 0; c < nCount; ++c)
                    {
                        int nOrder = int.MaxValue;
                        mapDisplayOrder.TryGetValue(m_arPropKeys[c], out nOrder);
                        lstPairs.Add(new System.Collections.Generic.KeyValuePair<string, int>(m_arPropKeys[c], nOrder));
                    }

                    // List.Sort is not stable, so keys with equal rank, such as unknown keys and
                    // Contact.Type, may end up in any order among themselves.
                    lstPairs.Sort(SortInDisplayOrder_Cmp);

                    // The result is written back into the same array rather than into a new one.
                    for (int c = 0; c < nCount; ++c) { m_arPropKeys[c] = lstPairs[c].Key; }
                }
            }
            /// <summary>
            /// Orders pairs by ascending rank and returns 0 for equal ranks.
            /// </summary>
            private static int SortInDisplayOrder_Cmp(System.Collections.Generic.KeyValuePair<string, int> x, System.Collections.Generic.KeyValuePair<string, int> y)
            {
                if (x.Value < y.Value) return -1;
                if (x.Value > y.Value) return 1;
                return 0;
            }

            private string GetPropName(int i)
            {
                return GetPropName(PropKey(i));
            }
            /// <summary>
            /// Maps a key to its localized label. An empty key or one not listed logs an assertion
            /// and returns the literal "Unknown"; a parent that is not in Conflict gives null.
            /// </summary>
            private string GetPropName(string propKey)
            {
                if (m_parent.Result != EFoundItemResult.Conflict) { return null; }

                if (string.IsNullOrEmpty(propKey))
                {
                    Globals.Log.Assert(false, "CFoundItem.CConflicts.GetPropName", "142");
                    return "Unknown";
                }

                switch (propKey)
                {
                    case "Contact.Title": return Globals.Lang["LID_PROPC_TITLE"];
                    case "Contact.FirstName": return Globals.Lang["LID_PROPC_FIRSTNAME"];
                    case "Contact.MiddleName": return Globals.Lang["LID_PROPC_MIDDLENAME"];
                    case "Contact.LastName": return Globals.Lang["LID_PROPC_LASTNAME"];
                    case "Contact.Suffix": return Globals.Lang["LID_PROPC_SUFFIX"];
                    case "Contact.Birthday": return Globals.Lang["LID_PROPC_BIRTHDAY"];
                    case "Contact.Anniversary": return Globals.Lang["LID_PROPC_ANNIVERSARY"];
                    case "Contact.IMAddress": return Globals.Lang["LID_PROPC_IMADDRESS"];
                    case "Contact.NickName": return Globals.Lang["LID_PROPC_NICKNAME"];
                    case "Contact.CustomerID": return Globals.Lang["LID_PROPC_CUSTOMERID"];
                    case "Contact.GovernmentIDNumber": return Globals.Lang["LID_PROPC_GOVERNMENTIDNUMBER"];
                    case "Contact.Gender": return Globals.Lang["LID_PROPC_GENDER"];
                    case "Contact.CompanyName": return Globals.Lang["LID_PROPC_COMPANYNAME"];
                    case "Contact.Department": return Globals.Lang["LID_PROPC_DEPARTMENT"];
                    case "Contact.OfficeLocation": return Globals.Lang["LID_PROPC_OFFICELOCATION"];
                    case "Contact.Type": return Globals.Lang["LID_PROPC_CONTACT_TYPE"];
                    case "Contact.AnyAddress": return Globals.Lang["LID_PROPC_ADDRESSES"];
                    case "Contact.AnyEmailAddress": return Globals.Lang["LID_PROPC_EMAILS"];
                    case "Contact.AnyPhone": return Globals.Lang["LID_PROPC_PHONES"];

                    default:
                        Globals.Log.Assert(false, "CFoundItem.CConflicts.GetPropName", "177");
                        return "Unknown";
                }
            }

            private string GetDesc(int i)
            {
                return GetDesc(PropKey(i));
            }
            /// <summary>
            /// Short description: Contact.Type and the three overflow keys use fixed resource
            /// texts, and any other key formats LID_CONFLICT_DESC with this item's display value
            /// for that key.
            /// </summary>
            private string GetDesc(string propKey)
            {
                if (m_parent.Result != EFoundItemResult.Conflict) { return null; }

                if (string.IsNullOrEmpty(propKey))
                {
                    Globals.Log.Assert(false, "CFoundItem.CConflicts.GetDesc", "142");
                    return "Unknown";
                }

                switch (propKey)
                {
                    case "Contact.Type":
                        return Globals.Lang["LID_CONFLICT_DESC_CONTACT_TYPE"];

                    case "Contact.AnyAddress":
                    case "Contact.AnyEmailAddress":
                    case "Contact.AnyPhone":
                        return Globals.Lang["LID_CONFLICT_DESC_OVERFLOW2"];

                    default:
                        // Dereferences CachedProps, so the parent's props must be set for keys
                        // that reach this branch.
                        return string.Format(Globals.Lang["LID_CONFLICT_DESC"], m_parent.CachedProps.GetDisplayValue(propKey));
                }
            }

            private string GetDescFull(CFoundItem oOriginal, int i)
            {
                return GetDescFull(oOriginal, PropKey(i), GetPropName(i));
            }
            /// <summary>
            /// Full description comparing this item with the original. A null original logs an
            /// assertion and falls back to the short description for the key.
            /// </summary>
            private string GetDescFull(CFoundItem oOriginal, string propKey, string propName)
            {
                if (m_parent.Result != EFoundItemResult.Conflict) { return null; }

                if (string.IsNullOrEmpty(propKey))
                {
                    Globals.Log.Assert(false, "CFoundItem.CConflicts.GetDescFull", "142");
                    return "Unknown";
                }

                if (oOriginal == null)
                {
                    Globals.Log.Assert(false, "CFoundItem.CConflicts.GetDescFull", "244");
                    return this.GetDesc(propKey);
                }

                switch (propKey)
                {
                    case "Contact.AnyAddress":
                    case "Contact.AnyEmailAddress":
                    case "Contact.AnyPhone":
                        // For an overflow key the resource gets the quoted label; for
                        // Contact.AnyPhone that is the phones label wrapped in double quotes.
                        return string.Format(Globals.Lang["LID_CONFLICT_DESC_OVERFLOW_FULL"], string.Format("\"{0}\"", GetPropName(propKey)));
                }

                // The format arguments are, in order, the label, this item's display value and the
                // original's display value.
                return string.Format(Globals.Lang["LID_CONFLICT_DESC_FULL"], propName, m_parent.CachedProps.GetDisplayValue(propKey), oOriginal.CachedProps.GetDisplayValue(propKey));
            }

            /// <summary>
            /// None stands for one plain key, Fullname for several merged name parts, and
            /// NotEnoughEmpties for the merged multi-value overflow keys.
            /// </summary>
            public enum EGroup { None, Fullname, NotEnoughEmpties }

            /// <summary>
            /// A fixed set of keys with a group type; the one-key constructor always gives a None
            /// group.
            /// </summary>
            public class CGroup
            {
                public EGroup GroupType { get; private set; }
                public string[] PropKeys { get; private set; }
                public int PropCount { get { return PropKeys == null ? 0 : PropKeys.Length; } }

                public CGroup(string sKey)
                    : this(EGroup.None, new string[] { sKey })
                {
                }
                public CGroup(EGroup eType, string[] arKeys)
                {
                    this.GroupType = eType;
                    this.PropKeys = arKeys;
                }
            }

            /// <summary>
            /// Cache of the grouped view. Init clears it so that it is rebuilt from the new sorted
            /// keys.
            /// </summary>
            private System.Collections.Generic.List<CGroup> m_lstGrouppedProps_;
            private System.Collections.Generic.List<CGroup> m_lstGrouppedProps
            {
                get
                {
                    if (m_lstGrouppedProps_ == null)
                    {
                        // The first name-part key reserves a slot at its position and collects
                        // every later name part, and the overflow keys do the same. After the loop
                        // a slot is widened into a merged group when it collected more than one
                        // key. For example, [Type, Title, FirstName, CompanyName] becomes [Type,
                        // Fullname{Title, FirstName}, CompanyName].
                        System.Collections.Generic.List<string> lstFullname = null;
                        int nFullnameIndex = -1;

                        System.Collections.Generic.List<string> lstOverflow = null;
                        int nOverflowIndex = -1;

                        m_lstGrouppedProps_ = new System.Collections.Generic.List<CGroup>();

                        for (int c = 0; c < this.Count; ++c)
                        {
                            string s = this.PropKey(c);
                            switch (s)
                            {
                                case "Contact.FirstName":
                                case "Contact.MiddleName":
                                case "Contact.LastName":
                                case "Contact.Title":
                                case "Contact.Suffix":
                                    if (lstFullname == null)
                                    {
                                        m_lstGrouppedProps_.Add(new CGroup(s));
                                        nFullnameIndex = m_lstGrouppedProps_.Count - 1;
                                        lstFullname = new System.Collections.Generic.List<string>();
                                    }
                                    lstFullname.Add(s);
                                    break;

                                case "Contact.AnyPhone":
                                case "Contact.AnyEmailAddress":
                                case "Contact.AnyAddress":
                                    if (lstOverflow == null)
                                    {
                                        // The overflow slot is typed NotEnoughEmpties even when it
                                        // holds one key, so a lone Contact.AnyPhone still yields a
                                        // NotEnoughEmpties group.
                                        m_lstGrouppedProps_.Add(new CGroup(EGroup.NotEnoughEmpties, new string[] { s }));
                                        nOverflowIndex = m_lstGrouppedProps_.Count - 1;
                                        lstOverflow = new System.Collections.Generic.List<string>();
                                    }
                                    lstOverflow.Add(s);
                                    break;

                                default:
                                    m_lstGrouppedProps_.Add(new CGroup(s));
                                    break;
                            }
                        }

                        // A single name part keeps its None slot, so it is shown under its own
                        // label rather than as a full name.
                        if (nFullnameIndex >= 0 && lstFullname.Count > 1)
                        {
                            m_lstGrouppedProps_.RemoveAt(nFullnameIndex);
                            m_lstGrouppedProps_.Insert(nFullnameIndex, new CGroup(EGroup.Fullname, lstFullname.ToArray()));
                        }

                        if (nOverflowIndex >= 0 && lstOverflow.Count > 1)
                        {
                            m_lstGrouppedProps_.RemoveAt(nOverflowIndex);
                            // The merged group replaces the placeholder at the same index, keeping
                            // the group's place in display order.
                            m_lstGrouppedProps_.Insert(nOverflowIndex, new CGroup(EGroup.NotEnoughEmpties, lstOverflow.ToArray()));
                        }

                    }
                    return m_lstGrouppedProps_;
                }
            }

            private System.Collections.Generic.List<CGroup> m_lstGrouppedPropsF_;
            /// <summary>
            /// Capped view for compact display. It gathers the Type group, the Fullname group and
            /// the overflow group, puts them first, appends the other None groups in their order
            /// and keeps the first three. For example, [Type, Fullname, CompanyName, overflow,
            /// Birthday] gives [Type, Fullname, overflow].
            /// </summary>
            private System.Collections.Generic.List<CGroup> m_lstGrouppedPropsF
            {
                get
                {
                    // With three groups or fewer the full list is returned as is and nothing
                    // separate is cached.
                    if (m_lstGrouppedProps.Count <= 3) { return m_lstGrouppedProps; }

                    if (m_lstGrouppedPropsF_ == null)
                    {
                        System.Collections.Generic.List<CGroup> lstPropKeys = new System.Collections.Generic.List<CGroup>();
                        CGroup groupType = null;
                        CGroup groupFullname = null;
                        CGroup groupNotEnoughEmpties = null;

                        for (int i=0; i<m_lstGrouppedProps.Count; ++i)
                        {
                            CGroup group = m_lstGrouppedProps[i];
                            switch (group.GroupType)
                            {
                                case EGroup.None:
                                    // Only Contact.Type is pulled out of the None groups; a lone
                                    // name part stays among the ordinary ones.
                                    if (group.PropKeys[0] == "Contact.Type") { groupType = group; } else { lstPropKeys.Add(group); }
                                    break;
                                case EGroup.Fullname:
                                    groupFullname = group;
                                    break;
                                case EGroup.NotEnoughEmpties:
                                    groupNotEnoughEmpties = group;
                                    break;
                            }
                        }

                        if (groupNotEnoughEmpties != null) {lstPropKeys.Insert(0, groupNotEnoughEmpties); }
                        if (groupFullname != null) {lstPropKeys.Insert(0, groupFullname);}
                        // Inserting at 0 in reverse order leaves Type first, then Fullname, then
                        // the overflow group.
                        if (groupType != null) {lstPropKeys.Insert(0, groupType);}

                        // Removes from the end down to index 3, leaving at most three groups.
                        for (int i=lstPropKeys.Count-1; i>2; --i) {lstPropKeys.RemoveAt(i);}

                        m_lstGrouppedPropsF_ = lstPropKeys;
                    }
                    return m_lstGrouppedPropsF_;
                }
            }

            private string GetGrouppedPropNames(int i)
            {
                return GetGrouppedPropNames(i < 0 || i >= m_lstGrouppedProps.Count ? null : m_lstGrouppedProps[i]);
            }
            /// <summary>
            /// Builds a group's label: None uses the key's own label, Fullname a fixed full-name
            /// label, and NotEnoughEmpties joins each key's label with " &amp; ", for example
            /// phones &amp; e-mails.
            /// </summary>
            private string GetGrouppedPropNames(CGroup group)
            {
                string s = null;

                if (m_parent.Result != EFoundItemResult.Conflict) { return null; }

                if (group == null)
                {
                    Globals.Log.Assert(false, "CFoundItem.CConflicts.GetGrouppedPropNames", "142");
                    return "Unknown";
                }

                switch (group.GroupType)
                {
                    case EGroup.None:
                        s = this.GetPropName(group.PropKeys[0]);
                        break;

                    case EGroup.Fullname:
                        s = Globals.Lang["LID_PROPC_FULLNAME"];
                        break;

                    case EGroup.NotEnoughEmpties:
                        s = "";
                        for (int c = 0; c < group.PropCount; ++c)
                        {
                            s += string.Format("{0}{1}", c == 0 ? "" : " & ", this.GetPropName(group.PropKeys[c]));
                        }
                        break;

                    default:
                        Globals.Log.Assert(false, "CFoundItem.CConflicts.GetGrouppedPropNames", "384");
                        break;
                }

                return s;
            }

            private string GetGrouppedDesc(int i)
            {
                return GetGrouppedDesc(i < 0 || i >= m_lstGrouppedProps.Count ? null : m_lstGrouppedProps[i]);
            }
            /// <summary>
            /// Short group description. Fullname casts CachedProps to CFoundItemProps4Contact, so
            /// for other props types the cast throws InvalidCastException.
            /// </summary>
            private string GetGrouppedDesc(CGroup group)
            {
                string s = null;

                if (m_parent.Result != EFoundItemResult.Conflict) { return null; }

                if (group == null)
                {
                    Globals.Log.Assert(false, "CFoundItem.CConflicts.GetGrouppedDesc", "365");
                    return "Unknown";
                }

                switch (group.GroupType)
                {
                    case EGroup.Fullname:
                        s = string.Format(Globals.Lang["LID_CONFLICT_DESC"], ((CFoundItemProps4Contact)this.m_parent.CachedProps).FullNameFromParts);
                        break;

                    case EGroup.NotEnoughEmpties:
                        s = Globals.Lang["LID_CONFLICT_DESC_OVERFLOW2"];
                        break;

                    case EGroup.None:
                    default:
                        // None and any unexpected type share this branch; the assertion logs only
                        // when the type is not None.
                        Globals.Log.Assert(group.GroupType == EGroup.None, "CFoundItem.CConflicts.GetGrouppedDesc", "379");
                        if (group.PropKeys[0] == "Contact.Type") { s = Globals.Lang["LID_CONFLICT_DESC_CONTACT_TYPE"]; } else { s = string.Format(Globals.Lang["LID_CONFLICT_DESC"], this.m_parent.CachedProps.GetDisplayValue(group.PropKeys[0])); }
                        break;
                }

                return s;
            }

            /// <summary>
            /// Full group description. Fullname compares both items' full names under the full-name
            /// label. NotEnoughEmpties quotes each label, joins them with " &amp; " and passes the
            /// result to the overflow resource.
            /// </summary>
            private string GetGrouppedDescFull(CFoundItem oOriginal, int i)
            {
                string s = null;
                string sTemp = null;

                if (m_parent.Result != EFoundItemResult.Conflict) { return null; }

                CGroup group = i < 0 || i >= m_lstGrouppedProps.Count ? null : m_lstGrouppedProps[i];
                if (group == null)
                {
                    Globals.Log.Assert(false, "CFoundItem.CConflicts.GetGrouppedDescFull", "142");
                    return "Unknown";
                }

                switch (group.GroupType)
                {
                    case EGroup.None:
                        // A None group reuses the per-key full description, including its fallback
                        // when the original is null.
                        s = this.GetDescFull(oOriginal, group.PropKeys[0], this.GetPropName(group.PropKeys[0]));
                        break;

                    case EGroup.Fullname:
                        s = string.Format(Globals.Lang["LID_CONFLICT_DESC_FULL"], Globals.Lang["LID_PROPC_FULLNAME"], ((CFoundItemProps4Contact)this.m_parent.CachedProps).FullNameFromParts, ((CFoundItemProps4Contact)oOriginal.CachedProps).FullNameFromParts);
                        break;

                    case EGroup.NotEnoughEmpties:
                        sTemp = "";
                        for (int c = 0; c < group.PropCount; ++c)
                        {
                            sTemp += string.Format("{0}\"{1}\"", c == 0 ? "" : " & ", this.GetPropName(group.PropKeys[c]));
                        }
                        s = string.Format(Globals.Lang["LID_CONFLICT_DESC_OVERFLOW_FULL"], sTemp);
                        break;

                    default:
                        Globals.Log.Assert(false, "CFoundItem.CConflicts.GetGrouppedDescFull", "384");
                        break;
                }

                // Tab characters in the text become four spaces when there are several groups and
                // are removed when there is only one, so indentation appears only in a multi-line
                // listing.
                s = s.Replace("\t", this.m_lstGrouppedProps.Count <= 1 ? "" : "    ");
                return s;
            }

            /// <summary>
            /// Joins every group's full description with "\n" and skips null or empty ones. It
            /// returns null when there are no keys or the parent is not in Conflict.
            /// </summary>
            private string GetGrouppedDescFull4All(CFoundItem oOriginal)
            {
                string s = null;

                if (this.Count <= 0) { return null; }

                if (m_parent.Result != EFoundItemResult.Conflict) { return null; }

                s = "";
                for (int c=0; c<m_lstGrouppedProps.Count; ++c)
                {
                    string sTemp = GetGrouppedDescFull(oOriginal, c);
                    if (!string.IsNullOrEmpty(sTemp))
                    {
                        s += string.Format("{0}{1}", s.Length > 0 ? "\n" : "", sTemp);
                    }
                }

                return s;
            }
        }
    }
}
