/*
 * Four static methods compare two items of the same kind (journal, mail, task or note) and merge
 * the second item's data into the first. Each one walks its fields in a fixed order. For
 * identifying fields, a value that only the second item has is copied into the first. Values that
 * both items set and that differ are a conflict, which ends the call with mirConflict unless the
 * mode is MergeSkipConflicts, in which case the conflict is only logged. Descriptive fields are
 * merged through shared MergeProp* helpers or by keeping the larger value. DetectOnly mode runs
 * only the conflict checks and writes nothing, and every call is wrapped in MergeLogStart and
 * MergeLogEnd.
 */
using Microsoft.Win32;
using Redemption;

using System;

namespace DuplicateRemover
{
    internal static partial class MergeDR
    {
		/// <summary>
		/// Writes into Item1 only, and never saves it. Subject, Type and Start follow the
		/// fill-or-conflict rule. Duration can only conflict. Attachments, Body, Categories,
		/// Companies and Contacts go through the merge helpers, and Sensitivity keeps the higher
		/// value. The result is mirConflict at the first blocking conflict, mirError if any
		/// property access throws, and otherwise mirOK or mirNone.
		/// </summary>
		private static EMergeItemsResult MergeJournals(RDOJournalItem Item1, RDOJournalItem Item2, EMergeItemsMode nMode)
		{
            //
            // ATTENTIONS!
            //
            // Never use 'Item1.Save'! because
            // u have never know: will be Duplicates1.pst or Duplicates2.pst event in Schedule+ mode!
            //

			EMergeItemsResult Result = EMergeItemsResult.mirError;
			// bDirty records whether any property of item 1 was assigned; it decides between
			// mirOK and mirNone.
			bool bDetect, bDirty = false;
			// sField names the field being worked on, so that the catch block can report where an
			// exception was raised; it is reset to empty before the final result is chosen.
			string sField = "";

			// In DetectOnly every write branch below is skipped, so only the conflict tests run;
			// bDirty must therefore stay false, which the assert at the end checks.
			bDetect = (nMode == EMergeItemsMode.DetectOnly);
			
			// goto Cleanup leaves the try block without passing through catch, so conflict exits
			// and normal exits both still reach MergeLogEnd; an exception thrown anywhere inside,
			// including by MergeLogStart, turns the result into mirError.
			try
			{
				///////////////////////////////////////////////////////////////////
				//
				//	Common checks
				//	
				///////////////////////////////////////////////////////////////////

				MergeLogStart(Item1, Item2, nMode);

				// Start CCompareProperties instance
				CCompareProperties Properties = Props.GetProperties(rdoItemType.olJournal, false);

				///////////////////////////////////////////////////////////////////
				// Subject
				///////////////////////////////////////////////////////////////////
				sField = "Subject";

				// Subjects are null-coalesced and trimmed before the emptiness test and the
				// comparison, so leading or trailing spaces alone never cause a conflict: " Report
				// " and "Report" compare as the same text.
				string sSubject1 = (Item1.Subject ?? string.Empty).Trim();
				string sSubject2 = (Item2.Subject ?? string.Empty).Trim();
				bool bEmpty1 = IsEmptyString(sSubject1);
				bool bEmpty2 = IsEmptyString(sSubject2);
				// Three outcomes: item 1 empty and item 2 filled copies the untrimmed
				// Item2.Subject, but only outside DetectOnly; both filled and different is a
				// conflict; any other case (both empty, only item 2 empty, or equal) changes
				// nothing.
				if (bEmpty1 && !bEmpty2 && !bDetect)
				{
					// The log call comes before the assignment, so it records the value coming
					// from item 2.
					MergeLogAction(sField, EMergeLogAction.mlaSet, Item2.Subject);
					Item1.Subject = Item2.Subject;
					bDirty = true;
				}
				else if (!bEmpty1 && !bEmpty2 && StrComp(sSubject1, sSubject2, true) != 0)
				{
					MergeLogAction(sField, EMergeLogAction.mlaConflict, Item1.Subject, Item2.Subject);
					// With MergeSkipConflicts the conflict is logged, item 1 keeps its own value
					// and the remaining fields are still processed; in every other mode,
					// DetectOnly included, the method stops here with mirConflict.
					if (nMode != DuplicateRemover.EMergeItemsMode.MergeSkipConflicts)
					{
						Result = EMergeItemsResult.mirConflict;
						goto Cleanup;
					}
				}
				
				///////////////////////////////////////////////////////////////////
				// Type
				///////////////////////////////////////////////////////////////////
				sField = "Type";
				
				// Type uses the same fill-or-conflict rule as Subject but without trimming or
				// null-coalescing; IsEmptyString alone decides emptiness.
				bEmpty1 = IsEmptyString(Item1.Type);
				bEmpty2 = IsEmptyString(Item2.Type);
				if (bEmpty1 && !bEmpty2 && !bDetect)
				{
					MergeLogAction(sField, EMergeLogAction.mlaSet, Item2.Type);
					Item1.Type = Item2.Type;
					bDirty = true;
				}
				else if (!bEmpty1 && !bEmpty2 && StrComp(Item1.Type, Item2.Type, true) != 0)
				{
					MergeLogAction(sField, EMergeLogAction.mlaConflict, Item1.Type, Item2.Type);
					if (nMode != DuplicateRemover.EMergeItemsMode.MergeSkipConflicts)
					{
						Result = EMergeItemsResult.mirConflict;
						goto Cleanup;
					}
				}

				///////////////////////////////////////////////////////////////////
				// Start
				///////////////////////////////////////////////////////////////////
				sField = "Start";

				// Whether Start is set is tested on the MAPI property named by the "Journal.Start"
				// entry of the journal comparison table, rather than on the Start value itself.
				CCompareProperty Prop = Properties["Journal.Start"];
				// IsEmptyMapiProp takes an RDOMail, hence the casts here and in the helper calls
				// below.
				bEmpty1 = IsEmptyMapiProp((RDOMail)Item1, Prop);
				bEmpty2 = IsEmptyMapiProp((RDOMail)Item2, Prop);
				if (bEmpty1 && !bEmpty2 && !bDetect)
				{
					MergeLogAction(sField, EMergeLogAction.mlaSet, Item2.Start);
					Item1.Start = Item2.Start;
					bDirty = true;
				}
				else if (!bEmpty1 && !bEmpty2 && Item1.Start != Item2.Start)	// diferent date
				{
					MergeLogAction(sField, EMergeLogAction.mlaConflict, Item1.Start, Item2.Start);
					if (nMode != DuplicateRemover.EMergeItemsMode.MergeSkipConflicts)
					{
						Result = EMergeItemsResult.mirConflict;
						goto Cleanup;
					}
				}

				///////////////////////////////////////////////////////////////////
				// Duration
				///////////////////////////////////////////////////////////////////
				sField = "Duration";
				
				// Duration has no fill step: any difference, even 30 against 0, is a conflict, and
				// this test also runs in DetectOnly.
				if (Item1.Duration != Item2.Duration)
				{
					MergeLogAction(sField, EMergeLogAction.mlaConflict, Item1.Duration, Item2.Duration);
					if (nMode != DuplicateRemover.EMergeItemsMode.MergeSkipConflicts)
					{
						Result = EMergeItemsResult.mirConflict;
						goto Cleanup;
					}
				}

				///////////////////////////////////////////////////////////////////
				// Attachments
				///////////////////////////////////////////////////////////////////
				sField = "Attachments";
				
				// From here on no field can produce a conflict; each helper merges item 2's data
				// into item 1 and returns true when item 1 changed. !bDetect is tested first, so
				// the && short-circuit keeps the helpers from being called at all in DetectOnly.
				if (!bDetect && MergePropAttachments((RDOMail)Item1, (RDOMail)Item2))
				{
					bDirty = true;
				}
					
				///////////////////////////////////////////////////////////////////
				// Body
				///////////////////////////////////////////////////////////////////
				sField = "Body";

				if (!bDetect && MergePropBody((RDOMail)Item1, (RDOMail)Item2))
				{
					bDirty = true;
				}
								
				///////////////////////////////////////////////////////////////////
				// Categories
				///////////////////////////////////////////////////////////////////
				sField = "Categories";
				
				if (!bDetect && MergePropCategories((RDOMail)Item1, (RDOMail)Item2))
				{
					bDirty = true;
				}

				///////////////////////////////////////////////////////////////////
				// Companies
				///////////////////////////////////////////////////////////////////
				sField = "Companies";
				
				if (!bDetect && MergePropCompanies((RDOMail)Item1, (RDOMail)Item2))
				{
					bDirty = true;
				}

				///////////////////////////////////////////////////////////////////
				// Contacts
				///////////////////////////////////////////////////////////////////
				sField = "Contacts";
				
				if (!bDetect && MergePropContacts((RDOMail)Item1, (RDOMail)Item2))
				{
					bDirty = true;
				}

				///////////////////////////////////////////////////////////////////
				// Sensitivity
				///////////////////////////////////////////////////////////////////
				sField = "Sensitivity";

				// Sensitivity only ever rises: item 1 takes item 2's value when item 2's is
				// greater in the enumeration's order, and a lower value in item 2 is ignored.
				if (!bDetect && Item1.Sensitivity < Item2.Sensitivity)
				{
					MergeLogAction(sField, EMergeLogAction.mlaReplace, Sensitivity2Str(Item1.Sensitivity), Sensitivity2Str(Item2.Sensitivity));
					Item1.Sensitivity = Item2.Sensitivity;
					bDirty = true;
				}

				///////////////////////////////////////////////////////////////////
				// Finish
				///////////////////////////////////////////////////////////////////
				sField = "";
				// Outside DetectOnly mode, mirOK means at least one field of item 1 changed,
				// and mirNone means the items already agreed.
				if (!bDetect)
				{
                    Result = bDirty ? EMergeItemsResult.mirOK : EMergeItemsResult.mirNone;
				}
				else
				{
                    // Reaching here in DetectOnly means no blocking conflict was found, so mirOK
                    // tells the caller the pair can be merged; the assert confirms that no write
                    // branch ran.
                    Result = EMergeItemsResult.mirOK;
					Globals.Log.Assert(!bDirty, "MergeDR.MergeJournals", "Not bDirty");
				}
			}
			catch (System.Exception E)
			{
				// sField still holds the field in progress, so the log entry names the property
				// whose access failed.
				Globals.Log.Error("MergeDR.MergeJournals", E, sField);
				Result = EMergeItemsResult.mirError;
			}

		// Reached by falling through from the try or catch, or by a goto from a conflict; in every
		// case the log bracket opened by MergeLogStart is closed with the final result.
		Cleanup:
			MergeLogEnd(nMode, Result);
			return Result;
		}

