/*
 * Compares and merges data between two Redemption mail or contact items while duplicates are being
 * combined. Recipient lists are matched in both directions through a single-recipient search.
 * Bodies are split on an underscore divider line, and Item1 gains every part it lacks. Birthday
 * and anniversary dates are reconciled from their years. Phone numbers missing from Item1, judged
 * by their last seven digits, go into the first empty slot allowed by a fixed rule table. The
 * merge methods share Globals.Options.LogLevel, Globals.Log and MergeLogAction for reporting, and
 * the string-compare helpers at the end feed the phone merge.
 */
using System;
using System.Windows.Forms;
using Redemption;
using Microsoft.Win32;

namespace DuplicateRemover
{
    static partial class MergeDR
    {
        /// <summary>
        /// Returns the 1-based index of the first recipient in oRecipients that has the same type
        /// and matches, ignoring case. It returns 0 when none matches and -1 when any exception is
        /// raised. The caller must pass sName and sAddress already normalized, because each
        /// candidate is run through NormalizeRecipient before it is compared.
        /// </summary>
        static int FindRecipient(RDORecipients oRecipients, int nType, string sName, bool bResolved, string sAddress)
        {
            int nResult = 0;                                // -1: Error; 0: Not Found; <Number>: Found

            try
            {
                // RDORecipients is 1-based, so the loop runs from 1 through Count inclusive.
                for (int i = 1; i <= oRecipients.Count; i++)
                {
                    RDORecipient oRecipient = oRecipients.Item(i);
                    if (nType == oRecipient.Type)
                    {// recipient type is same
                        string oRecipientName = SafeString(oRecipient.Name);
                        string oRecipientAddress = SafeString(oRecipient.Address);
                        // Normalizing the candidate the same way the caller normalized its inputs
                        // keeps the comparison symmetric.
                        NormalizeRecipient(ref oRecipientName, ref oRecipientAddress);

                        // The address decides only when both the searched recipient and the
                        // candidate are resolved. If either side is unresolved, the names are
                        // compared instead. For example, a resolved search value against an
                        // unresolved candidate falls through to the name check.
                        if (bResolved && (oRecipient.Resolved))
                        {
                            // compare <Address>
                            if (StrComp(sAddress, oRecipientAddress, true) == 0)
                            {// <Address> is same (we compare Email-Addresses => there is no sense to make case-sensitive compare)
                                nResult = i;
                            }
                        }
                        else
                        {
                            // compare <Name>
                            if (StrComp(sName, oRecipientName, true) == 0)
                            {// <Name> is same (we compare Recipients-Names => case-insensitive compare)
                                nResult = i;
                            }
                        }
                    }
                    // Each COM recipient is released before the loop moves on, including the one
                    // that matched, so the caller gets only an index and never the object.
                    Globals.ReleaseCOM(oRecipient, true);
                    // The loop stops only after the release above, so that the matching recipient
                    // is released too.
                    if (nResult > 0)
                    {
                        break;
                    }
                }
            }
            catch (Exception E)
            {
                Globals.Log.Error("MergeDR.FindRecipient", E);
                // -1 keeps a failure apart from 0, which means not found. IsRecipientsFullyEquals_
                // turns each case into a different reason text.
                nResult = -1;
            }

            return nResult;
        }

        /// <summary>
        /// Clears sReason and runs the two-way comparison. On true, sReason ends empty. On false,
        /// it describes the first mismatch found or says "error".
        /// </summary>
        private static bool IsRecipientsFullyEquals(RDORecipients Recipients1, RDORecipients Recipients2, ref string sReason, rdoItemType dbgItemType)
        {
            sReason = "";
            return IsRecipientsFullyEquals_(Recipients1, Recipients2, ref sReason, dbgItemType, false);
        }

        /// <summary>
        /// With bSelfCall false, this first checks that each entry of Recipients2 exists in
        /// Recipients1, then calls itself with the lists swapped and bSelfCall true, so the
        /// recursion goes only one level deep. The reverse pass is needed: Recipients2={A,A}
        /// against Recipients1={A,B} passes the first pass, but B is not found in the reverse pass.
        /// </summary>
        private static bool IsRecipientsFullyEquals_(RDORecipients Recipients1, RDORecipients Recipients2, ref string sReason, rdoItemType dbgItemType, bool bSelfCall)
        {
            try
            {
                // Differing counts end the comparison before any recipient is fetched.
                if (Recipients1.Count != Recipients2.Count)
                {// different count of Recipients
                    sReason = "Recipients1.Count <> Recipients2.Count";
                    return false;
                }

                for (int i = 1; i <= Recipients2.Count; i++)
                {// for every Recipients_Item do
                    RDORecipient oRecipient = Recipients2.Item(i);

                    string oRecipientName = SafeString(oRecipient.Name);
                    bool bRecipientResolved = oRecipient.Resolved;
                    string oRecipientAddress = SafeString(oRecipient.Address);
                    int nRecipientType = oRecipient.Type;
                    // Both values are normalized before the search, because FindRecipient compares
                    // them with normalized candidates.
                    NormalizeRecipient(ref oRecipientName, ref oRecipientAddress);

                    // j < 0 means FindRecipient raised an exception, 0 means no match of the same
                    // type, and a positive value means a match.
                    int j = FindRecipient(Recipients1, nRecipientType, oRecipientName, bRecipientResolved, oRecipientAddress);
                    if (j < 0)
                    {// error ?
                        // dbgItemType is used only here, to turn the recipient type into readable
                        // text inside the reason.
                        sReason = "FindRecipient(Recipients,{" +
                            "Type=" + RecipientType2Str(nRecipientType, dbgItemType) + "," +
                            "Name=" + oRecipientName + "," +
                            "Resolved=" + (bRecipientResolved ? "true" : "false") + "," +
                            "Address=" + oRecipientAddress + "} is failed)";
                        return false;
                    }
                    if (j == 0)
                    {// not equal index is found
                        sReason = "Recipient{" +
                            "Type=" + RecipientType2Str(nRecipientType, dbgItemType) + "," +
                            "Name=" + oRecipientName + "," +
                            "Resolved=" + (bRecipientResolved ? "true" : "false") + "," +
                            "Address=" + oRecipientAddress + "} is not found in other recipients of same type";
                        return false;
                    }
                }

                // The reverse pass compares Recipients1 entries against Recipients2, so an entry
                // present only in Recipients1 is also caught.
                if (!bSelfCall)
                {
                    // do a little slower but consistent self call (to compare Recipients1(i)  with  Recipients2(i))
                    if (!IsRecipientsFullyEquals_(Recipients2, Recipients1, ref sReason, dbgItemType, true))
                    {// not equal indexes are found into self-call
                        return false;
                    }
                }
                sReason = "";
                return true;
            }
            catch (Exception E)
            {
                Globals.Log.Error("MergeDR.IsRecipientsFullyEquals_", E);
                // Any exception becomes a false result, and only the reason text "error" separates
                // it from a real mismatch.
                sReason = "error";
                return false;
            }
        }

