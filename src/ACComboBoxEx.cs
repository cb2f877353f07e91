/*
 * Provides an owner-drawn combo box with type-ahead. Each list entry keeps a display text and a
 * search key, and the key is built from the text by the current mode. OnKeyPress turns the text
 * before the caret plus the typed character into a key and looks it up with FindStringExact, then
 * FindString. It then opens the list, selects the match and writes the completed text with the
 * untyped tail selected. Several handlers post a WM_KEYDOWN with zero parameters, and WndProc
 * treats it as a request to restore the selected item's text or to reselect an item from the
 * current text. Two lock flags stop OnDropDown and OnSelectedIndexChanged from reacting while code
 * sets DroppedDown or SelectedIndex itself.
 */
using System;
using System.Windows.Forms;

namespace DuplicateRemover
{
    class ACComboBoxEx : System.Windows.Forms.ComboBox
    {
        private const string dbgMODULENAME = "ACComboBoxEx";

        /// <summary>
        /// ToString returns the key, so the combo box's own string searches compare keys, while
        /// OnDrawItem paints the text the user sees.
        /// </summary>
        private class TItem
        {
            public string text;
            public string key;
            public TItem(string sText, string sKey)
            {
                this.text = sText;
                this.key = sKey;
            }
            public override string ToString()
            {
                return key.ToString();
            }
        }

        public enum EText2KeyMode
        {
            ToLower,
            OnlyDigits
        };

        /// <summary>
        /// Keys are computed once in Add, so Init must set the mode before items are added; items
        /// added earlier keep keys built under the old mode.
        /// </summary>
        private EText2KeyMode m_nMode;

        public ACComboBoxEx()
        {
            m_nMode = EText2KeyMode.ToLower;
            // Owner drawing makes OnDrawItem run, so the list shows each item's text instead of
            // its ToString key.
            base.DrawMode = DrawMode.OwnerDrawFixed;
        }

        public void Init(EText2KeyMode nMode)
        {
            m_nMode = nMode;
        }

        /////////////////////////////////////////////////////////////////////////

        public virtual int Add(string sText)
        {
            return this.Add(sText, this.Text2Key(sText));
        }

        public virtual int Add(string sText, string sKey)
        {
            return base.Items.Add(new TItem(sText, sKey));
        }

        /////////////////////////////////////////////////////////////////////////

        protected virtual string Text2Key(string sText)
        {
            // In ToLower mode the key is the lower-cased text, for example "Main Office" becomes
            // "main office".
            if (m_nMode == EText2KeyMode.ToLower)
                return sText.ToLower();

            if (m_nMode == EText2KeyMode.OnlyDigits)
            {
                // The array is sized to hold every character, because all of them may be digits;
                // for example "+1 (555) 123" gives the key "1555123".
                char[] arrDigits = new char[sText.Length+1];
                int nIndex = 0;
                for (int i = 0; i < sText.Length; i++)
                {
                    char ch = sText[i];
                    if (char.IsDigit(ch))
                    {
                        arrDigits[nIndex] = ch;
                        nIndex++;
                    }
                }
                // Text without digits falls back to trimmed lower case, so " Abc " gives "abc".
                if (nIndex == 0)
                    return sText.Trim().ToLower();
                return new string(arrDigits, 0, nIndex);
            }

            Globals.Log.Assert(false, dbgMODULENAME, "193");
            return sText;
        }

        /////////////////////////////////////////////////////////////////////////

