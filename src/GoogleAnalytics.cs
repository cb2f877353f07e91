/*
 * Reports application usage events to Google Analytics over HTTP. The public Post*Event methods
 * map an item type and counts to category, action and label enums, wrap them in CEvent objects,
 * and hand them to PostEvent or PostEvents. Each event is serialised as a URL-encoded form line,
 * and the request is sent on the calling thread or on a new background thread. Event lists are
 * split into chunks of at most MAX_EVENTS_PER_BATCH lines: a chunk of several lines goes to the
 * batch endpoint and a single line goes to collect. Background threads are kept in one locked
 * list, so RemoveClosedThreadRequests can prune finished ones and AbortThreadRequests can stop the
 * rest and wait for them to end.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using System.Diagnostics;
using System.Reflection;
using System.IO;
using System.Linq;
using System.Threading;


using Redemption;

namespace DuplicateRemover
{
    public static class GoogleAnalytics
    {
        const string MODULENAME = "GoogleAnalytics";

        const string TID = "UA-00000000-0";
        /// <summary>
        /// Threads started by PostMT. Every access locks the list itself, so PostMT,
        /// RemoveClosedThreadRequests and AbortThreadRequests never modify it at the same time.
        /// </summary>
        static List<Thread> m_lstThreadRequests = new List<Thread>();

        /// <summary>
        /// The label-enum CEvent constructor replaces _AutoVersion with ProVersion or FreeVersion,
        /// so that value is not meant to reach Category2String.
        /// </summary>
        enum EEventCategory { _AutoVersion, Setup, FreeVersion, ProVersion, Lib4Team }
        enum EEventAction
        {
            Install = 1, Uninstall = 2
            , Activate = 11, ActivateAuto = 12, Deactivate = 13, DeactivateAuto = 14
            , Search = 3, Process = 4, ProcessConflicts = 5, JunksSearch = 6, JunksProcess = 7, Similars = 8
        }
        /// <summary>
        /// Values are grouped by tens per item kind (for example 21 to 24 for contacts). Only their
        /// text from Label2String is transmitted, never the numbers.
        /// </summary>
        enum EEventLabel
        {
            AppointmentsFound = 11,
            AppointmentsDeleted = 12,
            AppointmentsMerged = 13,
            AppointmentsConflicts = 14,
            ContactsFound = 21,
            ContactsDeleted = 22,
            ContactsMerged = 23,
            ContactsConflicts = 24,
            JournalsFound = 31,
            JournalsDeleted = 32,
            JournalsMerged = 33,
            JournalsConflicts = 34,
            MailsFound = 41,
            MailsDeleted = 42,
            MailsMerged = 43,
            MailsConflicts = 44,
            NotesFound = 51,
            NotesDeleted = 52,
            NotesMerged = 53,
            NotesConflicts = 54,
            TasksFound = 61,
            TasksDeleted = 62,
            TasksMerged = 63,
            TasksConflicts = 64,
            DLMembersFound = 71,
            DLMembersDeleted = 72,
            JunksFound = 81,
            JunksEdited = 82,
            JunksDeleted = 83,
            SimilarsFound = 91,
            SimilarsDeleted = 92,
            SimilarsMerged = 93,
            SimilarsConflicts = 94
        }
        /// <summary>
        /// Client ID read on every serialised event. If the stored GUID option is empty, the result
        /// of GUID_Recreate is used instead.
        /// </summary>
        public static string CID
        {
            get
            {
                string cid = Globals.Options.GUID;
                if (string.IsNullOrEmpty(cid)) cid = Globals.Options.GUID_Recreate();
                return cid;
            }
        }
        public static void PostInstallEvent(bool bMultiThread = true)
        {
            string productVersion = GetProductVersion();
            string dat3ProductVersion = Globals.Options.Dat3Version;
            // The label shows both versions when Dat3Version is set and differs from the current
            // one, e.g. "3.05.0042 <- 3.04.0010". If Dat3Version is empty or equal, only the
            // current version is shown.
            string sProductVersionLabel = (string.IsNullOrEmpty(dat3ProductVersion) || productVersion == dat3ProductVersion) ? productVersion : string.Format("{0} <- {1}", productVersion, dat3ProductVersion);
            PostEvent(new CEvent(EEventCategory.Setup, EEventAction.Install, sProductVersionLabel), bMultiThread);
        }
        public static void PostUninstallEvent(bool bMultiThread = true)
        {
            PostEvent(new CEvent(EEventCategory.Setup, EEventAction.Uninstall, GetProductVersion()), bMultiThread);
        }
        static string GetProductVersion()
        {
            try
            {
                FileVersionInfo fileVersionInfo = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);
                // Minor is padded to two digits and build to four, e.g. parts 3, 5, 42 give
                // "3.05.0042".
                return string.Format("{0}.{1}.{2}"
                    , fileVersionInfo.ProductMajorPart.ToString()
                    , fileVersionInfo.ProductMinorPart.ToString("00")
                    , fileVersionInfo.ProductBuildPart.ToString("0000")
                    );
            }
            catch
            {
                // Any failure yields null, which CEvent.ToString treats as no label, so the event
                // is still sent without el.
                return null;
            }
        }
        public static void PostActivateEvent(bool bAuto = false, bool bMultiThread = true)
        {
            PostEvent(new CEvent(EEventCategory.Lib4Team, bAuto ? EEventAction.ActivateAuto : EEventAction.Activate, GetProductVersion()), bMultiThread);
        }
        public static void PostDeactivateEvent(bool bAuto = false, bool bMultiThread = true)
        {
            PostEvent(new CEvent(EEventCategory.Lib4Team, bAuto ? EEventAction.DeactivateAuto : EEventAction.Deactivate, GetProductVersion()), bMultiThread);
        }

        /// <summary>
        /// Unknown item types post nothing, and olUndefined is counted as mail. The found count is
        /// always sent, even when zero. DL member and junk counts are added only when positive, so
        /// one to four events are posted.
        /// </summary>
        public static void PostSearchEvent(rdoItemType eItemType, int cFound, int cDLMembersFound, int cDLMembersDeleted, int cJunksFound, bool bMultiThread = true)
        {
            EEventLabel eItemsFoundEventLabel;
            List<CEvent> lstEvents = null;
            switch (eItemType)
            {
                case rdoItemType.olAppointmentItem:
                    eItemsFoundEventLabel = EEventLabel.AppointmentsFound;
                    break;
                case rdoItemType.olContactItem:
                    eItemsFoundEventLabel = EEventLabel.ContactsFound;
                    break;
                case rdoItemType.olJournalItem:
                    eItemsFoundEventLabel = EEventLabel.JournalsFound;
                    break;
                case rdoItemType.olMail:
                case rdoItemType.olUndefined:
                    eItemsFoundEventLabel = EEventLabel.MailsFound;
                    break;
                case rdoItemType.olNoteItem:
                    eItemsFoundEventLabel = EEventLabel.NotesFound;
                    break;
                case rdoItemType.olTaskItem:
                    eItemsFoundEventLabel = EEventLabel.TasksFound;
                    break;
                default: return;
            }
            lstEvents = new List<CEvent>();
            lstEvents.Add(new CEvent(EEventCategory._AutoVersion, EEventAction.Search, eItemsFoundEventLabel, cFound));
            if (cDLMembersFound > 0) lstEvents.Add(new CEvent(EEventCategory._AutoVersion, EEventAction.Search, EEventLabel.DLMembersFound, cDLMembersFound));
            if (cDLMembersDeleted > 0) lstEvents.Add(new CEvent(EEventCategory._AutoVersion, EEventAction.Search, EEventLabel.DLMembersDeleted, cDLMembersDeleted));
            if (cJunksFound > 0) lstEvents.Add(new CEvent(EEventCategory._AutoVersion, EEventAction.Search, EEventLabel.JunksFound, cJunksFound));
            PostEvents(lstEvents, bMultiThread);
        }
        public static void PostProcessEvent(rdoItemType eItemType, int cDeleted, int cMerged, int cConflicts, bool bMultiThread = true)
        {
            PostProcessEventEx(eItemType, cDeleted, cMerged, cConflicts, false, bMultiThread);
        }
        public static void PostProcessConflictsEvent(rdoItemType eItemType, int cDeleted, int cMerged, bool bMultiThread = true)
        {
            PostProcessEventEx(eItemType, cDeleted, cMerged, 0, true, bMultiThread);
        }
        /// <summary>
        /// Shared by both process entry points. bForceConflicts selects the ProcessConflicts
        /// action, and the conflicts variant passes cConflicts as 0, so it never adds a conflicts
        /// event. The deleted count is always posted; merged and conflicts counts are posted only
        /// when positive.
        /// </summary>
        static void PostProcessEventEx(rdoItemType eItemType, int cDeleted, int cMerged, int cConflicts, bool bForceConflicts, bool bMultiThread)
        {
            EEventAction eAction = (!bForceConflicts ? EEventAction.Process : EEventAction.ProcessConflicts);
            EEventLabel eItemsDeletedEventLabel, eItemsMergedEventLabel, eItemsConflictsEventLabel;
            List<CEvent> lstEvents = null;
            switch (eItemType)
            {
                case rdoItemType.olAppointmentItem:
                    eItemsDeletedEventLabel = EEventLabel.AppointmentsDeleted;
                    eItemsMergedEventLabel = EEventLabel.AppointmentsMerged;
                    eItemsConflictsEventLabel = EEventLabel.AppointmentsConflicts;
                    break;
                case rdoItemType.olContactItem:
                    eItemsDeletedEventLabel = EEventLabel.ContactsDeleted;
                    eItemsMergedEventLabel = EEventLabel.ContactsMerged;
                    eItemsConflictsEventLabel = EEventLabel.ContactsConflicts;
                    break;
                case rdoItemType.olJournalItem:
                    eItemsDeletedEventLabel = EEventLabel.JournalsDeleted;
                    eItemsMergedEventLabel = EEventLabel.JournalsMerged;
                    eItemsConflictsEventLabel = EEventLabel.JournalsConflicts;
                    break;
                case rdoItemType.olMail:
                case rdoItemType.olUndefined:
                    eItemsDeletedEventLabel = EEventLabel.MailsDeleted;
                    eItemsMergedEventLabel = EEventLabel.MailsMerged;
                    eItemsConflictsEventLabel = EEventLabel.MailsConflicts;
                    break;
                case rdoItemType.olNoteItem:
                    eItemsDeletedEventLabel = EEventLabel.NotesDeleted;
                    eItemsMergedEventLabel = EEventLabel.NotesMerged;
                    eItemsConflictsEventLabel = EEventLabel.NotesConflicts;
                    break;
                case rdoItemType.olTaskItem:
                    eItemsDeletedEventLabel = EEventLabel.TasksDeleted;
                    eItemsMergedEventLabel = EEventLabel.TasksMerged;
                    eItemsConflictsEventLabel = EEventLabel.TasksConflicts;
                    break;
                default: return;
            }
            lstEvents = new List<CEvent>();
            lstEvents.Add(new CEvent(EEventCategory._AutoVersion, eAction, eItemsDeletedEventLabel, cDeleted));
            if (cMerged > 0) lstEvents.Add(new CEvent(EEventCategory._AutoVersion, eAction, eItemsMergedEventLabel, cMerged));
            if (cConflicts > 0) lstEvents.Add(new CEvent(EEventCategory._AutoVersion, eAction, eItemsConflictsEventLabel, cConflicts));
            PostEvents(lstEvents, bMultiThread);
        }

        public static void PostJunksSearchEvent(int cFound, bool bMultiThread = true)
        {
            PostEvent(new CEvent(EEventCategory._AutoVersion, EEventAction.JunksSearch, EEventLabel.JunksFound, cFound), bMultiThread);
        }
        public static void PostJunksProcessEvent(int cDeleted, int cEdited, bool bMultiThread = true)
        {
            List<CEvent> lstEvents = new List<CEvent>();
            // Deleted is posted when positive, or when nothing was edited, so the list is never
            // empty. For example, (0,0) sends JunksDeleted=0 and (0,3) sends only JunksEdited=3.
            if (cDeleted > 0 || cEdited <= 0) lstEvents.Add(new CEvent(EEventCategory._AutoVersion, EEventAction.JunksProcess, EEventLabel.JunksDeleted, cDeleted));
            if (cEdited > 0) lstEvents.Add(new CEvent(EEventCategory._AutoVersion, EEventAction.JunksProcess, EEventLabel.JunksEdited, cEdited));
            PostEvents(lstEvents, bMultiThread);
        }

        public static void PostSimilarsEvent(int cFound, int cDeleted, int cMerged, int cConflicts, bool bMultiThread = true)
        {
            List<CEvent> lstEvents = new List<CEvent>();
            // Found is always posted so the list has at least one event; the other counts follow
            // only when positive.
            lstEvents.Add(new CEvent(EEventCategory._AutoVersion, EEventAction.Similars, EEventLabel.SimilarsFound, cFound));
            if (cDeleted > 0) lstEvents.Add(new CEvent(EEventCategory._AutoVersion, EEventAction.Similars, EEventLabel.SimilarsDeleted, cDeleted));
            if (cMerged > 0) lstEvents.Add(new CEvent(EEventCategory._AutoVersion, EEventAction.Similars, EEventLabel.SimilarsMerged, cMerged));
            if (cConflicts > 0) lstEvents.Add(new CEvent(EEventCategory._AutoVersion, EEventAction.Similars, EEventLabel.SimilarsConflicts, cConflicts));
            PostEvents(lstEvents, bMultiThread);
        }

        /// <summary>
        /// Upper bound on lines per request body. PostEvents splits longer lists into several
        /// successive requests.
        /// </summary>
        const int MAX_EVENTS_PER_BATCH = 20;
        /// <summary>
        /// One hit made of a category, an action, an optional label and an optional integer value.
        /// ToString builds the form line that is sent, and ToDebugString builds a readable form for
        /// logs.
        /// </summary>
        class CEvent
        {
            public EEventCategory Category { get; private set; }
            public EEventAction Action { get; private set; }
            public string Label { get; private set; }
            public int? Value { get; private set; }
            public CEvent(EEventCategory eCategory, EEventAction eAction, EEventLabel eLabel, int nValue)
            {
                // Resolved once, at construction, from Globals.Lib.GetRest(): a result of 0
                // selects ProVersion and any other value selects FreeVersion.
                Category = (eCategory == EEventCategory._AutoVersion ? (Globals.Lib.GetRest() == 0 ? EEventCategory.ProVersion : EEventCategory.FreeVersion) : eCategory);
                Action = eAction;
                Label = Label2String(eLabel);
                Value = nValue;
            }
            public CEvent(EEventCategory eCategory, EEventAction eAction, string sLabel)
            {
                Category = eCategory;
                Action = eAction;
                Label = sLabel;
                // Null value, so ToString leaves out the ev field for these setup and activation
                // events.
                Value = null;
            }
            public override string ToString()
            {
                // Every text field is percent-encoded so spaces or ampersands cannot break the
                // key=value pairs, e.g. "Free Version" becomes ec=Free%20Version.
                string sString = string.Format("v=1&tid={0}&cid={1}&t=event&ec={2}&ea={3}"
                    , Uri.EscapeDataString(TID)
                    , Uri.EscapeDataString(GoogleAnalytics.CID)
                    , Uri.EscapeDataString(Category2String(Category))
                    , Uri.EscapeDataString(Action2String(Action))
                    );
                // Empty or null labels and null values are left out entirely instead of being sent
                // blank.
                if (!string.IsNullOrEmpty(Label)) sString += string.Format("&el={0}", Uri.EscapeDataString(Label));
                if (Value != null) sString += string.Format("&ev={0}", Value.Value.ToString());
                return sString;
            }
            public string ToDebugString()
            {
                string sString = string.Format("GoogleAnalyticsEvent{{ Category = \"{0}\"; Action = \"{1}\""
                    , Category2String(Category)
                    , Action2String(Action)
                    );
                if (!string.IsNullOrEmpty(Label)) sString += string.Format("; Label = \"{0}\"", Label);
                if (Value != null) sString += string.Format("; Value = {0}", Value.Value.ToString());
                sString += " }";
                return sString;
            }
        }

        static void PostEvent(CEvent oEvent, bool bMultiThread)
        {
            // A single event always goes to the collect endpoint, either inline or on a background
            // thread.
            if (!bMultiThread) Post(oEvent.ToString());
            else PostMT(oEvent.ToString());
        }
        static void PostEvents(List<CEvent> lstEvents, bool bMultiThread)
        {
            int nEventIndex = 0;
            string sESupplement = string.Empty;
            // An empty or null list is reported through Log.Assert and nothing is sent.
            if (lstEvents == null || lstEvents.Count == 0)
            {
                Globals.Log.Assert(false, "GoogleAnalytics.PostEvents", "lstEvents");
                return;
            }

            // Walks the list in chunks joined by newlines; for example, 45 events are sent as 20,
            // 20 and then 5. A chunk holding exactly one event is sent to collect instead of
            // batch.
            while (nEventIndex < lstEvents.Count)
            {
                string sBatch = string.Empty;
                int cEventsPerBatch = 0;
                for (; nEventIndex < lstEvents.Count && cEventsPerBatch < MAX_EVENTS_PER_BATCH; cEventsPerBatch++, nEventIndex++)
                {
                    sBatch += (sBatch.Length == 0 ? "" : "\n") + lstEvents[nEventIndex].ToString();
                    sESupplement += (sESupplement.Length == 0 ? "" : "\n") + lstEvents[nEventIndex].ToDebugString();
                }
                if (!bMultiThread) Post(sBatch, cEventsPerBatch > 1);
                else PostMT(sBatch, cEventsPerBatch > 1);
            }
        }

        static void PostMT(string sContext, bool bBatch = false)
        {
            // Chooses the thread procedure by endpoint. The body string reaches the thread through
            // the object parameter of Thread.Start.
            Thread threadRequest = new Thread(bBatch ? PostMT_TreadProc_Batch : new ParameterizedThreadStart(PostMT_TreadProc_Collect));
            // Adding and starting happen under the lock that AbortThreadRequests holds for its
            // whole run, so no request thread can start while an abort is in progress.
            lock (m_lstThreadRequests)
            {
                m_lstThreadRequests.Add(threadRequest);
                threadRequest.Start(sContext);
            }
            // Every new background post also prunes finished threads, which keeps the list from
            // growing with completed requests.
            RemoveClosedThreadRequests();
        }
        static void PostMT_TreadProc_Collect(object o) { Post(o as string); }
        static void PostMT_TreadProc_Batch(object o) { Post(o as string, true); }
        /// <summary>
        /// Returns true when the request completes or when posting is switched off. It returns
        /// false on empty input or a WebException. Any other exception propagates to the caller
        /// after the finally block closes the timing.
        /// </summary>
        static bool Post(string sContext, bool bBatch = false)
        {
            string sPostingUrl = "http://www.google-analytics.com/" + (bBatch ? "batch" : "collect");
            // Records the current stage, so a logged WebException shows whether creating the
            // request, sending the body or reading the response failed.
            string sEStep = "";
            if (string.IsNullOrEmpty(sContext))
            {
                Globals.Log.Assert(false, "GoogleAnalytics.Post", "sContext");
                return false;
            }
            Globals.Log.TimingStart();
            try
            {
                HttpWebRequest request = null;
                HttpWebResponse response = null;
                string sResponseContentType = null;
                Globals.Log.Info2(MODULENAME + ".Post", "Posting request (" + sPostingUrl + "):\n" + sContext);

                // Checked after the request is logged, so with the option off the body still
                // appears in the log, nothing is sent, and success is reported.
                if (!Globals.Options.PostEvents2GoogleAnalytics)
                {
                    Globals.Log.Info2(MODULENAME + ".Post", "Posting is skipped due debug reg setting");
                    return true;
                }

                sEStep = "CreateRequest";
                request = (HttpWebRequest)WebRequest.Create(sPostingUrl);
                request.Method = "POST";

                sEStep = "Request";
                // ContentLength uses the UTF-8 byte count rather than the string length, so
                // non-ASCII characters in the body are sized correctly.
                byte[] byteContext = System.Text.Encoding.UTF8.GetBytes(sContext);
                request.ContentLength = byteContext.Length;
                using (Stream oStream = request.GetRequestStream())
                {
                    oStream.Write(byteContext, 0, byteContext.Length);
                }

                sEStep = "Response";
                response = (HttpWebResponse)request.GetResponse();
                sResponseContentType = response.ContentType ?? string.Empty;
                // A GIF content type, compared case-insensitively, is logged without reading the
                // body. Any other type has its body read as text and included in the log.
                if (string.Compare(sResponseContentType, "image/gif", true) == 0)
                {
                    Globals.Log.InfoFormat2(MODULENAME + ".Post", "Response received (status = {0}, content type = {1})", response.StatusCode.ToString(), sResponseContentType);
                }
                else
                {
                    string sResponseContent = null;
                    using (var reader = new StreamReader(response.GetResponseStream()))
                    {
                        sResponseContent = reader.ReadToEnd();
                    }
                    Globals.Log.InfoFormat2(MODULENAME + ".Post", "Response received (status = {0}, content type = {1}, content = \"{2}\")", response.StatusCode.ToString(), sResponseContentType, sResponseContent);
                }
                response.Close();

                return true;
            }
            catch (WebException e)
            {
                Globals.Log.Error(MODULENAME + ".Post", e, sEStep);
                return false;
            }
            finally
            {
                // Runs on every path after TimingStart, including the disabled-posting return and
                // the WebException return.
                Globals.Log.TimingEnd2(MODULENAME + ".Post", "");
            }
        }
        /// <summary>
        /// Unmapped values trigger an assert and fall back to the enum member name, so the event is
        /// still sent.
        /// </summary>
        static string Category2String(EEventCategory e)
        {
            switch (e)
            {
                case EEventCategory.Setup: return "Setup";
                case EEventCategory.FreeVersion: return "Free Version";
                case EEventCategory.ProVersion: return "Pro Version";
                case EEventCategory.Lib4Team: return "Lib4Team";
                default: Globals.Log.Assert(false, MODULENAME + ".Category2String", "EEventCategory"); return e.ToString();
            }
        }
        static string Action2String(EEventAction e)
        {
            switch (e)
            {
                case EEventAction.Install: return "Install";
                case EEventAction.Uninstall: return "Uninstall";
                case EEventAction.Activate: return "Activate";
                case EEventAction.ActivateAuto: return "Activate (Auto)";
                case EEventAction.Deactivate: return "Deactivate";
                case EEventAction.DeactivateAuto: return "Deactivate (Auto)";
                case EEventAction.Search: return "Search";
                case EEventAction.Process: return "Process Duplicates";
                case EEventAction.ProcessConflicts: return "Process Conflicts";
                case EEventAction.JunksSearch: return "Junks Search";
                case EEventAction.JunksProcess: return "Junks Process";
                case EEventAction.Similars: return "Similar Contacts Step";
                default: Globals.Log.Assert(false, MODULENAME + ".Action2String", "EEventAction"); return e.ToString();
            }
        }
        /// <summary>
        /// These strings are what is transmitted as the el field, so changing one changes the label
        /// that is reported.
        /// </summary>
        static string Label2String(EEventLabel e)
        {
            switch (e)
            {
                case EEventLabel.AppointmentsFound: return "Appointments Duplicates FOUND";
                case EEventLabel.AppointmentsDeleted: return "Appointments Duplicates DELETED";
                case EEventLabel.AppointmentsMerged: return "Appointments Duplicates MERGED";
                case EEventLabel.AppointmentsConflicts: return "Appointments CONFLICTS";
                case EEventLabel.ContactsFound: return "Contacts Duplicates FOUND";
                case EEventLabel.ContactsDeleted: return "Contacts Duplicates DELETED";
                case EEventLabel.ContactsMerged: return "Contacts Duplicates MERGED";
                case EEventLabel.ContactsConflicts: return "Contacts CONFLICTS";
                case EEventLabel.JournalsFound: return "Journals Duplicates FOUND";
                case EEventLabel.JournalsDeleted: return "Journals Duplicates DELETED";
                case EEventLabel.JournalsMerged: return "Journals Duplicates MERGED";
                case EEventLabel.JournalsConflicts: return "Journals CONFLICTS";
                case EEventLabel.MailsFound: return "Mails Duplicates FOUND";
                case EEventLabel.MailsDeleted: return "Mails Duplicates DELETED";
                case EEventLabel.MailsMerged: return "Mails Duplicates MERGED";
                case EEventLabel.MailsConflicts: return "Mails CONFLICTS";
                case EEventLabel.NotesFound: return "Notes Duplicates FOUND";
                case EEventLabel.NotesDeleted: return "Notes Duplicates DELETED";
                case EEventLabel.NotesMerged: return "Notes Duplicates MERGED";
                case EEventLabel.NotesConflicts: return "Notes CONFLICTS";
                case EEventLabel.TasksFound: return "Tasks Duplicates FOUND";
                case EEventLabel.TasksDeleted: return "Tasks Duplicates DELETED";
                case EEventLabel.TasksMerged: return "Tasks Duplicates MERGED";
                case EEventLabel.TasksConflicts: return "Tasks CONFLICTS";
                case EEventLabel.DLMembersFound: return "DL Members Duplicates FOUND";
                case EEventLabel.DLMembersDeleted: return "DL Members Duplicates DELETED";
                case EEventLabel.JunksFound: return "Junk Contacts FOUND";
                case EEventLabel.JunksEdited: return "Junk Contacts EDITED";
                case EEventLabel.JunksDeleted: return "Junk Contacts DELETED";
                case EEventLabel.SimilarsFound: return "Similars Contacts FOUND";
                case EEventLabel.SimilarsDeleted: return "Similars Contacts DELETED";
                case EEventLabel.SimilarsMerged: return "Similars Contacts MERGED";
                case EEventLabel.SimilarsConflicts: return "Similars Contacts CONFLICTS";
                default: Globals.Log.Assert(false, MODULENAME + ".Label2String", "EEventLabel"); return e.ToString();
            }
        }

        /// <summary>
        /// Iterates from the end, so RemoveAt does not shift entries that are still to be visited.
        /// </summary>
        public static void RemoveClosedThreadRequests()
        {
            lock (m_lstThreadRequests)
            {
                for (int i = m_lstThreadRequests.Count - 1; i >= 0; i--)
                {
                    if (!m_lstThreadRequests[i].IsAlive) m_lstThreadRequests.RemoveAt(i);
                }
            }
        }
        /// <summary>
        /// The first pass drops finished threads and calls Abort on live ones. The loop below then
        /// polls every millisecond until every thread has ended. Because the lock is held
        /// throughout, PostMT and RemoveClosedThreadRequests block until this returns.
        /// </summary>
        public static void AbortThreadRequests()
        {
            lock (m_lstThreadRequests)
            {
                for (int i = m_lstThreadRequests.Count - 1; i >= 0; i--)
                {
                    Thread thread = m_lstThreadRequests[i];
                    if (!thread.IsAlive) m_lstThreadRequests.RemoveAt(i);
                    else
                    {
                        Globals.Log.Info2(MODULENAME + ".AbortThreadRequests", "aborting thread");
                        thread.Abort();
                    }
                }
                // Aborted threads may take time to end, so the list is rechecked until empty and
                // is never left holding threads that are still alive.
                while (m_lstThreadRequests.Count > 0)
                {
                    Thread.Sleep(1);
                    for (int i = m_lstThreadRequests.Count - 1; i >= 0; i--)
                    {
                        if (!m_lstThreadRequests[i].IsAlive) m_lstThreadRequests.RemoveAt(i);
                    }
                }
            }
        }

    }
}
