/*
 * Merges contact data from a second contact (Item2, the edited one) into a first contact (Item1)
 * during duplicate merging: the title, the three postal addresses, the three e-mail entries and
 * the four user fields. Each merge routine reads both sides and decides whether edited data can be
 * added without overwriting unrelated data. It then reports mirNone when there is nothing to do,
 * mirOK when something was merged, or mirConflict when the data does not fit. The title, address
 * and e-mail routines write to Item1 only outside detect-only mode, and the address and e-mail
 * routines write only on mirOK. Actions go through MergeLogAction, and failures are logged to
 * Globals.Log and rethrown. Small helpers rank titles, compare and format addresses and e-mails,
 * and classify a contact as personal, company or empty.
 */
using System;
using System.Windows.Forms;
using Redemption;
using DuplicateRemover;

namespace DuplicateRemover
{
    internal static partial class MergeDR
    {

        //////////////////////////////////////////////////////////////////////
        // ********** private static methods **********************************        
        private static EMergeItemsResult
        MergePropContactTitle(IContactProps Item1, IContactProps Item2, bool bDetectOnly)
        {
            // Compares the two titles in a fixed order of cases. An empty edited title changes
            // nothing, and an empty source title takes the edited one. Equal titles, ignoring
            // case, change nothing. Titles containing '/' go to MergePropStrList. Otherwise both
            // are classified: if either is unrecognised they are joined, and two recognised titles
            // are settled by MergePropContactTitle_MergeKnownTypes. The result is worked out the
            // same way whether or not bDetectOnly is set; only the assignment to Item1.Title
            // depends on it.
            EMergeItemsResult result = EMergeItemsResult.mirNone;
            try {
                // Both titles pass through SafeString and are trimmed, so surrounding spaces never
                // count as a difference.
                string sSource = SafeString(Item1.Title).Trim();
                string sEdited = SafeString(Item2.Title).Trim();
                if (IsEmptyString(sEdited))
                    result = EMergeItemsResult.mirNone;
                else if (IsEmptyString(sSource)) {
                    // In detect-only mode both the log entry and the write are skipped, but mirOK
                    // is still returned to report that a merge would happen.
                    if (!bDetectOnly) {
                        MergeLogAction("Title", EMergeLogAction.mlaSet, sEdited);
                        Item1.Title = sEdited;
                    }
                    result = EMergeItemsResult.mirOK;
                } else if (StrComp(sSource, sEdited, true) == 0)
                    result = EMergeItemsResult.mirNone;
                else if (sSource.IndexOf('/') != -1 || sEdited.IndexOf('/') != -1) {
                    // sSource is passed by reference. When MergePropStrList returns true, sSource
                    // holds the merged text that is logged and written below. When it returns
                    // false, the title is left as it is.
                    if (!MergePropStrList(ref sSource, sEdited, "/", EStrCompEx.sceTextCompare, true, false, false))
                        result = EMergeItemsResult.mirNone;
                    else {
                        if (!bDetectOnly) {
                            MergeLogAction("Title", EMergeLogAction.mlaMerge,
                                Item1.Title, Item2.Title, sSource, "Rule=MergeStrList");
                            Item1.Title = sSource;
                        }
                        result = EMergeItemsResult.mirOK;
                    }
                } else {
                    EContactTitleType nTitle1 = MergePropContactTitle_GetType(sSource);
                    EContactTitleType nTitle2 = MergePropContactTitle_GetType(sEdited);
                    // A title outside the known lists cannot be ranked, so both are kept side by
                    // side: "Sir" and "Mr" become "Sir/Mr". Neither title contains '/' at this
                    // point, since those cases were handled above.
                    if (nTitle1 == EContactTitleType.cttUnknown || nTitle2 == EContactTitleType.cttUnknown) {
                        if (!bDetectOnly) {
                            sSource = sSource + "/" + sEdited;
                            MergeLogAction("Title", EMergeLogAction.mlaMerge,
                                Item1.Title, Item2.Title, sSource, "Rule=MergeStrList");
                            Item1.Title = sSource;
                        }
                        result = EMergeItemsResult.mirOK;
                    } else {
                        // mirOK only comes back when the edited title's category wins, which is
                        // why the edited text itself is written. For example, "Mr" against "Dr."
                        // ranks Doctor higher, so Title becomes "Dr.".
                        switch (MergePropContactTitle_MergeKnownTypes(ref nTitle1, nTitle2)) {
                            // The categories are equal in rank or the source wins, for example
                            // "Mrs" kept over "Miss". This entry is logged even in detect-only
                            // mode.
                            case EMergeItemsResult.mirNone: // No Common
                                MergeLogAction("Title", EMergeLogAction.mlaLeave,
                                    Item1.Title, Item2.Title);
                                result = EMergeItemsResult.mirNone;
                                break;
                            case EMergeItemsResult.mirOK: // Replaced
                                if (!bDetectOnly) {
                                    MergeLogAction("Title", EMergeLogAction.mlaReplace,
                                        Item1.Title, sEdited);
                                    Item1.Title = sEdited;
                                }
                                result = EMergeItemsResult.mirOK;
                                break;
                            // A man's title meets a woman's title, for example "Mr" and "Ms". This
                            // is logged in both modes, and Item1 keeps its title.
                            case EMergeItemsResult.mirConflict: // Conflict
                                MergeLogAction("Title", EMergeLogAction.mlaConflict,
                                    Item1.Title, Item2.Title);
                                result = EMergeItemsResult.mirConflict;
                                break;
                            default:
                                throw new Exception(
                                    "MergeDR.MergePropContactTitle: " + 
                                    "MergeContactTitlesMergeKnowTypes return unknown value");
                        }
                    }
                }
            } catch(Exception e) {
                // Records the failure under this method's name and rethrows it, so the caller
                // still sees the exception.
                Globals.Log.Error("MergeDR.MergePropContactTitle", e);
                throw e;
            }
            return result;
        }

