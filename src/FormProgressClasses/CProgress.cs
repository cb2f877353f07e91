/*
 * Connects a progress form to the wizard progress interfaces. Mode, cancel flag, folder index and
 * count, and the search and process counters are read from and written to Wizard.fp. This object
 * keeps only the form, a subscriber, a redraw flag and the time of the last message pump. Percent
 * properties recompute clamped 0–100 values from those counters on every read. Mode switches,
 * processed items and group updates are forwarded to the subscriber. DoEvents lets long work on
 * the UI thread pump Windows messages at most once per interval.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace DuplicateRemover.FormProgressClasses
{
    class CProgress : IWizardProgressEx
    {
        public const string MODULENAME = "CProgress";


        ///////////////////////////////////////////////////////////////////
        // IWizardProgress stuff   
        public EProgressMode mode { get { return Wizard.fp.Progress_nMode; } set { mode_set(value); } }
        /// <summary>
        /// Cancelling is stored in Wizard.fp, whereas IsCancelled is a plain auto-property held
        /// only by this instance.
        /// </summary>
        public bool IsCancelling { get { return Wizard.fp.Progress_bCancelling; } set { Wizard.fp.Progress_bCancelling = value; } }
        public bool IsCancelled { get; set; }

        public int iFolder { get { return Wizard.fp.Progress_iFolder; } }
        public int cFolders { get { return Wizard.fp.Progress_cFolders; } }
        public double SearchCur { get { return Wizard.fp.Progress_SearchCur; } }
        public double SearchMax { get { return Wizard.fp.Progress_SearchMax; } }
        public double SearchPercent { get { return GetPercentSafe(SearchCur, SearchMax); } }
        public int SearchPercentInt { get { return (int)Math.Round(SearchPercent); } }
        public double AllSearchPercent { get { return AllSearchPercent_get(); } }
        public int AllSearchPercentInt { get { return (int)Math.Round(AllSearchPercent); } }

        public double ProcessCur { get { return Wizard.fp.Progress_ProcessCur; } }
        public double ProcessMax { get { return Wizard.fp.Progress_ProcessMax; } }
        public double ProcessPercent { get { return GetPercentSafe(ProcessCur, ProcessMax); } }
        public int ProcessPercentInt { get { return (int)Math.Round(ProcessPercent); } }

        ///////////////////////////////////////////////////////////////////
        // ctor
        public CProgress(FormProgress frm): this(frm, frm) { }
        /// <summary>
        /// The public constructor passes the same FormProgress as both the owning form and the
        /// subscriber, so that form receives every forwarded callback.
        /// </summary>
        private CProgress(Form frm, IProgress subscriber)
        {
            m_frm = frm;
            m_subscriber = subscriber;
            m_dtLastDoEvents = DateTime.Now;
            m_cDoEvents = 0;
            NeedsRedraw = false;
            IsCancelled = false;
            Debug_slowProcessing = false;
        }

        ///////////////////////////////////////////////////////////////////
        // props
        public bool Debug_slowProcessing { get; set; }

        ///////////////////////////////////////////////////////////////////
        // IWizardProgress implementation
        
        // implementation of public props
        private void mode_set(EProgressMode value)
        {
            // Setting the current mode again does nothing. On a real change the new mode is stored
            // first and the subscriber is then given the old one, so it can see both.
            if (Wizard.fp.Progress_nMode != value)
            {
                EProgressMode oldmode = Wizard.fp.Progress_nMode;
                // entering epmSearching/epmProcessing mode
                if (value == EProgressMode.epmSearching || value == EProgressMode.epmProcessing)
                {
                    // reset DoEvents() 33 ms limitation
                    m_cDoEvents = 0;
                }
                // switch
                Wizard.fp.Progress_nMode = value;
                m_subscriber.OnModeChanged(oldmode);
            }
        }

        /// <summary>
        /// Clamps to 0–100: a max of 0 or less gives 0, a negative cur gives 0, and a cur at or
        /// past max gives 100. Otherwise cur 18 and max 57 give 31.58.
        /// </summary>
        private static double GetPercentSafe(double cur, double max)
        {
            // if max is zero or negative
            if (max <= 0)
                return 0;
            // if cur is nonsense
            if (cur < 0)
                return 0;
            // if cur is more than max
            if (cur >= max)
                return 100;
            // normal situation
            return 100.0 * cur / max;
        }
        /// <summary>
        /// Treats each folder as an equal share of 100 and adds the current folder's search percent
        /// to the shares of the folders before it. A negative index means not started, and an index
        /// above the count means done. With SearchPercent 31.58, iFolder 1 and cFolders 3 the
        /// result is (100 + 31.58) / 3 = 43.86.
        /// </summary>
        private double AllSearchPercent_get()
        {
            double cFolders = this.cFolders;
            double iFolder = this.iFolder;

            // not started search yet
            if (iFolder < 0)
                return 0;

            // search is completed
            if (iFolder > cFolders)
                return 100;

            // single folder to search in
            if (cFolders <= 1)
                return SearchPercent;

            // SearchCur = 18, SearchMax = 57, ==> SearchPercent = 100 * 18 / 57 = 31.58% ==> SearchPercentInt = 32%
            // iFolder = 1 (second folder), cFolders = 3 ==> (32 + 1*100)/3 = 44
            return (100 * iFolder + SearchPercent) / cFolders;
        }


        Form IWizardProgress.GetWizard()
        {
            return m_frm;
        }

        void IWizardProgress.Pause()
        {
        }

        void IWizardProgress.Resume()
        {
        }

        void IWizardProgress.Init()
        {
        }

        bool IWizardProgress.NeedsRedraw()
        {
            return NeedsRedraw;
        }

        /// <summary>
        /// Pumps only when NeedsRedraw is set or at least nMaxInterval ms have passed since the
        /// last pump, and 0 selects the 33 ms default. With 33 ms, a call 20 ms after the last pump
        /// returns without pumping, while one at 40 ms pumps.
        /// </summary>
        void IWizardProgress.DoEvents(int nMaxInterval)
        {
            bool bProcess = false;
            if (0 == nMaxInterval)
                nMaxInterval = DO_EVENTS_INTERVAL;

            // if needed - then DoEvents without checking time passed
            if (NeedsRedraw || 0 == nMaxInterval)
                bProcess = true;
            else
            {
                TimeSpan timeSpan = (DateTime.Now - m_dtLastDoEvents);
                double ms = timeSpan.TotalMilliseconds;
                // A negative elapsed time, as after the system clock is set back, also pumps, so
                // the throttle cannot stall.
                bProcess = (ms >= nMaxInterval) || (ms < 0);
            }

            // process windows messges, give them for REFRESH button and CANCEL process
            if (bProcess)
            {
                // Application.DoEvents runs pending message handlers re-entrantly on this thread,
                // so a click can change shared state such as IsCancelling before this method
                // returns.
                Application.DoEvents();
                m_dtLastDoEvents = DateTime.Now;
                m_cDoEvents++;
                // Clearing the flag after the pump means each redraw request forces just one
                // immediate pump.
                NeedsRedraw = false;
            }
        }

        void IWizardProgress.OnChange()
        {
            m_subscriber.OnChange();
        }

        void IWizardProgress.OnItemProcessed(string itemKey, string groupKey)
        {
            m_subscriber.OnItemProcessed(itemKey, groupKey);
            // With Debug_slowProcessing on, each item processed in epmProcessing mode adds a
            // one-second pause through Wizard.Tools.SleepWithDoEvents; other modes are not slowed.
            if (Debug_slowProcessing && this.mode == EProgressMode.epmProcessing)
                Wizard.Tools.SleepWithDoEvents(1000);
        }


        void IWizardProgressEx.OnFoundGroupsUpdated(List<TSearchBuildChange> lstChanges)
        {
            m_subscriber.OnFoundGroupsUpdated(lstChanges);
        }

        void IWizardProgressEx.OnFoundGroupsReloaded()
        {
            m_subscriber.OnFoundGroupsReloaded();
        }
        

        ///////////////////////////////////////////////////////////////////
        // implemetation locals

        const int DO_EVENTS_INTERVAL = 33;

        private Form m_frm;
        private IProgress m_subscriber;

        /// <summary>
        /// Public field; setting it true makes the next DoEvents call pump at once regardless of
        /// the interval, and IWizardProgress.NeedsRedraw reports it.
        /// </summary>
        public bool NeedsRedraw;
        /// <summary>
        /// Set in the constructor, so the first DoEvents call waits a full interval unless a redraw
        /// is requested.
        /// </summary>
        private DateTime m_dtLastDoEvents;
        private long m_cDoEvents;
    }
}