		// MergeMails
		private static EMergeItemsResult MergeMails(RDOMail Item1, RDOMail Item2, EMergeItemsMode nMode)
		{		
            //
            // ATTENTIONS!
            //
            // Never use 'Item1.Save'! because
            // u have never know: will be Duplicates1.pst or Duplicates2.pst event in Schedule+ mode!
            //
            
			EMergeItemsResult Result = EMergeItemsResult.mirError;
			// MergeMails follows the same pattern. Subject, Recipients and the four sender fields
			// can conflict; Attachments, Body, Categories and Contacts are merged by the helpers;
			// Importance and Sensitivity only increase. There are no date or Companies checks.
			bool bDetect, bDirty = false;
			string sField = "";

			bDetect = (nMode == EMergeItemsMode.DetectOnly);
			
			try
			{
				///////////////////////////////////////////////////////////////////
				//
				//	Common checks
				//	
				///////////////////////////////////////////////////////////////////

				MergeLogStart(Item1, Item2, nMode);

				///////////////////////////////////////////////////////////////////
				// Subject
				///////////////////////////////////////////////////////////////////
				sField = "Subject";

				// Subjects are trimmed and null-coalesced as in MergeJournals, with the same three
				// outcomes.
				string sSubject1 = (Item1.Subject ?? string.Empty).Trim();
				string sSubject2 = (Item2.Subject ?? string.Empty).Trim();
				bool bEmpty1 = IsEmptyString(sSubject1);
				bool bEmpty2 = IsEmptyString(sSubject2);
				if (bEmpty1 && !bEmpty2 && !bDetect)
				{
					MergeLogAction(sField, EMergeLogAction.mlaSet, Item2.Subject);
					Item1.Subject = Item2.Subject;
					bDirty = true;
				}
				else if (!bEmpty1 && !bEmpty2 && StrComp(sSubject1, sSubject2, true) != 0)
				{
					MergeLogAction(sField, EMergeLogAction.mlaConflict, Item1.Subject, Item2.Subject);
					if (nMode != DuplicateRemover.EMergeItemsMode.MergeSkipConflicts)
					{
						Result = EMergeItemsResult.mirConflict;
						goto Cleanup;
					}
				}

				///////////////////////////////////////////////////////////////////
				// Recipients
				///////////////////////////////////////////////////////////////////
				sField = "Recipients";
				
                string sRecipientName = "";
                // The recipient lists are compared as a whole and never merged: a mismatch is a
                // conflict, and with MergeSkipConflicts item 1 keeps its own list. sRecipientName,
                // passed by ref, is the text the conflict log entry reports.
                if (!IsRecipientsFullyEquals(Item1.Recipients, Item2.Recipients, ref sRecipientName, rdoItemType.olMail))
                {
                    MergeLogAction(sField, EMergeLogAction.mlaConflict, null, null, null, sRecipientName);
                    if (nMode != DuplicateRemover.EMergeItemsMode.MergeSkipConflicts)
                    {
                        Result = EMergeItemsResult.mirConflict;
                        goto Cleanup;
                    }
                }

				///////////////////////////////////////////////////////////////////
				// Sender/SentOnBehalfOf
				///////////////////////////////////////////////////////////////////
				sField = "Sender/SentOnBehalfOf";
				
				// SenderName
				if (StrComp(Item1.SenderName, Item2.SenderName, true) != 0)
				{
					// The four sender tests form one else-if chain, so at most one sender conflict
					// is logged per pair. For example, if the names differ under
					// MergeSkipConflicts, the address fields are never compared. These values are
					// compared as they are, untrimmed and with no fill step; SafeString is applied
					// only to the values passed to the log.
					MergeLogAction("SenderName", EMergeLogAction.mlaConflict, SafeString(Item1.SenderName), SafeString(Item2.SenderName));
					if (nMode != DuplicateRemover.EMergeItemsMode.MergeSkipConflicts)
					{
						Result = EMergeItemsResult.mirConflict;
						goto Cleanup;
					}
				}

				// SenderEmailAddress
				else if (StrComp(Item1.SenderEmailAddress, Item2.SenderEmailAddress, true) != 0)
				{
					// This test is reached only when the sender names compared equal.
					MergeLogAction("SenderEmailAddress", EMergeLogAction.mlaConflict, SafeString(Item1.SenderEmailAddress), SafeString(Item2.SenderEmailAddress));
					if (nMode != DuplicateRemover.EMergeItemsMode.MergeSkipConflicts)
					{
						Result = EMergeItemsResult.mirConflict;
						goto Cleanup;
					}
				}

				// SentOnBehalfOfName
				else if (StrComp(Item1.SentOnBehalfOfName, Item2.SentOnBehalfOfName, true) != 0)
				{
					// Reached only when the sender name and sender address both compared equal.
					MergeLogAction("SentOnBehalfOfName", EMergeLogAction.mlaConflict, SafeString(Item1.SentOnBehalfOfName), SafeString(Item2.SentOnBehalfOfName));
					if (nMode != DuplicateRemover.EMergeItemsMode.MergeSkipConflicts)
					{
						Result = EMergeItemsResult.mirConflict;
						goto Cleanup;
					}
				}

				// SentOnBehalfOfEmailAddress
				else if (StrComp(Item1.SentOnBehalfOfEmailAddress, Item2.SentOnBehalfOfEmailAddress, true) != 0)
				{
					// Last link of the chain: it runs only when all three earlier sender fields
					// compared equal.
					MergeLogAction("SentOnBehalfOfEmailAddress", EMergeLogAction.mlaConflict, SafeString(Item1.SentOnBehalfOfEmailAddress), SafeString(Item2.SentOnBehalfOfEmailAddress));
					if (nMode != DuplicateRemover.EMergeItemsMode.MergeSkipConflicts)
					{
						Result = EMergeItemsResult.mirConflict;
						goto Cleanup;
					}
				}

				///////////////////////////////////////////////////////////////////
				// Attachments
				///////////////////////////////////////////////////////////////////
				sField = "Attachments";
				
				// Mail items are already RDOMail, so the helpers are called without casts.
				if (!bDetect && MergePropAttachments(Item1, Item2))
				{
					bDirty = true;
				}
					
				///////////////////////////////////////////////////////////////////
				// Body
				///////////////////////////////////////////////////////////////////
				sField = "Body";

				if (!bDetect && MergePropBody(Item1, Item2))
				{
					bDirty = true;
				}
								
				///////////////////////////////////////////////////////////////////
				// Categories
				///////////////////////////////////////////////////////////////////
				sField = "Categories";
				
				if (!bDetect && MergePropCategories(Item1, Item2))
				{
					bDirty = true;
				}

				///////////////////////////////////////////////////////////////////
				// Contacts
				///////////////////////////////////////////////////////////////////
				sField = "Contacts";
				
				if (!bDetect && MergePropContacts(Item1, Item2))
				{
					bDirty = true;
				}
				
				///////////////////////////////////////////////////////////////////
				// Importance
				///////////////////////////////////////////////////////////////////
				sField = "Importance";

				// Importance only rises, following the same rule as Sensitivity below; a lower
				// value in item 2 leaves item 1 unchanged.
				if (!bDetect && Item1.Importance < Item2.Importance)
				{
					MergeLogAction(sField, EMergeLogAction.mlaReplace, Importance2Str(Item1.Importance), Importance2Str(Item2.Importance));
					Item1.Importance = Item2.Importance;
					bDirty = true;
				}

				///////////////////////////////////////////////////////////////////
				// Sensitivity
				///////////////////////////////////////////////////////////////////
				sField = "Sensitivity";

				if (!bDetect && Item1.Sensitivity < Item2.Sensitivity)
				{
					MergeLogAction(sField, EMergeLogAction.mlaReplace, Sensitivity2Str(Item1.Sensitivity), Sensitivity2Str(Item2.Sensitivity));
					Item1.Sensitivity = Item2.Sensitivity;
					bDirty = true;
				}

				///////////////////////////////////////////////////////////////////
				// Finish
				///////////////////////////////////////////////////////////////////
				sField = "";
				if (!bDetect)
				{
                    // Outside DetectOnly, mirNone means every test passed and nothing in item 1
                    // had to change.
                    Result = bDirty ? EMergeItemsResult.mirOK : EMergeItemsResult.mirNone;
				}
				else
				{
                    // In DetectOnly, mirOK only means no blocking conflict was found.
                    Result = EMergeItemsResult.mirOK;
					Globals.Log.Assert(!bDirty, "MergeDR.MergeMailItems", "Not bDirty");
				}
			}
			catch (System.Exception E)
			{
				// The tag passed to the log differs from the method name; it serves only as a
				// label in the log.
				Globals.Log.Error("MergeDR.MergeMailItems", E, sField);
				Result = EMergeItemsResult.mirError;
			}
			
		Cleanup:
			MergeLogEnd(nMode, Result);
			return Result;
		}

