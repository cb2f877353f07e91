/*
 * Makes a WinForms button that Windows draws as a native command link. CreateParams adds the
 * command-link style when the window is created. Setting TextNote or Icon stores the value and
 * then sends the matching button message to the window Handle, so the native control shows the
 * change.
 */
using System;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Windows.Forms;

namespace DuplicateRemover
{

    internal class ButtonCommandLink : Button
    {
        #region Constants
        private const int BS_COMMANDLINK = 0xE;
        private const int BCM_SETNOTE = 0x1609;
        private const int BCM_GETNOTE = 0x160A;
        private const int BCM_GETNOTELENGTH = 0x160B;
        private const int BCM_SETSHIELD = 0x160C;
        private const int BM_SETIMAGE = 0x00F7;
        private const int IMAGE_ICON = 0x1;
        #endregion

        #region Fields
        private string m_sTextNote;
        private Icon m_icon;
        #endregion

        #region Methods
        public ButtonCommandLink()
        {
            // System flat style hands painting to the operating system, so the command-link look
            // comes from the native control and not from WinForms drawing.
            FlatStyle = FlatStyle.System;
        }

        [DllImport("user32.dll", EntryPoint = "SendMessage")]
        private static extern IntPtr SendMessage(IntPtr hWnd, uint Msg, IntPtr wParam, IntPtr lParam);

        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                cp.Style |= BS_COMMANDLINK;
                return cp;
            }
        }

        public string TextNote
        {
            get => m_sTextNote;
            set
            {
                // A null value becomes an empty string, so the getter never returns null after a
                // set.
                m_sTextNote = value ?? string.Empty;
                SetNoteText(m_sTextNote);
            }
        }

        private void SetNoteText(string value)
        {
            // The note is copied into unmanaged UTF-16 memory for lParam. SendMessage is
            // synchronous, so the memory can be freed as soon as it returns.
            var pText = Marshal.StringToHGlobalUni(value);
            SendMessage(Handle, BCM_SETNOTE, IntPtr.Zero, pText);
            Marshal.FreeHGlobal(pText);
        }

        public Icon Icon
        {
            get => m_icon;
            set
            {
                m_icon = value;
                SetIcon(m_icon);
            }
        }

        private void SetIcon(Icon icon)
        {
            // wParam marks the image as an icon. A null icon sends a zero handle.
            SendMessage(Handle, BM_SETIMAGE, (IntPtr)IMAGE_ICON, icon?.Handle ?? IntPtr.Zero);
        }
        #endregion
    }
}
