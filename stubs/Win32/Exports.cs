// Stands in for the window calls of user32.dll that the program's own code makes (SendMessage,
// SendMessageTimeout, FindWindow), reached through the C library libWin32.so (Win32.c). A window is a
// Windows Forms control of this process; a message goes to its window procedure (Messages). No exception
// leaves an export.

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Win32Stub
{
    public static class Exports
    {
        private delegate void SetExportProc([MarshalAs(UnmanagedType.LPStr)] string sName, IntPtr fn);
        private delegate IntPtr SendMessageProc(IntPtr hwnd, uint nMsg, IntPtr wParam, IntPtr lParam);
        private delegate int SendMessageTimeoutProc(IntPtr hwnd, uint nMsg, IntPtr wParam, IntPtr lParam, uint fuFlags,
            uint uTimeout, IntPtr lpdwResult);
        private delegate IntPtr FindWindowProc(IntPtr lpClassName, IntPtr lpWindowName);

        /// <summary>The delegates handed to the C library; kept so that they are never collected.</summary>
        private static readonly List<Delegate> s_lstKeep = new List<Delegate>();

        /// <summary>Called once by the C library (through mono_runtime_invoke) with its set_export function.</summary>
        public static void Register(IntPtr pSetExport)
        {
            SetExportProc set = Marshal.GetDelegateForFunctionPointer<SetExportProc>(pSetExport);
            Add(set, "SendMessage", new SendMessageProc(SendMessage));
            Add(set, "SendMessageTimeout", new SendMessageTimeoutProc(SendMessageTimeout));
            Add(set, "FindWindow", new FindWindowProc(FindWindow));
        }

        private static void Add(SetExportProc set, string sName, Delegate d)
        {
            s_lstKeep.Add(d);
            set(sName, Marshal.GetFunctionPointerForDelegate(d));
        }

        /// <summary>The window procedure's result; 0 when hwnd is no window of this process.</summary>
        private static IntPtr SendMessage(IntPtr hwnd, uint nMsg, IntPtr wParam, IntPtr lParam)
        {
            try
            {
                IntPtr result;
                Messages.Send(hwnd, nMsg, wParam, lParam, Messages.INFINITE, out result);
                return result;
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine("Win32Stub.SendMessage: " + ex);
                return IntPtr.Zero;
            }
        }

        /// <summary>
        /// 0 when the window procedure has run (its result in *lpdwResult), else the Windows error code, which
        /// the C side turns into SendMessageTimeout's 0 and last error. The flags change nothing here.
        /// </summary>
        private static int SendMessageTimeout(IntPtr hwnd, uint nMsg, IntPtr wParam, IntPtr lParam, uint fuFlags,
            uint uTimeout, IntPtr lpdwResult)
        {
            try
            {
                IntPtr result;
                int nError = Messages.Send(hwnd, nMsg, wParam, lParam, (int)Math.Min(uTimeout, int.MaxValue), out result);
                if (lpdwResult != IntPtr.Zero)
                    Marshal.WriteIntPtr(lpdwResult, result);
                return nError;
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine("Win32Stub.SendMessageTimeout: " + ex);
                return Messages.ERROR_INVALID_WINDOW_HANDLE;
            }
        }

        /// <summary>
        /// The first top-level window of this process (shown or not) whose title is lpWindowName (any, when
        /// null), compared as Windows does, without regard to case; zero when there is none. A class name finds
        /// no window: the windows of Mono's Windows Forms have no Windows class names.
        /// </summary>
        private static IntPtr FindWindow(IntPtr lpClassName, IntPtr lpWindowName)
        {
            try
            {
                if (lpClassName != IntPtr.Zero)
                    return IntPtr.Zero;
                string sTitle = (lpWindowName == IntPtr.Zero) ? null : Marshal.PtrToStringAnsi(lpWindowName);
                foreach (Control ctl in TopLevelWindows())
                {
                    if (sTitle == null || string.Equals(ctl.Text, sTitle, StringComparison.OrdinalIgnoreCase))
                        return ctl.Handle;
                }
                return IntPtr.Zero;
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine("Win32Stub.FindWindow: " + ex);
                return IntPtr.Zero;
            }
        }

        /// <summary>
        /// The controls of the windows without a parent: Application.OpenForms holds only forms that have been
        /// shown, so the windows come from Mono's own list of them (System.Windows.Forms.Hwnd.windows).
        /// </summary>
        private static List<Control> TopLevelWindows()
        {
            Type typeHwnd = typeof(Control).Assembly.GetType("System.Windows.Forms.Hwnd", true);
            FieldInfo fiWindows = typeHwnd.GetField("windows", BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public);
            PropertyInfo piHandle = typeHwnd.GetProperty("Handle", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
            PropertyInfo piParent = typeHwnd.GetProperty("Parent", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
            if (fiWindows == null || piHandle == null || piParent == null)
                throw new MissingMemberException("System.Windows.Forms.Hwnd", "windows");
            Hashtable windows = (Hashtable)fiWindows.GetValue(null);
            List<object> lstHwnds;
            lock (windows)
                lstHwnds = new List<object>(windows.Values.Cast<object>().Distinct());

            List<Control> lstControls = new List<Control>();
            foreach (object hwnd in lstHwnds)
            {
                if (piParent.GetValue(hwnd, null) != null)
                    continue;
                Control ctl = Control.FromHandle((IntPtr)piHandle.GetValue(hwnd, null));
                if (ctl != null && !ctl.IsDisposed && ctl.IsHandleCreated && !lstControls.Contains(ctl))
                    lstControls.Add(ctl);
            }
            return lstControls;
        }
    }
}
