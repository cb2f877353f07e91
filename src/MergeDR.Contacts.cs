/*
 * Merges one contact (Item2) into another (Item1) through Redemption RDO objects, or only checks
 * whether the two can be merged. MergeContacts walks the contact properties in a fixed order. Each
 * step either copies Item2's value into an empty field of Item1, combines both values, keeps
 * Item1's value, or records a conflict by raising a counter and appending a tag to sConflicts. In
 * Merge mode the first conflict lowers the local mode to DetectOnly, so later steps stop writing
 * but keep counting; MergeSkipConflicts keeps writing past conflicts. The result comes from the
 * final mode, the conflict count and whether Item1 changed, and any exception becomes mirError.
 */
using System;
using Redemption;
using Microsoft.Win32;
using System.Security.Cryptography;

namespace DuplicateRemover
{
    static partial class MergeDR
    {
        //------------------------------------------------------------------------------------------------------------------------
        //---  Contacts merge functions
        //------------------------------------------------------------------------------------------------------------------------
        private static EMergeItemsResult MergeContacts(RDOContactItem Item1, RDOContactItem Item2, EMergeItemsMode eMode,
            // @@ ver 3.3 - begin -- only for similar cutoms
            TSimilarContactsMergeOptions oSO, out string sConflicts)
            // @@ ver 3.3 - end
        {
            // Every path through the try ends either in the final switch or in the catch block,
            // and both assign ret, so mirError is only the starting value.
            EMergeItemsResult ret = EMergeItemsResult.mirError;
            // Keeps the mode the caller asked for, because eMode may be lowered from Merge to
            // DetectOnly after a conflict. The final switch compares the two to tell a requested
            // detection, where Item1 must stay untouched, from a lowered merge, where earlier
            // steps may already have written to Item1.
            EMergeItemsMode eModeFirstCall = eMode;
            // Counts each conflicting property group. In DetectOnly it decides between mirConflict
            // and mirOK. In Merge a non-zero count at the end means the switch to DetectOnly did
            // not happen.
            int iConflicts = 0;
            // Name of the step being processed. The catch block passes it to Globals.Log.Error so
            // a failure can be tied to the property being merged. It is cleared before the final
            // result analysis.
            string propcur = "";
            // True only when similar-contacts options are supplied. It gates the StartsWith and
            // OneMissChar rules for first name, last name and company name.
            bool bSimilarCustomDup = (oSO != null);
            // Set by each step that assigns a value to Item1, and by each helper that reports
            // mirOK outside DetectOnly. In the merge modes it decides between mirOK and mirNone.
            bool bItem1_Changed = false;
            // Wrappers around each contact, built inside the try. They are declared outside it so
            // they can still be released with Done after an exception. They stay null until
            // constructed, so the release code skips any that were never created.
            RdoContactProps currProps_Contact1 = null;
            RdoContactProps currProps_Contact2 = null;
            // @@ ver 3.3 - begin -- only for similar cutoms
            Globals.Log.Assert((oSO == null) || (eMode == EMergeItemsMode.MergeSkipConflicts), "MergeDR.MergeItems_Contacts", "SimilarContacts merge mode");
            // sConflicts stays null when no conflict is found; otherwise each conflict appends a
            // tag, separated by semicolons. With the assertion above, similar-contacts options are
            // expected only with MergeSkipConflicts, a mode that is never lowered to DetectOnly.
            sConflicts = null;
            // @@ ver 3.3 - end
            try
            {
                // Opens the merge log entry. Every later MergeLogAction and MergeLogComments call
                // belongs to this entry until MergeLogEnd runs after the try/catch.
                MergeLogStart((RDOMail)Item1, (RDOMail)Item2, eMode);

                // Property descriptors for contact items. They are looked up by key below for
                // Birthday, Anniversary and Gender, so the date checks can test the underlying
                // MAPI property for emptiness.
                CCompareProperties props = Props.GetProperties(rdoItemType.olContactItem, false);
                // The title, address, email and phone helpers compare and update through these
                // wrappers rather than through Item1 and Item2 directly.
                currProps_Contact1 = new RdoContactProps(Item1);
                currProps_Contact2 = new RdoContactProps(Item2);

                // @@ ver 3.3 - begin -- only for similar cutoms
                if ((oSO != null) && !oSO.bInitialized)
                {
                    // This block runs only once per options object, because bInitialized is set at
                    // its end. On later calls with the same oSO, the emptiness flags still
                    // describe the first Item1 passed with it, not the current one.
                    propcur = "InitializingSimilarOptions";
                    // Each flag records whether that first Item1 had the field empty. The similar
                    // rules for first name, last name and company name run only when the matching
                    // flag is true.
                    oSO.bOriginalFirstIsEmpty = IsEmptyString(Item1.FirstName);
                    oSO.bOriginalLastIsEmpty = IsEmptyString(Item1.LastName);
                    oSO.bOriginalCompanyIsEmpty = IsEmptyString(Item1.CompanyName);
                    oSO.bInitialized = true;
                }
                // @@ ver 3.3 - end

                //------------------------------------------------------------------
                //--- Determine type of contact
                //------------------------------------------------------------------
                propcur = "ContactType";
                // GetContactType classifies each contact as personal, company or empty. The result
                // decides whether there is a type conflict and which rule governs company,
                // department and office location.
                EContactType oneType = GetContactType(Item1);
                EContactType otherType = GetContactType(Item2);
                // A type mismatch counts as a conflict only when both sides have a non-empty type.
                // An empty contact can merge with either kind.
                if ((oneType != otherType) && (oneType != EContactType.ctEmptyContact) && (otherType != EContactType.ctEmptyContact))
                {
                    MergeLogAction(propcur, EMergeLogAction.mlaConflict, ContactType2Str(oneType), ContactType2Str(otherType));
                    iConflicts++;
                    // Appends the tag to the running list. A null or empty list becomes
                    // "Contact.Type", and an existing "Contact.FirstName" becomes
                    // "Contact.FirstName;Contact.Type". Every conflict below uses the same
                    // pattern.
                    sConflicts = String.Format("{0}{1}", string.IsNullOrEmpty(sConflicts) ? string.Empty : sConflicts + ";", "Contact.Type");
                    // In Merge mode one conflict stops all later writes by switching to
                    // DetectOnly. Later steps still run so that further conflicts are counted.
                    // MergeSkipConflicts is left unchanged and keeps merging.
                    if (eMode == EMergeItemsMode.Merge)
                        eMode = EMergeItemsMode.DetectOnly;
                }
                // CompanyRule decides how CompanyName, Department and OfficeLocation are handled
                // when both sides differ: true makes them conflicts, false combines them with "/".
                // A personal contact on either side forces the personal rule, even when the other
                // side is a company contact.
                bool CompanyRule;
                if ((oneType == EContactType.ctPersonalContact) || (otherType == EContactType.ctPersonalContact))
                    CompanyRule = false;
                else if ((oneType == EContactType.ctCompanyContact) || (otherType == EContactType.ctCompanyContact))
                    CompanyRule = true;
                else
                {
                    // The only case left is both contacts being empty, and that takes the personal
                    // rule.
                    Globals.Log.Assert((oneType == EContactType.ctEmptyContact) && (otherType == EContactType.ctEmptyContact), "MergeDR.MergeItems_Contacts", "1480");
                    CompanyRule = false;
                }

                //------------------------------------------------------------------
                //--- Contact specific properties
                //------------------------------------------------------------------

                // FirstName+LastName
                propcur = "FirstName+LastName";
                // Local copies of the names. Only these copies are swapped when reversal is
                // detected, so Item2 itself is not modified by the swap.
                string oneFirst = Item1.FirstName;
                string oneLast = Item1.LastName;
                string otherFirst = Item2.FirstName;
                string otherLast = Item2.LastName;
                bool bReversedFirstLastNames;
                // Checks run in order: same last names, same first names, then the two cross
                // matches. Example: Item1 John/Smith and Item2 Smith/John. The last names differ
                // and the first names differ, but Item1's last name "Smith" equals Item2's first
                // name, so the names count as reversed. A same-side match found first rules out
                // reversal. Empty values never match.
                if ((!IsEmptyString(oneLast) && !IsEmptyString(otherLast) && StrComp(oneLast, otherLast, true) == 0))
                    bReversedFirstLastNames = false;
                else if ((!IsEmptyString(oneFirst) && !IsEmptyString(otherFirst) && StrComp(oneFirst, otherFirst, true) == 0))
                    bReversedFirstLastNames = false;
                else if ((!IsEmptyString(oneLast) && !IsEmptyString(otherFirst) && StrComp(oneLast, otherFirst, true) == 0))
                    bReversedFirstLastNames = true;
                else if ((!IsEmptyString(oneFirst) && !IsEmptyString(otherLast) && StrComp(oneFirst, otherLast, true) == 0))
                    bReversedFirstLastNames = true;
                else
                    bReversedFirstLastNames = false;
                // After the swap, otherFirst and otherLast line up with Item1's fields. In the
                // example, the steps below compare John with John and Smith with Smith instead of
                // reporting two conflicts.
                if (bReversedFirstLastNames)
                {
                    // The comment goes into the merge log whether or not anything is later
                    // written.
                    MergeLogComments("Duplicate has reversed first&last names");
                    string tmp = otherFirst;
                    otherFirst = otherLast;
                    otherLast = tmp;
                }

                // first name
                propcur = "FirstName";
                // Each simple string field follows the same pattern. If Item1 is empty and Item2
                // is set, Item2's value is copied (outside DetectOnly). If both are set and
                // differ, the result is a conflict or a rule-based resolution. If Item1 is set and
                // Item2 is empty, Item1 is unchanged.
                Boolean oneEmpty = IsEmptyString(oneFirst);
                Boolean otherEmpty = IsEmptyString(otherFirst);
                if (oneEmpty && !otherEmpty)
                {
                    if (eMode != EMergeItemsMode.DetectOnly)
                    {
                        MergeLogAction(propcur, EMergeLogAction.mlaSet, otherFirst);
                        Item1.FirstName = otherFirst;
                        bItem1_Changed = true;
                    }
                }
                else if (!oneEmpty && !otherEmpty && (StrComp(oneFirst, otherFirst, true) != 0))
                {
                    // bConflict starts true and only a similar rule clears it. Without similar
                    // options, every differing pair is a conflict.
                    bool bConflict = true;
                    // @@ ver 3.3 - begin -- only for similar cutoms
                    if (bSimilarCustomDup && oSO.bOriginalFirstIsEmpty)
                    {
                        // StartsWith ignores case here. Item1 "Jonathan" with Item2 "Jon" keeps
                        // "Jonathan". Item1 "Jon" with Item2 "Jonathan" takes "Jonathan" in the
                        // next branch. Either way the longer value survives and no conflict is
                        // counted.
                        if (oneFirst.StartsWith(otherFirst, StringComparison.OrdinalIgnoreCase))
                        {
                            // Item1 already holds the longer value, so the step only logs and
                            // writes nothing, in any mode.
                            MergeLogAction(propcur, EMergeLogAction.mlaLeave, oneFirst, otherFirst, null, "similar rule \"StartWith\": leave prev longest duplicate value");
                            bConflict = false;
                        }
                        else if (otherFirst.StartsWith(oneFirst, StringComparison.OrdinalIgnoreCase))
                        {
                            if (eMode != EMergeItemsMode.DetectOnly)
                            {
                                MergeLogAction(propcur, EMergeLogAction.mlaReplace, oneFirst, otherFirst, null, "similar rule \"StartWith\": replace prev duplicate value with longest");
                                Item1.FirstName = otherFirst;
                                bItem1_Changed = true;
                            }
                            // The pair counts as resolved even in DetectOnly, where nothing is
                            // written. Detection and merging therefore agree on whether these
                            // names conflict.
                            bConflict = false;
                        }
                    // @@ ver 3.3 - end
                        else if (StrOneMissChar(oneFirst, otherFirst))
                        {
                            // When StrOneMissChar accepts the pair, the longer value wins. With
                            // equal lengths, the else branch takes Item2's value.
                            if (oneFirst.Length > otherFirst.Length)
                            {
                                MergeLogAction(propcur, EMergeLogAction.mlaLeave, oneFirst, otherFirst, null, "similar rule \"OneMissChar\": leave prev longest duplicate value");
                                bConflict = false;
                            }
                            else
                            {
                                if (eMode != EMergeItemsMode.DetectOnly)
                                {
                                    MergeLogAction(propcur, EMergeLogAction.mlaReplace, oneFirst, otherFirst, null, "similar rule \"OneMissChar\": replace prev duplicate value with longest");
                                    Item1.FirstName = otherFirst;
                                    bItem1_Changed = true;
                                }
                                bConflict = false;
                            }
                        }
                    }
                    // Reached both when there are no similar options and when none of the three
                    // rules accepted the pair.
                    if (bConflict)
                    {
                        // The log shows the compared values after any reversal swap, not
                        // necessarily Item2's stored fields.
                        MergeLogAction(propcur, EMergeLogAction.mlaConflict, oneFirst, otherFirst);
                        iConflicts++;
                        sConflicts = String.Format("{0}{1}", string.IsNullOrEmpty(sConflicts) ? string.Empty : sConflicts + ";", "Contact.FirstName");
                        if (eMode == EMergeItemsMode.Merge)
                            eMode = EMergeItemsMode.DetectOnly;
                    }
                }

                // middle name
                propcur = "MiddleName";
                // Middle name uses only the plain fill-or-conflict logic and reads Item2 directly,
                // because the reversal swap covers only first and last names.
                oneEmpty = IsEmptyString(Item1.MiddleName);
                otherEmpty = IsEmptyString(Item2.MiddleName);
                if (oneEmpty && !otherEmpty)
                {
                    if (eMode != EMergeItemsMode.DetectOnly)
                    {
                        MergeLogAction(propcur, EMergeLogAction.mlaSet, Item2.MiddleName);
                        Item1.MiddleName = Item2.MiddleName;
                        bItem1_Changed = true;
                    }
                }
                else if (!oneEmpty && !otherEmpty && (StrComp(Item1.MiddleName, Item2.MiddleName, true) != 0))
                {
                    MergeLogAction(propcur, EMergeLogAction.mlaConflict, Item1.MiddleName, Item2.MiddleName);
                    iConflicts++;
                    sConflicts = String.Format("{0}{1}", string.IsNullOrEmpty(sConflicts) ? string.Empty : sConflicts + ";", "Contact.MiddleName");
                    if (eMode == EMergeItemsMode.Merge)
                        eMode = EMergeItemsMode.DetectOnly;
                }

                // last name
                propcur = "LastName";
                // Uses the possibly swapped otherLast, so a reversed duplicate supplies its first
                // name as the last name here.
                oneEmpty = IsEmptyString(oneLast);
                otherEmpty = IsEmptyString(otherLast);
                if (oneEmpty && !otherEmpty)
                {
                    if (eMode != EMergeItemsMode.DetectOnly)
                    {
                        MergeLogAction(propcur, EMergeLogAction.mlaSet, otherLast);
                        Item1.LastName = otherLast;
                        bItem1_Changed = true;
                    }
                }
                else if (!oneEmpty && !otherEmpty && (StrComp(oneLast, otherLast, true) != 0))
                {
                    bool bConflict = true;
                    // @@ ver 3.3 - begin -- only for similar cutoms
                    if (bSimilarCustomDup && oSO.bOriginalLastIsEmpty)
                    {
                        if (oneLast.StartsWith(otherLast, StringComparison.OrdinalIgnoreCase))
                        {
                            MergeLogAction(propcur, EMergeLogAction.mlaLeave, oneLast, otherLast, null, "similar rule \"StartWith\": leave prev longest duplicate value");
                            bConflict = false;
                        }
                        else if (otherLast.StartsWith(oneLast, StringComparison.OrdinalIgnoreCase))
                        {
                            if (eMode != EMergeItemsMode.DetectOnly)
                            {
                                MergeLogAction(propcur, EMergeLogAction.mlaReplace, oneLast, otherLast, null, "similar rule \"StartWith\": replace prev duplicate value with longest");
                                Item1.LastName = otherLast;
                                bItem1_Changed = true;
                            }
                            bConflict = false;
                        }
                    // @@ ver 3.3 - end
                        else if (StrOneMissChar(oneLast, otherLast))
                        {
                            if (oneLast.Length > otherLast.Length)
                            {
                                MergeLogAction(propcur, EMergeLogAction.mlaLeave, oneLast, otherLast, null, "similar rule \"OneMissChar\": leave prev longest duplicate value");
                                bConflict = false;
                            }
                            else
                            {
                                if (eMode != EMergeItemsMode.DetectOnly)
                                {
                                    MergeLogAction(propcur, EMergeLogAction.mlaReplace, oneLast, otherLast, null, "similar rule \"OneMissChar\": replace prev duplicate value with longest");
                                    Item1.LastName = otherLast;
                                    bItem1_Changed = true;
                                }
                                bConflict = false;
                            }
                        }
                    }
                    if (bConflict)
                    {
                        MergeLogAction(propcur, EMergeLogAction.mlaConflict, oneLast, otherLast);
                        iConflicts++;
                        sConflicts = String.Format("{0}{1}", string.IsNullOrEmpty(sConflicts) ? string.Empty : sConflicts + ";", "Contact.LastName");
                        if (eMode == EMergeItemsMode.Merge)
                            eMode = EMergeItemsMode.DetectOnly;
                    }
                }

                // birthday
                propcur = "Birthday";
                // Emptiness is tested on the raw MAPI property through the descriptor, not on the
                // DateTime value read from the item.
                CCompareProperty birthdayProp = props["Contact.Birthday"];
                oneEmpty = MergeDR.IsEmptyMapiProp((RDOMail)Item1, birthdayProp);
                otherEmpty = MergeDR.IsEmptyMapiProp((RDOMail)Item2, birthdayProp);
                if (oneEmpty && !otherEmpty)
                {
                    if (eMode != EMergeItemsMode.DetectOnly)
                    {
                        MergeLogAction(propcur, EMergeLogAction.mlaSet, Item2.Birthday);
                        Item1.Birthday = Item2.Birthday;
                        bItem1_Changed = true;
                    }
                }
                else if (!oneEmpty && !otherEmpty)
                {
                    // dtmOne starts as Item1's date, and MergePropBirthdayOrAnniversary may adjust
                    // it by reference. mirOK writes the adjusted value, mirNone keeps Item1, and
                    // mirConflict counts a conflict.
                    DateTime dtmOne = Item1.Birthday;
                    if (dtmOne != Item2.Birthday)
                    {
                        // Reached only when both dates exist and are not equal; equal dates skip
                        // the helper entirely.
                        EMergeItemsResult res = MergePropBirthdayOrAnniversary(ref dtmOne, Item2.Birthday);
                        switch (res)
                        {
                            case EMergeItemsResult.mirOK:
                                // In DetectOnly the adjusted date is discarded. The step neither
                                // counts a conflict nor marks Item1 changed.
                                if (eMode != EMergeItemsMode.DetectOnly)
                                {
                                    MergeLogAction(propcur, EMergeLogAction.mlaReplace, Item1.Birthday, dtmOne);
                                    Item1.Birthday = dtmOne;
                                    bItem1_Changed = true;
                                }
                                break;
                            case EMergeItemsResult.mirNone:
                                // The keep decision is logged in every mode, including DetectOnly.
                                MergeLogAction(propcur, EMergeLogAction.mlaLeave, Item1.Birthday, Item2.Birthday);
                                break;
                            case EMergeItemsResult.mirConflict:
                                MergeLogAction(propcur, EMergeLogAction.mlaConflict, Item1.Birthday, Item2.Birthday);
                                iConflicts++;
                                sConflicts = String.Format("{0}{1}", string.IsNullOrEmpty(sConflicts) ? string.Empty : sConflicts + ";", "Contact.Birthday");
                                if (eMode == EMergeItemsMode.Merge)
                                    eMode = EMergeItemsMode.DetectOnly;
                                break;
                            default:
                                // Any other result throws. The catch below turns it into mirError
                                // with propcur still "Birthday".
                                throw new Exception("MergePropBirthdayOrAnniversary return unknown value");
                        }
                    }
                }

                // anniversary
                propcur = "Anniversary";
                // Same handling as birthday, using the Anniversary descriptor and fields.
                CCompareProperty anniversaryProp = props["Contact.Anniversary"];
                oneEmpty = MergeDR.IsEmptyMapiProp((RDOMail)Item1, anniversaryProp);
                otherEmpty = MergeDR.IsEmptyMapiProp((RDOMail)Item2, anniversaryProp);
                if (oneEmpty && !otherEmpty)
                {
                    if (eMode != EMergeItemsMode.DetectOnly)
                    {
                        MergeLogAction(propcur, EMergeLogAction.mlaSet, Item2.Anniversary);
                        Item1.Anniversary = Item2.Anniversary;
                        bItem1_Changed = true;
                    }
                }
                else if (!oneEmpty && !otherEmpty)
                {
                    DateTime dtmOne = Item1.Anniversary;
                    if (dtmOne != Item2.Anniversary)
                    {
                        EMergeItemsResult res = MergePropBirthdayOrAnniversary(ref dtmOne, Item2.Anniversary);
                        switch (res)
                        {
                            case EMergeItemsResult.mirOK:
                                if (eMode != EMergeItemsMode.DetectOnly)
                                {
                                    MergeLogAction(propcur, EMergeLogAction.mlaReplace, Item1.Anniversary, dtmOne);
                                    Item1.Anniversary = dtmOne;
                                    bItem1_Changed = true;
                                }
                                break;
                            case EMergeItemsResult.mirNone:
                                MergeLogAction(propcur, EMergeLogAction.mlaLeave, Item1.Anniversary, Item2.Anniversary);
                                break;
                            case EMergeItemsResult.mirConflict:
                                MergeLogAction(propcur, EMergeLogAction.mlaConflict, Item1.Anniversary, Item2.Anniversary);
                                iConflicts++;
                                sConflicts = String.Format("{0}{1}", string.IsNullOrEmpty(sConflicts) ? string.Empty : sConflicts + ";", "Contact.Anniversary");
                                if (eMode == EMergeItemsMode.Merge)
                                    eMode = EMergeItemsMode.DetectOnly;
                                break;
                            default:
                                throw new Exception("MergePropBirthdayOrAnniversary return unknown value");
                        }
                    }
                }

                // title
                propcur = "Title";
                // The helper receives only a DetectOnly flag, so it cannot tell Merge from
                // MergeSkipConflicts, and it works on the wrappers. This method only counts its
                // conflicts and applies the switch to DetectOnly; no MergeLogAction is written at
                // this level.
                switch (MergePropContactTitle(currProps_Contact1, currProps_Contact2, eMode == EMergeItemsMode.DetectOnly))
                {
                    case EMergeItemsResult.mirOK:
                        // mirOK marks Item1 changed only when not detecting. In DetectOnly a mirOK
                        // result neither sets the flag nor counts as a conflict.
                        if (eMode != EMergeItemsMode.DetectOnly) bItem1_Changed = true;
                        break;
                    case EMergeItemsResult.mirNone:
                        break;
                    case EMergeItemsResult.mirConflict:
                        iConflicts++;
                        sConflicts = String.Format("{0}{1}", string.IsNullOrEmpty(sConflicts) ? string.Empty : sConflicts + ";", "Contact.Title");
                        if (eMode == EMergeItemsMode.Merge)
                            eMode = EMergeItemsMode.DetectOnly;
                        break;
                    default:
                        throw new Exception("Unknown ret value");
                }

                // suffix
                propcur = "Suffix";
                // Suffix, IMAddress, NickName, CustomerID and GovernmentIDNumber all use the plain
                // fill-or-conflict pattern, with no similar rules.
                oneEmpty = IsEmptyString(Item1.Suffix);
                otherEmpty = IsEmptyString(Item2.Suffix);
                if (oneEmpty && !otherEmpty)
                {
                    if (eMode != EMergeItemsMode.DetectOnly)
                    {
                        MergeLogAction(propcur, EMergeLogAction.mlaSet, Item2.Suffix);
                        Item1.Suffix = Item2.Suffix;
                        bItem1_Changed = true;
                    }
                }
                else if (!oneEmpty && !otherEmpty && (StrComp(Item1.Suffix, Item2.Suffix, true) != 0))
                {
                    MergeLogAction(propcur, EMergeLogAction.mlaConflict, Item1.Suffix, Item2.Suffix);
                    iConflicts++;
                    sConflicts = String.Format("{0}{1}", string.IsNullOrEmpty(sConflicts) ? string.Empty : sConflicts + ";", "Contact.Suffix");
                    if (eMode == EMergeItemsMode.Merge)
                        eMode = EMergeItemsMode.DetectOnly;
                }

                // IMAddress
                propcur = "IMAddress";
                oneEmpty = IsEmptyString(Item1.IMAddress);
                otherEmpty = IsEmptyString(Item2.IMAddress);
                if (oneEmpty && !otherEmpty)
                {
                    if (eMode != EMergeItemsMode.DetectOnly)
                    {
                        MergeLogAction(propcur, EMergeLogAction.mlaSet, Item2.IMAddress);
                        Item1.IMAddress = Item2.IMAddress;
                        bItem1_Changed = true;
                    }
                }
                else if (!oneEmpty && !otherEmpty && (StrComp(Item1.IMAddress, Item2.IMAddress, true) != 0))
                {
                    MergeLogAction(propcur, EMergeLogAction.mlaConflict, Item1.IMAddress, Item2.IMAddress);
                    iConflicts++;
                    sConflicts = String.Format("{0}{1}", string.IsNullOrEmpty(sConflicts) ? string.Empty : sConflicts + ";", "Contact.IMAddress");
                    if (eMode == EMergeItemsMode.Merge)
                        eMode = EMergeItemsMode.DetectOnly;
                }

                // NickName
                propcur = "NickName";
                oneEmpty = IsEmptyString(Item1.NickName);
                otherEmpty = IsEmptyString(Item2.NickName);
                if (oneEmpty && !otherEmpty)
                {
                    if (eMode != EMergeItemsMode.DetectOnly)
                    {
                        MergeLogAction(propcur, EMergeLogAction.mlaSet, Item2.NickName);
                        Item1.NickName = Item2.NickName;
                        bItem1_Changed = true;
                    }
                }
                else if (!oneEmpty && !otherEmpty && (StrComp(Item1.NickName, Item2.NickName, true) != 0))
                {
                    MergeLogAction(propcur, EMergeLogAction.mlaConflict, Item1.NickName, Item2.NickName);
                    iConflicts++;
                    sConflicts = String.Format("{0}{1}", string.IsNullOrEmpty(sConflicts) ? string.Empty : sConflicts + ";", "Contact.NickName");
                    if (eMode == EMergeItemsMode.Merge)
                        eMode = EMergeItemsMode.DetectOnly;
                }

                // CustomerID
                propcur = "CustomerID";
                oneEmpty = IsEmptyString(Item1.CustomerID);
                otherEmpty = IsEmptyString(Item2.CustomerID);
                if (oneEmpty && !otherEmpty)
                {
                    if (eMode != EMergeItemsMode.DetectOnly)
                    {
                        MergeLogAction(propcur, EMergeLogAction.mlaSet, Item2.CustomerID);
                        Item1.CustomerID = Item2.CustomerID;
                        bItem1_Changed = true;
                    }
                }
                else if (!oneEmpty && !otherEmpty && (StrComp(Item1.CustomerID, Item2.CustomerID, true) != 0))
                {
                    MergeLogAction(propcur, EMergeLogAction.mlaConflict, Item1.CustomerID, Item2.CustomerID);
                    iConflicts++;
                    sConflicts = String.Format("{0}{1}", string.IsNullOrEmpty(sConflicts) ? string.Empty : sConflicts + ";", "Contact.CustomerID");
                    if (eMode == EMergeItemsMode.Merge)
                        eMode = EMergeItemsMode.DetectOnly;
                }

                // GovernmentIDNumber
                propcur = "GovernmentIDNumber";
                oneEmpty = IsEmptyString(Item1.GovernmentIDNumber);
                otherEmpty = IsEmptyString(Item2.GovernmentIDNumber);
                if (oneEmpty && !otherEmpty)
                {
                    if (eMode != EMergeItemsMode.DetectOnly)
                    {
                        MergeLogAction(propcur, EMergeLogAction.mlaSet, Item2.GovernmentIDNumber);
                        Item1.GovernmentIDNumber = Item2.GovernmentIDNumber;
                        bItem1_Changed = true;
                    }
                }
                else if (!oneEmpty && !otherEmpty && (StrComp(Item1.GovernmentIDNumber, Item2.GovernmentIDNumber, true) != 0))
                {
                    MergeLogAction(propcur, EMergeLogAction.mlaConflict, Item1.GovernmentIDNumber, Item2.GovernmentIDNumber);
                    iConflicts++;
                    sConflicts = String.Format("{0}{1}", string.IsNullOrEmpty(sConflicts) ? string.Empty : sConflicts + ";", "Contact.GovernmentIDNumber");
                    if (eMode == EMergeItemsMode.Merge)
                        eMode = EMergeItemsMode.DetectOnly;
                }

                // Gender
                propcur = "Gender";
                CCompareProperty genderProp = props["Contact.Gender"];
                // olUnspecified counts as empty. A specified gender fills an unspecified one, and
                // two different specified genders conflict.
                oneEmpty = Item1.Gender == rdoGender.olUnspecified;
                otherEmpty = Item2.Gender == rdoGender.olUnspecified;
                if (oneEmpty && !otherEmpty)
                {
                    if (eMode != EMergeItemsMode.DetectOnly)
                    {
                        MergeLogAction(propcur, EMergeLogAction.mlaSet, MergeDR.Gender2Str(Item2.Gender));
                        Item1.Gender = Item2.Gender;
                        bItem1_Changed = true;
                    }
                }
                else if (!oneEmpty && !otherEmpty && (Item1.Gender != Item2.Gender))
                {
                    MergeLogAction(propcur, EMergeLogAction.mlaConflict, MergeDR.Gender2Str(Item1.Gender), MergeDR.Gender2Str(Item2.Gender));
                    iConflicts++;
                    sConflicts = String.Format("{0}{1}", string.IsNullOrEmpty(sConflicts) ? string.Empty : sConflicts + ";", "Contact.Gender");
                    if (eMode == EMergeItemsMode.Merge)
                        eMode = EMergeItemsMode.DetectOnly;
                }

                // CompanyName+CompanyContactsRule
                propcur = "CompanyName" + (CompanyRule ? "(CompanyContactsRule)" : "(PersonalContactsRule)");
                // Under CompanyRule, differing company names conflict unless the similar
                // OneMissChar rule applies. Under the personal rule they are combined into one
                // "/"-separated list.
                oneEmpty = IsEmptyString(Item1.CompanyName);
                otherEmpty = IsEmptyString(Item2.CompanyName);
                if (oneEmpty && !otherEmpty)
                {
                    if (eMode != EMergeItemsMode.DetectOnly)
                    {
                        MergeLogAction(propcur, EMergeLogAction.mlaSet, Item2.CompanyName);
                        Item1.CompanyName = Item2.CompanyName;
                        bItem1_Changed = true;
                    }
                }
                else if (!oneEmpty && !otherEmpty && (StrComp(Item1.CompanyName, Item2.CompanyName, true) != 0))
                {
                    if (CompanyRule)
                    {
                        bool bConflict = true;
                        Globals.Log.Assert((oneType != EContactType.ctPersonalContact) && (otherType != EContactType.ctPersonalContact), "MergeDR.MergeItems_Contacts", "Company582");
                        // Company names get only the OneMissChar rule, not StartsWith. The rule is
                        // gated by the recorded emptiness of the first Item1's company name.
                        if (bSimilarCustomDup && oSO.bOriginalCompanyIsEmpty && StrOneMissChar(Item1.CompanyName, Item2.CompanyName))
                        {
                            if (Item1.CompanyName.Length > Item2.CompanyName.Length)
                            {
                                MergeLogAction(propcur, EMergeLogAction.mlaLeave, Item1.CompanyName, Item2.CompanyName, null, "similar rule \"OneMissChar\": leave prev longest duplicate value");
                                // Keeps Item1's longer company name; nothing is written, whatever
                                // the mode.
                                bConflict = false;
                            }
                            else
                            {
                                if (eMode != EMergeItemsMode.DetectOnly)
                                {
                                    MergeLogAction(propcur, EMergeLogAction.mlaReplace, Item1.CompanyName, Item2.CompanyName, null, "similar rule \"OneMissChar\": replace prev duplicate value with longest");
                                    Item1.CompanyName = Item2.CompanyName;
                                    bItem1_Changed = true;
                                }
                                bConflict = false;
                            }
                        }
                        if (bConflict)
                        {
                            MergeLogAction(propcur, EMergeLogAction.mlaConflict, Item1.CompanyName, Item2.CompanyName);
                            iConflicts++;
                            sConflicts = String.Format("{0}{1}", string.IsNullOrEmpty(sConflicts) ? string.Empty : sConflicts + ";", "Contact.CompanyName");
                            if (eMode == EMergeItemsMode.Merge)
                                eMode = EMergeItemsMode.DetectOnly;
                        }
                    }
                    else
                    {
                        // The personal rule never produces a conflict. In DetectOnly this step
                        // does nothing at all.
                        if (eMode != EMergeItemsMode.DetectOnly)
                        {
                            // In Merge mode, a type conflict would already have switched to
                            // DetectOnly, so reaching this line means neither side is a company
                            // contact. MergeSkipConflicts keeps merging after a type conflict, so
                            // personal against company can occur there, and the check is skipped.
                            if (eMode != EMergeItemsMode.MergeSkipConflicts)
                                Globals.Log.Assert((oneType != EContactType.ctCompanyContact) && (otherType != EContactType.ctCompanyContact), "MergeDR.MergeItems_Contacts", "Company589");
                            string merged = Item1.CompanyName;
                            // MergePropStrList adds Item2's value into merged, using "/" and text
                            // comparison. Item1 is written only when it returns true. The three
                            // trailing flags here are false, false, true; the web pages below pass
                            // different ones.
                            if (MergePropStrList(ref merged, Item2.CompanyName, "/", EStrCompEx.sceTextCompare, false, false, true))
                            {
                                MergeLogAction(propcur, EMergeLogAction.mlaMerge, Item1.CompanyName, Item2.CompanyName, merged);
                                Item1.CompanyName = merged;
                                bItem1_Changed = true;
                            }
                        }
                    }
                }

                // Department+CompanyContactsRule
                propcur = "Department" + (CompanyRule ? "(CompanyContactsRule)" : "(PersonalContactsRule)");
                // Department follows the company-name handling, except that under CompanyRule
                // there is no similar rule, so any difference is a conflict.
                oneEmpty = IsEmptyString(Item1.Department);
                otherEmpty = IsEmptyString(Item2.Department);
                if (oneEmpty && !otherEmpty)
                {
                    if (eMode != EMergeItemsMode.DetectOnly)
                    {
                        MergeLogAction(propcur, EMergeLogAction.mlaSet, Item2.Department);
                        Item1.Department = Item2.Department;
                        bItem1_Changed = true;
                    }
                }
                else if (!oneEmpty && !otherEmpty && (StrComp(Item1.Department, Item2.Department, true) != 0))
                {
                    if (CompanyRule)
                    {
                        Globals.Log.Assert((oneType != EContactType.ctPersonalContact) && (otherType != EContactType.ctPersonalContact), "MergeDR.MergeItems_Contacts", "Department618");
                        MergeLogAction(propcur, EMergeLogAction.mlaConflict, Item1.Department, Item2.Department);
                        iConflicts++;
                        sConflicts = String.Format("{0}{1}", string.IsNullOrEmpty(sConflicts) ? string.Empty : sConflicts + ";", "Contact.Department");
                        if (eMode == EMergeItemsMode.Merge)
                            eMode = EMergeItemsMode.DetectOnly;
                    }
                    else
                    {
                        if (eMode != EMergeItemsMode.DetectOnly)
                        {
                            if (eMode != EMergeItemsMode.MergeSkipConflicts)
                                Globals.Log.Assert((oneType != EContactType.ctCompanyContact) && (otherType != EContactType.ctCompanyContact), "MergeDR.MergeItems_Contacts", "Department625");
                            string merged = Item1.Department;
                            // Same combination call and flags as for company name. With no change
                            // reported, the step leaves Item1 and bItem1_Changed untouched.
                            if (MergePropStrList(ref merged, Item2.Department, "/", EStrCompEx.sceTextCompare, false, false, true))
                            {
                                MergeLogAction(propcur, EMergeLogAction.mlaMerge, Item1.Department, Item2.Department, merged);
                                Item1.Department = merged;
                                bItem1_Changed = true;
                            }
                        }
                    }
                }

                // OfficeLocation+CompanyContactsRule
                propcur = "OfficeLocation" + (CompanyRule ? "(CompanyContactsRule)" : "(PersonalContactsRule)");
                // OfficeLocation is handled exactly like Department.
                oneEmpty = IsEmptyString(Item1.OfficeLocation);
                otherEmpty = IsEmptyString(Item2.OfficeLocation);
                if (oneEmpty && !otherEmpty)
                {
                    if (eMode != EMergeItemsMode.DetectOnly)
                    {
                        MergeLogAction(propcur, EMergeLogAction.mlaSet, Item2.OfficeLocation);
                        Item1.OfficeLocation = Item2.OfficeLocation;
                        bItem1_Changed = true;
                    }
                }
                else if (!oneEmpty && !otherEmpty && (StrComp(Item1.OfficeLocation, Item2.OfficeLocation, true) != 0))
                {
                    if (CompanyRule)
                    {
                        Globals.Log.Assert((oneType != EContactType.ctPersonalContact) && (otherType != EContactType.ctPersonalContact), "MergeDR.MergeItems_Contacts", "OfficeLocation655");
                        MergeLogAction(propcur, EMergeLogAction.mlaConflict, Item1.OfficeLocation, Item2.OfficeLocation);
                        iConflicts++;
                        sConflicts = String.Format("{0}{1}", string.IsNullOrEmpty(sConflicts) ? string.Empty : sConflicts + ";", "Contact.OfficeLocation");
                        if (eMode == EMergeItemsMode.Merge)
                            eMode = EMergeItemsMode.DetectOnly;
                    }
                    else
                    {
                        if (eMode != EMergeItemsMode.DetectOnly)
                        {
                            if (eMode != EMergeItemsMode.MergeSkipConflicts)
                                Globals.Log.Assert((oneType != EContactType.ctCompanyContact) && (otherType != EContactType.ctCompanyContact), "MergeDR.MergeItems_Contacts", "OfficeLocation662");
                            string merged = Item1.OfficeLocation;
                            if (MergePropStrList(ref merged, Item2.OfficeLocation, "/", EStrCompEx.sceTextCompare, false, false, true))
                            {
                                MergeLogAction(propcur, EMergeLogAction.mlaMerge, Item1.OfficeLocation, Item2.OfficeLocation, merged);
                                Item1.OfficeLocation = merged;
                                bItem1_Changed = true;
                            }
                        }
                    }
                }

                // Addresses
                propcur = "Addresses";
                // The helper receives the current eMode, which may already be DetectOnly after an
                // earlier conflict.
                switch (MergePropContactAddresses(currProps_Contact1, currProps_Contact2, eMode))
                {
                    case EMergeItemsResult.mirOK:
                        if (eMode != EMergeItemsMode.DetectOnly) bItem1_Changed = true;
                        break;
                    case EMergeItemsResult.mirNone:
                        break;
                    case EMergeItemsResult.mirConflict:
                        iConflicts++;
                        // One tag stands for any address conflict; it does not say which address
                        // differed.
                        sConflicts = String.Format("{0}{1}", string.IsNullOrEmpty(sConflicts) ? string.Empty : sConflicts + ";", "Contact.AnyAddress");
                        if (eMode == EMergeItemsMode.Merge)
                            eMode = EMergeItemsMode.DetectOnly;
                        break;
                    default:
                        throw new Exception("MergePropContactAddresses - Unknown ret value");
                }

                //---
                //--- generic properties
                //---

                // Assistant
                propcur = "AssistantName";
                // The generic string fields below are combined and never reported as conflicts.
                // They are skipped entirely in DetectOnly, including after a Merge has been
                // lowered.
                if (eMode != EMergeItemsMode.DetectOnly)
                {
                    string merged = SafeString(Item1.AssistantName);
                    // The combination uses the same "/" separator and flags as the personal-rule
                    // company fields. Only a true result writes Item1 and logs the merged value.
                    if (MergePropStrList(ref merged, SafeString(Item2.AssistantName), "/", EStrCompEx.sceTextCompare, false, false, true))
                    {
                        MergeLogAction(propcur, EMergeLogAction.mlaMerge, SafeString(Item1.AssistantName), SafeString(Item2.AssistantName), merged);
                        Item1.AssistantName = merged;
                        bItem1_Changed = true;
                    }
                }

                // attachments
                propcur = "Attachments";
                // Attachments, body, categories and linked contacts are merged by shared helpers
                // over the RDOMail view. Each returns true when it changed Item1, and none is
                // called in DetectOnly.
                if ((eMode != EMergeItemsMode.DetectOnly) && MergePropAttachments((RDOMail)Item1, (RDOMail)Item2))
                {
                    bItem1_Changed = true;
                }

                // body
                propcur = "Body";
                if ((eMode != EMergeItemsMode.DetectOnly) && MergePropBody((RDOMail)Item1, (RDOMail)Item2))
                {
                    bItem1_Changed = true;
                }

                // categories
                propcur = "Categories";
                if ((eMode != EMergeItemsMode.DetectOnly) && MergePropCategories((RDOMail)Item1, (RDOMail)Item2))
                {
                    bItem1_Changed = true;
                }

                // contacts
                propcur = "Contacts";
                if ((eMode != EMergeItemsMode.DetectOnly) && MergePropContacts((RDOMail)Item1, (RDOMail)Item2))
                {
                    bItem1_Changed = true;
                }

                // email address
                propcur = "Emails";
                // Emails, like addresses and phones, can raise a conflict. After a switch to
                // DetectOnly, the helper receives that mode.
                switch (MergePropContactEmails(currProps_Contact1, currProps_Contact2, eMode))
                {
                    case EMergeItemsResult.mirOK:
                        if (eMode != EMergeItemsMode.DetectOnly) bItem1_Changed = true;
                        break;
                    case EMergeItemsResult.mirNone:
                        break;
                    case EMergeItemsResult.mirConflict:
                        iConflicts++;
                        sConflicts = String.Format("{0}{1}", string.IsNullOrEmpty(sConflicts) ? string.Empty : sConflicts + ";", "Contact.AnyEmailAddress");
                        if (eMode == EMergeItemsMode.Merge)
                            eMode = EMergeItemsMode.DetectOnly;
                        break;
                    default:
                        throw new Exception("MergePropContactEmails - Unknown ret value");
                }

                // JobTitle
                propcur = "JobTitle";
                if (eMode != EMergeItemsMode.DetectOnly)
                {
                    // JobTitle, ManagerName, Profession and Spouse are combined the same way as
                    // AssistantName.
                    string merged = SafeString(Item1.JobTitle);
                    if (MergePropStrList(ref merged, SafeString(Item2.JobTitle), "/", EStrCompEx.sceTextCompare, false, false, true))
                    {
                        MergeLogAction(propcur, EMergeLogAction.mlaMerge, SafeString(Item1.JobTitle), SafeString(Item2.JobTitle), merged);
                        Item1.JobTitle = merged;
                        bItem1_Changed = true;
                    }
                }

                // ManagerName
                propcur = "ManagerName";
                if (eMode != EMergeItemsMode.DetectOnly)
                {
                    string merged = SafeString(Item1.ManagerName);
                    if (MergePropStrList(ref merged, SafeString(Item2.ManagerName), "/", EStrCompEx.sceTextCompare, false, false, true))
                    {
                        MergeLogAction(propcur, EMergeLogAction.mlaMerge, SafeString(Item1.ManagerName), SafeString(Item2.ManagerName), merged);
                        Item1.ManagerName = merged;
                        bItem1_Changed = true;
                    }
                }

                // phones
                propcur = "Phones";
                switch (MergePropContactPhones(currProps_Contact1, currProps_Contact2, eMode))
                {
                    case EMergeItemsResult.mirOK:
                        if (eMode != EMergeItemsMode.DetectOnly) bItem1_Changed = true;
                        break;
                    case EMergeItemsResult.mirNone:
                        break;
                    case EMergeItemsResult.mirConflict:
                        iConflicts++;
                        sConflicts = String.Format("{0}{1}", string.IsNullOrEmpty(sConflicts) ? string.Empty : sConflicts + ";", "Contact.AnyPhone");
                        if (eMode == EMergeItemsMode.Merge)
                            eMode = EMergeItemsMode.DetectOnly;
                        break;
                    default:
                        throw new Exception("MergePropContactPhones - Unknown ret value");
                }

                // Profession
                propcur = "Profession";
                if (eMode != EMergeItemsMode.DetectOnly)
                {
                    string merged = SafeString(Item1.Profession);
                    if (MergePropStrList(ref merged, SafeString(Item2.Profession), "/", EStrCompEx.sceTextCompare, false, false, true))
                    {
                        MergeLogAction(propcur, EMergeLogAction.mlaMerge, SafeString(Item1.Profession), SafeString(Item2.Profession), merged);
                        Item1.Profession = merged;
                        bItem1_Changed = true;
                    }
                }

                // Sensitivity
                propcur = "Sensitivity";
                // Sensitivity is compared as an enum value and can only rise. If Item2's value is
                // higher, Item1 takes it; otherwise Item1 keeps its own.
                if ((eMode != EMergeItemsMode.DetectOnly) && (Item1.Sensitivity < Item2.Sensitivity))
                {
                    MergeLogAction(propcur, EMergeLogAction.mlaReplace, Sensitivity2Str(Item1.Sensitivity), Sensitivity2Str(Item2.Sensitivity));
                    Item1.Sensitivity = Item2.Sensitivity;
                    bItem1_Changed = true;
                }

                // Spouse
                propcur = "Spouse";
                if (eMode != EMergeItemsMode.DetectOnly)
                {
                    string merged = SafeString(Item1.Spouse);
                    if (MergePropStrList(ref merged, SafeString(Item2.Spouse), "/", EStrCompEx.sceTextCompare, false, false, true))
                    {
                        MergeLogAction(propcur, EMergeLogAction.mlaMerge, SafeString(Item1.Spouse), SafeString(Item2.Spouse), merged);
                        Item1.Spouse = merged;
                        bItem1_Changed = true;
                    }
                }

                //
                // Web Pages
                //

                // BusinessHomePage
                propcur = "WebPage:BusinessHomePage";
                // Home pages are combined with " / " (spaces around the slash) and URL comparison,
                // using different flags from the text fields above.
                if (eMode != EMergeItemsMode.DetectOnly)
                {
                    string merged = SafeString(Item1.BusinessHomePage);
                    if (MergePropStrList(ref merged, SafeString(Item2.BusinessHomePage), " / ", EStrCompEx.sceHttpUrlCompare, true, false, false))
                    {
                        MergeLogAction(propcur, EMergeLogAction.mlaMerge, SafeString(Item1.BusinessHomePage), SafeString(Item2.BusinessHomePage), merged);
                        Item1.BusinessHomePage = merged;
                        bItem1_Changed = true;
                    }
                }

                // PersonalHomePage
                propcur = "WebPage:PersonalHomePage";
                if (eMode != EMergeItemsMode.DetectOnly)
                {
                    string merged = SafeString(Item1.PersonalHomePage);
                    if (MergePropStrList(ref merged, SafeString(Item2.PersonalHomePage), " / ", EStrCompEx.sceHttpUrlCompare, true, false, false))
                    {
                        MergeLogAction(propcur, EMergeLogAction.mlaMerge, SafeString(Item1.PersonalHomePage), SafeString(Item2.PersonalHomePage), merged);
                        Item1.PersonalHomePage = merged;
                        bItem1_Changed = true;
                    }
                }

                // -------------------------------------------------
                // PR_ACCOUNT	PT_UNICODE	Account	(0x3A00001F)
                // -------------------------------------------------
                propcur = "Account";
                if (eMode != EMergeItemsMode.DetectOnly)
                {
                    // The account is read through Fields with the PR_ACCOUNT tag and cast to
                    // string. Only an empty Item1 account is filled from Item2; differing accounts
                    // are left as they are and are not conflicts.
                    string merged = (string)Item1.Fields[Props.PR_ACCOUNT];
                    if (MergeDR.IsEmptyString(merged))
                    {
                        merged = (string)Item2.Fields[Props.PR_ACCOUNT];
                        if (!MergeDR.IsEmptyString(merged))
                        {
                            MergeLogAction(propcur, EMergeLogAction.mlaSet, merged);
                            Item1.Fields[Props.PR_ACCOUNT] = merged;
                            bItem1_Changed = true;
                        }
                    }
                }

                // -------------------------------------------------
                // remaining fields
                // -------------------------------------------------

                // children
                propcur = "Children";
                // The remaining fields only fill an empty Item1 value from Item2. A value already
                // on Item1 is kept, and differences are never conflicts.
                if ((eMode != EMergeItemsMode.DetectOnly) && MergeDR.IsEmptyString(Item1.Children) && !MergeDR.IsEmptyString(Item2.Children))
                {
                    MergeLogAction(propcur, EMergeLogAction.mlaSet, Item2.Children);
                    Item1.Children = Item2.Children;
                    bItem1_Changed = true;
                }
                // ComputerNetworkName
                propcur = "ComputerNetworkName";
                if ((eMode != EMergeItemsMode.DetectOnly) && MergeDR.IsEmptyString(Item1.ComputerNetworkName) && !MergeDR.IsEmptyString(Item2.ComputerNetworkName))
                {
                    MergeLogAction(propcur, EMergeLogAction.mlaSet, Item2.ComputerNetworkName);
                    Item1.ComputerNetworkName = Item2.ComputerNetworkName;
                    bItem1_Changed = true;
                }
                // FileAs
                propcur = "FileAs";
                if ((eMode != EMergeItemsMode.DetectOnly) && MergeDR.IsEmptyString(Item1.FileAs) && !MergeDR.IsEmptyString(Item2.FileAs))
                {
                    MergeLogAction(propcur, EMergeLogAction.mlaSet, Item2.FileAs);
                    Item1.FileAs = Item2.FileAs;
                    bItem1_Changed = true;
                }
                // FTPSite
                propcur = "FTPSite";
                if ((eMode != EMergeItemsMode.DetectOnly) && MergeDR.IsEmptyString(Item1.FTPSite) && !MergeDR.IsEmptyString(Item2.FTPSite))
                {
                    MergeLogAction(propcur, EMergeLogAction.mlaSet, Item2.FTPSite);
                    Item1.FTPSite = Item2.FTPSite;
                    bItem1_Changed = true;
                }
                // Hobby
                propcur = "Hobby";
                if ((eMode != EMergeItemsMode.DetectOnly) && MergeDR.IsEmptyString(Item1.Hobby) && !MergeDR.IsEmptyString(Item2.Hobby))
                {
                    MergeLogAction(propcur, EMergeLogAction.mlaSet, Item2.Hobby);
                    Item1.Hobby = Item2.Hobby;
                    bItem1_Changed = true;
                }
                // InternetFreeBusyAddress
                propcur = "InternetFreeBusyAddress";
                if ((eMode != EMergeItemsMode.DetectOnly) && MergeDR.IsEmptyString(Item1.InternetFreeBusyAddress) && !MergeDR.IsEmptyString(Item2.InternetFreeBusyAddress))
                {
                    MergeLogAction(propcur, EMergeLogAction.mlaSet, Item2.InternetFreeBusyAddress);
                    Item1.InternetFreeBusyAddress = Item2.InternetFreeBusyAddress;
                    bItem1_Changed = true;
                }
                // Language
                propcur = "Language";
                if ((eMode != EMergeItemsMode.DetectOnly) && MergeDR.IsEmptyString(Item1.Language) && !MergeDR.IsEmptyString(Item2.Language))
                {
                    MergeLogAction(propcur, EMergeLogAction.mlaSet, Item2.Language);
                    Item1.Language = Item2.Language;
                    bItem1_Changed = true;
                }
                // OrganizationalIDNumber
                propcur = "OrganizationalIDNumber";
                if ((eMode != EMergeItemsMode.DetectOnly) && MergeDR.IsEmptyString(Item1.OrganizationalIDNumber) && !MergeDR.IsEmptyString(Item2.OrganizationalIDNumber))
                {
                    MergeLogAction(propcur, EMergeLogAction.mlaSet, Item2.OrganizationalIDNumber);
                    Item1.OrganizationalIDNumber = Item2.OrganizationalIDNumber;
                    bItem1_Changed = true;
                }
                // Subject
                propcur = "Subject";
                if ((eMode != EMergeItemsMode.DetectOnly) && MergeDR.IsEmptyString(Item1.Subject) && !MergeDR.IsEmptyString(Item2.Subject))
                {
                    MergeLogAction(propcur, EMergeLogAction.mlaSet, Item2.Subject);
                    Item1.Subject = Item2.Subject;
                    bItem1_Changed = true;
                }

                // user fields
                if ((eMode != EMergeItemsMode.DetectOnly) && MergePropContactUserFields(Item1, Item2))
                    bItem1_Changed = true;

                // End: Analyze result
                propcur = "";
                // The result depends on the mode left after all steps, not on the requested one. A
                // requested DetectOnly gives mirConflict or mirOK. Merge with no conflict gives
                // mirOK if anything changed, otherwise mirNone. Merge with a conflict has already
                // become DetectOnly and returns mirConflict, even though steps before the first
                // conflict may have written to Item1.
                switch (eMode)
                {
                    case EMergeItemsMode.DetectOnly:
                        ret = (iConflicts > 0) ? EMergeItemsResult.mirConflict : EMergeItemsResult.mirOK;
                        // The no-change assertion applies only when the caller asked for
                        // DetectOnly. After a switch from Merge, steps before the first conflict
                        // may have set bItem1_Changed.
                        if (eMode == eModeFirstCall)
                            Globals.Log.Assert(bItem1_Changed == false, "MergeDR.MergeItems_Contacts", "1369");
                        break;
                    case EMergeItemsMode.Merge:
                        ret = (bItem1_Changed) ? EMergeItemsResult.mirOK : EMergeItemsResult.mirNone;
                        // Each conflict lowers Merge to DetectOnly, so still being in Merge with
                        // conflicts breaks that rule. It is asserted and reported as mirConflict.
                        if (iConflicts > 0)
                        {
                            Globals.Log.Assert(false, "MergeDR.MergeItems_Contacts", "1376");
                            ret = EMergeItemsResult.mirConflict;
                        }
                        break;
                    // MergeSkipConflicts ignores iConflicts. The result reports only whether Item1
                    // changed, and conflicts are visible only through sConflicts.
                    case EMergeItemsMode.MergeSkipConflicts:
                        ret = (bItem1_Changed) ? EMergeItemsResult.mirOK : EMergeItemsResult.mirNone;
                        break;
                    default:
                        Globals.Log.Assert(false, "MergeDR.MergeItems_Contacts", "1384");
                        ret = EMergeItemsResult.mirError;
                        break;
                }
            }
            catch (Exception e)
            {
                // Any exception is logged with the current step name and turned into mirError; it
                // is not rethrown. This includes the exceptions thrown for unknown helper results.
                Globals.Log.Error("MergeDR.MergeItems_Contacts", e, propcur);
                ret = EMergeItemsResult.mirError;
            }
            // Released after the try/catch, so the wrappers are freed both on success and after a
            // caught exception.
            if (currProps_Contact1 != null) currProps_Contact1.Done();
            if (currProps_Contact2 != null) currProps_Contact2.Done();
            // MergeLogEnd receives the final eMode, which can differ from the mode passed to
            // MergeLogStart.
            MergeLogEnd(eMode, ret);
            return ret;
        }
    }
}