        /// <summary>
        /// Classifies one title by wrapping it in slashes and searching slash-separated lists,
        /// ignoring case, so only a whole entry matches. For example, "Mrs" becomes "/Mrs/", which
        /// is not found in "/Mr/Mr./Mister/" but is found in "/Mrs/Mrs./". An empty title gives
        /// "//", which matches nothing. Unlisted spellings, such as "Dr" without a dot or "Prof"
        /// without a dot, give cttUnknown.
        /// </summary>
        private static EContactTitleType 
        MergePropContactTitle_GetType(string sTitleItem)
        {
            EContactTitleType type = EContactTitleType.cttUnknown;
            string Val = "/" + sTitleItem.Trim() + "/";
            if ("/Mr/Mr./Mister/".IndexOf(Val, StringComparison.OrdinalIgnoreCase) != -1)
                type = EContactTitleType.cttMan;
            else if ("/Ms/Ms./".IndexOf(Val, StringComparison.OrdinalIgnoreCase) != -1)
                type = EContactTitleType.cttWomanUnknown;
            else if ("/Miss/".IndexOf(Val, StringComparison.OrdinalIgnoreCase) != -1)
                type = EContactTitleType.cttWomanUnmarried;
            else if ("/Mrs/Mrs./".IndexOf(Val, StringComparison.OrdinalIgnoreCase) != -1)
                type = EContactTitleType.cttWomanMarried;
            else if ("/Dr./Doctor/".IndexOf(Val, StringComparison.OrdinalIgnoreCase) != -1)
                type = EContactTitleType.cttDoctor;
            else if ("/Prof./Professor/".IndexOf(Val, StringComparison.OrdinalIgnoreCase) != -1)
                type = EContactTitleType.cttProfessor;
            else
                type = EContactTitleType.cttUnknown;

            return type;
        }

        /// <summary>
        /// Ranks two recognised title categories. A man's title against any woman's title is a
        /// conflict. Otherwise Professor beats everything, then Doctor; among women's titles,
        /// Married beats Unmarried, which beats the unspecified one. The winner is always one of
        /// the two inputs, so mirOK (with nType1 set to the winner) means nType2 won, and mirNone
        /// means nType1 already won. Equal inputs return mirNone.
        /// </summary>
        private static EMergeItemsResult 
        MergePropContactTitle_MergeKnownTypes(ref EContactTitleType nType1, EContactTitleType nType2)
        {
            bool bConflict = false;
            EContactTitleType NewType = nType1;
            #region Check incoming types != cttUnknown
            // Callers must filter out cttUnknown first, as MergePropContactTitle does; otherwise
            // this throws.
            if (nType1 == EContactTitleType.cttUnknown || nType2 == EContactTitleType.cttUnknown)
                throw new Exception("MergeDR.MergePropContactTitle_MergeKnownTypes: " +
                    "nType1 == cttUnknown Or nType2 == cttUnknown");
            #endregion
            if (nType1 != nType2) {
                // This test comes before the Professor and Doctor rules and is symmetric, so the
                // order in which the two titles arrive does not matter.
                if ((nType1 == EContactTitleType.cttMan && (nType2 == EContactTitleType.cttWomanUnknown || nType2 == EContactTitleType.cttWomanUnmarried || nType2 == EContactTitleType.cttWomanMarried))
                  || (nType2 == EContactTitleType.cttMan && (nType1 == EContactTitleType.cttWomanUnknown || nType1 == EContactTitleType.cttWomanUnmarried || nType1 == EContactTitleType.cttWomanMarried))) {
                    bConflict = true;
                } else if (nType1 == EContactTitleType.cttProfessor || nType2 == EContactTitleType.cttProfessor) {
                    NewType = EContactTitleType.cttProfessor;
                } else if (nType1 == EContactTitleType.cttDoctor || nType2 == EContactTitleType.cttDoctor) {
                    // Doctor beats a man's or woman's title: "Ms" and "Dr." give Doctor.
                    NewType = EContactTitleType.cttDoctor;
                /////////////////////////////////////////////////////////////////////////
                // If non of the above did: nType1 = WomanUnknown/Unmarried/Married
                // and (nType2 is WomanUnknown or WomanUnmarried or WomanMarried)
                } else if (nType1 == EContactTitleType.cttWomanUnknown
                        || nType1 == EContactTitleType.cttWomanUnmarried
                        || nType1 == EContactTitleType.cttWomanMarried) {
                    if (nType2 == EContactTitleType.cttWomanUnknown
                     || nType2 == EContactTitleType.cttWomanUnmarried
                     || nType2 == EContactTitleType.cttWomanMarried) {
                        ///////////////////////////////////////////////////////////////
                        // Rule: Married takes precedence
                        if (nType1 == EContactTitleType.cttWomanMarried 
                         || nType2 == EContactTitleType.cttWomanMarried) {
                            // For example, "Ms" against "Mrs" gives Married. If nType1 was already
                            // Married, the result is mirNone.
                            NewType = EContactTitleType.cttWomanMarried;
                        } else if (nType1 == EContactTitleType.cttWomanUnmarried
                                || nType2 == EContactTitleType.cttWomanUnmarried) {
                            NewType = EContactTitleType.cttWomanUnmarried;
                        } else {
                            Globals.Log.Assert(
                                nType1 == EContactTitleType.cttWomanUnknown
                             && nType2 == EContactTitleType.cttWomanUnknown,
                                "MergeDR.MergePropContactTitle_MergeKnownTypes", 
                                "nType1 == cttWomanUnknown And nType2 == cttWomanUnknown");
                        }
                    }
                }
            }
            // Conflict check must be first
            if (bConflict)
                return EMergeItemsResult.mirConflict;            
            // A changed winner is handed back through the ref parameter together with mirOK.
            if (NewType != nType1) {
                nType1 = NewType;
                return EMergeItemsResult.mirOK;
            }
            return EMergeItemsResult.mirNone;
        }

