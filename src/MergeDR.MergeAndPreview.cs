/*
 * Folds the fields of a duplicate contact into a kept contact and returns mirOK, mirNone,
 * mirConflict or mirError. MergeContactsPreview does this for preview contacts, one field at a
 * time in a fixed order: names, title, suffix, company, department, phones, addresses, emails, job
 * title, home page and photo. Each decision is logged at full detail. Outside MergeSkipConflicts,
 * the first conflict aborts with mirConflict, and DetectOnly writes nothing. Optional
 * similar-contact options relax the name and company comparisons. Merge is the entry point for
 * store items: it resets the shared merge log, zeroes both items' internet codepages and
 * dispatches on item type.
 */
using System;
using static JaldaRel.IO.Log;

namespace DuplicateRemover
{
	internal static partial class MergeDR
	{
		/// <summary>
		/// Item1 receives every change and Item2 is only read. Returns mirOK when a merge changed
		/// something or DetectOnly found no conflict, and mirNone when a merge changed nothing.
		/// Returns mirConflict at the first conflict outside MergeSkipConflicts, and mirError when
		/// any step throws.
		/// </summary>
		private static EMergeItemsResult MergeContactsPreview(
			PreviewContact Item1,
			PreviewContact Item2,
			EMergeItemsMode nMode,
			TSimilarContactsMergeOptions oSO)
		{
			EMergeItemsResult eRet = EMergeItemsResult.mirError;
			bool bDirty = false;
			bool bDetectOnly = nMode == EMergeItemsMode.DetectOnly;
			bool bUseSO = oSO != null;
			PreviewContactProps oC1 = null;
			PreviewContactProps oC2 = null;
			// sAction names the step in progress, and the catch block logs it so an exception can
			// be traced to the field being merged.
			string sAction = "";
			
			// Similar-contact options are meant to be combined only with MergeSkipConflicts, so
			// when they are used a conflict is logged but does not abort the merge.
			Globals.Log.Assert(
				oSO == null || nMode == EMergeItemsMode.MergeSkipConflicts,
				"MergeDR.MergeContactsPreview",
				"SimilarContacts merge mode");
			
			// The shared merge log level is forced to Full for the preview. It is restored from
			// this saved value after MergeLogEnd, also after a step has thrown.
			ELevel nSavedLogLevel = m_nMergeLogLevel;
			m_nMergeLogLevel = ELevel.Full;
			
			try
			{
				MergeLogStart(Item1, Item2, nMode);
				
				// These property wrappers are handed to the title, phone, address and email
				// merges, and both are released with Done after the try block.
				oC1 = new PreviewContactProps(Item1);
				oC2 = new PreviewContactProps(Item2);
				
				// The options object outlives this call, and only the first call that sees it
				// fills it in. It records which of the first item's first, last and company names
				// were empty at that moment. Later calls reuse those flags, which gate the similar
				// rules below.
				if(oSO != null && !oSO.bInitialized)
				{
					sAction = "InitializingSimilarOptions";
					
					oSO.bOriginalFirstIsEmpty = IsEmptyString(Item1.FirstName);
					oSO.bOriginalLastIsEmpty = IsEmptyString(Item1.LastName);
					oSO.bOriginalCompanyIsEmpty = IsEmptyString(Item1.CompanyName);
					
					oSO.bInitialized = true;
				}
				
				sAction = "ContactType";
				EContactType nType1 = GetContactType(Item1.FirstName, Item1.LastName, Item1.CompanyName);
				EContactType nType2 = GetContactType(Item2.FirstName, Item2.LastName, Item2.CompanyName);
				// Differing types conflict only when both are non-empty, so an empty contact
				// matches any type.
				if(nType1 != nType2 && nType1 != EContactType.ctEmptyContact && nType2 != EContactType.ctEmptyContact)
				{
					MergeLogAction(
						sAction, EMergeLogAction.mlaConflict, 
						ContactType2Str(nType1), ContactType2Str(nType2));
					
					if(nMode != EMergeItemsMode.MergeSkipConflicts)
					{
						eRet = EMergeItemsResult.mirConflict;
						goto Ex;
					}
				}
				
				bool bCompanyContact;
				// A personal contact on either side wins, so a company contact merged with a
				// personal one under MergeSkipConflicts follows personal rules. The else branch is
				// reached only when both contacts are empty.
				if(nType1 == EContactType.ctPersonalContact || nType2 == EContactType.ctPersonalContact)
					bCompanyContact = false;
				else if(nType1 == EContactType.ctCompanyContact || nType2 == EContactType.ctCompanyContact)
					bCompanyContact = true;
				else
				{
					Globals.Log.Assert(
						nType1 == EContactType.ctEmptyContact && nType2 == EContactType.ctEmptyContact,
						"MergeDR.MergeContactsPreview", "1480");
					bCompanyContact = false;
				}
				
				sAction = "FirstName+LastName";
				string sFirstName1 = Item1.FirstName;
				string sLastName1 = Item1.LastName;
				string sFirstName2 = Item2.FirstName;
				string sLastName2 = Item2.LastName;
				bool bWrongOrder;
				// Detects a duplicate whose first and last names are swapped, comparing
				// case-insensitively. Example: Item1 is "John"/"Smith" and Item2 is
				// "Smith"/"John". The last names differ and the first names differ, but Last1
				// equals First2, so bWrongOrder is true. A match between the same fields on both
				// sides is checked first and means no swap.
				if(!IsEmptyString(sLastName1) && !IsEmptyString(sLastName2) && StrComp(sLastName1, sLastName2, true) == 0)
					bWrongOrder = false;
				else if(!IsEmptyString(sFirstName1) && !IsEmptyString(sFirstName2) && StrComp(sFirstName1, sFirstName2, true) == 0)
					bWrongOrder = false;
				else if(!IsEmptyString(sLastName1) && !IsEmptyString(sFirstName2) && StrComp(sLastName1, sFirstName2, true) == 0)
					bWrongOrder = true;
				else if(!IsEmptyString(sFirstName1) && !IsEmptyString(sLastName2) && StrComp(sFirstName1, sLastName2, true) == 0)
					bWrongOrder = true;
				else
					bWrongOrder = false;
				if(bWrongOrder)
				{
					MergeLogComments("Duplicate has reversed first&last names");
					// Only the local copies are swapped and Item2 keeps its fields. The first and
					// last name steps below compare and copy these swapped values.
					string s = sFirstName2;
					sFirstName2 = sLastName2;
					sLastName2 = s;
				}
				
				sAction = "FirstName";
				bool bBlank1 = IsEmptyString(sFirstName1);
				bool bBlank2 = IsEmptyString(sFirstName2);
				// An empty first name is filled from the duplicate. In DetectOnly this branch is
				// skipped and the else-if fails too because bBlank1 is true, so a one-sided blank
				// never counts as a conflict.
				if(bBlank1 && !bBlank2 && !bDetectOnly)
				{
					MergeLogAction(sAction, EMergeLogAction.mlaSet, sFirstName2);
					
					Item1.FirstName = sFirstName2;
					bDirty = true;
				}
				else if(!bBlank1 && !bBlank2 && StrComp(sFirstName1, sFirstName2, true) != 0)
				{
					bool bConflict = true;
					
					// Similar rules apply only when options are given and their recorded first
					// name was empty. Example: with "Alex" against "Alexander", the second starts
					// with the first, so Item1 takes "Alexander". With "Alexander" against "Alex",
					// Item1 keeps its value. Either way no conflict is raised, including in
					// DetectOnly, where nothing is written.
					if(bUseSO && oSO.bOriginalFirstIsEmpty)
					{
						if(sFirstName1.StartsWith(sFirstName2, StringComparison.OrdinalIgnoreCase))
						{
							MergeLogAction(
								sAction, EMergeLogAction.mlaLeave,
								sFirstName1, sFirstName2, null,
								"similar rule \"StartWith\": leave prev longest duplicate value");
							
							bConflict = false;
						}
						else if(sFirstName2.StartsWith(sFirstName1, StringComparison.OrdinalIgnoreCase))
						{
							if(!bDetectOnly)
							{
								MergeLogAction(
									sAction, EMergeLogAction.mlaReplace,
									sFirstName1, sFirstName2, null,
									"similar rule \"StartWith\": replace prev duplicate value with longest");
								Item1.FirstName = sFirstName2;
								bDirty = true;
							}
							
							bConflict = false;
						}
						else if(StrOneMissChar(sFirstName1, sFirstName2))
						{
							// With equal lengths the else branch runs, so Item1 takes the
							// duplicate's value.
							if(sFirstName1.Length > sFirstName2.Length)
							{
								MergeLogAction(
									sAction, EMergeLogAction.mlaLeave,
									sFirstName1, sFirstName2, null,
									"similar rule \"OneMissChar\": leave prev longest duplicate value");
								
								bConflict = false;
							}
							else
							{
								if(!bDetectOnly)
								{
									MergeLogAction(
										sAction, EMergeLogAction.mlaReplace,
										sFirstName1, sFirstName2, null,
										"similar rule \"OneMissChar\": replace prev duplicate value with longest");
									Item1.FirstName = sFirstName2;
									bDirty = true;
								}
								
								bConflict = false;
							}
						}
					}
					
					// A conflict stops the merge with mirConflict unless conflicts are skipped, in
					// which case Item1 keeps its value.
					if(bConflict)
					{
						MergeLogAction(sAction, EMergeLogAction.mlaConflict, sFirstName1, sFirstName2);
						
						if(nMode != EMergeItemsMode.MergeSkipConflicts)
						{
							eRet = EMergeItemsResult.mirConflict;
							goto Ex;
						}
					}
				}
				
				// The middle name has no similar rules and no swap handling, and reads Item2
				// directly.
				sAction = "MiddleName";
				bBlank1 = IsEmptyString(Item1.MiddleName);
				bBlank2 = IsEmptyString(Item2.MiddleName);
				if(bBlank1 && !bBlank2 && !bDetectOnly)
				{
					MergeLogAction(sAction, EMergeLogAction.mlaSet, Item2.MiddleName);
					
					Item1.MiddleName = Item2.MiddleName;
					bDirty = true;
				}
				else if(!bBlank1 && !bBlank2 && StrComp(Item1.MiddleName, Item2.MiddleName, true) != 0)
				{
					MergeLogAction(sAction, EMergeLogAction.mlaConflict, Item1.MiddleName, Item2.MiddleName);
					
					if(nMode != EMergeItemsMode.MergeSkipConflicts)
					{
						eRet = EMergeItemsResult.mirConflict;
						goto Ex;
					}
				}
				
				sAction = "LastName";
				// Mirrors the first-name step, with the options' last-name flag gating the same
				// prefix and one-missing-character rules.
				bBlank1 = IsEmptyString(sLastName1);
				bBlank2 = IsEmptyString(sLastName2);
				if(bBlank1 && !bBlank2 && !bDetectOnly)
				{
					MergeLogAction(sAction, EMergeLogAction.mlaSet, sLastName2);
					
					Item1.LastName = sLastName2;
					bDirty = true;
				}
				else if(!bBlank1 && !bBlank2 && StrComp(sLastName1, sLastName2, true) != 0)
				{
					bool bConflict = true;
					
					if(bUseSO && oSO.bOriginalLastIsEmpty)
					{
						if(sLastName1.StartsWith(sLastName2, StringComparison.OrdinalIgnoreCase))
						{
							MergeLogAction(
								sAction, EMergeLogAction.mlaLeave,
								sLastName1, sLastName2, null,
								"similar rule \"StartWith\": leave prev longest duplicate value");
							
							bConflict = false;
						}
						else if(sLastName2.StartsWith(sLastName1, StringComparison.OrdinalIgnoreCase))
						{
							if(!bDetectOnly)
							{
								MergeLogAction(
									sAction, EMergeLogAction.mlaReplace,
									sLastName1, sLastName2, null,
									"similar rule \"StartWith\": replace prev duplicate value with longest");
								Item1.LastName = sLastName2;
								bDirty = true;
							}
							
							bConflict = false;
						}
						else if(StrOneMissChar(sLastName1, sLastName2))
						{
							if(sLastName1.Length > sLastName2.Length)
							{
								MergeLogAction(
									sAction, EMergeLogAction.mlaLeave,
									sLastName1, sLastName2, null,
									"similar rule \"OneMissChar\": leave prev longest duplicate value");
								
								bConflict = false;
							}
							else
							{
								if(!bDetectOnly)
								{
									MergeLogAction(
										sAction, EMergeLogAction.mlaReplace,
										sLastName1, sLastName2, null,
										"similar rule \"OneMissChar\": replace prev duplicate value with longest");
									Item1.LastName = sLastName2;
									bDirty = true;
								}
								
								bConflict = false;
							}
						}
					}
					
					if(bConflict)
					{
						MergeLogAction(sAction, EMergeLogAction.mlaConflict, sLastName1, sLastName2);
						
						if(nMode != EMergeItemsMode.MergeSkipConflicts)
						{
							eRet = EMergeItemsResult.mirConflict;
							goto Ex;
						}
					}
				}
				
				sAction = "Title";
				// The title merge needs only the DetectOnly flag. Its mirOK marks Item1 dirty only
				// when actually merging. Any other result, such as mirError, is thrown, caught
				// below and reported as mirError.
				EMergeItemsResult nEx = MergePropContactTitle(oC1, oC2, bDetectOnly);
				switch(nEx)
				{
					case EMergeItemsResult.mirOK:
						if(!bDetectOnly)
							bDirty = true;
						break;
					
					case EMergeItemsResult.mirNone:
						break;
					
					case EMergeItemsResult.mirConflict:
						if(nMode == EMergeItemsMode.MergeSkipConflicts)
							break;
						
						eRet = EMergeItemsResult.mirConflict;
						goto Ex;
					
					default:
						throw new Exception("Unknown ret value");
				}
				
				
				sAction = "Suffix";
				bBlank1 = IsEmptyString(Item1.Suffix);
				bBlank2 = IsEmptyString(Item2.Suffix);
				if(bBlank1 && !bBlank2 && !bDetectOnly)
				{
					MergeLogAction(sAction, EMergeLogAction.mlaSet, Item2.Suffix);
					
					Item1.Suffix = Item2.Suffix;
					bDirty = true;
				}
				else if(!bBlank1 && !bBlank2 && StrComp(Item1.Suffix, Item2.Suffix, true) != 0)
				{
					MergeLogAction(sAction, EMergeLogAction.mlaConflict, Item1.Suffix, Item2.Suffix);
					
					if(nMode != EMergeItemsMode.MergeSkipConflicts)
					{
						eRet = EMergeItemsResult.mirConflict;
						goto Ex;
					}
				}
				
				// The action label records which rule set applies, so the log tells the two
				// company-name behaviours apart.
				sAction = "CompanyName" + (bCompanyContact ? "(CompanyContactsRule)" : "(PersonalContactsRule)");
				bBlank1 = IsEmptyString(Item1.CompanyName);
				bBlank2 = IsEmptyString(Item2.CompanyName);
				if(bBlank1 && !bBlank2 && !bDetectOnly)
				{
					MergeLogAction(sAction, EMergeLogAction.mlaSet, Item2.CompanyName);
					
					Item1.CompanyName = Item2.CompanyName;
					bDirty = true;
				}
				else if(!bBlank1 && !bBlank2 && StrComp(Item1.CompanyName, Item2.CompanyName, true) != 0)
				{
					// Company contacts treat a differing company name as a conflict, relaxed only
					// by the one-missing-character rule; there is no prefix rule for company
					// names.
					if(bCompanyContact)
					{
						bool bConflict = true;
						
						Globals.Log.Assert(
							nType1 != EContactType.ctPersonalContact &&
							nType2 != EContactType.ctPersonalContact,
							"MergeDR.MergeContactsPreview",
							"Company582");
								
						if(bUseSO && oSO.bOriginalCompanyIsEmpty && StrOneMissChar(
								Item1.CompanyName, Item2.CompanyName))
						{
							if(Item1.CompanyName.Length > Item2.CompanyName.Length)
							{
								MergeLogAction(
									sAction, EMergeLogAction.mlaLeave,
									Item1.CompanyName, Item2.CompanyName, null,
									"similar rule \"OneMissChar\": leave prev longest duplicate value");
								
								bConflict = false;
							}
							else
							{
								if(!bDetectOnly)
								{
									MergeLogAction(
										sAction, EMergeLogAction.mlaReplace,
										Item1.CompanyName, Item2.CompanyName, null,
										"similar rule \"OneMissChar\": replace prev duplicate value with longest");
									Item1.CompanyName = Item2.CompanyName;
									bDirty = true;
								}
								
								bConflict = false;
							}
						}
						
						// A resolved difference and a skipped conflict both jump past the
						// personal-rules branch to the department step.
						if(!bConflict)
							goto Check_Department;
						
						MergeLogAction(sAction, EMergeLogAction.mlaConflict, Item1.CompanyName, Item2.CompanyName);
						
						if(nMode == EMergeItemsMode.MergeSkipConflicts)
							goto Check_Department;
						
						eRet = EMergeItemsResult.mirConflict;
						goto Ex;
					}
					else
					{
						// Personal contacts never conflict on company. The two names are combined
						// into a "/"-separated list, which is written back only when
						// MergePropStrList returns true. In DetectOnly nothing happens and no
						// conflict is reported.
						if(!bDetectOnly)
						{
							if(nMode != EMergeItemsMode.MergeSkipConflicts)
							{
								Globals.Log.Assert(
									nType1 != EContactType.ctCompanyContact &&
									nType2 != EContactType.ctCompanyContact,
									"MergeDR.MergeContactsPreview",
									"Company589");
							}
							
							string sCompanyName = Item1.CompanyName;
							if(MergePropStrList(ref sCompanyName, Item2.CompanyName, "/"))
							{
								MergeLogAction(sAction, EMergeLogAction.mlaMerge, Item1.CompanyName, Item2.CompanyName, sCompanyName);
								Item1.CompanyName = sCompanyName;
								bDirty = true;
							}
						}
					}
				}
				Check_Department:
				
				
				sAction = "Department" + (bCompanyContact ? "(CompanyContactsRule)" : "(PersonalContactsRule)");
				bBlank1 = IsEmptyString(Item1.Department);
				bBlank2 = IsEmptyString(Item2.Department);
				if(bBlank1 && !bBlank2 && !bDetectOnly)
				{
					MergeLogAction(sAction, EMergeLogAction.mlaSet, Item2.Department);
					
					Item1.Department = Item2.Department;
					bDirty = true;
				}
				else if(!bBlank1 && !bBlank2 && StrComp(Item1.Department, Item2.Department, true) != 0)
				{
					// For company contacts any difference in department is a conflict, and no
					// similar rule applies.
					if(bCompanyContact)
					{
						Globals.Log.Assert(
							nType1 != EContactType.ctPersonalContact && nType2 != EContactType.ctPersonalContact,
							"MergeDR.MergeContactsPreview",
							"Department618");
						
						MergeLogAction(sAction, EMergeLogAction.mlaConflict, Item1.Department, Item2.Department);
						
						if(nMode == EMergeItemsMode.MergeSkipConflicts)
							goto Check_Phones;
						
						eRet = EMergeItemsResult.mirConflict;
						goto Ex;
					}
					else
					{
						// Under personal rules, departments are combined into a "/"-separated list
						// the same way as company names.
						if(!bDetectOnly)
						{
							if(nMode != EMergeItemsMode.MergeSkipConflicts)
							{
								Globals.Log.Assert(
									nType1 != EContactType.ctCompanyContact &&
									nType2 != EContactType.ctCompanyContact,
									"MergeDR.MergeContactsPreview",
									"Department625");
							}
							
							string sDepartment = Item1.Department;
							if(MergePropStrList(ref sDepartment, Item2.Department, "/"))
							{
								MergeLogAction(sAction, EMergeLogAction.mlaMerge, Item1.Department, Item2.Department, sDepartment);
								Item1.Department = sDepartment;
								bDirty = true;
							}
						}
					}
				}
				
				
				Check_Phones:
				
				sAction = "Phones";
				// Phones, addresses and emails receive the whole mode rather than a flag, and
				// their results are handled the same way as the title's.
				nEx = MergePropContactPhones(oC1, oC2, nMode);
				switch(nEx)
				{
					case EMergeItemsResult.mirOK:
						if(!bDetectOnly)
							bDirty = true;
						break;
					
					case EMergeItemsResult.mirNone:
						break;
					
					case EMergeItemsResult.mirConflict:
						if(nMode == EMergeItemsMode.MergeSkipConflicts)
							break;
						
						eRet = EMergeItemsResult.mirConflict;
						goto Ex;
					
					default:
						throw new Exception("MergePropContactPhones - Unknown ret value");
				}
				
				
				
				sAction = "Addresses";
				nEx = MergePropContactAddresses(oC1, oC2, nMode);
				switch(nEx)
				{
					case EMergeItemsResult.mirOK:
						if(!bDetectOnly)
							bDirty = true;
						break;
					
					case EMergeItemsResult.mirNone:
						break;
					
					case EMergeItemsResult.mirConflict:
						if(nMode == EMergeItemsMode.MergeSkipConflicts)
							break;
						
						eRet = EMergeItemsResult.mirConflict;
						goto Ex;
					
					default:
						throw new Exception("MergePropContactAddresses - Unknown ret value");
				}
				
				
				
				sAction = "Emails";
				nEx = MergePropContactEmails(oC1, oC2, nMode);
				switch(nEx)
				{
					case EMergeItemsResult.mirOK:
						if(!bDetectOnly)
							bDirty = true;
						break;
					
					case EMergeItemsResult.mirNone:
						break;
					
					case EMergeItemsResult.mirConflict:
						if(nMode == EMergeItemsMode.MergeSkipConflicts)
							break;
						
						eRet = EMergeItemsResult.mirConflict;
						goto Ex;
					
					default:
						throw new Exception("MergePropContactEmails - Unknown ret value");
				}
				
				
				
				sAction = "JobTitle";
				// Job title and home page never conflict. Outside DetectOnly each is combined into
				// a list and written back when MergePropStrList returns true.
				if(!bDetectOnly)
				{
					string sTitle = SafeString(Item1.JobTitle);
					if(MergePropStrList(ref sTitle, SafeString(Item2.JobTitle), "/"))
					{
						MergeLogAction(sAction, EMergeLogAction.mlaMerge, SafeString(Item1.JobTitle), SafeString(Item2.JobTitle), sTitle);
						Item1.JobTitle = sTitle;
						bDirty = true;
					}
				}
				
				
				sAction = "WebPage:BusinessHomePage";
				if(!bDetectOnly)
				{
					string sHomePage = SafeString(Item1.BusinessHomePage);
					// Home pages use " / " as the separator, URL-aware comparison, case-sensitive
					// matching and trash cleaning, unlike the plain "/" lists above.
					if(MergePropStrList(ref sHomePage, SafeString(Item2.BusinessHomePage), " / ", EStrCompEx.sceHttpUrlCompare, sCleanTrash: true, bIgnoreCase: false))
					{
						MergeLogAction(
							sAction, EMergeLogAction.mlaMerge,
							SafeString(Item1.BusinessHomePage), SafeString(Item2.BusinessHomePage), sHomePage);
						Item1.BusinessHomePage = sHomePage;
						bDirty = true;
					}
				}
				
				
				
				sAction = "Photo";
				// A photo is copied only into an item that has none. Clone gives Item1 its own
				// bitmap rather than sharing Item2's.
				if(!bDetectOnly && Item1.Photo == null && Item2.Photo != null)
				{
					MergeLogAction(sAction, EMergeLogAction.mlaSet);
					
					Item1.Photo = (System.Drawing.Bitmap)Item2.Photo.Clone();
					bDirty = true;
				}
				
				
				sAction = "";
				// A merge run reports mirOK only if some field changed (else mirNone); DetectOnly reports
				// mirOK when it reaches here with no conflict and must never have set bDirty.
				if(!bDetectOnly)
					eRet = bDirty ? EMergeItemsResult.mirOK : EMergeItemsResult.mirNone;
				else
				{
					eRet = EMergeItemsResult.mirOK;
					Globals.Log.Assert(!bDirty, "MergeDR.MergeContactsPreview", "Not bDirty");
				}
				
				// Every conflict jumps here with eRet already set to mirConflict, skipping the
				// final result computation.
				Ex:;
			}
			catch(Exception e)
			{
				Globals.Log.Error("MergeDR.MergeContactsPreview", e, sAction);
				eRet = EMergeItemsResult.mirError;
			}
			
			// The wrappers are released on every path, including after an exception; they stay
			// null if MergeLogStart or a constructor threw.
			if(oC1 != null)
				oC1.Done();
			if(oC2 != null)
				oC2.Done();
			
			MergeLogEnd(nMode, eRet);
			
			m_nMergeLogLevel = nSavedLogLevel;
			return eRet;
		}
		
