/*
 * Merges properties of a duplicate item (Item2) into an original item (Item1) through Redemption
 * RDO objects: attachments and contact photo, companies, categories, contact links, reminders and
 * recipients. Each MergeProp method only adds to or adjusts Item1 where it lacks or differs from
 * Item2, records every change through MergeLogAction, and returns whether Item1 changed.
 * Separator-delimited text lists go through EnsureStringListSeparator, which turns commas and
 * semicolons into Globals.ListSeparator, and then through MergePropStrList for a case-insensitive
 * union. Attachment merging relies on Globals.CompareLib's comparison matrix, which must be
 * created, given both items with the original first, built, queried and then deleted.
 */
using System;

using Redemption;

namespace DuplicateRemover {

    static internal partial class MergeDR {
        /// <summary>
        /// Copies into Item1 each attachment that the CompareLib matrix reports as present only in
        /// Item2, and for contacts also Item2's photo when Item1 has none. Returns true only if at
        /// least one copy succeeded. Every exit path, including errors and the goto jumps, passes
        /// through Finished, which closes any opened IMessage pointers, deletes the matrix and
        /// releases both stores.
        /// </summary>
        static private Boolean MergePropAttachments(RDOMail Item1, RDOMail Item2) {

        // Counts successful attachment and photo copies; the method's result is c > 0, so failed
        // copies never make it report a change.
        int c = 0;
        // The raw IMessage pointers are opened only when the first attachment actually needs
        // copying, so items with nothing to copy never open them; IntPtr.Zero means not yet
        // opened.
        IntPtr pIMessage1 = new IntPtr(0);
        IntPtr pIMessage2 = new IntPtr(0);
        IRDOStore rdoStore1 = null;
        IRDOStore rdoStore2 = null;
        try
        {
            bool bIsContact = false;
            // Photo-consistent matrix handling is only requested for contacts on Outlook version
            // 11 or later. Older versions always use cmcfNone.
            if (Globals.OutlookVersion >= 11)
            {
                string sMessageClass = SafeString(Item1.MessageClass);
                // Matches the class "IPM.Contact" exactly or any class starting with
                // "IPM.Contact." in any case, so "IPM.Contact.Custom" counts as a contact but
                // "IPM.ContactX" does not.
                bIsContact = StrComp(sMessageClass, "IPM.Contact", true) == 0 || sMessageClass.IndexOf("IPM.Contact.", StringComparison.OrdinalIgnoreCase) == 0;
            }

            CCompareProperties oProperties = new CCompareProperties();
            // The matrix is created from this property set, which here holds only Subject with tag
            // PR_SUBJECT.
            oProperties.Add("Subject", false, "Subject").MAPIPropTag = Props.PR_SUBJECT;

                    // Any failure from here on jumps to Finished, so Matrix_Delete and the store
                    // releases still run even when the matrix was never fully filled.
                    if (!Globals.CompareLib.Matrix_Create(Wizard.fp.RdoSession, oProperties, bIsContact ? ECmpMatrixCreateFlags.cmcfContactItem : ECmpMatrixCreateFlags.cmcfNone))
                    {
                        Globals.Log.Error("MergeDR.MergePropAttachments", 0, "Matrix_Create2 failed");
                        goto Finished;
                    }

                    rdoStore1 = Item1.Store;
                    // The original is added first and the duplicate second; the 1 and 2 passed to
                    // Matrix_AttachValue and Matrix_ItemPhotoAttachIndex below rely on this order.
                    if (!Globals.CompareLib.Matrix_Add(Item1.EntryID, rdoStore1.EntryID))
                    {
                        Globals.Log.Error("MergeDR.MergePropAttachments", 0, "Matrix_Add(original) failed");
                        goto Finished;
                    }

                    rdoStore2 = Item2.Store;
                    if (!Globals.CompareLib.Matrix_Add(Item2.EntryID, rdoStore2.EntryID))
                    {
                        Globals.Log.Error("MergeDR.MergePropAttachments", 0, "Matrix_Add(duplicate) failed");
                        goto Finished;
                    }

                    // Must run after both Matrix_Add calls and before any Matrix_Attach query,
                    // since those read the built matrix.
                    Globals.CompareLib.Matrix_BuildAttachMatrix();

            TAttachInfo tAttach = null;
                    // Attachment positions are 1-based, and the count is re-read on every pass
                    // through the loop.
                    for (int nAttach = 1; nAttach <= Globals.CompareLib.Matrix_AttachCount(); nAttach++)
                    {
                        // A zero for item 1 means the original has no match for this attachment;
                        // the assert expects the duplicate to have it. Attachments both items
                        // share are skipped, so no attachment is copied twice.
                        if (Globals.CompareLib.Matrix_AttachValue(1, nAttach) == 0)
                        {
                            Globals.Log.Assert(Globals.CompareLib.Matrix_AttachValue(2, nAttach) != 0, "MergeDR.MergePropAttachments", "MatrixAttachValue(2, iAttach) <> 0");

                            // Opening is lazy: the first attachment to copy opens each pointer,
                            // later ones reuse it. Failing to open either pointer abandons the
                            // remaining attachments.
                            if (pIMessage1 == IntPtr.Zero)
                            {
                                pIMessage1 = Globals.CompareLib.GetIMessage(Item1);
                                if (pIMessage1 == IntPtr.Zero)
                                {
                                    Globals.Log.Error("MergeDR.MergePropAttachments", 0, "cant get IMessage from original");
                                    goto Finished;
                                }
                            }
                            if (pIMessage2 == IntPtr.Zero)
                            {
                                pIMessage2 = Globals.CompareLib.GetIMessage(Item2);
                                if (pIMessage2 == IntPtr.Zero)
                                {
                                    Globals.Log.Error("MergeDR.MergePropAttachments", 0, "cant get IMessage from duplicate");
                                    goto Finished;
                                }
                            }

                            tAttach = Globals.CompareLib.Matrix_AttachInfo(nAttach);
                            // The action is logged before the copy is tried, so a failed copy
                            // shows in the merge log followed by the error entry.
                            MergeLogAction("Attachments", EMergeLogAction.mlaSet, AttachInfo2Str(tAttach));
                            // A failed copy is logged but neither stops the loop nor counts toward
                            // c.
                            if (!Globals.CompareLib.CopyAttachment(pIMessage1, pIMessage2, tAttach.nNum))
                            {
                                    Globals.Log.Error("MergeDR.MergePropAttachments", 0, "Copying of //" + tAttach.sDisplayName + "// attachment failed");
                            }
                            else
                            {
                                c++;
                            }
                        }
                    }

                    // The contact photo is handled apart from the ordinary attachment loop and
                    // only when the original has no photo attachment (index 0) while the duplicate
                    // has one.
                    if (bIsContact && Globals.CompareLib.Matrix_ItemPhotoAttachIndex(1) == 0 && Globals.CompareLib.Matrix_ItemPhotoAttachIndex(2) != 0)
                    {
                        // This is the duplicate's photo index, which Matrix_PhotoAttachInfo turns
                        // into the attachment details.
                        int nAttach = Globals.CompareLib.Matrix_ItemPhotoAttachIndex(2);
                        if (pIMessage1 == IntPtr.Zero)
                        {
                            pIMessage1 = Globals.CompareLib.GetIMessage(Item1);
                            if (pIMessage1 == IntPtr.Zero)
                            {
                                Globals.Log.Error("MergeDR.MergePropAttachments", 0, "cant get IMessage from original");
                                goto Finished;
                            }
                        }
                        if (pIMessage2 == IntPtr.Zero)
                        {
                            pIMessage2 = Globals.CompareLib.GetIMessage(Item2);
                            if (pIMessage2 == IntPtr.Zero)
                            {
                                Globals.Log.Error("MergeDR.MergePropAttachments", 0, "cant get IMessage from duplicate");
                                goto Finished;
                            }
                        }
                        tAttach = Globals.CompareLib.Matrix_PhotoAttachInfo(nAttach);
                        MergeLogAction("Attachments.ContactPicture", EMergeLogAction.mlaSet, AttachInfo2Str(tAttach));
                        if (!Globals.CompareLib.SetPhotoAttachment(pIMessage1, pIMessage2, tAttach.nNum))
                        {
                            Globals.Log.Error("MergeDR.MergePropAttachments", 0, "Copying of //" + tAttach.sDisplayName + "// photo attachment failed");
                        }
                        else
                        {
                            c++;
                        }
                    }
                }
                catch (Exception e)
                {
                    // After a logged exception, control falls through to Finished, and the result
                    // still reflects copies made before the failure.
                    Globals.Log.Error("MergeDR.MergePropAttachments", e);
                }

                // Reached by normal completion, by each goto and after the catch; pointers are
                // reset to zero after closing.
                Finished:
                if (pIMessage1 != IntPtr.Zero) {
                    Globals.CompareLib.CloseItem(pIMessage1);
                    pIMessage1 = IntPtr.Zero;
                }
                if (pIMessage2 != IntPtr.Zero) {
                    Globals.CompareLib.CloseItem(pIMessage2);
                    pIMessage2 = IntPtr.Zero;
                }
            Globals.CompareLib.Matrix_Delete();
            Globals.ReleaseCOM(rdoStore1, true);
            Globals.ReleaseCOM(rdoStore2, true);
            return c > 0;

        }

