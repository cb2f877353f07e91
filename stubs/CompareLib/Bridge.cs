// Stands in for the native CompareLib.dll: the exports. libCompareLib.so (CompareLib.c) calls
// Exports.Register once through the Mono embedding API; Register hands back a function pointer for
// each method of Exports below, under the export's name, and the C exports forward their arguments
// to them as they are (pointers and ints; strings as ANSI char*). No exception leaves an export:
// errors are logged to the library's error file and reported by the export's failure value.

using System;
using System.Runtime.InteropServices;

namespace CompareLibStub
{
    internal static class Exports
    {
        /// <summary>CCompareLib.Init refuses any other value.</summary>
        private const int COMPATIBLE_CODE = 4;
        private const int E_FAIL = unchecked((int)0x80004005);

        // one delegate type per signature (I = int, P = pointer, V = void)
        private delegate int FI();
        private delegate IntPtr FP();
        private delegate void FV_P(IntPtr a);
        private delegate int FI_P(IntPtr a);
        private delegate int FI_PI(IntPtr a, int b);
        private delegate int FI_PP(IntPtr a, IntPtr b);
        private delegate int FI_PII(IntPtr a, int b, int c);
        private delegate int FI_PPI(IntPtr a, IntPtr b, int c);
        private delegate int FI_PPP(IntPtr a, IntPtr b, IntPtr c);
        private delegate IntPtr FP_PPI(IntPtr a, IntPtr b, int c);
        private delegate int FI_PIPI(IntPtr a, int b, IntPtr c, int d);
        private delegate int FI_PPPPI(IntPtr a, IntPtr b, IntPtr c, IntPtr d, int e);
        private delegate void FV_PPIII(IntPtr a, IntPtr b, int c, int d, int e);
        private delegate int FI_PPPII(IntPtr a, IntPtr b, IntPtr c, int d, int e);
        private delegate int FI_PPPPPP(IntPtr a, IntPtr b, IntPtr c, IntPtr d, IntPtr e, IntPtr f);
        private delegate void FV_PIPPPP(IntPtr a, int b, IntPtr c, IntPtr d, IntPtr e, IntPtr f);
        private delegate void FV_PIIPPPP(IntPtr a, int b, int c, IntPtr d, IntPtr e, IntPtr f, IntPtr g);
        private delegate int FI_PPPPPPP(IntPtr a, IntPtr b, IntPtr c, IntPtr d, IntPtr e, IntPtr f, IntPtr g);
        private delegate IntPtr FP_PPPIIPI(IntPtr a, IntPtr b, IntPtr c, int d, int e, IntPtr f, int g);
        private delegate int FI_PIPPPPPP(IntPtr a, int b, IntPtr c, IntPtr d, IntPtr e, IntPtr f, IntPtr g, IntPtr h);

        public static void Register(IntPtr pSetExport)
        {
            MonoBridge.Registrar.Register(pSetExport,
                new FI(CompareLib_GetCompatibleCode),
                new FV_PPIII(CompareLib_ConfigLogEx),
                new FP(CompareLib_GetFilenameLog),
                new FP(CompareLib_GetFilenameErr),
                new FI_PPI(CompareLib_GetIMessageNet),
                new FI_PPPII(CompareLib_CopyAttachment),
                new FI_PPPII(CompareLib_SetPhotoAttachment),
                new FV_P(CompareLib_CloseItem),
                new FI_PPPPPPP(CompareLib_ItemMove),
                new FP_PPPIIPI(Search_Create2),
                new FI_PPPPI(Search_Add),
                new FI_P(Search_Build),
                new FI_PIPPPPPP(Search_GetBuildChange),
                new FI_P(Search_GetOriginalCount),
                new FV_PIPPPP(Search_GetOriginal),
                new FI_PI(Search_GetDuplicateCount),
                new FV_PIIPPPP(Search_GetDuplicate),
                new FV_P(Search_Delete),
                new FP_PPI(CmpMatrix_CreateEx),
                new FI_PPP(CmpMatrix_Add),
                new FV_P(CmpMatrix_BuildAttachMatrix),
                new FI_P(CmpMatrix_AttachCount),
                new FI_P(CmpMatrix_PhotoAttachCount),
                new FI_PIPI(CmpMatrix_AttachInfo),
                new FI_PIPI(CmpMatrix_PhotoAttachInfo),
                new FI_PII(CmpMatrix_AttachValue),
                new FI_PII(CmpMatrix_PhotoAttachValue),
                new FV_P(CmpMatrix_Delete),
                new FP_PPI(SimilarSearch_Create),
                new FI_PPP(SimilarSearch_SetSearchByItem),
                new FV_P(SimilarSearch_LogSearchByPos),
                new FI_PPPPPP(SimilarSearch_CheckItem),
                new FI_PP(SimilarSearch_AddToCache),
                new FI_PPPPPP(SimilarSearch_CheckItemFast),
                new FI_PPI(SimilarSearch_RemoveFromCache),
                new FV_P(SimilarSearch_Delete),
                new FI_PPI(Appointment_AllDayEventLike),
                new FI_PI(Normalize_BirthdayOrAnnvrsrySubject));
        }

