// Stands in for the native CompareLib.dll: the records that src/CCompareLib.cs hands over (laid out
// field for field as it declares them), the handles given back to it, the strings the library owns
// and the library's log files.

using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace CompareLibStub
{
    [StructLayout(LayoutKind.Sequential)]
    internal class TComparyProps
    {
        public int cValues;
        public IntPtr lpValues;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal class TComparyProp
    {
        [MarshalAs(UnmanagedType.LPWStr)] public string swKey;
        [MarshalAs(UnmanagedType.LPWStr)] public string swName;
        public int bDefault;
        public int nTag;
        [MarshalAs(UnmanagedType.LPStr)] public string sGUID;
        public int nID;
        [MarshalAs(UnmanagedType.LPWStr)] public string swID;
        public int nType;
        public int nInterface;
        public int nPropUsage;      // 0xFFFF selected, 0 not
        public int nCmpMethod;      // ECompareMethod
        public int nCmpGroup;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct SYSTEMTIME
    {
        public short wYear, wMonth, wDayOfWeek, wDay, wHour, wMinute, wSecond, wMilliseconds;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal class TOriginalDefinition
    {
        public int dwDefinition;    // EProfileOriginalDefinition
        public int nFieldIndex;     // 0-based index into the compare properties
        public int nFieldType;      // PT_BOOLEAN, PT_SHORT, PT_LONG, PT_DOUBLE, PT_SYSTIME, PT_UNICODE
        public int bVal;
        public int i2Val;
        public int i4Val;
        public double dblVal;
        public SYSTEMTIME stVal;    // UTC
        public IntPtr strVal;       // wide string
        public int bEmptyVal;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal class TAttachInfo_
    {
        public IntPtr sOwnerEntryID;
        public IntPtr sOwnerStoreID;
        public int nNum;
        public int nType;
        public int nSize;
        public IntPtr sDisplayName;
        public IntPtr sFilename;
        public IntPtr sPathName;
    }

    /// <summary>Handles given to the caller: a GCHandle of the object behind it.</summary>
    internal static class Handles
    {
        public static IntPtr New(object o) { return GCHandle.ToIntPtr(GCHandle.Alloc(o)); }

        public static T Get<T>(IntPtr h) where T : class
        {
            if (h == IntPtr.Zero) throw new ArgumentException("null handle");
            return (T)GCHandle.FromIntPtr(h).Target;
        }

        public static void Free(IntPtr h)
        {
            if (h != IntPtr.Zero) GCHandle.FromIntPtr(h).Free();
        }
    }

    /// <summary>ANSI strings that the library hands out and keeps until they are replaced or freed.</summary>
    internal sealed class OwnedStrings
    {
        private readonly List<IntPtr> m_lst = new List<IntPtr>();

        public IntPtr Add(string s)
        {
            if (s == null) return IntPtr.Zero;
            IntPtr p = Marshal.StringToHGlobalAnsi(s);
            m_lst.Add(p);
            return p;
        }

        public void Clear()
        {
            foreach (IntPtr p in m_lst) Marshal.FreeHGlobal(p);
            m_lst.Clear();
        }
    }

    internal static class Ansi
    {
        public static string Read(IntPtr p) { return p == IntPtr.Zero ? null : Marshal.PtrToStringAnsi(p); }

        /// <summary>Bytes the string takes as the caller reads it (PtrToStringAnsi), terminator included.</summary>
        public static byte[] Bytes(string s)
        {
            byte[] b = Encoding.UTF8.GetBytes(s ?? "");
            Array.Resize(ref b, b.Length + 1);
            return b;
        }

        /// <summary>Two-step read of Search_GetOriginal/GetDuplicate: the size always, the text when a buffer is given.</summary>
        public static void ToBuffer(string s, IntPtr pBuf, IntPtr pcb)
        {
            byte[] b = Bytes(s);
            if (pcb != IntPtr.Zero) Marshal.WriteInt32(pcb, b.Length);
            if (pBuf != IntPtr.Zero) Marshal.Copy(b, 0, pBuf, b.Length);
        }
    }

    /// <summary>The library's log and error files, as CompareLib_ConfigLogEx sets them.</summary>
    internal static class Log
    {
        private static string s_sErr, s_sLog;
        private static int s_nLevel;
        private static readonly OwnedStrings s_names = new OwnedStrings();
        private static IntPtr s_pErr, s_pLog;

        public static void Config(string sErr, string sLog, int nLevel, int nExtraLevel)
        {
            lock (s_names)
            {
                s_sErr = LocalPath(sErr);
                s_sLog = LocalPath(sLog);
                s_nLevel = Math.Max(nLevel, nExtraLevel);
                s_names.Clear();
                // the names are handed back as the caller gave them
                s_pErr = s_names.Add(sErr);
                s_pLog = s_names.Add(sLog);
            }
        }

        /// <summary>Null until the log is configured.</summary>
        public static IntPtr FilenameLog { get { return s_pLog; } }
        public static IntPtr FilenameErr { get { return s_pErr; } }

        /// <summary>Level 1 (Min): summaries; 2 (Average): each search step; 3 (Full): each comparison.</summary>
        public static void Write(int nLevel, string sText)
        {
            if (nLevel <= s_nLevel) Append(s_sLog, sText);
        }

        public static void Error(string sFrom, Exception ex)
        {
            Append(s_sErr, sFrom + ": " + ex);
            Append(s_sLog, "ERROR " + sFrom + ": " + ex.Message);
        }

        private static void Append(string sFile, string sText)
        {
            if (string.IsNullOrEmpty(sFile)) return;
            try
            {
                lock (s_names)
                    File.AppendAllText(sFile, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " " + sText + Environment.NewLine);
            }
            catch
            {
                // a log that cannot be written is no reason to fail the comparison
            }
        }

        /// <summary>The caller builds Windows paths (folder + "\" + name).</summary>
        private static string LocalPath(string s)
        {
            if (string.IsNullOrEmpty(s)) return null;
            return Path.DirectorySeparatorChar == '/' ? s.Replace('\\', '/') : s;
        }
    }
}
