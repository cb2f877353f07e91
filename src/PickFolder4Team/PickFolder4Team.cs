/*
 * Wraps a native folder-picker library through P/Invoke for use with a Redemption RDO session. A
 * PickFolderLib holds the settings for starting the library, and it opens the library handle on
 * first use through InitLib; DoneLib or Dispose closes it. Each PickFolders call creates a picker
 * handle, preselects the given folders, and shows the dialog modally with a callback that records
 * the dialog window and passes it on to any ICallbacks. It then copies each selected folder's IDs
 * and path out through unmanaged buffers and destroys the handle in a finally block. The other
 * overloads convert between RDOFolder objects and FolderID values around that core. Errors go to
 * two virtual logger methods that do nothing unless a subclass overrides them.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace PickFolder4Team
{
    /// <summary>
    /// A folder identified by entry ID and store ID. FolderPath stays null when built with two
    /// arguments and is filled in from picker results.
    /// </summary>
    internal class FolderID
    {
        public string EntryID;
        public string StoreID;
        public string FolderPath;

        public FolderID(string sEntryID, string sStoreID)
        {
            EntryID = sEntryID;
            StoreID = sStoreID;
            FolderPath = null;
        }

        public FolderID(string sEntryID, string sStoreID, string sFolderPath)
        {
            EntryID = sEntryID;
            StoreID = sStoreID;
            FolderPath = sFolderPath;
        }
    }

    internal class PickFolderLib : IDisposable
    {
        private const string dbgMODULENAME = "PickFolderLib";
        private const string DLL_NAME = "PickFolder4Team64.dll";

        /// <summary>
        /// Every library call returning int is treated as failed when the result is not 0.
        /// </summary>
        [DllImport(DLL_NAME, EntryPoint = "PickFolderLib_Init")]
        private static extern int PickFolderLib_Init(
            out IntPtr hLib, [MarshalAs(UnmanagedType.LPWStr)] string szwProductCode, [MarshalAs(UnmanagedType.LPWStr)] string szwLangID, [MarshalAs(UnmanagedType.LPWStr)] string szwFileMask, int bLog);

        [DllImport(DLL_NAME, EntryPoint = "PickFolderLib_Init2")]
        private static extern int PickFolderLib_Init2(
            out IntPtr hLib, [MarshalAs(UnmanagedType.LPWStr)] string szwProductCode, [MarshalAs(UnmanagedType.LPWStr)] string szwLangID, [MarshalAs(UnmanagedType.LPWStr)] string szwFileMask, int bLog, [MarshalAs(UnmanagedType.LPWStr)] string szwLogNameExt);

        [DllImport(DLL_NAME, EntryPoint = "PickFolderLib_Done")]
        private static extern int PickFolderLib_Done(IntPtr hLib);

        /// <summary>
        /// The session is passed as its IUnknown and the flags as a 4-byte integer. The entry and
        /// store IDs give the folder selected when the dialog opens.
        /// </summary>
        [DllImport(DLL_NAME, EntryPoint = "PickFolder_Create")]
        private static extern int PickFolder_Create(
            IntPtr hLib, out IntPtr phPickFolder, [MarshalAs(UnmanagedType.IUnknown)] Redemption.RDOSession oRDOSession,
            [MarshalAs(UnmanagedType.I4)] EPickFolderFlags nFlags,
            [MarshalAs(UnmanagedType.LPWStr)] string szEntryID,
            [MarshalAs(UnmanagedType.LPWStr)] string szStoreID );

        [DllImport(DLL_NAME, EntryPoint = "PickFolder_SetSelFolder")]
        private static extern int PickFolder_SetSelFolder(
            IntPtr hPickFolder,
            [MarshalAs(UnmanagedType.LPWStr)] string szEntryID,
            [MarshalAs(UnmanagedType.LPWStr)] string szStoreID);

        [DllImport(DLL_NAME, EntryPoint = "PickFolder_DoModal")]
        private static extern IntPtr PickFolder_DoModal(IntPtr hPickFolder, IntPtr hwndParent);

        /// <summary>
        /// The native code calls OnDlgInit with the picker handle and the dialog window. A return
        /// value of 1 is taken as the user confirming the dialog.
        /// </summary>
        [DllImport(DLL_NAME, EntryPoint = "PickFolder_DoModal3")]
        private static extern IntPtr PickFolder_DoModal3(IntPtr hPickFolder, IntPtr hwndParent, OnDlgInitProc OnDlgInit);

        [DllImport(DLL_NAME, EntryPoint = "PickFolder_GetSelCount")]
        private static extern int PickFolder_GetSelCount(
            IntPtr hPickFolder, out int pcFolders);

        /// <summary>
        /// Writes the entry ID, store ID and path of the selection at the given index into
        /// caller-owned buffers whose capacities are given in characters.
        /// </summary>
        [DllImport(DLL_NAME, EntryPoint = "PickFolder_GetSelFolder2")]
        private static extern int PickFolder_GetSelFolder2(
            IntPtr hPickFolder, int index,
            IntPtr swEntryID, int cchEntryID, IntPtr swStoreID, int cchStoreID, IntPtr swFolderPath, int cchFolderPath);

        [DllImport(DLL_NAME, EntryPoint = "PickFolder_Done")]
        private static extern int PickFolder_Done(IntPtr hPickFolder);

        [DllImport(DLL_NAME, EntryPoint = "PickFolderNew_DoModal")]
        private static extern int PickFolderNew_DoModal(
            IntPtr hLib, IntPtr hwndParent, [MarshalAs(UnmanagedType.IUnknown)] Redemption.RDOSession oRDOSession,
            IntPtr swParentEntryID, int cchParentEntryID, IntPtr szParentStoreID, int cchParentStoreID, 
            IntPtr swName, int cchName, 
            out int nItemType );

        [DllImport(DLL_NAME, EntryPoint = "ReleaseRDOSession")]
        private static extern int ReleaseRDOSession( [MarshalAs(UnmanagedType.IUnknown)] Redemption.RDOSession oRDOSession );

        #region Implementation -------------------------------------------------------

        private delegate void OnDlgInitProc(IntPtr hDlg, IntPtr hDlgWnd);

        /// <summary>
        /// Windows of pickers that are open right now, keyed by picker handle. An entry is removed
        /// when its PickFolders call finishes.
        /// </summary>
        public Dictionary<IntPtr, IntPtr>.ValueCollection DlgWnds { get { return m_mapDlg2Wnd.Values; } }

        /// <summary>
        /// Defaults: language "EN", the given file mask, no logging and an empty log-name
        /// extension, which makes InitLib call PickFolderLib_Init.
        /// </summary>
        public PickFolderLib(string sProductCode) : this(sProductCode, "EN", "*_PickFolder4Team.ini", false, "") { }

        private class InitParams
        {
            public string ProductCode;
            public string LangID;
            public string FileMask;
            public bool   UseLog;
            public string LogNameExt;
        }

        private InitParams m_ip = new InitParams();
        /// <summary>
        /// IntPtr.Zero means the library is not open. InitLib and DoneLib keep it that way.
        /// </summary>
        private IntPtr m_hLib = IntPtr.Zero;

        private Dictionary<IntPtr, IntPtr> m_mapDlg2Wnd = new Dictionary<IntPtr, IntPtr>();

        /// <summary>
        /// Links a picker handle to the callbacks passed to PickFolders, so the static-signature
        /// dialog-init callback can find them.
        /// </summary>
        private Dictionary<IntPtr, ICallbacks> m_mapDlg2Callbacks = new Dictionary<IntPtr, ICallbacks>();
        
        public PickFolderLib(string sProductCode, string sLangID, string sFileMask, bool bUseLog, string sLogNameExt )
        {
            m_ip.ProductCode = sProductCode;
            m_ip.LangID = sLangID;
            m_ip.FileMask = sFileMask;
            m_ip.UseLog = bUseLog;
            m_ip.LogNameExt = sLogNameExt;
        }

        /// <summary>
        /// Note the argument order: warLogger takes the description before the number, and
        /// errLogger takes the number before the description.
        /// </summary>
        protected virtual void warLogger(string sFrom, string sDesc, int lNum) { }
        protected virtual void errLogger(string sFrom, int lNum, string sDesc) { }

        /// <summary>
        /// Calling it again once the handle is set just returns true. An empty LogNameExt selects
        /// PickFolderLib_Init and anything else selects Init2. A null LogNameExt throws inside the
        /// try block and is reported as a failure. Logging is passed as -1 or 0.
        /// </summary>
        public bool InitLib()
        {
            if (m_hLib != IntPtr.Zero) return true;
            try
            {
                int nRes;
                if (m_ip.LogNameExt.Length == 0)
                {
                    nRes = PickFolderLib_Init(out m_hLib, m_ip.ProductCode, m_ip.LangID, m_ip.FileMask, m_ip.UseLog ? -1 : 0 );
                }
                else 
                {
                    nRes = PickFolderLib_Init2(out m_hLib, m_ip.ProductCode, m_ip.LangID, m_ip.FileMask, m_ip.UseLog ? -1 : 0, m_ip.LogNameExt);
                }
                if (nRes != 0)
                {
                    errLogger("PickFolderLib.InitLib", nRes, "PickFolderLib_Init");
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                errLogger("PickFolderLib.InitLib", 0, ex.ToString());
                return false;
            }
        }

        public void DoneLib()
        {
            if (m_hLib != IntPtr.Zero)
            {
                // The handle is cleared even when closing reports an error, so a later InitLib
                // opens the library again.
                if (PickFolderLib_Done(m_hLib) != 0) errLogger("PickFolderLib.DoneLib", 0, "Assert failed in \"PickFolderLib_Done == 0\"");
                m_hLib = IntPtr.Zero;
            }
        }

        /// <summary>
        /// Implemented explicitly, so it is reached only through an IDisposable reference, for
        /// example in a using block.
        /// </summary>
        void IDisposable.Dispose()
        {
            DoneLib();
        }

        /// <summary>
        /// Wraps the given folder, if any, in a one-element list as the initial selection. It
        /// returns the first selected folder, or null on cancel, failure or exception.
        /// </summary>
        public FolderID PickFolder(Redemption.RDOSession oSession, FolderID oFolderID, IntPtr hwndParent, EPickFolderFlags nFlags, ICallbacks callbacks = null)
        {
            List< FolderID > lstFolderID = null;
            List< FolderID > lstFolderID2 = null;
            FolderID oFolderID2 = null;

            try
            {
                lstFolderID = new List<FolderID>();
                if (oFolderID != null) lstFolderID.Add(oFolderID);

                lstFolderID2 = PickFolders(oSession, lstFolderID, hwndParent, nFlags, callbacks);
                if ((lstFolderID2 != null) && (lstFolderID2.Count > 0)) oFolderID2 = lstFolderID2[0];
            }
            catch (Exception ex)
            {
                errLogger("PickFolderLib.PickFolder(ID)", 0, ex.ToString());
            }
            return oFolderID2;
        }

        /// <summary>
        /// Converts the folder to IDs, picks, and opens the chosen folder again from the session.
        /// It returns null if nothing was picked or any step throws.
        /// </summary>
        public Redemption.RDOFolder PickFolder(Redemption.RDOSession oSession, Redemption.RDOFolder oFolder, IntPtr hwndParent, EPickFolderFlags nFlags, ICallbacks callbacks = null)
        {
            FolderID oFolderID = null;
            Redemption.RDOFolder oFolder2 = null;

            try
            {
                if (oFolder != null) oFolderID = new FolderID(oFolder.EntryID, oFolder.StoreID);
                oFolderID = PickFolder(oSession, oFolderID, hwndParent, nFlags, callbacks);
                if (oFolderID != null) oFolder2 = oSession.GetFolderFromID(oFolderID.EntryID, oFolderID.StoreID);
            }
            catch (Exception ex)
            {
                errLogger("PickFolderLib.PickFolder(RDOFolder)", 0, ex.ToString());
            }
            return oFolder2;
        }

        /// <summary>
        /// Runs on the dialog's init from native code. It stores the dialog window before calling
        /// OnDlgInit on the callbacks registered for this picker handle.
        /// </summary>
        void PickFolders_OnDlgInit(IntPtr hDlg, IntPtr hDlgWnd)
        {
            m_mapDlg2Wnd[hDlg] = hDlgWnd;
            ICallbacks callbacks = null;
            if (m_mapDlg2Callbacks.TryGetValue(hDlg, out callbacks))
            {
                if (callbacks != null) callbacks.OnDlgInit(hDlgWnd);
            }
        }

        public List<FolderID> PickFolders(Redemption.RDOSession oSession, List<FolderID> lstFolderID, IntPtr hwndParent, EPickFolderFlags nFlags, ICallbacks callbacks = null)
        {
            int nRes = 0;
            IntPtr hPickFolder = IntPtr.Zero;
            IntPtr phwswEntryID = IntPtr.Zero;
            // Buffer capacities in UTF-16 characters: 512 for entry IDs, 1024 for store IDs and
            // 4096 for paths. They are doubled when allocating, so 512 characters need 1024 bytes.
            int pcchEntryID = 512 /*EntryID*/;
            IntPtr phwswStoreID = IntPtr.Zero;
            int pcchStoreID = 1024 /*StoreID*/;
            IntPtr phwswFolderPath = IntPtr.Zero;
            int pcchFolderPath = 4096 /*FolderPath*/;
            string sEntryID = null;
            string sStoreID = null;
            string sFolderPath = null;
            int cFolders;
            List<FolderID> lstFolderID2 = null;
            
            try
            {
                if (InitLib() == false) return null;

                // Only the first folder is passed to PickFolder_Create as the selection the dialog
                // opens with.
                if ((lstFolderID != null) && (lstFolderID.Count >= 1))
                {
                    sEntryID = lstFolderID[0].EntryID;
                    sStoreID = lstFolderID[0].StoreID;
                }
                
                phwswEntryID = Marshal.AllocHGlobal(pcchEntryID * 2);
                phwswStoreID = Marshal.AllocHGlobal(pcchStoreID * 2);
                phwswFolderPath = Marshal.AllocHGlobal(pcchFolderPath * 2);

                nRes = PickFolder_Create(m_hLib, out hPickFolder, oSession, nFlags, sEntryID, sStoreID );
                if (nRes != 0)
                {
                    errLogger("PickFolderLib.PickFolders(ID)", nRes, "PickFolder_Create");
                    return null;
                }

                // When more than one folder is given, each one, the first included, is added to
                // the selection from last to first. A failure here only logs a warning and does
                // not stop the dialog.
                if ((lstFolderID != null) && (lstFolderID.Count > 1))
                {
                    for (int i = lstFolderID.Count - 1; i >= 0; i--)
                    {
                        sEntryID = lstFolderID[i].EntryID;
                        sStoreID = lstFolderID[i].StoreID;

                        nRes = PickFolder_SetSelFolder(hPickFolder, sEntryID, sStoreID);
                        if (nRes != 0) warLogger("PickFolderLib.PickFolders(ID)", "PickFolder_SetSelFolder", nRes);
                    }
                }

                // Registered before the dialog is shown, so PickFolders_OnDlgInit can find the
                // callbacks when it runs.
                if (callbacks != null) m_mapDlg2Callbacks[hPickFolder] = callbacks;
                if (PickFolder_DoModal3(hPickFolder, hwndParent, PickFolders_OnDlgInit ) != new IntPtr(1))
                {
                    return null; //Cancelled
                }

                nRes = PickFolder_GetSelCount(hPickFolder, out cFolders);
                if (nRes != 0)
                {
                    errLogger("PickFolderLib.PickFolders(ID)", nRes, "PickFolder_GetSelCount");
                    return null;
                }

                lstFolderID2 = new List<FolderID>();
                // A failed read stops the loop, and the folders read so far are still returned.
                for (int i = 0; i < cFolders; i++)
                {
                    nRes = PickFolder_GetSelFolder2(hPickFolder, i, phwswEntryID, pcchEntryID, phwswStoreID, pcchStoreID, phwswFolderPath, pcchFolderPath);
                    if (nRes != 0)
                    {
                        errLogger("PickFolderLib.PickFolders(ID)", nRes, "PickFolder_GetSelFolder");
                        break;
                    }

                    // Each string is read up to its first null character in the buffer that the
                    // native call just filled.
                    sEntryID = Marshal.PtrToStringUni(phwswEntryID);
                    sStoreID = Marshal.PtrToStringUni(phwswStoreID);
                    sFolderPath = Marshal.PtrToStringUni(phwswFolderPath);
                    
                    lstFolderID2.Add(new FolderID(sEntryID, sStoreID, sFolderPath));
                }
                return lstFolderID2;
            }
            catch (Exception ex)
            {
                errLogger("PickFolderLib.PickFolders(ID)", 0, ex.ToString());
                return null;
            }
            finally
            {
                // Runs on every exit, including the early returns and a cancel. It frees the three
                // buffers, destroys the picker and removes both map entries for its handle, so
                // DlgWnds lists only dialogs that are still open.
                if (phwswEntryID != IntPtr.Zero) Marshal.FreeHGlobal(phwswEntryID);
                if (phwswStoreID != IntPtr.Zero) Marshal.FreeHGlobal(phwswStoreID);
                if (phwswFolderPath != IntPtr.Zero) Marshal.FreeHGlobal(phwswFolderPath);
                if (hPickFolder != IntPtr.Zero)
                {
                    PickFolder_Done(hPickFolder);
                    m_mapDlg2Wnd.Remove(hPickFolder);
                    m_mapDlg2Callbacks.Remove(hPickFolder);
                }
            }
        }

        /// <summary>
        /// A null or empty input leaves the ID list null, so the dialog opens with no preselection.
        /// Each chosen folder is opened on its own, and one that fails is logged and skipped, so
        /// the result can be shorter than the selection. The result is null on cancel or failure.
        /// </summary>
        public List< Redemption.RDOFolder > PickFolders(Redemption.RDOSession oSession, List< Redemption.RDOFolder > lstFolder, IntPtr hwndParent, EPickFolderFlags nFlags, ICallbacks callbacks = null )
        {
            List<FolderID> lstFolderID = null;
            List<FolderID> lstFolderID2 = null;
            Redemption.RDOFolder oFolder = null;
            List<Redemption.RDOFolder> lstFolder2 = null;

            try
            {
                if (InitLib() == false) return null;

                if ((lstFolder != null) && (lstFolder.Count > 0))
                {
                    lstFolderID = new List<FolderID>();
                    for (int i = 0; i < lstFolder.Count; i++)
                    {
                        lstFolderID.Add(new FolderID(lstFolder[i].EntryID, lstFolder[i].StoreID));
                    }
                }

                lstFolderID2 = PickFolders(oSession, lstFolderID, hwndParent, nFlags, callbacks);
                if (lstFolderID2 != null)
                {
                    lstFolder2 = new List<Redemption.RDOFolder>();
                    for (int i = 0; i < lstFolderID2.Count; i++)
                    {
                        try
                        {
                            oFolder = oSession.GetFolderFromID(lstFolderID2[i].EntryID, lstFolderID2[i].StoreID);
                            lstFolder2.Add(oFolder);
                        }
                        catch (Exception exx)
                        {
                             errLogger("PickFolderLib.PickFolders(RDOFolder)", 0, "GetFolderFromID exception: " + exx.ToString());
                        }                      

                        oFolder = null;
                    }
                }
            }
            catch (Exception ex)
            {
                errLogger("PickFolderLib.PickFolders(RDOFolder)", 0, ex.ToString());
            }
            return lstFolder2;
        }

        /// <summary>
        /// Hands the session to the library's own release routine and returns its result code.
        /// </summary>
        public int ReleaseRDOSessionCPP(Redemption.RDOSession oRDOSession)
        {
            return ReleaseRDOSession(oRDOSession);
        }
        #endregion Implementation ----------------------------------------------------
    }
}