        /// <summary>
        /// Appends to Item1's body each divider-separated part of Item2's body that Item1 lacks,
        /// and returns true when Item1.Body was changed. Item2 is never written. Exceptions are
        /// logged and rethrown to the caller.
        /// </summary>
        private static bool MergePropBody(RDOMail Item1, RDOMail Item2)
        {
            int nMaxLen;
            string sBody1 = "";
            string sBody2 = "";
            int nBodyLen1;
            int nBodyLen2 = 0;
            string sBody3 = "";

            try
            {
                // it is OK - we will play with log-data in this function
                nMaxLen = 256;
                if (Globals.Options.LogLevel >= JaldaRel.IO.Log.ELevel.Full)
                {
                    nMaxLen = 1024;
                }


                // Spaces, tabs, CR and LF are trimmed first, so a body of only whitespace counts
                // as empty and nothing is merged from it.
                sBody2 = SafeTrimEx(Item2.Body, " \t\r\n");
                nBodyLen2 = sBody2.Length;
                if (nBodyLen2 == 0)
                {// Body2 is empty - nothing to do
                    return false;
                }

                sBody1 = SafeTrimEx(Item1.Body, " \t\r\n");
                nBodyLen1 = sBody1.Length;
                // nBodyLen2 > 0 already holds here, because an empty Body2 returned above.
                if (nBodyLen1 == 0 && nBodyLen2 > 0)
                {// Body1 is emtpy and Body2 is not empty
                    if (Globals.Options.LogLevel < JaldaRel.IO.Log.ELevel.Average)
                    {
                        MergeLogAction("Body", EMergeLogAction.mlaSet);
                    }
                    else
                    {
                        // At Average level or above, the log shows up to nMaxLen characters,
                        // followed by "..." when the body is longer. For example, a 300-character
                        // body with nMaxLen 256 logs its first 256 characters plus "...".
                        MergeLogAction("Body", EMergeLogAction.mlaSet,
                            SafeSubstring(sBody2, 0, nMaxLen) +
                            (nBodyLen2 > nMaxLen ? "..." : ""));
                    }
                    // Item1 receives the trimmed Item2 text, not the raw property value.
                    Item1.Body = sBody2;
                    return true;
                }

                if (nBodyLen1 > 0 && nBodyLen2 > 0)
                {// both Body1 and Body2 are not empty
                    // Bodies that differ only in letter case count as equal, and nothing is
                    // merged.
                    if ((nBodyLen1 == nBodyLen2) && (StrComp(sBody1, sBody2, true) == 0))
                    {// Body1 = Body2
                        return false;
                    }

                    // Body1 <> Body2
                    string[] divider1 = null;
                    string[] Body1Parts = null;
                    string[] Body2Parts = null;

                    // A part boundary is a CRLF, a line of underscores and another CRLF. Text with
                    // no such line is treated as a single part.
                    divider1 = new string[] { "\r\n________________________________\r\n" };
                    bool bNotInBody1;

                    int nMergedBodyPartsCount = 0;
                    sBody3 = "";
                    // StringSplitOptions.None keeps empty parts. They are trimmed below and then
                    // skipped by the length check in the merge loop.
                    Body1Parts = sBody1.Split(divider1, StringSplitOptions.None);
                    for (int i1 = Body1Parts.GetLowerBound(0); i1 <= Body1Parts.GetUpperBound(0); i1++)
                    {
                        // Each part is trimmed so that blank lines around a divider do not make
                        // two equal parts compare as different.
                        Body1Parts[i1] = SafeTrimEx(Body1Parts[i1], " \t\r\n");
                    }
                    Body2Parts = sBody2.Split(divider1, StringSplitOptions.None);
                    for (int i1 = Body2Parts.GetLowerBound(0); i1 <= Body2Parts.GetUpperBound(0); i1++)
                    {
                        Body2Parts[i1] = SafeTrimEx(Body2Parts[i1], " \t\r\n");
                    }

                    // Example: Body1 "A<div>B" and Body2 "b<div>C". The part "b" matches "B"
                    // ignoring case, while "C" matches nothing, so sBody3 becomes the divider plus
                    // "C" and the count becomes 1.
                    for (int i = Body2Parts.GetLowerBound(0); i <= Body2Parts.GetUpperBound(0); i++)
                    {
                        if (Body2Parts[i].Length > 0)
                        {
                            bNotInBody1 = true;
                            for (int j = Body1Parts.GetLowerBound(0); j <= Body1Parts.GetUpperBound(0); j++)
                            {
                                // Each Body2 part is compared, ignoring case, with every Body1
                                // part. It is added only when none of them is equal.
                                if (StrComp(Body2Parts[i], Body1Parts[j], true) == 0)
                                {// Body-Parts are identical
                                    bNotInBody1 = false;
                                    break;
                                }
                            }

                            if (bNotInBody1)
                            {// this Body2-Part is not identical with any Body1-Part - we add it to Body1
                                // Each added part is prefixed with the same divider, so the merged
                                // body splits the same way in later merges.
                                sBody3 = sBody3 +
                                    "\r\n________________________________\r\n" +
                                    Body2Parts[i];
                                nMergedBodyPartsCount++;
                            }
                        }
                    }
                    // With no new parts, Item1 is left untouched and false is returned.
                    if (nMergedBodyPartsCount > 0)
                    {
                        if (Globals.Options.LogLevel < JaldaRel.IO.Log.ELevel.Average)
                        {
                            MergeLogAction("Body", EMergeLogAction.mlaMerge);
                        }
                        else
                        {
                            // sMergedBody is built from the trimmed Body1 and is used only for the
                            // log preview.
                            string sMergedBody = sBody1 + sBody3;
                            MergeLogAction("Body", EMergeLogAction.mlaMerge,
                                SafeSubstring(sBody1, 0, nMaxLen) +
                                    (nBodyLen1 > nMaxLen ? "..." : ""),
                                SafeSubstring(sBody2, 0, nMaxLen) +
                                    (nBodyLen2 > nMaxLen ? "..." : ""),
                                SafeSubstring(sMergedBody, 0, nMaxLen) +
                                    (sMergedBody.Length > nMaxLen ? "..." : ""),
                                "",
                                EMergeLogActionFlags.mlfForceMultiline);
                        }
                        // Appends to the current untrimmed Item1.Body rather than to sBody1, so
                        // Item1's existing text stays exactly as it was, with only the new parts
                        // added after it.
                        Item1.Body = Item1.Body + sBody3;
                        return true;
                    }
                }

                // Reached when both bodies are non-empty and each Item2 part already appears in
                // Item1.
                return false;
            }
            catch (Exception E)
            {
                Globals.Log.Error("MergeDR.MergePropBody", E);
                throw E;
            }
        }

