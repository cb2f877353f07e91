using System.Collections.Generic;
using System;
using System.Runtime.InteropServices;
using Redemption;

namespace DuplicateRemover
{
    /// <summary>
    /// The CompareLib wrapper.
    /// </summary>
    class CCompareLib
    {
        /// <summary>
        /// Prefix for every log call name in this class; methods append ".Method" or "::Method" to
        /// it so each log line names the wrapper and the method.
        /// </summary>
        private const string dbgMODULENAME = "CCompareLib";

        /// <summary>
        /// Returns the DLL's compatibility code; Init accepts only the value 4 and refuses to use
        /// the library for any other value.
        /// </summary>
        [DllImport("CompareLib.dll")]
        static extern int CompareLib_GetCompatibleCode();

        /// <summary>
        /// Points the DLL's own error and log output at the two given ANSI file paths; ConfigLogEx
        /// passes 0 for the debugger-output flag and forwards both log levels unchanged.
        /// </summary>
        [DllImport("CompareLib.dll")]
        static extern void CompareLib_ConfigLogEx(
            [MarshalAs(UnmanagedType.LPStr)]string lpFilenameErr,
            [MarshalAs(UnmanagedType.LPStr)]string lpFilenameLog,
            int bDebuggerOutput,
            int nLogLevel,
            int nExtraLogLevel);

        /// <summary>
        /// Returns a pointer to the DLL's current log file name; the wrapper reads it as ANSI text
        /// and treats a zero pointer as no log file configured.
        /// </summary>
        [DllImport("CompareLib.dll")]
        static extern IntPtr CompareLib_GetFilenameLog();

        /// <summary>
        /// Error-file counterpart of CompareLib_GetFilenameLog, read the same way by
        /// GetErrFilename.
        /// </summary>
        [DllImport("CompareLib.dll")]
        static extern IntPtr CompareLib_GetFilenameErr();
	
        /// <summary>
        /// Takes a COM object marshaled as IUnknown and writes an item pointer into lppItem;
        /// GetIMessage treats any nonzero return as an error code and passes -1 for
        /// bCallQueryInterface.
        /// </summary>
        [DllImport("CompareLib.dll")]
        static extern int CompareLib_GetIMessageNet(
            [MarshalAs(UnmanagedType.IUnknown)]object lpUnknown,
            ref IntPtr lppItem,
            int bCallQueryInterface);

        /// <summary>
        /// Copies attachment SrcAttachNum of the source message onto the destination message and
        /// reports the new attachment number through pDstAttachNum; the wrapper passes bSave as -1
        /// or 0 and treats a zero return as success.
        /// </summary>
        [DllImport("CompareLib.dll")]
        static extern int CompareLib_CopyAttachment(
            IntPtr pDstMsg, out int pDstAttachNum,
            IntPtr pSrcMsg, int SrcAttachNum,
            int bSave);

        /// <summary>
        /// Same parameters and return convention as CompareLib_CopyAttachment; it is called by
        /// SetPhotoAttachment.
        /// </summary>
        [DllImport("CompareLib.dll")]
        static extern int CompareLib_SetPhotoAttachment(
            IntPtr pDstMsg, out int pDstAttachNum,
            IntPtr pSrcMsg, int SrcAttachNum,
            int bSave);

        /// <summary>
        /// Closes an item pointer obtained through CompareLib_GetIMessageNet; each wrapper that
        /// opens an item calls CloseItem with it afterwards.
        /// </summary>
        [DllImport("CompareLib.dll")]
        static extern void CompareLib_CloseItem(
            IntPtr lpItem);

		/// <summary>
		/// Creates the duplicate-search engine and returns its handle, or zero. TComparyProps and
		/// TOriginalDefinition are classes with sequential layout, so each is passed as a pointer
		/// to its field block; lpExceptions may be null when cExceptions is 0.
		/// </summary>
		[DllImport("CompareLib.dll")]
        static extern IntPtr Search_Create2(
            IntPtr lpSession,
            TComparyProps lpProps,
            TOriginalDefinition od,
            int nCompareAlgorithm,
            int bUseCmpGroups,
            int[] lpExceptions,
            int cExceptions);

        // Search_Add(hSearch, sEntryID, sStoreID, &bDuplicate, nPriority);
        [DllImport("CompareLib.dll")]
        static extern int Search_Add(
            IntPtr hSearch,
            [MarshalAs(UnmanagedType.LPStr)]string lpszEntryID,
            [MarshalAs(UnmanagedType.LPStr)]string lpszStoreID,
            out int lpbDuplicate,
            int nPriority);

        // Search_Build(hSearch);
        [DllImport("CompareLib.dll")]
        static extern int Search_Build(IntPtr hSearch);

        // nResult = Search_GetBuildChange(hSearch, index, &nType, &ppOriginalEntryID, &ppOriginalStoreID,
        //      &ppDuplicateEntryID, &ppDuplicateStoreID, &nDuplicateIndex);
        [DllImport("CompareLib.dll")]
        static extern int Search_GetBuildChange(
            IntPtr hSearch,
            int index,
            out int nType,
            out IntPtr ppOriginalEntryID,
            out IntPtr ppOriginalStoreID,
            out IntPtr ppDuplicateEntryID,
            out IntPtr ppDuplicateStoreID,
            out int nDuplicateIndex);

        // cOriginal = Search_GetOriginalCount(hSearch);
        [DllImport("CompareLib.dll")]
        static extern int Search_GetOriginalCount(
            IntPtr hSearch);

        // Search_GetOriginal(hSearch, iOriginal, lpEntryID, lpStoreID);
        [DllImport("CompareLib.dll")]
        static extern void Search_GetOriginal(
            IntPtr hSearch,
            int iOriginal,
            IntPtr lpEntryID, out int lpcbEntryID,
            IntPtr lpStoreID, out int lpcbStoreID);

        // cDuplicate = Search_GetDuplicateCount(hSearch, iOriginal);
        [DllImport("CompareLib.dll")]
        static extern int Search_GetDuplicateCount(
            IntPtr hSearch,
            int iOriginal);

        // Search_GetDuplicate(hSearch, iOriginal, iDuplicate, lpEntryID, lpStoreID);
        [DllImport("CompareLib.dll")]
        static extern void Search_GetDuplicate(
            IntPtr hSearch,
            int iOriginal,
            int iDuplicate,
            IntPtr lpEntryID, out int lpcbEntryID,
            IntPtr lpStoreID, out int lpcbStoreID);

        // Search_Delete(hSearch);
        [DllImport("CompareLib.dll")]
        static extern void Search_Delete(
            IntPtr hSearch);


        /// <summary>
        /// Integer values of the MAPI flags of the same names, exposed as public constants.
        /// </summary>
        public const int MAPI_NO_CACHE = 0x000000200;
        public const int MAPI_BEST_ACCESS = 0x000000010;

        // hCmpMarix = CmpMatrix_CreateEx(lpSession, Props, Flags);
        [DllImport("CompareLib.dll")]
        static extern IntPtr CmpMatrix_CreateEx(
            IntPtr lpSession,
            TComparyProps lpProps,
            int nFlags);

        // CompareLib_ItemMove(lpSession, srcEntryID, srcFolderID, srcStoreID, dstFolderID, dstStoreID, dstEntryID)
        [DllImport("CompareLib.dll",CharSet=CharSet.Ansi)]
        static extern int CompareLib_ItemMove(
            IntPtr lpSession,
            string srcEntryID,
            string srcFolderID,
            string srcStoreID,
            string dstFolderID,
            string dstStoreID,
            IntPtr dstEntryID);

        // CmpMatrix_Add(hCmpMarix, lpEntryID, lpStoreID);
        [DllImport("CompareLib.dll")]
        static extern int CmpMatrix_Add(
            IntPtr hCmpMarix,
            [MarshalAs(UnmanagedType.LPStr)]string lpEntryID,
            [MarshalAs(UnmanagedType.LPStr)]string lpStoreID);

        // CmpMatrix_BuildAttachMatrix(hCmpMarix);
        [DllImport("CompareLib.dll")]
        static extern void CmpMatrix_BuildAttachMatrix(IntPtr hCmpMarix);

        // CmpMatrix_AttachCount(hCmpMarix);
        [DllImport("CompareLib.dll")]
        static extern int CmpMatrix_AttachCount(IntPtr hCmpMarix);

        // CmpMatrix_PhotoAttachCount(hCmpMarix);
        [DllImport("CompareLib.dll")]
        static extern int CmpMatrix_PhotoAttachCount(
            IntPtr hCmpMarix);

        // CmpMatrix_AttachInfo(hCmpMarix, nAttach, &Info);
        [DllImport("CompareLib.dll")]
        static extern int CmpMatrix_AttachInfo(
            IntPtr hCmpMarix,
            int nAttach,
            [In, Out]CCompareLib.TAttachInfo_ pInfo,
            int nEqualAttach);

        // CmpMatrix_PhotoAttachInfo(hCmpMarix, nAttach, &pInfo);
        [DllImport("CompareLib.dll")]
        static extern int CmpMatrix_PhotoAttachInfo(
            IntPtr hCmpMarix,
            int nAttach,
            [In, Out]CCompareLib.TAttachInfo_ pInfo,
            int nEqualAttach);

        // CmpMatrix_AttachValue(hCmpMarix, nItem, nAttach);
        [DllImport("CompareLib.dll")]
        static extern int CmpMatrix_AttachValue(
            IntPtr hCmpMarix,
            int nItem,
            int nAttach);

        // CmpMatrix_PhotoAttachValue(hCmpMarix, nItem, nAttach);
        [DllImport("CompareLib.dll")]
        static extern int CmpMatrix_PhotoAttachValue(
            IntPtr hCmpMarix,
            int nItem,
            int nAttach);

        // CmpMatrix_Delete(hCmpMarix);
        [DllImport("CompareLib.dll")]
        static extern void CmpMatrix_Delete(
            IntPtr hCmpMarix);

