// Stands in for the native PickFolder4Team64.dll: the exports that src/PickFolder4Team/PickFolder4Team.cs
// calls, reached through the C library libPickFolder4Team64.so (PickFolder4Team.c). Handles given to
// the caller are GCHandles of a Library or a Picker. Strings are UTF-16, written into the caller's
// buffers (sizes in characters, terminator included). Results are HRESULTs (0 = S_OK), except
// PickFolder_DoModal3, which returns the dialog's result (1 = IDOK, 2 = IDCANCEL).

using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Redemption;

namespace PickFolder4TeamStub
{
    internal static class Exports
    {
        private const int S_OK = 0;
        private const int E_FAIL = unchecked((int)0x80004005);
        private const int E_POINTER = unchecked((int)0x80004003);
        private const int E_INVALIDARG = unchecked((int)0x80070057);
        private const int E_NOT_SUFFICIENT_BUFFER = unchecked((int)0x8007007A);
        private const int MAPI_E_NOT_FOUND = unchecked((int)0x8004010F);
        private const int IDOK = 1;
        private const int IDCANCEL = 2;

        private delegate int InitProc(IntPtr phLib, IntPtr swProductCode, IntPtr swLangID, IntPtr swFileMask, int bLog);
        private delegate int Init2Proc(IntPtr phLib, IntPtr swProductCode, IntPtr swLangID, IntPtr swFileMask, int bLog, IntPtr swLogNameExt);
        private delegate int HandleProc(IntPtr h);
        private delegate int CreateProc(IntPtr hLib, IntPtr phPickFolder, IntPtr pSession, int nFlags, IntPtr swEntryID, IntPtr swStoreID);
        private delegate int SetSelFolderProc(IntPtr hPickFolder, IntPtr swEntryID, IntPtr swStoreID);
        private delegate IntPtr DoModal3Proc(IntPtr hPickFolder, IntPtr hwndParent, IntPtr pOnDlgInit);
        private delegate int GetSelCountProc(IntPtr hPickFolder, IntPtr pcFolders);
        private delegate int GetSelFolder2Proc(IntPtr hPickFolder, int index, IntPtr swEntryID, int cchEntryID,
            IntPtr swStoreID, int cchStoreID, IntPtr swFolderPath, int cchFolderPath);
        /// <summary>The caller's callback: the picker handle and the dialog's window, once the dialog is shown.</summary>
        private delegate void OnDlgInitProc(IntPtr hPickFolder, IntPtr hDlgWnd);

        /// <summary>PickFolderLib_Init's handle. The product code, language and log settings change nothing here.</summary>
        private sealed class Library
        {
        }

        /// <summary>PickFolder_Create's handle: the session, the flags, the folders to preselect and, after OK, the chosen ones.</summary>
        private sealed class Picker
        {
            public RDOSession Session;
            public int Flags;
            public readonly List<KeyValuePair<string, string>> Preselected = new List<KeyValuePair<string, string>>();
            public List<FolderInfo> Selection = new List<FolderInfo>();
        }

        /// <summary>Called once by the C library with its set_export function.</summary>
        public static void Register(IntPtr pSetExport)
        {
            MonoBridge.Registrar.Register(pSetExport,
                new InitProc(PickFolderLib_Init),
                new Init2Proc(PickFolderLib_Init2),
                new HandleProc(PickFolderLib_Done),
                new CreateProc(PickFolder_Create),
                new SetSelFolderProc(PickFolder_SetSelFolder),
                new DoModal3Proc(PickFolder_DoModal3),
                new GetSelCountProc(PickFolder_GetSelCount),
                new GetSelFolder2Proc(PickFolder_GetSelFolder2),
                new HandleProc(PickFolder_Done),
                new HandleProc(ReleaseRDOSession));
        }