        /// <summary>
        /// Treats null and "" the same. The phone merge uses it on values returned by ReadPhone.
        /// </summary>
        private static bool IsEmptyString(string s)
        {
            return String.IsNullOrEmpty(s);
        }

        /// <summary>
        /// Returns true when the named MAPI property on oItem has no value, meaning get_Fields
        /// returns null. The property tag is resolved on first use and cached on oPropInfo, so
        /// later calls for the same property skip GetIDsFromNames.
        /// </summary>
        private static bool IsEmptyMapiProp(RDOMail oItem, CCompareProperty oPropInfo)
        {
            // A MAPIPropTag of 0 marks a tag that has not been resolved yet. Once set, it is kept
            // on oPropInfo.
            if (oPropInfo.MAPIPropTag == 0)
            {// MAPI-Tag is not put into oPropInfo yet
                int nMAPIPropTag = oItem.GetIDsFromNames(oPropInfo.MAPINamedPropGUID, oPropInfo.MAPINamedPropID);
                if (nMAPIPropTag == 0)
                {// failed to get MAPI-Tag
                    // A 0 from GetIDsFromNames is treated as a failure and raised as an exception,
                    // not reported as an empty property.
                    throw new Exception("oItem.GetIDsFromNames failed for Prop.Key=" + oPropInfo.Key);
                }
                // The property type is ORed into the tag returned by GetIDsFromNames to form the
                // full tag that get_Fields reads.
                nMAPIPropTag |= oPropInfo.MAPINamedPropType;
                oPropInfo.MAPIPropTag = nMAPIPropTag;
            }

            return (oItem.get_Fields(oPropInfo.MAPIPropTag)) == null;
        }