		// MergeTaskItems
		private static EMergeItemsResult MergeTasks(RDOTaskItem Item1, RDOTaskItem Item2, EMergeItemsMode nMode)
		{		
            //
            // ATTENTIONS!
            //
            // Never use 'Item1.Save'! because
            // u have never know: will be Duplicates1.pst or Duplicates2.pst event in Schedule+ mode!
            //
            
			EMergeItemsResult Result = EMergeItemsResult.mirError;
			// MergeTasks covers the most fields. Subject uses fill-or-conflict. StartDate and
			// DueDate are resolved together and must stay in order. Status can only conflict, and
			// Owner conflicts only when both items set it. The work counters, DateCompleted and
			// PercentComplete keep the larger value. BillingInformation and Mileage are merged as
			// "/" lists.
			bool bDetect, bDirty = false;
			string sField = "";

			bDetect = (nMode == EMergeItemsMode.DetectOnly);
			
			try
			{
				///////////////////////////////////////////////////////////////////
				//
				//	Common checks
				//	
				///////////////////////////////////////////////////////////////////

				MergeLogStart(Item1, Item2, nMode);

				// Start CCompareProperties instance
				CCompareProperties Properties = Props.GetProperties(rdoItemType.olTask, false);

				///////////////////////////////////////////////////////////////////
				// Subject
				///////////////////////////////////////////////////////////////////
				sField = "Subject";

				// Same trimmed fill-or-conflict subject rule as the other item kinds.
				string sSubject1 = (Item1.Subject ?? string.Empty).Trim();
				string sSubject2 = (Item2.Subject ?? string.Empty).Trim();
				bool bEmpty1 = IsEmptyString(sSubject1);
				bool bEmpty2 = IsEmptyString(sSubject2);
				if (bEmpty1 && !bEmpty2 && !bDetect)
				{
					MergeLogAction(sField, EMergeLogAction.mlaSet, Item2.Subject);
					Item1.Subject = Item2.Subject;
					bDirty = true;
				}
				else if (!bEmpty1 && !bEmpty2 && StrComp(sSubject1, sSubject2, true) != 0)
				{
					MergeLogAction(sField, EMergeLogAction.mlaConflict, Item1.Subject, Item2.Subject);
					if (nMode != DuplicateRemover.EMergeItemsMode.MergeSkipConflicts)
					{
						Result = EMergeItemsResult.mirConflict;
						goto Cleanup;
					}
				}

				///////////////////////////////////////////////////////////////////
				// StartDate/DueDate
				///////////////////////////////////////////////////////////////////
				sField = "StartDate/DueDate";

				CCompareProperty Prop;
				
				object oStartDate1 = null;
				// Each date is read only when its MAPI property is present, so null means "not
				// set" and is kept apart from any real DateTime value; the same table entry is
				// looked up once for each item.
				Prop = Properties["Task.StartDate"];
				if (!IsEmptyMapiProp((RDOMail)Item1, Prop)) oStartDate1 = Item1.StartDate;

				object oStartDate2 = null;
				Prop = Properties["Task.StartDate"];
				if (!IsEmptyMapiProp((RDOMail)Item2, Prop)) oStartDate2 = Item2.StartDate;

				object oDueDate1 = null;
				Prop = Properties["Task.DueDate"];
				if (!IsEmptyMapiProp((RDOMail)Item1, Prop)) oDueDate1 = Item1.DueDate;

				object oDueDate2 = null;
				Prop = Properties["Task.DueDate"];
				if (!IsEmptyMapiProp((RDOMail)Item2, Prop)) oDueDate2 = Item2.DueDate;

				// oStartDate gets a value only when item 1 lacks a start date and item 2 has one,
				// that is, when a fill is needed. Two set dates that differ are a conflict, and
				// two equal dates leave it null.
				object oStartDate = null;
				if (oStartDate1 == null && oStartDate2 != null)
				{
					oStartDate = oStartDate2;
				}
				else if (oStartDate1 != null && oStartDate2 != null && (DateTime)oStartDate1 != (DateTime)oStartDate2)
				{
					MergeLogAction("StartDate", EMergeLogAction.mlaConflict, oStartDate1, oStartDate2);
					if (nMode != DuplicateRemover.EMergeItemsMode.MergeSkipConflicts)
					{
						Result = EMergeItemsResult.mirConflict;
						goto Cleanup;
					}
				}

				// The due date follows exactly the same rule as the start date above.
				object oDueDate = null;
				if (oDueDate1 == null && oDueDate2 != null)
				{
					oDueDate = oDueDate2;
				}
				else if (oDueDate1 != null && oDueDate2 != null && (DateTime)oDueDate1 != (DateTime)oDueDate2)
				{
					MergeLogAction("DueDate", EMergeLogAction.mlaConflict, oDueDate1, oDueDate2);
					if (nMode != DuplicateRemover.EMergeItemsMode.MergeSkipConflicts)
					{
						Result = EMergeItemsResult.mirConflict;
						goto Cleanup;
					}
				}

				// The order check runs only when at least one date would be filled. A date that is
				// not being filled falls back to item 1's own value, so the check sees the dates
				// item 1 would end up with. Example: item 1 starts on day 10 with no due date and
				// item 2 is due on day 5, so oDueDate is day 5, oStartDate is day 10, and start
				// after due is a conflict.
				if (oStartDate != null || oDueDate != null)
				{
					if (oStartDate == null) oStartDate = oStartDate1;
					if (oDueDate == null) oDueDate = oDueDate1;
					if (oStartDate != null && oDueDate != null && (DateTime)oStartDate > (DateTime)oDueDate)
					{
						// The log entry has no separate old and new values; both dates are written
						// into its detail text.
						MergeLogAction(sField, EMergeLogAction.mlaConflict, null, null, null, "StartDate(" + oStartDate.ToString() + ") > DueDate(" + oDueDate.ToString() + ")");
						if (nMode != DuplicateRemover.EMergeItemsMode.MergeSkipConflicts)
						{
							Result = EMergeItemsResult.mirConflict;
							goto Cleanup;
						}
					}
					// In DetectOnly the tests above still run but nothing is written. A date is
					// written only when it differs from item 1's current value, so a date that
					// fell back to item 1's own value is never written again. Under
					// MergeSkipConflicts the dates are written even after an order conflict was
					// logged.
					if (!bDetect)
					{
						if (oStartDate != null && (oStartDate1 == null || (DateTime)oStartDate1 != (DateTime)oStartDate))
						{
							// A missing old value is logged as an empty string, because
							// oStartDate1 is null in that case.
							MergeLogAction("StartDate", EMergeLogAction.mlaMerge, oStartDate1 == null ? "":oStartDate1, oStartDate2, oStartDate);
							Item1.StartDate = (DateTime)oStartDate;
							bDirty = true;
						}
						if (oDueDate != null && (oDueDate1 == null || (DateTime)oDueDate1 != (DateTime)oDueDate))
						{
							MergeLogAction("DueDate", EMergeLogAction.mlaMerge, oDueDate1 == null ? "" : oDueDate1, oDueDate2, oDueDate);
							Item1.DueDate = (DateTime)oDueDate;
							bDirty = true;
						}
					}
				}
				
				///////////////////////////////////////////////////////////////////
				// Status
				///////////////////////////////////////////////////////////////////
				sField = "Status";

				// Status has no fill step: any difference is a conflict, and this test also runs
				// in DetectOnly.
				if (Item1.Status != Item2.Status)
				{
					MergeLogAction(sField, EMergeLogAction.mlaConflict, Item1.Status, Item2.Status);
					if (nMode != DuplicateRemover.EMergeItemsMode.MergeSkipConflicts)
					{
						Result = EMergeItemsResult.mirConflict;
						goto Cleanup;
					}
				}

				///////////////////////////////////////////////////////////////////
				// Owner
				///////////////////////////////////////////////////////////////////
				sField = "Owner";

				bEmpty1 = IsEmptyString(Item1.Owner);
				bEmpty2 = IsEmptyString(Item2.Owner);
				// The outer test rules out only one case: item 1 empty and item 2 filled, outside
				// DetectOnly. Together with the inner test, this means Owner is never copied, and
				// only two set, different owners are a conflict.
				if (!bEmpty1 || bEmpty2 || bDetect)										// skip 'sets' in non-Detect mode
				{
					if (!bEmpty1 && !bEmpty2 && StrComp(Item1.Owner, Item2.Owner, true) != 0)
					{
						MergeLogAction(sField, EMergeLogAction.mlaConflict, Item1.Owner, Item2.Owner);
						if (nMode != DuplicateRemover.EMergeItemsMode.MergeSkipConflicts)
						{
							Result = EMergeItemsResult.mirConflict;
							goto Cleanup;
						}
					}
				}
				
				///////////////////////////////////////////////////////////////////
				// ActualWork
				///////////////////////////////////////////////////////////////////
				sField = "ActualWork";

				// A work value equal to 1525252320 counts as empty. If only item 1 is empty, it
				// takes item 2's value; if both are set, item 1 keeps the larger, so 60 against
				// 120 gives 120. Work values never conflict and are only touched outside
				// DetectOnly.
				if (!bDetect)
				{
					bEmpty1 = (Item1.ActualWork == 1525252320);
					bEmpty2 = (Item2.ActualWork == 1525252320);
					if (bEmpty1 && !bEmpty2)
					{
						MergeLogAction(sField, EMergeLogAction.mlaSet, Item2.ActualWork);
						Item1.ActualWork = Item2.ActualWork;
						bDirty = true;
					}
					else if (!bEmpty1 && !bEmpty2 && Item1.ActualWork < Item2.ActualWork)
					{
						MergeLogAction(sField, EMergeLogAction.mlaReplace, Item1.ActualWork, Item2.ActualWork);
						Item1.ActualWork = Item2.ActualWork;
						bDirty = true;
					}
				}

				///////////////////////////////////////////////////////////////////
				// Attachments
				///////////////////////////////////////////////////////////////////
				sField = "Attachments";
				
				if (!bDetect && MergePropAttachments((RDOMail)Item1, (RDOMail)Item2))
				{
					bDirty = true;
				}
					
				///////////////////////////////////////////////////////////////////
				// BillingInformation
				///////////////////////////////////////////////////////////////////
				sField = "BillingInformation";

				if (!bDetect)
				{
					// BillingInformation is treated as a list split on "/". MergePropStrList
					// merges item 2's text into sDetails and returns true only when sDetails
					// changed, and only then is item 1 updated.
					string sDetails = SafeString(Item1.BillingInformation);
					if (MergePropStrList(ref sDetails, SafeString(Item2.BillingInformation), "/", EStrCompEx.sceTextCompare, false, false, true))
					{
						// The log uses the values read from item 1 before assignment, so the entry
						// shows both originals next to the merged text.
						MergeLogAction(sField, EMergeLogAction.mlaMerge, SafeString(Item1.BillingInformation), SafeString(Item2.BillingInformation), sDetails);
						Item1.BillingInformation = sDetails;
						bDirty = true;
					}
				}
				
				///////////////////////////////////////////////////////////////////
				// Body
				///////////////////////////////////////////////////////////////////
				sField = "Body";

				if (!bDetect && MergePropBody((RDOMail)Item1, (RDOMail)Item2))
				{
					bDirty = true;
				}
								
				///////////////////////////////////////////////////////////////////
				// Categories
				///////////////////////////////////////////////////////////////////
				sField = "Categories";
				
				if (!bDetect && MergePropCategories((RDOMail)Item1, (RDOMail)Item2))
				{
					bDirty = true;
				}

				///////////////////////////////////////////////////////////////////
				// Companies
				///////////////////////////////////////////////////////////////////
				sField = "Companies";
				
				if (!bDetect && MergePropCompanies((RDOMail)Item1, (RDOMail)Item2))
				{
					bDirty = true;
				}

				///////////////////////////////////////////////////////////////////
				// Contacts
				///////////////////////////////////////////////////////////////////
				sField = "Contacts";
				
				if (!bDetect && MergePropContacts((RDOMail)Item1, (RDOMail)Item2))
				{
					bDirty = true;
				}
				
				///////////////////////////////////////////////////////////////////
				// DateCompleted
				///////////////////////////////////////////////////////////////////
				sField = "DateCompleted";

				if (!bDetect)
				{
					// Presence is tested on the MAPI property from the task table. A missing
					// completion date is filled from item 2, and when both are set item 1 keeps
					// the later date.
					Prop = Properties["Task.DateCompleted"];
					bEmpty1 = IsEmptyMapiProp((RDOMail)Item1, Prop);
					bEmpty2 = IsEmptyMapiProp((RDOMail)Item2, Prop);
					if (bEmpty1 && !bEmpty2)
					{
						MergeLogAction(sField, EMergeLogAction.mlaSet, Item2.DateCompleted);
						Item1.DateCompleted = Item2.DateCompleted;
						bDirty = true;
					}
					else if (!bEmpty1 && !bEmpty2 && Item1.DateCompleted < Item2.DateCompleted)
					{
						MergeLogAction(sField, EMergeLogAction.mlaReplace, Item1.DateCompleted, Item2.DateCompleted);
						Item1.DateCompleted = Item2.DateCompleted;
						bDirty = true;
					}
				}

				///////////////////////////////////////////////////////////////////
				// Importance
				///////////////////////////////////////////////////////////////////
				sField = "Importance";

				if (!bDetect && Item1.Importance < Item2.Importance)
				{
					MergeLogAction(sField, EMergeLogAction.mlaReplace, Importance2Str(Item1.Importance), Importance2Str(Item2.Importance));
					Item1.Importance = Item2.Importance;
					bDirty = true;
				}
				
				///////////////////////////////////////////////////////////////////
				// Mileage
				///////////////////////////////////////////////////////////////////
				sField = "Mileage";
				
				if (!bDetect)
				{
					// Mileage is merged as a "/" list in the same way as BillingInformation.
					string sDetails = SafeString(Item1.Mileage);
					if (MergePropStrList(ref sDetails, SafeString(Item2.Mileage), "/", EStrCompEx.sceTextCompare, false, false, true))
					{
						MergeLogAction(sField, EMergeLogAction.mlaMerge, SafeString(Item1.Mileage), SafeString(Item2.Mileage), sDetails);
						Item1.Mileage = sDetails;
						bDirty = true;
					}
				}

				///////////////////////////////////////////////////////////////////
				// PercentComplete
				///////////////////////////////////////////////////////////////////
				sField = "PercentComplete";

				// PercentComplete only rises, so 25 against 50 sets item 1 to 50.
				if (!bDetect && Item1.PercentComplete < Item2.PercentComplete)
				{
					MergeLogAction(sField, EMergeLogAction.mlaReplace, Item1.PercentComplete, Item2.PercentComplete);
					Item1.PercentComplete = Item2.PercentComplete;
					bDirty = true;
				}

				///////////////////////////////////////////////////////////////////
				// Reminder
				///////////////////////////////////////////////////////////////////
				sField = "Reminder";
				// The reminder settings are merged by a shared helper that returns true when item
				// 1 changed.
				if (!bDetect && MergePropReminder((RDOMail)Item1, (RDOMail)Item2))
				{
					bDirty = true;
				}

				///////////////////////////////////////////////////////////////////
				// Sensitivity
				///////////////////////////////////////////////////////////////////
				sField = "Sensitivity";

				if (!bDetect && Item1.Sensitivity < Item2.Sensitivity)
				{
					MergeLogAction(sField, EMergeLogAction.mlaReplace, Sensitivity2Str(Item1.Sensitivity), Sensitivity2Str(Item2.Sensitivity));
					Item1.Sensitivity = Item2.Sensitivity;
					bDirty = true;
				}

				///////////////////////////////////////////////////////////////////
				// TotalWork
				///////////////////////////////////////////////////////////////////
				sField = "TotalWork";

				if (!bDetect)
				{
					// TotalWork uses the same empty value and keep-the-larger rule as ActualWork.
					bEmpty1 = (Item1.TotalWork == 1525252320);
					bEmpty2 = (Item2.TotalWork == 1525252320);
					if (bEmpty1 && !bEmpty2)
					{
						MergeLogAction(sField, EMergeLogAction.mlaSet, Item2.TotalWork);
						Item1.TotalWork = Item2.TotalWork;
						bDirty = true;
					}
					else if (!bEmpty1 && !bEmpty2 && Item1.TotalWork < Item2.TotalWork)
					{
						MergeLogAction(sField, EMergeLogAction.mlaReplace, Item1.TotalWork, Item2.TotalWork);
						Item1.TotalWork = Item2.TotalWork;
						bDirty = true;
					}
				}

				///////////////////////////////////////////////////////////////////
				// Finish
				///////////////////////////////////////////////////////////////////
				sField = "";
				if (!bDetect)
				{
                    // Outside DetectOnly, mirOK means at least one task field of item 1 changed,
                    // and mirNone means the items already agreed.
                    Result = bDirty ? EMergeItemsResult.mirOK : EMergeItemsResult.mirNone;
				}
				else
				{
                    Result = EMergeItemsResult.mirOK;
					// In DetectOnly, mirOK means no blocking conflict; the assert checks that no
					// write branch ran.
					Globals.Log.Assert(!bDirty, "MergeDR.MergeTaskItems", "Not bDirty");
				}
			}
			catch (System.Exception E)
			{
				// The log tag is only a label; sField names the task field that was in progress.
				Globals.Log.Error("MergeDR.MergeTaskItems", E, sField);
				Result = EMergeItemsResult.mirError;
			}

		Cleanup:
			MergeLogEnd(nMode, Result);
			return Result;
		}

