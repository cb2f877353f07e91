/*
 * Keeps a list of JunkContact entries that can be looked up by entry and store ID, filtered by
 * junk type and processed state, and counted per junk type with how many are marked for deletion.
 * Most queries skip entries whose Processed flag is set, unless the caller asks otherwise. Filters
 * return new lists that hold the same JunkContact objects, so changes made through a filtered list
 * also show in Items. TSimilarContactsMergeOptions is a separate holder of four boolean flags.
 */
using System;
using System.Collections.Generic;

using System.Windows.Forms;
using Microsoft.Win32;

using JaldaRel.Licensing;

namespace DuplicateRemover
{
    class JunkContacts
    {
        const String dbgMODULENAME = "JunkContacts";

     
        List<JunkContact> m_lst;

        public JunkContacts()
        {
            m_lst = new List<JunkContact>();
        }
        /// <summary>
        /// Returns the internal list itself, not a copy, so callers that add or remove entries
        /// change this collection directly.
        /// </summary>
        public List<JunkContact> Items { get{return m_lst;} }

        /// <summary>
        /// Linear scan that returns the index of the first entry matching both IDs, or -1 if there
        /// is none; an empty list gives -1. Both IDs must match, so the same entry ID under another
        /// store is not found.
        /// </summary>
        public int Find(string sEntryID, string sStoreID)
        {
            for (int i = 0; i < m_lst.Count; ++i)
            {
                JunkContact t = m_lst[i];
                if (sEntryID == t.EntryID && sStoreID == t.StoreID)
                    return i;
            }

            return -1;
        }


        /// <summary>
        /// Ignores junk type and keeps only unprocessed entries, in list order.
        /// </summary>
        public List<JunkContact> RestrictUprocessed()
        {
            List<JunkContact> llRestr = new List<JunkContact>();

            foreach (JunkContact jc in m_lst)
            {
                if (!jc.Processed)
                    llRestr.Add(jc);
            }

            return llRestr;
        }

        public List<JunkContact> Restrict(EJunkContactType nType)
        {
            return Restrict(nType, true); //skip processed by default
        }

        public List<JunkContact> Restrict(EJunkContactType nType1, EJunkContactType nType2)
        {
            return Restrict(nType1, nType2, true); //skip processed by default
        }

        /// <summary>
        /// The test keeps an entry when skipping is off or the entry is unprocessed. For example,
        /// with bSkipProcessed true a processed NameOnly entry is dropped, and with false it is
        /// kept.
        /// </summary>
        public List<JunkContact> Restrict(EJunkContactType nType, bool bSkipProcessed)
        {
            List<JunkContact> llRestr = new List<JunkContact>();

            foreach (JunkContact jc in m_lst)
            {
                if (nType == jc.JunkType)
                {
                    if (!bSkipProcessed || !jc.Processed)
                        llRestr.Add(jc);
                }
            }

            return llRestr;
        }

        /// <summary>
        /// Same as the single-type filter, but an entry qualifies if its type equals either
        /// argument; passing the same type twice acts like the single-type form.
        /// </summary>
        public List<JunkContact> Restrict(EJunkContactType nType1, EJunkContactType nType2, bool bSkipProcessed)
        {
            List<JunkContact> llRestr = new List<JunkContact>();

            foreach (JunkContact jc in m_lst)
            {
                if (nType1 == jc.JunkType || nType2 == jc.JunkType)
                {
                    if (!bSkipProcessed || !jc.Processed)
                        llRestr.Add(jc);
                }
            }

            return llRestr;
        }

        public void GetStats(out int cNameOnly, out int cNameOnlyDelete,
            out int cPhoneOnly, out int cPhoneOnlyDelete,
            out int cEmailOnly, out int cEmailOnlyDelete,
            out int cOnlyOneOther, out int cOnlyOneOtherDelete,
            out int cOther, out int cOtherDelete,
            out int cEmpty, out int cEmptyDelete,
            bool bSkipProcessed)
        {
            // Out parameters must all be assigned before return, so every counter starts at zero
            // even when the list is empty.
            cNameOnly = 0;
            cNameOnlyDelete = 0;
            cPhoneOnly = 0;
            cPhoneOnlyDelete = 0;
            cEmailOnly = 0;
            cEmailOnlyDelete = 0;
            cOnlyOneOther = 0;
            cOnlyOneOtherDelete = 0;
            cOther = 0;
            cOtherDelete = 0;
            cEmpty = 0;
            cEmptyDelete = 0;

            foreach (JunkContact jc in m_lst)
            {
                if (bSkipProcessed && jc.Processed)
                    continue;

                switch (jc.JunkType)
                {
                    // NotJunk entries are not expected in this list; they trip the assertion and
                    // are left out of every count.
                    case EJunkContactType.NotJunk:
                        Globals.Log.Assert(false, "JunkContacts.GetStats", "123");
                        break;
                    case EJunkContactType.NameOnly:
                        ++cNameOnly;
                        // Each delete counter only grows alongside its total, so it never exceeds
                        // that total.
                        if (jc.Marked4Delete)
                            ++cNameOnlyDelete;
                        break;
                    case EJunkContactType.PhoneOnly:
                        ++cPhoneOnly;
                        if (jc.Marked4Delete)
                            ++cPhoneOnlyDelete;
                        break;
                    case EJunkContactType.EmailOnly:
                        ++cEmailOnly;
                        if (jc.Marked4Delete)
                            ++cEmailOnlyDelete;
                        break;
                    case EJunkContactType.OnlyOneOtherField:
                        ++cOnlyOneOther;
                        if (jc.Marked4Delete)
                            ++cOnlyOneOtherDelete;
                        break;
                    case EJunkContactType.OtherPossibleJunk:
                        ++cOther;
                        if (jc.Marked4Delete)
                            ++cOtherDelete;
                        break;
                    case EJunkContactType.EmptyJunk:
                        ++cEmpty;
                        if (jc.Marked4Delete)
                            ++cEmptyDelete;
                        break;

                    // Any other type value is asserted against and not counted.
                    default:
                        Globals.Log.Assert(false, "JunkContacts.GetStats", "129");
                        break;
                }
            }
        }

        /// <summary>
        /// Stops at the first marked entry that is not skipped; an empty list, or one where every
        /// marked entry is processed and skipped, returns false.
        /// </summary>
        public bool IsAnyMarked4Delete(bool bSkipProcessed = true)
        {
            foreach (JunkContact jc in m_lst)
            {
                if (bSkipProcessed && jc.Processed)
                    continue;

                if (jc.Marked4Delete)
                    return true;
            }

            return false;
        }

    }


    /// <summary>
    /// Flags default to false until a caller sets them; bInitialized is a plain field with no logic
    /// attached here.
    /// </summary>
    class TSimilarContactsMergeOptions
    {
        public bool bInitialized;
        public bool bOriginalFirstIsEmpty;
        public bool bOriginalLastIsEmpty;
        public bool bOriginalCompanyIsEmpty;
    }
}
