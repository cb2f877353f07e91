/*
 * Keeps a list of category names, all compared case-insensitively under the current culture. It
 * also keeps a Sorted flag that every adding or replacing method clears. Sort orders the list and
 * can drop duplicates that differ only in case, and Find uses a binary search only while the flag
 * is set. Static helpers split a text on the culture's list separator into trimmed, non-empty
 * names. GetMasterCategories builds a sorted, de-duplicated list from the category names of a
 * Redemption RDO session.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Globalization;

namespace DuplicateRemover
{
    internal class CCategories : IComparer<string>
    {
        private const string MODULENAME = "CCategories";
        /// <summary>
        /// Holds the names. After Add(string) they are trimmed and never empty, but the other add
        /// paths copy entries as given.
        /// </summary>
        private List<string> m_lst;

        public bool Sorted { get; private set; }

        public CCategories()
        {
            m_lst = new List<string>();
            Sorted = false;
        }

        /// <summary>
        /// Replaces this list's contents and Sorted flag with copies from the other list, so a
        /// later Find on this list searches the same way.
        /// </summary>
        public void CopyFrom(CCategories other)
        {
            m_lst.Clear();
            m_lst.AddRange(other.m_lst);
            Sorted = other.Sorted;
        }

        public int Count { get { return m_lst.Count; } }
        public string this[int index] //zero based
        {
            get { return m_lst[index]; }
            set { m_lst[index] = value; Sorted = false; }
        }

        public void Clear()
        {
            m_lst.Clear();
            Sorted = false;
        }
        /// <summary>
        /// Removing an item keeps the rest in order, so the Sorted flag stays as it was.
        /// </summary>
        public void Remove(int i) //zero-based
        {
            m_lst.RemoveAt(i);
        }

        public override string ToString()
        {
            return ToStringEx(/*Separator*/ListSeparator);
        }

        /// <summary>
        /// Puts the separator and one space before every item after the first. ["a", "b", "c"] with
        /// "," gives "a, b, c". An empty list gives an empty string.
        /// </summary>
        public string ToStringEx(string separator)
        {
            int n = m_lst.Count;
            string s = (n == 0) ? String.Empty : m_lst[0];
            for (int i = 1; i < n; i++)
            {
                s += String.Format("{0} {1}", separator, m_lst[i]);
            }
            return s;
        }

        /// <summary>
        /// Returns false for null or for a name that is empty after trimming. Otherwise it stores
        /// the trimmed name.
        /// </summary>
        public bool Add(string item)
        {
            if (item == null) return false;
            item = item.Trim();
            if (item.Length == 0) return false;

            m_lst.Add(item);
            Sorted = false;
            return true;
        }

        /// <summary>
        /// Copies the other list's entries as they are, with no trimming, and returns the other
        /// list's count.
        /// </summary>
        public int Add(CCategories other)
        {
            m_lst.AddRange(other.m_lst);
            Sorted = false;
            return other.m_lst.Count;
        }

        /// <summary>
        /// Returns how many items were really added. Null or blank entries are skipped through
        /// Add(string) and are not counted.
        /// </summary>
        public int Add(IEnumerable<string> collection)
        {
            int iCountBefore = m_lst.Count;
            foreach (string sItem in collection)
            {
                this.Add(sItem);
            }
            return m_lst.Count - iCountBefore;
        }

        //items - list of items separated by 'ListSeparator'
        //separator - different separator for items
        public int AddParse(string items, string separator = null)
        {
            string[] arSeparators = (!String.IsNullOrEmpty(separator)) ? new string[] { separator } : null;
            return AddParse( items, arSeparators);
        }

        /// <summary>
        /// Adds the parsed names and returns their count. The count is 0 when Parse returns null
        /// for blank input.
        /// </summary>
        public int AddParse(string items, string[] arSeparators)
        {
            string[] ar = Parse(items, arSeparators);
            int nCount = (ar != null) ? ar.Length : 0;
            for (int i = 0; i < nCount; i++)
            {
                m_lst.Add(ar[i]);
                Sorted = false;
            }
            return nCount;
        }

        /// <summary>
        /// Returns at once if the list is already Sorted, even when this call asks for duplicate
        /// removal that an earlier Sort(false) skipped. Duplicates are adjacent after sorting, so
        /// one pass removes every later copy. Example: ["b", "A", "a"] sorts to ["A", "a", "b"] or
        /// ["a", "A", "b"] and shrinks to two entries; which spelling survives depends on the sort
        /// order.
        /// </summary>
        public void Sort(bool bRemoveDups = true)
        {
            if (this.Sorted) return;

            if ( m_lst.Count >= 2 ) m_lst.Sort(this);
                
            int i, n;
            if (bRemoveDups)
            {
                i = 0;
                n = m_lst.Count; 
                while (i < n - 1)
                {
                    if (Compare(m_lst[i], m_lst[i + 1]) != 0) i++;
                    else
                    {
                        m_lst.RemoveAt(i + 1);
                        n--;
                    }
                }
            }

            Sorted = true;
        }

        /// <summary>
        /// The IComparer used by Sort, BinarySearch and the linear scan in Find, so all three agree
        /// on what counts as equal.
        /// </summary>
        public int Compare(string x, string y)
        {
            return String.Compare(x, y, /*ignoreCase*/true);
        }

        /// <summary>
        /// Searches from iFrom to the end. When Sorted, it uses BinarySearch, which returns a
        /// negative number other than -1 when the name is missing, so callers should test for a
        /// negative result. When iFrom is at or past the end it returns -1. When not Sorted, it
        /// returns the first match in a linear scan.
        /// </summary>
        public int Find(string item, int iFrom = 0)
        {
            if (Sorted) 
            {
                int n = m_lst.Count - iFrom;
                return (n > 0) ? m_lst.BinarySearch(iFrom, n, item, /*IComparer*/this) : -1;
            }

            for (int i = iFrom; i < m_lst.Count; i++)
            {
                if (this.Compare(m_lst[i], item) == 0) return i;
            }
            return -1;
        }

        /// <summary>
        /// Takes the current culture's list separator, or falls back to "," if reading it throws or
        /// gives an empty value.
        /// </summary>
        public static string ListSeparator
        {
            get
            {
                string separator = null;
                try 
                { 
                    separator = CultureInfo.CurrentCulture.TextInfo.ListSeparator;
                }
                catch { }
                if (!String.IsNullOrEmpty(separator)) return separator;
                return ","; 
            }
        }
        
        public static string[] Parse(string items, string separator) 
        {
            string[] arSeparators = (!String.IsNullOrEmpty(separator)) ? new string[] { separator } : null;
            return Parse(items, arSeparators);
        }

        /// <summary>
        /// Returns null for null or blank input, and also when every piece is blank after trimming.
        /// Example: " a ; ; b " with ";" is trimmed to "a ; ; b", split into ["a ", " ", " b"],
        /// trimmed to ["a", "", "b"], and compacted to ["a", "b"].
        /// </summary>
        public static string[] Parse(string items, string[] arSeparators)
        {
            if (items == null) return null;
            items = items.Trim();
            if (items.Length == 0) return null;

            // With no separators given, splitting falls back to the culture's list separator.
            if (arSeparators == null) arSeparators = new string[] { CCategories.ListSeparator };

            string[] ar = items.Split(arSeparators, StringSplitOptions.RemoveEmptyEntries);

            // remove empty items and Trim others
            int nCount = (ar != null) ? ar.Length : 0;
            int nNonEmptyCount = 0;
            for (int i = 0; i < nCount; i++)
            {
                ar[i] = ar[i].Trim();
                nNonEmptyCount += (ar[i].Length == 0) ? 0 : 1;
            }
            if (nNonEmptyCount != nCount)
            {
                string[] arNew = ((nNonEmptyCount > 0) ? new string[nNonEmptyCount] : null);
                for (int i = 0, k = 0; i < nCount; i++)
                {
                    if (ar[i].Length > 0) arNew[k++] = ar[i];
                }
                ar = arNew;
            }

            return ar;
        }

        public static CCategories GetMasterCategories( Redemption.RDOSession rdoSession )
        {
            // init
            CCategories lst = new CCategories();

            Redemption.RDOCategories cats = null;
            Redemption.IRDOCategory cat = null;
            try 
            {
                cats = rdoSession.Categories;
                // Redemption collections are indexed from 1. Each category object is released and
                // cleared in the loop, so the finally block only releases one left over by an
                // exception.
                for (int i = 1; i <= cats.Count; i++) 
                {
                    string name = null;

                    cat = cats[i];
                    name = cat.Name;

                    lst.Add(name);

                    Globals.ReleaseCOM(cat, true);
                    cat = null;
                }
                Globals.ReleaseCOM(cats, true);
            }
            catch (Exception e)
            {
                // On an error the names read so far are kept. They are still sorted and
                // de-duplicated below.
                Globals.Log.Error("CCategories.InitList", e);
            }
            finally
            {
                Globals.ReleaseCOM(cats, true);
                Globals.ReleaseCOM(cat, true);
            }

            lst.Sort(/*removeDups*/true);
            
            return lst;
        }
    }
}