		// MergeNotes
		private static EMergeItemsResult MergeNotes(RDONoteItem Item1, RDONoteItem Item2, EMergeItemsMode nMode)
		{		
            //
            // ATTENTIONS!
            //
            // Never use 'Item1.Save'! because
            // u have never know: will be Duplicates1.pst or Duplicates2.pst event in Schedule+ mode!
            //
            
			EMergeItemsResult Result = EMergeItemsResult.mirError;
			// MergeNotes has the shortest path: Subject is the only field that can conflict.
			// Attachments, Body, Categories and Contacts are merged by the helpers, and
			// Sensitivity keeps the higher value.
			bool bDetect, bDirty = false;
			string sField = "";

			bDetect = (nMode == EMergeItemsMode.DetectOnly);
			
			try
			{
				///////////////////////////////////////////////////////////////////
				//
				//	Common checks
				//	
				///////////////////////////////////////////////////////////////////

				MergeLogStart(Item1, Item2, nMode);

				///////////////////////////////////////////////////////////////////
				// Subject
				///////////////////////////////////////////////////////////////////
				sField = "Subject";

				string sSubject1 = (Item1.Subject ?? string.Empty).Trim();
				string sSubject2 = (Item2.Subject ?? string.Empty).Trim();
				bool bEmpty1 = IsEmptyString(sSubject1);
				bool bEmpty2 = IsEmptyString(sSubject2);
				// Notes have no fill branch for Subject: an empty subject in item 1 stays empty
				// even when item 2 has one, and only two set, different subjects are a conflict.
				if (!bEmpty1 && !bEmpty2 && StrComp(sSubject1, sSubject2, true) != 0)
				{
					MergeLogAction(sField, EMergeLogAction.mlaConflict, Item1.Subject, Item2.Subject);
					if (nMode != DuplicateRemover.EMergeItemsMode.MergeSkipConflicts)
					{
						Result = EMergeItemsResult.mirConflict;
						goto Cleanup;
					}
				}

				///////////////////////////////////////////////////////////////////
				// Attachments
				///////////////////////////////////////////////////////////////////
				sField = "Attachments";
				
				// The note casts to RDOMail match the helper signatures, as in the other methods.
				if (!bDetect && MergePropAttachments((RDOMail)Item1, (RDOMail)Item2))
				{
					bDirty = true;
				}
					
				///////////////////////////////////////////////////////////////////
				// Body
				///////////////////////////////////////////////////////////////////
				sField = "Body";

				if (!bDetect && MergePropBody((RDOMail)Item1, (RDOMail)Item2))
				{
					bDirty = true;
				}
								
				///////////////////////////////////////////////////////////////////
				// Categories
				///////////////////////////////////////////////////////////////////
				sField = "Categories";
				
				if (!bDetect && MergePropCategories((RDOMail)Item1, (RDOMail)Item2))
				{
					bDirty = true;
				}

				///////////////////////////////////////////////////////////////////
				// Contacts
				///////////////////////////////////////////////////////////////////
				sField = "Contacts";
				
				if (!bDetect && MergePropContacts((RDOMail)Item1, (RDOMail)Item2))
				{
					bDirty = true;
				}

				///////////////////////////////////////////////////////////////////
				// Sensitivity
				///////////////////////////////////////////////////////////////////
				sField = "Sensitivity";

				if (!bDetect && Item1.Sensitivity < Item2.Sensitivity)
				{
					MergeLogAction(sField, EMergeLogAction.mlaReplace, Sensitivity2Str(Item1.Sensitivity), Sensitivity2Str(Item2.Sensitivity));
					Item1.Sensitivity = Item2.Sensitivity;
					bDirty = true;
				}

				///////////////////////////////////////////////////////////////////
				// Finish
				///////////////////////////////////////////////////////////////////
				sField = "";
				if (!bDetect)
				{
                    // Outside DetectOnly, mirNone means nothing in item 1 had to change.
                    Result = bDirty ? EMergeItemsResult.mirOK : EMergeItemsResult.mirNone;
				}
				else
				{
                    Result = EMergeItemsResult.mirOK;
					Globals.Log.Assert(!bDirty, "MergeDR.MergeNoteItems", "Not bDirty");
				}
			}
			catch (System.Exception E)
			{
				Globals.Log.Error("MergeDR.MergeNoteItems", E, sField);
				Result = EMergeItemsResult.mirError;
			}
			
		// Every path, conflict, error or normal completion, closes the merge log here before the
		// result is returned.
		Cleanup:
			MergeLogEnd(nMode, Result);
			return Result;
		}
	}
}