        private string BuildText(string sFind, string sFound)
        {
            // Returns the text to show after a match; in ToLower mode that is the found item's
            // text unchanged.
            if (m_nMode == EText2KeyMode.ToLower)
                return sFound;

            if (m_nMode == EText2KeyMode.OnlyDigits)
            {
                // OnlyDigits mode lines up the typed text and the found text digit by digit, so
                // the user's separators stay while the rest of the found text is appended.
                int nPosFound = GetNextPos_FindDigit(sFound, 0);
                int nPosFind = GetNextPos_FindDigit(sFind, 0);
                if (nPosFound == -1)
                    return sFound;
                if (nPosFind == -1)
                {
                    Globals.Log.Assert(false, dbgMODULENAME, "188");
                    return sFound;
                }
                // Advances through both strings in step until either runs out of further digits,
                // leaving both positions on the last paired digit; nPosFind + 1 is at least 1, so
                // nPosFind_Next is never 0 and the test stops only on -1.
                for (; ; )
                {
                    int nPosFound_Next = GetNextPos_FindDigit(sFound, nPosFound + 1);
                    int nPosFind_Next = GetNextPos_FindDigit(sFind, nPosFind + 1);
                    if ((nPosFound_Next == -1) || (nPosFind_Next <= 0))
                        break;
                    nPosFound = nPosFound_Next;
                    nPosFind = nPosFind_Next;
                }
                // Steps past the last paired digit, then extends the match over characters that
                // are equal ignoring case.
                nPosFound++;
                nPosFind++;

                for (; nPosFound < sFound.Length && nPosFind < sFind.Length; nPosFound++, nPosFind++)
                {
                    if (char.ToLower(sFound[nPosFound]) != char.ToLower(sFind[nPosFind]))
                        break;
                }
                // When the found text is used up, the typed text already covers it and is returned
                // as is.
                if (nPosFound >= sFound.Length)
                    return sFind;
                // For typed "5551" and found "555-1234", the last paired digits sit at 3 and 4, so
                // the result is "5551" + "234" = "5551234".
                return sFind.Substring(0, nPosFind) + sFound.Substring(nPosFound);
            }
            
            Globals.Log.Assert(false, dbgMODULENAME, "193");
            return sFound;
        }

        /// <summary>
        /// Returns the index of the first digit at or after nFrom, or -1 if there is none,
        /// including when nFrom is past the end.
        /// </summary>
        private int GetNextPos_FindDigit(string sText, int nFrom)
        {
            for (int i = nFrom; i < sText.Length; i++)
            {
                if (char.IsDigit(sText[i]))
                    return i;
            }
            return -1;
        }

        /////////////////////////////////////////////////////////////////////////

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            Globals.Log.Info("OnKeyPress", e.KeyChar.ToString());

            // Control characters such as Backspace return before base.OnKeyPress, so they keep the
            // default editing and raise no KeyPress event.
            if (char.IsControl(e.KeyChar))
                return;

            // The typed character replaces any selected tail, so the search uses only the text
            // before the caret plus the new character.
            string sText = Text.Substring(0, SelectionStart) + e.KeyChar.ToString();

            string sBuf = Text2Key(sText);

            // An exact key match wins; otherwise the first key that starts with the typed key is
            // used.
            int nFound = FindStringExact(sBuf);
            if (nFound == -1)
                nFound = FindString(sBuf);

            if (nFound == -1)
                return;

            TItem item = (TItem)Items[nFound];

            // The locks keep OnDropDown from replacing Text with its key and keep
            // OnSelectedIndexChanged from posting the restore message while the match is shown.
            m_bLockOnDropDown = true;
            DroppedDown = true;
            m_bLockOnDropDown = false;
            m_bLockOnSelectedIndex = true;
            base.SelectedIndex = nFound;
            m_bLockOnSelectedIndex = false;

            System.Windows.Forms.Cursor cr = this.Cursor;
            // The mouse cursor is saved before Text is assigned and set back afterwards.
            base.Text = BuildText(sText, item.text);
            this.Cursor = cr;

            // Selecting the completed tail lets the next keystroke overwrite it.
            SelectionStart = sText.Length;
            SelectionLength = Text.Length - SelectionStart;

            // Marking the event handled stops the default handling from inserting the character a
            // second time.
            e.Handled = true;
            base.OnKeyPress(e);
        }

        protected override void OnLeave(System.EventArgs e)
        {
            Globals.Log.Info("OnLeave", "");
            // Saves Text before closing the open list and assigns it back afterwards, so the text
            // the user had remains after the list closes.
            if ((Items.Count > 0) && DroppedDown)
            {
                string s = this.Text;
                DroppedDown = false;
                this.Text = s;
            }
            base.OnLeave(e);
        }

        /////////////////////////////////////////////////////////////////////////

        bool m_bLockOnDropDown = false;
        protected override void OnDropDown(EventArgs e)
        {
            // Set while OnKeyPress opens the list itself, so the text it has just built is kept.
            if (m_bLockOnDropDown)
                return;

            Globals.Log.Info("OnDropDown", "->" + Text);
            if (m_bInLButtonDownHandler)
            {
                this.Text = Text2Key(Text);
                WinApi.PostMessage(Handle, WinApi.WM_KEYDOWN, new IntPtr(0), IntPtr.Zero);
                return;
            }

            // Opening the list by the user shows the key in the edit box, and the posted message
            // later puts back the display text through WndProc.
            this.Text = Text2Key(Text);
            WinApi.PostMessage(Handle, WinApi.WM_KEYDOWN, new IntPtr(0), IntPtr.Zero);
        }

