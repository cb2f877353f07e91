using System;
using System.Drawing;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace DuplicateRemover
{
    /// <summary>
    /// Scroll bar data as the Win32 SCROLLINFO structure lays it out. WinApi.GetScrollInfo fills
    /// it from the control itself.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct SCROLLINFO
    {
        public int cbSize;
        public uint fMask;
        public int nMin;
        public int nMax;
        public uint nPage;
        public int nPos;
        public int nTrackPos;
    }

    /// <summary>
    /// Window helpers: DPI scaling, cursor, centring, window checks, messages and scroll data.
    /// They are built on what Windows Forms offers (Control.FromHandle, Cursor, Screen, Graphics),
    /// so they also run under Mono, where there is no user32.dll. A handle that belongs to no
    /// control of this program counts as no window. Only the theme call goes to uxtheme.dll, and
    /// only on Windows.
    /// </summary>
    internal static class WinApi
    {
        private const string dbgMODULENAME = "WinApi";

        // Window messages
        public const int WM_ERASEBKGND = 0x0014;
        public const int WM_KEYDOWN = 0x0100;
        public const int WM_HSCROLL = 0x0114;
        public const int WM_VSCROLL = 0x0115;
        public const int WM_LBUTTONDOWN = 0x0201;
        public const int WM_LBUTTONUP = 0x0202;
        public const int WM_MOUSEWHEEL = 0x020A;

        // Scroll requests (wParam of WM_VSCROLL/WM_HSCROLL)
        public const int SB_LINEUP = 0;
        public const int SB_LINEDOWN = 1;
        public const int SB_PAGEUP = 2;
        public const int SB_PAGEDOWN = 3;
        public const int SB_TOP = 6;
        public const int SB_BOTTOM = 7;

        public enum SBOrientation
        {
            SB_HORZ = 0,
            SB_VERT = 1,
        }

        [Flags]
        public enum ScrollInfoMask : uint
        {
            SIF_RANGE = 0x1,
            SIF_PAGE = 0x2,
            SIF_POS = 0x4,
            SIF_TRACKPOS = 0x10,
            SIF_ALL = SIF_RANGE | SIF_PAGE | SIF_POS | SIF_TRACKPOS,
        }

        [Flags]
        public enum WindowThemeNonClientAttributes : uint
        {
            NoDrawCaption = 0x1,
            NoDrawIcon = 0x2,
        }

        #region DPI

        private static Size s_szPrimaryDPI = Size.Empty;

        /// <summary>
        /// The screen DPI, read once from a screen Graphics; 96x96 when it cannot be read.
        /// </summary>
        public static Size PrimaryDPI
        {
            get
            {
                if (s_szPrimaryDPI.IsEmpty)
                {
                    try
                    {
                        using (Graphics g = Graphics.FromHwnd(IntPtr.Zero))
                        {
                            s_szPrimaryDPI = new Size((int)g.DpiX, (int)g.DpiY);
                        }
                    }
                    catch (Exception ex)
                    {
                        Globals.Log.Error(dbgMODULENAME + ".PrimaryDPI", ex);
                        s_szPrimaryDPI = new Size(96, 96);
                    }
                }
                return s_szPrimaryDPI;
            }
        }

        /// <summary>
        /// 1.0 at 96 DPI, 1.5 at 144 DPI.
        /// </summary>
        public static SizeF PrimaryDPIScaleFactor
        {
            get { return new SizeF(PrimaryDPI.Width / 96f, PrimaryDPI.Height / 96f); }
        }

        public static int ScaleX(this int x)
        {
            return (int)Math.Round(x * PrimaryDPIScaleFactor.Width);
        }

        private static int ScaleY(int y)
        {
            return (int)Math.Round(y * PrimaryDPIScaleFactor.Height);
        }

        public static Size Scale(this Size sz)
        {
            return new Size(ScaleX(sz.Width), ScaleY(sz.Height));
        }

        public static Point Scale(this Point pt)
        {
            return new Point(ScaleX(pt.X), ScaleY(pt.Y));
        }

        public static Padding Scale(this Padding pad)
        {
            return new Padding(ScaleX(pad.Left), ScaleY(pad.Top), ScaleX(pad.Right), ScaleY(pad.Bottom));
        }

        #endregion DPI

        #region Cursor

        public static Cursor CursorHand
        {
            get { return Cursors.Hand; }
        }

        /// <summary>
        /// The cursor position in screen coordinates.
        /// </summary>
        public static Point GetCursorPos()
        {
            return Cursor.Position;
        }

        /// <summary>
        /// The signed x (low word) and y (high word) of a mouse message's lParam.
        /// </summary>
        public static Point MAKEPOINTS(IntPtr lParam)
        {
            int n = unchecked((int)lParam.ToInt64());
            return new Point((short)(n & 0xFFFF), (short)((n >> 16) & 0xFFFF));
        }

        #endregion Cursor

        #region Windows

        public static bool IsWindow(IntPtr hwnd)
        {
            Control ctl = hwnd == IntPtr.Zero ? null : Control.FromHandle(hwnd);
            return ctl != null && !ctl.IsDisposed;
        }

        /// <summary>
        /// True when the control and all its parents are visible.
        /// </summary>
        public static bool IsWindowVisible(IntPtr hwnd)
        {
            Control ctl = hwnd == IntPtr.Zero ? null : Control.FromHandle(hwnd);
            return ctl != null && !ctl.IsDisposed && ctl.Visible;
        }

        /// <summary>
        /// The active form of this program. With bFallbackToOpenForm and no active form, the last
        /// opened visible form (not a please-wait window); null when there is none.
        /// </summary>
        public static IWin32Window GetActiveWin32Window(bool bFallbackToOpenForm)
        {
            Form frm = Form.ActiveForm;
            if (frm == null && bFallbackToOpenForm)
            {
                for (int i = Application.OpenForms.Count - 1; i >= 0; i--)
                {
                    Form frmOpen = Application.OpenForms[i];
                    if (frmOpen.Visible && !(frmOpen is FormPleaseWaitMT))
                    {
                        frm = frmOpen;
                        break;
                    }
                }
            }
            return frm;
        }

        /// <summary>
        /// Activates the form of hwnd and returns the handle of the form that was active before.
        /// </summary>
        public static IntPtr SetActiveWindow(IntPtr hwnd)
        {
            Form frmPrev = Form.ActiveForm;
            IntPtr hwndPrev = (frmPrev == null || !frmPrev.IsHandleCreated) ? IntPtr.Zero : frmPrev.Handle;
            Control ctl = hwnd == IntPtr.Zero ? null : Control.FromHandle(hwnd);
            Form frm = ctl == null ? null : (ctl as Form ?? ctl.FindForm());
            if (frm == null)
                return IntPtr.Zero;
            if (frm.InvokeRequired)
                frm.BeginInvoke(new Globals.SimpleDelegate(frm.Activate));
            else
                frm.Activate();
            return hwndPrev;
        }

        /// <summary>
        /// Centres the form of hwnd on rc, kept inside the working area of rc's screen.
        /// </summary>
        public static void CenterOn(IntPtr hwnd, Rectangle rc)
        {
            Form frm = Control.FromHandle(hwnd) as Form;
            if (frm == null)
                return;
            frm.Bounds = CenterRect(frm.Size, rc, Screen.FromRectangle(rc).WorkingArea);
        }

        /// <summary>
        /// Gives the form of hwnd the size sz and centres it on its owner, or on its screen when it
        /// has no owner.
        /// </summary>
        public static void CenterOnOwner(IntPtr hwnd, Size sz)
        {
            Form frm = Control.FromHandle(hwnd) as Form;
            if (frm == null)
                return;
            Rectangle rcOwner = frm.Owner != null ? frm.Owner.Bounds : Screen.FromControl(frm).WorkingArea;
            frm.Bounds = CenterRect(sz.IsEmpty ? frm.Size : sz, rcOwner, Screen.FromRectangle(rcOwner).WorkingArea);
        }

        private static Rectangle CenterRect(Size sz, Rectangle rc, Rectangle rcArea)
        {
            int x = rc.Left + (rc.Width - sz.Width) / 2;
            int y = rc.Top + (rc.Height - sz.Height) / 2;
            x = Math.Max(rcArea.Left, Math.Min(x, rcArea.Right - sz.Width));
            y = Math.Max(rcArea.Top, Math.Min(y, rcArea.Bottom - sz.Height));
            return new Rectangle(new Point(x, y), sz);
        }

        /// <summary>
        /// Sets the icon of the form of hwnd. Windows Forms keeps one icon per form and draws its
        /// small form from it, so the last call wins whatever bBig says.
        /// </summary>
        public static void SetWindowIcon(IntPtr hwnd, IntPtr hIcon, bool bBig = true)
        {
            try
            {
                Form frm = Control.FromHandle(hwnd) as Form;
                if (frm != null && hIcon != IntPtr.Zero)
                    frm.Icon = Icon.FromHandle(hIcon);
            }
            catch (Exception ex)
            {
                Globals.Log.Error(dbgMODULENAME + ".SetWindowIcon", ex);
            }
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct WTA_OPTIONS
        {
            public uint dwFlags;
            public uint dwMask;
        }

        private const int WTA_NONCLIENT = 1;

        [DllImport("uxtheme.dll")]
        private static extern int SetWindowThemeAttribute(IntPtr hwnd, int eAttribute, ref WTA_OPTIONS pvAttribute, uint cbAttribute);

        /// <summary>
        /// Turns the drawing of the caption text and icon of a themed window off (b = true) or on.
        /// Only Windows has the theme engine; elsewhere the window is left as it is.
        /// </summary>
        public static void SetWindowThemeAttribute(IntPtr hwnd, WindowThemeNonClientAttributes eAttributes, bool b)
        {
            if (Environment.OSVersion.Platform != PlatformID.Win32NT)
                return;
            try
            {
                WTA_OPTIONS opt = new WTA_OPTIONS();
                opt.dwMask = (uint)eAttributes;
                opt.dwFlags = b ? (uint)eAttributes : 0;
                SetWindowThemeAttribute(hwnd, WTA_NONCLIENT, ref opt, (uint)Marshal.SizeOf(typeof(WTA_OPTIONS)));
            }
            catch (Exception ex)
            {
                Globals.Log.Error(dbgMODULENAME + ".SetWindowThemeAttribute", ex);
            }
        }

        #endregion Windows

        #region Messages

        private static readonly MethodInfo s_miWndProc = typeof(Control).GetMethod("WndProc", BindingFlags.Instance | BindingFlags.NonPublic, null, new Type[] { typeof(Message).MakeByRefType() }, null);

        /// <summary>
        /// Hands the message to the window procedure of the control of hwnd, on the control's
        /// thread, and returns its result; IntPtr.Zero when hwnd is no control of this program.
        /// </summary>
        public static IntPtr SendMessage(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam)
        {
            Control ctl = hwnd == IntPtr.Zero ? null : Control.FromHandle(hwnd);
            if (ctl == null || ctl.IsDisposed)
                return IntPtr.Zero;
            if (ctl.InvokeRequired)
                return (IntPtr)ctl.Invoke(new Func<IntPtr>(() => DeliverMessage(ctl, msg, wParam, lParam)));
            return DeliverMessage(ctl, msg, wParam, lParam);
        }

        /// <summary>
        /// Queues the message for the window procedure of the control of hwnd; false when hwnd is
        /// no control of this program.
        /// </summary>
        public static bool PostMessage(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam)
        {
            Control ctl = hwnd == IntPtr.Zero ? null : Control.FromHandle(hwnd);
            if (ctl == null || ctl.IsDisposed || !ctl.IsHandleCreated)
                return false;
            ctl.BeginInvoke(new Globals.SimpleDelegate(() =>
            {
                if (!ctl.IsDisposed)
                    DeliverMessage(ctl, msg, wParam, lParam);
            }));
            return true;
        }

        private static IntPtr DeliverMessage(Control ctl, int msg, IntPtr wParam, IntPtr lParam)
        {
            object[] args = new object[] { Message.Create(ctl.Handle, msg, wParam, lParam) };
            s_miWndProc.Invoke(ctl, args);
            return ((Message)args[0]).Result;
        }

        #endregion Messages

        #region Scroll

        /// <summary>
        /// Scroll data of the control of hwnd. A scrollable control gives its scroll bar; a list
        /// view in details view gives its horizontal offset, read from where its first item is
        /// drawn. False when nothing can be read.
        /// </summary>
        public static bool GetScrollInfo(IntPtr hwnd, SBOrientation eBar, ScrollInfoMask eMask, out SCROLLINFO info)
        {
            info = new SCROLLINFO();
            info.cbSize = Marshal.SizeOf(typeof(SCROLLINFO));
            info.fMask = (uint)eMask;
            try
            {
                Control ctl = hwnd == IntPtr.Zero ? null : Control.FromHandle(hwnd);
                ScrollableControl ctlScrollable = ctl as ScrollableControl;
                if (ctlScrollable != null)
                {
                    ScrollProperties sp = eBar == SBOrientation.SB_HORZ ? (ScrollProperties)ctlScrollable.HorizontalScroll : ctlScrollable.VerticalScroll;
                    info.nMin = sp.Minimum;
                    info.nMax = sp.Maximum;
                    info.nPage = (uint)sp.LargeChange;
                    info.nPos = sp.Value;
                    info.nTrackPos = sp.Value;
                    return true;
                }
                ListView lv = ctl as ListView;
                if (lv != null && eBar == SBOrientation.SB_HORZ && lv.View == View.Details && lv.Items.Count > 0)
                {
                    info.nPos = -lv.GetItemRect(0, ItemBoundsPortion.Entire).Left;
                    info.nTrackPos = info.nPos;
                    return true;
                }
            }
            catch (Exception ex)
            {
                Globals.Log.Error(dbgMODULENAME + ".GetScrollInfo", ex);
            }
            return false;
        }

        #endregion Scroll
    }
}