        /// <summary>
        /// Builds a one-line description of an attachment for the merge log. Example: nSize 2048,
        /// type ByValue, display name "report.pdf" and file name "REPORT.PDF" give "Num=0x…;
        /// Type=ByValue; Size=2048; DisplayName=report.pdf"; the file name is left out because it
        /// equals the display name case-insensitively. The three name fields are read through
        /// Length, so they are expected to be non-null.
        /// </summary>
        static private String AttachInfo2Str(TAttachInfo v) {
            string s = "";
            s = "Num=0x" + Globals.Hex(v.nNum);
                    s += "; Type=";
                    switch ((rdoAttachmentType)v.nType)
                    {
                        case rdoAttachmentType.olByReference:
                            s += "ByReference";
                            break;
                        case rdoAttachmentType.olByValue:
                            s += "ByValue";
                            break;
                        case rdoAttachmentType.olEmbeddeditem:
                            s += "Embeddeditem";
                            break;
                        case rdoAttachmentType.olOLE:
                            s += "OLE";
                            break;
                        // Type values outside the four known kinds are written as their plain
                        // number.
                        default:
                            s += v.nType;
                            break;
                    }
            s = s + "; Size=" + v.nSize;
            if (v.sDisplayName.Length > 0) s = s + "; DisplayName=" + v.sDisplayName;
            if (v.sFilename.Length > 0 && StrComp(v.sFilename, v.sDisplayName, true) != 0) s = s + "; Filename=" + v.sFilename;
            if (v.sPathName.Length > 0) s = s + "; PathName=" + v.sPathName;
            return s;
        }

