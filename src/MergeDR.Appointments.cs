/*
 * Compares two appointment items field by field and merges Item2 into Item1, reporting whether
 * they conflict, whether Item1 changed, or whether an error occurred. The checks run in a fixed
 * order: subject, recurrence state and pattern, start, duration and all-day flag. These are the
 * identity checks, and the first conflict stops the method unless the mode is MergeSkipConflicts.
 * After them come additive merges of attachments, body, busy status, categories, contacts,
 * importance, label, location, reminder, recipients and sensitivity, which only ever write to
 * Item1. In DetectOnly mode nothing is written, but the identity checks still run and can still
 * report a conflict. Every exit, whether by finishing, by a conflict jump or by an exception,
 * passes through LAB_EXIT, where MergeLogEnd closes the log block opened by MergeLogStart.
 */
using System;
using Redemption;

namespace DuplicateRemover
{
    internal static partial class MergeDR
    {
        /// <summary>
        /// Item1 is the surviving item and receives every change, while Item2 is only read. The
        /// method returns mirConflict when an identity check fails and the mode is not
        /// MergeSkipConflicts, and mirError when an exception is caught. Otherwise, in DetectOnly
        /// mode it returns mirOK. In the other modes it returns mirOK if anything was written to
        /// Item1, and mirNone if nothing was.
        /// </summary>
        private static EMergeItemsResult
        MergeAppointments(RDOAppointmentItem Item1, RDOAppointmentItem Item2, EMergeItemsMode nMode)
        {
            // The result starts as mirError. Any path that reaches LAB_EXIT without assigning it,
            // such as the unknown recurrence-type branch, therefore reports an error.
            EMergeItemsResult
                nResult = EMergeItemsResult.mirError;
            // OpCode names the step that is currently running. The catch block logs it, so an
            // exception can be traced to the field being merged when it was thrown.
            string
                OpCode = "";

            bool
                bDetectOnly = (nMode == EMergeItemsMode.DetectOnly);
            try
            {
                // Opens the log block for this pair of items. The matching MergeLogEnd runs at
                // LAB_EXIT on every path, including the conflict jumps and the catch block.
                MergeLogStart((RDOMail)Item1, (RDOMail)Item2, nMode);
                // Becomes true once any property of Item1 has been assigned, and decides between
                // mirOK and mirNone at the end. In DetectOnly mode it must stay false, and the
                // closing assert checks this.
                bool
                    bDirty = false;
                // The property table supplies the MAPI property descriptors used later for the
                // emptiness tests on "Appointment.Start" and "Appointment._Label".
                CCompareProperties
                    rProps = Props.GetProperties(Redemption.rdoItemType.rdoAppointmentItem, false);

                #region initialisation variables for: BirthdayAnniversary Rules set
                // BirthdayAnniversary Rules
                OpCode = "init:bBArule1 & bBArule2";
                bool
                                bAllDayLike_1 = false;
                // Duration is in minutes and a day has 1440 minutes, so an item counts as
                // day-shaped when it is flagged all-day or spans whole days. For example, 2880 %
                // 1440 is 0, while 90 % 1440 is 90. A zero duration also passes this test. Only a
                // day-shaped item whose subject IsBirthdayOrAnnvrsrySubject accepts becomes
                // all-day-like.
                if ((Item1.AllDayEvent || ((Item1.Duration % 1440) == 0)))
		        {
                    #region init: bIsBirthdayOrAnnvrsry_1; bAllDayLike_1; 
                                    // These flags are computed once and shared by the Subject and
                                    // Start steps. In those steps they loosen the matching rules
                                    // for birthday and anniversary entries.
                                    bAllDayLike_1 = Globals.CompareLib.IsBirthdayOrAnnvrsrySubject(SafeString(Item1.Subject));
                    #endregion //init
		        }
                bool
                                bAllDayLike_2 = false;
                // Same test for Item2. The two flags are independent, so one item can be
                // all-day-like while the other is not.
                if ((Item2.AllDayEvent || ((Item2.Duration % 1440) == 0)))
		        {
                    #region init: bIsBirthdayOrAnnvrsry_2; bAllDayLike_2; 
                                    bAllDayLike_2 = Globals.CompareLib.IsBirthdayOrAnnvrsrySubject(SafeString(Item2.Subject));
                    #endregion //init
		        }
                #endregion  // BirthdayAnniversary Rules
                #region Subject
                OpCode = "Subject";
                {
                    // A null subject is treated as empty. Trimming makes subjects that differ only
                    // by surrounding spaces compare as equal.
                    string
                        str1 = (Item1.Subject ?? string.Empty).Trim(), // trim extra space
                        str2 = (Item2.Subject ?? string.Empty).Trim(); // trim extra space
                    bool
                        bEmpty1 = IsEmptyString(str1),
                        bEmpty2 = IsEmptyString(str2);
                    // The subject is filled in only when Item1 has none. The value copied is
                    // Item2's untrimmed subject. When Item1 has a subject and Item2 is empty,
                    // nothing happens.
                    if (bEmpty1 && !bEmpty2)
                    {
                        if (!bDetectOnly)
                        {
                            MergeLogAction(OpCode, EMergeLogAction.mlaSet, Item2.Subject);
                            Item1.Subject = Item2.Subject;
                            bDirty = true;
                        }
                    }
                    else
                        if (!bEmpty1 && !bEmpty2)
                        {
                            // Working copies, so that normalization can change them without
                            // touching str1, str2 or the items themselves.
                            string
                                s1 = str1,
                                s2 = str2;
                            // StrComp returns 0 for a match. Only subjects that differ after
                            // trimming go on to the birthday/anniversary rules or to a conflict.
                            if (StrComp(s1,s2, true) != 0)
                            {
                                #region Join BirthdayAnniversary in To logic
                                // BirthdayAnniversaris at convert Rule SubjForSubj
                                //      B1, B2, B
                                // 1    3   3   3
                                // 2    1   2   2
                                // 3    3   1   1
                                // MergeBirthdayAnniversary
                                // first B then Subj
                                // BA+Subj, BA=BA

                                if (bAllDayLike_1 | bAllDayLike_2)
                                {
                                    // Only the side that is all-day-like gets normalized. A
                                    // birthday-style subject can therefore match a plain subject
                                    // only if normalizing it produces that plain text.
                                    if (bAllDayLike_1)
                                        s1 = Globals.CompareLib.NormalizeBirthdayOrAnnvrsrySubject(s1);
                                    if (bAllDayLike_2)
                                        s2 = Globals.CompareLib.NormalizeBirthdayOrAnnvrsrySubject(s2);
                                    // If the subjects match after normalization, both are kept as
                                    // they are and the match is logged with the "equals by BA
                                    // rule" note. Item1's subject is not rewritten.
                                    if (StrComp(s1, s2, true) == 0)
                                        MergeLogAction(OpCode, EMergeLogAction.mlaLeave, Item1.Subject, Item2.Subject, null, "equals by BA rule");
                                    else
                                    {
                                        MergeLogAction(OpCode, EMergeLogAction.mlaConflict, Item1.Subject, Item2.Subject);
                                        // This is the conflict rule used at every identity check.
                                        // Under MergeSkipConflicts the conflict is only logged and
                                        // the merge goes on. Under any other mode, including
                                        // DetectOnly, the method stops with mirConflict.
                                        if (nMode != EMergeItemsMode.MergeSkipConflicts)
                                        {
                                            nResult = EMergeItemsResult.mirConflict;
                                            goto LAB_EXIT;
                                        }
                                    }
                                }
                                else
                                {
                                #endregion  //Join BirthdayAnniversaris in To logic
                                    // Neither subject is all-day-like, so any difference left
                                    // after trimming counts as a conflict.
                                    MergeLogAction(OpCode, EMergeLogAction.mlaConflict, Item1.Subject, Item2.Subject);
                                    if (nMode != EMergeItemsMode.MergeSkipConflicts)
                                    {
                                        nResult = EMergeItemsResult.mirConflict;
                                        goto LAB_EXIT;
                                    }
                                }
                            } //SafeSubj.IsSame
                        } // !IsEmpty1.IsEmpty2
                } //local
                #endregion //Subject
                #region RecurrenceState
                OpCode = "RecurrenceState";
                // Only the pairs NotRecurring/Occurrence and Occurrence/NotRecurring count as
                // conflicts here. Any other pair of different states is only written to the info
                // log, and the merge continues.
                if (Item1.RecurrenceState != Item2.RecurrenceState)
                    if ((Item1.RecurrenceState == Redemption.rdoRecurrenceState.rdoNotRecurring) && 
                        (Item2.RecurrenceState == Redemption.rdoRecurrenceState.rdoRecurrenceOccurrence))
                    {
                        MergeLogAction(OpCode, EMergeLogAction.mlaConflict, "NotRecurring", "Recurring");
                        if (nMode != EMergeItemsMode.MergeSkipConflicts)
			            {
                            nResult = EMergeItemsResult.mirConflict;
                            goto LAB_EXIT;
			            }
                    }
                    else if ((Item1.RecurrenceState == Redemption.rdoRecurrenceState.rdoRecurrenceOccurrence) &&
                             (Item2.RecurrenceState == Redemption.rdoRecurrenceState.rdoNotRecurring))
                    {
                        MergeLogAction(OpCode, EMergeLogAction.mlaConflict, "Recurring", "NotRecurring");
                        if (nMode != EMergeItemsMode.MergeSkipConflicts)
			            {
                            nResult = EMergeItemsResult.mirConflict;
                            goto LAB_EXIT;
			            }
                    }
                    else
                        Globals.Log.Info("MergeDR.MergeAppointments", "Invalid RecurrenceState(" + Item1.RecurrenceState + "," + Item2.RecurrenceState + ")");
                #endregion //RecurrenceState
                #region RecurrencePattern
                OpCode = "RecurrencePattern";
                // The pattern is compared only when both items are recurrence occurrences. In
                // every other state combination this whole block is skipped.
                if ((Item1.RecurrenceState == Redemption.rdoRecurrenceState.rdoRecurrenceOccurrence) && 
                    (Item2.RecurrenceState == Redemption.rdoRecurrenceState.rdoRecurrenceOccurrence))
                {
                    RDORecurrencePattern
                        Item1rp = Item1.GetRecurrencePattern(),
                        Item2rp = Item2.GetRecurrencePattern();
                    // The finally block releases both pattern COM objects. It runs even when a
                    // conflict jumps to LAB_EXIT from inside the try block.
                    try
                    {
                        #region RecurrenceType
                        OpCode = "RecurrencePattern.RecurrenceType";
                        // When the recurrence types differ under MergeSkipConflicts, the switch
                        // below still runs on Item1's type, reading those fields from both
                        // patterns.
                        if (Item1rp.RecurrenceType != Item2rp.RecurrenceType)
                        {
                            MergeLogAction(OpCode, EMergeLogAction.mlaConflict, RecurrenceType2Str(Item1rp.RecurrenceType), RecurrenceType2Str(Item2rp.RecurrenceType));
                            if (nMode != EMergeItemsMode.MergeSkipConflicts)
                            {
                                nResult = EMergeItemsResult.mirConflict;
                                goto LAB_EXIT;
                            }
                        }
                        #endregion //RecurrenceType
                        // Each recurrence type compares only the fields that define it. The switch
                        // is chosen by Item1's pattern.
                        switch (Item1rp.RecurrenceType)
                        {
                            case rdoRecurrenceType.rdoRecursDaily:
                                {
                                    #region rdoRecurrenceType.rdoRecursDaily
                                    #region Interval
                                    OpCode = "RecurrencePattern.Daily.Interval";
                                    // Interval is the repeat step, for example every 2 days
                                    // against every 3 days. Any difference is a conflict.
                                    if (Item1rp.Interval != Item2rp.Interval)
                                    {
                                        MergeLogAction(OpCode, EMergeLogAction.mlaConflict, Item1rp.Interval, Item2rp.Interval);
                                        if (nMode != EMergeItemsMode.MergeSkipConflicts)
                                        {
                                            nResult = EMergeItemsResult.mirConflict;
                                            goto LAB_EXIT;
                                        }
                                    }
                                    #endregion //Interval
                                    #region DayOfWeekMask
                                    OpCode = "RecurrencePattern.Daily.DayOfWeekMask";
                                    // The weekday mask is compared for daily patterns as well.
                                    if (Item1rp.DayOfWeekMask != Item2rp.DayOfWeekMask)
                                    {
                                        MergeLogAction(OpCode, EMergeLogAction.mlaConflict, Item1rp.DayOfWeekMask, Item2rp.DayOfWeekMask);
                                        if (nMode != EMergeItemsMode.MergeSkipConflicts)
                                        {
                                            nResult = EMergeItemsResult.mirConflict;
                                            goto LAB_EXIT;
                                        }
                                    }
                                    #endregion //DayOfWeekMask
                                    #endregion //rdoRecurrenceType.rdoRecursDaily
                                }
                                break;
                            case rdoRecurrenceType.rdoRecursWeekly:
                                {
                                    #region rdoRecurrenceType.rdoRecursWeekly
                                    #region Interval
                                    OpCode = "RecurrencePattern.Weekly.Interval";
                                    // The weekly interval must match exactly.
                                    if (Item1rp.Interval != Item2rp.Interval)
                                    {
                                        MergeLogAction(OpCode, EMergeLogAction.mlaConflict, Item1rp.Interval, Item2rp.Interval);
                                        if (nMode != EMergeItemsMode.MergeSkipConflicts)
                                        {
                                            nResult = EMergeItemsResult.mirConflict;
                                            goto LAB_EXIT;
                                        }
                                    }
                                    #endregion //Interval
                                    #region DayOfWeekMask
                                    OpCode = "RecurrencePattern.Weekly.DayOfWeekMask";
                                    // The weekday masks must be equal as whole values. Masks that
                                    // overlap but are not equal still count as a conflict.
                                    if (Item1rp.DayOfWeekMask != Item2rp.DayOfWeekMask)
                                    {
                                        MergeLogAction(OpCode, EMergeLogAction.mlaConflict, Item1rp.DayOfWeekMask, Item2rp.DayOfWeekMask);
                                        if (nMode != EMergeItemsMode.MergeSkipConflicts)
                                        {
                                            nResult = EMergeItemsResult.mirConflict;
                                            goto LAB_EXIT;
                                        }
                                    }
                                    #endregion //DayOfWeekMask
                                    #endregion //rdoRecurrenceType.rdoRecursWeekly
                                }
                                break;
                            case rdoRecurrenceType.rdoRecursMonthly:
                                {
                                    #region rdoRecurrenceType.rdoRecursMonthly
                                    #region Interval
                                    OpCode = "RecurrencePattern.Monthly.Interval";
                                    // For monthly patterns by date, both the interval and the day
                                    // of the month must match.
                                    if (Item1rp.Interval != Item2rp.Interval)
                                    {
                                        MergeLogAction(OpCode, EMergeLogAction.mlaConflict, Item1rp.Interval, Item2rp.Interval);
                                        if (nMode != EMergeItemsMode.MergeSkipConflicts)
                                        {
                                            nResult = EMergeItemsResult.mirConflict;
                                            goto LAB_EXIT;
                                        }
                                    }
                                    #endregion //Interval
                                    #region DayOfMonth
                                    OpCode = "RecurrencePattern.Monthly.DayOfMonth";
                                    // A day-of-month mismatch, for example the 5th against the
                                    // 6th, is a conflict.
                                    if (Item1rp.DayOfMonth != Item2rp.DayOfMonth)
                                    {
                                        MergeLogAction(OpCode, EMergeLogAction.mlaConflict, Item1rp.DayOfMonth, Item2rp.DayOfMonth);
                                        if (nMode != EMergeItemsMode.MergeSkipConflicts)
                                        {
                                            nResult = EMergeItemsResult.mirConflict;
                                            goto LAB_EXIT;
                                        }
                                    }
                                    #endregion //DayOfMonth
                                    #endregion //rdoRecurrenceType.rdoRecursMonthly
                                }
                                break;
                            case rdoRecurrenceType.rdoRecursMonthNth:
                                {
                                    #region rdoRecurrenceType.rdoRecursMonthNth
                                    #region Interval
                                    OpCode = "RecurrencePattern.MonthNth.Interval";
                                    // For monthly patterns by weekday, the interval, the instance
                                    // and the weekday mask must all match.
                                    if (Item1rp.Interval != Item2rp.Interval)
                                    {
                                        MergeLogAction(OpCode, EMergeLogAction.mlaConflict, Item1rp.Interval, Item2rp.Interval);
                                        if (nMode != EMergeItemsMode.MergeSkipConflicts)
                                        {
                                            nResult = EMergeItemsResult.mirConflict;
                                            goto LAB_EXIT;
                                        }
                                    }
                                    #endregion //Interval
                                    #region Instance
                                    OpCode = "RecurrencePattern.MonthNth.Instance";
                                    // Instance selects which occurrence of the weekday within the
                                    // month is meant. A differing value is a conflict.
                                    if (Item1rp.Instance != Item2rp.Instance)
                                    {
                                        MergeLogAction(OpCode, EMergeLogAction.mlaConflict, Item1rp.Instance, Item2rp.Instance);
                                        if (nMode != EMergeItemsMode.MergeSkipConflicts)
                                        {
                                            nResult = EMergeItemsResult.mirConflict;
                                            goto LAB_EXIT;
                                        }
                                    }
                                    #endregion //Instance
                                    #region DayOfWeekMask
                                    OpCode = "RecurrencePattern.MonthNth.DayOfWeekMask";
                                    if (Item1rp.DayOfWeekMask != Item2rp.DayOfWeekMask)
                                    {
                                        MergeLogAction(OpCode, EMergeLogAction.mlaConflict, Item1rp.DayOfWeekMask, Item2rp.DayOfWeekMask);
                                        if (nMode != EMergeItemsMode.MergeSkipConflicts)
                                        {
                                            nResult = EMergeItemsResult.mirConflict;
                                            goto LAB_EXIT;
                                        }
                                    }
                                    #endregion //DayOfWeekMask
                                    #endregion //rdoRecurrenceType.rdoRecursMonthNth
                                }
			                    break;
                            case rdoRecurrenceType.rdoRecursYearly:
                                {
                                    #region rdoRecurrenceType.rdoRecursYearly
                                    #region DayOfMonth
                                    // For yearly patterns only the day of month and the month are
                                    // compared. Interval is not checked in this case.
                                    OpCode = "RecurrencePattern.Yearly.DayOfMonth";
                                    if (Item1rp.DayOfMonth != Item2rp.DayOfMonth)
                                    {
                                        MergeLogAction(OpCode, EMergeLogAction.mlaConflict, Item1rp.DayOfMonth, Item2rp.DayOfMonth);
                                        if (nMode != EMergeItemsMode.MergeSkipConflicts)
                                        {
                                            nResult = EMergeItemsResult.mirConflict;
                                            goto LAB_EXIT;
                                        }
                                    }
                                    #endregion //DayOfMonth
                                    #region MonthOfYear
                                    OpCode = "RecurrencePattern.Yearly.MonthOfYear";
                                    if (Item1rp.MonthOfYear != Item2rp.MonthOfYear)
                                    {
                                        MergeLogAction(OpCode, EMergeLogAction.mlaConflict, Item1rp.MonthOfYear, Item2rp.MonthOfYear);
                                        if (nMode != EMergeItemsMode.MergeSkipConflicts)
                                        {
                                            nResult = EMergeItemsResult.mirConflict;
                                            goto LAB_EXIT;
                                        }
                                    }
                                    #endregion //MonthOfYear
                                    #endregion //rdoRecurrenceType.rdoRecursYearly
                                }
                                break;
                            case rdoRecurrenceType.rdoRecursYearNth:
                                {
                                    #region rdoRecurrenceType.rdoRecursYearNth
                                    #region Instance
                                    // For yearly patterns by weekday, the instance, the weekday
                                    // mask and the month are compared.
                                    OpCode = "RecurrencePattern.MonthNth.Instance";
                                    if (Item1rp.Instance != Item2rp.Instance)
                                    {
                                        MergeLogAction(OpCode, EMergeLogAction.mlaConflict, Item1rp.Instance, Item2rp.Instance);
                                        if (nMode != EMergeItemsMode.MergeSkipConflicts)
                                        {
                                            nResult = EMergeItemsResult.mirConflict;
                                            goto LAB_EXIT;
                                        }
                                    }
                                    #endregion //Instance
                                    #region DayOfWeekMask
                                    OpCode = "RecurrencePattern.MonthNth.DayOfWeekMask";
                                    if (Item1rp.DayOfWeekMask != Item2rp.DayOfWeekMask)
                                    {
                                        MergeLogAction(OpCode, EMergeLogAction.mlaConflict, Item1rp.DayOfWeekMask, Item2rp.DayOfWeekMask);
                                        if (nMode != EMergeItemsMode.MergeSkipConflicts)
                                        {
                                            nResult = EMergeItemsResult.mirConflict;
                                            goto LAB_EXIT;
                                        }
                                    }
                                    #endregion //DayOfWeekMask
                                    #region MonthOfYear
                                    OpCode = "RecurrencePattern.Yearly.MonthOfYear";
                                    if (Item1rp.MonthOfYear != Item2rp.MonthOfYear)
                                    {
                                        MergeLogAction(OpCode, EMergeLogAction.mlaConflict, Item1rp.MonthOfYear, Item2rp.MonthOfYear);
                                        if (nMode != EMergeItemsMode.MergeSkipConflicts)
                                        {
                                            nResult = EMergeItemsResult.mirConflict;
                                            goto LAB_EXIT;
                                        }
                                    }
                                    #endregion //MonthOfYear
                                    #endregion //rdoRecurrenceType.rdoRecursYearNth
                                }
                                break;
                            // An unrecognized recurrence type ends the method here. nResult has
                            // not been assigned yet, so the return value is mirError. The finally
                            // block still releases the patterns.
                            default:
                                Globals.Log.Info("MergeDR.MergeAppointments", "Invalid RecurrenceType(" + Item1rp.RecurrenceType + "," + Item2rp.RecurrenceType + ")");
                                goto LAB_EXIT;
                        } // switch (Recurrence Type)
                        #region NoEndDate
                        OpCode = "RecurrencePattern.NoEndDate";
                        // Open-ended and bounded series are treated as different.
                        if (Item1rp.NoEndDate != Item2rp.NoEndDate)
                        {
                            MergeLogAction(OpCode, EMergeLogAction.mlaConflict, 
                                Item1rp.NoEndDate ? "true" : "false", Item2rp.NoEndDate ? "true" : "false");
                            if (nMode != EMergeItemsMode.MergeSkipConflicts)
                            {
                                nResult = EMergeItemsResult.mirConflict;
                                goto LAB_EXIT;
                            }
                        }
                        #endregion //NoEndDate
                        // The occurrence count is compared only when Item1's series has an end.
                        // Under MergeSkipConflicts with differing NoEndDate values, Item1's
                        // setting decides whether the counts are compared.
                        if (!Item1rp.NoEndDate)
                        {
                            #region Occurrences
                            OpCode = "RecurrencePattern.Occurrences";
                            if (Item1rp.Occurrences != Item2rp.Occurrences)
                            {
                                MergeLogAction(OpCode, EMergeLogAction.mlaConflict, Item1rp.Occurrences, Item2rp.Occurrences);
                                if (nMode != EMergeItemsMode.MergeSkipConflicts)
                                {
                                    nResult = EMergeItemsResult.mirConflict;
                                    goto LAB_EXIT;
                                }
                            }
                            #endregion //Occurrences
                        }
                        #region Exceptions
                        OpCode = "RecurrencePattern.Exceptions.Count";
                        // Only the number of exceptions is compared, not what they contain. For
                        // example, 2 exceptions against 2 passes even if the modified dates
                        // differ.
                        if (Item1rp.Exceptions.Count != Item2rp.Exceptions.Count)
                        {
                            MergeLogAction(OpCode, EMergeLogAction.mlaConflict, Item1rp.Exceptions.Count, Item2rp.Exceptions.Count);
                            if (nMode != EMergeItemsMode.MergeSkipConflicts)
                            {
                                nResult = EMergeItemsResult.mirConflict;
                                goto LAB_EXIT;
                            }
                        }
                        #endregion //Exceptions
                    }
                    finally
                    {
                        // Releases both pattern objects on every path out of the try block,
                        // including normal completion and conflict jumps.
                        Globals.ReleaseCOM(Item1rp, true);
                        Globals.ReleaseCOM(Item2rp, true);
                    }
                }
                #endregion //RecurrencePattern
                #region Start
                OpCode = "Start";
                {
                    // Whether Start is empty is decided by the raw MAPI property rather than by
                    // the Start getter.
                    CCompareProperty
                        pStart = rProps["Appointment.Start"];
                    bool
                        bEmpty1 = IsEmptyMapiProp((RDOMail)Item1, pStart),
                        bEmpty2 = IsEmptyMapiProp((RDOMail)Item2, pStart);
                    if (bEmpty1 && !bEmpty2)
                    {
                        if (!bDetectOnly)
                        {
                            // Start is copied only when Item1 lacks it and Item2 has it. In
                            // DetectOnly mode nothing is done.
                            MergeLogAction(OpCode, EMergeLogAction.mlaSet, Item2.Start);

                            #region Add corrective workaround code
                            // keep the duration when setting the start
                            int 
                                nDuration = Item1.Duration;
                            // Assigning Start can change Duration, so the duration captured
                            // beforehand is written back if it moved. Without this, the Duration
                            // step below would compare against a shifted value.
                            Item1.Start = Item2.Start;
                            if (Item1.Duration != nDuration)
                                Item1.Duration = nDuration;
                            #endregion

                            bDirty = true;
                        }
                    }
                    else
                        if (!bEmpty1 && !bEmpty2)
                        {
                            #region (BusinessLogic) BirthdayAnniversaris + AllDayLike
                            // When both starts are present, equal values need no action. Different
                            // values go through the all-day-like rules or become a conflict.
                            DateTime
                                dt1 = Item1.Start,
                                dt2 = Item2.Start;
                            if (dt1 != dt2)
                            {
                            #endregion //(BusinessLogic) BirthdayAnniversaris + AllDayLike
                                // & binds more tightly than &&, so this reads as (both
                                // all-day-like) && IsApproxDates. Both items must be all-day-like,
                                // and then their dates only need to be approximately equal.
                                if (bAllDayLike_1 & bAllDayLike_2 && IsApproxDates(dt1, dt2))
                                {
                                    #region BirthdayAnniversaris as Approximate dates
                                    MergeLogAction(OpCode, EMergeLogAction.mlaLeave, Item1.Start, Item2.Start, null, "Equals by AllDayLike Approx rule");
                                    #endregion //BirthdayAnniversaris as Approximate dates
                                }
                                else
                                {
                                    if (bAllDayLike_1 & bAllDayLike_2)
                                    {
                                        #region Join BirthdayAnniversary/AllDayLike in To logic
                                        // x(BA)AllDayLike - join birth To alldaylike
                                        OpCode = "Start(BA+alike rules)";
                                        // MergePropBirthdayOrAnniversary may rewrite dt1 through
                                        // ref to a merged date. Its result selects one of three
                                        // outcomes: apply the merged date, leave both as they are,
                                        // or report a conflict.
                                        switch (MergePropBirthdayOrAnniversary(ref dt1, dt2))
                                        {
                                            case EMergeItemsResult.mirOK:
                                                // The merged start is applied only to a
                                                // non-recurring Item1. A recurring Item1 whose start
                                                // would need to change is reported as a conflict.
                                                if (!Item1.IsRecurring)
                                                {
                                                    if (!bDetectOnly)
                                                    {
                                                        MergeLogAction(OpCode, EMergeLogAction.mlaMerge, Item1.Start, Item2.Start, dt1);
                                                        
                                                        // keep the duration when setting the start
                                                        int
                                                            nDuration = Item1.Duration;
                                                        // The same duration-preserving assignment as in the
                                                        // empty-start case, this time with the merged date.
                                                        Item1.Start = dt1;
                                                        if (Item1.Duration != nDuration)
                                                        Item1.Duration = nDuration;
                                                        bDirty = true;
                                                    }
                                                }
                                                else
                                                {
                                                    MergeLogAction(OpCode, EMergeLogAction.mlaConflict, Item1.Start, Item2.Start, null, "must merged, but original is recurrent");
                                                    if (nMode != EMergeItemsMode.MergeSkipConflicts)
                                                    {
                                                        nResult = EMergeItemsResult.mirConflict;
                                                        goto LAB_EXIT;
                                                    }
                                                }
                                                break;
                                            // mirNone means the dates are accepted as they stand,
                                            // so only a "leave" entry is logged.
                                            case EMergeItemsResult.mirNone:
                                                MergeLogAction(OpCode, EMergeLogAction.mlaLeave, Item1.Start, Item2.Start);
                                                break;
	                                        case EMergeItemsResult.mirConflict:
                                                MergeLogAction(OpCode, EMergeLogAction.mlaConflict, Item1.Start, Item2.Start);
                                                if (nMode != EMergeItemsMode.MergeSkipConflicts)
                                                {
                                                    nResult = EMergeItemsResult.mirConflict;
                                                    goto LAB_EXIT;
                                                }
                                                break;
	                                        default:
                                                // Any other result is thrown as an exception. The
                                                // catch block turns it into mirError and logs it
                                                // under the "Start(BA+alike rules)" OpCode.
                                                throw new Exception("MergePropBirthdayOrAnniversary return unknown value");
                                        }
                                        #endregion  //Join BirthdayAnniversary/AllDayLike in To logic
                                    }
                                    else
                                    {
                                        // At most one of the items is all-day-like and the starts
                                        // differ, so the difference counts as a conflict.
                                        MergeLogAction(OpCode, EMergeLogAction.mlaConflict, Item1.Start, Item2.Start);
                                        if (nMode != EMergeItemsMode.MergeSkipConflicts)
                                        {
                                            nResult = EMergeItemsResult.mirConflict;
                                            goto LAB_EXIT;
                                        }
                                    }
                                }
                            }
                        } // !IsEmpty1.IsEmpty2
                } //Start
                #endregion //Start
                #region Duration
                OpCode = "Duration";
                // Any difference in duration is a conflict. Because the Start step preserved
                // Item1's duration, this still compares the durations the items had on entry.
                if (Item1.Duration != Item2.Duration)
                {
                    MergeLogAction(OpCode, EMergeLogAction.mlaConflict, Item1.Duration, Item2.Duration);
                    if (nMode != EMergeItemsMode.MergeSkipConflicts)
                    {
                        nResult = EMergeItemsResult.mirConflict;
                        goto LAB_EXIT;
                    }
                }
                #endregion //Duration
                #region AllDayEvent
                OpCode = "AllDayEvent";
                // Only the change from not all-day to all-day is handled. An all-day Item1 paired
                // with a timed Item2 is left as it is.
                if (!Item1.AllDayEvent && Item2.AllDayEvent)
                {
                    // this properties already equals : Item1.Duration = Item2.Duration, see #Duration
                    Globals.Log.Assert(Item1.Duration == Item2.Duration, "MergeDR.MergeAppointments", "Item1.Duration = Item2.Duration");

                    #region Normalize Start by daterounding
                    // To become all-day, the start has to sit on a date boundary, so the rounded
                    // start is computed first.
                    DateTime
                        dtStart = Item1.Start,
                        dtStartRounded = RoundToNearestDate(Item1.Start);
                    // A non-recurring Item1 can be moved. Its start is rounded, with the duration
                    // kept, before the flag is set. In DetectOnly mode nothing is written.
                    if (!Item1.IsRecurring)
                    {
                        if (!bDetectOnly)
                        {
                            if (dtStart != dtStartRounded)
                            {
                                OpCode = "Start";
                                MergeLogAction(OpCode, EMergeLogAction.mlaReplace, dtStart, dtStartRounded, null, "Normalize Start before applying AllDayEvent");
                                // keep the duration when setting the start
                                int 
                                nDuration = Item1.Duration;
                                // Duration is restored after the move, so the all-day event keeps
                                // the length that matched Item2 in the Duration step.
                                Item1.Start = dtStartRounded;
                                if (Item1.Duration != nDuration)
                                    Item1.Duration = nDuration;
                                // OpCode is switched back so the following log entry and any
                                // exception are attributed to AllDayEvent again.
                                OpCode = "AllDayEvent";
                            }
                            MergeLogAction(OpCode, EMergeLogAction.mlaSet, "true");
                            Item1.AllDayEvent = true;
                            bDirty = true;
                        }
                    }
                    else
                    {
                        // A recurring Item1 is never moved here. If its start is not already on
                        // the rounded date, the change is a conflict.
                        if (dtStart != dtStartRounded)
                        {
                            MergeLogAction(OpCode, EMergeLogAction.mlaConflict, null, null, null, "coz Item1.IsRecurring And Item1.Start != RoundToNearestDate(Item1.Start)");
                            if (nMode != EMergeItemsMode.MergeSkipConflicts)
                            {
                                nResult = EMergeItemsResult.mirConflict;
                                goto LAB_EXIT;
                            }
                        }
                        else if (Item1.StartInStartTimeZone != dtStartRounded)
                        {
                            // Even when Start is already rounded, the start in the item's own time
                            // zone must also equal that rounded value. Otherwise the change is a
                            // conflict.
                            MergeLogAction(OpCode, EMergeLogAction.mlaConflict, null, null, null, "coz Item1.IsRecurring And Item1.StartInStartTimeZone != RoundToNearestDate(Item1.Start)");
                            if (nMode != EMergeItemsMode.MergeSkipConflicts)
                            {
                                nResult = EMergeItemsResult.mirConflict;
                                goto LAB_EXIT;
                            }
                        }
                        else if (!bDetectOnly)
                        {
                            // Both start checks passed, so the flag can be set on the recurring
                            // item without moving it.
                            MergeLogAction(OpCode, EMergeLogAction.mlaSet, "true");
                            Item1.AllDayEvent = true;
                            bDirty = true;
                        }
                    }
                    #endregion //Normalize Start by daterounding
                }
            #endregion //AllDayEvent
                #region Attachments
                // Each of these merge helpers is called only outside DetectOnly, because &&
                // short-circuits. A helper returns true when it changed Item1, and then marks the
                // item dirty.
                OpCode = "Attachments";
                if (!bDetectOnly && MergePropAttachments((RDOMail)Item1, (RDOMail)Item2))
                    bDirty = true;
                #endregion //Attachments
                #region Body
                OpCode = "Body";
                if (!bDetectOnly && MergePropBody((RDOMail)Item1, (RDOMail)Item2))
                    bDirty = true;
                #endregion //Body				
                #region BusyStatus
                OpCode = "BusyStatus";
                // Busy status only ever rises. Item1 takes Item2's value when Item2's is
                // numerically greater, so a lower value in Item2 never replaces a higher one in
                // Item1.
                if ((!bDetectOnly) && (Item1.BusyStatus < Item2.BusyStatus))
                {
                    MergeLogAction(OpCode, EMergeLogAction.mlaReplace, Item1.BusyStatus, Item2.BusyStatus);
                    Item1.BusyStatus = Item2.BusyStatus;
                    bDirty = true;
                }
                #endregion //BusyStatus
                #region Categories
                OpCode = "Categories";
                if (!bDetectOnly && MergePropCategories((RDOMail)Item1, (RDOMail)Item2))
                    bDirty = true;
                #endregion     //Categories
                #region Contacts
                OpCode = "Contacts";
                if (!bDetectOnly && MergePropContacts((RDOMail)Item1, (RDOMail)Item2))
                    bDirty = true;
                #endregion //Contacts
                #region Importance
                OpCode = "Importance";
                // Importance follows the same rule and only rises to Item2's numerically greater
                // value.
                if ((!bDetectOnly) && (Item1.Importance < Item2.Importance))
                {
                    MergeLogAction(OpCode, EMergeLogAction.mlaReplace, Importance2Str(Item1.Importance), Importance2Str(Item2.Importance));
                    Item1.Importance = Item2.Importance;
                    bDirty = true;
                }
                #endregion //Importance
                #region Label
                OpCode = "Label";
                // The label is handled only when Globals.OutlookVersion is at least 10. It is read
                // and written through the raw MAPI tag in Fields, not through a typed property.
                if (!bDetectOnly && (Globals.OutlookVersion >= 10)) {
                    CCompareProperty
                        pLabel = rProps["Appointment._Label"];
                    bool
                        bEmpty1 = IsEmptyMapiProp((RDOMail)Item1, pLabel),
                        bEmpty2 = IsEmptyMapiProp((RDOMail)Item2, pLabel);
                    // An empty or None label in Item2 never changes Item1.
                    if (!bEmpty2)
                    {
                        OlEventLabelX
                            nLabel2 = (OlEventLabelX)Item2.Fields[pLabel.MAPIPropTag];
                        // When Item1 has no label, Item2's non-None label is copied across as it
                        // is.
                        if (nLabel2 != OlEventLabelX.elbNone)
                            if (bEmpty1)
                            {
                                MergeLogAction(OpCode, EMergeLogAction.mlaSet, EventLabel2Str(nLabel2));
                                Item1.Fields[pLabel.MAPIPropTag]= nLabel2;
                                bDirty = true;
                            }
                            else
                            {
                                OlEventLabelX
                                    nLabel1 = (OlEventLabelX)Item1.Fields[pLabel.MAPIPropTag];
                                // When both items have labels, Item1's is replaced only if it is
                                // None, or if Item2's is Important and Item1's is not. Any other
                                // pair of labels keeps Item1's.
                                if ((nLabel1 == OlEventLabelX.elbNone && nLabel2 != OlEventLabelX.elbNone) ||
                                    (nLabel1 != OlEventLabelX.elbImportant && 
                                     nLabel2 == OlEventLabelX.elbImportant)) 
                                {
                                    MergeLogAction(OpCode, EMergeLogAction.mlaReplace, EventLabel2Str(nLabel1), EventLabel2Str(nLabel2));
                                    Item1.Fields[pLabel.MAPIPropTag]= nLabel2;
                                    bDirty = true;
                                }
                            }
                    }
                }
                #endregion //Label
                #region Location
                OpCode = "Location";
                if (!bDetectOnly)
                {
                    string
                        str = SafeString(Item1.Location);
                    // Locations are treated as lists separated by "/", and str is updated through
                    // ref with the merged list. The helper returns true only when the merged list
                    // differs, and only then are Item1 and the log updated.
                    if (MergePropStrList(ref str, SafeString(Item2.Location), "/", EStrCompEx.sceTextCompare, false, false, true))
                    {
                        MergeLogAction(OpCode, EMergeLogAction.mlaMerge, SafeString(Item1.Location), SafeString(Item2.Location), str);
                        Item1.Location = str;
                        bDirty = true;
                    }
                }
                #endregion //Location
                #region Reminder
                OpCode = "Reminder";
                // Reminder merging has its own helper that works on the typed appointment items.
                // The other helpers receive the items cast to RDOMail.
                if (!bDetectOnly && MergePropReminder(Item1, Item2))
                    bDirty = true;
                #endregion //Reminder
                #region Recipients
                OpCode = "Recipients";
                // Recipients are merged with the appointment item type passed along. This is the
                // only helper here that receives the type.
                if (!bDetectOnly && MergePropRecipients((RDOMail)Item1, (RDOMail)Item2, rdoItemType.rdoAppointmentItem))
                    bDirty = true;
                #endregion //Recipients
                #region Sensitivity
                OpCode = "Sensitivity";
                // Sensitivity also only rises to Item2's numerically greater value.
                if ((!bDetectOnly) && (Item1.Sensitivity < Item2.Sensitivity))
                {
                    MergeLogAction(OpCode, EMergeLogAction.mlaReplace, Sensitivity2Str(Item1.Sensitivity), Sensitivity2Str(Item2.Sensitivity));
                    Item1.Sensitivity = Item2.Sensitivity;
                    bDirty = true;
                }
                #endregion //Sensitivity
                // OpCode is cleared so that an exception from here on is not logged under the last
                // field's name.
                OpCode = "";
                // Outside DetectOnly the result reflects whether anything was written: mirOK if
                // so, mirNone if not.
                if (!bDetectOnly)
                    nResult = bDirty ? EMergeItemsResult.mirOK : EMergeItemsResult.mirNone;
                else
                {
                    // In DetectOnly mode, reaching this line means no identity check found a
                    // conflict, so the result is mirOK. The assert confirms that nothing was
                    // written.
                    nResult = EMergeItemsResult.mirOK;
                    Globals.Log.Assert(!bDirty, "MergeDR.MergeAppointments", "Not bDirty");
                }
            }
            catch (Exception ex)
            {
                // Any exception thrown by a COM call or a helper ends the merge as mirError.
                // Changes already made to Item1 stay as they are, and no save happens in this
                // method.
                Globals.Log.Error("MergeDR.MergeAppointments", ex, OpCode);
                nResult = EMergeItemsResult.mirError;
            }
        // This is the single exit point for normal completion, caught exceptions and every
        // conflict jump, so each MergeLogStart is paired with exactly one MergeLogEnd.
        LAB_EXIT:
            MergeLogEnd(nMode, nResult);
            return nResult;
        }
    }
}