        /// <summary>
        /// Decides whether Item1's date (dtDate1, passed by ref) should take Item2's year. dtDate1
        /// is replaced only when the result is mirOK. mirNone keeps Item1's date, and mirConflict
        /// reports dates that cannot be reconciled.
        /// </summary>
        private static EMergeItemsResult MergePropBirthdayOrAnniversary(ref DateTime dtDate1, DateTime dtDate2)
        {
            // A different day or month is always a conflict, whatever the years are.
            if ((dtDate1.Day != dtDate2.Day) || (dtDate1.Month != dtDate2.Month))
            {// dates are conflicting : Day or Month are different - leave Item1
                return EMergeItemsResult.mirConflict;
            }

            int y1 = dtDate1.Year;
            int y2 = dtDate2.Year;
            // yt is the current local year, so the outcome can change depending on when the merge
            // runs.
            int yt = DateTime.Today.Year;
            if (y1 == y2)
            {// dates are identical - nothing to do
                return EMergeItemsResult.mirNone;
            }

            // Years within two of each other count as the same date. For example, y1 = y2 + 2
            // gives a difference of 2, so Item1 is kept and nothing changes.
            if (y1 - y2 >= -2 && y1 - y2 <= 2)
            {// very closable dates  (+/- 2 years) - nothing to do
                return EMergeItemsResult.mirNone;
            }


            // If Item1's year is recent (within five years of today) and Item2's is at least ten
            // years back, Item2's date is taken. Example: y1 = yt-3 and y2 = yt-40 give mirOK, and
            // dtDate1 becomes dtDate2.
            if (y1 >= yt - 5 && y2 <= yt - 10)
            {// our year is younger than our today - 5 and another year is older than our today - 10 - it seems as another date is older (or junk)
                dtDate1 = dtDate2;
                return EMergeItemsResult.mirOK;
            }
            // This is the mirror case: Item1 already holds the older year, so it is kept.
            if (y2 >= yt - 5 && y1 <= yt - 10)
            {// another date is younger than our today - 5 and our year is older than our today - 10 - it seems as own date is older (or junk)
                return EMergeItemsResult.mirNone;
            }

            // Every other case is a conflict. Examples are two old years such as yt-20 and yt-30,
            // or a year between yt-9 and yt-6.
            return EMergeItemsResult.mirConflict;
        }

        /// <summary>
        /// Null is treated as "", so null and empty compare equal. The result follows
        /// String.Compare: 0 for equal, negative or positive for order, using the current culture.
        /// </summary>
        static int StrComp(string s1, string s2, bool bIgnoreCase)
        {// compare 's1' and 's2' (in case-sencitive mode depending on 'bIgnoreCase')
            return String.Compare((s1 == null ? "" : s1), (s2 == null ? "" : s2), bIgnoreCase);
        }

        /// <summary>
        /// Nulls become "", then the comparison mode decides how both strings are normalized before
        /// a String.Compare. Every mode except sceBinaryCompare ignores case. An unlisted mode
        /// throws.
        /// </summary>
        public static int StrCompEx(string s1, string s2, EStrCompEx nCompare)
        {
            if (s1 == null)
            {
                s1 = "";
            }

            if (s2 == null)
            {
                s2 = "";
            }

            switch (nCompare)
            {
                case EStrCompEx.sceBinaryCompare:
                    return String.Compare(s1, s2);
                case EStrCompEx.sceTextCompare:
                    return String.Compare(s1, s2, true);
                case EStrCompEx.sceTrimTextCompare:
                    // Only leading and trailing whitespace is ignored. Inner spacing still has to
                    // match.
                    return String.Compare(s1.Trim(), s2.Trim(), true);
                case EStrCompEx.sceHttpUrlCompare:
                    return String.Compare(StrCompEx_TrimHttpUrl(s1), StrCompEx_TrimHttpUrl(s2), true);
                case EStrCompEx.scePhone7Compare:
                    // Phones are compared by their last seven digits only. For example, "+1 555
                    // 123-4567" and "(555)1234567" both reduce to "1234567" and are equal.
                    return String.Compare(StrCompEx_TrimPhone7(s1), StrCompEx_TrimPhone7(s2), true);
                default:
                    throw new Exception("StrCompEx: Unknown compare method(" + nCompare.ToString() + ")");
            }
        }

        private static string StrCompEx_TrimHttpUrl(string sUrl)
        {
            sUrl = sUrl.Trim();
            // Backslashes become slashes first, so a trailing "\" is stripped along with trailing
            // "/".
            sUrl = sUrl.Replace("\\", "/");

            {
                string sPrefix = "http://www.";
                if (sUrl.StartsWith(sPrefix, StringComparison.OrdinalIgnoreCase))
                {
                    sUrl = sUrl.Substring(sPrefix.Length);
                }
                else
                {
                    sPrefix = "http://";
                    if (sUrl.StartsWith(sPrefix, StringComparison.OrdinalIgnoreCase))
                    {
                        sUrl = sUrl.Substring(sPrefix.Length);
                    }
                    else
                    {
                        sPrefix = "www.";
                        if (sUrl.StartsWith(sPrefix, StringComparison.OrdinalIgnoreCase))
                        {
                            sUrl = sUrl.Substring(sPrefix.Length);
                        }
                    }
                }
            }

            // Each pass removes one trailing '/'. i falls in step with the shrinking length and
            // stops at the first other character, so "a//" becomes "a" and "///" becomes "".
            for (int i = sUrl.Length - 1; i >= 0; i--)
            {
                if (sUrl[i] != '/')
                {
                    break;
                }
                sUrl = sUrl.Substring(0, sUrl.Length - 1);
            }

            return sUrl;
        }

        /// <summary>
        /// Collects digits from the right end and stops once seven are gathered, ignoring every
        /// non-digit. For example, "+1 (555) 123-4567" gives "1234567", while "12-34" gives "1234"
        /// because fewer than seven digits exist.
        /// </summary>
        public static string StrCompEx_TrimPhone7(string sPhone)
        {
            string sResult = "";

            sPhone = sPhone.Trim();
            for (int i = sPhone.Length - 1; i >= 0; i--)
            {
                if (Char.IsDigit(sPhone[i]))
                {
                    sResult = sPhone[i].ToString() + sResult;
                    if (sResult.Length == 7)
                    {
                        break;
                    }
                }
            }
            if (sResult.Length <= 0)
            {
                // A value with no digits is returned trimmed, so non-numeric entries still compare
                // by their text.
                return sPhone;
            }
            return sResult;
        }

