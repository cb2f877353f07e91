// Stands in for the window calls of user32.dll that the program's own code makes (SendMessage,
// SendMessageTimeout), reached through the C library libWin32.so (Win32.c). A window is a
// Windows Forms control of this process; a message goes to its window procedure (Messages). No exception
// leaves an export.

using System;
using System.Runtime.InteropServices;

namespace Win32Stub
{
    public static class Exports
    {
        private delegate IntPtr SendMessageProc(IntPtr hwnd, uint nMsg, IntPtr wParam, IntPtr lParam);
        private delegate int SendMessageTimeoutProc(IntPtr hwnd, uint nMsg, IntPtr wParam, IntPtr lParam, uint fuFlags,
            uint uTimeout, IntPtr lpdwResult);

        /// <summary>Called once by the C library with its set_export function.</summary>
        public static void Register(IntPtr pSetExport)
        {
            MonoBridge.Registrar.Register(pSetExport, new SendMessageProc(SendMessage), new SendMessageTimeoutProc(SendMessageTimeout));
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
    }
}
