// Stands in for the native PickFolder4Team64.dll: the folder tree its dialogs show, the session's stores
// with their folders, filtered by the picker's flags (the values of src/PickFolder4Team/Dialog.Enums.cs).

using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Redemption;

namespace PickFolder4TeamStub
{
    /// <summary>The flags of PickFolder_Create (EPickFolderFlags).</summary>
    internal static class PickFlags
    {
        /// <summary>
        /// pffAllowMails (1) .. pffAllowDistLists (0x80): bit (1 &lt;&lt; rdoItemType); pffRestrictMails (0x100) ..
        /// pffRestrictDistLists (0x8000): the Allow bit shifted left by 8.
        /// </summary>
        public const int pffAllowAll = 0xff;
        public const int pffShowNewButton = 0x00080000;
        public const int pffDontAllowDeletedItems = 0x00200000;
        public const int pffDontAllowRootFolders = 0x00400000;
        public const int pffShowSyncIssues = 0x00800000;
        public const int pffShowHiddenFolders = 0x01000000;
    }

    /// <summary>What a tree node stands for (its Tag); the node's Name is the entry ID.</summary>
    internal sealed class FolderInfo
    {
        public RDOFolder Folder;
        public string EntryID;
        public string StoreID;
        /// <summary>"\\Store name\Folder\Sub".</summary>
        public string Path;
        public int ItemType;
        public bool Selectable;
    }

    /// <summary>
    /// Builds the tree. A folder of item type T is shown when its Allow or its Restrict bit is set, and can be
    /// chosen only when its Allow bit is set: a restricted type is shown greyed. A folder that is not shown
    /// itself still appears, greyed, above a shown subfolder. Every store's top folder is a root of the tree.
    /// The Deleted Items folder (with its subfolders) cannot be chosen under pffDontAllowDeletedItems; the top
    /// folders cannot be chosen under pffDontAllowRootFolders; the Sync Issues folder and the hidden folders
    /// (PR_ATTR_HIDDEN) are left out unless pffShowSyncIssues / pffShowHiddenFolders.
    /// </summary>
    internal sealed class FolderTree
    {
        private const int PR_ATTR_HIDDEN = 0x10F4000B;

        private readonly int m_nFlags;
        private string m_sDeletedID;
        private string m_sSyncIssuesID;

        public FolderTree(int nFlags)
        {
            m_nFlags = nFlags;
        }

        public void Fill(TreeView tv, RDOSession oSession)
        {
            RDOStores stores = oSession.Stores;
            for (int i = 1; i <= stores.Count; i++)
            {
                RDOStore st = stores.Item(i);
                m_sDeletedID = DefaultFolderID(st, rdoDefaultFolders.olFolderDeletedItems);
                m_sSyncIssuesID = DefaultFolderID(st, rdoDefaultFolders.olFolderSyncIssues);
                TreeNode n = Build(st.IPMRootFolder, true, false);
                n.Text = st.Name;
                tv.Nodes.Add(n);
                n.Expand();
            }
        }

        /// <summary>The node of a folder added under parent (a new folder), or null when the flags leave it out.</summary>
        public TreeNode Add(TreeNode parent, RDOFolder f)
        {
            FolderInfo fiParent = (FolderInfo)parent.Tag;
            m_sDeletedID = DefaultFolderID(fiParent.Folder.Store, rdoDefaultFolders.olFolderDeletedItems);
            m_sSyncIssuesID = DefaultFolderID(fiParent.Folder.Store, rdoDefaultFolders.olFolderSyncIssues);
            bool bUnderDeleted = false;
            for (TreeNode p = parent; p != null; p = p.Parent)
                if (Same(((FolderInfo)p.Tag).EntryID, m_sDeletedID)) bUnderDeleted = true;
            TreeNode n = Build(f, false, bUnderDeleted);
            if (n != null) parent.Nodes.Add(n);
            return n;
        }

        private TreeNode Build(RDOFolder f, bool bRoot, bool bUnderDeleted)
        {
            bool bDeleted = bUnderDeleted || Same(f.EntryID, m_sDeletedID);
            if (!bRoot && Same(f.EntryID, m_sSyncIssuesID) && !Has(PickFlags.pffShowSyncIssues)) return null;
            if (!bRoot && true.Equals(f.Fields[PR_ATTR_HIDDEN]) && !Has(PickFlags.pffShowHiddenFolders)) return null;

            FolderInfo fi = new FolderInfo { Folder = f, EntryID = f.EntryID, StoreID = f.StoreID, ItemType = f.DefaultItemType };
            RDOFolder2 f2 = f as RDOFolder2;
            fi.Path = f2 != null ? f2.FolderPath : f.Name;
            int nBit = (fi.ItemType >= 0 && fi.ItemType < 8) ? 1 << fi.ItemType : 0;
            bool bShown = bRoot || (m_nFlags & (nBit | (nBit << 8))) != 0;
            fi.Selectable = (m_nFlags & nBit) != 0
                && !(bRoot && Has(PickFlags.pffDontAllowRootFolders))
                && !(bDeleted && Has(PickFlags.pffDontAllowDeletedItems));

            TreeNode n = new TreeNode(f.Name) { Name = fi.EntryID, Tag = fi };
            RDOFolders subs = f.Folders;
            for (int i = 1; i <= subs.Count; i++)
            {
                TreeNode sub = Build(subs.Item(i), false, bDeleted);
                if (sub != null) n.Nodes.Add(sub);
            }
            if (!bShown && n.Nodes.Count == 0) return null;
            if (!fi.Selectable) n.ForeColor = SystemColors.GrayText;
            return n;
        }

        private bool Has(int nFlag)
        {
            return (m_nFlags & nFlag) != 0;
        }

        private static bool Same(string s1, string s2)
        {
            return s1 != null && s2 != null && string.Equals(s1, s2, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>Null when the store has no such folder.</summary>
        private static string DefaultFolderID(RDOStore st, rdoDefaultFolders d)
        {
            try
            {
                return st.GetDefaultFolder(d).EntryID;
            }
            catch (COMException)
            {
                return null;
            }
        }
    }
}