        /// <summary>
        /// Both strings must be non-null. Their lengths must differ by exactly one, with the
        /// shorter one non-empty. Otherwise the result is false, for example for equal lengths or
        /// for "" against "a".
        /// </summary>
        private static bool StrOneMissChar(string s1, string s2)
        {// if 's1' and 's2' is identical except one missed character in any of them - return TRUE; otherwise - FALSE
            if (s2.Length != (s1.Length + 1) || s1.Length <= 0)
            {
                // The strings are swapped so that s1 is always the shorter one, and the loop below
                // can index s2 one position ahead of s1.
                if ((s1.Length == (s2.Length + 1)) && (s2.Length > 0))
                {
                    string ss = s1;
                    s1 = s2;
                    s2 = ss;
                }
                else
                {
                    return false;
                }
            }

            int i1 = 0;
            int i2 = 0;
            int nDifCount = 0;
            // On a mismatch, i1 is stepped back so the same s1 character is next compared with the
            // following s2 character, which skips one character of the longer string. The
            // comparison ignores case. Example: "abc" against "abxc" mismatches once at 'c' and
            // 'x', then 'c' matches 'c', so nDifCount is 1 and the result is true. For "abc"
            // against "xyzw", the second mismatch stops the loop and the result is false.
            do
            {
                if (Char.ToLower(s1[i1]) != Char.ToLower(s2[i2]))
                {
                    nDifCount++;
                    i1--;
                }
                i1++;
                i2++;
            } while (i1 < s1.Length && nDifCount < 2);

            if (nDifCount == 0)
            {// s1 = s2 except the last character of the longer one
                return true;
            }

            if (nDifCount == 1)
            {// s1 <> s2, but difference is one missed character only
                return true;
            }

            return false;
        }

