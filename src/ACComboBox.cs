/*
 * A combo box that autocompletes typed text against its item list, passes Ctrl+Z and Ctrl+Y to
 * optional undo and redo handlers, and raises TextUnchangedCommitted when a selection is committed
 * without the text changing. For that event, OnSelectionChangeCommitted clears a flag and posts a
 * private window message to its own handle. OnTextChanged sets the flag, and WndProc checks it
 * once the posted message arrives after the commit has finished.
 */
using System;
using System.Windows.Forms;

namespace DuplicateRemover
{
    class ACComboBox : ComboBox
    {
        public ACComboBox()
        {
        }

        /// <summary>
        /// Ctrl+Z and Ctrl+Y are consumed only when a subscriber sets Handled; with no subscriber,
        /// or none setting it, the key goes on to base dialog-key processing.
        /// </summary>
        protected override bool ProcessDialogKey(Keys key)
        {
            if(key == (Keys.Z | Keys.Control))
            {
                if (OnUndoEvent()) { return true; }
            }
            else if(key == (Keys.Y | Keys.Control))
            {
                if (OnRedoEvent()) { return true;  }
            }
            return base.ProcessDialogKey(key);
        }

        protected virtual bool OnUndoEvent()
        {
            if (UndoEvent == null) { return false; }
            BoolEventArgs e = new BoolEventArgs(false);
            UndoEvent(this, e);
            return e.Handled;
        }
        protected virtual bool OnRedoEvent()
        {
            if (RedoEvent == null) { return false; }
            BoolEventArgs e = new BoolEventArgs(false);
            RedoEvent(this, e);
            return e.Handled;
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            if (char.IsControl(e.KeyChar)) { return; }

            // The candidate is the text left of the caret plus the typed character, and an exact
            // item match is preferred over the first prefix match. Example: items apple and
            // apricot, text ap with the caret at 2; typing r gives apr, which has no exact match,
            // so FindString returns apricot.
            string s = Text.Substring(0, SelectionStart) + e.KeyChar;

            int indx = FindStringExact(s);
            if (indx == -1) { indx = FindString(s); }

            if (indx == -1) { return; }

            DroppedDown = true;
            SelectedIndex = indx;
            // The completed remainder stays selected so the next keystroke overwrites it: for
            // apricot, SelectionStart 3 and SelectionLength 7 - 3 = 4 select icot.
            SelectionStart = s.Length;
            SelectionLength = Text.Length - SelectionStart;
            // Handled is set before the base call, so KeyPress subscribers see the character as
            // consumed and the native control does not insert it.
            e.Handled = true;
            base.OnKeyPress(e);
        }

        protected void ComboBox_OnKeyPress(KeyPressEventArgs e)
        {
            base.OnKeyPress(e);
        }

        public virtual int Add(string item) { return Items.Add(item); }
        public virtual void SetItems(AutoCompleteStringCollection colItems)
        {
            Items.Clear();
            if (colItems != null)
            {
                for (int n = 0; n < colItems.Count; n++)
                {
                    Add(colItems[n]);
                }
            }
        }


        #region My own implementation of AfterSelectionChangeCommitted
        public event EventHandler TextUnchangedCommitted;

        const int WM_AfterSelectionChangeCommitted = 0x0464;
        bool m_bDropDownSelChangeCommitted = false;
        bool m_bOnTextChangedFired = false;

        protected override void OnSelectionChangeCommitted(EventArgs e)
        {
            m_bDropDownSelChangeCommitted = DroppedDown;
            m_bOnTextChangedFired = false;

            base.OnSelectionChangeCommitted(e);
            // PostMessage queues the message rather than sending it, so it is handled only after
            // this commit and any TextChanged it causes have run.
            WinApi.PostMessage(Handle, WM_AfterSelectionChangeCommitted, IntPtr.Zero, IntPtr.Zero);
        }
        protected override void OnTextChanged(EventArgs e)
        {
            Globals.Log.Info("ACComboBox.OnTextChanged", Text);
            m_bOnTextChangedFired = true;
            base.OnTextChanged(e);
        }

        public bool DropDownSelChangeCommitted { get { return m_bDropDownSelChangeCommitted; } }

        /// <summary>
        /// Ends the DropDownSelChangeCommitted window and fires TextUnchangedCommitted only if no
        /// TextChanged was seen since the commit.
        /// </summary>
        protected virtual void OnAfterSelectionChangeCommitted()
        {
            m_bDropDownSelChangeCommitted = false;
            if (!m_bOnTextChangedFired) { OnTextUnchangedCommitted(); }
        }
        protected virtual void OnTextUnchangedCommitted()
        {
            if (TextUnchangedCommitted != null) { TextUnchangedCommitted(this, new EventArgs()); }
        }

        protected override void WndProc(ref Message m)
        {
            if (m.Msg == WM_AfterSelectionChangeCommitted)
            {
                OnAfterSelectionChangeCommitted();
                m.Result = IntPtr.Zero;
                return;
            }
            base.WndProc(ref m);
        }
        #endregion My own implementation of AfterSelectionChangeCommitted
        public event BoolEventHandler UndoEvent = null;
        public event BoolEventHandler RedoEvent = null;
    }
}
