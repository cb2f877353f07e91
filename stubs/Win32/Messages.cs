// Stands in for Windows' delivery of a sent message (user32.dll SendMessage, SendMessageTimeout) to a window of
// this process: the window is the Windows Forms control with that handle (Control.FromHandle), the message goes
// to its window procedure through Mono's own SendMessage (System.Windows.Forms.XplatUI), on the control's thread.
// From another thread the sender waits until the control's thread has run it, and meanwhile runs the messages
// sent to its own windows, as a waiting sender does on Windows (so a window may answer its sender by a message
// of its own before returning). A message that waits longer than the timeout is not delivered; one that has
// started always runs to its end (its lParam stays the sender's until then).

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

namespace Win32Stub
{
    internal static class Messages
    {
        public const int INFINITE = -1;
        public const int ERROR_INVALID_WINDOW_HANDLE = 1400;
        public const int ERROR_TIMEOUT = 1460;

        /// <summary>How often a waiting sender looks whether the window is still there.</summary>
        private const int CHECK_INTERVAL_MS = 100;

        private sealed class Pending
        {
            public Control Target;
            public IntPtr hwnd;
            public uint nMsg;
            public IntPtr wParam;
            public IntPtr lParam;
            public bool bStarted;
            public bool bDone;
            public IntPtr result;
        }

        /// <summary>Messages sent from another thread, not yet started; guarded by s_lock with the Pending fields.</summary>
        private static readonly List<Pending> s_lstPending = new List<Pending>();
        private static readonly object s_lock = new object();

        private static MethodInfo s_miSendMessage;
        private static Type s_typeMsg;

        /// <summary>
        /// Delivers the message to the window hwnd; 0 when its window procedure has run (result: what it
        /// returned), else ERROR_INVALID_WINDOW_HANDLE (no window of this process) or ERROR_TIMEOUT (not
        /// started within nTimeoutMs; INFINITE waits for good).
        /// </summary>
        public static int Send(IntPtr hwnd, uint nMsg, IntPtr wParam, IntPtr lParam, int nTimeoutMs, out IntPtr result)
        {
            result = IntPtr.Zero;
            Control ctl = (hwnd == IntPtr.Zero) ? null : Control.FromHandle(hwnd);
            if (ctl == null || ctl.IsDisposed || !ctl.IsHandleCreated)
                return ERROR_INVALID_WINDOW_HANDLE;
            if (!ctl.InvokeRequired)
            {
                result = Deliver(hwnd, nMsg, wParam, lParam);
                return 0;
            }

            Pending p = new Pending { Target = ctl, hwnd = hwnd, nMsg = nMsg, wParam = wParam, lParam = lParam };
            lock (s_lock)
            {
                s_lstPending.Add(p);
                // a window's thread that waits in Send itself takes it from the list
                Monitor.PulseAll(s_lock);
            }
            try
            {
                // one that runs its message loop takes it here
                ctl.BeginInvoke(new MethodInvoker(delegate { RunIfWaiting(p); }));
            }
            catch (InvalidOperationException)
            {
                // the window has gone meanwhile; the wait below finds out
            }

            Stopwatch sw = Stopwatch.StartNew();
            while (true)
            {
                Pending pOwn;
                lock (s_lock)
                {
                    if (p.bDone)
                        break;
                    pOwn = TakeOwn();
                    if (pOwn == null)
                    {
                        int nWaitMs = CHECK_INTERVAL_MS;
                        if (!p.bStarted)
                        {
                            int nError = 0;
                            if (ctl.IsDisposed || !ctl.IsHandleCreated)
                                nError = ERROR_INVALID_WINDOW_HANDLE;
                            else if (nTimeoutMs != INFINITE && sw.ElapsedMilliseconds >= nTimeoutMs)
                                nError = ERROR_TIMEOUT;
                            if (nError != 0)
                            {
                                s_lstPending.Remove(p);
                                return nError;
                            }
                            if (nTimeoutMs != INFINITE)
                                nWaitMs = (int)Math.Max(1, Math.Min(nWaitMs, nTimeoutMs - sw.ElapsedMilliseconds));
                        }
                        Monitor.Wait(s_lock, nWaitMs);
                        continue;
                    }
                }
                Run(pOwn);
            }
            result = p.result;
            return 0;
        }

        /// <summary>The first waiting message to a window of the current thread, taken from the list; under s_lock.</summary>
        private static Pending TakeOwn()
        {
            foreach (Pending p in s_lstPending)
            {
                if (!p.Target.InvokeRequired)
                {
                    s_lstPending.Remove(p);
                    p.bStarted = true;
                    return p;
                }
            }
            return null;
        }

        /// <summary>On the window's thread, from its message loop: runs the message unless it has been run or given up.</summary>
        private static void RunIfWaiting(Pending p)
        {
            lock (s_lock)
            {
                if (p.bStarted || !s_lstPending.Remove(p))
                    return;
                p.bStarted = true;
            }
            Run(p);
        }

        private static void Run(Pending p)
        {
            IntPtr result = IntPtr.Zero;
            try
            {
                result = Deliver(p.hwnd, p.nMsg, p.wParam, p.lParam);
            }
            finally
            {
                lock (s_lock)
                {
                    p.result = result;
                    p.bDone = true;
                    Monitor.PulseAll(s_lock);
                }
            }
        }

        /// <summary>On the window's thread: its window procedure's result, 0 when it failed.</summary>
        private static IntPtr Deliver(IntPtr hwnd, uint nMsg, IntPtr wParam, IntPtr lParam)
        {
            try
            {
                if (s_miSendMessage == null)
                {
                    Type typeXplatUI = typeof(Control).Assembly.GetType("System.Windows.Forms.XplatUI", true);
                    s_typeMsg = typeof(Control).Assembly.GetType("System.Windows.Forms.Msg", true);
                    s_miSendMessage = typeXplatUI.GetMethod("SendMessage", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic,
                        null, new Type[] { typeof(IntPtr), s_typeMsg, typeof(IntPtr), typeof(IntPtr) }, null);
                    if (s_miSendMessage == null)
                        throw new MissingMethodException("System.Windows.Forms.XplatUI", "SendMessage");
                }
                return (IntPtr)s_miSendMessage.Invoke(null, new object[] { hwnd, Enum.ToObject(s_typeMsg, (int)nMsg), wParam, lParam });
            }
            catch (Exception ex)
            {
                Exception exInner = (ex is TargetInvocationException && ex.InnerException != null) ? ex.InnerException : ex;
                Console.Error.WriteLine("Win32Stub: message 0x" + nMsg.ToString("X") + ": " + exInner);
                return IntPtr.Zero;
            }
        }
    }
}