        /// <summary>
        /// Copies Item2 phone numbers into Item1 without overwriting. For each Item2 slot, in
        /// rule-table order, a number whose last seven digits match no Item1 slot goes into the
        /// first empty slot in that key's candidate list. Numbers placed earlier in this call count
        /// as present, so a number found in two Item2 slots is added only once. Modified slots are
        /// written to Item1 only at the end, when the result is mirOK and the mode is not
        /// DetectOnly.
        /// </summary>
        private static EMergeItemsResult MergePropContactPhones(IContactProps Item1, IContactProps Item2, EMergeItemsMode nMode)
        {
            EMergeItemsResult nResult = EMergeItemsResult.mirNone;
            // Each key row lists the Item1 slots that can receive that Item2 slot's number, in
            // order of preference, and is ended by cppINVALID. The key list is ended by cppINVALID
            // as well. The arrays allow up to 30 keys and 10 candidates per row.
            EContactPhoneProp[] oKeysArray = new EContactPhoneProp[30];
            EContactPhoneProp[,] oRulesArray = new EContactPhoneProp[30, 10];
            string[] aList1 = null;
            string[] aList1b = null;
            bool[] aList1Modified = null;
            string[] aList2 = null;

            string sValue2;
            bool bOK;
            string sSlotValue1;
            string[] aResult = null;
            int i, j;

            // In DetectOnly mode, the placement logic runs in full, but set actions are not logged
            // and Item1 is never written. Conflicts are still logged.
            bool bLogUpdatePropsOnly = (nMode == EMergeItemsMode.DetectOnly);
            int PropsUpdateCount = 0;
            try
            {
                // init OriginalProp/PossibleProps rules
                i = 0;
                j = 0;
                // Each row starts with the key's own slot, then lists fallbacks. Most rows end
                // with Other as the last resort.
                oKeysArray[i] = EContactPhoneProp.cppPrimary;
                oRulesArray[i, j++] = EContactPhoneProp.cppPrimary;
                oRulesArray[i, j++] = EContactPhoneProp.cppBusiness;
                oRulesArray[i, j++] = EContactPhoneProp.cppBusiness2;
                oRulesArray[i, j++] = EContactPhoneProp.cppHome;
                oRulesArray[i, j++] = EContactPhoneProp.cppHome2;
                oRulesArray[i, j++] = EContactPhoneProp.cppOther;
                oRulesArray[i, j++] = EContactPhoneProp.cppINVALID;
                i++; j = 0;
                oKeysArray[i] = EContactPhoneProp.cppBusinessFax;
                oRulesArray[i, j++] = EContactPhoneProp.cppBusinessFax;
                oRulesArray[i, j++] = EContactPhoneProp.cppOtherFax;
                oRulesArray[i, j++] = EContactPhoneProp.cppINVALID;
                i++; j = 0;
                oKeysArray[i] = EContactPhoneProp.cppBusiness;
                oRulesArray[i, j++] = EContactPhoneProp.cppBusiness;
                oRulesArray[i, j++] = EContactPhoneProp.cppBusiness2;
                oRulesArray[i, j++] = EContactPhoneProp.cppOther;
                oRulesArray[i, j++] = EContactPhoneProp.cppINVALID;
                i++; j = 0;
                oKeysArray[i] = EContactPhoneProp.cppBusiness2;
                oRulesArray[i, j++] = EContactPhoneProp.cppBusiness2;
                oRulesArray[i, j++] = EContactPhoneProp.cppBusiness;
                oRulesArray[i, j++] = EContactPhoneProp.cppOther;
                oRulesArray[i, j++] = EContactPhoneProp.cppINVALID;
                i++; j = 0;
                oKeysArray[i] = EContactPhoneProp.cppCallback;
                oRulesArray[i, j++] = EContactPhoneProp.cppCallback;
                oRulesArray[i, j++] = EContactPhoneProp.cppOther;
                oRulesArray[i, j++] = EContactPhoneProp.cppINVALID;
                i++; j = 0;
                oKeysArray[i] = EContactPhoneProp.cppCar;
                oRulesArray[i, j++] = EContactPhoneProp.cppCar;
                oRulesArray[i, j++] = EContactPhoneProp.cppOther;
                oRulesArray[i, j++] = EContactPhoneProp.cppINVALID;
                i++; j = 0;
                oKeysArray[i] = EContactPhoneProp.cppCompany;
                oRulesArray[i, j++] = EContactPhoneProp.cppCompany;
                oRulesArray[i, j++] = EContactPhoneProp.cppOther;
                oRulesArray[i, j++] = EContactPhoneProp.cppINVALID;
                i++; j = 0;
                oKeysArray[i] = EContactPhoneProp.cppHomeFax;
                oRulesArray[i, j++] = EContactPhoneProp.cppHomeFax;
                oRulesArray[i, j++] = EContactPhoneProp.cppOtherFax;
                oRulesArray[i, j++] = EContactPhoneProp.cppINVALID;
                i++; j = 0;
                oKeysArray[i] = EContactPhoneProp.cppHome;
                oRulesArray[i, j++] = EContactPhoneProp.cppHome;
                oRulesArray[i, j++] = EContactPhoneProp.cppHome2;
                oRulesArray[i, j++] = EContactPhoneProp.cppOther;
                oRulesArray[i, j++] = EContactPhoneProp.cppINVALID;
                i++; j = 0;
                oKeysArray[i] = EContactPhoneProp.cppHome2;
                oRulesArray[i, j++] = EContactPhoneProp.cppHome2;
                oRulesArray[i, j++] = EContactPhoneProp.cppHome;
                oRulesArray[i, j++] = EContactPhoneProp.cppOther;
                oRulesArray[i, j++] = EContactPhoneProp.cppINVALID;
                i++; j = 0;
                oKeysArray[i] = EContactPhoneProp.cppISDN;
                oRulesArray[i, j++] = EContactPhoneProp.cppISDN;
                oRulesArray[i, j++] = EContactPhoneProp.cppOther;
                oRulesArray[i, j++] = EContactPhoneProp.cppINVALID;
                i++; j = 0;
                oKeysArray[i] = EContactPhoneProp.cppMobile;
                // A mobile number falls back to Primary before Other.
                oRulesArray[i, j++] = EContactPhoneProp.cppMobile;
                oRulesArray[i, j++] = EContactPhoneProp.cppPrimary;
                oRulesArray[i, j++] = EContactPhoneProp.cppOther;
                oRulesArray[i, j++] = EContactPhoneProp.cppINVALID;
                i++; j = 0;
                oKeysArray[i] = EContactPhoneProp.cppOtherFax;
                oRulesArray[i, j++] = EContactPhoneProp.cppOtherFax;
                oRulesArray[i, j++] = EContactPhoneProp.cppBusinessFax;
                oRulesArray[i, j++] = EContactPhoneProp.cppHomeFax;
                oRulesArray[i, j++] = EContactPhoneProp.cppINVALID;
                i++; j = 0;
                oKeysArray[i] = EContactPhoneProp.cppOther;
                // Other has no fallback, so an Other number can only go into Item1's empty Other
                // slot.
                oRulesArray[i, j++] = EContactPhoneProp.cppOther;
                oRulesArray[i, j++] = EContactPhoneProp.cppINVALID;
                i++; j = 0;
                oKeysArray[i] = EContactPhoneProp.cppPager;
                oRulesArray[i, j++] = EContactPhoneProp.cppPager;
                oRulesArray[i, j++] = EContactPhoneProp.cppOther;
                oRulesArray[i, j++] = EContactPhoneProp.cppINVALID;
                i++; j = 0;
                oKeysArray[i] = EContactPhoneProp.cppRadio;
                oRulesArray[i, j++] = EContactPhoneProp.cppRadio;
                oRulesArray[i, j++] = EContactPhoneProp.cppOther;
                oRulesArray[i, j++] = EContactPhoneProp.cppINVALID;
                i++; j = 0;
                oKeysArray[i] = EContactPhoneProp.cppAssistant;
                oRulesArray[i, j++] = EContactPhoneProp.cppAssistant;
                oRulesArray[i, j++] = EContactPhoneProp.cppOther;
                oRulesArray[i, j++] = EContactPhoneProp.cppINVALID;
                i++; j = 0;
                oKeysArray[i] = EContactPhoneProp.cppTelex;
                oRulesArray[i, j++] = EContactPhoneProp.cppTelex;
                oRulesArray[i, j++] = EContactPhoneProp.cppOther;
                oRulesArray[i, j++] = EContactPhoneProp.cppINVALID;
                i++; j = 0;
                oKeysArray[i] = EContactPhoneProp.cppTTYTDD;
                oRulesArray[i, j++] = EContactPhoneProp.cppTTYTDD;
                oRulesArray[i, j++] = EContactPhoneProp.cppOther;
                oRulesArray[i, j++] = EContactPhoneProp.cppINVALID;
                i++; j = 0;
                // i now equals the number of keys. The cppINVALID here stops the main loop, and i
                // sizes the per-slot arrays.
                oKeysArray[i] = EContactPhoneProp.cppINVALID;

                // init arrays
                aList1 = new string[i];
                // aList1b keeps Item1's original values for conflict logs. aList1Modified marks
                // which slots must be written back.
                aList1b = new string[i];
                aList1Modified = new bool[i];
                aList2 = new string[i];
                aResult = new string[i];
                for (i = 0; i <= aList1.GetUpperBound(0); i++)
                {
                    EContactPhoneProp nContactPhoneProp = (EContactPhoneProp)i;

                    aList1[i] = Item1.ReadPhone(nContactPhoneProp);
                    aList1Modified[i] = false;
                    aList1b[i] = aList1[i];
                    aList2[i] = Item2.ReadPhone(nContactPhoneProp);
                }

                // main loop
                i = oKeysArray.GetLowerBound(0);
                while (i <= oKeysArray.GetUpperBound(0))
                {
                    if (oKeysArray[i] == EContactPhoneProp.cppINVALID)
                    {// final of list
                        break;
                    }

                    // sValue2 is Item2's number in the key's own slot. Empty values are skipped.
                    sValue2 = aList2[(int)oKeysArray[i]];
                    aResult[(int)oKeysArray[i]] = "";
                    if (!IsEmptyString(sValue2))
                    {// Item2 has '<Array>'-property
                        // check is '<Array>'-value is already present in Item1 (comparing by 7 last digits)
                        bOK = true;
                        // The search covers every Item1 slot, not only the candidate slots, so a
                        // number already stored under any label is not added again.
                        for (j = aList1.GetLowerBound(0); j <= aList1.GetUpperBound(0); j++)
                        {
                            if (StrCompEx(aList1[j], sValue2, EStrCompEx.scePhone7Compare) == 0)
                            {
                                bOK = false;
                                break;
                            }
                        }

                        int nUpdSubArrayIndex = -1;
                        if (bOK)
                        {// '<Array>'-value is absent into Item1 - find place for new value
                            // The loop records the first empty candidate, then keeps going to
                            // build aResult, which lists every candidate and its current value for
                            // the log. Example: for key Business, with Item1 Business="555 1234"
                            // and Business2 and Other empty, nUpdSubArrayIndex becomes 1 and the
                            // number goes into Business2.
                            for (j = oRulesArray.GetLowerBound(1); j <= oRulesArray.GetUpperBound(1); j++)
                            {
                                if (oRulesArray[i, j] == EContactPhoneProp.cppINVALID)
                                {
                                    break;
                                }

                                sSlotValue1 = aList1[(int)oRulesArray[i, j]];
                                // The rule text takes the form Name("value"), joined by ", ".
                                // Below, " <- Key("value")" is appended, showing the source slot.
                                aResult[(int)oKeysArray[i]] = aResult[(int)oKeysArray[i]] +
                                    (j == oRulesArray.GetLowerBound(1) ? "" : ", ") +
                                    ContactPhoneProp2Str(oRulesArray[i, j]) + "(\"" + sSlotValue1 + "\")";
                                if (IsEmptyString(sSlotValue1))
                                {
                                    if (nUpdSubArrayIndex == -1)
                                    {
                                        nUpdSubArrayIndex = j;    // j-index will be used to update Item1
                                    }
                                }
                            }
                        }

                        aResult[(int)oKeysArray[i]] = aResult[(int)oKeysArray[i]] +
                            " <- " + ContactPhoneProp2Str(oKeysArray[i]) + "(\"" + sValue2 + "\")";

                        if (bOK)
                        {
                            if (nUpdSubArrayIndex == -1)
                            {// conflicting situation
                                MergeLogAction("Phones", EMergeLogAction.mlaConflict,
                                    ContactPhones2Str(aList1b), ContactPhones2Str(aList2), ContactPhones2Str(aList1),
                                    "not enough empty props; rule={" + aResult[(int)oKeysArray[i]] + "}",
                                    EMergeLogActionFlags.mlfForceMultiline);
                                if (nMode == EMergeItemsMode.MergeSkipConflicts)
                                {
                                    // This keeps mirOK only if an earlier key already placed a
                                    // number (the dropped one is left out); else mirNone until a
                                    // later successful placement sets the result to mirOK.
                                    nResult = (PropsUpdateCount > 0) ? EMergeItemsResult.mirOK : EMergeItemsResult.mirNone;
                                }
                                else
                                {
                                    // In modes other than MergeSkipConflicts, one number with no
                                    // free slot makes the whole phone merge a conflict. Processing
                                    // stops, and because nResult is not mirOK, no earlier
                                    // placement is written.
                                    nResult = EMergeItemsResult.mirConflict;
                                    break;
                                }
                            }
                            else
                            {// update prop
                                // Set actions are logged only outside DetectOnly. Conflicts above
                                // are logged in every mode.
                                if (!bLogUpdatePropsOnly)
                                {
                                    MergeLogAction("Phones." + ContactPhoneProp2Str(oRulesArray[i, nUpdSubArrayIndex], true), EMergeLogAction.mlaSet,
                                        sValue2, "Rule={" + aResult[(int)oKeysArray[i]] + "} ", null,
                                        "",
                                        EMergeLogActionFlags.mlfDontQuoteV2);
                                }
                                // j is reused to hold the enum index of the chosen target slot.
                                j = (int)oRulesArray[i, nUpdSubArrayIndex];
                                // The placed value goes into aList1 at once, so later keys see
                                // this slot as taken and count its number in the duplicate check.
                                aList1[j] = sValue2;
                                aList1Modified[j] = true;
                                PropsUpdateCount++;
                                aResult[j] = aResult[(int)oKeysArray[i]];
                                nResult = EMergeItemsResult.mirOK;
                            }
                        }
                    }

                    i++;
                }

                // With MergeSkipConflicts, placements made before or after a skipped conflict are
                // still written, as long as the final result is mirOK.
                if ((nResult == EMergeItemsResult.mirOK) && (!bLogUpdatePropsOnly))
                {// update Item1 properties
                    i = aList1.GetLowerBound(0);
                    while (i <= aList1.GetUpperBound(0))
                    {
                        if (aList1Modified[i])
                        {
                            // Only slots changed during this merge are written, and untouched
                            // Item1 slots are not rewritten.
                            Item1.WritePhone((EContactPhoneProp)i, aList1[i]);
                        }
                        i++;
                    }
                }
            }
            catch (Exception E)
            {
                Globals.Log.Error("MergeDR.MergePropContactPhones", E);
                nResult = EMergeItemsResult.mirError;
                throw E;
            }

            return nResult;
        }