        /// <summary>
        /// Unions Item2's companies into Item1's, keeping Item1's order and appending new names
        /// without sorting. Item1.Companies is written only when MergePropStrList reports an
        /// addition; the log shows the raw property values before normalization.
        /// </summary>
        static private Boolean MergePropCompanies(RDOMail Item1, RDOMail Item2) {

                    string sCompanies1;
                    string sCompanies2;
            string sListSeparator = Globals.ListSeparator;
            sCompanies1 = EnsureStringListSeparator(SafeString(Item1.Companies), sListSeparator, ",;");
            sCompanies2 = EnsureStringListSeparator(SafeString(Item2.Companies), sListSeparator, ",;");
            // Arguments: case-insensitive text compare, trim each entry, do not sort, drop empty
            // entries.
            if (MergePropStrList(ref sCompanies1, sCompanies2, sListSeparator, EStrCompEx.sceTextCompare, true, false, false))
            {
                MergeLogAction("Companies", EMergeLogAction.mlaMerge, SafeString(Item1.Companies), SafeString(Item2.Companies), sCompanies1);
                Item1.Companies = sCompanies1;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Same as MergePropCompanies for categories, except that the merged list is sorted when
        /// anything is added.
        /// </summary>
        static private Boolean MergePropCategories(RDOMail Item1, RDOMail Item2) {

                    string sCategories1;
                    string sCategories2;
            string sListSeparator = Globals.ListSeparator;
            sCategories1 = EnsureStringListSeparator(SafeString(Item1.Categories), sListSeparator, ",;");
            sCategories2 = EnsureStringListSeparator(SafeString(Item2.Categories), sListSeparator, ",;");
            if (MergePropStrList(ref sCategories1, sCategories2, sListSeparator, EStrCompEx.sceTextCompare, true, true, false))
            {
                MergeLogAction("Categories", EMergeLogAction.mlaMerge, SafeString(Item1.Categories), SafeString(Item2.Categories), sCategories1);
                Item1.Categories = sCategories1;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Adds to sItems each entry of sItems2 not already present under nCompare, and returns
        /// true only if sItems was rewritten. Example with ";" and trimming: "A; B" and "b;C" split
        /// to [A,B] and [b,C]; "b" matches "B" under text compare, "C" is appended, giving "A;B;C"
        /// with no space after separators. With trimming, sItems comes back trimmed even when false
        /// is returned. Errors are logged and rethrown.
        /// </summary>
        static private Boolean MergePropStrList(ref string sItems, string sItems2, string sSeparator, EStrCompEx nCompare, Boolean bCanTrim, Boolean bSortMerged, Boolean bCanItemEmpty) {
            string[] arrItems = null;
            string[] arrItems2 = null;
            try
            {
                if (bCanTrim) {
                    sItems = sItems.Trim();
                    sItems2 = sItems2.Trim();
                }
                // Shortcut: when sItems is empty, sItems2 is taken whole, without splitting,
                // de-duplicating or sorting, so "x ; x" stays "x ; x".
                if (sItems.Length == 0 && sItems2.Length > 0)
                {
                    sItems = sItems2;
                    return true;
                }
                // StringSplitOptions.None keeps empty entries, so "A;;B" yields an empty middle
                // entry that is filtered out further down.
                arrItems2 = sItems2.Split(new string[] { sSeparator }, StringSplitOptions.None);
                if (bCanTrim)
                {
                    for (int j = arrItems2.GetLowerBound(0); j <= arrItems2.GetUpperBound(0); j++)
                    {
                        arrItems2[j] = arrItems2[j].Trim();
                    }
                }
                        arrItems = sItems.Split(new string[] { sSeparator }, StringSplitOptions.None);
                        if (bCanTrim)
                        {
                            for (int j = arrItems.GetLowerBound(0); j <= arrItems.GetUpperBound(0); j++)
                            {
                                arrItems[j] = arrItems[j].Trim();
                            }
                        }
                int nItemAddCount = 0;
                string s;
                for (int i = arrItems2.GetLowerBound(0); i <= arrItems2.GetUpperBound(0); i++)
                {
                    s = arrItems2[i];
                    // Empty entries from sItems2 are never added.
                    if (s.Length > 0)
                    {
                        // The search includes entries appended earlier in this loop, so an entry
                        // repeated in sItems2 is added at most once.
                        for (int j = arrItems.GetLowerBound(0); j <= arrItems.GetUpperBound(0); j++)
                        {
                            if (StrCompEx(s, arrItems[j], nCompare) == 0)
                            {
                                s = "";
                                break;
                            }
                        }
                        if (s.Length > 0)
                        {
                            // Grows the array by one and appends the new entry at the end, keeping
                            // the existing order.
                            string[] arrItems3 = new string[arrItems.GetLength(0) + 1];
                            int j = 0;
                            for (; j < arrItems.GetLength(0); j++)
                            {
                                arrItems3[j] = arrItems[j];
                            }
                            arrItems3[j] = s;
                            arrItems = arrItems3;
                            nItemAddCount++;
                        }
                    }
                }
                // When nothing was added, the list is not rebuilt, so its original spacing and
                // empty entries remain.
                if (nItemAddCount > 0)
                {
                    // Selection sort with the same comparer as the matching; only done when at
                    // least one entry was added.
                    if (bSortMerged && arrItems.GetLength(0) > 1)
                    {
                        for (int i = arrItems.GetLowerBound(0); i <= arrItems.GetUpperBound(0) - 1; i++)
                        {
                            int iMin = i;
                            for (int j = i + 1; j <= arrItems.GetUpperBound(0); j++)
                            {
                                if (StrCompEx(arrItems[iMin], arrItems[j], nCompare) > 0)
                                {
                                    iMin = j;
                                }
                            }
                            if (iMin != i)
                            {
                                s = arrItems[iMin]; arrItems[iMin] = arrItems[i]; arrItems[i] = s;
                            }
                        }
                    }
                    sItems = "";
                    for (int i = arrItems.GetLowerBound(0); i <= arrItems.GetUpperBound(0); i++)
                    {
                        s = arrItems[i];
                        // With bCanItemEmpty, empty entries keep their place between separators;
                        // otherwise they are dropped and "A;;B" joins as "A;B". Every caller here
                        // passes false.
                        if (bCanItemEmpty)
                        {
                            sItems += (i > 0 ? sSeparator : "") + s;
                        }
                        else if (s.Length > 0)
                        {
                            sItems += (sItems.Length > 0 ? sSeparator : "") + s;
                        }
                    }
                    return true;
                }
            }
            catch (Exception e)
            {
                Globals.Log.Error("MergeDR.MergePropStrList", e, sItems + "\n" + sItems2);
                throw e;
            }
            return false;
        }

        /// <summary>
        /// Replaces every character of sOptionalSeparators with sSeparator. Example with ";" as
        /// separator and ",;" as optional: "A,B;C" becomes "A;B;C", the ";" being skipped because
        /// it equals the separator. Only a one-character separator can be skipped this way.
        /// </summary>
        static private string EnsureStringListSeparator(string sList, string sSeparator, string sOptionalSeparators)
        {
            string c;
            for (int i = 0; i < sOptionalSeparators.Length; i++)
            {
                c = sOptionalSeparators.Substring(i, 1);
                if (c != sSeparator)
                {
                    sList = sList.Replace(c, sSeparator);
                }
            }
            return sList;
        }
        /// <summary>
        /// Merges contact links in two steps. First each resolved link of Item2 is added to
        /// Item1.Links unless Item1 already has a link with the same SearchKey or a
        /// case-insensitively equal name. Then the free-text names kept in a named string property
        /// are unioned and written back after Item1's current link names. Returns true if a link
        /// was added or the property was rewritten; exceptions are logged and not rethrown.
        /// </summary>
        static private Boolean MergePropContacts(RDOMail Item1, RDOMail Item2) {

            Boolean bAdd;
            Boolean bChanged = false;
            int c, l;
            string sLink;
            string sLinks1 = "";
            string sLinks2 = "";
            string sLinksAdded = "";
            int nLinks1SpecialFieldId;
            string sUnresolved1;
            string sUnresolved2;
            string sUnresolvedCommon;
            string[] arrLinks2;
            string sUnresolved12Str = "";

            RDOLinks rdoLinks1 = null;
            RDOLinks rdoLinks2 = null;
            try
            {
                // The named property ID is combined with PT_UNICODE to form the tag of a Unicode
                // string property; MergePropContactsGetUnresolvedLinks reads the same property.
                nLinks1SpecialFieldId = Item1.GetIDsFromNames("{00062008-0000-0000-C000-000000000046}", 0x8586);
                nLinks1SpecialFieldId = nLinks1SpecialFieldId | Props.PT_UNICODE;
                string sListSeparator = Globals.ListSeparator;
                // Both unresolved lists are taken before any link is added, so they reflect each
                // item's links as they were at the start.
                sUnresolved1 = MergePropContactsGetUnresolvedLinks(Item1, sListSeparator);
                sUnresolved2 = MergePropContactsGetUnresolvedLinks(Item2, sListSeparator);

                rdoLinks1 = Item1.Links;
                // sLinks1 and sLinks2 exist only for the log; names are joined with ";" regardless
                // of the list separator, and at Full log level each search key is added in
                // parentheses.
                for (c = 1; c <= rdoLinks1.Count; c++) {
                    RDOLink rdoLink = rdoLinks1.Item(c);
                    sLinks1 += (c == 1 ? "" : ";") + rdoLink.Name;
                    if (Globals.Options.LogLevel >= JaldaRel.IO.Log.ELevel.Full)
                    {
                        sLinks1 += "(" + rdoLink.SearchKey + ")";
                    }
                    Globals.ReleaseCOM(rdoLink, true);
                }

                rdoLinks2 = Item2.Links;
                for (c = 1; c <= rdoLinks2.Count; c++) {
                    RDOLink rdoLink = rdoLinks2.Item(c);
                    sLinks2 += (c == 1 ? "" : ";") + rdoLink.Name;
                    if (Globals.Options.LogLevel >= JaldaRel.IO.Log.ELevel.Full)
                    {
                        sLinks2 += "(" + rdoLink.SearchKey + ")";
                    }
                    Globals.ReleaseCOM(rdoLink, true);
                }
                        // rdoLinks1.Count is re-read for every candidate, so links added earlier
                        // in this loop are compared as well and one contact is not added twice.
                        for (c = 1; c <= rdoLinks2.Count; c++) {
                            RDOLink rdoLink2 = rdoLinks2.Item(c);

                            string sSearchKey = rdoLink2.SearchKey;
                            string sName = rdoLink2.Name;

                                    bAdd = true;
                                    for (l = 1; l <= rdoLinks1.Count; l++) {
                                        RDOLink rdoLink1 = rdoLinks1.Item(l);
                                        if (sSearchKey == rdoLink1.SearchKey || StrComp(sName, rdoLink1.Name, true) == 0)
                                        {
                                            bAdd = false;
                                            Globals.ReleaseCOM(rdoLink1, true);
                                            break;
                                        }
                                        Globals.ReleaseCOM(rdoLink1, true);
                                    }
                                    if (bAdd) {

                                                bool bAdded = true;
                                                // A link that cannot be added is logged and skipped;
                                                // the remaining links are still tried and bChanged
                                                // is not set for it.
                                                try {
                                                    rdoLinks1.Add(rdoLink2.Item);
                                                }
                                                catch(Exception e1)
                                                {
                                                    bAdded = false;
                                                    Globals.Log.Error("MergeDR.MergePropContacts", e1, "Cant copy resolved link(Name=" + sName + ")");
                                                }

                                                if (bAdded) {
                                                    sLinksAdded += (sLinksAdded.Length > 0 ? ";" : "") + sName;
                                                    if (Globals.Options.LogLevel >= JaldaRel.IO.Log.ELevel.Full)
                                                    {
                                                        sLinksAdded += "(" + sSearchKey + ")";
                                                    }
                                                    bChanged = true;
                                                }
                                        }
                                        Globals.ReleaseCOM(rdoLink2, true);
                                }

                    if (sLinksAdded.Length > 0)
                    {
                        // The merged value is shown as Item1's earlier links plus the added ones,
                        // not re-read from the item.
                        MergeLogAction("Contacts(Resolved)  ", EMergeLogAction.mlaMerge, sLinks1, sLinks2, sLinks1 + (sLinks1.Length > 0 ? ";" : "") + sLinksAdded);
                    }

                            sUnresolvedCommon = sUnresolved1;
                            // Rebuilds the property when the union added names, or when Item1 had
                            // unresolved names of its own and resolved links were just added; the
                            // log note below describes the second case as restoring names deleted
                            // in the previous step.
                            if (MergePropStrList(ref sUnresolvedCommon, sUnresolved2, sListSeparator, EStrCompEx.sceTextCompare, true, false, false) || (sUnresolved1.Length > 0 && bChanged))
                            {
                                // Entries from MergePropContactsGetUnresolvedLinks are joined with
                                // the separator plus a space, so each split entry is trimmed
                                // before use.
                                arrLinks2 = sUnresolvedCommon.Split(new string[] { sListSeparator }, StringSplitOptions.None);
                                for (int i = arrLinks2.GetLowerBound(0); i <= arrLinks2.GetUpperBound(0); i++)
                                {
                                    sLink = arrLinks2[i].Trim();
                                    if (sLink.Length > 0)
                                    {
                                        bAdd = true;
                                        // A name is dropped when it now matches a link in Item1,
                                        // including links added in the first step.
                                        for (c = 1; c <= rdoLinks1.Count; c++)
                                        {
                                            RDOLink rdoLink1 = rdoLinks1.Item(c);
                                            if (StrComp(sLink, rdoLink1.Name, true) == 0)
                                            {
                                                bAdd = false;
                                                Globals.ReleaseCOM(rdoLink1, true);
                                                break;
                                            }
                                            Globals.ReleaseCOM(rdoLink1, true);
                                        }
                                        if (bAdd)
                                        {
                                            sUnresolved12Str += (sUnresolved12Str.Length > 0 ? sListSeparator + " " : "") + sLink;
                                        }
                                    }
                                }
                                if (sUnresolved12Str.Length > 0)
                                {
                                    string sLinksUnresolvedResult = "";
                                    // The property is written as Item1's link names followed by
                                    // the remaining unresolved names, all joined by separator plus
                                    // space. Example with ";": link "Ann" and unresolved "Bob"
                                    // give "Ann; Bob".
                                    for (c = 1; c <= rdoLinks1.Count; c++) {
                                        RDOLink rdoLink = rdoLinks1.Item(c);
                                        sLinksUnresolvedResult += (sLinksUnresolvedResult.Length > 0 ? sListSeparator + " " : "") + rdoLink.Name;
                                        Globals.ReleaseCOM(rdoLink, true);
                                    }
                                    sLinksUnresolvedResult += (sLinksUnresolvedResult.Length > 0 ? sListSeparator + " " : "") + sUnresolved12Str;
                                            Item1.set_Fields(nLinks1SpecialFieldId, sLinksUnresolvedResult);
                                    // An empty sUnresolved2 means every added name came from
                                    // Item1's own list, which the extra log note records.
                                    MergeLogAction("Contacts(Unresolved)", EMergeLogAction.mlaMerge, sUnresolved1, sUnresolved2, sUnresolved12Str, sUnresolved2.Length == 0 ? "Restore autodeleted (in prev step)" : "");
                                    bChanged = true;
                                }
                            }

            }
                            catch (Exception e2)
                            {
                                // Errors are logged but not rethrown; bChanged still reflects
                                // changes made before the failure.
                                Globals.Log.Error("MergeDR.MergePropContacts", e2);
                            }
            finally
            {
                Globals.ReleaseCOM(rdoLinks1, true);
                Globals.ReleaseCOM(rdoLinks2, true);
            }

            return bChanged;
        }

        /// <summary>
        /// Returns the entries of the item's named string property that match no name among its
        /// resolved links (trimmed, case-insensitive), joined by sSeparator plus a space. Example
        /// with ";": field "Ann, Bob" and one link named "Ann" turns into "Ann; Bob", splits to
        /// "Ann" and " Bob", and returns "Bob". A missing property or any error gives "".
        /// </summary>
        static private string MergePropContactsGetUnresolvedLinks(RDOMail oItem, string sSeparator) {
            string sRes = "";
            int nLinks1SpecialFieldId;
            string sLinks1Special, sName;
            string[] arrLinks;
            Boolean bAdd;
            string sLinksUnresolved;

            RDOLinks rdoLinks = null;
            try {
                nLinks1SpecialFieldId = oItem.GetIDsFromNames("{00062008-0000-0000-C000-000000000046}", 0x8586);
                nLinks1SpecialFieldId = nLinks1SpecialFieldId | Props.PT_UNICODE;
                // The value is cast straight to string, so the property is expected to hold a
                // string or nothing.
                sLinks1Special = (string)oItem.get_Fields(nLinks1SpecialFieldId);
                if (sLinks1Special == null)
                {
                    sLinks1Special = "";
                }
                sLinks1Special = EnsureStringListSeparator(sLinks1Special, sSeparator, ",;");

                arrLinks = sLinks1Special.Split(new string[] { sSeparator }, StringSplitOptions.None);
                rdoLinks = oItem.Links;
                for (int i = arrLinks.GetLowerBound(0); i <= arrLinks.GetUpperBound(0); i++)
                {
                    // Entries are trimmed because separators may be followed by spaces, as in
                    // "Ann; Bob".
                    sLinksUnresolved = arrLinks[i].Trim();
                    if (sLinksUnresolved.Length > 0)
                    {
                        bAdd = true;
                        for (int c = 1; c <= rdoLinks.Count; c++)
                        {
                            RDOLink rdoLink = rdoLinks.Item(c);
                            sName = SafeString(rdoLink.Name);
                            Globals.ReleaseCOM(rdoLink, true);
                            if (StrComp(sLinksUnresolved, sName.Trim(), true) == 0)
                            {
                                bAdd = false;
                                break;
                            }
                        }
                        if (bAdd)
                        {
                            sRes += (sRes.Length > 0 ? sSeparator + " " : "") + sLinksUnresolved;
                        }
                    }
                }
            } catch (Exception e1)
            {
                Globals.Log.Error("MergeDR.MergePropContactsGetUnresolvedLinks", e1);
                sRes = "";
            }
            finally
            {
                Globals.ReleaseCOM(rdoLinks, true);
            }
            return sRes;
        }

        /// <summary>
        /// Applies only when Item2 has a reminder. Rules: an unset reminder on Item1 is switched on
        /// with Item2's time; a missing time is filled from Item2; when both times differ and both
        /// are now or later, the earlier one wins, otherwise the later one. Example at 10:00: 12:00
        /// against 11:00 becomes 11:00; 09:00 against 11:00 becomes 11:00; 11:00 against 09:00
        /// stays. Sound settings are then copied as a group. Errors are logged and rethrown.
        /// </summary>
        static private Boolean MergePropReminder(RDOMail Item1, RDOMail Item2) {
            Boolean bChanged = false;
            try {
                        DateTime dtNow = DateTime.Now;

                        if (!Item2.ReminderSet)
                        {
                            return false;
                        }

                        bool bHasReminderTime1;
                        bool bHasReminderTime2;
                        int nSpecialFieldId1 = Item1.GetIDsFromNames("{00062008-0000-0000-C000-000000000046}", 0x8502);
                        // When the reminder-time ID cannot be found on Item1, both items are
                        // treated as having a time, so only the comparison rules can apply.
                        if (nSpecialFieldId1 == 0) {
                            Globals.Log.Error("MergeDR.MergePropReminder", 0, "GetIDsFromNames(ReminderTime) failed");
                            bHasReminderTime1 = true;
                            bHasReminderTime2 = true;
                        } else {
                            nSpecialFieldId1 = nSpecialFieldId1 | Props.PT_SYSTIME;
                            object v1 = Item1.get_Fields(nSpecialFieldId1);
                            int nSpecialFieldId2 = Item2.GetIDsFromNames("{00062008-0000-0000-C000-000000000046}", 0x8502);
                            // Item2's ID is looked up on Item2 itself; a zero ID there counts as
                            // having a time rather than lacking one.
                            object v2 = nSpecialFieldId2 == 0 ? null : Item2.get_Fields(nSpecialFieldId2 | Props.PT_SYSTIME);
                            bHasReminderTime1 = v1 != null;
                            bHasReminderTime2 = nSpecialFieldId2 == 0 || v2 != null;
                        }

                        if (!Item1.ReminderSet)
                        {
                            MergeLogAction("ReminderSet", EMergeLogAction.mlaSet, "true");
                            Item1.ReminderSet = true;
                            if (bHasReminderTime2) {
                                MergeLogAction("ReminderTime", EMergeLogAction.mlaSet, Item2.ReminderTime);
                                Item1.ReminderTime = Item2.ReminderTime;
                            }
                            bChanged = true;
                        }
                        else if (!bHasReminderTime1 & bHasReminderTime2)
                        {
                            MergeLogAction("ReminderTime", EMergeLogAction.mlaSet, Item2.ReminderTime);
                            Item1.ReminderTime = Item2.ReminderTime;
                            bChanged = true;
                        }
                        else if (bHasReminderTime1 & bHasReminderTime2 && Item1.ReminderTime != Item2.ReminderTime)
                        {
                            // dtNow is taken once at the start so both times are compared against
                            // the same moment.
                            if (Item1.ReminderTime >= dtNow && Item2.ReminderTime >= dtNow)
                            {
                                if (Item1.ReminderTime > Item2.ReminderTime)
                                {
                                    MergeLogAction("ReminderTime", EMergeLogAction.mlaReplace, Item1.ReminderTime, Item2.ReminderTime, null, "Rule=BothInFuture");
                                    Item1.ReminderTime = Item2.ReminderTime;
                                    bChanged = true;
                                }
                            }
                            else if (Item1.ReminderTime < Item2.ReminderTime)
                            {
                                MergeLogAction("ReminderTime", EMergeLogAction.mlaReplace, Item1.ReminderTime, Item2.ReminderTime, null, "Rule=OneOrBothInPast");
                                Item1.ReminderTime = Item2.ReminderTime;
                                bChanged = true;
                            }
                        }
                        // Override flag, sound flag and sound file are copied together only when
                        // Item2 overrides the defaults and Item1 does not.
                        if (!Item1.ReminderOverrideDefault && Item2.ReminderOverrideDefault)
                        {
                            MergeLogAction("ReminderOverrideDefault", EMergeLogAction.mlaSet, Item2.ReminderOverrideDefault);
                            Item1.ReminderOverrideDefault = Item2.ReminderOverrideDefault;
                            MergeLogAction("ReminderPlaySound", EMergeLogAction.mlaSet, Item2.ReminderPlaySound);
                            Item1.ReminderPlaySound = Item2.ReminderPlaySound;
                            MergeLogAction("ReminderSoundFile", EMergeLogAction.mlaSet, Item2.ReminderSoundFile);
                            Item1.ReminderSoundFile = Item2.ReminderSoundFile;
                            bChanged = true;
                        }
            }
            catch (Exception e1)
            {
                Globals.Log.Error("MergeDR.MergePropReminder", e1);
                throw e1;
            }
            return bChanged;
        }

        /// <summary>
        /// Appointment form of the reminder merge: applies only when Item2 has a reminder, turns on
        /// Item1's reminder with Item2's lead time if it was off, and otherwise keeps the larger
        /// lead time, so 15 against 30 minutes becomes 30. Sound settings follow the same rule as
        /// the mail form; errors are logged and rethrown.
        /// </summary>
        static private Boolean MergePropReminder(RDOAppointmentItem Item1, RDOAppointmentItem Item2) {
            Boolean bChanged = false;
            try
            {

                if (!Item2.ReminderSet)
                {
                    return false;
                }

                    if (!Item1.ReminderSet)
                    {
                        MergeLogAction("ReminderSet", EMergeLogAction.mlaSet, "true");
                        Item1.ReminderSet = true;
                        MergeLogAction("ReminderMinutesBeforeStart", EMergeLogAction.mlaSet, Item2.ReminderMinutesBeforeStart);
                        Item1.ReminderMinutesBeforeStart = Item2.ReminderMinutesBeforeStart;
                        bChanged = true;
                    }
                    else if (Item1.ReminderMinutesBeforeStart < Item2.ReminderMinutesBeforeStart)
                    {
                        MergeLogAction("ReminderMinutesBeforeStart", EMergeLogAction.mlaReplace, Item1.ReminderMinutesBeforeStart, Item2.ReminderMinutesBeforeStart, null, "Rule=GetBigger");
                        Item1.ReminderMinutesBeforeStart = Item2.ReminderMinutesBeforeStart;
                        bChanged = true;
                    }
                    if (!Item1.ReminderOverrideDefault && Item2.ReminderOverrideDefault)
                    {
                        MergeLogAction("ReminderOverrideDefault", EMergeLogAction.mlaSet, Item2.ReminderOverrideDefault);
                        Item1.ReminderOverrideDefault = Item2.ReminderOverrideDefault;
                        MergeLogAction("ReminderPlaySound", EMergeLogAction.mlaSet, Item2.ReminderPlaySound);
                        Item1.ReminderPlaySound = Item2.ReminderPlaySound;
                        MergeLogAction("ReminderSoundFile", EMergeLogAction.mlaSet, Item2.ReminderSoundFile);
                        Item1.ReminderSoundFile = Item2.ReminderSoundFile;
                        bChanged = true;
                    }
            }
            catch (Exception e1)
            {
                Globals.Log.Error("MergeDR.MergePropReminderA", e1);
                throw e1;
            }
            return bChanged;
        }

        /// <summary>
        /// Adds to Item1 each recipient of Item2 that FindRecipient cannot match in Item1,
        /// comparing type, normalized name, resolved flag and normalized address. Originators are
        /// skipped. dbgItemType is used only to format recipient lists for the log, and
        /// sRecipients1 is captured before any change so the log shows the before and after state.
        /// </summary>
        static private bool MergePropRecipients(RDOMail Item1, RDOMail Item2, rdoItemType dbgItemType) {
            bool bChanged = false;
            RDORecipients rdoRecipients1 = null;
            RDORecipients rdoRecipients2 = null;
            try
            {
                        string sName;
                        bool bResolved;
                        String sEmail;
                        int nType;

                        string sRecipients1 = Recipients2Str(Item1, dbgItemType);
                        rdoRecipients1 = Item1.Recipients;
                        rdoRecipients2 = Item2.Recipients;
                        for (int c = 1; c <= rdoRecipients2.Count; c++)
                        {
                            RDORecipient rdoRecipient = rdoRecipients2.Item(c);
                            sName = SafeString(rdoRecipient.Name);
                            bResolved = rdoRecipient.Resolved;
                            sEmail = SafeString(rdoRecipient.Address);
                            nType = rdoRecipient.Type;
                                NormalizeRecipient(ref sName, ref sEmail);
                                // Originator entries are never copied to Item1.
                                if (nType != (int)rdoMailRecipientType.olOriginator)
                                {
                                    // A negative result means the lookup failed and the recipient
                                    // is skipped; zero means no match, so it is added; a positive
                                    // result means Item1 already has it.
                                    int iFound = FindRecipient(rdoRecipients1, nType, sName, bResolved, sEmail);
                            if (iFound < 0)
                            {
                                Globals.Log.Error("MergeDR.MergePropRecipients", 0, "FindRecipient failed, skipping recipient");
                            }
                                    else if (iFound == 0)
                                {
                                    try
                                    {
                                        // The recipient object is copied first; when that returns
                                        // null, a new recipient is created from the name alone
                                        // with the same type, without Item2's address or resolved
                                        // state.
                                        RDORecipient rdoRecipient1 = rdoRecipients1.Add(rdoRecipient);
                                        if (rdoRecipient1 == null)
                                        {
                                            rdoRecipient1 = rdoRecipients1.Add(sName); rdoRecipient1.Type = nType;
                                        }
                                        if (rdoRecipient1 == null)
                                        {
                                            throw new Exception("oRecipients1.Add failed");
                                        }
                                        Globals.ReleaseCOM(rdoRecipient1, true);
                                        bChanged = true;
                                    }
                                    catch (Exception e1)
                                    {
                                        // A recipient that cannot be added is logged and the loop
                                        // moves to the next one.
                                        Globals.Log.Error("MergeDR.MergePropRecipients", e1, "Cant copy recipient (Name=" + sName + ",Resolved=" + (bResolved ? "true" : "false") + ",Type=" + nType + ")");
                                    }
                                }
                            }
                            Globals.ReleaseCOM(rdoRecipient, true);
                        }

                        // Item2's list and Item1's new list are formatted only when something was
                        // added.
                        if (bChanged)
                        {
                            string sRecipients2 = Recipients2Str(Item2, dbgItemType);
                            string sRecipients = Recipients2Str(Item1, dbgItemType);
                            MergeLogAction("Recipients", EMergeLogAction.mlaMerge, sRecipients1, sRecipients2, sRecipients);
                        }
            }
                    catch (System.Exception e1)
                    {
                        Globals.Log.Error("MergeDR.MergePropRecipients", e1);
                        throw e1;
                    }
                    finally
                    {
                        Globals.ReleaseCOM(rdoRecipients1, true);
                        Globals.ReleaseCOM(rdoRecipients2, true);
                    }

            return bChanged;
        }

        static private void NormalizeRecipient(ref string sName, ref string sEmail)
        {
            try { 

            sName = sName.Trim();
            sEmail = sEmail.Trim();
            int nNameLen = sName.Length;
            // A name of exactly "''" shrinks to zero characters and becomes empty.
            if (nNameLen >= 2 && sName[0] == '\'' && sName[nNameLen-1] == '\'')
            {
                nNameLen -= 2;
                if (nNameLen == 0)
                {
                    sName = "";
                }
                else
                {
                    sName = sName.Substring(1, nNameLen).Trim();
                }
            }
            int nEmailLen = sEmail.Length;
            if (nEmailLen > 0)
            {
                        nNameLen = sName.Length;
                        if (nNameLen == nEmailLen)
                        {
                            if (StrComp(sName, sEmail, true) == 0)
                            {
                                sName = "";
                            }
                        }
                        else if (nNameLen >= nEmailLen + 2) {
                            int pos1 = sName.IndexOf(sEmail, StringComparison.OrdinalIgnoreCase);
                            if (pos1 != -1)
                            {
                                int pos0 = pos1;
                                if (pos0 > 0)
                                {
                                    pos0--;
                                    for(;pos0 > 0; pos0--)
                                    {
                                        if (sName[pos0] != ' ') break;
                                    }
                                }
                                // pos2 walks right from just after the address over spaces and
                                // never past the last character; in the example the address ends
                                // at the last index 17, so pos2 stays there.
                                int pos2 = pos1 + nEmailLen;
                                if (pos2 < nNameLen-1)
                                {
                                    pos2++;
                                    for (; pos2 < nNameLen - 1; pos2++)
                                    {
                                        if (sName[pos2] != ' ') break;
                                    }
                                }
                                if (sName[pos0] == '('  && pos2 == nNameLen - 1 && sName[pos2] == ')')
                                {
                                            // When "(" is the first character, the whole name was
                                            // just the bracketed address, so it is cleared.
                                            if (pos0 == 0)
                                            {
                                                sName = "";
                                            }
                                            else
                                            {
                                                sName = sName.Substring(0, pos0).Trim();
                                            }
                                }
                            }
                        }
                    }
            }
            catch (Exception e)
            {
                Globals.Log.Error("MergeDR.NormalizeRecipient", e, sName + "\r\n" + sEmail);
            }

        }


    }
}
