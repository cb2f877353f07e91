/*
 * Provides a phone-number combo box that matches typed input against stored numbers either by
 * their text or by their digits alone. Each entry keeps the number as given plus a digits-only
 * copy. SetItems loads a collection sorted by digits, then by text ignoring case. On each key
 * press FindPhone picks an entry by priority, the list opens on it, and the selection covers the
 * part the user has not typed yet. When the match came from digits, FirstUnequalAfterLastDigit
 * works out where the untyped part starts.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace DuplicateRemover
{
    /////////////////////////////////////////////////////////////////////////////
    // ACComboBoxPhone

    class ACComboBoxPhone : ACComboBox
    {
        private const string dbgMODULENAME = "ACComboBoxPhone";

        /// <summary>
        /// ToString returns the number as given, so that is what the list shows; sPhoneDigits is
        /// kept so digit matching does not rebuild it on every search.
        /// </summary>
        private class TPhone
        {
            public string sPhone;
            public string sPhoneDigits;
            public TPhone(string sPhone, string sPhoneDigits)
            {
                this.sPhone = sPhone;
                this.sPhoneDigits = sPhoneDigits;
            }
            public override string ToString()
            {
                return sPhone;
            }
        }

        /////////////////////////////////////////////////////////////////////////

        private static string GetPhoneDigits(string sPhone)
        {
            // Keeps digits only, so "+1 (555) 123-45" gives "155512345"; input without digits
            // gives an empty string.
            char[] arrDigits = new char[sPhone.Length+1];
            int nIndex = 0;
            for (int i = 0; i < sPhone.Length; i++)
            {
                char ch = sPhone[i];
                if (char.IsDigit(ch))
                {
                    arrDigits[nIndex] = ch;
                    nIndex++;
                }
            }
            if (nIndex != 0)
                return new string(arrDigits, 0, nIndex);
            return string.Empty;
        }
 
        public override int Add(string sPhone)
        {
            // Each added number stores its digits-only form beside the text.
            return base.Items.Add(new TPhone(sPhone, GetPhoneDigits(sPhone)));
        }

        public override void SetItems(AutoCompleteStringCollection colItems)
        {
            // The list is cleared first, so a null or empty collection leaves it empty.
            base.Items.Clear();
            if ((colItems != null) && (colItems.Count > 0))
            {
                List<string> colPhones = new List<string>(colItems.Count);
                for (int i = 0; i < colItems.Count; i++)
                    colPhones.Add(colItems[i]);
                // Sorting makes "first match" in FindPhone mean the lowest entry in this order.
                colPhones.Sort(SetItems_ComparePhones);

                for (int i = 0; i < colPhones.Count; i++)
                    this.Add(colPhones[i]);
            }
        }

        private int SetItems_ComparePhones(string sPhone1, string sPhone2)
        {
            int nResult;
            string sDigits1 = GetPhoneDigits(sPhone1);
            string sDigits2 = GetPhoneDigits(sPhone2);
            // Numbers without digits compare by text ignoring case; otherwise digits decide, so
            // "555-12" comes before "(555) 13" because "55512" is less than "55513", and an empty
            // digit string sorts before any other.
            if ((sDigits1.Length == 0) && (sDigits2.Length == 0))
                nResult = string.Compare(sPhone1, sPhone2, true);
            else
            {
                nResult = string.Compare(sDigits1, sDigits2);
                if (nResult == 0)
                    nResult = string.Compare(sPhone1, sPhone2, true);
            }
            return nResult;
        }

        /////////////////////////////////////////////////////////////////////////

        private int FindPhone(string sPhone, out bool bFoundByText, out bool bExact)
        {
            // Scans every entry and keeps the first hit in four classes: an exact text match, a
            // text prefix, an exact digit match and a digit prefix.
            string sPhoneDigits = GetPhoneDigits(sPhone);
            int nFoundText_Exact = -1;
            int nFoundText = -1;
            int nFoundDigits_Exact = -1;
            int nFoundDigits = -1;

            bFoundByText = false;
            bExact = false;
            // Empty input matches nothing.
            if (sPhone.Length == 0)
                return -1;

            for (int i = 0; i < base.Items.Count; i++)
            {
                TPhone ph = (TPhone)(base.Items[i]);
                // Text matching ignores case; an exact-length match ends the scan, because nothing
                // can outrank it.
                if ((sPhone.Length > 0) && (ph.sPhone.StartsWith(sPhone, StringComparison.OrdinalIgnoreCase)))
                {
                    if (ph.sPhone.Length == sPhone.Length)
                    {
                        if (nFoundText_Exact != -1)
                            break;
                        nFoundText_Exact = i;
                        break;
                    }
                    else
                    {
                        if (nFoundText == -1)
                            nFoundText = i;
                    }
                }
                // Digit matching runs only when the input has digits, so "5551" finds "555-1234"
                // through "5551234".
                if ((sPhoneDigits.Length > 0) && (ph.sPhoneDigits.StartsWith(sPhoneDigits)))
                {
                    if (ph.sPhoneDigits.Length == sPhoneDigits.Length)
                    {
                        if (nFoundDigits_Exact == -1)
                            nFoundDigits_Exact = i;
                    }
                    else
                    {
                        if (nFoundDigits == -1)
                            nFoundDigits = i;
                    }
                }
            }
            // Priority order is exact text, then text prefix, then exact digits, then digit
            // prefix; bFoundByText and bExact report which class won.
            if (nFoundText_Exact != -1)
            {
                bFoundByText = true;
                bExact = true;
                return nFoundText_Exact;
            }
            if (nFoundText != -1)
            {
                bFoundByText = true;
                bExact = false;
                return nFoundText;
            }
            if (nFoundDigits_Exact != -1)
            {
                bFoundByText = false;
                bExact = true;
                return nFoundDigits_Exact;
            }
            if (nFoundDigits != -1)
            {
                bFoundByText = false;
                bExact = false;
                return nFoundDigits;
            }

            return -1;
        }

        /////////////////////////////////////////////////////////////////////////

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            // Control characters return at once and keep default handling.
            if (char.IsControl(e.KeyChar))
                return;

            // The search uses the text before the caret plus the new character, discarding any
            // selected tail.
            string sEntered = Text.Substring(0, SelectionStart) + e.KeyChar.ToString();

            bool bFoundByText;
            bool bExact;
            int nFound = FindPhone(sEntered, out bFoundByText, out bExact);

            if (nFound == -1)
                return;

            DroppedDown = true;
            base.SelectedIndex = nFound;
            // Text is read after SelectedIndex is set, so it holds the chosen number.
            string sText = Text;
            // A text match begins with the entered text, so the untyped part starts at its length;
            // a digit match needs the digit alignment instead.
            if (bFoundByText)
                SelectionStart = sEntered.Length;
            else
                SelectionStart = FirstUnequalAfterLastDigit(sEntered, sText);
            SelectionLength = sText.Length - SelectionStart;

            // The key press is marked handled before ComboBox_OnKeyPress is called.
            e.Handled = true;
            ComboBox_OnKeyPress(e);
        }

        private static int FirstUnequalAfterLastDigit(string sTextEntered, string sTextAuto)
        {
            // Finds the last digit of the entered text and the matching digit by count in the
            // completed text, then returns the first index after it where the two differ ignoring
            // case.
            int nDigits = 0;
            int nLastDigit = 0;
            int nLastDigitInAuto = 0;
            for (int i = 0; i < sTextEntered.Length; i++)
            {
                if (char.IsDigit(sTextEntered[i]))
                {
                    nLastDigit = i;
                    nDigits++;
                }
            }

            // Entered text without digits gives 0, which selects the whole completed text.
            if (nDigits == 0)
            {
                Globals.Log.Assert(false, "ACComboBoxPhone.FirstUnequalAfterLastDigit", "523");
                return 0;
            }

            for (int i = 0; i < sTextAuto.Length; i++)
            {
                if (char.IsDigit(sTextAuto[i]))
                {
                    nLastDigitInAuto = i;
                    nDigits--;
                    if (nDigits == 0)
                        break;
                }
            }

            // A completed text with fewer digits than the entered text also gives 0.
            if (nDigits != 0)
            {
                Globals.Log.Assert(false, "ACComboBoxPhone.FirstUnequalAfterLastDigit", "542");
                return 0;
            }

            // For entered "5551" and completed "555-1234", four digits end at index 3 and 4; the
            // entered text then runs out, so 5 is returned and "234" is selected.
            for (; ; )
            {
                nLastDigit++;
                nLastDigitInAuto++;
                if (nLastDigitInAuto >= sTextAuto.Length)
                    return sTextAuto.Length;
                if (nLastDigit >= sTextEntered.Length)
                    return nLastDigitInAuto;
                if (char.ToLower(sTextEntered[nLastDigit]) != char.ToLower(sTextAuto[nLastDigitInAuto]))
                    return nLastDigitInAuto;
            }
        }
    }
}