        /// <summary>
        /// Merges the three postal addresses of Item2 into the three address slots of Item1. Each
        /// non-empty edited address is first looked for in all source slots and skipped if already
        /// present. Otherwise it may only go to the slots in its arTable row: a business address to
        /// Business or Other, a home address to Home or Other, and an other address only to Other.
        /// Within those slots it replaces a source address it contains, or else takes the first
        /// empty slot. All changes stay in memory until the final write.
        /// </summary>
        private static EMergeItemsResult
        MergePropContactAddresses(IContactProps Item1, IContactProps Item2, EMergeItemsMode nMode)
        {
            EMergeItemsResult result = EMergeItemsResult.mirNone;
            // arOrder lists the edited address kinds in processing order. Each arTable row lists,
            // in order of preference, the source slots the matching edited address may occupy, and
            // ends with capINVALID.
            EContactAddressProp[] arOrder = new EContactAddressProp[3];
            EContactAddressProp[,] arTable = new EContactAddressProp[3,3];
            // arSourceBup is built from each address read from Item1 before merging and is used
            // only to log the pre-merge state. arSource is the working copy that the merge
            // changes.
            TContactAddress[] arSourceBup = new TContactAddress[3];
            TContactAddress[] arSource = new TContactAddress[3];
            TContactAddress[] arEdited = new TContactAddress[3];
            bool bAddrNoMatch;
            int nAddrSrc, nTablePos;
            bool bDetectOnly = (nMode == EMergeItemsMode.DetectOnly);
            // Counts addresses placed so far. MergeSkipConflicts uses it to choose between mirOK
            // and mirConflict when an address cannot be placed.
            int nAddrMerged = 0;

            Globals.Log.Assert(true, "MergeDR.MergePropContactAddresses",
                "capBusiness == 1 and capHome == 2 and capOther == 3");
            try {
                #region Setup arrays & Init BusinessAddress row
                // Builds one row per edited address kind. Each row ends with capINVALID so the
                // slot search stops there.
                nAddrSrc = 0;
                nTablePos = 0;
                // ArOrder
                arOrder[nAddrSrc] = EContactAddressProp.capBusiness;
                // Business
                arTable[nAddrSrc, nTablePos] = EContactAddressProp.capBusiness;
                nTablePos++;
                // Other
                arTable[nAddrSrc, nTablePos] = EContactAddressProp.capOther;
                nTablePos++;
                // End sign
                arTable[nAddrSrc, nTablePos] = EContactAddressProp.capINVALID;
                nTablePos++;
                nAddrSrc++;
                #endregion
                #region Init HomeAddress row
                nTablePos = 0;
                // AdOrder
                arOrder[nAddrSrc] = EContactAddressProp.capHome;
                // Home
                arTable[nAddrSrc, nTablePos] = EContactAddressProp.capHome;
                nTablePos++;
                // Other
                arTable[nAddrSrc, nTablePos] = EContactAddressProp.capOther;
                nTablePos++;
                // End sign
                arTable[nAddrSrc, nTablePos] = EContactAddressProp.capINVALID;
                nTablePos++;
                nAddrSrc++;
                #endregion
                #region Init OtherAddress row
                nTablePos = 0;
                // AdOrder
                arOrder[nAddrSrc] = EContactAddressProp.capOther;
                // Other
                arTable[nAddrSrc, nTablePos] = EContactAddressProp.capOther;
                nTablePos++;
                // End sign
                arTable[nAddrSrc, nTablePos] = EContactAddressProp.capINVALID;
                nTablePos++;
                nAddrSrc++;
                #endregion
                nTablePos = 0;
                #region assertion
                // Checks that exactly one row was set up for each entry of arOrder, so nAddrSrc
                // ended at 3.
                Globals.Log.Assert(nAddrSrc == arOrder.GetUpperBound(0)+1,
                    "MergeDR.MergePropContactAddresses", "4918");
                #endregion

                #region precache all addresses and backup source
                nAddrSrc = 0;
                // Source    
                for ( ; nAddrSrc <= 2; nAddrSrc++) {
                    // The array index and the address kind are linked through the enum's numeric
                    // value. The merge loop relies on the same link when it uses arTable entries
                    // as indexes into arSource.
                    EContactAddressProp nPropAtIndex = (EContactAddressProp)nAddrSrc;
                    arSource[nAddrSrc] = Item1.ReadAddress(nPropAtIndex);
                    // Cleared so that only slots assigned during this merge are written back
                    // later.
                    arSource[nAddrSrc]._bDirty = false;
                    arSourceBup[nAddrSrc] = new TContactAddress(arSource[nAddrSrc]);
                    arEdited[nAddrSrc] = Item2.ReadAddress(nPropAtIndex);
                }
                #endregion

                #region Merge fields into free
                // Edited addresses are handled in arOrder order: Business, Home, Other. An earlier
                // address can therefore take the shared Other slot first. For example, if Item1's
                // Business slot holds an unrelated address, the edited business address goes to
                // Other, and an edited other address then finds no place.
                nAddrSrc = arOrder.GetLowerBound(0);
                for ( ; nAddrSrc <= arOrder.GetUpperBound(0); nAddrSrc++) {
                    #region Check empty props in arOrder
                    if (arOrder[nAddrSrc] == EContactAddressProp.capINVALID)
                        break;
                    #endregion
                    // An empty edited address needs no work. A non-empty one stays unmatched until
                    // some source address is shown to hold it.
                    bAddrNoMatch = !MergePropContactAddresses_IsEmpty(arEdited[nAddrSrc]);
                    if (bAddrNoMatch) {
                        #region Super check to speedup (check if whole address exists) 
                        nTablePos = 0;
                        // Searches all three source slots, not just the allowed ones, so an
                        // address already stored under another kind is not copied again. arSource
                        // includes addresses placed earlier in this call, so two identical edited
                        // addresses are stored only once.
                        for ( ; nTablePos <= 2; nTablePos++) {
                            if (!MergePropContactAddresses_IsEmpty(arSource[nTablePos])) {
                                // Compare FullAddress prop
                                if (!IsEmptyString(arEdited[nAddrSrc].sFullAddress)
                                 && StrComp(arSource[nTablePos].sFullAddress, arEdited[nAddrSrc].sFullAddress, true) == 0) {
                                    bAddrNoMatch = false; // equal - done
                                    break;
                                }
                                // Contain(source, edited) holds when every filled field of the
                                // edited address equals the same field of the source. For example,
                                // edited {City=Paris} is inside source {City=Paris; Street=Main}.
                                if (MergePropContactAddresses_Contain(arSource[nTablePos], arEdited[nAddrSrc])) {
                                    bAddrNoMatch = false; // sub prop fields match - done                                       
                                    break; // for nTablePos
                                }
                            }
                        }
                        #endregion
                        
                        if (bAddrNoMatch) {
                            #region Search for same address
                            // nAddrSame is a position in the arTable row whose source address is
                            // contained in the edited one, so the edited address extends it and
                            // may replace it.
                            int nAddrSame = -1;
                            #endregion
                            #region Search for free item
                            // nAddrDest is the position in the arTable row of the first empty
                            // allowed slot.
                            int nAddrDest = -1;
                            nTablePos = arTable.GetLowerBound(1);
                            for ( ; nTablePos <= arTable.GetUpperBound(1); nTablePos++) {
                                int nAddrOrder = (int)arTable[nAddrSrc, nTablePos];
                                if (nAddrOrder == (int)EContactAddressProp.capINVALID) // Empty item
                                    break; // for nTablePos
                                // Row order is preference order: in the business row, the Business
                                // slot is tried before Other.
                                if (MergePropContactAddresses_IsEmpty(arSource[nAddrOrder])) {
                                    // Select first free position
                                    if (nAddrDest == -1)
                                        nAddrDest = nTablePos;
                                }
                                else {
                                    if (nAddrSame == -1) {
                                        // Take edited Business {City=Paris; Street=Main} against
                                        // source Business {City=Paris}. The check above fails
                                        // because the source lacks the street, but the source is
                                        // inside the edited address, so the Business slot is
                                        // chosen here and the fuller address replaces the shorter
                                        // one.
                                        if (MergePropContactAddresses_Contain(arEdited[nAddrSrc], arSource[nAddrOrder])) {
                                            nAddrSame = nTablePos;
                                        }
                                    }
                                }
                            }
                            #endregion
                            // When the allowed slots are all taken by unrelated addresses,
                            // MergeSkipConflicts moves on to the next address. It gives
                            // mirOK if something was already merged (the skipped address is left
                            // out) and mirConflict if not. Other modes stop at the first conflict.
                            if (nAddrDest == -1 && nAddrSame == -1) { // no same and no free item
                                if (nMode == EMergeItemsMode.MergeSkipConflicts) {
                                    result = (nAddrMerged > 0) ?
                                        EMergeItemsResult.mirOK : EMergeItemsResult.mirConflict;
                                    continue;
                                }
                                else {
                                    result = EMergeItemsResult.mirConflict;
                                    break;
                                }
                            }
                            // A slot with a contained address is preferred over a free slot, so an
                            // extended address overwrites its shorter form rather than being
                            // stored twice. The table entry is then converted back into a source
                            // slot index.
                            int nAddrDestFinal = (int)arTable[nAddrSrc, 
                                (nAddrSame != -1 ) ? nAddrSame : nAddrDest];
                            // Only the in-memory copy changes here. _nSrcProp records which edited
                            // kind filled the slot, for the log line written with it.
                            arSource[nAddrDestFinal] = arEdited[nAddrSrc];
                            arSource[nAddrDestFinal]._bDirty = true;
                            arSource[nAddrDestFinal]._nSrcProp = 
                                arOrder[nAddrSrc];
                            nAddrMerged++;
                            result = EMergeItemsResult.mirOK;
                        }
                    }
                }
                #endregion

                // Writes happen only when the result is mirOK. A result of mirConflict leaves
                // Item1 unchanged, even when some slots were filled in memory.
                if (result == EMergeItemsResult.mirOK && !bDetectOnly) {
                    #region Write changes
                    nAddrSrc = 0;
                    for ( ; nAddrSrc <= 2; nAddrSrc++) {
                        EContactAddressProp nPropAtIndex = (EContactAddressProp)nAddrSrc;
                        // Only slots assigned during the merge are written, and each write is
                        // logged with its originating kind and the new field values.
                        if (arSource[nAddrSrc]._bDirty) {
                            MergeLogAction(
                                ContactAddressProp2Str(nPropAtIndex),
                                EMergeLogAction.mlaSet,
                             "Type=" + ContactAddressProp2Str(arSource[nAddrSrc]._nSrcProp) +
                                ";" + ContactAddress2Str(arSource[nAddrSrc]));
                            Item1.WriteAddress(nPropAtIndex, arSource[nAddrSrc]);
                        }
                    }
                    #endregion
                }
                #region Print log
                // Conflicts are logged in every mode with the original and edited addresses. A
                // merge is logged only when it was written, with the merged state added.
                if (result == EMergeItemsResult.mirConflict)
                    MergeLogAction("Addresses", EMergeLogAction.mlaConflict,
                        ContactAddresses2Str(arSourceBup),
                        ContactAddresses2Str(arEdited), null,
                        "not enough empty props");
                else if (result == EMergeItemsResult.mirOK && !bDetectOnly)
                    MergeLogAction("Addresses", EMergeLogAction.mlaMerge,
                        ContactAddresses2Str(arSourceBup),
                        ContactAddresses2Str(arEdited),
                        ContactAddresses2Str(arSource));
                #endregion
            } catch(Exception e) {
                Globals.Log.Error("MergeDR.MergePropContactAddresses", e);
                result = EMergeItemsResult.mirError;
                throw e;
            }
            return result;
        }

