/*
 * Merges two similar Redemption contact items by calling MergeContacts in MergeSkipConflicts mode,
 * after zeroing both items' internet codepage, and returns the merge result. Any exception is
 * logged, and the result stays mirError unless the merge had already returned.
 */
using System;
using System.Windows.Forms;
using JaldaRel.IO;
using Redemption;

namespace DuplicateRemover
{
    static partial class MergeDR
    {
        //*************************************************
        // merge logging
        //*************************************************
        private static bool m_bMergeLogBody;

        /// <summary>
        /// Reset to an empty string at the start of each MergeSimilars call.
        /// </summary>
        public static String g_sLastMergeLog;

        public static EMergeItemsResult MergeSimilars(RDOContactItem Item1, RDOContactItem Item2, TSimilarContactsMergeOptions options)
        {
            // This remains the returned value if MergeContacts throws or is never reached.
            EMergeItemsResult mResult = EMergeItemsResult.mirError;
            string sMergeLog = null;

            Globals.Log.Assert(options != null, "MergeDR.MergeSimilars", "0");

            g_sLastMergeLog = "";
            m_nMergeLogLevel = Log.ELevel.Min;
            try
            {
                // set normal CP
                int nSaveCP_1 = Item1.InternetCodepage;
                int nSaveCP_2 = Item2.InternetCodepage;
                // Both codepages are set to zero before the merge; only Item2's saved value is
                // written back afterward.
                Item1.InternetCodepage = 0;
                Item2.InternetCodepage = 0;

                mResult = MergeContacts(Item1, Item2, EMergeItemsMode.MergeSkipConflicts, options, out sMergeLog);
                Item2.InternetCodepage = nSaveCP_2;
            }
            catch (Exception e)
            {
                // The exception is logged and swallowed, so the caller gets mResult as it was last
                // set.
                Globals.Log.Error("MergeDR.MergeSimilars", e);
            }
            return mResult;
        }
    }
}