        private static int PickFolderLib_Init(IntPtr phLib, IntPtr swProductCode, IntPtr swLangID, IntPtr swFileMask, int bLog)
        {
            return PickFolderLib_Init2(phLib, swProductCode, swLangID, swFileMask, bLog, IntPtr.Zero);
        }

        private static int PickFolderLib_Init2(IntPtr phLib, IntPtr swProductCode, IntPtr swLangID, IntPtr swFileMask, int bLog, IntPtr swLogNameExt)
        {
            if (phLib == IntPtr.Zero) return E_POINTER;
            Marshal.WriteIntPtr(phLib, GCHandle.ToIntPtr(GCHandle.Alloc(new Library())));
            return S_OK;
        }

        private static int PickFolderLib_Done(IntPtr hLib)
        {
            return Free<Library>(hLib);
        }

        private static int PickFolder_Create(IntPtr hLib, IntPtr phPickFolder, IntPtr pSession, int nFlags, IntPtr swEntryID, IntPtr swStoreID)
        {
            try
            {
                if (phPickFolder == IntPtr.Zero) return E_POINTER;
                Marshal.WriteIntPtr(phPickFolder, IntPtr.Zero);
                RDOSession oSession = pSession == IntPtr.Zero ? null : Marshal.GetObjectForIUnknown(pSession) as RDOSession;
                if (Get<Library>(hLib) == null || oSession == null) return E_INVALIDARG;
                Picker p = new Picker { Session = oSession, Flags = nFlags };
                // a preselected folder that no longer exists only leaves the dialog without a selection
                string sEntryID = Marshal.PtrToStringUni(swEntryID);
                if (!string.IsNullOrEmpty(sEntryID)) p.Preselected.Add(new KeyValuePair<string, string>(sEntryID, Marshal.PtrToStringUni(swStoreID)));
                Marshal.WriteIntPtr(phPickFolder, GCHandle.ToIntPtr(GCHandle.Alloc(p)));
                return S_OK;
            }
            catch (Exception ex)
            {
                return Fail(ex);
            }
        }

        private static int PickFolder_SetSelFolder(IntPtr hPickFolder, IntPtr swEntryID, IntPtr swStoreID)
        {
            try
            {
                Picker p = Get<Picker>(hPickFolder);
                string sEntryID = Marshal.PtrToStringUni(swEntryID);
                if (p == null || string.IsNullOrEmpty(sEntryID)) return E_INVALIDARG;
                try
                {
                    p.Session.GetFolderFromID(sEntryID, Marshal.PtrToStringUni(swStoreID));
                }
                catch (COMException)
                {
                    return MAPI_E_NOT_FOUND;
                }
                p.Preselected.Add(new KeyValuePair<string, string>(sEntryID, Marshal.PtrToStringUni(swStoreID)));
                return S_OK;
            }
            catch (Exception ex)
            {
                return Fail(ex);
            }
        }

        /// <summary>Shows the dialog; 1 (IDOK) with the chosen folders kept for GetSelCount/GetSelFolder2, 2 (IDCANCEL), or -1 on failure.</summary>
        private static IntPtr PickFolder_DoModal3(IntPtr hPickFolder, IntPtr hwndParent, IntPtr pOnDlgInit)
        {
            try
            {
                Picker p = Get<Picker>(hPickFolder);
                if (p == null) return new IntPtr(-1);
                // Mono hands back the caller's own delegate for a pointer made from one, whatever type is asked for
                Delegate onDlgInit = pOnDlgInit == IntPtr.Zero ? null : Marshal.GetDelegateForFunctionPointer(pOnDlgInit, typeof(OnDlgInitProc));
                using (PickFolderDialog frm = new PickFolderDialog(p.Session, p.Flags, p.Preselected))
                {
                    if (onDlgInit != null) frm.Shown += delegate { onDlgInit.DynamicInvoke(hPickFolder, frm.Handle); };
                    if (ShowModal(frm, hwndParent) != DialogResult.OK) return new IntPtr(IDCANCEL);
                    p.Selection = frm.Selection;
                    return new IntPtr(IDOK);
                }
            }
            catch (Exception ex)
            {
                Fail(ex);
                return new IntPtr(-1);
            }
        }