        /// <summary>
        /// Creates the similar-item search for a MAPI session and a default ANSI store ID,
        /// returning its handle or zero.
        /// </summary>
        [DllImport("CompareLib.dll")]
        static extern IntPtr SimilarSearch_Create(
            IntPtr lpSession,
            [MarshalAs(UnmanagedType.LPStr)]string lpszDefStoreID,
            int nFlags);

        /// <summary>
        /// Sets the item that later checks compare against and reports how many of its properties
        /// were filled; a nonzero return counts as success.
        /// </summary>
        [DllImport("CompareLib.dll")]
        static extern int SimilarSearch_SetSearchByItem(
            IntPtr hSearch,
            IntPtr lpItem,
            out int lpnFilledProps);

        [DllImport("CompareLib.dll")]
        static extern void SimilarSearch_LogSearchByPos(
            IntPtr hSearch);

        /// <summary>
        /// Compares an opened item with the search item; the two reason outputs are pointers to
        /// ANSI text, which the wrapper copies only when the returned type is not NotSimilar.
        /// </summary>
        [DllImport("CompareLib.dll")]
        static extern int SimilarSearch_CheckItem(
            IntPtr hSearch,
            IntPtr lpItem,
            out int lpnSimilarType,
            out int lpnFilledProps,
            out IntPtr lpszReasonLog,
            out IntPtr lpszReasonFields);

        /// <summary>
        /// Adds an opened item to the search's cache; the wrapper treats a nonzero return as
        /// success.
        /// </summary>
        [DllImport("CompareLib.dll")]
        static extern int SimilarSearch_AddToCache(
            IntPtr hSearch,
            IntPtr lpItem);

        /// <summary>
        /// Checks an item identified only by its ANSI entry ID, so no IMessage has to be opened;
        /// its outputs match those of SimilarSearch_CheckItem.
        /// </summary>
        [DllImport("CompareLib.dll")]
        static extern int SimilarSearch_CheckItemFast(
            IntPtr hSearch,
            [MarshalAs(UnmanagedType.LPStr)]String lpszEntryID,
            out int lpnSimilarType,
            out int lpnFilledProps,
            out IntPtr lpszReasonLog,
            out IntPtr lpszReasonFields);

        /// <summary>
        /// Removes an entry ID from the cache; the wrapper passes bSearchIsOver as -1 or 0.
        /// </summary>
        [DllImport("CompareLib.dll")]
        static extern int SimilarSearch_RemoveFromCache(
            IntPtr hSearch,
            [MarshalAs(UnmanagedType.LPStr)]String lpszEntryID,
            int bSearchIsOver);

        /// <summary>
        /// Frees the similar-search handle; the wrapper zeroes its field afterwards so the same
        /// handle is never freed twice.
        /// </summary>
        [DllImport("CompareLib.dll")]
        static extern void SimilarSearch_Delete(
            IntPtr hSearch);

        /// <summary>
        /// Reports through bAllDayEventLike whether an appointment item behaves like an all-day
        /// event; a zero return means the call succeeded.
        /// </summary>
        [DllImport("CompareLib.dll")]
        static extern int Appointment_AllDayEventLike(
            IntPtr lpItem,
            out int bAllDayEventLike,
            int bUseAllDayEventProp);

        /// <summary>
        /// Works on a caller-owned ANSI buffer. With bOnlyDetect nonzero it only reports a match;
        /// with zero, the wrapper reads the same buffer back as the rewritten subject.
        /// </summary>
        [DllImport("CompareLib.dll")]
        static extern int Normalize_BirthdayOrAnnvrsrySubject(
            IntPtr szSubject,
            int bOnlyDetect);

        /// <summary>
        /// Kernel32's RtlMoveMemory under the name CopyMemory; it copies each marshaled
        /// TComparyProp block into the contiguous array handed to the DLL.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "RtlMoveMemory")]
        static extern IntPtr CopyMemory(IntPtr Destination,
            IntPtr Source,
            [MarshalAs(UnmanagedType.U4)]int Length);


        #region public methods

        public const string STR_CLPROPEX_GUID = "{6C707544-6369-7461-654B-696C6C657200}";

        // CompareLib_ItemMove
        public bool ItemMove(RDOSession rdoSession, string srcEntryID, string srcFolderID, string srcStoreID,
            string dstFolderID, string dstStoreID, out string dstEntryID)
        {
            // pDstEntryID is a fixed 2048-byte buffer owned by this method; the DLL writes the new
            // entry ID into it as ANSI text, and the buffer is freed in finally.
            IntPtr pRdoSession = IntPtr.Zero;
            IntPtr pDstEntryID = IntPtr.Zero;
            dstEntryID = null;
            try
            {
                // The session pointer carries a COM reference, which the finally block releases on
                // every path.
                pRdoSession = MAPISessionFromRDO(rdoSession);
                pDstEntryID = Marshal.AllocHGlobal(2048);
                int nRes = CompareLib_ItemMove(pRdoSession, srcEntryID, srcFolderID, srcStoreID,
                    dstFolderID, dstStoreID, pDstEntryID);
                // Any nonzero result is a MAPI error code. dstEntryID then stays null and the
                // method returns false.
                if (nRes != 0)
                {
                    Globals.Log.Error(dbgMODULENAME + ".ItemMove", nRes, "MAPI ERROR");
                    return false;
                }
                dstEntryID = Marshal.PtrToStringAnsi(pDstEntryID);
                return true;
            }
            catch (Exception ex)
            {
                Globals.Log.Error(dbgMODULENAME + ".ItemMove", ex);
                return false;
            }
            finally
            {
                MAPISessionFromRDO_Release(ref pRdoSession);
                if (pDstEntryID != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(pDstEntryID);
                }
            }
        }

        // Logging
        public string GetLogFilename()
        {
            IntPtr pszLogFilenameIntPtr = IntPtr.Zero;
            try
            {
                // If this call throws or returns a zero pointer, the path this wrapper would own
                // is returned instead; for example, the base name CompareLib gives
                // <LogFolder>\CompareLib.log.
                pszLogFilenameIntPtr = CompareLib_GetFilenameLog();
            }
            catch (Exception ex)
            {
                Globals.Log.Error(dbgMODULENAME + ".GetLogFilename", ex);
            }
            return pszLogFilenameIntPtr == IntPtr.Zero ? GetLogFilenameOwned() : Marshal.PtrToStringAnsi(pszLogFilenameIntPtr);
        }

        public string GetErrFilename()
        {
            IntPtr pszErrFilenameIntPtr = IntPtr.Zero;
            try
            {
                // Same fallback as GetLogFilename, ending in .err instead of .log.
                pszErrFilenameIntPtr = CompareLib_GetFilenameErr();
            }
            catch (Exception ex)
            {
                Globals.Log.Error(dbgMODULENAME + ".GetErrFilename", ex);
            }
            return pszErrFilenameIntPtr == IntPtr.Zero ? GetErrFilenameOwned() : Marshal.PtrToStringAnsi(pszErrFilenameIntPtr);
        }

        public bool Init()
        {
            // Uses the base name CompareLib for the owned log files and does not force log
            // ownership.
            return Init("CompareLib");
        }

        public bool Init(string sLogBaseName)
        {
            // Does not force log ownership, so the DLL's logs are configured only if no log file
            // name was already set.
            return Init(sLogBaseName, false);
        }

        public bool Init(string sLogBaseName, bool bForceLogOwner)
        {
            try
            {
                // Done first releases any search, matrix or similar-search handle, so
                // re-initializing starts with no native state.
                Done();
                int nCompatibleCode = CompareLib_GetCompatibleCode();

                // Only compatibility code 4 is accepted. For any other value, both numbers are
                // logged and Init returns false before touching the log settings.
                if (nCompatibleCode != 4)
                {
                    Globals.Log.Error(dbgMODULENAME + ".Init", 0,
                        "CompareLib.dll is not compatible with current version of DKr" +
                        "\n(CurCompatCode=" + nCompatibleCode.ToString() + 
                        ",NeededCompatCode=" + 4.ToString() + ")");
                    return false;
                }

                /// Determine who should write the logs
                /// m_bOwnLogs = null if not determined yet
                /// m_bOwnLogs = true if called ConfigLogEx() was when init (from DKr).
                /// m_bOwnLogs = IsNull(CompareLib.GetFilename())
                if (m_bOwnLogs == null)
                {
                    // Ownership is decided once per instance. If the DLL already reports a log
                    // file name, the logs count as configured elsewhere and ownership is false; a
                    // zero pointer or a failing call makes this wrapper the owner.
                    try
                    {
                        IntPtr pszFilenameLogIntPtr = CompareLib_GetFilenameLog();
                        m_bOwnLogs = (pszFilenameLogIntPtr == IntPtr.Zero);
                    }
                    catch
                    {
                        m_bOwnLogs = true;
                    }
                }

                // The base name must be stored before ConfigLogEx, because that method builds the
                // owned file paths from it.
                m_sLogBaseName = sLogBaseName;
                // The log levels come from the global options. When bForceLogOwner is true, the
                // DLL's logs are configured even if ownership was found to be false.
                ConfigLogEx((int)Globals.Options.LogLevel, Globals.Options.CL_ExtraLogLevel, bForceLogOwner);
                return true;
            }
            catch (Exception ex)
            {
                Globals.Log.Error(dbgMODULENAME + ".Init", ex);
                return false;
            }
        }

        private string GetLogFilenameOwned()
        {
            // Builds <LogFolder>\<base>.log. m_sLogBaseName starts empty, so before Init the file
            // name is just ".log" in the log folder.
            return Globals.LogFolder + @"\" + m_sLogBaseName + ".log";
        }

        private string GetErrFilenameOwned()
        {
            return Globals.LogFolder + @"\" + m_sLogBaseName + ".err";
        }