        /// <summary>
        /// Short form without padding, used for single-slot log entries.
        /// </summary>
        private static string
        ContactAddressProp2Str(EContactAddressProp nProp)
        {
            return ContactAddressProp2Str(nProp, false);
        }
        /// <summary>
        /// Gives a label for an address kind. With bAligned, labels are padded to the 15 characters
        /// of "BusinessAddress": "HomeAddress" gets four spaces and "OtherAddress" three, so
        /// multi-line log entries line up. Other values give UnknownAddress(...) with the enum's
        /// text.
        /// </summary>
        private static string
        ContactAddressProp2Str(EContactAddressProp nProp, bool bAligned)
        {
            switch (nProp) {
                case EContactAddressProp.capBusiness:
                    return "BusinessAddress";
                case EContactAddressProp.capHome:
                    return "HomeAddress" + (bAligned ? "    " : "");
                case EContactAddressProp.capOther:
                    return "OtherAddress" + (bAligned ? "   " : "");
            }
            return "UnknownAddress(" + nProp.ToString() + ")";
        }

        /// <summary>
        /// Builds a log string of the non-empty fields as Name=value pairs, each followed by ';',
        /// in a fixed order with FullAddress last. Line breaks in FullAddress become spaces so the
        /// entry stays on one line. An all-empty address gives an empty string. Every field must be
        /// non-null, since Length is read directly.
        /// </summary>
        private static string
        ContactAddress2Str(TContactAddress v)
        {
            const string GLUE = ";";
            string sRes = "";
            if (v.sCity.Length > 0)
                sRes = sRes + "City=" + v.sCity + GLUE;
            if (v.sCountry.Length > 0)
                sRes = sRes + "Country=" + v.sCountry + GLUE;
            if (v.sPostalCode.Length > 0)
                sRes = sRes + "PostalCode=" + v.sPostalCode + GLUE;
            if (v.sPostOfficeBox.Length > 0)
                sRes = sRes + "PostOfficeBox=" + v.sPostOfficeBox + GLUE;
            if (v.sState.Length > 0)
                sRes = sRes + "State=" + v.sState + GLUE;
            if (v.sStreet.Length > 0)
                sRes = sRes + "Street=" + v.sStreet + GLUE;
            if (v.sFullAddress.Length > 0)
                sRes = sRes + "FullAddress=" + v.sFullAddress.Replace("\r\n", " ") + GLUE;
            return sRes;
        }