        private static void WriteInt(IntPtr p, int n) { if (p != IntPtr.Zero) Marshal.WriteInt32(p, n); }
        private static void WritePtr(IntPtr p, IntPtr v) { if (p != IntPtr.Zero) Marshal.WriteIntPtr(p, v); }

        /// <summary>The session object behind the pointer from Marshal.GetIUnknownForObject(RDOSession.MAPIOBJECT).</summary>
        private static object SessionOf(IntPtr pUnk) { return Marshal.GetObjectForIUnknown(pUnk); }

        #region library
        private static int CompareLib_GetCompatibleCode() { return COMPATIBLE_CODE; }

        private static void CompareLib_ConfigLogEx(IntPtr pErr, IntPtr pLog, int bDebuggerOutput, int nLevel, int nExtraLevel)
        {
            try { Log.Config(Ansi.Read(pErr), Ansi.Read(pLog), nLevel, nExtraLevel); }
            catch (Exception ex) { Log.Error("CompareLib_ConfigLogEx", ex); }
        }

        private static IntPtr CompareLib_GetFilenameLog() { return Log.FilenameLog; }
        private static IntPtr CompareLib_GetFilenameErr() { return Log.FilenameErr; }

        /// <summary>The "IMessage" given out is a handle of the item; CompareLib_CloseItem frees it.</summary>
        private static int CompareLib_GetIMessageNet(IntPtr pUnk, IntPtr ppItem, int bQueryInterface)
        {
            try
            {
                WritePtr(ppItem, Handles.New(Mapi.ItemOf(Marshal.GetObjectForIUnknown(pUnk))));
                return 0;
            }
            catch (Exception ex) { Log.Error("CompareLib_GetIMessageNet", ex); return Mapi.HResult(ex); }
        }

        private static void CompareLib_CloseItem(IntPtr pItem)
        {
            try { Handles.Free(pItem); }
            catch (Exception ex) { Log.Error("CompareLib_CloseItem", ex); }
        }

        private static int CompareLib_CopyAttachment(IntPtr pDst, IntPtr pDstNum, IntPtr pSrc, int nSrcNum, int bSave)
        {
            try
            {
                WriteInt(pDstNum, Mapi.CopyAttachment(Handles.Get<object>(pDst), Handles.Get<object>(pSrc), nSrcNum, false, bSave != 0));
                return 0;
            }
            catch (Exception ex) { Log.Error("CompareLib_CopyAttachment", ex); return Mapi.HResult(ex); }
        }

        private static int CompareLib_SetPhotoAttachment(IntPtr pDst, IntPtr pDstNum, IntPtr pSrc, int nSrcNum, int bSave)
        {
            try
            {
                WriteInt(pDstNum, Mapi.CopyAttachment(Handles.Get<object>(pDst), Handles.Get<object>(pSrc), nSrcNum, true, bSave != 0));
                return 0;
            }
            catch (Exception ex) { Log.Error("CompareLib_SetPhotoAttachment", ex); return Mapi.HResult(ex); }
        }

        /// <summary>Moves the item; its new entry ID goes to the caller's 2048-byte buffer.</summary>
        private static int CompareLib_ItemMove(IntPtr pSession, IntPtr pSrcEntryID, IntPtr pSrcFolderID, IntPtr pSrcStoreID,
            IntPtr pDstFolderID, IntPtr pDstStoreID, IntPtr pDstEntryID)
        {
            try
            {
                string sNew = Mapi.MoveItem(SessionOf(pSession), Ansi.Read(pSrcEntryID), Ansi.Read(pSrcStoreID),
                    Ansi.Read(pDstFolderID), Ansi.Read(pDstStoreID));
                byte[] b = Ansi.Bytes(sNew);
                if (b.Length > 2048) return E_FAIL;
                if (pDstEntryID != IntPtr.Zero) Marshal.Copy(b, 0, pDstEntryID, b.Length);
                return 0;
            }
            catch (Exception ex) { Log.Error("CompareLib_ItemMove", ex); return Mapi.HResult(ex); }
        }