        /// <summary>
        /// Never forces ownership, so it changes the DLL's log levels only when this wrapper owns
        /// the logs; otherwise it returns false without calling the DLL.
        /// </summary>
        public bool ConfigLogEx(int nLogLevel, int nExtraLogLevel)
        {
            return this.ConfigLogEx(nLogLevel, nExtraLogLevel, false);
        }

        private bool ConfigLogEx(int nLogLevel, int nExtraLogLevel, bool bForce)
        {
            bool bRes = false;

            try
            {
                // m_bOwnLogs == true is false for both false and null, so until Init has decided
                // ownership only a forced call configures the logs. A forced call also makes this
                // wrapper the owner from then on.
                if (m_bOwnLogs == true || bForce)
                {
                    CompareLib_ConfigLogEx(GetErrFilenameOwned(), GetLogFilenameOwned(), 0, nLogLevel, nExtraLogLevel);
                    m_bOwnLogs = true;
                    bRes = true;
                }
            }
            catch (Exception ex)
            {
                Globals.Log.Error(dbgMODULENAME + ".ConfigLogEx", ex);
            }
            return bRes;
        }

        public void Done()
        {
            try
            {
                // Each delete helper zeroes its own field. Exceptions are swallowed so that Done,
                // which Init calls first, never fails.
                if (m_hSearch != IntPtr.Zero) DeleteSearch();
                if (m_hCmpMatrix != IntPtr.Zero) Matrix_Delete();
                if (m_hSimilarSearch != IntPtr.Zero) SimilarSearch_Delete();
            }
            catch
            {
            }
        }

        // Search Routines

        public bool CreateSearch(
            RDOSession oRdoSession,
            CCompareProperties colCompareProps,
            EProfileOriginalDefinition dwOriginalDefinition,
            CProfileFieldValue odFieldValue,
            ECompareAlgorithm nCompareAlgorithm,
            bool bUseCmpGroups,
            List<ECompareLibException> colExceptions)
        {
            TOriginalDefinition od;
            TComparyProps Props = null;
            IntPtr[] arPtrs = null;
            int[] exceptions;
            int cExceptions;
            IntPtr pSession = IntPtr.Zero;

            // An existing search handle is freed with a warning, so an instance holds at most one
            // search.
            if (m_hSearch != IntPtr.Zero)
            {
                Globals.Log.Warning(dbgMODULENAME + ".CreateSearch", "m_hSearch <> 0");
                DeleteSearch();
            }

            // strVal starts at zero, so the final free runs only when the string case below
            // allocated a buffer.
            od = new TOriginalDefinition();
            od.dwDefinition = Convert.ToInt32(dwOriginalDefinition);
            od.strVal = IntPtr.Zero;
            // The field and value members are filled only for the FieldValue definition. For any
            // other definition the DLL receives dwDefinition, with strVal zero and the remaining
            // fields at their default of zero.
            if (dwOriginalDefinition == EProfileOriginalDefinition.FieldValue)
            {
                // These checks throw to the caller instead of logging. They run before any
                // unmanaged memory is allocated, so nothing is left to free.
                if (String.IsNullOrEmpty(odFieldValue.Key)) throw new Exception("Field&Value - no field");

                // bEmptyVal is 1 only for a string field whose value is null or empty. For every
                // other type it is 0, so the typed value below is always set.
                od.bEmptyVal = (odFieldValue.Type.Value == EProfileFieldValueType.ptString) && String.IsNullOrEmpty((string)odFieldValue.Value) ? 1 : 0;
                // FindIndex is one-based here and the DLL expects a zero-based index. A key at
                // position 3 gives 2, and a result of 0 or less gives a negative index, which
                // triggers the throw below.
                od.nFieldIndex = colCompareProps.FindIndex(odFieldValue.Key) - 1;
                if (od.nFieldIndex < 0) throw new Exception(String.Format("Field&Value - no field with key={0}", odFieldValue.Key));
                // Each case records the MAPI property type and the value. The unboxing casts
                // require Value to hold exactly a bool, short, int, double or DateTime; any other
                // boxed type raises an InvalidCastException that escapes to the caller.
                switch (odFieldValue.Type.Value)
                {
                    case EProfileFieldValueType.ptBoolean:
                        od.nFieldType = Globals.PT_BOOLEAN;
                        if (od.bEmptyVal == 0)
                        {
                            od.bVal = (Boolean)odFieldValue.Value ? 1 : 0;
                        }
                        break;
                    case EProfileFieldValueType.ptShort:
                        od.nFieldType = Globals.PT_SHORT;
                        if (od.bEmptyVal == 0)
                        {
                            od.i2Val = (short)odFieldValue.Value;
                        }
                        break;
                    case EProfileFieldValueType.ptLong:
                        od.nFieldType = Globals.PT_LONG;
                        if (od.bEmptyVal == 0)
                        {
                            od.i4Val = (int)odFieldValue.Value;
                        }
                        break;
                    case EProfileFieldValueType.ptDouble:
                        od.nFieldType = Globals.PT_DOUBLE;
                        if (od.bEmptyVal == 0)
                        {
                            od.dblVal = (double)odFieldValue.Value;
                        }
                        break;
                    case EProfileFieldValueType.ptDateTime:
                        od.nFieldType = Globals.PT_SYSTIME;
                        if (od.bEmptyVal == 0)
                        {
                            // The date is converted to UTC before being split into SYSTEMTIME
                            // fields, so the stored hour can differ from the local hour by the
                            // zone offset; milliseconds and day of week are sent as 0.
                            DateTime dtTmp = ((DateTime)odFieldValue.Value).ToUniversalTime();
                            od.stVal.wYear = (short)dtTmp.Year;
                            od.stVal.wMonth = (short)dtTmp.Month;
                            od.stVal.wDay = (short)dtTmp.Day;
                            od.stVal.wHour = (short)dtTmp.Hour;
                            od.stVal.wMinute = (short)dtTmp.Minute;
                            od.stVal.wSecond = (short)dtTmp.Second;
                            od.stVal.wMilliseconds = 0;
                            od.stVal.wDayOfWeek = 0;
                        }
                        break;
                    case EProfileFieldValueType.ptString:
                        od.nFieldType = DuplicateRemover.Props.PT_UNICODE;
                        // The string is copied as UTF-16 into unmanaged memory. An empty value
                        // still allocates a buffer holding only the terminator, and that buffer is
                        // freed at the end of this method.
                        od.strVal = Marshal.StringToHGlobalUni(od.bEmptyVal == 0 ? (string)odFieldValue.Value : string.Empty);
                        break;
                    default:
                        throw new Exception(String.Format("Field&Value - Invalid Type={0}", odFieldValue.Type.Value));
                }
            }

            // A null or empty exception list is sent as a null array with count 0; otherwise each
            // enum value is sent as its integer.
            if (colExceptions == null || colExceptions.Count == 0)
            {
                exceptions = null;
                cExceptions = 0;
            }
            else
            {
                cExceptions = colExceptions.Count;
                exceptions = new int[cExceptions];
                for (int i = 0; i < cExceptions; i++)
                {
                    exceptions[i] = (int)colExceptions[i];
                }
            }

            // Props and arPtrs own unmanaged memory that must stay valid through Search_Create2;
            // it is freed right after that call.
            Props = TComparyProps_Alloc(colCompareProps, out arPtrs);
            try
            {
                pSession = MAPISessionFromRDO(oRdoSession);
                // bUseCmpGroups is passed as 1 or 0. If the call throws, the error is logged and
                // m_hSearch stays zero, because any earlier handle was already deleted above.
                m_hSearch = Search_Create2(
                    pSession,
                    Props,
                    od,
                    (int)nCompareAlgorithm,
                    bUseCmpGroups ? 1 : 0,
                    exceptions,
                    cExceptions);
            }
            catch (Exception ex)
            {
                Globals.Log.Error(dbgMODULENAME + ".CreateSearch", ex);
            }
            finally
            {
                MAPISessionFromRDO_Release(ref pSession);
            }
            TComparyProps_Free(Props, arPtrs);
            if (od.strVal != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(od.strVal);
            }
            // Success is judged only by whether the handle is nonzero.
            return m_hSearch != IntPtr.Zero;
        }

        public void DeleteSearch()
        {
            if (m_hSearch != IntPtr.Zero)
            {
                try
                {
                    Search_Delete(m_hSearch);
                }
                catch (Exception ex)
                {
                    Globals.Log.Error(dbgMODULENAME + ".DeleteSearch", ex);
                }
                // The field is zeroed even if the native delete threw, so the same handle is never
                // deleted twice.
                m_hSearch = IntPtr.Zero;
            }
        }

        public bool Add2Search(string sEntryID, string sStoreID, out bool bDuplicate, int nPriority)
        {
            bool bRes = false;
            Int32 nDuplicate = 0;
            // Without a search handle, the method logs the problem and returns false with
            // bDuplicate false.
            if (m_hSearch == IntPtr.Zero)
            {
                Globals.Log.Error(dbgMODULENAME + "::Add2Search", 0, "m_hSearch = 0");
            }
            else
            {
                try
                {
                    // A nonzero return counts as success. The DLL's duplicate flag is turned into
                    // bDuplicate, and nPriority is passed through unchanged.
                    bRes = Search_Add(m_hSearch, sEntryID, sStoreID, out nDuplicate, nPriority) != 0;
                }
                catch (Exception ex)
                {
                    Globals.Log.Error(dbgMODULENAME + "::Add2Search", ex);
                }
            }
            bDuplicate = nDuplicate != 0;
            return bRes;
        }

        public void SearchBuild()
        {
            if (m_hSearch == IntPtr.Zero)
            {
                Globals.Log.Error(dbgMODULENAME + "::SearchBuild", 0, "m_hSearch = 0");
            }
            else
            {
                try
                {
                    // The change count returned by Search_Build is discarded here; SearchBuildEx
                    // uses it.
                    Search_Build(m_hSearch);
                }
                catch (Exception ex)
                {
                    Globals.Log.Error(dbgMODULENAME + "::SearchBuild", ex);
                }
            }
        }