        /// <summary>
        /// Produces one labelled entry per array element, treating the index as the address kind,
        /// joined by a line break and a space. For example, "BusinessAddress{City=Paris;}" is
        /// followed by " HomeAddress    {}". Empty addresses still get their labelled braces.
        /// </summary>
        private static string ContactAddresses2Str(TContactAddress[] arAddresses)
        {
            const string ADDR_GLUE = "\r\n ";
            string sRes = "";
            int i = arAddresses.GetLowerBound(0);
            for ( ; i <= arAddresses.GetUpperBound(0); i++) {
                sRes = sRes + (sRes.Length > 0 ? ADDR_GLUE : "") +
                    ContactAddressProp2Str((EContactAddressProp)i, true) +
                    "{" + ContactAddress2Str(arAddresses[i]) + "}";
            }
            return sRes;
        }

        /// <summary>
        /// Fills v from the full-address property and the six individual properties of one address
        /// kind on an RDO contact, passing each value through SafeString. Any kind other than
        /// Business, Home or Other throws.
        /// </summary>
        private static void 
        MergePropContactAddresses_Read(RDOContactItem oItem, EContactAddressProp nProp, TContactAddress v)
        {
            switch (nProp) {
                case EContactAddressProp.capBusiness:
                    v.sFullAddress = SafeString(oItem.BusinessAddress);
                    v.sCity = SafeString(oItem.BusinessAddressCity);
                    v.sCountry = SafeString(oItem.BusinessAddressCountry);
                    v.sPostalCode = SafeString(oItem.BusinessAddressPostalCode);
                    v.sPostOfficeBox = SafeString(oItem.BusinessAddressPostOfficeBox);
                    v.sState = SafeString(oItem.BusinessAddressState);
                    v.sStreet = SafeString(oItem.BusinessAddressStreet);
                    break;
                case EContactAddressProp.capHome:
                    v.sFullAddress = SafeString(oItem.HomeAddress);
                    v.sCity = SafeString(oItem.HomeAddressCity);
                    v.sCountry = SafeString(oItem.HomeAddressCountry);
                    v.sPostalCode = SafeString(oItem.HomeAddressPostalCode);
                    v.sPostOfficeBox = SafeString(oItem.HomeAddressPostOfficeBox);
                    v.sState = SafeString(oItem.HomeAddressState);
                    v.sStreet = SafeString(oItem.HomeAddressStreet);
                    break;
                case EContactAddressProp.capOther:
                    v.sFullAddress = SafeString(oItem.OtherAddress);
                    v.sCity = SafeString(oItem.OtherAddressCity);
                    v.sCountry = SafeString(oItem.OtherAddressCountry);
                    v.sPostalCode = SafeString(oItem.OtherAddressPostalCode);
                    v.sPostOfficeBox = SafeString(oItem.OtherAddressPostOfficeBox);
                    v.sState = SafeString(oItem.OtherAddressState);
                    v.sStreet = SafeString(oItem.OtherAddressStreet);
                    break;
                default:
                    throw new Exception("Invalid EContactAddressProp(" + nProp.ToString() + ")");
            }
        }

