/*
 * Writes timestamped info, warning and error lines for one module to a .log file, and copies
 * warnings and errors to a .err file, both in a per-user application data folder. Every public
 * logging call goes through the protected log method. That method drops the message if its level
 * is above the current Level or if Mode enables no output; otherwise it formats the line and
 * appends it under a lock. Level is read from the registry on first use and cached until
 * Level_Reload or the setter runs. The writers open on the first write and stay open until Mode
 * clears their flag, CloseFilesTemporary runs or Dispose is called. A per-thread stack of tick
 * counts pairs each TimingStart with the next TimingEnd call on that thread.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Diagnostics;
using Microsoft.Win32;
using System.Windows.Forms;
using System.Threading;

namespace JaldaRel.IO
{
    /// <summary>
    /// class Log
    /// ver. 3.0.0
    /// </summary>
    internal class Log : IDisposable
    {
        #region defines

        private const string dbgMODULENAME = "Log";

        /// <summary>
        /// Hard-wired to false, so log2Debug is false whatever Mode holds, and the Debug bit alone
        /// produces no output.
        /// </summary>
        public static bool IsDebug
        {
            get
            {
                return false;
            }
        }

        // enums
        [Flags]
        public enum EMode
        {
            None = 0x00,
            FileLog = 0x01,
            FileErr = 0x02,
            Debug = 0x04,

            /// <summary>
            /// Used by the constructor when no mode is passed, so both files are written by
            /// default.
            /// </summary>
            Default = FileLog | FileErr | Debug,
        }

        public enum ELogHeader
        {
            None = 0x00,
            Auto = 0x01,    //apply Header when first log-message will be write
            Force = 0x02,   //apply Header immediately
        }

        /// <summary>
        /// A message is written only when its level is not above the configured Level, so a higher
        /// setting lets more through. None (0) drops every message, since every logging method uses
        /// at least Min.
        /// </summary>
        public enum ELevel
        {
            None = 0,
            Min = 1,
            Average = 2,
            Full = 3,
            //--
            Default = Min,
            _Unknown = -1,  // not read yet (COptions.LogLevel)
        }

        public enum EType
        {
            Info = 1,
            Warn = 2,
            Err = 3,
        }

        #endregion defines

        #region static methods

        /// <summary>
        /// Passes no assembly location and, with IsDebug false, mode None, so every message is
        /// dropped at the mode check. Setting Level to Full goes through the setter and so also
        /// writes LogLevel to HKCU under ProductRegPath.
        /// </summary>
        public static Log CreateDummyLog()
        {
            return new Log(null, "4Team", "Default", "Default", IsDebug ? EMode.Debug : EMode.None, false, ELogHeader.None) { Level = ELevel.Full };
        }

        #endregion static methods

        #region public properties

        /// <summary>
        /// Id of the thread that ran the constructor; lines logged from any other thread get a TID
        /// prefix.
        /// </summary>
        public int MainThreadID
        {
            get
            {
                return m_nMainThreadID;
            }
        }
        private int m_nMainThreadID = -1;

        public string ProductVersion { get; private set; }
        public string FileVersion { get; private set; }

        public string CompanyShortName
        {
            get
            {
                return m_sCompanyShortName;
            }
        }

        public string ProductShortName
        {
            get
            {
                return m_sProductShortName;
            }
        }

        private ELevel m_nLevel = ELevel._Unknown;
        /// <summary>
        /// Clearing FileLog or FileErr closes and drops the matching writer at once. Setting a flag
        /// opens nothing here; the writer is opened by the next message that needs it.
        /// </summary>
        public virtual EMode Mode
        {
            get
            {
                return m_nMode;
            }
            set
            {
                if (m_nMode != value)
                {
                    if (((m_nMode & EMode.FileLog) == EMode.FileLog) && ((value & EMode.FileLog) == EMode.None))
                    {
                        if (m_fLog != null)
                        {
                            m_fLog.Close();
                            m_fLog = null;
                        }
                    }

                    if (((m_nMode & EMode.FileErr) == EMode.FileErr) && ((value & EMode.FileErr) == EMode.None))
                    {
                        if (m_fErr != null)
                        {
                            m_fErr.Close();
                            m_fErr = null;
                        }
                    }

                    m_nMode = value;
                }
            }
        }
        private EMode m_nMode = EMode.Default;


        /// <summary>
        /// Resets the cache to _Unknown so the getter reads the registry again, and returns the
        /// newly read level.
        /// </summary>
        public ELevel Level_Reload() { m_nLevel = ELevel._Unknown; return Level; }
        /// <summary>
        /// Resolved while the cache holds _Unknown (-1). The getter tries HKCU
        /// LogLevel.&lt;module&gt; (skipped for the main product log), then HKCU LogLevel, then
        /// HKLM LogLevel, and falls back to Default. A stored -1, or a missing or non-DWORD value,
        /// counts as absent. Example: no per-module value and HKCU LogLevel = 3 gives Full. The
        /// number is cast without a range check.
        /// </summary>
        public virtual ELevel Level
        {
            get
            {
                if (m_nLevel < 0)
                {
                    int nLevel = -1;
                    nLevel = m_bMainProductLog ? -1 : RegReadDWORD(Registry.CurrentUser, this.ProductRegPath, "LogLevel." + m_sModuleName, -1);
                    nLevel = nLevel != -1 ? nLevel : RegReadDWORD(Registry.CurrentUser, this.ProductRegPath, "LogLevel", -1);
                    nLevel = nLevel != -1 ? nLevel : RegReadDWORD(Registry.LocalMachine, this.ProductRegPath, "LogLevel", -1);
                    m_nLevel = nLevel == -1 ? ELevel.Default : (ELevel)nLevel;
                }
                return m_nLevel;
            }
            // Caches the value and writes it to HKCU under the name the getter tries first, so the
            // value persists to later runs.
            set
            {
                m_nLevel = value;
                RegWriteDWORD(Registry.CurrentUser, this.ProductRegPath, (m_bMainProductLog ? "LogLevel" : "LogLevel." + m_sModuleName), (int)m_nLevel);
            }
        }

        #endregion public properties

        #region protected properties

        /// <summary>
        /// Both file names come from the module name and sit in Directory; for example, module
        /// Default gives Default.log and Default.err.
        /// </summary>
        public string FilenameErr
        {
            get
            {
                return Path.Combine(Directory, m_sModuleName + ".err");
            }
        }

        public string FilenameLog
        {
            get
            {
                return Path.Combine(Directory, m_sModuleName + ".log");
            }
        }

        /// <summary>
        /// Built once and cached in m_sDir as the application data folder plus company and product
        /// short names, with the folder created if missing. Exceptions are swallowed, and the
        /// executable's folder is used when m_sDir is still empty afterwards.
        /// </summary>
        public string Directory
        {
            get
            {
                if (string.IsNullOrEmpty(m_sDir))
                {
                    try
                    {
                        var sPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
                        if (sPath != null && sPath.Length > 0)
                        {
                            m_sDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), this.m_sCompanyShortName + "\\" + this.m_sProductShortName);
                            System.IO.Directory.CreateDirectory(m_sDir);
                        }
                    }
                    catch (System.Exception)
                    {
                    }
                    //
                    if (string.IsNullOrEmpty(m_sDir))
                    {
                        m_sDir = Path.GetDirectoryName(Application.ExecutablePath);
                    }
                }
                //
                return m_sDir;
            }
        }

        /// <summary>
        /// The same subkey path is used under both HKCU and HKLM. The Level getter and setter read
        /// and write their values here.
        /// </summary>
        protected string ProductRegPath
        {
            get
            {
                return string.Format("Software\\{0}\\{1}", this.m_sCompanyShortName, this.m_sProductShortName);
            }
        }

        #endregion protected properties

        #region reg methods

        /// <summary>
        /// Returns the default when the key or value is missing or when the stored value is not an
        /// int, because the cast then throws.
        /// </summary>
        protected static int RegReadDWORD(RegistryKey rkRoot, string path, string name, int dwDefVal)
        {
            try
            {
                return (int)RegReadValue(rkRoot, path, name, dwDefVal);
            }
            catch (System.Exception)
            {
                return dwDefVal;
            }
        }

        /// <summary>
        /// Opens the subkey read-only and disposes it in finally. Returns defVal when the subkey is
        /// missing or any exception occurs.
        /// </summary>
        protected static object RegReadValue(RegistryKey rkRoot, string path, string name, object defVal)
        {
            RegistryKey rkPath = null;
            try
            {
                rkPath = rkRoot.OpenSubKey(path);
                return (rkPath == null) ? defVal : rkPath.GetValue(name, defVal);
            }
            catch (System.Exception)
            {
                return defVal;
            }
            finally
            {
                if (rkPath != null)
                    rkPath.Dispose();
            }
        }

        protected static bool RegWriteDWORD(RegistryKey rkRoot, string path, string name, int value)
        {
            try
            {
                RegWriteValue(rkRoot, path, name, value, RegistryValueKind.DWord);
                return true;
            }
            catch (System.Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// CreateSubKey creates the path when missing and opens it writable. Any failure is
        /// returned as false instead of thrown.
        /// </summary>
        protected static bool RegWriteValue(RegistryKey rkRoot, string path, string name, object value, RegistryValueKind valueKind)
        {
            RegistryKey rkKey = null;
            try
            {
                rkKey = rkRoot.CreateSubKey(path);
                rkKey.SetValue(name, value, valueKind);
            }
            catch (System.Exception)
            {
                return false;
            }
            finally
            {
                if (rkKey != null)
                    rkKey.Dispose();
            }

            return true;
        }

        #endregion reg methods

        #region log methods
        /// <summary>
        /// Info and Info2 both log at Average, so they are dropped at the default level Min; Info1
        /// logs at Min and Info3 at Full. Args is null, so the text is used verbatim.
        /// </summary>
        public void Info(string sFrom, string sDesc)
        {
            log(sFrom, EType.Info, ELevel.Average, null, sDesc, null);
        }

        public void Info1(string sFrom, string sDesc)
        {
            log(sFrom, EType.Info, ELevel.Min, null, sDesc, null);
        }
        public void Info2(string sFrom, string sDesc)
        {
            log(sFrom, EType.Info, ELevel.Average, null, sDesc, null);
        }
        public void Info3(string sFrom, string sDesc)
        {
            log(sFrom, EType.Info, ELevel.Full, null, sDesc, null);
        }

        /// <summary>
        /// When called with no extra arguments, the params array is empty rather than null. The
        /// text therefore still goes through string.Format, and literal braces must be doubled.
        /// </summary>
        public void InfoFormat(string sFrom, string sFormat, params object[] args)
        {
            log(sFrom, EType.Info, ELevel.Average, null, sFormat, args);
        }
        public void InfoFormat1(string sFrom, string sFormat, params object[] args)
        {
            log(sFrom, EType.Info, ELevel.Min, null, sFormat, args);
        }
        public void InfoFormat2(string sFrom, string sFormat, params object[] args)
        {
            log(sFrom, EType.Info, ELevel.Average, null, sFormat, args);
        }
        public void InfoFormat3(string sFrom, string sFormat, params object[] args)
        {
            log(sFrom, EType.Info, ELevel.Full, null, sFormat, args);
        }


        /// <summary>
        /// Warnings go to the .log file and, with FileErr set, also to the .err file. lNum is shown
        /// as the bracketed number.
        /// </summary>
        public void Warning(string sFrom, string sDesc)
        {
            log(sFrom, EType.Warn, ELevel.Min, null, sDesc, null);
        }
        public void Warning(string sFrom, string sDesc, int lNum)
        {
            log(sFrom, EType.Warn, ELevel.Min, lNum, sDesc, null);
        }
        public void Warning2(string sFrom, string sDesc)
        {
            log(sFrom, EType.Warn, ELevel.Average, null, sDesc, null);
        }
        public void Warning3(string sFrom, string sDesc)
        {
            log(sFrom, EType.Warn, ELevel.Full, null, sDesc, null);
        }
        public void WarningFormat(string sFrom, string sFormat, params object[] args)
        {
            log(sFrom, EType.Warn, ELevel.Min, null, sFormat, args);
        }

        /// <summary>
        /// Logs the exception's full ToString text at Min. Because it is passed with null args,
        /// braces inside it are not parsed as format items.
        /// </summary>
        public void Error(string sFrom, System.Exception e)
        {
            log(sFrom, EType.Err, ELevel.Min, null, e.ToString(), null);
        }
        /// <summary>
        /// The exception text and sAddDesc are arguments to a fixed format, so braces in them are
        /// not parsed. The extra text goes on a new tab-indented line.
        /// </summary>
        public void Error(string sFrom, System.Exception e, string sAddDesc)
        {
            log(sFrom, EType.Err, ELevel.Min, null, "{0}\n\t{1}", new object[] { e.ToString(), sAddDesc });
        }
        public void Error(string sFrom, string sDesc)
        {
            log(sFrom, EType.Err, ELevel.Min, null, sDesc, null);
        }
        public void Error(string sFrom, int lNum, string sDesc)
        {
            log(sFrom, EType.Err, ELevel.Min, lNum, sDesc, null);
        }
        /// <summary>
        /// Error2 and Error3 are written only at Average and Full levels respectively. When
        /// written, they still reach the .err file.
        /// </summary>
        public void Error2(string sFrom, int lNum, string sDesc)
        {
            log(sFrom, EType.Err, ELevel.Average, lNum, sDesc, null);
        }
        public void Error3(string sFrom, int lNum, string sDesc)
        {
            log(sFrom, EType.Err, ELevel.Full, lNum, sDesc, null);
        }
        public void Error(string sFrom, int lNum, string sDesc, string sAddDesc)
        {
            log(sFrom, EType.Err, ELevel.Min, lNum, "{0}\n\t{1}", new object[] { sDesc, sAddDesc });
        }

        public void ErrorFormat(string sFrom, int lNum, string sFormat, params object[] args)
        {
            log(sFrom, EType.Err, ELevel.Min, lNum, sFormat, args);
        }

        /// <summary>
        /// A failed assertion is logged as an error numbered 0, printed as [0], with the text
        /// prefixed ASSERT FAILED.
        /// </summary>
        public void Assert(bool bAssert, string sFrom, string sDesc)
        {
            if (!bAssert)
            {
                Error(sFrom, 0, "ASSERT FAILED - " + sDesc);
            }
        }
        /// <summary>
        /// Formats the message only when the assertion fails, so a passing assertion costs no
        /// string.Format call.
        /// </summary>
        public void AssertFormat(bool bAssert, string sFrom, string sFormat, params object[] args)
        {
            if (!bAssert)
            {
                Assert(bAssert, sFrom, string.Format(sFormat, args));
            }
        }

        /// <summary>
        /// Pushes the current tick count at index 0 of the calling thread's list, so nested
        /// start/end pairs on one thread match last-in first-out. Each thread's list is created on
        /// first use and kept.
        /// </summary>
        public void TimingStart()
        {
            lock (m_mapTiming)
            {
                int nTID = Thread.CurrentThread.ManagedThreadId;
                List<int> lstTiming = null;
                if (!m_mapTiming.TryGetValue(nTID, out lstTiming))
                {
                    lstTiming = new List<int>();
                    m_mapTiming[nTID] = lstTiming;
                }
                //
                lstTiming.Insert(0, Environment.TickCount);
            }
        }

        /// <summary>
        /// The four variants differ only in the level the result line is logged at; TimingEnd and
        /// TimingEnd2 both use Average.
        /// </summary>
        public int TimingEnd(string sFrom, string sTimingName) { return TimingEndEx(sFrom, EType.Info, ELevel.Average, sTimingName); }
        public int TimingEnd1(string sFrom, string sTimingName) { return TimingEndEx(sFrom, EType.Info, ELevel.Min, sTimingName); }
        public int TimingEnd2(string sFrom, string sTimingName) { return TimingEndEx(sFrom, EType.Info, ELevel.Average, sTimingName); }
        public int TimingEnd3(string sFrom, string sTimingName) { return TimingEndEx(sFrom, EType.Info, ELevel.Full, sTimingName); }

        /// <summary>
        /// Pops this thread's newest start time and logs a line such as Timing(load) = 120 ms, then
        /// returns the elapsed milliseconds. Without a matching TimingStart it logs an assertion
        /// error and reports 0 ms.
        /// </summary>
        protected int TimingEndEx(string sFrom, EType nType, ELevel nLevel, string sTimingName)
        {
            int nTimingNow = Environment.TickCount;

            int nTimingStart = 0;
            lock (m_mapTiming)
            {
                int nTID = Thread.CurrentThread.ManagedThreadId;
                List<int> lstTiming = null;
                m_mapTiming.TryGetValue(nTID, out lstTiming);
                if (lstTiming == null || lstTiming.Count == 0)
                {
                    Assert(false, "Log.TimingEndEx", "lstTiming != null && lstTiming.Count > 0");
                    //--
                    nTimingStart = nTimingNow;
                }
                else
                {
                    nTimingStart = lstTiming[0];
                    //--
                    lstTiming.RemoveAt(0);
                }
            }

            // In the default unchecked context, int subtraction stays correct across the TickCount
            // wrap. For example, a start of int.MaxValue - 9 and a now of int.MinValue + 10 gives
            // 20.
            int nTiming = nTimingNow - nTimingStart;
            log(sFrom, nType, nLevel, null, string.Format("Timing{0} = {1} ms", string.IsNullOrEmpty(sTimingName) ? string.Empty : "(" + sTimingName + ")", nTiming), null);

            return nTiming;
        }

        #endregion log methods

        #region helpers

        /// <summary>
        /// Module name falls back to the assembly file name without extension, then to Default.
        /// Both versions come from the assembly's version info, or are 1.00.0000 when no location
        /// is given. The main product log stamps its .err lines with ProductVersion and every other
        /// log with the raw FileVersion.
        /// </summary>
        public Log(string sAssemblyLocation, string sCompanyShortName, string sProductShortName, string sModuleName = null, System.Nullable<EMode> pnMode = null, bool bMainProductLog = false, ELogHeader eLogHeader = ELogHeader.Auto)
        {
            m_nMainThreadID = System.Threading.Thread.CurrentThread.ManagedThreadId;
            m_oLockLog = new object();

            m_sAssemblyLocation = sAssemblyLocation;
            m_sCompanyShortName = sCompanyShortName;
            m_sProductShortName = sProductShortName;
            m_sModuleName = !string.IsNullOrEmpty(sModuleName) ? sModuleName : (!string.IsNullOrEmpty(sAssemblyLocation) ? Path.GetFileNameWithoutExtension(sAssemblyLocation) : "Default");
            //
            FileVersionInfo pVerInfo = !string.IsNullOrEmpty(m_sAssemblyLocation) ? FileVersionInfo.GetVersionInfo(m_sAssemblyLocation) : null;
            ProductVersion = (pVerInfo == null) ? "1.00.0000" : Version2JaldarelVersion(pVerInfo.ProductVersion);
            FileVersion = (pVerInfo == null) ? "1.00.0000" : pVerInfo.FileVersion;
            m_sVersion = bMainProductLog ? ProductVersion : FileVersion;
            //
            m_nMode = !pnMode.HasValue ? EMode.Default : pnMode.Value;
            m_mapTiming = new Dictionary<int, List<int>>();
            //
            m_bMainProductLog = bMainProductLog;
            if (bMainProductLog)
            {
                // Converting an already converted version gives the same text; for example,
                // 5.01.1234 stays 5.01.1234.
                m_sVersion = Version2JaldarelVersion(m_sVersion);
            }
            //
            this.m_sCompanyShortName = sCompanyShortName;
            this.m_sProductShortName = sProductShortName;
            // Reads and caches the registry level now. m_bMainProductLog must already be set,
            // since it decides whether the per-module value is tried.
            ELevel lLevel = Level;   //init value
            m_eLogHeader = eLogHeader;
            //
            if (m_eLogHeader == ELogHeader.Force)
            {
                // Force writes the banner now and then closes the files, so they are not held open
                // until the first message.
                LogHeader(/*bCloseFilesTemporary*/ true);
            }
        }
        protected bool m_bMainProductLog = false;
        //Auto - apply Header when first log-message will be write, Force - apply Header immediately
        private ELogHeader m_eLogHeader = ELogHeader.Auto;

        protected string m_sAssemblyLocation;
        protected string m_sCompanyShortName;
        protected string m_sProductShortName;
        //
        protected string m_sModuleName;
        /// <summary>
        /// Printed before the timestamp on every .err line and in the header banner.
        /// </summary>
        protected string m_sVersion;

        /// <summary>
        /// Maps a managed thread id to its stack of start tick counts. It also serves as the lock
        /// object for the timing methods.
        /// </summary>
        protected Dictionary<int, List<int>> m_mapTiming;

        protected virtual bool log2Debug()
        {
            return ((m_nMode & EMode.Debug) == EMode.Debug) && Log.IsDebug;
        }
        protected virtual bool log2Log()
        {
            return ((m_nMode & EMode.FileLog) == EMode.FileLog);
        }
        protected virtual bool log2Err()
        {
            return ((m_nMode & EMode.FileErr) == EMode.FileErr);
        }

        /// <summary>
        /// Runs entirely under m_oLockLog, so lines from different threads of one instance do not
        /// interleave. The level check comes first and reads the registry on the first call. Any
        /// exception while formatting or writing is swallowed, so a failed write drops the message
        /// without reaching the caller.
        /// </summary>
        protected virtual void log(string sFrom, EType nType, ELevel nLevel, int? pnErrNo, string sDescFormat, params object[] args)
        {
            lock (m_oLockLog)
            {
                if (nLevel > Level)
                    return;

                if (!log2Debug() && !log2Log() && !log2Err())
                    return;

                try
                {
                    int nTID = System.Threading.Thread.CurrentThread.ManagedThreadId;
                    // Main-thread lines carry no prefix. Other threads get, for example, TID[07]
                    // with the id padded to two digits.
                    string sTID = (nTID == m_nMainThreadID) ? "" : string.Format("TID[{0}] ", nTID.ToString("00"));
                    // With null args the text is taken verbatim. Otherwise it is formatted, and a
                    // bad format throws into the catch below, dropping the message.
                    string sDesc = (sDescFormat == null) ? "" : ((args == null) ? sDescFormat : string.Format(sDescFormat, args));
                    //
                    DateTime dtNow = DateTime.Now;
                    // Escaped slashes keep a literal '/' whatever the culture's date separator;
                    // the fields are month, day, two-digit year, then time with milliseconds.
                    string sNow = dtNow.ToString("MM\\/dd\\/yy HH:mm:ss.fff");
                    //
                    string sType;
                    string sErrNo = string.Empty;
                    //
                    switch (nType)
                    {
                        case EType.Info:
                            sType = "Inf";
                            break;

                        case EType.Warn:
                            sType = "War";
                            break;

                        case EType.Err:
                            sType = "Err";
                            break;

                        default:
                            sType = "???";
                            break;
                    }
                    //
                    if (pnErrNo != null)
                    {
                        var value = (int)pnErrNo;
                        // Values from -255 to 511 print in decimal, for example [-1] or [42].
                        // Values outside that range print in hex: 1000 gives [0x3e8], and
                        // negatives give their two's-complement digits.
                        sErrNo = (value < -255 || value > 511) ? string.Format("[0x{0}]", value.ToString("x")) : string.Format("[{0}]", value.ToString());    //Hex or Int
                    }
                    // Gives a body such as Err[5] in Form.Load: text, with any thread prefix in
                    // front. The .log line adds the timestamp before it.
                    string sData = string.Format("{4}{0}{1} in {2}: {3}", sType, sErrNo, sFrom, sDesc, sTID);

                    log2Debug(); //do nothing
                    //
                    if (log2Log())
                    {
                        var sLog = string.Format("{0} {1}", sNow, sData);
                        // If the writer cannot be opened, this line is skipped and opening is
                        // tried again on the next message.
                        if (m_fLog == null)
                        {
                            m_fLog = OpenOrCreateLog(this.FilenameLog);
                        }
                        if (m_fLog != null)
                        {
                            // With header mode Auto, the banner goes in before this instance's
                            // first line. The file stays open here because writing continues.
                            if (!m_bLogHeaderWriten)
                            {
                                LogHeader(/*bCloseFilesTemporary*/ false);
                            }
                            // Flushing after each line keeps the file current even if the process
                            // ends without Dispose.
                            m_fLog.Write(sLog + "\r\n");
                            m_fLog.Flush();
                        }
                    }

                    if (log2Err())
                    {
                        // Only warnings and errors reach the .err file, each stamped with
                        // m_sVersion and the timestamp.
                        if ((nType == EType.Err) || (nType == EType.Warn))
                        {
                            string sErr = string.Format("{0} {1} {2}", m_sVersion, sNow, sData);
                            if (m_fErr == null)
                            {
                                m_fErr = OpenOrCreateLog(this.FilenameErr);
                            }
                            if (m_fErr != null)
                            {
                                m_fErr.WriteLine(sErr);
                                m_fErr.Flush();
                            }
                        }
                    }
                }
                catch (System.Exception) { }
            }//lock
        }

        /// <summary>
        /// Set once this instance has written its banner. With ELogHeader.None it stays false, and
        /// LogHeader does nothing on each call.
        /// </summary>
        volatile bool m_bLogHeaderWriten;

        /// <summary>
        /// Writes a banner with the module name and version, for example start log: Default
        /// 1.00.0000. An empty line comes first when the appended file already has content. Nothing
        /// is written unless FileLog is set and the header mode is not None.
        /// </summary>
        protected virtual void LogHeader(bool bCloseFilesTemporary = true)
        {
            if (log2Log() && !m_bLogHeaderWriten && (m_eLogHeader != ELogHeader.None))
            {
                if (m_fLog == null)
                {
                    m_fLog = OpenOrCreateLog(this.FilenameLog);
                }
                if (m_fLog != null)
                {
                    m_bLogHeaderWriten = true;
                    m_fLog.Write(string.Format("{0}-----------------------------------------------\r\nstart log: {1} {2}\r\n-----------------------------------------------\r\n", (m_fLog.BaseStream.Position > 0) ? "\r\n" : "", m_sModuleName, m_sVersion));
                    m_fLog.Flush();
                    //
                    if (bCloseFilesTemporary)
                    {
                        CloseFilesTemporary();
                    }
                }
            }
        }

        /// <summary>
        /// Appends an :end log marker whatever the level, without closing the writer.
        /// </summary>
        public virtual void LogEnd()
        {
            if (log2Log())
            {
                if (m_fLog == null)
                {
                    m_fLog = OpenOrCreateLog(this.FilenameLog);
                }
                if (m_fLog != null)
                {
                    m_fLog.Write(string.Format(":end log\r\n"));
                    m_fLog.Flush();
                }
            }
        }


        protected string m_sDir = null;
        protected StreamWriter m_fLog = null;  //log files
        protected StreamWriter m_fErr = null;

        private object m_oLockLog = null;

        /// <summary>
        /// Opens the file for appending in UTF-8, creating it if needed. Returns null instead of
        /// throwing, and callers then skip output for that message.
        /// </summary>
        private StreamWriter OpenOrCreateLog(string sFilename)
        {
            try
            {
                return new StreamWriter(sFilename, true, Encoding.UTF8);
            }
            catch (System.Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Closes and clears both writers. The next message reopens them, so this only releases the
        /// files until then.
        /// </summary>
        protected void CloseFilesTemporary()
        {
            if (m_fLog != null)
            {
                m_fLog.Close();
                m_fLog = null;
            }

            if (m_fErr != null)
            {
                m_fErr.Close();
                m_fErr = null;
            }
        }

        #endregion helpers


        #region IDisposable Members

        /// <summary>
        /// Closes both files; a later logging call on this instance reopens them.
        /// </summary>
        public void Dispose()
        {
            CloseFilesTemporary();
        }

        #endregion

        #region private methods

        private static System.String Version2JaldarelVersion(string sVersion)
        {
            string[] asVer = sVersion.Split('.');
            int nVerCount = (asVer == null) ? 0 : asVer.GetLength(0);
            //
            int lVerMajor = 0, lVerMiddle = 0, lVerMinor = 0, lVerBuild = 0;
            //
            if (nVerCount > 0)
                int.TryParse(asVer[0], out lVerMajor);
            if (nVerCount > 1)
                int.TryParse(asVer[1], out lVerMiddle);
            if (nVerCount > 2)
                int.TryParse(asVer[2], out lVerMinor);
            if (nVerCount > 3)
                int.TryParse(asVer[3], out lVerBuild);
            //
            if ((lVerMinor == 0) && (lVerBuild != 0))
            {
                lVerMinor = lVerBuild;
            }
            if (lVerMinor > 9999) lVerMinor = 9999;
            //
            return string.Format("{0}.{1:00}.{2:0000}", lVerMajor, lVerMiddle, lVerMinor);
        }
        #endregion private methods
    }//class Log
}