        public List<TSearchBuildChange> SearchBuildEx()
        {
            int cChanges = 0;
            List<TSearchBuildChange> lstChanges = null;

            if (m_hSearch == IntPtr.Zero)
            {
                Globals.Log.Error(dbgMODULENAME + ".SearchBuildEx", 0, "m_hSearch == 0");
                return null;
            }
            try
            {
                // Search_Build's return is used as the number of changes, which are read one by
                // one with indexes 0 to cChanges-1; a count of zero or less leaves the result
                // null.
                cChanges = Search_Build(m_hSearch);
                if (cChanges > 0)
                {
                    lstChanges = new List<TSearchBuildChange>();
                    for (int i = 0; i < cChanges; i++)
                    {
                        TSearchBuildChange newChange = SearchBuild_GetChange(i);
                        if (newChange != null)
                        {
                            lstChanges.Add(newChange);
                        }
                    }
                    // Changes that could not be read are skipped and the shortfall is logged. With
                    // 5 changes and 3 read, a list of 3 is returned; with none read, the result is
                    // null.
                    if (lstChanges.Count < cChanges)
                    {
                        Globals.Log.ErrorFormat(dbgMODULENAME + ".SearchBuildEx", 0,
                            "lstChanges.Count({0}) < cChanges{1}", lstChanges.Count, cChanges);
                        if (lstChanges.Count <= 0)
                        {
                            lstChanges = null;
                        }
                    }
                }
                return lstChanges;
            }
            catch (Exception ex)
            {
                Globals.Log.Error(dbgMODULENAME + ".SearchBuildEx", ex);
                return null;
            }
        }

        private TSearchBuildChange SearchBuild_GetChange(int nIndex)
        {
            Int32 nType = 0;
            IntPtr pOriginalEntryID = IntPtr.Zero;
            IntPtr pOriginalStoreID = IntPtr.Zero;
            IntPtr pDuplicateEntryID = IntPtr.Zero;
            IntPtr pDuplicateStoreID = IntPtr.Zero;
            int nDuplicateIndex = 0;

            if (m_hSearch == IntPtr.Zero)
            {
                Globals.Log.Error(dbgMODULENAME + ".SearchBuild_GetChange", 0, "m_hSearch == 0");
                return null;
            }
            try
            {
                // A zero return from the DLL means the change could not be fetched, and null is
                // returned.
                if (Search_GetBuildChange(m_hSearch, nIndex, out nType, out pOriginalEntryID, out pOriginalStoreID,
                    out pDuplicateEntryID, out pDuplicateStoreID, out nDuplicateIndex) == 0)
                {
                    return null;
                }

                // Zero string pointers become empty strings, so callers receive empty rather than
                // null IDs.
                TSearchBuildChange newChange = new TSearchBuildChange
                {
                    eChangeType = (ESearchBuildChange)nType,
                    sOriginalEntryID = pOriginalEntryID == IntPtr.Zero ? string.Empty : Marshal.PtrToStringAnsi(pOriginalEntryID),
                    sOriginalStoreID = pOriginalStoreID == IntPtr.Zero ? string.Empty : Marshal.PtrToStringAnsi(pOriginalStoreID),
                    sDuplicateEntryID = pDuplicateEntryID == IntPtr.Zero ? string.Empty : Marshal.PtrToStringAnsi(pDuplicateEntryID),
                    sDuplicateStoreID = pDuplicateStoreID == IntPtr.Zero ? string.Empty : Marshal.PtrToStringAnsi(pDuplicateStoreID),
                    nDuplicateIndex = nDuplicateIndex
                };

                return newChange;
            }
            catch (Exception ex)
            {
                Globals.Log.Error(dbgMODULENAME + ".SearchBuild_GetChange", ex);
                return null;
            }
        }


        public int OriginalCount()
        {
            int cOriginal = 0;
            // Returns 0 when there is no search handle or the call throws, the same value as for a
            // search with no originals.
            if (m_hSearch == IntPtr.Zero)
            {
                Globals.Log.Error(dbgMODULENAME + ".OriginalCount", 0, "m_hSearch = 0");
            }
            else
            {
                try
                {
                    cOriginal = Search_GetOriginalCount(m_hSearch);
                }
                catch (Exception ex)
                {
                    Globals.Log.Error(dbgMODULENAME + ".OriginalCount", ex);
                }
            }
            return cOriginal;
        }

        public int DuplicateCount(int nOriginal)
        {
            // nOriginal is zero-based, which matches the loop in OverallDuplicateCount.
            int cDuplicate = 0;
            if (m_hSearch == IntPtr.Zero)
            {
                Globals.Log.Error(dbgMODULENAME + ".DuplicateCount", 0, "m_hSearch = 0");
            }
            else
            {
                try
                {
                    cDuplicate = Search_GetDuplicateCount(m_hSearch, nOriginal);
                }
                catch (Exception ex)
                {
                    Globals.Log.Error(dbgMODULENAME + ".DuplicateCount", ex);
                }
            }
            return cDuplicate;
        }

        public int OverallDuplicateCount()
        {
            int nCount = 0;
            // Sums the duplicates of every original index from 0 to OriginalCount()-1, re-reading
            // the count on each pass. For 3 originals with 2, 0 and 1 duplicates, the total is 3.
            for (int i = 0; i < this.OriginalCount(); i++)
            {
                nCount += DuplicateCount(i);
            }
            return nCount;
        }

        public bool GetOriginal(int nOriginal, out string sEntryID, out string sStoreID)
        {
            bool bRes = false;
            int cbEntryID = 0;
            int cbStoreID = 0;
            IntPtr pEntryID = IntPtr.Zero;
            IntPtr pStoreID = IntPtr.Zero;
            sEntryID = "";
            sStoreID = "";

            if (m_hSearch == IntPtr.Zero)
            {
                Globals.Log.Error(dbgMODULENAME + "::GetOriginal", 0, "m_hSearch = 0");
            }
            else
            {
                try
                {
                    // The first call passes zero buffers to learn the byte sizes of both IDs.
                    // Buffers of those sizes are then allocated, and the second call fills them.
                    Search_GetOriginal(m_hSearch, nOriginal, IntPtr.Zero, out cbEntryID, IntPtr.Zero, out cbStoreID);
                    pEntryID = Marshal.AllocHGlobal(cbEntryID);
                    pStoreID = Marshal.AllocHGlobal(cbStoreID);
                    Search_GetOriginal(m_hSearch, nOriginal, pEntryID, out cbEntryID, pStoreID, out cbStoreID);
                    // Both IDs are read as zero-terminated ANSI strings; the finally block frees
                    // both buffers on every path.
                    sEntryID = Marshal.PtrToStringAnsi(pEntryID);
                    sStoreID = Marshal.PtrToStringAnsi(pStoreID);
                    bRes = true;
                }
                catch (Exception ex)
                {
                    Globals.Log.Error(dbgMODULENAME + "::GetOriginal", ex);
                }
                finally
                {
                    if (pEntryID != IntPtr.Zero) Marshal.FreeHGlobal(pEntryID);
                    if (pStoreID != IntPtr.Zero) Marshal.FreeHGlobal(pStoreID);
                }
            }
            return bRes;
        }

        public bool GetDuplicate(int nOriginal, int nDuplicate, out string sEntryID, out string sStoreID)
        {
            bool bRes = false;
            int cbEntryID = 0;
            int cbStoreID = 0;
            IntPtr pEntryID = IntPtr.Zero;
            IntPtr pStoreID = IntPtr.Zero;
            sEntryID = "";
            sStoreID = "";

            if (m_hSearch == IntPtr.Zero)
            {
                Globals.Log.Error(dbgMODULENAME + ".GetDuplicate", 0, "m_hSearch = 0");
            }
            else
            {
                try
                {
                    // Uses the same size-then-fill pattern as GetOriginal, for duplicate
                    // nDuplicate of original nOriginal, with both indexes passed unchanged.
                    Search_GetDuplicate(m_hSearch, nOriginal, nDuplicate, IntPtr.Zero, out cbEntryID, IntPtr.Zero, out cbStoreID);
                    pEntryID = Marshal.AllocHGlobal(cbEntryID);
                    pStoreID = Marshal.AllocHGlobal(cbStoreID);
                    Search_GetDuplicate(m_hSearch, nOriginal, nDuplicate, pEntryID, out cbEntryID, pStoreID, out cbStoreID);
                    sEntryID = Marshal.PtrToStringAnsi(pEntryID);
                    sStoreID = Marshal.PtrToStringAnsi(pStoreID);
                    bRes = true;
                }
                catch (Exception ex)
                {
                    Globals.Log.Error(dbgMODULENAME + ".GetDuplicate", ex);
                }
                finally
                {
                    if (pEntryID != IntPtr.Zero) Marshal.FreeHGlobal(pEntryID);
                    if (pStoreID != IntPtr.Zero) Marshal.FreeHGlobal(pStoreID);
                }
            }
            return bRes;
        }

        // Matrix Routines

        public bool Matrix_Create(RDOSession oRdoSession, CCompareProperties colProps, ECmpMatrixCreateFlags nFlags)
        {
            IntPtr pSession = IntPtr.Zero;
            TComparyProps Props = null;
            IntPtr[] arPtrs = null;
            // Follows the same steps as CreateSearch: any existing matrix is deleted with a
            // warning, property memory is allocated before the native create and freed right after
            // it, and the session reference is released in finally.
            if (m_hCmpMatrix != IntPtr.Zero)
            {
                Globals.Log.Warning(dbgMODULENAME + ".Matrix_Create", "m_hCmpMatrix <> 0");
                Matrix_Delete();
            }
            Props = TComparyProps_Alloc(colProps, out arPtrs);
            try
            {
                pSession = MAPISessionFromRDO(oRdoSession);
                // nFlags is passed as its integer value, and success is judged by a nonzero
                // handle.
                m_hCmpMatrix = CmpMatrix_CreateEx(pSession, Props, (int)nFlags);
            }
            catch (Exception ex)
            {
                Globals.Log.Error(dbgMODULENAME + ".Matrix_Create", ex);
            }
            finally
            {
                MAPISessionFromRDO_Release(ref pSession);
            }
            TComparyProps_Free(Props, arPtrs);
            return m_hCmpMatrix != IntPtr.Zero;
        }