        /// <summary>
        /// Writes one address kind back to an RDO contact. bWriteFullProp controls the full-address
        /// property and bWriteSubProps the six individual fields, so a caller can set either or
        /// both. Any kind other than Business, Home or Other throws.
        /// </summary>
        private static void 
        MergePropContactAddresses_Write(RDOContactItem oItem, EContactAddressProp nProp, TContactAddress v, 
            bool bWriteFullProp, bool bWriteSubProps)
        {
            switch (nProp) {
                case EContactAddressProp.capBusiness:
                    if (bWriteFullProp)
                        oItem.BusinessAddress = v.sFullAddress;
                    if (bWriteSubProps) {
                        oItem.BusinessAddressCity = v.sCity;
                        oItem.BusinessAddressCountry = v.sCountry;
                        oItem.BusinessAddressPostalCode = v.sPostalCode;
                        oItem.BusinessAddressPostOfficeBox = v.sPostOfficeBox;
                        oItem.BusinessAddressState = v.sState;
                        oItem.BusinessAddressStreet = v.sStreet;
                    }
                    break;                    
                case EContactAddressProp.capHome:
                    if (bWriteFullProp)
                        oItem.HomeAddress = v.sFullAddress;
                    if (bWriteSubProps) {
                        oItem.HomeAddressCity = v.sCity;
                        oItem.HomeAddressCountry = v.sCountry;
                        oItem.HomeAddressPostalCode = v.sPostalCode;
                        oItem.HomeAddressPostOfficeBox = v.sPostOfficeBox;
                        oItem.HomeAddressState = v.sState;
                        oItem.HomeAddressStreet = v.sStreet;
                    }
                    break;
                case EContactAddressProp.capOther:
                    if (bWriteFullProp)
                        oItem.OtherAddress = v.sFullAddress;
                    if (bWriteSubProps) {
                        oItem.OtherAddressCity = v.sCity;
                        oItem.OtherAddressCountry = v.sCountry;
                        oItem.OtherAddressPostalCode = v.sPostalCode;
                        oItem.OtherAddressPostOfficeBox = v.sPostOfficeBox;
                        oItem.OtherAddressState = v.sState;
                        oItem.OtherAddressStreet = v.sStreet;
                    }
                    break;
                default:
                    throw new Exception("Invalid EContactAddressProp(" + nProp.ToString() + ")");
            }
        }

        /// <summary>
        /// Returns true when City, PostalCode, PostOfficeBox, State, Street and FullAddress are all
        /// empty. Country is not tested, so an address holding only a country counts as empty.
        /// </summary>
        private static bool
        MergePropContactAddresses_IsEmpty(TContactAddress v)
        {
            if (!IsEmptyString(v.sCity)) return false;
            if (!IsEmptyString(v.sPostalCode)) return false;
            if (!IsEmptyString(v.sPostOfficeBox)) return false;
            if (!IsEmptyString(v.sState)) return false;
            if (!IsEmptyString(v.sStreet)) return false;
            if (!IsEmptyString(v.sFullAddress)) return false;
            return true;
        }

        /// <summary>
        /// Tells whether v1 holds v2: each non-empty field of v2 must equal the same field of v1,
        /// ignoring case, and fields empty in v2 are ignored. FullAddress is compared only when v2
        /// has no individual fields at all, and an all-empty v2 is held by anything. For example,
        /// with v1 {City=Paris; Street=Main}, v2 {City=paris} gives true and v2 {City=Lyon} gives
        /// false at the first check.
        /// </summary>
        private static bool
        MergePropContactAddresses_Contain(TContactAddress v1, TContactAddress v2)
        {
            bool bNoSubprops = true;
            if (!IsEmptyString(v2.sCity)) {
                bNoSubprops = false;
                if (StrComp(v1.sCity, v2.sCity, true) != 0)
                    return false;
            }
            if (!IsEmptyString(v2.sCountry)) {
                bNoSubprops = false;
                if (StrComp(v1.sCountry, v2.sCountry, true) != 0)
                    return false;
            }
            if (!IsEmptyString(v2.sPostalCode)) {
                bNoSubprops = false;                
                if (StrComp(v1.sPostalCode, v2.sPostalCode, true) != 0)
                    return false;
            }
            if (!IsEmptyString(v2.sPostOfficeBox)) {
                bNoSubprops = false;
                if (StrComp(v1.sPostOfficeBox, v2.sPostOfficeBox, true) != 0)
                    return false;
            }
            if (!IsEmptyString(v2.sState)) {
                bNoSubprops = false;
                if (StrComp(v1.sState, v2.sState, true) != 0)
                    return false;
            }
            if (!IsEmptyString(v2.sStreet)) {
                bNoSubprops = false;
                if (StrComp(v1.sStreet, v2.sStreet, true) != 0)
                    return false;
            }
            if (bNoSubprops && !IsEmptyString(v2.sFullAddress) 
                && StrComp(v1.sFullAddress, v2.sFullAddress, true) != 0)
                return false;
            return true;
        }