        /// <summary>
        /// Returns the trimmed name used in rule texts and phone lists.
        /// </summary>
        private static string ContactPhoneProp2Str(EContactPhoneProp nProp)
        {// translate 'EContactPhoneProp' token to property-name-string
            return ContactPhoneProp2Str(nProp, false);
        }
        /// <summary>
        /// With bAligned true, the name is padded to 11 characters for column-aligned logs, as in
        /// the Phones.&lt;name&gt; set entries. A value with no case returns "Unknown" followed by
        /// its enum name.
        /// </summary>
        private static string ContactPhoneProp2Str(EContactPhoneProp nProp, bool bAligned)
        {// translate 'EContactPhoneProp' token to property-name-string
            string sResult = "";

            switch (nProp)
            {
                case EContactPhoneProp.cppAssistant:
                    sResult = "Assistant  ";
                    break;
                case EContactPhoneProp.cppBusiness:
                    sResult = "Business   ";
                    break;
                case EContactPhoneProp.cppBusiness2:
                    sResult = "Business2  ";
                    break;
                case EContactPhoneProp.cppBusinessFax:
                    sResult = "BusinessFax";
                    break;
                case EContactPhoneProp.cppCallback:
                    sResult = "Callback   ";
                    break;
                case EContactPhoneProp.cppCar:
                    sResult = "Car        ";
                    break;
                case EContactPhoneProp.cppCompany:
                    sResult = "Company    ";
                    break;
                case EContactPhoneProp.cppHome:
                    sResult = "Home       ";
                    break;
                case EContactPhoneProp.cppHome2:
                    sResult = "Home2      ";
                    break;
                case EContactPhoneProp.cppHomeFax:
                    sResult = "HomeFax    ";
                    break;
                case EContactPhoneProp.cppISDN:
                    sResult = "ISDN       ";
                    break;
                case EContactPhoneProp.cppMobile:
                    sResult = "Mobile     ";
                    break;
                case EContactPhoneProp.cppOther:
                    sResult = "Other      ";
                    break;
                case EContactPhoneProp.cppOtherFax:
                    sResult = "OtherFax   ";
                    break;
                case EContactPhoneProp.cppPager:
                    sResult = "Pager      ";
                    break;
                case EContactPhoneProp.cppPrimary:
                    sResult = "Primary    ";
                    break;
                case EContactPhoneProp.cppRadio:
                    sResult = "Radio      ";
                    break;
                case EContactPhoneProp.cppTelex:
                    sResult = "Telex      ";
                    break;
                case EContactPhoneProp.cppTTYTDD:
                    sResult = "TTYTDD     ";
                    break;
                default:
                    sResult = "Unknown" + nProp.ToString();
                    break;
            }

            if (!bAligned)
            {
                sResult = sResult.Trim();
            }

            return sResult;
        }