        private static int Appointment_AllDayEventLike(IntPtr pItem, IntPtr pbAllDayEventLike, int bUseAllDayEventProp)
        {
            try
            {
                WriteInt(pbAllDayEventLike, Mapi.IsAllDayEventLike(Handles.Get<object>(pItem), bUseAllDayEventProp != 0) ? 1 : 0);
                return 0;
            }
            catch (Exception ex) { Log.Error("Appointment_AllDayEventLike", ex); return Mapi.HResult(ex); }
        }

        /// <summary>bOnlyDetect != 0: only tells; else rewrites the ANSI buffer in place (never longer).</summary>
        private static int Normalize_BirthdayOrAnnvrsrySubject(IntPtr pSubject, int bOnlyDetect)
        {
            try
            {
                string sNormalized;
                if (!Subjects.NormalizeBirthdayOrAnniversary(Ansi.Read(pSubject), out sNormalized)) return 0;
                if (bOnlyDetect == 0)
                {
                    byte[] bOld = Ansi.Bytes(Ansi.Read(pSubject)), bNew = Ansi.Bytes(sNormalized);
                    if (bNew.Length <= bOld.Length) Marshal.Copy(bNew, 0, pSubject, bNew.Length);
                }
                return 1;
            }
            catch (Exception ex) { Log.Error("Normalize_BirthdayOrAnnvrsrySubject", ex); return 0; }
        }
        #endregion

        #region duplicate search
        private static IntPtr Search_Create2(IntPtr pSession, IntPtr pProps, IntPtr pOD, int nAlgorithm, int bUseCmpGroups,
            IntPtr pExceptions, int cExceptions)
        {
            try
            {
                int[] arExceptions = new int[Math.Max(cExceptions, 0)];
                if (pExceptions != IntPtr.Zero && cExceptions > 0) Marshal.Copy(pExceptions, arExceptions, 0, cExceptions);
                TOriginalDefinition od = new TOriginalDefinition();
                Marshal.PtrToStructure(pOD, od);
                return Handles.New(new Search(SessionOf(pSession), CmpProp.ReadAll(pProps), od, nAlgorithm, bUseCmpGroups != 0, arExceptions));
            }
            catch (Exception ex) { Log.Error("Search_Create2", ex); return IntPtr.Zero; }
        }

        private static int Search_Add(IntPtr h, IntPtr pEntryID, IntPtr pStoreID, IntPtr pbDuplicate, int nPriority)
        {
            try
            {
                bool bDuplicate;
                bool bRes = Handles.Get<Search>(h).Add(Ansi.Read(pEntryID), Ansi.Read(pStoreID), nPriority, out bDuplicate);
                WriteInt(pbDuplicate, bDuplicate ? 1 : 0);
                return bRes ? 1 : 0;
            }
            catch (Exception ex) { Log.Error("Search_Add", ex); WriteInt(pbDuplicate, 0); return 0; }
        }

        private static int Search_Build(IntPtr h)
        {
            try { return Handles.Get<Search>(h).Build(); }
            catch (Exception ex) { Log.Error("Search_Build", ex); return 0; }
        }

        private static int Search_GetBuildChange(IntPtr h, int i, IntPtr pnType, IntPtr ppOriginalEntryID, IntPtr ppOriginalStoreID,
            IntPtr ppDuplicateEntryID, IntPtr ppDuplicateStoreID, IntPtr pnDuplicateIndex)
        {
            try
            {
                Search s = Handles.Get<Search>(h);
                Search.Change c = s.GetChange(i);
                if (c == null) return 0;
                WriteInt(pnType, c.nType);
                WritePtr(ppOriginalEntryID, s.Strings.Add(c.Original.EntryID));
                WritePtr(ppOriginalStoreID, s.Strings.Add(c.Original.StoreID));
                WritePtr(ppDuplicateEntryID, c.Duplicate == null ? IntPtr.Zero : s.Strings.Add(c.Duplicate.EntryID));
                WritePtr(ppDuplicateStoreID, c.Duplicate == null ? IntPtr.Zero : s.Strings.Add(c.Duplicate.StoreID));
                WriteInt(pnDuplicateIndex, c.nDuplicateIndex);
                return 1;
            }
            catch (Exception ex) { Log.Error("Search_GetBuildChange", ex); return 0; }
        }

        private static int Search_GetOriginalCount(IntPtr h)
        {
            try { return Handles.Get<Search>(h).Groups.Count; }
            catch (Exception ex) { Log.Error("Search_GetOriginalCount", ex); return 0; }
        }