        /// <summary>
        /// Merges the three e-mail entries of Item2 (arEmailSrc) into the three entries of Item1
        /// (arEmailDest). An edited address already present anywhere in Item1, compared without
        /// case, is skipped. Otherwise it is copied, with its entry ID, type and display name, into
        /// the first empty destination slot at its own position or later. Only slots filled here
        /// are written back, and only on mirOK outside detect-only mode.
        /// </summary>
        private static EMergeItemsResult
        MergePropContactEmails(IContactProps Item1, IContactProps Item2, EMergeItemsMode nMode)
        {
            const int MAX_EMAIL = 3;
            EMergeItemsResult nResult = EMergeItemsResult.mirNone;
            TContactEmail[] arEmailSrc = new TContactEmail[MAX_EMAIL];
            TContactEmail[] arEmailDest = new TContactEmail[MAX_EMAIL]; // Destination
            int i, j, nMergeCount = 0;
            string sLogSource, sLogEdited, sLogEqualized;
            bool bDetectOnly = (nMode == EMergeItemsMode.DetectOnly);

            try {
                // ReadEmail and WriteEmail number entries from 1, so array index i maps to entry i
                // + 1.
                for (i = 0; i <= 2; i++) {
                    arEmailSrc[i] = Item2.ReadEmail(i + 1);
                    arEmailDest[i] = Item1.ReadEmail(i + 1);
                    // Cleared so that only slots filled below are written back.
                    arEmailDest[i]._bMerged = false;
                }
                // Captured before merging so the log shows the original values.
                sLogSource = MergePropContactEmails_dbgStr(arEmailDest);
                sLogEdited = MergePropContactEmails_dbgStr(arEmailSrc);
                for (i = 0; i <= 2; i++) {
                    // The comparison includes addresses merged earlier in this loop, so an address
                    // repeated within Item2 is added only once.
                    if (!IsEmptyString(arEmailSrc[i].sEmailAddress) &&
                        StrComp(arEmailSrc[i].sEmailAddress, arEmailDest[0].sEmailAddress, true) != 0 && // item1
                        StrComp(arEmailSrc[i].sEmailAddress, arEmailDest[1].sEmailAddress, true) != 0 && // item2
                        StrComp(arEmailSrc[i].sEmailAddress, arEmailDest[2].sEmailAddress, true) != 0) { // item3
                        // The search starts at i, not 0. For example, with Item1 {empty, a, b} and
                        // edited Email2 c, no free slot is found at index 1 or 2, the loop ends
                        // with j == 3, and this counts as a conflict although slot 0 is empty.
                        for (j = i; j <= 2; j++) {
                            if (IsEmptyString(arEmailDest[j].sEmailAddress)) {
                                arEmailDest[j].sEmailEntryID = arEmailSrc[i].sEmailEntryID;
                                arEmailDest[j].sEmailAddress = arEmailSrc[i].sEmailAddress;
                                arEmailDest[j].sEmailAddressType = arEmailSrc[i].sEmailAddressType;
                                arEmailDest[j].sEmailDisplayName = arEmailSrc[i].sEmailDisplayName;
                                arEmailDest[j]._bMerged = true;
                                nMergeCount++;
                                nResult = EMergeItemsResult.mirOK;
                                break; // for j
                            }
                        }
                        Globals.Log.Assert(j >= 0 && j <= MAX_EMAIL, "MergeDR.MergePropContactEmails", "4466");
                        // j == MAX_EMAIL means no free slot was found. In MergeSkipConflicts mode
                        // the address is dropped and the loop goes on, and a later successful
                        // merge sets mirOK again. Other modes stop with mirConflict.
                        if (j == MAX_EMAIL) {
                            if (nMode == EMergeItemsMode.MergeSkipConflicts) 
                                nResult = (nMergeCount > 0) ?
                                    EMergeItemsResult.mirOK : EMergeItemsResult.mirConflict;
                            else {
                                nResult = EMergeItemsResult.mirConflict;
                                break;
                            }                            
                        }
                    }
                }
                #region Write merged data back
                if (!bDetectOnly && nResult == EMergeItemsResult.mirOK) {
                    for (i = 0; i <= 2; i++) {
                        if (arEmailDest[i]._bMerged)
                            Item1.WriteEmail(i + 1, arEmailDest[i]);
                    }
                }
                #endregion
                #region write log out
                // Conflicts are logged in every mode. A merge is logged only when it was written,
                // with the merged state built from arEmailDest.
                if (nResult == EMergeItemsResult.mirConflict)
                    MergeLogAction("Emails", EMergeLogAction.mlaConflict, 
                        sLogSource, sLogEdited, null, "not enough empty props");
                else if (nResult == EMergeItemsResult.mirOK && !bDetectOnly) {
                    sLogEqualized = MergePropContactEmails_dbgStr(arEmailDest);
                    MergeLogAction("Emails", EMergeLogAction.mlaMerge,
                        sLogSource, sLogEdited, sLogEqualized);
                }
                #endregion
            } catch(Exception e) {
                Globals.Log.Error("MergeDR.MergePropContactEmails", e);
                nResult = EMergeItemsResult.mirError;
                throw e;
            }
            return nResult;
        }

        /// <summary>
        /// Formats the three entries for the log. Below the Full log level, only the addresses are
        /// listed, separated by "; ". At Full level, each entry becomes "EmailN{ address; display
        /// name; type }" on its own line, numbered from 1, including empty entries.
        /// </summary>
        private static string 
        MergePropContactEmails_dbgStr(TContactEmail[] ar)
        {
            string sRes = "";
            bool bNoDetails = (Globals.Options.LogLevel < JaldaRel.IO.Log.ELevel.Full);
            int i = ar.GetLowerBound(0);
            int j = 1;
            for ( ; i <= ar.GetUpperBound(0); i++) {
                if (bNoDetails)
                    sRes = sRes + (sRes.Length > 0 ? "; " : "") + ar[i].sEmailAddress;
                else
                    sRes = sRes + (sRes.Length > 0 ? ";\r\n " : "") + "Email" + j.ToString() + "{ " +
                        ar[i].sEmailAddress + "; " + ar[i].sEmailDisplayName + "; " +
                        ar[i].sEmailAddressType + " }";        
                j++;
            }
            return sRes;
        }

