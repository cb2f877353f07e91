// Stand-in for the Redemption library (namespace Redemption): a message store (RDOStore,
// RDOStore2, IRDOStore). Every store is an RDOStore2; it holds the IPM root folder, its default
// folders and its map of named properties.

using System;
using System.Collections.Generic;

namespace Redemption
{
    public interface IRDOStore
    {
        string EntryID { get; }
    }

    public abstract class RDOStore : IRDOStore
    {
        internal readonly Profile m_profile;
        internal string m_sName;
        internal string m_sEntryID;
        internal TxStoreKind m_kind;
        internal bool m_bDefault;
        internal RDOFolder2 m_root;
        internal readonly Dictionary<rdoDefaultFolders, RDOFolder2> m_defaults = new Dictionary<rdoDefaultFolders, RDOFolder2>();
        internal readonly NamedMap m_named = new NamedMap();

        /// <summary>The default folders a new store gets.</summary>
        internal static readonly rdoDefaultFolders[] s_defaultFolders = {
            rdoDefaultFolders.olFolderInbox, rdoDefaultFolders.olFolderOutbox, rdoDefaultFolders.olFolderSentMail,
            rdoDefaultFolders.olFolderDeletedItems, rdoDefaultFolders.olFolderDrafts, rdoDefaultFolders.olFolderCalendar,
            rdoDefaultFolders.olFolderContacts, rdoDefaultFolders.olFolderJournal, rdoDefaultFolders.olFolderNotes,
            rdoDefaultFolders.olFolderTasks, rdoDefaultFolders.olFolderJunk };

        internal RDOStore(Profile p, string sName, string sEntryID, TxStoreKind kind, bool bDefault)
        {
            m_profile = p;
            m_sName = sName;
            m_sEntryID = sEntryID;
            m_kind = kind;
            m_bDefault = bDefault;
        }

        public string EntryID { get { return m_sEntryID; } }

        public string Name { get { return m_sName; } }

        public TxStoreKind StoreKind { get { return m_kind; } }

        public RDOFolder IPMRootFolder { get { return m_root; } }

        /// <summary>A default folder the store has not got fails with MAPI_E_NOT_FOUND, as in MAPI.</summary>
        public RDOFolder GetDefaultFolder(rdoDefaultFolders FolderType)
        {
            RDOFolder2 f;
            if (!m_defaults.TryGetValue(FolderType, out f)) throw MapiError.NotFound("GetDefaultFolder(" + FolderType + ")");
            return f;
        }

        public RDOFolder GetFolderFromID(string EntryID, object Flags = null)
        {
            RDOFolder2 f = m_profile.Find(EntryID) as RDOFolder2;
            if (f == null || f.m_store != this) throw MapiError.NotFound("GetFolderFromID(" + EntryID + ")");
            return f;
        }

        internal static string DefaultFolderName(rdoDefaultFolders d)
        {
            switch (d)
            {
                case rdoDefaultFolders.olFolderSentMail: return "Sent Items";
                case rdoDefaultFolders.olFolderDeletedItems: return "Deleted Items";
                case rdoDefaultFolders.olFolderJunk: return "Junk E-mail";
                default: return d.ToString().Substring("olFolder".Length);
            }
        }
    }

    public sealed class RDOStore2 : RDOStore
    {
        internal RDOStore2(Profile p, string sName, string sEntryID, TxStoreKind kind, bool bDefault)
            : base(p, sName, sEntryID, kind, bDefault) { }

        /// <summary>Path "\\Store name\Folder\Sub" (the store name may be left out).</summary>
        public RDOFolder GetFolderFromPath(string Path)
        {
            string[] parts = Path.TrimStart('\\').Split(new char[] { '\\' }, StringSplitOptions.RemoveEmptyEntries);
            RDOFolder2 f = m_root;
            int i = (parts.Length > 0 && string.Equals(parts[0], m_sName, StringComparison.OrdinalIgnoreCase)) ? 1 : 0;
            for (; i < parts.Length && f != null; i++)
                f = f.FindSub(parts[i]);
            if (f == null) throw MapiError.NotFound("GetFolderFromPath(" + Path + ")");
            return f;
        }
    }
}
