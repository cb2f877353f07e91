using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using JaldaRel;
using JaldaRel.IO;
using JaldaRel.Licensing.Wrapper;
using JaldaRel.Windows.Forms;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace DuplicateRemover
{
    /// <summary>
    /// The program-wide objects (log, options, texts, licence, compare library, sessions...) and
    /// helpers that every part uses. EnsureLog and Init create the objects at start, Done releases
    /// them; the folder and item helpers are in Globals.Rdo.cs.
    /// </summary>
    internal static partial class Globals
    {
        private const string dbgMODULENAME = "Globals";

        public delegate void SimpleDelegate();

        // MAPI property types (Props)
        public const int PT_SHORT = Props.PT_SHORT;
        public const int PT_LONG = Props.PT_LONG;
        public const int PT_DOUBLE = Props.PT_DOUBLE;
        public const int PT_BOOLEAN = Props.PT_BOOLEAN;
        public const int PT_SYSTIME = Props.PT_SYSTIME;

        #region Program objects

        public static Log Log { get; private set; }
        public static COptions Options { get; private set; }
        public static CLang Lang { get; private set; }
        public static CLib4TeamExWrp Lib { get; private set; }
        public static CCompareLib CompareLib { get; private set; }
        public static CProfileTemplates ProfileTemplates { get; private set; }
        public static CSessions Sessions { get; private set; }

        /// <summary>
        /// A control of the main (UI) thread: work from other threads is handed to that thread
        /// through its BeginInvoke.
        /// </summary>
        public static Control ctlSTA { get; private set; }

        public static FormDummy frmDummy { get; private set; }

        /// <summary>
        /// Major version of the installed Outlook (registry); OutlookInfo.Version when no Outlook
        /// is installed.
        /// </summary>
        public static int OutlookVersion { get; private set; }

        /// <summary>
        /// The Outlook explorer of an add-in host; null when the program runs alone.
        /// </summary>
        public static Outlook.Explorer ActiveExplorer { get; set; }

        /// <summary>
        /// Builds the explorer's command bar menus whatever the Outlook version (tests).
        /// </summary>
        public static bool TestingTest { get; set; }

        // Older names of Options and Lang, and the session the program works on.
        public static COptions oOptions { get { return Options; } }
        public static CLang oLang { get { return Lang; } }
        public static Redemption.RDOSession oRdoSession { get { return Sessions.AddinSession ?? Sessions.DefaultSession; } }

        public static bool IsDebug
        {
            get { return Log.IsDebug; }
        }

        /// <summary>
        /// The folder of the program's files (its language files).
        /// </summary>
        public static string AppPath
        {
            get { return Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location); }
        }

        /// <summary>
        /// Where the program writes its logs and data files: the folder of Log, under the user's
        /// application data.
        /// </summary>
        public static string LogFolder
        {
            get
            {
                EnsureLog();
                return Log.Directory;
            }
        }

        #endregion Program objects

        #region Start and end

        /// <summary>
        /// Creates the log, before anything else, so that everything after it can log. Company and
        /// product names are those of the options, whose registry branch also holds the log level.
        /// </summary>
        public static void EnsureLog()
        {
            if (Log != null)
                return;
            COptions oNames = new COptions();
            Log = new Log(Assembly.GetExecutingAssembly().Location, oNames.CompanyShortName, oNames.ProductShortName, null, null, true);
        }

        /// <summary>
        /// Creates the program objects. False on a fatal error (no language file, compare library
        /// not usable): the program does not start, and as no main window will close the splash
        /// window (of the add-in that started the program), it is closed here and hwndSplash
        /// cleared.
        /// </summary>
        public static bool Init(ref IntPtr hwndSplash)
        {
            if (InitObjects())
                return true;
            if (hwndSplash != IntPtr.Zero)
            {
                try
                {
                    FormCopyData.SendCloseMessage(hwndSplash);
                }
                catch (Exception ex)
                {
                    Log.Error(dbgMODULENAME + ".Init", ex, "splash");
                }
                hwndSplash = IntPtr.Zero;
            }
            return false;
        }

        private static bool InitObjects()
        {
            try
            {
                EnsureLog();
                Log.Info1(dbgMODULENAME + ".Init", "Version " + Log.ProductVersion);

                Options = new COptions();

                OutlookVersion = Options.ReadOutlookVersion();
                if (OutlookVersion == 0)
                    OutlookVersion = OutlookInfo.Version;

                Lang = new CLang();
                if (!Lang.InitEx(AppPath, Options.ProductShortName))
                {
                    Log.Error(dbgMODULENAME + ".Init", 0, "No language file in " + AppPath);
                    return false;
                }

                Lib = new CLib4TeamExWrp(Assembly.GetExecutingAssembly().Location, Options.ProductShortName, Options.CompanyShortName);

                CompareLib = new CCompareLib();
                if (!CompareLib.Init())
                {
                    Log.Error(dbgMODULENAME + ".Init", 0, "CompareLib.Init failed");
                    return false;
                }

                ProfileTemplates = new CProfileTemplates();
                Sessions = new CSessions();

                ctlSTA = new Control();
                // The handle is made now, on this thread, so that BeginInvoke works.
                IntPtr hwndSTA = ctlSTA.Handle;

                frmDummy = new FormDummy();
                return true;
            }
            catch (Exception ex)
            {
                Log.Error(dbgMODULENAME + ".Init", ex);
                return false;
            }
        }

        /// <summary>
        /// Releases what Init created: forms, sessions, folder picker and compare library, and ends
        /// the usage-statistics posts still running.
        /// </summary>
        public static void Done()
        {
            try
            {
                if (frmDummy != null)
                {
                    frmDummy.Dispose();
                    frmDummy = null;
                }
                if (ctlSTA != null)
                {
                    ctlSTA.Dispose();
                    ctlSTA = null;
                }
                if (Sessions != null)
                {
                    Sessions.Done();
                    Sessions = null;
                }
                m_mapDKSkippedEntries.Clear();
                if (m_oPickFolderLib != null)
                {
                    m_oPickFolderLib.DoneLib();
                    m_oPickFolderLib = null;
                }
                if (CompareLib != null)
                {
                    CompareLib.Done();
                    CompareLib = null;
                }
                ProfileTemplates = null;
                GoogleAnalytics.AbortThreadRequests();
                if (Lib is IDisposable)
                    ((IDisposable)Lib).Dispose();
                Lib = null;
            }
            catch (Exception ex)
            {
                Log.Error(dbgMODULENAME + ".Done", ex);
            }
        }

        #endregion Start and end

        #region Logging (older names)

        public static void errLogger(string sFrom, Exception e)
        {
            Log.Error(sFrom, e);
        }

        public static void errLogger(string sFrom, int nErr, string sDesc)
        {
            Log.Error(sFrom, nErr, sDesc);
        }

        public static void warLogger(string sFrom, string sDesc, int nErr)
        {
            Log.Warning(sFrom, sDesc, nErr);
        }

        public static void dbgAssert(bool b, string sFrom, string sDesc)
        {
            Log.Assert(b, sFrom, sDesc);
        }

        #endregion Logging (older names)

        #region Wait window

        /// <summary>
        /// A wait window centred on the screen, shown after 500 ms.
        /// </summary>
        public static FormPleaseWaitMT ShowWaitWindow()
        {
            return ShowWaitWindow(IntPtr.Zero, 500);
        }

        /// <summary>
        /// A wait window centred on hwndParent (or the screen), shown after nDelay ms unless it is
        /// closed first.
        /// </summary>
        public static FormPleaseWaitMT ShowWaitWindow(IntPtr hwndParent, int nDelay)
        {
            FormPleaseWaitMT wait = new FormPleaseWaitMT();
            wait.Run(hwndParent, nDelay);
            return wait;
        }

        public static void CloseWaitWindow(ref FormPleaseWaitMT wait)
        {
            if (wait == null)
                return;
            wait.Abort();
            wait = null;
        }

        #endregion Wait window

        #region UI helpers

        private const string LINK_START = "<link>";
        private const string LINK_END = "</link>";

        /// <summary>
        /// Sets the text of the link label; each part written as &lt;link&gt;text&lt;/link&gt;
        /// becomes a link, without the tags.
        /// </summary>
        public static void LinkLabel_SetLink(LinkLabel lnk, string sText)
        {
            try
            {
                sText = sText ?? string.Empty;
                StringBuilder sb = new StringBuilder();
                List<LinkArea> lstLinks = new List<LinkArea>();
                int iPos = 0;
                while (true)
                {
                    int iStart = sText.IndexOf(LINK_START, iPos, StringComparison.OrdinalIgnoreCase);
                    int iEnd = iStart < 0 ? -1 : sText.IndexOf(LINK_END, iStart + LINK_START.Length, StringComparison.OrdinalIgnoreCase);
                    if (iEnd < 0)
                        break;
                    sb.Append(sText, iPos, iStart - iPos);
                    int nLinkStart = sb.Length;
                    sb.Append(sText, iStart + LINK_START.Length, iEnd - iStart - LINK_START.Length);
                    lstLinks.Add(new LinkArea(nLinkStart, sb.Length - nLinkStart));
                    iPos = iEnd + LINK_END.Length;
                }
                sb.Append(sText, iPos, sText.Length - iPos);

                lnk.Text = sb.ToString();
                lnk.Links.Clear();
                foreach (LinkArea area in lstLinks)
                    lnk.Links.Add(area.Start, area.Length);
            }
            catch (Exception ex)
            {
                Log.Error(dbgMODULENAME + ".LinkLabel_SetLink", ex);
            }
        }

        /// <summary>
        /// Opens the purchase page in the browser, marked with where the user came from.
        /// </summary>
        public static void BuyOnline(EBuyOnlineUtmContent eContent)
        {
            string sUrl = string.Format("{0}&utm_source={1}&utm_medium={2}&utm_campaign={3}&utm_content={4}",
                Options.BuyOnlineUrl, EBuyOnlineUtmSource.DuplicateRemover, EBuyOnlineUtmMedium.WindowsApp,
                EBuyOnlineUtmCampaign.DuplicateRemover, eContent);
            try
            {
                Process.Start(sUrl);
            }
            catch (Exception ex)
            {
                Log.Error(dbgMODULENAME + ".BuyOnline", ex, sUrl);
            }
        }

        public static stdole.IPictureDisp ImageToPictureDisp(Image img)
        {
            return PictureConverter.ImageToPictureDisp(img);
        }

        #endregion UI helpers

        #region Outlook explorer

        [ComImport, Guid("00000114-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        private interface IOleWindow
        {
            void GetWindow(out IntPtr phwnd);
            void ContextSensitiveHelp([MarshalAs(UnmanagedType.Bool)] bool fEnterMode);
        }

        /// <summary>
        /// The window of an explorer of Outlook (which is an OLE window); IntPtr.Zero otherwise.
        /// </summary>
        public static IntPtr GetOutlookExplorerHWND(Outlook.Explorer explorer)
        {
            IntPtr hwnd = IntPtr.Zero;
            IOleWindow oleWindow = explorer as IOleWindow;
            if (oleWindow != null)
                oleWindow.GetWindow(out hwnd);
            return hwnd;
        }

        /// <summary>
        /// Releases an explorer reference, but never the host's ActiveExplorer itself.
        /// </summary>
        public static void ReleaseExplorer(Outlook.Explorer explorer)
        {
            if (explorer != null && !ReferenceEquals(explorer, ActiveExplorer))
                ReleaseCOM(explorer);
        }

        #endregion Outlook explorer

        #region Other helpers

        /// <summary>
        /// The separator of list items in the user's culture, e.g. "," or ";".
        /// </summary>
        public static string ListSeparator
        {
            get { return CultureInfo.CurrentCulture.TextInfo.ListSeparator; }
        }

        /// <summary>
        /// Upper-case hexadecimal digits of n, no prefix: 255 gives "FF", -1 gives "FFFFFFFF".
        /// </summary>
        public static string Hex(int n)
        {
            return n.ToString("X");
        }

        /// <summary>
        /// Releases a COM object (bFinal: all its references). Objects that are not COM objects
        /// are left alone.
        /// </summary>
        public static void ReleaseCOM(object o, bool bFinal = false)
        {
            try
            {
                if (o != null && Marshal.IsComObject(o))
                {
                    if (bFinal)
                        Marshal.FinalReleaseComObject(o);
                    else
                        Marshal.ReleaseComObject(o);
                }
            }
            catch (Exception ex)
            {
                Log.Error(dbgMODULENAME + ".ReleaseCOM", ex);
            }
        }

        public static void ReleaseCOM<T>(ref T o) where T : class
        {
            ReleaseCOM(o);
            o = null;
        }

        /// <summary>
        /// The child elements of xmlParent grouped by element name (bIgnoreCase: names compared
        /// without case), in document order.
        /// </summary>
        public static Dictionary<string, List<XmlElement>> XmlElement_GetChildElements(XmlElement xmlParent, bool bIgnoreCase)
        {
            Dictionary<string, List<XmlElement>> map = new Dictionary<string, List<XmlElement>>(bIgnoreCase ? StringComparer.OrdinalIgnoreCase : StringComparer.Ordinal);
            if (xmlParent == null)
                return map;
            foreach (XmlNode node in xmlParent.ChildNodes)
            {
                XmlElement xmlChild = node as XmlElement;
                if (xmlChild == null)
                    continue;
                List<XmlElement> lst = null;
                if (!map.TryGetValue(xmlChild.Name, out lst))
                {
                    lst = new List<XmlElement>();
                    map.Add(xmlChild.Name, lst);
                }
                lst.Add(xmlChild);
            }
            return map;
        }

        /// <summary>
        /// The child elements of xmlParent named sName (bIgnoreCase: compared without case), in
        /// document order.
        /// </summary>
        public static List<XmlElement> XmlElement_GetChildElements(XmlElement xmlParent, string sName, bool bIgnoreCase)
        {
            List<XmlElement> lst = new List<XmlElement>();
            if (xmlParent == null)
                return lst;
            foreach (XmlNode node in xmlParent.ChildNodes)
            {
                XmlElement xmlChild = node as XmlElement;
                if (xmlChild != null && string.Compare(xmlChild.Name, sName, bIgnoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal) == 0)
                    lst.Add(xmlChild);
            }
            return lst;
        }

        private static readonly Dictionary<string, DKSkippedEntries> m_mapDKSkippedEntries = new Dictionary<string, DKSkippedEntries>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// The items skipped by the advanced searches in the profile sSessionName (an empty name:
        /// the default profile, as in Sessions.GetSession); one object per profile, loaded on first use.
        /// </summary>
        public static DKSkippedEntries DKSkippedEntries(string sSessionName)
        {
            if (string.IsNullOrEmpty(sSessionName) && Sessions.DefaultSession != null)
                sSessionName = Sessions.DefaultSession.ProfileName;
            string sKey = sSessionName ?? string.Empty;
            DKSkippedEntries oEntries = null;
            if (!m_mapDKSkippedEntries.TryGetValue(sKey, out oEntries))
            {
                oEntries = new DKSkippedEntries(sSessionName);
                m_mapDKSkippedEntries.Add(sKey, oEntries);
            }
            return oEntries;
        }

        #endregion Other helpers
    }
}