        /// <summary>
        /// Merges the four user fields of Item2 into Item1 with no detect-only mode: Item1 is
        /// changed whenever something was added, and the return value says whether it was. An
        /// edited value already present in any of Item1's fields, ignoring case, is skipped.
        /// Otherwise it is stored in a free field, preferring its own position. When a value finds
        /// no free field, the whole loop stops and later edited fields are not tried.
        /// </summary>
        private static bool
        MergePropContactUserFields(RDOContactItem Item1, RDOContactItem Item2)
        {
            string[] ar1 = new string[4];
            string[] ar2 = new string[4]; // Edited
            bool[] arAdded = new bool[4];
            string sAdd; // added prop
            int nMergeCount = 0;

            try {
                ar1[0] = SafeString(Item1.User1); arAdded[0] = false;
                ar1[1] = SafeString(Item1.User2); arAdded[1] = false;
                ar1[2] = SafeString(Item1.User3); arAdded[2] = false;
                ar1[3] = SafeString(Item1.User4); arAdded[3] = false;
                string sLogSource = MergePropContactUserFields_dbgStr(ar1);
                ar2[0] = SafeString(Item2.User1);
                ar2[1] = SafeString(Item2.User2);
                ar2[2] = SafeString(Item2.User3);
                ar2[3] = SafeString(Item2.User4);
                for (int i = 0; i < 4; i++) {
                    sAdd = ar2[i];
                    if (sAdd.Length > 0) {
                        int nFound = -1;
                        int nFreePos = -1; // empty pos                        
                        // Scans all four positions starting at i, first forward to the last and
                        // then backward below i. For i = 2, j = 2, 3, 4, 5 give positions 2, 3, 1,
                        // 0; for i = 3 the order is 3, 2, 1, 0. The first empty position in that
                        // order becomes the target, and a matching value ends the scan.
                        for (int j = i; j < (i+4); j++) {
                            int pos = (j < 4) ? j : (i - (j - 3));  
                            if (ar1[pos].Length == 0) {
                                if (nFreePos == -1)
                                    nFreePos = pos; // first empty pos                                
                            } else if (StrComp(sAdd, ar1[pos], true) == 0) {
                                nFound = pos;
                                break;
                            }
                        }
                        if (nFound == -1) { // prop not found at any place
                            if (nFreePos == -1) // No free position
                                break; // for
                            // ar1 now holds the value, so a later edited field with the same text
                            // finds it and is not added twice.
                            ar1[nFreePos] = sAdd;
                            arAdded[nFreePos] = true;
                            nMergeCount++;
                        }
                    }
                }
                // Only positions filled during this merge are assigned, so Item1's existing user
                // fields are never rewritten.
                if (nMergeCount > 0) {
                    for (int i = 0; i < 4; i++) {
                        if (arAdded[i]) {
                            sAdd = ar1[i];
                            switch (i) {
                                case 0:
                                    Item1.User1 = sAdd;
                                    break;
                                case 1:
                                    Item1.User2 = sAdd;
                                    break;
                                case 2:
                                    Item1.User3 = sAdd;
                                    break;
                                case 3:
                                    Item1.User4 = sAdd;
                                    break;
                                default:
                                    throw new Exception("6417");
                            }
                        }
                    }
                    // Logs the original, edited and merged field lists.
                    MergeLogAction("UserFields", EMergeLogAction.mlaMerge, 
                        sLogSource, MergePropContactUserFields_dbgStr(ar2), 
                        MergePropContactUserFields_dbgStr(ar1));
                }
            } catch (Exception e) {
                Globals.Log.Error("MergeDR.MergePropContactUserFields", e);
                throw e;
            }
            return (nMergeCount > 0);
        }

        /// <summary>
        /// Lists only the non-empty fields, each on its own line as UserFieldN=value with N the
        /// 1-based position, so a field keeps its number when earlier ones are empty. For example,
        /// {"", "x"} gives "UserField2=x".
        /// </summary>
        private static string
        MergePropContactUserFields_dbgStr(string[] ar)
        {
            const string ITEM_GLUE = "\r\n ";
            string sRes = "";
            int i = ar.GetLowerBound(0);
            int j = 1;
            for ( ; i <= ar.GetUpperBound(0); i++) {
                if (ar[i].Length > 0)
                    sRes = sRes + (sRes.Length > 0 ? ITEM_GLUE : "") + 
                        "UserField" + j.ToString() + "=" + ar[i];
                j++;
            }
            return sRes;
        }

        ////  Contact type helpers  //////////////////////////////////////////////////

        public static EContactType GetContactType(RDOContactItem oItem)
        {
            // Classifies the contact from its first name, last name and company name, using the
            // rules of the overload below.
            return GetContactType(oItem.FirstName, oItem.LastName, oItem.CompanyName);
        }

        /// <summary>
        /// A contact with a first or last name is personal even when a company is set. With
        /// neither, it is a company contact if CompanyName is non-empty, and otherwise empty. For
        /// example, a contact with only CompanyName filled gives ctCompanyContact.
        /// </summary>
        public static EContactType GetContactType(string FirstName, string LastName, string CompanyName)
        {
            if (!IsEmptyString(FirstName) || !IsEmptyString(LastName))
                return EContactType.ctPersonalContact;
            if (IsEmptyString(CompanyName))
                return EContactType.ctEmptyContact;
            return EContactType.ctCompanyContact;
        }

        /// <summary>
        /// Gives the log label for a contact type. Values outside the three known ones are shown
        /// with the enum's text.
        /// </summary>
        private static string
        ContactType2Str(EContactType eType)
        {
            switch (eType) {
                case EContactType.ctEmptyContact:
                    return "EmptyContact";
                case EContactType.ctPersonalContact:
                    return "PersonalContact";
                case EContactType.ctCompanyContact:
                    return "CompanyContact";
            }
            return "UnknownContact(" + eType.ToString() + ")";
        }
        /// <summary>
        /// Previews a merge of two similar contacts by delegating to MergeContactsPreview in
        /// MergeSkipConflicts mode, so data that does not fit is skipped rather than stopping the
        /// preview. The options must be non-null; this is checked only by an assertion before the
        /// call.
        /// </summary>
        public static EMergeItemsResult
        MergeSimilarsPreview(PreviewContact Item1, PreviewContact Item2, TSimilarContactsMergeOptions oSimilarOptions)
        {
            Globals.Log.Assert(oSimilarOptions != null, "MergeDR.MergeSimilarContactsPreview", "0");
            return MergeContactsPreview(Item1, Item2,
                EMergeItemsMode.MergeSkipConflicts, oSimilarOptions);
        }        
    }
}
