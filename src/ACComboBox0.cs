/*
 * An autocompleting combo box with the same key-press completion as ACComboBox but no undo, redo
 * or commit events; leaving the control with its list open closes the list and settles the text.
 */
using System;
using System.Windows.Forms;

namespace DuplicateRemover
{
    class ACComboBox0 : ComboBox
    {
        public ACComboBox0()
        {
        }
        
        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            if (char.IsControl(e.KeyChar)) { return; }

            string s = Text.Substring(0, SelectionStart) + e.KeyChar;

            int indx = FindStringExact(s);
            if (indx == -1) { indx = FindString(s); }

            if (indx == -1) { return; }

            DroppedDown = true;
            SelectedIndex = indx;
            SelectionStart = s.Length;
            SelectionLength = Text.Length - SelectionStart;
            e.Handled = true;
            base.OnKeyPress(e);
        }

        /// <summary>
        /// Text is captured before the list closes; an exact match, searched from the start by the
        /// -1 index, is then selected, otherwise the captured text is written back.
        /// </summary>
        protected override void OnLeave(EventArgs e)
        {
            if (Items.Count > 0 && DroppedDown)
            {
                string sTxt = Text;
                int indx = FindStringExact(sTxt, -1);
                DroppedDown = false;

                if (indx >= 0) { SelectedIndex = indx; }
                else { Text = sTxt; }
            }

            base.OnLeave(e);
        }

        public virtual int Add(string item) { return Items.Add(item); }
    }
}
