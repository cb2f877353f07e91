/*
 * Shows the stores and folders of a Redemption MAPI session as a checkbox tree that loads lazily,
 * and keeps the list of folders the user checks, all of which must share one item type. Init turns
 * each store into a root node. Subfolders are read only when a node is expanded, checked or
 * reached through SelectFolder or EnsureFolder, and a placeholder child stands in for them until
 * then. Every folder node is indexed by its entry/store key, and GetStore caches per-store data
 * that icon choice and GetRootNode depend on. Check clicks pass through OnBeforeCheck, which may
 * cancel them, switch the item type or cascade to descendants, and then OnAfterCheck, which
 * updates the selection and raises the folder events; a one-tick timer clears the item type once
 * nothing stays selected.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using System.Runtime.InteropServices;
using Redemption;
using System.Drawing;
using System.Diagnostics;
using System.Threading;

namespace DuplicateRemover
{
    /// <summary>
    /// Hosts one TreeViewFixed that fills the control. Init must run before any other member,
    /// because it creates the maps and stores the session that the rest of the code uses.
    /// </summary>
    internal class CtlOutlookFolders : UserControl
    {
        #region Constants and Data

        /// <summary>
        /// Used as the control's Name in InitializeComponent.
        /// </summary>
        private const string MODULENAME = "CtlOutlookFolders";

        private const int S_OK = 0;
        private const int S_FALSE = 1;
#pragma warning restore 0414

        /// <summary>
        /// Options given to Init and tested bit by bit. With None, IsSupportedFolder filters out
        /// deleted-items, sync-issue and hidden folders, and IMAP and EAS stores are used as the
        /// session returns them.
        /// </summary>
        [Flags]
        public enum EFlags
        {
            None = 0,

            ShowDeletedItems            = 1 << 18,  //  262144
            ShowSyncIssues              = 1 << 23,  // 8388608
            ShowHiddenFolders           = 1 << 24,  //16777216

            UnwrapIMAPStores            = 1 << 26,  // 67108864
            UnwrapEASStores             = 1 << 27,  //134217728

            /// <summary>
            /// ItemType_IsReadOnly requires every bit of this mask to be set, so the whole constant
            /// has to be passed to lock the type.
            /// </summary>
            ReadOnlyItemType            = 0x7F000000,  // Make m_itemType read-only

            Default                     = 0
        } // EFlags
        /// <summary>
        /// Supplied by Init; every store and folder is opened through it.
        /// </summary>
        private Redemption.RDOSession           m_rdoSession;
        /// <summary>
        /// Filled lazily by GetStore and keyed by the store entry ID as requested. AddNode and
        /// GetRootNode read it, so a store must have gone through GetStore before its nodes get
        /// proper icons or can be found as roots.
        /// </summary>
        private Dictionary<string, StoreInfo>   m_mapStoreInfo;
        private EFlags                          m_flags;
        /// <summary>
        /// Entry ID of the store returned as DefaultStore in AddRootNodes. It is used to skip that
        /// store's second listing and as the fallback for ExpandStore(null).
        /// </summary>
        private string                          m_DefaultStoreID;
        /// <summary>
        /// Filled by AddNode and cleared with the tree in AddRootNodes. GetNode reads only this
        /// map, so a folder counts as present only once its node has been added.
        /// </summary>
        private Dictionary<string, TreeNode>    m_mapNodes;              // from entryStoreKey to node
        /// <summary>
        /// Works as a set that keeps m_lstSelectedFolders free of duplicates; OnAfterLastCheck uses
        /// its count to decide whether anything is still selected.
        /// </summary>
        private Dictionary<string, string>      m_mapSelectedID;         // selected folders, entryStoreKey used as both key and value
        /// <summary>
        /// Selected folders in the order they were checked; SetSelectedFolders scrolls back to
        /// index 0.
        /// </summary>
        private List<FolderInfo>                m_lstSelectedFolders;
        /// <summary>
        /// The item type that every checked folder must share. Null means none has been chosen yet,
        /// which makes every non-root folder of a supported type checkable.
        /// </summary>
        private Redemption.rdoItemType?         m_itemType;
        /// <summary>
        /// One-shot gate for checks whose action is TreeViewAction.Unknown. While it is true,
        /// OnBeforeCheck lets programmatic checks, such as those from CheckChildren or
        /// SetItemType_UpdateNode, pass without its rules. SelectFolder and UnselecteFolder clear
        /// it so their own check is ruled on, and OnBeforeCheck sets it back.
        /// </summary>
        private bool                            m_bSkipUnknowCheck = true;
        /// <summary>
        /// Time of the last Application.DoEvents; MinValue makes the first call pump.
        /// </summary>
        private DateTime                        m_dtDoEvents = DateTime.MinValue;
        /// <summary>
        /// False only while ExpandNode expands a node from code. OnBeforeExpand then loads children
        /// without raising the load events or pumping messages.
        /// </summary>
        private bool                            m_bExpandByUser = true;

        private System.ComponentModel.IContainer components = null;
        private TreeViewFixed                   ctlTree;
        /// <summary>
        /// A 1 ms timer restarted on every AfterCheck. Its Tick runs OnAfterLastCheck once message
        /// processing resumes after a burst of checks.
        /// </summary>
        private System.Windows.Forms.Timer      tmrAfterLastCheck;

        /// <summary>
        /// The uxtheme SetWindowTheme call; the constructor uses it to give the tree the Explorer
        /// visual style.
        /// </summary>
        [DllImport("uxtheme.dll", EntryPoint = "SetWindowTheme", ExactSpelling = true, CharSet = CharSet.Unicode)]
        private static extern int SetWindowTheme(IntPtr hwnd, string pszSubAppName, string pszSubIdList);

        #endregion           

        #region Public types

        /// <summary>
        /// Snapshot of a folder handed out in events and by GetSelectedFolders. Equality compares
        /// only EntryID and StoreID, so two instances with different Path or Name still match.
        /// </summary>
        public class FolderInfo {
            public string EntryID { get; private set; }
            public string StoreID { get; private set; }
            public string Path { get; private set; }
            public string Name { get; private set; }
            /// <summary>
            /// For entry "E1" and store "S1" this gives "E1.S1", the same key as TreeNodeTag.Key,
            /// so it matches the keys of m_mapNodes and m_mapSelectedID.
            /// </summary>
            public string Key { get { return EntryStore2Key(EntryID, StoreID); } }
            public FolderInfo(string entryID, string storeID, string path, string name) {
                EntryID = entryID;
                StoreID = storeID;
                Path = path;
                Name = name;
            }
            public override string ToString() {
                return Name;
            } // ToString
            public override int GetHashCode() {
                return base.GetHashCode();
            } // GetHashCode
            public override bool Equals(object obj) {
                FolderInfo fi = obj as FolderInfo;
                if (fi == null) return false;
                return ((EntryID == fi.EntryID) && (StoreID == fi.StoreID));
            } // Equals
            /// <summary>
            /// Case-insensitive comparers that fit Comparison&lt;FolderInfo&gt;, for sorting lists
            /// of folders by full tree path or by display name.
            /// </summary>
            public static int CmpByPath(FolderInfo x, FolderInfo y) {
                return String.Compare(x.Path, y.Path, true);
            } // CmpByPath
            public static int CmpByName(FolderInfo x, FolderInfo y) {
                return String.Compare(x.Name, y.Name, true);
            } // CmpByName
        } // FolderInfo

        /// <summary>
        /// Event payload for FolderSelected and FolderUnselected; both constructors end with a
        /// FolderInfo in Folder.
        /// </summary>
        public class FolderEventArgs : EventArgs {
            public FolderInfo Folder { get; private set; }
            public FolderEventArgs(FolderInfo fi) {
                Folder = fi;
            } // FolderEventArgs
            public FolderEventArgs(string entryID, string storeID, string path, string name) {
                Folder = new FolderInfo(entryID, storeID, path, name);
            } // FolderEventArgs
        } // FolderEventArgs

        public delegate void FolderEventArgsHandler(object sender, FolderEventArgs e);


        /// <summary>
        /// Per-store data cached by GetStore. IPMFolderID is the entry ID of the store's IPM root
        /// folder, which backs the store's root node; GetRootNode uses it to find that node.
        /// </summary>
        private class StoreInfo {
            public string                   StoreID { get; private set; }
            public Redemption.TxStoreKind   StoreKind { get; private set; }
            public bool                     Default { get; private set; }
            public string                   IPMFolderID { get; private set; }
            public StoreInfo(string storeID, Redemption.TxStoreKind storeKind, bool bDefault, string IPMFolderID) {
                StoreID = storeID;
                StoreKind = storeKind;
                Default = bDefault;
                this.IPMFolderID = IPMFolderID;
            }
            /// <summary>
            /// Passes the folder to FolderIcons.Get and uses none of this StoreInfo's fields.
            /// </summary>
            public EFolderIcon GetFolderIcon(RDOFolder rdoFolder) {
                return FolderIcons.Get(rdoFolder);
            }
        } // StoreInfo

        public event FolderEventArgsHandler     FolderSelected;
        public event FolderEventArgsHandler     FolderUnselected;

        public event EventHandler               ItemTypeChanged;
        /// <summary>
        /// Current item type: null until Init supplies one or the first check sets it.
        /// </summary>
        public Redemption.rdoItemType?          ItemType { get { return m_itemType; } }
        /// <summary>
        /// True only when every bit of ReadOnlyItemType is present in the flags given to Init.
        /// </summary>
        private bool ItemType_IsReadOnly { get { return ((m_flags & EFlags.ReadOnlyItemType) == EFlags.ReadOnlyItemType); } }

        public bool                             ItemType_IsContact { get { return (m_itemType.HasValue && (m_itemType.Value == Redemption.rdoItemType.olContactItem)); } }

        /// <summary>
        /// Set true only at the end of Init.
        /// </summary>
        public bool                             IsInitialized { get; private set; }


        /// <summary>
        /// Minimum milliseconds between pumps in DoEvents; zero or a negative value pumps on every
        /// call.
        /// </summary>
        public int                              DoEventsInteval { get; set; } = 250;   // Interval for DoEvents
        public bool                             DoEventsEnabled { get; set; } = true;    // When canceling the form, disable Application.DoEvents(). Occasionally the form will not close while DoEvents() is executing.
        #endregion           

        #region Public methods and events
        /// <summary>
        /// Runs the designer setup, then docks the tree. Reading ctlTree.Handle creates the native
        /// window, so SetWindowTheme can apply the Explorer style. IsInitialized stays false until
        /// Init.
        /// </summary>
        public CtlOutlookFolders() {
            InitializeComponent();
            ctlTree.Dock = DockStyle.Fill;

            SetWindowTheme(ctlTree.Handle, "Explorer", null);

            IsInitialized = false;
        } // CtlOutlookFolders

        /// <summary>
        /// Builds the key "EntryID.StoreID", for example ("E1","S1") gives "E1.S1". FolderInfo.Key,
        /// TreeNodeTag.Key and GetNode all use it, so map lookups agree.
        /// </summary>
        private static string EntryStore2Key(string EntryID, string StoreID) {
            return String.Format("{0}.{1}", EntryID, StoreID);
        } // EntryStore2Key

        /// <summary>
        /// Draws two checkbox images: index 0 unchecked and index 1 checked, the order TreeView
        /// uses for state images when CheckBoxes is on. Logs and returns null if drawing fails.
        /// </summary>
        private static ImageList CreateStateImageList(Size size) {
            try {
                Size glyphSize = new Size();

                ImageList il = new ImageList();
                il.ImageSize = size;
                il.ColorDepth = ColorDepth.Depth32Bit;
                for (int i = 0; i < 2; i++) {
                    CheckBoxState state = (i == 0) ? CheckBoxState.UncheckedNormal : CheckBoxState.CheckedNormal;
                    Bitmap bm = new Bitmap(size.Width, size.Height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
                    Graphics graph = Graphics.FromImage(bm);
                    // The glyph size is measured on the first pass only and reused to centre both
                    // images vertically.
                    if (i == 0)
                        glyphSize = CheckBoxRenderer.GetGlyphSize(graph, CheckBoxState.UncheckedNormal);
                    graph.Clear(il.TransparentColor);
                    // For an image 16 high and a glyph 13 high, (16-13)>>1 = 1, so the glyph is
                    // drawn one pixel down at x 0.
                    CheckBoxRenderer.DrawCheckBox(graph, new Point(0, (size.Height - glyphSize.Height) >> 1), state);
                    il.Images.Add(bm);
                    // The Graphics object is disposed on each pass; the bitmap stays with the
                    // image list.
                    graph.Dispose();
                }
                return il;
            }
            catch (Exception ex) {
                Globals.Log.Error("CtlOutlookFolders.CreateStateImageList", ex);
                return null;
            } // try/catch
        } // CreateStateImageList

        /// <summary>
        /// Resets all state and rebuilds the root nodes, so calling it again reloads the tree. The
        /// flags and item type hold until the next Init; passing ReadOnlyItemType together with an
        /// itemType fixes that type.
        /// </summary>
        public void Init(RDOSession rdoSession, EFlags flags = CtlOutlookFolders.EFlags.None, Redemption.rdoItemType? itemType = default(Redemption.rdoItemType?)) {
            Size szDefault = new Size(16, 16);
            // WinApi.Scale adapts 16x16 to the current DPI. The custom checkbox images are set
            // only when no scaling applies; otherwise the tree keeps its own state images.
            Size szCurrent = WinApi.Scale(szDefault);
            ctlTree.ImageList = FolderIcons.CreateImageList(szCurrent);
            if (szCurrent == szDefault)
                ctlTree.StateImageList = CreateStateImageList(szCurrent);
            ctlTree.Nodes.Clear();

            m_rdoSession = rdoSession;
            m_flags = flags;
            m_itemType = itemType;
            m_DefaultStoreID = null;
            m_mapStoreInfo = new Dictionary<string, StoreInfo>();
            m_mapNodes = new Dictionary<string, TreeNode>();
            m_mapSelectedID = new Dictionary<string, string>();
            m_lstSelectedFolders = new List<FolderInfo>();

            // Errors from single stores are ignored, so Init completes even if some stores cannot
            // be opened.
            AddRootNodes(true);

            IsInitialized = true;
        } // Init

        /// <summary>
        /// Restores a saved selection. Failing that, it shows the folder active in the explorer,
        /// and failing that it expands the default store. Exceptions are logged and not rethrown.
        /// </summary>
        public void InitSelection(FolderInfo[] selectedFolders, EntryStoreID activeExplorerFolderID, bool forceExpandDefalutStore = false) {
            Globals.Log.TimingStart();
            try {
                ClearSelectedFolders();
                if (selectedFolders != null) {
                    for (int i = 0, n = selectedFolders.Length; i < n; i++) {
                        FolderInfo fi = selectedFolders[i];
                        // Each SelectFolder adds missing ancestor nodes and scrolls to the folder;
                        // folders that cannot be found or are filtered out are skipped without
                        // error.
                        SelectFolder(fi.EntryID, fi.StoreID, true);
                    }
                }
                bool bExpanded = false;
                // The explorer folder is used only when nothing was restored, so a saved selection
                // takes precedence.
                if ((SelectedFoldersCount == 0) && (activeExplorerFolderID != null) && !activeExplorerFolderID.IsEmpty) {
                    if (ExpandStore(activeExplorerFolderID.StoreID, false)) bExpanded = true;
                    if (EnsureFolder(activeExplorerFolderID, true)) bExpanded = true;
                }
                // With activeExplorerFolderID null and no selection, bExpanded stays false and the
                // default store is expanded. forceExpandDefalutStore expands it even when another
                // store was already expanded.
                if (forceExpandDefalutStore || !bExpanded) {
                    ExpandStore(null, false);
                }
            }
            catch (Exception ex) {
                Globals.Log.Error("CtlOutlookFolders.InitSelection", ex);
            }
            finally {
                Globals.Log.TimingEnd3("CtlOutlookFolders.InitSelection", "InitSelection");
            } // try/finally            
        } // InitSelection

        /// <summary>
        /// Picks the root node by its position among the roots; an index out of range returns
        /// false.
        /// </summary>
        public bool ExpandStore(int iStore, bool bExpandAll = false) {
            TreeNode node = (iStore >= 0 && iStore < ctlTree.Nodes.Count) ? ctlTree.Nodes[iStore] : null;
            if (node != null) return ExpandNode(node, bExpandAll);
            else return false;
        } // ExpandStore

        /// <summary>
        /// A null or empty storeID means the default store. Returns false when no root node is
        /// known for that store, which needs its StoreInfo to be cached already.
        /// </summary>
        public bool ExpandStore(string storeID = null, bool bExpandAll = false) {
            TreeNode node = GetRootNode((!String.IsNullOrEmpty(storeID)) ? storeID : m_DefaultStoreID);
            if (node != null) return ExpandNode(node, bExpandAll);
            else return false;
        } // ExpandStore

        /// <summary>
        /// Clears m_bExpandByUser around the expansion so OnBeforeExpand loads children quietly;
        /// the finally block restores it even if expansion throws. The result is always true, and
        /// the ExpandStore overloads return false themselves when they find no node.
        /// </summary>
        private bool ExpandNode(TreeNode node, bool bExpandAll = false) {
            if (node != null) {
                m_bExpandByUser = false;
                try {
                    // ExpandAll raises BeforeExpand at each level, so the whole subtree is loaded
                    // from the store.
                    if (bExpandAll) node.ExpandAll();
                    else node.Expand();
                }
                catch {
                    throw;
                }
                finally {
                    m_bExpandByUser = true;
                }
            }
            return true;
        } // ExpandNode

        /// <summary>
        /// One root node per store that was added.
        /// </summary>
        public int StoreCount { get { return ctlTree.Nodes.Count; } }
        #endregion           

        #region Private methods

        /// <summary>
        /// Rebuilds all root nodes from the session's stores and returns false if none could be
        /// added.
        /// </summary>
        private bool AddRootNodes(bool bIgnoreErrors = true) {

            bool bOK = false;
            RDOStores rdoStores = null;
            try {
                ctlTree.Nodes.Clear();
                m_mapNodes.Clear();
                rdoStores = m_rdoSession.Stores;
                // The loop runs n+1 times. i=0 reads DefaultStore, and i=1..n use Item(i). When
                // the default store shows up again among those, its matching entry ID skips it, so
                // the default store is added first.
                for (int i = 0, n = rdoStores.Count; i <= n; i++) {    // enumerate MAPI stores
                    bool bAdded = false;
                    RDOStore rdoStore = null;
                    string storeID = null;
                    try {
                        rdoStore = (i == 0) ? rdoStores.DefaultStore : rdoStores.Item(i);
                        storeID = rdoStore.EntryID;
                        // Only the entry ID is kept. The store is released at once, and
                        // AddRootNode reopens it through GetStore.
                        Globals.ReleaseCOM(rdoStore);
                        rdoStore = null;
                        if (i == 0) {
                            m_DefaultStoreID = storeID;
                        }
                        else if (storeID == m_DefaultStoreID) {
                            continue;
                        }
                        bAdded = (AddRootNode(storeID) != null);
                    }
                    catch (Exception ex) {
                        Globals.Log.Error("CtlOutlookFolders.AddRootNodes", ex, "--Connecting to store.");
                        bAdded = false;
                    }
                    finally {
                        Globals.ReleaseCOM(rdoStore);
                    } // try/catch/finally

                    // With bIgnoreErrors false, the first store that fails aborts with false, and
                    // the root nodes added before it stay in place.
                    if (!bIgnoreErrors && !bAdded) return false;
                } // for (i = ...
                if (ctlTree.Nodes.Count == 0) {
                    return false;
                }
                bOK = true;

            }
            catch (Exception ex) {
                bOK = false;
                Globals.Log.Error("CtlOutlookFolders.AddRootNodes", ex);
            }
            finally {
                Globals.ReleaseCOM(rdoStores);
            } // try/catch/finally
            return bOK;
        } // AddRootNodes

        /// <summary>
        /// Opens the store through GetStore, which caches the StoreInfo that AddNode needs. It then
        /// adds a node for the IPM root, labelled with the store name rather than the folder name.
        /// Logs and returns null on failure.
        /// </summary>
        private TreeNode AddRootNode(string storeID) {
            RDOStore rdoStore = null;
            RDOFolder rdoFolder = null;
            bool bChildrenSupported = true;

            try {
                rdoStore = GetStore(storeID);
                rdoFolder = rdoStore.IPMRootFolder;
                TreeNode nodeRoot = AddNode(null, rdoFolder, rdoStore.Name, bChildrenSupported);
                if (nodeRoot == null) {
                    throw new Exception("AddFolderNode");
                }
                // A throttled message pump keeps the UI responsive while many stores open.
                DoEvents();

                return nodeRoot;
            }
            catch (Exception ex) {
                Globals.Log.Error("CtlOutlookFolders.AddRootNode", ex, "--Connecting to store.");
                return null;
            }
            finally {
                Globals.ReleaseCOM(rdoStore);
                Globals.ReleaseCOM(rdoFolder);
            } // try/catch/finally            
        } // AddRootNode

        /// <summary>
        /// Builds the tag, decides whether an expand sign is needed, inserts the node in name
        /// order, registers it in m_mapNodes and sets its colour and icon for the item type.
        /// HasChildren is false when children are not supported or the probe finds no visible
        /// subfolder. In every other case it is null, meaning not yet loaded, and the node gets a
        /// placeholder and is loaded lazily.
        /// </summary>
        private TreeNode AddNode(TreeNode nodeParent, RDOFolder rdoFolder, string sFolderName = null, bool bChildrensSupported = true) {
            TreeNodeTag tag = null;
            TreeNode node = null;
            TreeNodeCollection nodes = (nodeParent != null) ? nodeParent.Nodes : ctlTree.Nodes;
            int nPosition = 0;
            StoreInfo si = null;

            tag = new TreeNodeTag();
            tag.Name = (sFolderName != null) ? sFolderName : rdoFolder.Name;
            tag.EntryID = rdoFolder.EntryID;
            tag.StoreID = rdoFolder.StoreID;
            tag.DefaultItemType = Globals.GetDefaultItemType(rdoFolder);
            if (!bChildrensSupported) {
                tag.HasChildren = false;
            }
            else {
            // This stays null, not true, even when a subfolder is found, so the real children are
            // still enumerated on first expand.
            tag.HasChildren = null;
                // Root nodes are not probed and always show an expand sign.
                if (nodeParent != null) {
                    // find first child
                    RDOFolders rdoFolders = null;
                    RDOFolder rdoFirstChild = null;
                    try {
                        rdoFolders = rdoFolder.Folders;
                        rdoFirstChild = rdoFolders.GetFirst();
                        // Without ShowHiddenFolders, hidden subfolders do not count. A folder
                        // whose only subfolder is hidden gets HasChildren false and no expand
                        // sign.
                        if ((m_flags & EFlags.ShowHiddenFolders) == EFlags.None) {
                            while (rdoFirstChild != null) {
                                object fld = rdoFirstChild.Fields[MAPITags.PR_ATTR_HIDDEN];
                                // A missing PR_ATTR_HIDDEN value counts as not hidden.
                                if (fld == null || !((bool)fld)) break;
                                Globals.ReleaseCOM(rdoFirstChild);
                                rdoFirstChild = null;
                                rdoFirstChild = rdoFolders.GetNext();
                            }
                        }
                        if (rdoFirstChild == null) {
                            // no subfolders
                            tag.HasChildren = false;
                        }
                    }
                    catch (Exception ex) {
                        // A failed probe leaves HasChildren null, so expanding the node later
                        // tries a full enumeration.
                        Globals.Log.Error("CtlOutlookFolders.AddNode", ex, "--Getting first child folder");
                    }
                    finally {
                        Globals.ReleaseCOM(rdoFirstChild);
                        Globals.ReleaseCOM(rdoFolders);
                    } // try/catch/finally
                } // if (nodeParent != null)
            } // if() ... else
            // StoreInfo exists only if GetStore has opened this store; otherwise the node falls
            // back to the Mail icon.
            if (m_mapStoreInfo.TryGetValue(tag.StoreID, out si)) {
                tag.FolderIcon = si.GetFolderIcon(rdoFolder);
            }
            else {
                Debug.Assert(false, "CtlOutlookFolders.AddNode", "m_mapStoreInfo[StoreID] != null");
                tag.FolderIcon = EFolderIcon.Mail;
            } // if()... else

            // Keeps siblings in alphabetical order.
            nPosition = AddNode_FindPosition(nodeParent, tag.Name);

            // Both image indices are set from the icon enum value; SetItemType_UpdateNode may then
            // flip bit 0 to show the gray variant.
            node = nodes.Insert(nPosition, tag.Key, tag.Name, (int)(tag.FolderIcon), (int)(tag.FolderIcon));
            node.Tag = tag;
            // Overwrites any node registered earlier under the same key.
            m_mapNodes[tag.Key] = node;

            // initially display [+] (expand) symbol by adding dummy subnode, remove when expanded
            if (!tag.HasChildren.HasValue)
            {
                // The placeholder has no tag. AddEnsureChildNodes_ removes it when the real
                // children are loaded.
                node.Nodes.Add("DUMMY", "DUMMY");
            }
            // The recursive update also reaches the placeholder child.
            SetItemType_UpdateNode(node, true);

            return node;
        } // AddNode

        /// <summary>
        /// Scans for the first sibling whose text sorts after the name, ignoring case, so equal
        /// names go after existing ones. With siblings "Archive" and "Inbox", the name "Drafts"
        /// returns 1. At root level the scan starts at 1, so the first root node stays on top.
        /// </summary>
        private int AddNode_FindPosition(TreeNode nodeParent, string name) {
            TreeNodeCollection nodes = (nodeParent != null) ? nodeParent.Nodes : ctlTree.Nodes;
            int n = nodes.Count;
            int i = (nodeParent != null) ? 0 : 1;   // skip first node, Folder list
            for (; i < n; i++) {
                if (String.Compare(name, nodes[i].Text, true) < 0) {
                    return i;
                }
            }
            return n;
        } // AddNode_FindPosition

        /// <summary>
        /// Loads children for a node not yet loaded before it opens, raising the load events only
        /// for expansions the user made.
        /// </summary>
        private void OnBeforeExpand(object sender, TreeViewCancelEventArgs e) {
            TreeNode nodeParent = e.Node;
            TreeNodeTag tagParent = (nodeParent != null) ? (TreeNodeTag)(nodeParent.Tag) : null;
            if ((nodeParent == null) || (tagParent == null)) {
                Globals.Log.Assert(false, "CtlOutlookFolders.OnBeforeExpand", "node != null && tag != null");
                return;
            } // if (node == null || ... 

            if (!tagParent.HasChildren.HasValue) {
                AddEnsureChildNodes(nodeParent, false, m_bExpandByUser);
            }
        } // OnExpanding

        /// <summary>
        /// Only checks that the node and its tag exist.
        /// </summary>
        private void OnAfterExpand(object sender, TreeViewEventArgs e) {
            TreeNode nodeParent = e.Node;
            TreeNodeTag tagParent = (nodeParent != null) ? (TreeNodeTag)(nodeParent.Tag) : null;
            if ((nodeParent == null) || (tagParent == null)) {
                Globals.Log.Assert(false, "CtlOutlookFolders.OnAfterExpand", "node != null && tag != null");
                return;
            } // if (node == null || ... 
        } // OnAfterExpand

        // If parent node has not been populated with children, enumerate actual folders in the store 
        // and add child nodes to it.
        // If bRecursive, all children are enumerated when this node is expanded first time.
        private void AddEnsureChildNodes(TreeNode nodeParent, bool bRecursive, bool bRaiseEvents) {
            // bLoading is shared by reference with the recursion, so the wait cursor and
            // BeforeSubFoldersLoaded happen at most once per call and are undone once here, even
            // after a logged exception. AfterSubFoldersLoaded fires only if something was loaded
            // and bRaiseEvents is set.
            bool bLoading = false;
            try {
                AddEnsureChildNodes_(nodeParent, bRecursive, bRaiseEvents, ref bLoading);
            }
            catch (Exception ex) {
                Globals.Log.Error("CtlOutlookFolders.AddEnsureChildNodes", ex);
            }
            if (bLoading) {
                ctlTree.Cursor = Cursors.Default;
                if (bRaiseEvents) OnAfterSubFoldersLoaded();
            }
        } // AddEnsureChildNodes

        /// <summary>
        /// Loads children only when HasChildren is null. Nodes already loaded are skipped, but
        /// recursion still descends into the children they already hold.
        /// </summary>
        private void AddEnsureChildNodes_(TreeNode nodeParent, bool bRecursive, bool bRaiseEvent, ref bool bLoading) {
            TreeNodeTag tagParent = (TreeNodeTag)(nodeParent.Tag);
            if (tagParent == null) {
                Globals.Log.Assert(false, "CtlOutlookFolders.AddEnsureChildNodes_", "tagParent != null");
                return;
            } // if (tagParent == null)

            if (!tagParent.HasChildren.HasValue) {
                // fill the node with children
                RDOFolder rdoFolderParent = null;
                RDOFolders rdoFolders = null;
                RDOFolder rdoFolderChild = null;

                if (!bLoading) {
                    bLoading = true;
                    ctlTree.Cursor = Cursors.WaitCursor;
                    if (bRaiseEvent) OnBeforeSubFoldersLoaded();
                }
                // Removes the DUMMY placeholder and any earlier children before the real
                // enumeration.
                if (nodeParent.Nodes.Count > 0) nodeParent.Nodes.Clear();
                try {
                    rdoFolderParent = GetFolder(tagParent.EntryID, tagParent.StoreID);

                } 
                catch (Exception ex) {
                    Globals.Log.Error("CtlOutlookFolders.AddEnsureChildNodes_", ex, "--Getting folder");
                    // If the parent folder cannot be opened, HasChildren stays null, so a later
                    // expansion tries again.
                    return;
                }
                try {
                    rdoFolders = rdoFolderParent.Folders;
                    rdoFolderChild = rdoFolders.GetFirst();
                } 
                catch (Exception ex) {
                    Globals.Log.Error("CtlOutlookFolders.AddEnsureChildNodes_", ex, "--Getting subfolder of (" + GetSafeFolderPath(rdoFolderParent) + ")");
                    Globals.ReleaseCOM(rdoFolderParent);
                    Globals.ReleaseCOM(rdoFolders);
                    Globals.ReleaseCOM(rdoFolderChild);
                    return;
                }
                while (rdoFolderChild != null) {
                    try {
                        // Folders filtered by IsSupportedFolder, such as deleted, sync-issue or
                        // hidden ones depending on the flags, get no node.
                        if (IsSupportedFolder(rdoFolderChild)) {
                            AddNode(nodeParent, rdoFolderChild);
                        }
                    } catch (Exception ex) {
                        Globals.Log.Error("CtlOutlookFolders.AddEnsureChildNodes_", ex, 
                            "--Reading folder properties of (" + GetSafeFolderPath(rdoFolderChild) + ")");
                    }

                    try {
                        Globals.ReleaseCOM(rdoFolderChild);
                        rdoFolderChild = null; // to be sure it will not be released twice (also, after Next() exception below)
                        rdoFolderChild = rdoFolders.GetNext();
                    }
                    catch (Exception ex) {
                        Globals.Log.Error("CtlOutlookFolders.AddEnsureChildNodes_", ex, "--Reading next child folder of (" + GetSafeFolderPath(rdoFolderParent) + ")");
                        // A failure fetching the next child ends the enumeration; children added
                        // so far are kept.
                        break;
                    }
                } // while()
                // Node.HasChildren is protected
                tagParent.HasChildren = (nodeParent.Nodes.Count > 0);

                Globals.ReleaseCOM(rdoFolderParent);
                Globals.ReleaseCOM(rdoFolders);
                Globals.ReleaseCOM(rdoFolderChild);

                // Pumps messages only during loads that raise events.
                if (bRaiseEvent) DoEvents();
            } // if (tagParent.HasChildren)

            // Recursion covers every child; check cascades use it so the whole subtree exists
            // before checked descendants are counted.
            if (bRecursive) {
                for (int i = 0, n = nodeParent.Nodes.Count; i < n; i++) {
                    AddEnsureChildNodes_(nodeParent.Nodes[i], bRecursive, bRaiseEvent, ref bLoading);
                }
            }
        } // AddEnsureChildNodes_

        /// <summary>
        /// Adds the folder and its ancestors to the tree and, if asked, highlights the folder and
        /// scrolls to it without checking it.
        /// </summary>
        public bool EnsureFolder(EntryStoreID folderID, bool bEnsureVisible = true) {
            return EnsureFolder(folderID.EntryID, folderID.StoreID, bEnsureVisible);
        } // EnsureFolder

        /// <summary>
        /// Returns false when the folder cannot be opened, lies outside the IPM subtree, sits under
        /// a filtered folder or is filtered itself.
        /// </summary>
        public bool EnsureFolder(string entryID, string storeID, bool bEnsureVisible = true) {
            TreeNode nodeFolder = AddEnsureNode(entryID, storeID);
            if (nodeFolder == null) return false;

            if (bEnsureVisible) {
                nodeFolder.EnsureVisible();
                ctlTree.SelectedNode = nodeFolder;
            }
            return true;
        } // EnsureFolder

        /// <summary>
        /// Returns a copy as an array, or null rather than an empty array when nothing is selected.
        /// </summary>
        public FolderInfo[] GetSelectedFolders() {
            return ((m_lstSelectedFolders.Count != 0) ? m_lstSelectedFolders.ToArray() : null);
        } // GetSelectedFolders

        public int SelectedFoldersCount { get { return m_lstSelectedFolders.Count; } }

        /// <summary>
        /// Relies on UnselecteFolder unchecking the node, so OnAfterCheck removes the entry at
        /// index 0; each pass depends on that removal.
        /// </summary>
        public void ClearSelectedFolders() {
            while (m_lstSelectedFolders.Count > 0) {
                FolderInfo fi = m_lstSelectedFolders[0];
                UnselecteFolder(fi.EntryID, fi.StoreID);
            }
        } // ClearSelectedFolders

        /// <summary>
        /// Clears m_bSkipUnknowCheck so OnBeforeCheck applies its rules to this check from code.
        /// Those rules may cancel the check, for example on a root or on another item type while
        /// the type is locked, so the result reads Checked back. The first selection may also set
        /// the item type.
        /// </summary>
        public bool SelectFolder(string entryID, string storeID, bool bEnsureVisible = true) {
            TreeNode nodeFolder = AddEnsureNode(entryID, storeID);
            if (nodeFolder == null) return false;
            if (!nodeFolder.Checked) {
                m_bSkipUnknowCheck = false;
                nodeFolder.Checked = true;
            }
            if (bEnsureVisible) {
                nodeFolder.EnsureVisible();
                ctlTree.SelectedNode = nodeFolder;
            }
            return nodeFolder.Checked;
        } // SelectFolder

        /// <summary>
        /// A folder with no node counts as already unselected and returns true. It clears the same
        /// gate as SelectFolder.
        /// </summary>
        public bool UnselecteFolder(string entryID, string storeID) {
            TreeNode nodeFolder = GetNode(entryID, storeID);
            if (nodeFolder == null) return true;
            if (nodeFolder.Checked) {
                m_bSkipUnknowCheck = false;
                nodeFolder.Checked = false;
            }
            return !nodeFolder.Checked;
        } // UnselecteFolder

        /// <summary>
        /// Replaces the selection. After several folders are selected with scrolling, it scrolls
        /// back to the first one so the last EnsureVisible does not leave it off screen. Returns
        /// how many were selected, which may be fewer than ar.Length.
        /// </summary>
        internal int SetSelectedFolders(EntryStoreID[] ar, bool bEnsureVisible = true) {
            ClearSelectedFolders();
            if (ar != null && ar.Length > 0) {
                for (int i = 0; i < ar.Length; i++) {
                    SelectFolder(ar[i].EntryID, ar[i].StoreID, bEnsureVisible);
                }
                if (bEnsureVisible && m_lstSelectedFolders.Count > 1) {
                    FolderInfo fi = m_lstSelectedFolders[0];
                    TreeNode node = GetNode(fi.EntryID, fi.StoreID);
                    if (node == null) {
                        Globals.Log.Assert(false, "CtlOutlookFolders.SetSelectedFolders", "GetNode(m_lstSelectedFolders[0])");
                    }
                    else {
                        node.EnsureVisible();
                    }
                }
            }
            return m_lstSelectedFolders.Count;
        } // SetSelectedFolders

        private TreeNode AddEnsureNode(string entryID, string storeID) {
            /* Returns the new or existing node for the entryID. Adds all parent 
             * nodes between the store root node and and the entryID node.
             * If the node is already there, returns that node.
             * Returns null on error.
             */
            RDOFolder rdoFolder = null;
            List<RDOFolder> parents = null;
            TreeNode nodeFolder = null;
            try {
                TreeNode nodeParentEnsured = null;
                nodeFolder = GetNode(entryID, storeID);
                if (nodeFolder != null)
                    return nodeFolder;  // entryID already exists

                rdoFolder = GetFolder(entryID, storeID);
                if (rdoFolder == null) return null; // folder no longer exists
                if (!IsSupportedFolder(rdoFolder)) return null;
                // The list runs from the IPM root down to the immediate parent, and is empty when
                // the folder is the root itself.
                parents = GetIPMParentFolders(rdoFolder); // get a list of all IPM parent folders
                if (parents == null) return null;   // folder is not IPM
                // With the folder appended, the list is the full chain from the root down to the
                // folder.
                parents.Add(rdoFolder);

                // in case the store node itself was added an entry in the parents collection might be useless
                rdoFolder = null;

                // Drops the leading entries already in the tree, leaving nodeParentEnsured at the
                // deepest existing ancestor. Chain [Root, Inbox, Sub] with only the root node
                // present becomes [Inbox, Sub], with nodeParentEnsured on the root node.
                while (parents.Count > 0) {
                    TreeNode nodeParent = GetNode(parents[0].EntryID, storeID);
                    if (nodeParent == null) break;
                    Globals.ReleaseCOM(parents[0]);
                    parents.RemoveAt(0);
                    nodeParentEnsured = nodeParent;
                }
                // Reached only when the folder itself already has a node, a case the GetNode check
                // above returns earlier.
                if (parents.Count == 0) {
                    Globals.Log.Assert(false, "CtlOutlookFolders.AddEnsureNode", "768");
                    return nodeParentEnsured;    // the folder is already in the tree
                }

                // The last entry, the folder itself, already passed IsSupportedFolder above, so
                // only ancestors are tested here. A filtered ancestor makes the folder
                // unreachable.
                for (int i = 0; i < (parents.Count - 1); i++) {
                    if (!IsSupportedFolder(parents[i])) {
                        return null;    // one of the parent folders could not be added to the control
                    }
                }

                for (int i = 0; i < parents.Count; i++) {   // parents collection might have been modified in the above while() loop
                    // With no existing ancestor, even the store root is missing, so AddRootNode
                    // creates it for parents[0], which is then the IPM root.
                    if (nodeParentEnsured == null) {
                        // add root store
                        nodeFolder = AddRootNode(storeID);
                    }
                    else {
                        TreeNodeTag tagParent = (TreeNodeTag)nodeParentEnsured.Tag;
                        if (tagParent == null) {
                            throw new Exception("tagParent == null");
                        }
                        // For a parent not yet loaded, all its children are loaded at once, which
                        // keeps the lazy state consistent, and the wanted child is then looked up.
                        // The result is null if that child was filtered.
                        if (tagParent.HasChildren == null) {
                            AddEnsureChildNodes(nodeParentEnsured, false, false);
                            nodeFolder = GetNode(parents[i].EntryID, storeID);
                        }
                        else {
                            // The parent's children are already known but this one is missing, so
                            // only this node is added.
                            nodeFolder = AddNode(nodeParentEnsured, parents[i], null);
                        }
                    }
                    if (nodeFolder == null) {
                        return null;    // some of the parent folders could not be added
                    }
                    nodeParentEnsured = nodeFolder;
                }
                return nodeFolder;
            }
            catch (Exception ex) {
                Globals.Log.Error("CtlOutlookFolders.AddEnsureNode", ex);
                return null;
            }
            finally {
                // Releases whatever is left in parents, including entries that never became nodes;
                // rdoFolder is already null once it has been moved into the list.
                Globals.ReleaseCOM(rdoFolder);
                for (int i = 0, n = ((parents == null) ? 0 : parents.Count); i < n; i++) {
                    Globals.ReleaseCOM(parents[i]);
                }
            } // try/catch/finally
        } // AddEnsureNode

        /// <summary>
        /// Compares FolderPath values with a trailing backslash so equal paths return false. A
        /// folder whose name merely starts with the root's name is also not taken as a descendant:
        /// "\A\" is not a prefix of "\AB\X\".
        /// </summary>
        private static bool IsSubFolderOf(RDOFolder rdoSubFolder, RDOFolder rdoRootFolder) {
            string subPath = ((RDOFolder2)rdoRootFolder).FolderPath + "\\";
            string path = ((RDOFolder2)rdoSubFolder).FolderPath + "\\";
            return (path.StartsWith(subPath) && (path.Length > subPath.Length));
        } // IsSubFolderOf

        /// <summary>
        /// Returns a caller-owned list of ancestor folders, ordered from the IPM root to the
        /// immediate parent. The list is empty for the root itself; the result is null if the
        /// folder lies outside the IPM subtree or on error.
        /// </summary>
        private static List<RDOFolder> GetIPMParentFolders(RDOFolder rdoFolder) {
            RDOStore rdoStore = null;
            RDOFolder rdoRoot = null;
            RDOFolder rdoParent = null;
            List<RDOFolder> folders = null;
            try {
                rdoStore = rdoFolder.Store;
                rdoRoot = rdoStore.IPMRootFolder;
                if (rdoFolder.EntryID == rdoRoot.EntryID) {
                    return new List<RDOFolder>();
                }
                if (!IsSubFolderOf(rdoFolder, rdoRoot)) {
                    return null;
                }

                folders = new List<RDOFolder>();

                rdoParent = rdoFolder.Parent;

                while (true) {
                    if (rdoStore.StoreKind == TxStoreKind.skPublicFolders) {
                        // retrieve one more copy of the folder because the current one might have been 
                        // accessed without liks to parent folders and RDOStore will not return the 
                        // same copy of the folder that has been accessed via path
                        string parentPath = ((RDOFolder2)rdoParent).FolderPath;
                        RDOFolder rdoNewRefFolder = ((RDOStore2)rdoStore).GetFolderFromPath(parentPath);
                        // If the copy fetched by path has a different entry ID, it replaces the
                        // parent; a copy with the same ID is released and the original is kept.
                        if (rdoParent.EntryID != rdoNewRefFolder.EntryID) {
                            Globals.ReleaseCOM(rdoParent);
                            rdoParent = null;   
                            rdoParent = rdoNewRefFolder;
                            rdoNewRefFolder = null;
                        }
                        if (rdoNewRefFolder != null) {
                            Globals.ReleaseCOM(rdoNewRefFolder);
                        }
                    } // if (rdoStore.StoreKind == Redemption.TxStoreKind.skPublicFolders)
                    // Inserting at 0 makes the result run root first.
                    folders.Insert(0, rdoParent);
                    if (rdoParent.EntryID == rdoRoot.EntryID) {
                        break; // folder under the store root
                    }
                    rdoParent = rdoParent.Parent;
                }
                // Nulling hands the last reference to the list, so the finally block does not
                // release it.
                rdoParent = null;
                return folders;
            }
            catch (Exception ex) {
                Globals.Log.Error("CtlOutlookFolders.GetIPMParentFolders", ex);
                return null;
            }
            finally {
                Globals.ReleaseCOM(rdoStore);
                Globals.ReleaseCOM(rdoRoot);
                Globals.ReleaseCOM(rdoParent);
            } // try/catch/finally
        } // GetIPMParentFolders

        /// <summary>
        /// Filters folders by the flags. Deleted-items and sync-issue detection applies only to
        /// mail and note folders and relies on the icon classification. Errors while reading are
        /// logged, and the folder is then treated as supported.
        /// </summary>
        private bool IsSupportedFolder(RDOFolder rdoFolder) {
            try {
                Redemption.rdoItemType type = Globals.GetDefaultItemType(rdoFolder);
                if ((m_flags & EFlags.ShowDeletedItems) == EFlags.None) {
                    if ((type == Redemption.rdoItemType.olNoteItem) ||
                        (type == Redemption.rdoItemType.olMailItem)) {
                        if (GetFolderIcon(rdoFolder) == EFolderIcon.DeletedItems) {
                            Globals.Log.InfoFormat3("CtlOutlookFolders.IsSupportedFolder", "--Skipping deleted items folder \"{0}\"", GetSafeFolderPath(rdoFolder));
                            return false;
                        }
                    }
                }
                if ((m_flags & EFlags.ShowSyncIssues) == EFlags.None) {
                    if ((type == Redemption.rdoItemType.olNoteItem) ||
                        (type == Redemption.rdoItemType.olMailItem)) {
                        if (GetFolderIcon(rdoFolder) == EFolderIcon.SyncIssues) {
                            Globals.Log.InfoFormat3("CtlOutlookFolders.IsSupportedFolder", "--Skipping sync issues folder \"{0}\"", GetSafeFolderPath(rdoFolder));
                            return false;
                        }
                    }
                }
                if ((m_flags & EFlags.ShowHiddenFolders) == EFlags.None) {
                    // A missing hidden property counts as not hidden.
                    object fld = rdoFolder.Fields[MAPITags.PR_ATTR_HIDDEN];
                    if (fld != null && ((bool)fld)) {
                        Globals.Log.InfoFormat3("CtlOutlookFolders.IsSupportedFolder", "--Skipping hidden folder \"{0}\"", GetSafeFolderPath(rdoFolder));
                        return false;
                    }
                }
            }
            catch (Exception ex) {
                Globals.Log.Error("CtlOutlookFolders.IsSupportedFolder", ex, String.Format("--Skipping folder \"{0}\"", GetSafeFolderPath(rdoFolder)));
            }
            return true;
        } // IsSupportedFolder

        /// <summary>
        /// Opens the store and, when the matching flag is set and skipUnwrap is false, puts the
        /// unwrapped store in place of an IMAP or EAS one. The caller owns the returned store. The
        /// first call per ID caches StoreInfo under the requested ID, taking kind and IPM root from
        /// the store actually returned.
        /// </summary>
        private RDOStore GetStore(string storeID, bool skipUnwrap = false) {
            RDOStore rdoStore = null;
            bool bUnwrap;
            Redemption.TxStoreKind kind;
            rdoStore = m_rdoSession.GetStoreFromID(storeID);
            kind = rdoStore.StoreKind;
            if ((m_flags & EFlags.UnwrapIMAPStores) == EFlags.UnwrapIMAPStores && kind == Redemption.TxStoreKind.skIMAP) {
                bUnwrap = true;
            }
            else if ((m_flags & EFlags.UnwrapEASStores) == EFlags.UnwrapEASStores && kind == Redemption.TxStoreKind.skEAS) {
                bUnwrap = true;
            }
            else {
                bUnwrap = false;
            }
            if (bUnwrap && !skipUnwrap) {
                RDOStores rdoStores = null;
                RDOStore rdoWrappedStore = null;
                try {
                    rdoStores = m_rdoSession.Stores;
                    rdoWrappedStore = rdoStores.UnwrapStore(rdoStore);
                    Globals.ReleaseCOM(rdoStore);
                    rdoStore = null;
                    // Ownership moves to rdoStore; nulling the other variable keeps the finally
                    // block from releasing it.
                    rdoStore = rdoWrappedStore;
                    rdoWrappedStore = null;
                }
                catch (Exception ex) {
                    // If unwrapping fails, the original store is kept and returned.
                    Globals.Log.Error("CtlOutlookFolders.GetStore", ex, "Unwrap failed");
                }
                finally {
                    Globals.ReleaseCOM(rdoStores);
                    Globals.ReleaseCOM(rdoWrappedStore);
                } // try/catch/finally
            } // if (bUnwrap)
            StoreInfo si;
            if (!m_mapStoreInfo.TryGetValue(storeID, out si)) {
                RDOFolder rdoRoot = rdoStore.IPMRootFolder;
                // Default compares with m_DefaultStoreID, which AddRootNodes sets before the
                // default store's AddRootNode call.
                si = new StoreInfo(storeID, rdoStore.StoreKind, (m_DefaultStoreID == storeID), rdoRoot.EntryID);
                m_mapStoreInfo[storeID] = si;
                Globals.ReleaseCOM(rdoRoot);
            } // if ()
            return rdoStore;
        } // GetStore

        /// <summary>
        /// The caller owns the returned folder and the store is released here. Exceptions from
        /// GetStore or GetFolderFromID reach the caller.
        /// </summary>
        private RDOFolder GetFolder(string entryID, string storeID, bool skipUnwrap = false) {
            RDOStore rdoStore = null;
            try {
                rdoStore = GetStore(storeID, skipUnwrap);
                return rdoStore.GetFolderFromID(entryID);
            }
            catch {
                throw;
            }
            finally {
                Globals.ReleaseCOM(rdoStore);
            } // try/finally
        } // GetFolder

        // may return empty string
        private static string GetSafeFolderPath(RDOFolder rdoFolder) {
            // Used only in log messages; a null folder and a failed read both give an empty
            // string.
            string path = string.Empty;
            if (rdoFolder != null)
            {
                try
                {
                    path = ((RDOFolder2)rdoFolder).FolderPath;
                }
                catch { } // Exceptions are expected for IMAP stores
            } // if
            return path;
        } // GetSafeFolderPath

        /// <summary>
        /// Null for a store GetStore has not opened yet.
        /// </summary>
        private StoreInfo GetStoreInfo(string storeID) {
            StoreInfo si;
            if (!m_mapStoreInfo.TryGetValue(storeID, out si)) {
                return null;
            }
            return si;
        } // GetStoreInfo

        /// <summary>
        /// Falls back to the Mail icon when the folder's store has no cached StoreInfo.
        /// </summary>
        private EFolderIcon GetFolderIcon(RDOFolder rdoFolder) {
            StoreInfo si = GetStoreInfo(rdoFolder.StoreID);
            if (si == null) {
                return EFolderIcon.Mail;
            }
            return si.GetFolderIcon(rdoFolder);
        } // GetFolderIcon

        /// <summary>
        /// A null or empty ID returns null without a lookup.
        /// </summary>
        private TreeNode GetNode(string entryID, string storeID) {
            TreeNode node;
            if (String.IsNullOrEmpty(entryID) || String.IsNullOrEmpty(storeID) || !m_mapNodes.TryGetValue(EntryStore2Key(entryID, storeID), out node))
                return null;
            return node;
        }

        /// <summary>
        /// Looks the root up through the cached IPM root entry ID, so unknown stores, or a null
        /// m_DefaultStoreID, give null.
        /// </summary>
        private TreeNode GetRootNode(string storeID) {
            StoreInfo si;
            if (String.IsNullOrEmpty(storeID) || !m_mapStoreInfo.TryGetValue(storeID, out si)) return null;
            return GetNode(si.IPMFolderID, si.StoreID);
        } // GetRootNode

        /// <summary>
        /// False: can never be checked (root, no tag, unsupported type). Supported: the right kind
        /// of folder but of another type than the current one, and checking it switches the type.
        /// True: the type matches or none is set yet.
        /// </summary>
        private enum ECheckable {
            False = 0,
            Supported = 1,
            True = 2
        } // ECheckable
        /// <summary>
        /// Summary of the checkable descendants; None when there is nothing to count or the
        /// children are not loaded.
        /// </summary>
        private enum EChildrenChecked {
            None = -1,
            False = 0,
            True = 1,
            Mixed = 2
        } // EChildrenChecked

        /// <summary>
        /// HasChildren null means not enumerated yet and the placeholder is present; false means no
        /// visible subfolders; true means the children are loaded.
        /// </summary>
        private class TreeNodeTag {
            public string EntryID;
            public string StoreID;
            public string Name;
            public Redemption.rdoItemType DefaultItemType;
            public EFolderIcon FolderIcon;
            public bool? HasChildren;
            public string Key { get { return EntryStore2Key(EntryID, StoreID); } }
        } // TreeNodeTag

        /// <summary>
        /// Raises the event synchronously; the check handlers call it for every check change.
        /// </summary>
        protected virtual void OnFolderSelected(FolderInfo fi)
        {
            if (FolderSelected != null)
                FolderSelected(this, new FolderEventArgs(fi));
        } // OnFolderSelected

        protected virtual void OnFolderUnselected(FolderInfo fi) {
            if (FolderUnselected != null)
                FolderUnselected(this, new FolderEventArgs(fi));
        } // OnFolderUnselected

        protected virtual void OnItemTypeChanged()
        {
            if (ItemTypeChanged != null)
                ItemTypeChanged(this, EventArgs.Empty);
        } // OnItemTypeChanged

        /// <summary>
        /// Raised when a subfolder load begins, whether from a user expansion or from a check
        /// cascade in OnBeforeCheck.
        /// </summary>
        public event EventHandler  BeforeSubFoldersLoaded;
        protected virtual void OnBeforeSubFoldersLoaded()
        {
            if (BeforeSubFoldersLoaded != null)
                BeforeSubFoldersLoaded(this, EventArgs.Empty);
        } // OnBeforeSubFoldersLoaded

        public event EventHandler   AfterSubFoldersLoaded;
        protected virtual void OnAfterSubFoldersLoaded()
        {
            if (AfterSubFoldersLoaded != null)
                AfterSubFoldersLoaded(this, EventArgs.Empty);
        } // OnAfterSubFoldersLoaded

        /// <summary>
        /// Decides whether a check change may happen, and may change the item type or cascade to
        /// descendants first.
        /// </summary>
        private void OnBeforeCheck(object sender, TreeViewCancelEventArgs e) {
            TreeNode node = e.Node;
            TreeNodeTag tag = (node != null) ? (TreeNodeTag)node.Tag : null;

            // Computed before the null test; IsCheckable handles a null node itself.
            ECheckable checkFlags = (node != null) ? IsCheckable(node) : ECheckable.False;
            if (node == null || tag == null) {
                Globals.Log.Assert(false, "CtlOutlookFolders.Check", "node != null && tag != null");
                e.Cancel = true;    // do not check (or uncheck) non-email folders
                return;
            } // if (node == null || ... 
            // Checks from code pass untouched while the gate is true. SelectFolder and
            // UnselecteFolder clear it so exactly their next check is handled, and resetting it
            // here lets the checks that cascade from that one pass untouched.
            if (e.Action == TreeViewAction.Unknown) {
                if (m_bSkipUnknowCheck) return;
                m_bSkipUnknowCheck = true;
            }
            switch (checkFlags) {
                // A node that cannot be checked acts as a toggle for its subtree, and fixes the
                // item type to mail if none is set. A store root with three checkable folders, one
                // of them checked, is Mixed, so all get checked; clicking again when all are
                // checked unchecks them all.
                case ECheckable.False:
                    if (!ItemType.HasValue) {
                        SetItemType(Redemption.rdoItemType.olMailItem);
                    }
                    e.Cancel = true; // do not check or uncheck nodes that may not be selected for the item type
                    // HasChildren flags has been set earlier
                    AddEnsureChildNodes(node, true, true);
                    // next condition checks if parents need to be fixed:
                    switch (IsChildrenChecked(node)) {
                        case EChildrenChecked.None:
                            break;  //nothing else to do
                        case EChildrenChecked.False:
                            CheckChildren(node, true);
                            break;
                        case EChildrenChecked.Mixed:
                            CheckChildren(node, true);
                            break;
                        case EChildrenChecked.True:
                            CheckChildren(node, false);
                            break;
                        default:
                            Globals.Log.Assert(false, "CtlOutlookFolders.Check", "IsChildrenChecked");
                            break;
                    } // switch
                    break;
                // Checking goes ahead as it is. Unchecking cascades first: if the descendants are
                // not all checked, the uncheck is cancelled and they are all checked instead. A
                // second uncheck then clears the descendants and the node.
                case ECheckable.True:
                    // The first check takes the item type from the folder's default type.
                    if (!ItemType.HasValue) {
                        SetItemType(tag.DefaultItemType);
                    }
                    if (node.Checked) { // trying to uncheck
                        AddEnsureChildNodes(node, true, true);
                        // next condition checks if parents need to be fixed:
                        switch (IsChildrenChecked(node)) {
                            case EChildrenChecked.None:
                                break;  //nothing else to do
                            case EChildrenChecked.False:
                                e.Cancel = true;
                                CheckChildren(node, true);
                                break;
                            case EChildrenChecked.Mixed:
                                e.Cancel = true;
                                CheckChildren(node, true);
                                break;
                            case EChildrenChecked.True:
                                CheckChildren(node, false);
                                break;
                            default:
                                Globals.Log.Assert(false, "CtlOutlookFolders.Check", "IsChildrenChecked");
                                break;
                        } // switch
                    }// if (node.Checked)
                    break;
                // A folder of another type switches the item type to its own, unless the type is
                // locked. Through SetItemType_UpdateNodes this grays out and unchecks folders of
                // the old type before this one is checked.
                case ECheckable.Supported:
                    if (ItemType_IsReadOnly) {
                        e.Cancel = true;
                        break;
                    }
                    SetItemType(tag.DefaultItemType);
                    // A Supported node cannot already be checked, because SetItemType_UpdateNode
                    // unchecks every such node.
                    Globals.Log.Assert(!node.Checked, "CtlOutlookFolders.Check", "Supported && Unchecked");
                    break;
                default:
                    Globals.Log.Assert(false, "CtlOutlookFolders.Check", "checkFlags");
                    e.Cancel = true;
                    break;
            } // switch (checkFlags)
        } // OnBeforeCheck

        /// <summary>
        /// Updates the selection, guarded against duplicates. Path is node.FullPath, the node texts
        /// joined by the tree's PathSeparator, starting with the store name. The events fire even
        /// when the set did not change.
        /// </summary>
        private void OnAfterCheck(object sender, TreeViewEventArgs e) {
            TreeNode node = e.Node;
            TreeNodeTag tag = (node != null) ? (TreeNodeTag)node.Tag : null;
            FolderInfo fi = null;

            if (node == null || tag == null) {
                Globals.Log.Assert(false, "CtlOutlookFolders.OnAfterCheck", "node != null && tag != null");
                return;
            } // if (node == null || ... 

            fi = new FolderInfo(tag.EntryID, tag.StoreID, node.FullPath, node.Text);
            if (node.Checked) {
                if (!m_mapSelectedID.ContainsKey(tag.Key)) {
                    m_mapSelectedID[tag.Key] = tag.Key;
                    m_lstSelectedFolders.Add(fi);
                }
                OnFolderSelected(fi);
            }
            else {
                if (m_mapSelectedID.ContainsKey(tag.Key)) {
                    m_mapSelectedID.Remove(tag.Key);
                    // Searches from the end and removes the first FolderInfo that Equals finds.
                    for (int i = m_lstSelectedFolders.Count - 1; i >= 0; i--) {
                        if (fi.Equals(m_lstSelectedFolders[i])) {
                            m_lstSelectedFolders.RemoveAt(i);
                            break;
                        }
                    }
                }
                OnFolderUnselected(fi);
            }
            // Turning the timer off and on restarts its countdown, so OnAfterLastCheck runs once
            // after a burst of checks.
            tmrAfterLastCheck.Enabled = false;
            tmrAfterLastCheck.Enabled = true;
        } // OnAfterCheck

        /// <summary>
        /// When the last folder has been unchecked and the type is not locked, clears the item
        /// type. All supported folders become checkable again, and ItemTypeChanged is raised.
        /// </summary>
        private void OnAfterLastCheck(object sender, EventArgs e) {
            tmrAfterLastCheck.Enabled = false;
            if ((m_mapSelectedID.Count == 0) && !ItemType_IsReadOnly) {
                Redemption.rdoItemType? itemType = ItemType;
                if (itemType.HasValue) {
                    itemType = null;
                    SetItemType(itemType);
                }
            }
        } // OnAfterLastCheck

        /// <summary>
        /// The tests run in order, so a root is False whatever its type. With ItemType set to
        /// contact, a mail folder is Supported; with no ItemType, any supported non-root folder is
        /// True.
        /// </summary>
        private ECheckable IsCheckable(TreeNode node) {
            TreeNodeTag tag = (node != null) ? (TreeNodeTag)node.Tag : null;
            if (node == null) {
                Globals.Log.Assert(false, "CtlOutlookFolders.IsCheckable", "node != null");
                return ECheckable.False;
            } // IF(node == null)
            if (tag == null) {
                return ECheckable.False;
            } // IF(tag == null)
            if (node.Parent == null) {
                return ECheckable.False;         // unlike Outlook (2003), don't allow to check root
            } // IF(node.Parent == null)
            if (!Globals.SupportedItemType(tag.DefaultItemType)) {
                return ECheckable.False;
            }
            if (ItemType.HasValue) {
                if (this.ItemType.Value != tag.DefaultItemType) {
                    return ECheckable.Supported;
                } // IF(m_itemType != tag.DefaultItemType)
            } // IF (ItemType.HasValue)
            return ECheckable.True;
        } // IsCheckable

        /// <summary>
        /// Counts direct children that are True, then with recursion folds in each child's own
        /// summary. None adds nothing, False adds 1 to the total, True adds 1 of 1, and Mixed adds
        /// 2 with 1 checked, which forces Mixed. Two True children, one checked, with no
        /// grandchildren gives 1 of 2, so Mixed.
        /// </summary>
        private EChildrenChecked IsChildrenChecked(TreeNode nodeParent, bool bRecursive = true) {
            TreeNodeTag tagParent = (nodeParent != null) ? (TreeNodeTag)nodeParent.Tag : null;
            int nTotal = 0;     // # of checkable children
            int nChecked = 0;   // # of checked children
            if (nodeParent == null || tagParent == null) {
                Globals.Log.Assert(false, "CtlOutlookFolders.IsChildrenChecked", "nodeParent != null && tagParent != null");
                return EChildrenChecked.None;
            } // if (tagParent == null)
            // A node not yet loaded gives None, so its unloaded subtree counts for nothing.
            if ((tagParent.HasChildren == null))
            {
                return EChildrenChecked.None; // not sure if the node has subfolders
            } // if (tagParent.HasChildren == null)
            for (int i = 0, n = nodeParent.Nodes.Count; i < n; i++) {
                TreeNode node = nodeParent.Nodes[i];
                switch (IsCheckable(node)) {
                    case ECheckable.False:
                        continue;
                    case ECheckable.Supported:
                        continue;
                    case ECheckable.True:
                        nTotal++;
                        nChecked += ((node.Checked) ? 1 : 0);
                        continue;
                    default:
                        Globals.Log.Assert(false, "CtlOutlookFolders.IsChildrenChecked", "checkable");
                        continue;
                } // switch()
            } //for()

            if (bRecursive) {
                for (int i = 0, n = nodeParent.Nodes.Count; i < n; i++) {
                    TreeNode node = nodeParent.Nodes[i];
                    switch (IsChildrenChecked(node, bRecursive)) {
                        case EChildrenChecked.None:
                            continue;
                        case EChildrenChecked.False:
                            nTotal++; 
                            continue;
                        case EChildrenChecked.Mixed:
                            nTotal += 2; nChecked++; continue; // one False and one True

                        case EChildrenChecked.True:
                            nTotal++; nChecked++; continue;

                        default:
                            continue;
                    } // switch()
                } // for()
            }

            // No checkable descendants gives None; none checked gives False; some checked gives
            // Mixed; all checked gives True.
            if (nTotal == 0) {
                return EChildrenChecked.None;
            } // if (Total == 0)
            if (nChecked == 0) {
                return EChildrenChecked.False;
            } // if (nChecked == 0)
            if (nChecked < nTotal) {
                return EChildrenChecked.Mixed;
            } // if (nChecked < nTotal)
            return EChildrenChecked.True;
        } // IsChildrenChecked

        /// <summary>
        /// Sets every True descendant to bChecked. Each assignment raises BeforeCheck and
        /// AfterCheck with Action Unknown: OnBeforeCheck lets it through while the gate is true,
        /// and OnAfterCheck records the change. It stops at nodes not yet loaded.
        /// </summary>
        private void CheckChildren(TreeNode nodeParent, bool bChecked, bool bRecursive = true) {
            TreeNodeTag tagParent = (nodeParent != null) ? (TreeNodeTag)nodeParent.Tag : null;
            if (nodeParent == null || tagParent == null) {
                Globals.Log.Assert(false, "CtlOutlookFolders.CheckChildren", "nodeParent != null && tagParent != null");
                return;
            } // if (tagParent == null)
            if (!tagParent.HasChildren.HasValue) {  
                return; // looks like not all children are loaded
            } // if (!tagParent.HasChildren.Value)
            for (int i = 0, n = nodeParent.Nodes.Count; i < n; i++) {
                TreeNode node = nodeParent.Nodes[i];
                if ((IsCheckable(node) == ECheckable.True) && (node.Checked != bChecked)) {
                    node.Checked = bChecked;
                }
                if (bRecursive) {
                    CheckChildren(node, bChecked, bRecursive);
                } // if (bRecursive)
            } // for (i = 0..
        } // CheckChildren

        /// <summary>
        /// True only when this node and, recursively, every descendant have HasChildren known.
        /// </summary>
        private bool IsChildrenLoaded(TreeNode nodeParent, bool bRecursive = true) {
            TreeNodeTag tagParent = (nodeParent != null) ? (TreeNodeTag)nodeParent.Tag : null;
            if (nodeParent == null || tagParent == null) {
                Globals.Log.Assert(false, "CtlOutlookFolders.IsChildrenLoaded", "nodeParent != null && tagParent != null");
                return false;
            } // if (tagParent == null)
            if (!tagParent.HasChildren.HasValue) {
                return false;
            }
            if (bRecursive) {
                for (int i = 0, n = nodeParent.Nodes.Count; i < n; i++) {
                    if (!IsChildrenLoaded(nodeParent.Nodes[i], true)) {
                        return false;
                    } // if
                } // for
            } // if (bRecursive)
            return true;
        } // IsChildrenLoaded

        /// <summary>
        /// Rejects unsupported types. While locked, it allows only the first assignment: locked on
        /// olMailItem, a request for olContactItem returns false. Setting null over null, or the
        /// same type again, changes nothing and returns true.
        /// </summary>
        private bool SetItemType(Redemption.rdoItemType? itemType) {
            if (itemType.HasValue && !Globals.SupportedItemType(itemType.Value)) {
                return false;
            }
            if (ItemType_IsReadOnly && m_itemType.HasValue) // do not allow to change read-only item type
            {
                return false;
            }
            if (!m_itemType.HasValue && !itemType.HasValue) {
                return true;                // no item type has been selected so far, no need to update 
            }
            if (m_itemType.HasValue && itemType.HasValue) {
                if (m_itemType == itemType)
                    return true;
            } // if

            // Assigning null also refreshes every node and raises ItemTypeChanged.
            m_itemType = itemType;
            SetItemType_UpdateNodes();
            OnItemTypeChanged();
            return true;
        } // SetItemType

        /// <summary>
        /// Walks every root node and all its descendants.
        /// </summary>
        private void SetItemType_UpdateNodes() {
            for (int i = 0, n = ctlTree.Nodes.Count; i < n; i++) {
                SetItemType_UpdateNode(ctlTree.Nodes[i], true);
            }
        } // SetItemType_UpdateNodes

        /// <summary>
        /// True nodes get normal text and an even image index. All others get gray text and an odd
        /// index, so icon 4 becomes 5 and 5 returns to 4. They are also unchecked, which raises
        /// check events that pass the gate and remove them from the selection.
        /// </summary>
        private void SetItemType_UpdateNode(TreeNode node, bool bRecursive = false) {
            if (IsCheckable(node) == ECheckable.True) {
                node.ForeColor = SystemColors.WindowText;
                if ((node.ImageIndex & 1) != 0) {
                    node.ImageIndex ^= 1;
                    node.SelectedImageIndex = node.ImageIndex;
                }
            }
            else {
                node.ForeColor = SystemColors.GrayText;
                if ((node.ImageIndex & 1) == 0) {
                    node.ImageIndex |= 1;
                    node.SelectedImageIndex = node.ImageIndex;
                }
                if (node.Checked) {
                    node.Checked = false;
                }
            }
            if (bRecursive) {
                for (int i = 0, n = node.Nodes.Count; i < n; i++) {
                    SetItemType_UpdateNode(node.Nodes[i], bRecursive);
                }
            }
        } // SetItemType_UpdateNode
        #endregion           

        #region private helper functions
        private void InitImageList(bool? pb2013 = null) {
        } // InitImageList
        
        /// <summary>
        /// A throttled message pump. With the 250 ms default, a call 100 ms after the last pump is
        /// skipped and one 300 ms after pumps. A negative elapsed time also pumps, and nothing
        /// pumps while DoEventsEnabled is false.
        /// </summary>
        private void DoEvents() {
            if (DoEventsEnabled) {
                bool bDoEvents = false;
                if ((DoEventsInteval <= 0) || m_dtDoEvents == DateTime.MinValue) {
                    bDoEvents = true;
                }
                else {
                    TimeSpan ts = (DateTime.Now - m_dtDoEvents);
                    double elapsed = ts.TotalMilliseconds;
                    bDoEvents = (elapsed >= DoEventsInteval) || (elapsed < 0);
                }
                if (bDoEvents) {
                    System.Windows.Forms.Application.DoEvents(); // throws ThreadAbortException when main form closes
                    m_dtDoEvents = DateTime.Now;
                }
            }
        } // DoEvents
        #endregion

        #region Overrides and Scroller-handlers
        /// <summary>
        /// Disposes the designer container, which holds the timer; base.Dispose handles the child
        /// controls, the tree among them.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        } // Dispose
        #endregion Overrides              

        #region Component Designer generated code
        /// <summary>
        /// Designer setup: a tree with checkboxes, and HideSelection off so the highlighted folder
        /// stays visible without focus. It wires the four tree events, gives the 1 ms timer to the
        /// components container and sets font-based autoscaling.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            this.ctlTree = new TreeViewFixed();
            this.tmrAfterLastCheck = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            // 
            // ctlTree
            // 
            this.ctlTree.CheckBoxes = true;
            this.ctlTree.HideSelection = false;
            this.ctlTree.Location = new System.Drawing.Point(16, 16);
            this.ctlTree.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.ctlTree.Name = "ctlTree";
            this.ctlTree.Size = new System.Drawing.Size(543, 303);
            this.ctlTree.TabIndex = 0;
            this.ctlTree.BeforeCheck += new System.Windows.Forms.TreeViewCancelEventHandler(this.OnBeforeCheck);
            this.ctlTree.AfterCheck += new System.Windows.Forms.TreeViewEventHandler(this.OnAfterCheck);
            this.ctlTree.BeforeExpand += new System.Windows.Forms.TreeViewCancelEventHandler(this.OnBeforeExpand);
            this.ctlTree.AfterExpand += new System.Windows.Forms.TreeViewEventHandler(this.OnAfterExpand);
            // 
            // tmrAfterLastCheck
            // 
            this.tmrAfterLastCheck.Interval = 1;
            this.tmrAfterLastCheck.Tick += new System.EventHandler(this.OnAfterLastCheck);
            // 
            // CtlOutlookFolders
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 21F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.Controls.Add(this.ctlTree);
            this.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.Name = MODULENAME;
            this.Size = new System.Drawing.Size(584, 342);
            this.ResumeLayout(false);
        } // InitializeComponent
        #endregion

        #region Nested classes
        // TreeView class was crashing when trying to ignore a double click on a state image (checkbox)
        private class TreeViewFixed : TreeView {
            /// <summary>
            /// Message 0x0203 over a state image is rewritten to WinApi.WM_LBUTTONDOWN before
            /// default handling, so it acts as a plain click. Message 0x0204 first selects the node
            /// under the pointer. LParam packs the coordinates, and Point(int) takes the low 16
            /// bits as x and the high 16 bits as y.
            /// </summary>
            protected override void WndProc(ref Message m) {
                if (m.Msg == 0x0203) {
                    // Converting through long keeps the low 32 bits of LParam on 64-bit processes.
                    int lParam = (int)(long)m.LParam;
                    if ((HitTest(new Point(lParam)).Location & TreeViewHitTestLocations.StateImage) == TreeViewHitTestLocations.StateImage) {
                        m.Msg = WinApi.WM_LBUTTONDOWN;
                    }
                }
                else if (m.Msg == 0x0204) {
                    int lParam = (int)(long)m.LParam;
                    TreeViewHitTestInfo info = HitTest(new Point(lParam));
                    if (info != null) {
                        // With no node under the pointer, info.Node is null and the selection is
                        // cleared.
                        SelectedNode = info.Node;
                    }
                }
                base.WndProc(ref m);
            }
        } // TreeViewFixed
        #endregion Nested classes
    } // CtlOutlookFolders
} // ns