        private static void Search_GetOriginal(IntPtr h, int i, IntPtr pEntryID, IntPtr pcbEntryID, IntPtr pStoreID, IntPtr pcbStoreID)
        {
            try
            {
                Search.Entry e = Handles.Get<Search>(h).Groups[i].Original;
                Ansi.ToBuffer(e.EntryID, pEntryID, pcbEntryID);
                Ansi.ToBuffer(e.StoreID, pStoreID, pcbStoreID);
            }
            catch (Exception ex) { Log.Error("Search_GetOriginal", ex); Ansi.ToBuffer("", pEntryID, pcbEntryID); Ansi.ToBuffer("", pStoreID, pcbStoreID); }
        }

        private static int Search_GetDuplicateCount(IntPtr h, int i)
        {
            try { return Handles.Get<Search>(h).Groups[i].Duplicates.Count; }
            catch (Exception ex) { Log.Error("Search_GetDuplicateCount", ex); return 0; }
        }

        private static void Search_GetDuplicate(IntPtr h, int i, int j, IntPtr pEntryID, IntPtr pcbEntryID, IntPtr pStoreID, IntPtr pcbStoreID)
        {
            try
            {
                Search.Entry e = Handles.Get<Search>(h).Groups[i].Duplicates[j];
                Ansi.ToBuffer(e.EntryID, pEntryID, pcbEntryID);
                Ansi.ToBuffer(e.StoreID, pStoreID, pcbStoreID);
            }
            catch (Exception ex) { Log.Error("Search_GetDuplicate", ex); Ansi.ToBuffer("", pEntryID, pcbEntryID); Ansi.ToBuffer("", pStoreID, pcbStoreID); }
        }

        private static void Search_Delete(IntPtr h)
        {
            try
            {
                Handles.Get<Search>(h).Strings.Clear();
                Handles.Free(h);
            }
            catch (Exception ex) { Log.Error("Search_Delete", ex); }
        }
        #endregion

        #region attachment matrix
        private static IntPtr CmpMatrix_CreateEx(IntPtr pSession, IntPtr pProps, int nFlags)
        {
            try { return Handles.New(new Matrix(SessionOf(pSession), nFlags)); }
            catch (Exception ex) { Log.Error("CmpMatrix_CreateEx", ex); return IntPtr.Zero; }
        }

        private static int CmpMatrix_Add(IntPtr h, IntPtr pEntryID, IntPtr pStoreID)
        {
            try { return Handles.Get<Matrix>(h).Add(Ansi.Read(pEntryID), Ansi.Read(pStoreID)) ? 1 : 0; }
            catch (Exception ex) { Log.Error("CmpMatrix_Add", ex); return 0; }
        }

        private static void CmpMatrix_BuildAttachMatrix(IntPtr h)
        {
            try { Handles.Get<Matrix>(h).Build(); }
            catch (Exception ex) { Log.Error("CmpMatrix_BuildAttachMatrix", ex); }
        }

        private static int CmpMatrix_AttachCount(IntPtr h)
        {
            try { return Handles.Get<Matrix>(h).Attachments.Count; }
            catch (Exception ex) { Log.Error("CmpMatrix_AttachCount", ex); return 0; }
        }

        private static int CmpMatrix_PhotoAttachCount(IntPtr h)
        {
            try { return Handles.Get<Matrix>(h).Photos.Count; }
            catch (Exception ex) { Log.Error("CmpMatrix_PhotoAttachCount", ex); return 0; }
        }

        private static int CmpMatrix_AttachInfo(IntPtr h, int nAttach, IntPtr pInfo, int nEqualAttach)
        {
            try { Matrix m = Handles.Get<Matrix>(h); return m.Info(m.Attachments, nAttach, nEqualAttach, pInfo) ? 1 : 0; }
            catch (Exception ex) { Log.Error("CmpMatrix_AttachInfo", ex); return 0; }
        }

        private static int CmpMatrix_PhotoAttachInfo(IntPtr h, int nAttach, IntPtr pInfo, int nEqualAttach)
        {
            try { Matrix m = Handles.Get<Matrix>(h); return m.Info(m.Photos, nAttach, nEqualAttach, pInfo) ? 1 : 0; }
            catch (Exception ex) { Log.Error("CmpMatrix_PhotoAttachInfo", ex); return 0; }
        }

        private static int CmpMatrix_AttachValue(IntPtr h, int nItem, int nAttach)
        {
            try { Matrix m = Handles.Get<Matrix>(h); return m.Value(m.Attachments, nItem, nAttach); }
            catch (Exception ex) { Log.Error("CmpMatrix_AttachValue", ex); return 0; }
        }

