// Stand-in for the Redemption library (namespace Redemption): folders (RDOFolder, RDOFolder2),
// their subfolders (RDOFolders) and their items (RDOItems with Restrict and Sort). Every folder
// is an RDOFolder2. A folder keeps its own properties (name, container class, hidden ...) by tag.

using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Redemption
{
    public abstract class RDOFolder : IPropHolder
    {
        internal readonly RDOStore m_store;
        internal RDOFolder2 m_parent;
        internal string m_sEntryID;
        internal readonly PropBag m_props = new PropBag();
        internal readonly List<RDOFolder2> m_subs = new List<RDOFolder2>();
        internal readonly List<MsgRecord> m_records = new List<MsgRecord>();

        internal RDOFolder(RDOStore store, RDOFolder2 parent, string sName, string sContainerClass, string sEntryID)
        {
            m_store = store;
            m_parent = parent;
            m_props.Set(PropDefs.Folder_Name.Tag, sName);
            m_props.Set(PropDefs.Folder_ContainerClass.Tag, sContainerClass);
            m_sEntryID = sEntryID;
            if (sEntryID != null) store.m_profile.Entries[sEntryID] = this;
        }

        public string EntryID { get { return m_sEntryID; } }

        public string StoreID { get { return m_store.m_sEntryID; } }

        public string Name { get { return (string)m_props.Get(PropDefs.Folder_Name.Tag) ?? ""; } }

        /// <summary>The parent folder; null above the IPM root.</summary>
        public RDOFolder Parent { get { return m_parent; } }

        public RDOStore Store { get { return m_store; } }

        public RDOSession Session { get { return m_store.m_profile.Session; } }

        public RDOFolders Folders { get { return new RDOFolders((RDOFolder2)this); } }

        public RDOItems Items { get { return new RDOItems((RDOFolder2)this, null, null); } }

        /// <summary>The rdoItemType that the container class (IPF.*) stands for.</summary>
        public int DefaultItemType
        {
            get
            {
                string s = (string)m_props.Get(PropDefs.Folder_ContainerClass.Tag) ?? "";
                foreach (KeyValuePair<string, rdoItemType> kv in s_classItemTypes)
                    if (s.Equals(kv.Key, StringComparison.OrdinalIgnoreCase) || s.StartsWith(kv.Key + ".", StringComparison.OrdinalIgnoreCase))
                        return (int)kv.Value;
                return (int)rdoItemType.olMailItem;
            }
        }

        public RdoFields Fields { get { return new RdoFields(this); } }

        object IPropHolder.GetProp(int tag) { return m_props.Get(tag); }
        void IPropHolder.SetProp(int tag, object value) { m_props.Set(tag, value); }

        private static readonly KeyValuePair<string, rdoItemType>[] s_classItemTypes = {
            new KeyValuePair<string, rdoItemType>("IPF.Appointment", rdoItemType.olAppointmentItem),
            new KeyValuePair<string, rdoItemType>("IPF.Contact", rdoItemType.olContactItem),
            new KeyValuePair<string, rdoItemType>("IPF.Task", rdoItemType.olTaskItem),
            new KeyValuePair<string, rdoItemType>("IPF.Journal", rdoItemType.olJournalItem),
            new KeyValuePair<string, rdoItemType>("IPF.StickyNote", rdoItemType.olNoteItem),
            new KeyValuePair<string, rdoItemType>("IPF.Note", rdoItemType.olMailItem) };

        /// <summary>The container class of a new folder of a default folder's type.</summary>
        internal static string ContainerClassOf(rdoDefaultFolders d)
        {
            switch (d)
            {
                case rdoDefaultFolders.olFolderCalendar: return "IPF.Appointment";
                case rdoDefaultFolders.olFolderContacts:
                case rdoDefaultFolders.olFolderSuggestedContacts: return "IPF.Contact";
                case rdoDefaultFolders.olFolderTasks:
                case rdoDefaultFolders.olFolderToDo: return "IPF.Task";
                case rdoDefaultFolders.olFolderJournal: return "IPF.Journal";
                case rdoDefaultFolders.olFolderNotes: return "IPF.StickyNote";
                default: return "IPF.Note";
            }
        }

        internal RDOFolder2 FindSub(string sName)
        {
            return m_subs.Find(f => string.Equals(f.Name, sName, StringComparison.OrdinalIgnoreCase));
        }

        internal bool IsUnder(RDOFolder f)
        {
            for (RDOFolder p = this; p != null; p = p.m_parent)
                if (p == f) return true;
            return false;
        }
    }

    public sealed class RDOFolder2 : RDOFolder
    {
        internal RDOFolder2(RDOStore store, RDOFolder2 parent, string sName, string sContainerClass, string sEntryID)
            : base(store, parent, sName, sContainerClass, sEntryID) { }

        /// <summary>"\\Store name\Folder\Sub"; the IPM root is "\\Store name".</summary>
        public string FolderPath
        {
            get
            {
                string s = "";
                for (RDOFolder f = this; f != null && f.m_parent != null; f = f.m_parent)
                    s = "\\" + f.Name + s;
                return "\\\\" + m_store.m_sName + s;
            }
        }
    }

    public sealed class RDOFolders
    {
        private readonly RDOFolder2 m_folder;
        private int m_iNext;

        internal RDOFolders(RDOFolder2 folder) { m_folder = folder; }

        public int Count { get { return m_folder.m_subs.Count; } }

        /// <summary>By 1-based index, or by name (null when no subfolder has that name).</summary>
        public RDOFolder Item(object Index)
        {
            if (Index is string s) return m_folder.FindSub(s);
            int i = Convert.ToInt32(Index);
            if (i < 1 || i > m_folder.m_subs.Count) throw MapiError.Invalid("RDOFolders.Item(" + i + ")");
            return m_folder.m_subs[i - 1];
        }

        [System.Runtime.CompilerServices.IndexerName("Indexer")]
        public RDOFolder this[object i] { get { return Item(i); } }

        public RDOFolder GetFirst()
        {
            m_iNext = 0;
            return GetNext();
        }

        public RDOFolder GetNext()
        {
            return m_iNext < m_folder.m_subs.Count ? m_folder.m_subs[m_iNext++] : null;
        }

        /// <summary>A new subfolder; Type is an rdoDefaultFolders value that gives its container class.</summary>
        public RDOFolder Add(string Name, object Type = null)
        {
            if (string.IsNullOrEmpty(Name)) throw MapiError.Invalid("RDOFolders.Add");
            if (m_folder.FindSub(Name) != null) throw MapiError.Collision("RDOFolders.Add(" + Name + ")");
            string sClass = (Type == null || Type is Missing) ? "IPF.Note" : RDOFolder.ContainerClassOf((rdoDefaultFolders)Convert.ToInt32(Type));
            Profile p = m_folder.m_store.m_profile;
            RDOFolder2 f = new RDOFolder2(m_folder.m_store, m_folder, Name, sClass, p.NewEntryID());
            m_folder.m_subs.Add(f);
            p.Write();
            return f;
        }
    }

    public sealed class RDOItems
    {
        private readonly RDOFolder2 m_folder;
        private readonly Func<MsgRecord, bool> m_filter;
        private List<KeyValuePair<string, bool>> m_sort;     // column, descending
        private List<MsgRecord> m_cache;
        private long m_nCacheStamp = -1;

        internal RDOItems(RDOFolder2 folder, Func<MsgRecord, bool> filter, List<KeyValuePair<string, bool>> sort)
        {
            m_folder = folder;
            m_filter = filter;
            m_sort = sort;
        }

        /// <summary>The folder's items that pass the filter, in the sort order; read again after every change.</summary>
        private List<MsgRecord> Current
        {
            get
            {
                long n = m_folder.m_store.m_profile.Changes;
                if (m_cache == null || m_nCacheStamp != n)
                {
                    IEnumerable<MsgRecord> e = m_folder.m_records;
                    if (m_filter != null) e = e.Where(m_filter);
                    if (m_sort != null && m_sort.Count > 0)
                    {
                        IOrderedEnumerable<MsgRecord> o = null;
                        foreach (KeyValuePair<string, bool> col in m_sort)
                        {
                            string sCol = col.Key;
                            Func<MsgRecord, object> key = r => r.GetByName(sCol);
                            if (o == null) o = col.Value ? e.OrderByDescending(key, ValueComparer.Instance) : e.OrderBy(key, ValueComparer.Instance);
                            else o = col.Value ? o.ThenByDescending(key, ValueComparer.Instance) : o.ThenBy(key, ValueComparer.Instance);
                        }
                        e = o;
                    }
                    m_cache = e.ToList();
                    m_nCacheStamp = n;
                }
                return m_cache;
            }
        }

        public int Count { get { return Current.Count; } }

        /// <summary>1-based, as in COM.</summary>
        public RDOMail this[object i]
        {
            get
            {
                int n = Convert.ToInt32(i);
                List<MsgRecord> lst = Current;
                if (n < 1 || n > lst.Count) throw MapiError.Invalid("RDOItems[" + n + "]");
                return RDOMail.Open(lst[n - 1]);
            }
        }

        /// <summary>A new, unsaved item: Type is a message class or an rdoItemType (default: the folder's item type).</summary>
        public RDOMail Add(object Type = null)
        {
            string sClass = Type as string;
            if (string.IsNullOrEmpty(sClass))
            {
                rdoItemType t = (Type == null || Type is Missing) ? (rdoItemType)m_folder.DefaultItemType : (rdoItemType)Convert.ToInt32(Type);
                sClass = RDOMail.MessageClassOf(t);
            }
            return RDOMail.CreateNew(m_folder, sClass);
        }

        /// <summary>The items that also pass the filter (see Filter.cs for the syntax).</summary>
        public RDOItems Restrict(string Filter)
        {
            Func<MsgRecord, bool> f = Redemption.Filter.Parse(Filter);
            Func<MsgRecord, bool> prev = m_filter;
            return new RDOItems(m_folder, prev == null ? f : (r => prev(r) && f(r)), m_sort);
        }

        /// <summary>Columns: one or more property names, comma separated, with or without [].</summary>
        public void Sort(object Columns, object Descending = null)
        {
            bool bDesc = Descending != null && !(Descending is Missing) && Convert.ToBoolean(Descending);
            m_sort = new List<KeyValuePair<string, bool>>();
            foreach (string s in Columns.ToString().Split(','))
            {
                string sCol = s.Trim().Trim('[', ']').Trim();
                if (sCol.Length == 0) continue;
                Redemption.Filter.CheckName(sCol);
                m_sort.Add(new KeyValuePair<string, bool>(sCol, bDesc));
            }
            m_cache = null;
        }
    }
}
