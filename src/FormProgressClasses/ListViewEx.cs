/*
 * Extends the WinForms ListView with native list-view messages sent through SendMessage. These
 * read and change group collapse state, and run subitem hit tests that report group-area flags.
 * Every native feature is gated by IsHandleCC6W6, which asks the control for its common-controls
 * version once per window handle. When that check is false, the group methods return false or null
 * and hit testing is skipped. Left-button messages are caught in WndProc and hit-tested at the
 * cursor, and clicks on any group area go to the virtual OnGroupLButton. Groups are addressed by
 * the framework's non-public ID, read by reflection, or by their index when that fails.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Reflection;

namespace DuplicateRemover.FormProgressClasses
{
    class ListViewEx : ListView
    {
        // * CommCtrl.h
        // * Common controls constants

        private const int CCM_FIRST = 0x2000;
        /// <summary>
        /// The version this message returns is compared with 6 in IsHandleCC6W6.
        /// </summary>
        private const int CCM_GETVERSION = CCM_FIRST + 0x0008;

        // *****************************************************************************
        // SendMessage
        [DllImport("user32.dll")] private static extern IntPtr SendMessage(IntPtr hWnd, uint Msg, IntPtr wParam, IntPtr lParam);


        // * CommCtrl.h
        // * ListView

        private const int LVM_FIRST = 0x1000;

        private const int LVM_SETEXTENDEDLISTVIEWSTYLE = LVM_FIRST + 54;
        private const int LVM_GETEXTENDEDLISTVIEWSTYLE = LVM_FIRST + 55;

        private const int LVS_EX_SUBITEMIMAGES = 0x00000002;
        private const int LVS_EX_DOUBLEBUFFER = 0x00010000;

        private const int LVM_SUBITEMHITTEST = LVM_FIRST + 57;

        private const int LVM_SETITEMW = LVM_FIRST + 76;

        /// <summary>
        /// Passed by reference with LVM_SUBITEMHITTEST, so the field order must match the native
        /// hit-test structure, including the trailing iGroup. The control fills in flags, iItem,
        /// iSubItem and iGroup.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto, Pack = 1)]
        protected struct LVHITTESTINFO_V6
        {
            public POINT pt;
            public uint flags;
            public int iItem;
            public int iSubItem;
            public int iGroup;

            /// <summary>
            /// Only the point is real input; flags and the result fields start at zero and are
            /// overwritten by the control.
            /// </summary>
            public LVHITTESTINFO_V6(int x, int y, int item = 0)
            {
                this.pt = new POINT(x, y);
                this.flags = 0;
                this.iItem = item;
                this.iSubItem = 0;
                this.iGroup = 0;
            }
        }

        protected struct POINT
        {
            public int x;
            public int y;
            public POINT(int x, int y)
            {
                this.x = x;
                this.y = y;
            }
        }

        /// <summary>
        /// Single-bit hit-test results; OnItem and ExGroup combine them so a whole area can be
        /// tested with one AND. ExGroupBackground needs unchecked because 0x80000000 does not fit
        /// in int.
        /// </summary>
        protected enum EHitTest6Flags
        { 
            NoWhere         = 0x00000001,
            OnItemIcon      = 0x00000002,
            OnItemLabel     = 0x00000004,
            OnItemStateicon = 0x00000008,

            OnItem = (OnItemIcon | OnItemLabel | OnItemStateicon),

            ExGroupHeader = 0x10000000,
            ExGroupFooter = 0x20000000,
            ExGroupCollapse = 0x40000000,
            ExGroupBackground = unchecked((int)0x80000000),
            ExGroupStateicon = 0x01000000,
            ExGroupSubsetlink = 0x02000000,
            ExGroup = (ExGroupHeader | ExGroupFooter | ExGroupCollapse | ExGroupBackground | ExGroupStateicon | ExGroupSubsetlink),

            ExOnContents = 0x04000000,
            ExFooter = 0x08000000
        }

        /// <summary>
        /// Returns false without sending anything when the control is not version 6. Otherwise it
        /// returns true even when nothing was hit, so callers must read flags and iItem.
        /// </summary>
        protected bool SubitemHitTest6(ref LVHITTESTINFO_V6 hti)
        {
            if(!this.IsHandleCC6W6)
                return false;

            IntPtr ret = SendMessageHT6(this.Handle, LVM_SUBITEMHITTEST, new IntPtr(-1), ref hti);
            // A reply of -1 sets both iItem and iSubItem to -1.
            if ((int)ret == -1)
                hti.iSubItem = hti.iItem = -1;
            return true;
        }

        private const int LVM_SETGROUPINFO = LVM_FIRST + 147;
        private const int LVM_GETGROUPINFO = LVM_FIRST + 149;

        /// <summary>
        /// Only State is used here; it tells the control that just state and stateMask in LVGROUP
        /// carry data.
        /// </summary>
        private enum GroupMask
        {
            None = 0x00000000,
            Header = 0x00000001,
            Footer = 0x00000002,
            State = 0x00000004,
            Align = 0x00000008,
            GroupId = 0x00000010,
            SubTitle = 0x00000100,
            Task = 0x00000200,
            DescriptionTop = 0x00000400,
            DescriptionBottom = 0x00000800,
            TitleImage = 0x00001000,
            ExtendedImage = 0x00002000,
            Items = 0x00004000,
            Subset = 0x00008000,
            SubsetItems = 0x00010000,
        }

        /// <summary>
        /// All (0xFF) covers the eight nonzero flags and serves as the mask when reading state.
        /// </summary>
        [Flags]
        public enum GroupState
        {
            Normal = 0x00000000,
            Collapsed = 0x00000001,
            Hidden = 0x00000002,
            NoHeader = 0x00000004,
            Collapsible = 0x00000008,
            Focused = 0x00000010,
            Selected = 0x00000020,
            SubSeted = 0x00000040,
            SubSetLinkFocused = 0x00000080,
            All = 0xFF
        }

        /// <summary>
        /// A class instance is passed to SendMessage, and GetGroupState reads state back from this
        /// same object after the call. cbSize comes from the marshaled size of this layout, which
        /// ends at uAlign.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        class LVGROUP
        {
            public override string ToString()
            {
                return "LVGROUP: header = " + this.pszHeader.ToString() + ", iGroupId = " + iGroupId.ToString();
            }
            public uint cbSize = (uint)Marshal.SizeOf(typeof(LVGROUP));
            public uint mask;
            public IntPtr pszHeader = IntPtr.Zero;
            public int cchHeader;
            public IntPtr pszFooter = IntPtr.Zero;
            public int cchFooter;
            public int iGroupId;
            public uint stateMask;
            public uint state;
            public uint uAlign;
        }

        [DllImport("user32.dll", EntryPoint = "SendMessage")]
        private static extern IntPtr SendMessageLVGROUP(IntPtr hWnd, uint Msg, IntPtr wParam, LVGROUP lParam);

        /// <summary>
        /// Stops at the first group that fails, leaving earlier groups already changed; with no
        /// groups it returns true.
        /// </summary>
        protected bool SetGroupsState(GroupState value, GroupState mask)
        {
            if (!this.IsHandleCC6W6)
                return false;

            foreach (ListViewGroup group in this.Groups)
            {
                if(!SetGroupState(group, value, mask))
                    return false;
            }

            return true;
        }

        protected bool SetGroupState(ListViewGroup group, GroupState value, GroupState mask)
        {
            if (!this.IsHandleCC6W6)
                return false;

            // Rejects null groups and groups owned by a different control, compared by window
            // handle, because the id sent below refers to this control's groups.
            if (group == null || group.ListView == null || group.ListView.Handle != this.Handle)
                return false;

            LVGROUP grp = new LVGROUP();
            grp.mask = (uint)GroupMask.State;
            grp.state = (uint)value;
            // stateMask selects which bits the control changes; bits outside it keep their current
            // value.
            grp.stateMask = (uint)mask;
            grp.iGroupId = GetGroupIdOrIndex(group);

            // The reply is ignored, so true here means only that the message was sent.
            SendMessageLVGROUP(this.Handle, LVM_SETGROUPINFO, new IntPtr(grp.iGroupId), grp);
            return true;
        }
        protected GroupState? GetGroupState(ListViewGroup group)
        {
            if (!this.IsHandleCC6W6)
                return null;

            if (group == null || group.ListView == null || group.ListView.Handle != this.Handle)
                return null;

            LVGROUP grp = new LVGROUP();
            grp.mask = (uint)GroupMask.State;
            grp.state = 0;
            // Requesting all eight bits lets callers test any flag from a single read.
            grp.stateMask = (uint)GroupState.All;
            grp.iGroupId = GetGroupIdOrIndex(group);

            SendMessageLVGROUP(this.Handle, LVM_GETGROUPINFO, new IntPtr(grp.iGroupId), grp);
            return (GroupState)grp.state;
        }

        /// <summary>
        /// An unknown (null) state counts as not collapsed here and as expanded in IsGroupExpanded,
        /// so without version 6 every group is treated as expanded.
        /// </summary>
        protected bool IsGroupCollapsed(ListViewGroup group)
        {
            var state = GetGroupState(group);
            return (state != null) && ((state.Value & GroupState.Collapsed) == GroupState.Collapsed);
        }

        protected bool IsGroupExpanded(ListViewGroup group)
        {
            var state = GetGroupState(group);
            return (state == null) || ((state.Value & GroupState.Collapsed) == 0);
        }

        /// <summary>
        /// Returns false when the state cannot be read, and true at once when the group is already
        /// collapsed.
        /// </summary>
        protected bool CollapseGroup(ListViewGroup group)
        {
            GroupState? state = GetGroupState(group);
            if (state == null)
                return false;
            if ((state.Value & GroupState.Collapsed) == GroupState.Collapsed)
                return true;
            // Collapsible is set together with Collapsed, and the state is then read again, so the
            // result reflects what the control actually applied.
            SetGroupState(group, GroupState.Collapsed | GroupState.Collapsible, GroupState.Collapsed | GroupState.Collapsible);
            return this.IsGroupCollapsed(group);
        }

        /// <summary>
        /// Unlike CollapseGroup, an unreadable state returns true, matching IsGroupExpanded.
        /// Expanding clears Collapsed while keeping Collapsible set.
        /// </summary>
        protected bool ExpandGroup(ListViewGroup group)
        {
            var state = GetGroupState(group);
            if (state == null)
                return true;
            if ((state.Value & GroupState.Collapsed) == 0)
                return true;
            SetGroupState(group, GroupState.Collapsible, GroupState.Collapsed | GroupState.Collapsible);
            return this.IsGroupExpanded(group);
        }

        /// <summary>
        /// Falls back to the group's position in its ListView's Groups when no ID can be read; for
        /// example, the third group gives 2.
        /// </summary>
        private static int GetGroupIdOrIndex(ListViewGroup group)
        {
            int? result = GetGroupId(group);
            if (result == null)
                return group.ListView.Groups.IndexOf(group);
            return result.Value;
        }
        /// <summary>
        /// Looks up a non-public instance property named ID on the group's runtime type by
        /// reflection; a missing property or a null value yields null.
        /// </summary>
        private static int? GetGroupId(ListViewGroup group)
        {
            var type = group.GetType();
            var property = (type == null) ? null : type.GetProperty("ID", BindingFlags.Instance | BindingFlags.NonPublic);
            var id = (property == null) ? null : property.GetValue(group, null);
            return (id == null) ? (int?)null : (int)id;
        }

        [DllImport("user32.dll", CharSet = CharSet.Unicode, EntryPoint = "SendMessage")]
        static extern IntPtr SendMessageLVITEM(IntPtr hWnd, uint Msg, IntPtr wParam, [In, Out]ref LVITEM lParam);

        [DllImport("user32.dll", CharSet = CharSet.Unicode, EntryPoint = "SendMessage")]
        static extern IntPtr SendMessageHT6(IntPtr hWnd, uint Msg, IntPtr wParam, [In, Out]ref LVHITTESTINFO_V6 lParam);

        const int LVIF_IMAGE = 0x00000002;

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        struct LVITEM
        {
            public int mask;
            public int iItem;
            public int iSubItem;
            public int state;
            public int stateMask;
            [MarshalAs(UnmanagedType.LPTStr)]
            public string pszText;
            public int cchTextMax;
            public int iImage;
            public IntPtr lParam;
            public int iIndent;
            public int iGroupId;
            public int cColumns;
            public IntPtr puColumns;

            public void Reset()
            {
                this.pszText = null;
                this.mask = 0;
                this.iItem = 0;
                this.iSubItem = 0;
                this.stateMask = 0;
                this.state = 0;
                this.cchTextMax = 0;
                this.iImage = 0;
                this.lParam = IntPtr.Zero;
                this.iIndent = 0;
                this.iGroupId = 0;
                this.cColumns = 0;
                this.puColumns = IntPtr.Zero;
            }
        }

        const int WM_ERASEBKGND = 0x0014;

        public const int WM_LBUTTONDOWN = 0x0201;
        public const int WM_LBUTTONUP = 0x0202;
        public const int WM_LBUTTONDBLCLK = 0x0203;

        const int WM_RBUTTONDOWN = 0x0204;
        const int WM_RBUTTONUP = 0x0205;
        const int WM_RBUTTONDBLCLK = 0x0206;

        /// <summary>
        /// Records which window handle the cached m_handleIsCC6W6 answer belongs to, so a recreated
        /// handle forces a fresh check.
        /// </summary>
        private IntPtr m_handle = IntPtr.Zero;
        private bool? m_handleIsCC6W6;

        /// <summary>
        /// Double buffering with all painting done in WM_PAINT reduces flicker. EnableNotifyMessage
        /// makes the control call OnNotifyMessage for the messages it receives.
        /// </summary>
        public ListViewEx()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            SetStyle(ControlStyles.EnableNotifyMessage, true);
        }

        /// <summary>
        /// True only when the handle exists, the OS major version is at least 6 and CCM_GETVERSION
        /// reports 6 or more. The answer is cached per handle, so the version message is sent again
        /// only after the handle changes.
        /// </summary>
        protected bool IsHandleCC6W6
        {
            get
            {
                // Before the handle exists the result is false but nothing is cached, so a later
                // call checks again.
                if (!this.IsHandleCreated)
                    return false;
                if (m_handleIsCC6W6 != null)
                {
                    if (m_handle == this.Handle)
                        return m_handleIsCC6W6.Value;
                    m_handleIsCC6W6 = null;
                    m_handle = IntPtr.Zero;
                }

                if (Environment.OSVersion.Version.Major < 6)
                    m_handleIsCC6W6 = false;
                else
                {
                    int version = (int)SendMessage(this.Handle, CCM_GETVERSION, IntPtr.Zero, IntPtr.Zero);
                    m_handleIsCC6W6 = (version >= 6);
                }
                m_handle = this.Handle;
                return m_handleIsCC6W6.Value;
            }
        }

        // command on mouse buttons
        protected override void WndProc(ref Message m)
        {
            // The hit test runs before base.WndProc, so OnGroupLButton sees the click ahead of the
            // default handling; base.WndProc runs for every message.
            switch (m.Msg)
            {
                case WM_LBUTTONUP:
                case WM_LBUTTONDOWN:
                case WM_LBUTTONDBLCLK:
                    OnLButton(ref m);
                    break;
            }
            base.WndProc(ref m);
        }
        private static uint GetStyleEx(IntPtr hwnd)
        {
            return (uint)SendMessage(hwnd, LVM_GETEXTENDEDLISTVIEWSTYLE, IntPtr.Zero, IntPtr.Zero);
        }
        private static uint SetStyleEx(IntPtr hwnd, uint dwMask, uint dwStyle)
        {
            return (uint)SendMessage(hwnd, LVM_SETEXTENDEDLISTVIEWSTYLE, new IntPtr(dwMask), new IntPtr(dwStyle));
        }
        private void OnLButton(ref Message m)
        {
            try
            {
                if (this.IsHandleCC6W6)
                {
                    // The low and high words of LParam hold client x and y. The short casts keep
                    // negative coordinates, so a low word of 0xFFF6 gives x = -10.
                    int x = (short)(m.LParam.ToInt32() & 0xFFFF);
                    int y = (short)((m.LParam.ToInt32() >> 16) & 0xFFFF);

                    var hti6 = new LVHITTESTINFO_V6(x, y, 0);
                    this.SubitemHitTest6(ref hti6);
                    // Any group-area bit routes the click to OnGroupLButton: header, footer,
                    // collapse button, background, state icon or subset link.
                    if ((hti6.flags & unchecked((ulong)EHitTest6Flags.ExGroup)) != 0)
                        this.OnGroupLButton((EHitTest6Flags)hti6.flags, ref m);
                }
            }
            catch (Exception exc)
            {
                // Errors are logged and not rethrown, so base.WndProc still processes the message.
                Globals.Log.Error("FormProgress.ListViewEx.OnLButton", exc);
            }
        }

        /// <summary>
        /// By default, button-up messages are passed to DefWndProc and button-down or double-click
        /// messages get nothing extra; overrides receive the hit-test flags.
        /// </summary>
        protected virtual void OnGroupLButton(EHitTest6Flags hti6, ref Message m) 
        {
            if (m.Msg == WM_LBUTTONUP)
                this.DefWndProc(ref m);
        }
    }
}