        protected override void OnDropDownClosed(EventArgs e)
        {
            // Only logs; base is not called, so the DropDownClosed event is not raised.
            Globals.Log.Info("OnDropDownClosed", "->" + Text);
        }

        bool m_bLockOnSelectedIndex = false;
        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            // Set while code assigns SelectedIndex itself, so only selections made by the user
            // post the restore message.
            if (m_bLockOnSelectedIndex)
                return;

            Globals.Log.Info("OnSelectedIndexChanged", "->" + SelectedIndex.ToString());
            // Posts the message instead of restoring at once, so the restore runs after the
            // selection change has finished; base is not called, so no SelectedIndexChanged event
            // is raised.
            WinApi.PostMessage(Handle, WinApi.WM_KEYDOWN, new IntPtr(0), IntPtr.Zero);
        }

        /////////////////////////////////////////////////////////////////////////

        protected override void OnDrawItem(System.Windows.Forms.DrawItemEventArgs e)
        {
            e.DrawBackground();
            if (e.Index != -1)
            {
                TItem item = (TItem)Items[e.Index];
                // NoPrefix shows '&' literally instead of as a mnemonic underline.
                System.Windows.Forms.TextRenderer.DrawText(e.Graphics, item.text, e.Font, e.Bounds.Location, e.ForeColor, e.BackColor, TextFormatFlags.NoPrefix | TextFormatFlags.SingleLine);
            }
        }

        /////////////////////////////////////////////////////////////////////////

        protected override void OnTextUpdate(EventArgs e)
        {
            // This handler and the two that follow only log, and none of them calls base, so their
            // events are not raised.
            Globals.Log.Info("OnTextUpdate", "->" + Text);
        }

        protected override void OnTextChanged(EventArgs e)
        {
            Globals.Log.Info("OnTextChanged", "->" + Text);
        }

        protected override void OnSelectedItemChanged(EventArgs e)
        {
            Globals.Log.Info("OnSelectedItemChanged", "->" + Text);
        }

        /////////////////////////////////////////////////////////////////////////

        bool m_bInLButtonDownHandler = false;

        protected override void WndProc(ref Message m)
        {
            if (m.Msg == WinApi.WM_LBUTTONDOWN)
            {
                // The flag is true only while the default handling of the click runs, so
                // OnDropDown can tell that the click opened the list.
                m_bInLButtonDownHandler = true;
                base.WndProc(ref m);
                m_bInLButtonDownHandler = false;
                return;
            }
            else
            if (m.Msg == WinApi.WM_LBUTTONUP)
            {
                Globals.Log.Info("WM_LBUTTONUP", "");
                // After a click, the posted message makes WndProc restore text and selection.
                WinApi.PostMessage(Handle, WinApi.WM_KEYDOWN, new IntPtr(0), IntPtr.Zero);
            }
            else
            if ((m.Msg == WinApi.WM_KEYDOWN) && (m.LParam == IntPtr.Zero) && (m.WParam == IntPtr.Zero))
            {
                // A real keystroke's lParam carries a repeat count of at least one, so zero wParam
                // and lParam mark the message this class posts itself.
                int nIndex = SelectedIndex;
                Globals.Log.Info("WM_KEYDOWN", "Index=" + nIndex.ToString());
                if (nIndex > 0)
                {
                    Globals.Log.Info("WndProc", "RestoreText for " + nIndex.ToString());
                    // A selection above index 0 gets its display text back in place of any key
                    // shown.
                    this.Text = ((TItem)Items[SelectedIndex]).text;
                    this.SelectAll();
                }
                else
                    if (Items.Count > 0)
                {
                    // Otherwise the current text is turned into a key and searched, exact match
                    // first, then by prefix, to find the item it belongs to.
                    string s = this.Text;
                    if (s.Length > 0)
                    {
                        Globals.Log.Info("WndProc", "RestoreIndex for " + s);
                        string sFind = Text2Key(s);

                        nIndex = FindStringExact(sFind);
                        if (nIndex == -1)
                            nIndex = FindString(sFind);

                        if (nIndex != -1)
                        {
                            // Locked so that setting the index here does not post another restore
                            // message.
                            m_bLockOnSelectedIndex = true;
                            this.SelectedIndex = nIndex;
                            m_bLockOnSelectedIndex = false;
                            this.Text = ((TItem)Items[nIndex]).text;
                            this.SelectAll();
                        }
                    }
                }
            }
            // The message, including the posted one, still reaches the base window procedure.
            base.WndProc(ref m);
        }
    }
}