        private static int PickFolder_GetSelCount(IntPtr hPickFolder, IntPtr pcFolders)
        {
            try
            {
                Picker p = Get<Picker>(hPickFolder);
                if (p == null) return E_INVALIDARG;
                if (pcFolders == IntPtr.Zero) return E_POINTER;
                Marshal.WriteInt32(pcFolders, p.Selection.Count);
                return S_OK;
            }
            catch (Exception ex)
            {
                return Fail(ex);
            }
        }

        /// <summary>The index-th chosen folder; a null buffer is skipped, one too small gets an empty string and fails the call.</summary>
        private static int PickFolder_GetSelFolder2(IntPtr hPickFolder, int index, IntPtr swEntryID, int cchEntryID,
            IntPtr swStoreID, int cchStoreID, IntPtr swFolderPath, int cchFolderPath)
        {
            try
            {
                Picker p = Get<Picker>(hPickFolder);
                if (p == null || index < 0 || index >= p.Selection.Count) return E_INVALIDARG;
                FolderInfo fi = p.Selection[index];
                int nRes = Put(fi.EntryID, swEntryID, cchEntryID);
                int nRes2 = Put(fi.StoreID, swStoreID, cchStoreID);
                int nRes3 = Put(fi.Path, swFolderPath, cchFolderPath);
                return nRes != S_OK ? nRes : nRes2 != S_OK ? nRes2 : nRes3;
            }
            catch (Exception ex)
            {
                return Fail(ex);
            }
        }

        private static int PickFolder_Done(IntPtr hPickFolder)
        {
            return Free<Picker>(hPickFolder);
        }

        /// <summary>The library keeps no session of its own, so there is nothing to let go of.</summary>
        private static int ReleaseRDOSession(IntPtr pSession)
        {
            return pSession == IntPtr.Zero ? E_INVALIDARG : S_OK;
        }

        /// <summary>Modal over the caller's window (its form, when the handle is a control inside one).</summary>
        private static DialogResult ShowModal(Form frm, IntPtr hwndParent)
        {
            Control owner = hwndParent == IntPtr.Zero ? null : Control.FromHandle(hwndParent);
            if (owner != null && owner.TopLevelControl != null) owner = owner.TopLevelControl;
            if (owner == null)
            {
                frm.StartPosition = FormStartPosition.CenterScreen;
                return frm.ShowDialog();
            }
            return frm.ShowDialog(owner);
        }

        private static T Get<T>(IntPtr h) where T : class
        {
            if (h == IntPtr.Zero) return null;
            return GCHandle.FromIntPtr(h).Target as T;
        }

        private static int Free<T>(IntPtr h) where T : class
        {
            try
            {
                if (Get<T>(h) == null) return E_INVALIDARG;
                GCHandle.FromIntPtr(h).Free();
                return S_OK;
            }
            catch (Exception ex)
            {
                return Fail(ex);
            }
        }

        private static int Put(string s, IntPtr pBuf, int cch)
        {
            if (pBuf == IntPtr.Zero) return S_OK;
            s = s ?? "";
            if (cch < s.Length + 1)
            {
                if (cch > 0) Marshal.WriteInt16(pBuf, 0);
                return E_NOT_SUFFICIENT_BUFFER;
            }
            char[] a = (s + "\0").ToCharArray();
            Marshal.Copy(a, 0, pBuf, a.Length);
            return S_OK;
        }

        /// <summary>No exception may cross back into native code: it is reported on stderr and becomes an HRESULT.</summary>
        private static int Fail(Exception ex)
        {
            Console.Error.WriteLine("PickFolder4Team: " + ex);
            return ex is COMException ? ((COMException)ex).ErrorCode : E_FAIL;
        }
    }
}
