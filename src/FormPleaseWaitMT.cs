using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace DuplicateRemover
{
    /// <summary>
    /// "Please wait" window that runs on its own thread, so it keeps painting while the caller's
    /// thread is busy. Run shows it after a delay, Abort closes it. Handed to the folder picker as
    /// its callbacks, it closes as soon as the picker's dialog appears.
    /// </summary>
    internal partial class FormPleaseWaitMT : Form, PickFolder4Team.ICallbacks
    {
        private const string dbgMODULENAME = "FormPleaseWaitMT";

        private Thread m_thread = null;
        private readonly ManualResetEvent m_evAbort = new ManualResetEvent(false);
        private readonly object m_oLock = new object();
        private bool m_bAborted = false;
        private bool m_bShown = false;
        private Rectangle? m_prcParent = null;
        private int m_nDelay = 0;

        public FormPleaseWaitMT()
        {
            InitializeComponent();
        }

        /// <summary>
        /// True from Run until Abort, or until the window's thread ended.
        /// </summary>
        public bool IsRunning
        {
            get
            {
                Thread thread = m_thread;
                return thread != null && thread.IsAlive && !m_bAborted;
            }
        }

        /// <summary>
        /// Starts the window's thread; the window shows after nDelay ms, centred on the window of
        /// hwndParent (or on the screen), unless Abort came first. A second Run does nothing.
        /// </summary>
        public void Run(IntPtr hwndParent, int nDelay)
        {
            try
            {
                if (m_thread != null)
                    return;
                // The parent's bounds are read here, on its own thread.
                Control ctlParent = hwndParent == IntPtr.Zero ? null : Control.FromHandle(hwndParent);
                m_prcParent = ctlParent == null ? (Rectangle?)null : ctlParent.RectangleToScreen(ctlParent.ClientRectangle);
                m_nDelay = Math.Max(0, nDelay);
                m_thread = new Thread(ThreadProc);
                m_thread.Name = dbgMODULENAME;
                m_thread.IsBackground = true;
                m_thread.SetApartmentState(ApartmentState.STA);
                m_thread.Start();
            }
            catch (Exception ex)
            {
                Globals.Log.Error(dbgMODULENAME + ".Run", ex);
            }
        }

        /// <summary>
        /// Closes the window (or stops it from showing) and waits for its thread to end.
        /// </summary>
        public void Abort()
        {
            try
            {
                bool bClose;
                lock (m_oLock)
                {
                    // Only the first Abort closes a shown window; later ones (the picker's
                    // callback, then CloseWaitWindow) find it closed.
                    bClose = m_bShown && !m_bAborted;
                    m_bAborted = true;
                }
                m_evAbort.Set();
                if (bClose)
                    BeginInvoke(new Globals.SimpleDelegate(Close));

                Thread thread = m_thread;
                if (thread != null && thread != Thread.CurrentThread && !thread.Join(3000))
                    Globals.Log.Warning(dbgMODULENAME + ".Abort", "The wait window's thread did not end");
            }
            catch (Exception ex)
            {
                Globals.Log.Error(dbgMODULENAME + ".Abort", ex);
            }
        }

        void PickFolder4Team.ICallbacks.OnDlgInit(IntPtr hwnd)
        {
            Abort();
        }

        private void ThreadProc()
        {
            try
            {
                if (m_evAbort.WaitOne(m_nDelay))
                    return;
                Application.Run(this);
            }
            catch (Exception ex)
            {
                Globals.Log.Error(dbgMODULENAME + ".ThreadProc", ex);
            }
        }

        /// <summary>
        /// The window never takes the focus from the caller's windows.
        /// </summary>
        protected override bool ShowWithoutActivation
        {
            get { return true; }
        }

        private void FormPleaseWaitMT_Load(object sender, EventArgs e)
        {
            Rectangle rc = m_prcParent.HasValue ? m_prcParent.Value : Screen.PrimaryScreen.WorkingArea;
            Location = new Point(rc.Left + (rc.Width - Width) / 2, rc.Top + (rc.Height - Height) / 2);
        }

        private void FormPleaseWaitMT_Shown(object sender, EventArgs e)
        {
            // An Abort that came while the window was being created closes it here; a later one
            // closes it through BeginInvoke.
            bool bAborted;
            lock (m_oLock)
            {
                m_bShown = true;
                bAborted = m_bAborted;
            }
            if (bAborted)
                Close();
        }
    }
}