		/// <summary>
		/// Public entry point for two store items of a known type. Only the contact merge fills
		/// sConflictingPropKeys; other types leave it null. Unsupported types log an error and
		/// return mirError.
		/// </summary>
		public static EMergeItemsResult Merge(
			Redemption.RDOMail Item1,
			Redemption.RDOMail Item2,
			EMergeItemsMode nMode,
			Redemption.rdoItemType nItemType,
			out string sConflictingPropKeys)
		{
			EMergeItemsResult eRet = EMergeItemsResult.mirError;
			
			// Each call starts a fresh merge log at the minimum level, whereas the preview forces
			// Full.
			g_sLastMergeLog = "";
			m_nMergeLogLevel = ELevel.Min;
			
			sConflictingPropKeys = null;
			
			try
			{
				// Both codepages are saved and set to zero for the duration of the type-specific
				// merge.
				int nIC1 = Item1.InternetCodepage;
				int nIC2 = Item2.InternetCodepage;
				Item1.InternetCodepage = 0;
				Item2.InternetCodepage = 0;
				
				switch(nItemType)
				{
					case Redemption.rdoItemType.olAppointmentItem:
						eRet = MergeAppointments((Redemption.RDOAppointmentItem)Item1, (Redemption.RDOAppointmentItem)Item2, nMode);
						break;
					
					case Redemption.rdoItemType.olContactItem:
						// Store contacts are merged with null in place of similar-contact options.
						eRet = MergeContacts((Redemption.RDOContactItem)Item1, (Redemption.RDOContactItem)Item2, nMode, null, out sConflictingPropKeys);
						break;
					
					case Redemption.rdoItemType.olJournalItem:
						eRet = MergeJournals((Redemption.RDOJournalItem)Item1, (Redemption.RDOJournalItem)Item2, nMode);
						break;
					
					case Redemption.rdoItemType.olMailItem:
						eRet = MergeMails(Item1, Item2, nMode);
						break;
					
					case Redemption.rdoItemType.olNoteItem:
						eRet = MergeNotes((Redemption.RDONoteItem)Item1, (Redemption.RDONoteItem)Item2, nMode);
						break;
					
					case Redemption.rdoItemType.olTaskItem:
						eRet = MergeTasks((Redemption.RDOTaskItem)Item1, (Redemption.RDOTaskItem)Item2, nMode);
						break;
					
					default:
						Globals.Log.Error("MergeDR.Merge", 0, String.Format("Unsupported ItemType({0})", nItemType));
						break;
				}
				
				if(nMode == EMergeItemsMode.DetectOnly)
					Item1.InternetCodepage = nIC1;
				Item2.InternetCodepage = nIC2;
			}
			catch(Exception e)
			{
				// On an exception the result stays mirError and the saved codepage values are not
				// written back.
				Globals.Log.Error("MergeDR.Merge", e);
			}
			
			return eRet;
		}
	}
}