        /// <summary>
        /// Builds "Name=value;" for each slot with a non-empty value, in enum order. For example,
        /// Business "555" and Mobile "777" give "Business=555;Mobile=777;". The array index is
        /// taken as the phone slot.
        /// </summary>
        private static string ContactPhones2Str(string[] arValues)
        {
            string sResult = "";

            for (int i = arValues.GetLowerBound(0); i <= arValues.GetUpperBound(0); i++)
            {
                if (arValues[i].Length > 0)
                {
                    sResult = sResult + ContactPhoneProp2Str((EContactPhoneProp)i) + "=" + arValues[i] + ";";
                }
            }

            return sResult;
        }

        /// <summary>
        /// Both wrappers call MergePropContactPhones_ReadWrite_: a read passes true and a null
        /// value, and a write passes false with sValue.
        /// </summary>
        private static string MergePropContactPhones_Read(RDOContactItem oItem, EContactPhoneProp nProp)
        {
            return MergePropContactPhones_ReadWrite_(oItem, nProp, true, null);
        }

        private static void MergePropContactPhones_Write(RDOContactItem oItem, EContactPhoneProp nProp, string sValue)
        {
            MergePropContactPhones_ReadWrite_(oItem, nProp, false, sValue);
        }

    } // MergeDR static class
} // DuplicateRemover namespace