        private static int CmpMatrix_PhotoAttachValue(IntPtr h, int nItem, int nAttach)
        {
            try { Matrix m = Handles.Get<Matrix>(h); return m.Value(m.Photos, nItem, nAttach); }
            catch (Exception ex) { Log.Error("CmpMatrix_PhotoAttachValue", ex); return 0; }
        }

        private static void CmpMatrix_Delete(IntPtr h)
        {
            try
            {
                Handles.Get<Matrix>(h).Strings.Clear();
                Handles.Free(h);
            }
            catch (Exception ex) { Log.Error("CmpMatrix_Delete", ex); }
        }
        #endregion

        #region similar contacts
        private static IntPtr SimilarSearch_Create(IntPtr pSession, IntPtr pDefStoreID, int nFlags)
        {
            try { return Handles.New(new SimilarSearch(SessionOf(pSession), Ansi.Read(pDefStoreID), nFlags)); }
            catch (Exception ex) { Log.Error("SimilarSearch_Create", ex); return IntPtr.Zero; }
        }

        private static int SimilarSearch_SetSearchByItem(IntPtr h, IntPtr pItem, IntPtr pnFilledProps)
        {
            try
            {
                WriteInt(pnFilledProps, Handles.Get<SimilarSearch>(h).SetSearchBy(Handles.Get<object>(pItem)));
                return 1;
            }
            catch (Exception ex) { Log.Error("SimilarSearch_SetSearchByItem", ex); return 0; }
        }

        private static void SimilarSearch_LogSearchByPos(IntPtr h)
        {
            try { Handles.Get<SimilarSearch>(h).LogSearchByPos(); }
            catch (Exception ex) { Log.Error("SimilarSearch_LogSearchByPos", ex); }
        }

        private static int SimilarSearch_CheckItem(IntPtr h, IntPtr pItem, IntPtr pnSimilarType, IntPtr pnFilledProps,
            IntPtr ppReasonLog, IntPtr ppReasonFields)
        {
            try
            {
                SimilarSearch s = Handles.Get<SimilarSearch>(h);
                return Check(s, s.Check(Handles.Get<object>(pItem)), pnSimilarType, pnFilledProps, ppReasonLog, ppReasonFields);
            }
            catch (Exception ex) { Log.Error("SimilarSearch_CheckItem", ex); return 0; }
        }

        private static int SimilarSearch_CheckItemFast(IntPtr h, IntPtr pEntryID, IntPtr pnSimilarType, IntPtr pnFilledProps,
            IntPtr ppReasonLog, IntPtr ppReasonFields)
        {
            try
            {
                SimilarSearch s = Handles.Get<SimilarSearch>(h);
                return Check(s, s.CheckFast(Ansi.Read(pEntryID)), pnSimilarType, pnFilledProps, ppReasonLog, ppReasonFields);
            }
            catch (Exception ex) { Log.Error("SimilarSearch_CheckItemFast", ex); return 0; }
        }

        private static int Check(SimilarSearch s, SimilarSearch.Result r, IntPtr pnSimilarType, IntPtr pnFilledProps,
            IntPtr ppReasonLog, IntPtr ppReasonFields)
        {
            s.Strings.Clear();
            WriteInt(pnSimilarType, r.nType);
            WriteInt(pnFilledProps, r.nFilledProps);
            WritePtr(ppReasonLog, s.Strings.Add(r.sReasonLog));
            WritePtr(ppReasonFields, s.Strings.Add(r.sReasonFields));
            return 1;
        }

        private static int SimilarSearch_AddToCache(IntPtr h, IntPtr pItem)
        {
            try { Handles.Get<SimilarSearch>(h).AddToCache(Handles.Get<object>(pItem)); return 1; }
            catch (Exception ex) { Log.Error("SimilarSearch_AddToCache", ex); return 0; }
        }

        private static int SimilarSearch_RemoveFromCache(IntPtr h, IntPtr pEntryID, int bSearchIsOver)
        {
            try { return Handles.Get<SimilarSearch>(h).RemoveFromCache(Ansi.Read(pEntryID)) ? 1 : 0; }
            catch (Exception ex) { Log.Error("SimilarSearch_RemoveFromCache", ex); return 0; }
        }

        private static void SimilarSearch_Delete(IntPtr h)
        {
            try
            {
                Handles.Get<SimilarSearch>(h).Strings.Clear();
                Handles.Free(h);
            }
            catch (Exception ex) { Log.Error("SimilarSearch_Delete", ex); }
        }
        #endregion
    }
}