        public void Matrix_Delete()
        {
            if (m_hCmpMatrix != IntPtr.Zero)
            {
                try
                {
                    CmpMatrix_Delete(m_hCmpMatrix);
                }
                catch (Exception ex)
                {
                    Globals.Log.Error(dbgMODULENAME + ".Matrix_Delete", ex);
                }
                // Zeroed even if the native delete threw, so the same handle is never deleted
                // twice.
                m_hCmpMatrix = IntPtr.Zero;
            }
        }

        public bool Matrix_Add(string sEntryID, string sStoreID)
        {
            bool bRes = false;
            if (m_hCmpMatrix == IntPtr.Zero)
            {
                Globals.Log.Error(dbgMODULENAME + ".Matrix_Add", 0, "m_hCmpMatrix = 0");
                return false;
            }
            try
            {
                // Returns false when there is no handle; otherwise a nonzero DLL result counts as
                // success.
                bRes = CmpMatrix_Add(m_hCmpMatrix, sEntryID, sStoreID) != 0;
            }
            catch (Exception ex)
            {
                Globals.Log.Error(dbgMODULENAME + ".Matrix_Add", ex);
            }
            return bRes;
        }

        public void Matrix_BuildAttachMatrix()
        {
            if (m_hCmpMatrix == IntPtr.Zero)
            {
                Globals.Log.Error(dbgMODULENAME + ".Matrix_BuildAttachMatrix", 0, "m_hCmpMatrix = 0");
                return;
            }
            try
            {
                // Returns nothing, so a failure here shows up only in the log.
                CmpMatrix_BuildAttachMatrix(m_hCmpMatrix);
            }
            catch (Exception ex)
            {
                Globals.Log.Error(dbgMODULENAME + ".Matrix_BuildAttachMatrix", ex);
            }
        }

        public int Matrix_AttachCount()
        {
            int nAttachCnt = 0;
            if (m_hCmpMatrix == IntPtr.Zero)
            {
                Globals.Log.Error(dbgMODULENAME + ".Matrix_AttachCount", 0, "m_hCmpMatrix = 0");
                return nAttachCnt;
            }
            try
            {
                // Returns 0 both when there are no attachments and when there is no handle or the
                // call fails.
                nAttachCnt = CmpMatrix_AttachCount(m_hCmpMatrix);
            }
            catch (Exception ex)
            {
                Globals.Log.Error(dbgMODULENAME + ".Matrix_AttachCount", ex);
            }
            return nAttachCnt;
        }

        public int Matrix_PhotoAttachCount()
        {
            int nAttachCnt = 0;
            if (m_hCmpMatrix == IntPtr.Zero)
            {
                Globals.Log.Error(dbgMODULENAME + ".Matrix_PhotoAttachCount", 0, "m_hCmpMatrix = 0");
                return nAttachCnt;
            }
            try
            {
                // Same return rules as Matrix_AttachCount, but counts the matrix's photo
                // attachments.
                nAttachCnt = CmpMatrix_PhotoAttachCount(m_hCmpMatrix);
            }
            catch (Exception ex)
            {
                Globals.Log.Error(dbgMODULENAME + ".Matrix_PhotoAttachCount", ex);
            }
            return nAttachCnt;
        }

        public TAttachInfo Matrix_AttachInfo(int nAttach)
        {
            // Defaults nEqualAttach to 1, which becomes 0 after the one-based conversion.
            return Matrix_AttachInfo(nAttach, 1);
        }

        public TAttachInfo Matrix_AttachInfo(int nAttach, int nEqualAttach)
        {
            TAttachInfo info = new TAttachInfo();
            TAttachInfo_ info_ = new TAttachInfo_();
            if (m_hCmpMatrix == IntPtr.Zero)
            {
                Globals.Log.Error(dbgMODULENAME + ".Matrix_AttachInfo", 0, "m_hCmpMatrix = 0");
                return null;
            }
            try
            {
                // Public indexes are one-based and the DLL's are zero-based, so
                // Matrix_AttachInfo(3) asks for attachment 2 with equal-attachment index 0. info_
                // is marshaled in and out, so the DLL's values land in its fields.
                if (CmpMatrix_AttachInfo(m_hCmpMatrix, nAttach - 1, info_, nEqualAttach - 1) == 0)
                {
                    Globals.Log.Error(dbgMODULENAME + ".Matrix_AttachInfo", 0, "nRes = 0");
                    return null;
                }
                // Each zero string pointer becomes an empty string, and the numeric fields are
                // copied unchanged.
                info.sOwnerEntryID = info_.sOwnerEntryID == IntPtr.Zero ? "" : Marshal.PtrToStringAnsi(info_.sOwnerEntryID);
                info.sOwnerStoreID = info_.sOwnerStoreID == IntPtr.Zero ? "" : Marshal.PtrToStringAnsi(info_.sOwnerStoreID);
                info.nNum = info_.nNum;
                info.nType = info_.nType;
                info.nSize = info_.nSize;
                info.sDisplayName = info_.sDisplayName == IntPtr.Zero ? "" : Marshal.PtrToStringAnsi(info_.sDisplayName);
                info.sFilename = info_.sFilename == IntPtr.Zero ? "" : Marshal.PtrToStringAnsi(info_.sFilename);
                info.sPathName = info_.sPathName == IntPtr.Zero ? "" : Marshal.PtrToStringAnsi(info_.sPathName);
                return info;
            }
            catch (Exception ex)
            {
                Globals.Log.Error(dbgMODULENAME + ".Matrix_AttachInfo", ex);
                return null;
            }
        }

        public TAttachInfo Matrix_PhotoAttachInfo(int nAttach)
        {
            // Defaults nEqualAttach to 1, which becomes 0 after the conversion.
            return Matrix_PhotoAttachInfo(nAttach, 1);
        }

        public TAttachInfo Matrix_PhotoAttachInfo(int nAttach, int nEqualAttach)
        {
            TAttachInfo info = new TAttachInfo();
            TAttachInfo_ info_ = new TAttachInfo_();
            if (m_hCmpMatrix == IntPtr.Zero)
            {
                Globals.Log.Error(dbgMODULENAME + ".Matrix_PhotoAttachInfo", 0, "m_hCmpMatrix = 0");
                return null;
            }
            try
            {
                // Uses the same one-based to zero-based conversion and copying as
                // Matrix_AttachInfo, but against the matrix's photo attachments.
                if (CmpMatrix_PhotoAttachInfo(m_hCmpMatrix, nAttach - 1, info_, nEqualAttach - 1) == 0)
                {
                    Globals.Log.Error(dbgMODULENAME + ".Matrix_PhotoAttachInfo", 0, "nRes = 0");
                    return null;
                }
                info.sOwnerEntryID = info_.sOwnerEntryID == IntPtr.Zero ? "" : Marshal.PtrToStringAnsi(info_.sOwnerEntryID);
                info.sOwnerStoreID = info_.sOwnerStoreID == IntPtr.Zero ? "" : Marshal.PtrToStringAnsi(info_.sOwnerStoreID);
                info.nNum = info_.nNum;
                info.nType = info_.nType;
                info.nSize = info_.nSize;
                info.sDisplayName = info_.sDisplayName == IntPtr.Zero ? "" : Marshal.PtrToStringAnsi(info_.sDisplayName);
                info.sFilename = info_.sFilename == IntPtr.Zero ? "" : Marshal.PtrToStringAnsi(info_.sFilename);
                info.sPathName = info_.sPathName == IntPtr.Zero ? "" : Marshal.PtrToStringAnsi(info_.sPathName);
                return info;
            }
            catch (Exception ex)
            {
                Globals.Log.Error(dbgMODULENAME + ".Matrix_PhotoAttachInfo", ex);
                return null;
            }
        }

        public int Matrix_AttachValue(int nItem, int nAttach)
        {
            int nAttachVal = 0;
            if (m_hCmpMatrix == IntPtr.Zero)
            {
                Globals.Log.Error(dbgMODULENAME + ".Matrix_AttachValue", 0, "m_hCmpMatrix = 0");
                return nAttachVal;
            }
            try
            {
                // Both indexes are shifted from one-based to zero-based, so (1, 1) reads the first
                // item's first attachment. The method also returns 0 when there is no handle.
                nAttachVal = CmpMatrix_AttachValue(m_hCmpMatrix, nItem - 1, nAttach - 1);
            }
            catch (Exception ex)
            {
                Globals.Log.Error(dbgMODULENAME + ".Matrix_AttachValue", ex);
            }
            return nAttachVal;
        }

        public int Matrix_PhotoAttachValue(int nItem, int nAttach)
        {
            int nAttachVal = 0;
            if (m_hCmpMatrix == IntPtr.Zero)
            {
                Globals.Log.Error(dbgMODULENAME + ".Matrix_PhotoAttachValue", 0, "m_hCmpMatrix = 0");
                return nAttachVal;
            }
            try
            {
                // Uses the same index shift and zero fallback as Matrix_AttachValue, for photo
                // attachments.
                nAttachVal = CmpMatrix_PhotoAttachValue(m_hCmpMatrix, nItem - 1, nAttach - 1);
            }
            catch (Exception ex)
            {
                Globals.Log.Error(dbgMODULENAME + ".Matrix_PhotoAttachValue", ex);
            }
            return nAttachVal;
        }

        public int Matrix_ItemPhotoAttachIndex(int nItem)
        {
            int nPhotoAttachIndex = 0;
            if (m_hCmpMatrix == IntPtr.Zero)
            {
                Globals.Log.Error(dbgMODULENAME + ".Matrix_ItemPhotoAttach", 0, "m_hCmpMatrix = 0");
                return 0;
            }
            // Scans photo attachments 1 to count, re-reading the count on each pass, and keeps the
            // last one whose value for nItem is nonzero; the assert expects at most one. Values 0,
            // 1, 0 give 2, and all zeros give 0, meaning no photo.
            for (int i = 1; i <= Matrix_PhotoAttachCount(); i++)
            {
                if (Matrix_PhotoAttachValue(nItem, i) != 0)
                {
                    Globals.Log.Assert(nPhotoAttachIndex == 0, dbgMODULENAME + ".Matrix_ItemPhotoAttach", "1089");
                    nPhotoAttachIndex = i;
                }
            }
            return nPhotoAttachIndex;
        }

        public IntPtr GetIMessage(RDOMail oItem)
        {
            IntPtr l_pIMessage = IntPtr.Zero;
            try
            {
                // -1 is passed for bCallQueryInterface. Any nonzero result is logged in hex and a
                // zero pointer is returned; a nonzero pointer must later be passed to CloseItem.
                int nRes = CompareLib_GetIMessageNet(oItem.MAPIOBJECT, ref l_pIMessage, -1);
                if (nRes != 0)
                {
                    Globals.Log.Error(dbgMODULENAME + ".GetIMessage", 0, "MAPI ERROR 0x" + Globals.Hex(nRes));
                    l_pIMessage = IntPtr.Zero;
                }
            }
            catch (Exception ex)
            {
                Globals.Log.Error(dbgMODULENAME + ".GetIMessage", ex);
            }
            return l_pIMessage;
        }

        public bool CopyAttachment(IntPtr pDstItem, IntPtr pSrcItem, int SrcAttachNum)
        {
            // Defaults bSave to false.
            return CopyAttachment(pDstItem, pSrcItem, SrcAttachNum, false);
        }

        public bool CopyAttachment(IntPtr pDstItem, IntPtr pSrcItem, int SrcAttachNum, bool bSave)
        {
            string sLogCall = dbgMODULENAME + ".CopyAttachment";

            // A zero pointer on either side, or attachment number 0, is rejected before the DLL is
            // called. SrcAttachNum is passed unchanged, not shifted like the matrix indexes.
            if (pDstItem == IntPtr.Zero || pSrcItem == IntPtr.Zero || SrcAttachNum == 0)
            {
                Globals.Log.Error(sLogCall, 0, "Incorrect parameter(s)");
            }
            else
            {
                try
                {
                    int nDstAttachNum = 0;
                    // bSave true is sent as -1. The new attachment number on the destination is
                    // not returned to the caller, and only a zero result counts as success.
                    int nRes = CompareLib_CopyAttachment(pDstItem, out nDstAttachNum, pSrcItem, SrcAttachNum, bSave ? -1 : 0);
                    if (nRes != 0)
                    {
                        Globals.Log.Error(sLogCall, 0, "MAPI ERROR 0x" + Globals.Hex(nRes));
                    }
                    else
                        return true;
                }
                catch (Exception ex)
                {
                    Globals.Log.Error(sLogCall, ex);
                }
            }
            return false;
        }

        public bool SetPhotoAttachment(IntPtr pDstItem, IntPtr pSrcItem, int SrcAttachNum)
        {
            // Defaults bSave to false.
            return SetPhotoAttachment(pDstItem, pSrcItem, SrcAttachNum, false);
        }

        public bool SetPhotoAttachment(IntPtr pDstItem, IntPtr pSrcItem, int SrcAttachNum, bool bSave)
        {
            string sLogCall = dbgMODULENAME + ".SetPhotoAttachment";

            // Applies the same parameter checks, save flag and return rules as CopyAttachment.
            if (pDstItem == IntPtr.Zero || pSrcItem == IntPtr.Zero || SrcAttachNum == 0)
            {
                Globals.Log.Error(sLogCall, 0, "Incorrect parameter(s)");
            }
            else
            {
                try
                {
                    int nDstAttachNum = 0;
                    int nRes = CompareLib_SetPhotoAttachment(pDstItem, out nDstAttachNum, pSrcItem, SrcAttachNum, bSave ? -1 : 0);
                    if (nRes != 0)
                    {
                        Globals.Log.Error(sLogCall, 0, "MAPI ERROR 0x" + Globals.Hex(nRes));
                    }
                    else
                        return true;
                }
                catch (Exception ex)
                {
                    Globals.Log.Error(sLogCall, ex);
                }
            }
            return false;
        }

        public void CloseItem(IntPtr pItem)
        {
            string sLogCall = dbgMODULENAME + ".CloseItem";

            // A zero pointer is logged and never passed to the DLL.
            if (pItem == IntPtr.Zero)
            {
                Globals.Log.Error(sLogCall, 0, "Null parameter");
                return;
            }

            try
            {
                CompareLib_CloseItem(pItem);
            }
            catch (Exception ex)
            {
                Globals.Log.Error(sLogCall, ex);
            }
            return;
        }

        public bool Item_AllDayEventLike(RDOMail oItem)
        {
            const string dbgCallName = dbgMODULENAME + ".Item_AllDayEventLike";

            IntPtr pItem = IntPtr.Zero;
            bool bAllDayEventLike = false;
            // The item is opened as an IMessage and closed again after the query. If opening
            // fails, the result is false.
            pItem = GetIMessage(oItem);
            if (pItem == IntPtr.Zero)
            {
                Globals.Log.Error(dbgCallName, 0, "GetIMessage failed");
            }
            else
            {
                int nAllDayEventLike = 0;
                try
                {
                    // 1 is passed for bUseAllDayEventProp. A nonzero result is logged with its
                    // code, and nAllDayEventLike, which starts at 0, still decides the answer.
                    int nRes = Appointment_AllDayEventLike(pItem, out nAllDayEventLike, 1);
                    if (nRes != 0)
                    {
                        Globals.Log.Error(dbgCallName, nRes, "Appointment_AllDayEventLike failed");
                    }
                }
                catch (Exception ex)
                {
                    Globals.Log.Error(dbgCallName, ex);
                }
                if (pItem != IntPtr.Zero) CloseItem(pItem);
                bAllDayEventLike = nAllDayEventLike != 0;
            }
            return bAllDayEventLike;
        }

        public bool IsBirthdayOrAnnvrsrySubject(string sSubject)
        {
            string sLogCall = dbgMODULENAME + ".Normalize_BirthdayOrAnnvrsrySubject";
            bool bRes = false;
            IntPtr pSubject = IntPtr.Zero;

            try
            {
                // The subject is copied to an ANSI buffer, so characters outside the system code
                // page do not survive. Passing -1 asks the DLL only to detect, and a nonzero
                // return means the subject matches.
                pSubject = Marshal.StringToHGlobalAnsi(sSubject);

                bRes = Normalize_BirthdayOrAnnvrsrySubject(pSubject, -1) != 0;
            }
            catch (Exception ex)
            {
                Globals.Log.Error(sLogCall, ex);
                bRes = false;
            }
            finally
            {
                // Frees the ANSI copy on every path, including after an exception.
                if (pSubject != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(pSubject);
                    pSubject = IntPtr.Zero;
                }
            }
            return bRes;
        }

        public string NormalizeBirthdayOrAnnvrsrySubject(string sSubject)
        {
            string sLogCall = dbgMODULENAME + ".NormalizeBirthdayOrAnnvrsrySubject";
            IntPtr pSubject = IntPtr.Zero;

            try
            {
                pSubject = Marshal.StringToHGlobalAnsi(sSubject);

                // Passing 0 lets the DLL rewrite the buffer in place. The buffer is read back only
                // on a nonzero return; otherwise, and after an exception, the input string is
                // returned unchanged.
                if (Normalize_BirthdayOrAnnvrsrySubject(pSubject, 0) != 0)
                {
                    sSubject = Marshal.PtrToStringAnsi(pSubject);
                }
            }
            catch (Exception ex)
            {
                Globals.Log.Error(sLogCall, ex);
            }
            finally
            {
                if (pSubject != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(pSubject);
                    pSubject = IntPtr.Zero;
                }
            }

            return sSubject;
        }

        public static string CompareLibException2Str(ECompareLibException nException, bool bShort)
        {
            string sRes;

            // The short form is just the enum name. With bShort false, some cases append a second
            // line describing the rule, and values not listed give UnknownException(<value>).
            switch (nException)
            {
                case ECompareLibException.ApntSubject:
                    sRes = "ApntSubject";
                    if (!bShort) { sRes += "\n (if_SubjectEmptyAtLeastOneSide_then_CompareDuration)"; }
                    break;
                case ECompareLibException.ContCompanyContact:
                    sRes = "ContCompanyContact";
                    if (!bShort) { sRes += "\n (CompanyContact_notequal_PersonalContact)"; }
                    break;
                case ECompareLibException.ContFirstLastOnDiffSides:
                    sRes = "ContFirstLastOnDiffSides";
                    break;
                case ECompareLibException.ContFirstLast:
                    sRes = "ContFirstLast";
                    if (!bShort) { sRes += "\n (FirstOrLastEqual_or_PersonalAndEmpty_then_FindAtLeastOneEqual_from_AnyEmail_or_AnyAddress_or_AnyPersonalPhone_or_Birthday)"; }
                    break;
                case ECompareLibException.TaskSubjectEmptyOnOneSide:
                    sRes = "TaskSubjectEmptyOnOneSide";
                    break;
                case ECompareLibException.TaskStartAndDueOnDiffSides:
                    sRes = "TaskStartAndDueOnDiffSides";
                    break;
                case ECompareLibException.MailSubjectEmptyOnOneSide:
                    sRes = "MailSubjectEmptyOnOneSide";
                    break;
                case ECompareLibException.JrnlSubjectEmptyOnOneSide:
                    sRes = "JrnlSubjectEmptyOnOneSide";
                    break;
                case ECompareLibException.JrnlSubjectEmptyOnBothSides:
                    sRes = "JrnlSubjectEmptyOnBothSides";
                    if (!bShort) { sRes += "\n (SubjectEmptyOnBothSides_then_CompareDuration)"; }
                    break;
                default:
                    sRes = "UnknownException(" + nException.ToString() + ")";
                    break;
            }
            return sRes;
        }

        public static rdoItemType? CompareLibException2ItemType(ECompareLibException e)
        {
            // Maps each exception to the item type it applies to, or to null for a value not
            // listed.
            switch (e)
            {
                case ECompareLibException.ApntSubject:
                    return rdoItemType.olAppointmentItem;
                case ECompareLibException.ContCompanyContact:
                case ECompareLibException.ContFirstLastOnDiffSides:
                case ECompareLibException.ContFirstLast:
                    return rdoItemType.olContactItem;
                case ECompareLibException.TaskSubjectEmptyOnOneSide:
                case ECompareLibException.TaskStartAndDueOnDiffSides:
                    return rdoItemType.olTaskItem;
                case ECompareLibException.MailSubjectEmptyOnOneSide:
                    return rdoItemType.olMailItem;
                case ECompareLibException.JrnlSubjectEmptyOnOneSide:
                case ECompareLibException.JrnlSubjectEmptyOnBothSides:
                    return rdoItemType.olJournalItem;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Header passed to the DLL: cValues TComparyProp entries laid out back to back, starting
        /// at lpValues.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private class TComparyProps
        {
            public Int32 cValues = 0;
            public IntPtr lpValues = IntPtr.Zero;
        }

        /// <summary>
        /// One comparison property as the DLL reads it. String fields are marshaled as UTF-16
        /// pointers except sGUID, which is ANSI, and both enums are marshaled as 32-bit unsigned
        /// values.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private class TComparyProp
        {
            [MarshalAs(UnmanagedType.LPWStr)]
            public string swKey;
            [MarshalAs(UnmanagedType.LPWStr)]
            public string swName;
            /// <summary>
            /// Boolean stored as -1 for true and 0 for false.
            /// </summary>
            public Int32 bDefault;
            public Int32 nTag;
            [MarshalAs(UnmanagedType.LPStr)]
            public string sGUID;
            public Int32 nID;
            [MarshalAs(UnmanagedType.LPWStr)]
            public string swID;
            public Int32 nType;
            public Int32 nInterface;
            [MarshalAs(UnmanagedType.U4)]
            public EComparyPropUsage nPropUsage;
            [MarshalAs(UnmanagedType.U4)]
            public ECompareMethod nCmpMethod;
			public int nCmpGroup;
        }

        /// <summary>
        /// TComparyProps_Alloc sets cpuTrue for a selected property and cpuFalse for an unselected
        /// one.
        /// </summary>
        private enum EComparyPropUsage : Int32
        {
            cpuFalse = 0x00000000,
            cpuTrue = 0x0000FFFF,
        }

        /// <summary>
        /// Describes how the native search picks originals. Its field order and sizes must match
        /// the DLL's record, because it is passed as a sequential block.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private class TOriginalDefinition
        {
            public Int32 dwDefinition;
            public Int32 nFieldIndex;
            public Int32 nFieldType;
            public Int32 bVal;
            /// <summary>
            /// Holds a 16-bit value in a 32-bit slot; CreateSearch assigns a short here.
            /// </summary>
            public Int32 i2Val;
            public Int32 i4Val;
            public double dblVal;
            public SYSTEMTIME stVal;
            /// <summary>
            /// Unmanaged UTF-16 string owned by CreateSearch, which frees it after the search is
            /// created.
            /// </summary>
            public IntPtr strVal;
            public Int32 bEmptyVal;
        }

        /// <summary>
        /// Filled in by the DLL. The string fields are raw pointers to ANSI text, which the matrix
        /// info methods copy into TAttachInfo.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private class TAttachInfo_
        {
            public IntPtr sOwnerEntryID = IntPtr.Zero;
            public IntPtr sOwnerStoreID = IntPtr.Zero;
            public Int32 nNum = 0;
            public Int32 nType = 0;
            public Int32 nSize = 0;
            public IntPtr sDisplayName = IntPtr.Zero;
            public IntPtr sFilename = IntPtr.Zero;
            public IntPtr sPathName = IntPtr.Zero;
        }

        /// <summary>
        /// Follows the Win32 SYSTEMTIME field order, with wDayOfWeek between month and day.
        /// </summary>
        struct SYSTEMTIME
        {
            public Int16 wYear;
            public Int16 wMonth;
            public Int16 wDayOfWeek;
            public Int16 wDay;
            public Int16 wHour;
            public Int16 wMinute;
            public Int16 wSecond;
            public Int16 wMilliseconds;
        } 

        private static TComparyProps TComparyProps_Alloc(
            CCompareProperties colProps, out IntPtr[] arPtrs)
        {
            IntPtr pTComparyProp = IntPtr.Zero;
            // Size of one marshaled TComparyProp; it is used both for each element and as the
            // stride of the contiguous array.
            Int32 cbTCompPrp = Marshal.SizeOf(typeof(TComparyProp));
            TComparyProps Props = new TComparyProps();
            Props.cValues = 0;
            Props.lpValues = IntPtr.Zero;
            // arPtrs keeps one separately allocated copy per property, so their marshaled strings
            // can later be released with DestroyStructure.
            arPtrs = new IntPtr[colProps.Count];

            try
            {
                // The contiguous array holds Count entries. For 4 properties of size S it is 4*S
                // bytes, and element i (one-based) starts at (i-1)*S.
                pTComparyProp = Marshal.AllocHGlobal(cbTCompPrp * colProps.Count);

                // The property collection is indexed one-based.
                for (int i = 1; i <= colProps.Count; i++)
                {
                    TComparyProp tCompPrp = new TComparyProp();
                    CCompareProperty cPropInfo = colProps[i];
                    tCompPrp.swKey = cPropInfo.Key;
                    tCompPrp.swName = cPropInfo.Name;
                    tCompPrp.bDefault = cPropInfo.Default ? -1 : 0;
                    tCompPrp.nTag = cPropInfo.MAPIPropTag;
                    tCompPrp.sGUID = cPropInfo.MAPINamedPropGUID;
                    tCompPrp.nID = cPropInfo.MAPINamedPropIDn;
                    tCompPrp.swID = cPropInfo.MAPINamedPropIDs;
                    tCompPrp.nType = cPropInfo.MAPINamedPropType;
                    tCompPrp.nInterface = cPropInfo.MAPIInterface;
                    tCompPrp.nPropUsage = cPropInfo.Selected ? EComparyPropUsage.cpuTrue : EComparyPropUsage.cpuFalse;
                    tCompPrp.nCmpMethod = cPropInfo.CmpMethod;
                    tCompPrp.nCmpGroup = cPropInfo.CmpGroup;

                    IntPtr pTComparyPropem = Marshal.AllocHGlobal(cbTCompPrp);
                    // StructureToPtr allocates the unmanaged strings. The byte copy makes the
                    // array entry point at those same strings, so the array is usable only until
                    // TComparyProps_Free.
                    Marshal.StructureToPtr(tCompPrp, pTComparyPropem, false);
                    CopyMemory(pTComparyProp + (i - 1) * cbTCompPrp, pTComparyPropem, cbTCompPrp);
                    arPtrs[i - 1] = pTComparyPropem;
                }
                // cValues and lpValues are set only after every element is built. If an exception
                // occurs, the returned header has count 0 and a zero pointer.
                Props = new TComparyProps();
                Props.cValues = colProps.Count;
                Props.lpValues = pTComparyProp;
            }
            catch (Exception ex)
            {
                Globals.Log.Error(dbgMODULENAME + ".TComparyProps_Alloc", ex);
            }
            return Props;
        }

        private static void TComparyProps_Free(TComparyProps props, IntPtr[] arPtrs)
        {
            try
            {
                // Each separate copy is destroyed, which frees its marshaled strings, and then the
                // copy itself is freed.
                for (int i = arPtrs.GetLowerBound(0); i <= arPtrs.GetUpperBound(0); i++)
                {
                    Marshal.DestroyStructure(arPtrs[i], typeof(TComparyProp));
                    Marshal.FreeHGlobal(arPtrs[i]);
                    arPtrs[i] = IntPtr.Zero;
                }
                // The array block is freed last because its entries only share the strings that
                // were released above.
                Marshal.FreeHGlobal(props.lpValues);
                props.lpValues = IntPtr.Zero;
            }
            catch (Exception ex)
            {
                Globals.Log.Error(dbgMODULENAME + ".TComparyProps_Free", ex);
            }
        }


        public bool SimilarSearch_Create(RDOSession oRdoSession, string sDefStoreID, ESimilarSearchFlags nFlags)
        {
            IntPtr pSession = IntPtr.Zero;

            // Any earlier similar search is deleted with a warning first, so an instance holds at
            // most one.
            if (m_hSimilarSearch != IntPtr.Zero)
            {
                Globals.Log.Warning(dbgMODULENAME + ".SimilarSearch_Create", "m_hSimilarSearch <> 0");
                SimilarSearch_Delete();
            }

            try
            {
                pSession = MAPISessionFromRDO(oRdoSession);
                // The session reference is released in finally, and success is judged by a nonzero
                // handle.
                m_hSimilarSearch = SimilarSearch_Create(pSession, sDefStoreID, (int)nFlags);
            }
            catch (Exception ex)
            {
                Globals.Log.Error(dbgMODULENAME + ".SimilarSearch_Create", ex);
            }
            finally
            {
                MAPISessionFromRDO_Release(ref pSession);
            }
            return m_hSimilarSearch != IntPtr.Zero;
        }

        public bool SimilarSearch_SetSearchByItem(RDOContactItem oItem, out int nFilledProps)
        {
            bool bRes = false;
            IntPtr pItem = IntPtr.Zero;
            nFilledProps = 0;
            if (m_hSimilarSearch == IntPtr.Zero)
            {
                Globals.Log.Error(dbgMODULENAME + ".SimilarSearch_SetSearchByItem", 0, "m_hSimilarSearch = 0");
                return false;
            }

            // RDOContactItem is cast to RDOMail so it can be opened as an IMessage. The pointer is
            // closed after the call, whether the call succeeded or threw.
            pItem = GetIMessage((RDOMail)oItem);
            if (pItem == IntPtr.Zero)
            {
                Globals.Log.Error(dbgMODULENAME + ".SimilarSearch_SetSearchByItem", 0, "GetIMessage failed");
                return false;
            }

            try
            {
                bRes = SimilarSearch_SetSearchByItem(m_hSimilarSearch, pItem, out nFilledProps) != 0;
            }
            catch (Exception ex)
            {
                Globals.Log.Error(dbgMODULENAME + ".SimilarSearch_SetSearchByItem", ex);
            }

            if (pItem != IntPtr.Zero) CloseItem(pItem);

            return bRes;
        }

        public void SimilarSearch_LogSearchByPos()
        {
            // Only writes the search's state to the DLL's log; nothing is returned.
            if (m_hSimilarSearch == IntPtr.Zero)
            {
                Globals.Log.Error(dbgMODULENAME + ".SimilarSearch_LogSearchByPos", 0, "m_hSimilarSearch = 0");
                return;
            }
            try
            {
                SimilarSearch_LogSearchByPos(m_hSimilarSearch);
            }
            catch (Exception ex)
            {
                Globals.Log.Error(dbgMODULENAME + ".SimilarSearch_LogSearchByPos", ex);
            }
        }

        public bool SimilarSearch_CheckItem(RDOContactItem oItem, out ESimilarType nSimilarType, out int nFilledProps, out string sReasonLog, out string sReasonFields)
        {
            bool bRes = false;
            IntPtr pItem = IntPtr.Zero;
            int nSimilarType_int = (int)ESimilarType.NotSimilar;
            IntPtr pReasonLog = IntPtr.Zero;
            IntPtr pReasonFields = IntPtr.Zero;
            // All outputs are preset to NotSimilar, 0 and empty strings, so the early returns
            // leave them in that state.
            nSimilarType = ESimilarType.NotSimilar; nSimilarType_int = (int)nSimilarType;
            nFilledProps = 0;
            sReasonLog = "";
            sReasonFields = "";

            if (m_hSimilarSearch == IntPtr.Zero)
            {
                Globals.Log.Error(dbgMODULENAME + ".SimilarSearch_CheckItem", 0, "m_hSimilarSearch = 0");
                return false;
            }

            pItem = GetIMessage((RDOMail)oItem);
            if (pItem == IntPtr.Zero)
            {
                Globals.Log.Error(dbgMODULENAME + ".SimilarSearch_CheckItem", 0, "GetIMessage failed");
                return false;
            }

            try
            {
                bRes = SimilarSearch_CheckItem(m_hSimilarSearch, pItem,
                    out nSimilarType_int, out nFilledProps, out pReasonLog, out pReasonFields) != 0;
                // The reason texts are copied only for a similar result. For NotSimilar they stay
                // empty, even if the DLL returned pointers.
                nSimilarType = (ESimilarType)nSimilarType_int;
                if (nSimilarType != ESimilarType.NotSimilar)
                {
                    if (pReasonLog != IntPtr.Zero) sReasonLog = Marshal.PtrToStringAnsi(pReasonLog);
                    if (pReasonFields != IntPtr.Zero) sReasonFields = Marshal.PtrToStringAnsi(pReasonFields);
                }
            }
            catch (Exception ex)
            {
                Globals.Log.Error(dbgMODULENAME + ".SimilarSearch_CheckItem", ex);
            }

            if (pItem != IntPtr.Zero) CloseItem(pItem);
            return bRes;
        }

        public bool SimilarSearch_AddToCache(RDOContactItem oItem)
        {
            bool bRes = false;
            IntPtr pItem = IntPtr.Zero;

            if (m_hSimilarSearch == IntPtr.Zero)
            {
                Globals.Log.Error(dbgMODULENAME + ".SimilarSearch_AddToCache", 0, "m_hSimilarSearch = 0");
                return false;
            }

            // Opens the contact as an IMessage for the DLL and closes it afterwards. The method
            // returns false when there is no handle, opening fails or the DLL returns 0.
            pItem = GetIMessage((RDOMail)oItem);
            if (pItem == IntPtr.Zero)
            {
                Globals.Log.Error(dbgMODULENAME + ".SimilarSearch_AddToCache", 0, "GetIMessage failed");
                return false;
            }

            try
            {
                bRes = SimilarSearch_AddToCache(m_hSimilarSearch, pItem) != 0;
            }
            catch (Exception ex)
            {
                Globals.Log.Error(dbgMODULENAME + ".SimilarSearch_AddToCache", ex);
            }

            if (pItem != IntPtr.Zero) CloseItem(pItem);
            return bRes;
        }

        public bool SimilarSearch_CheckItemFast(string sEntryID, out ESimilarType nSimilarType, out int nFilledProps, out string sReasonLog, out string sReasonFields)
        {
            bool bRes = false;
            int nSimilarType_int = (int)ESimilarType.NotSimilar;
            IntPtr pReasonLog = IntPtr.Zero;
            IntPtr pReasonFields = IntPtr.Zero;
            nSimilarType = ESimilarType.NotSimilar; nSimilarType_int = (int)nSimilarType;
            nFilledProps = 0;
            sReasonLog = "";
            sReasonFields = "";

            if (m_hSimilarSearch == IntPtr.Zero)
            {
                Globals.Log.Error(dbgMODULENAME + ".SimilarSearch_CheckItemFast", 0, "m_hSimilarSearch = 0");
                return false;
            }

            try
            {
                // Works from the entry ID alone, so no item is opened or closed; the same output
                // rules as SimilarSearch_CheckItem apply.
                bRes = SimilarSearch_CheckItemFast(m_hSimilarSearch, sEntryID,
                    out nSimilarType_int, out nFilledProps, out pReasonLog, out pReasonFields) != 0;
                nSimilarType = (ESimilarType)nSimilarType_int;
                if (nSimilarType != ESimilarType.NotSimilar)
                {
                    if (pReasonLog != IntPtr.Zero) sReasonLog = Marshal.PtrToStringAnsi(pReasonLog);
                    if (pReasonFields != IntPtr.Zero) sReasonFields = Marshal.PtrToStringAnsi(pReasonFields);
                }
            }
            catch (Exception ex)
            {
                Globals.Log.Error(dbgMODULENAME + ".SimilarSearch_CheckItemFast", ex);
            }

            return bRes;
        }

        public bool SimilarSearch_RemoveFromCache(string sEntryID, bool bSearchIsOver)
        {
            bool bRes = false;

            if (m_hSimilarSearch == IntPtr.Zero)
            {
                Globals.Log.Error(dbgMODULENAME + ".SimilarSearch_RemoveFromCache", 0, "m_hSimilarSearch = 0");
                return false;
            }

            try
            {
                // bSearchIsOver true is sent as -1, and a nonzero return counts as success.
                bRes = SimilarSearch_RemoveFromCache(m_hSimilarSearch, sEntryID, bSearchIsOver ? -1 : 0) != 0;
            }
            catch (Exception ex)
            {
                Globals.Log.Error(dbgMODULENAME + ".SimilarSearch_RemoveFromCache", ex);
            }
            return bRes;
        }

        public void SimilarSearch_Delete()
        {
            if (m_hSimilarSearch != IntPtr.Zero)
            {
                try
                {
                    SimilarSearch_Delete(m_hSimilarSearch);
                }
                catch (Exception ex)
                {
                    Globals.Log.Error(dbgMODULENAME + ".SimilarSearch_Delete", ex);
                }
                // Zeroed even if the native delete threw, so the same handle is never freed twice.
                m_hSimilarSearch = IntPtr.Zero;
            }
        }

        /// <summary>
        /// True when no similar search exists: before SimilarSearch_Create succeeds, or after
        /// SimilarSearch_Delete or Done.
        /// </summary>
        public bool SimilarSearch_IsNull
        {
            get
            {
                return m_hSimilarSearch == IntPtr.Zero;
            }
        }

        #endregion

        #region private methods
        private IntPtr MAPISessionFromRDO(RDOSession oRdoSession)
        {
            // GetIUnknownForObject returns an IUnknown pointer with its reference count raised, so
            // every call must be paired with MAPISessionFromRDO_Release.
            return Marshal.GetIUnknownForObject(((IRDOSession)oRdoSession).MAPIOBJECT);
        }

        private void MAPISessionFromRDO_Release(ref IntPtr lpMAPISession)
        {
            if (lpMAPISession != IntPtr.Zero)
            {
                try
                {
                    Marshal.Release(lpMAPISession);
                }
                catch (Exception ex)
                {
                    Globals.Log.Error(dbgMODULENAME + ".MAPISessionFromRDO_Release", ex, "Marshal.Release");
                }
                // Zeroing through ref makes a second release of the same variable do nothing.
                lpMAPISession = IntPtr.Zero;
            }
        }
        #endregion

        #region Class Members

        /// <summary>
        /// Whether this wrapper configured the library's log files (null if not determined yet)
        /// </summary>
        private bool? m_bOwnLogs;

        /// <summary>
        /// Search Handle
        /// </summary>
		private IntPtr m_hSearch = IntPtr.Zero;

        /// <summary>
        /// Matrix Handle 
        /// </summary>
        private IntPtr m_hCmpMatrix = IntPtr.Zero;
 
        /// <summary>
        /// Similar-search handle, zero when none exists. This instance owns it, and
        /// SimilarSearch_Delete or Done frees it.
        /// </summary>
        private IntPtr m_hSimilarSearch = IntPtr.Zero;

        /// <summary>
        /// Logging file name
        /// </summary>
        private string m_sLogBaseName = "";
        #endregion
    }
}
