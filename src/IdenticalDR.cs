/*
 * Decides whether two mail-store items read through the Redemption library are duplicates by
 * comparing their properties one field at a time. IsIdenticalItems picks one type-specific
 * comparer from the item type. Only when that comparer passes does it run
 * IsIdenticalItemsByCommonProps for sensitivity, categories, contacts, attachments and body. Each
 * comparer stops at the first difference and writes the name of the property it was checking into
 * the shared ref dbgPropName, then clears it to "" on a full match, so the caller can log which
 * field separated the two items. Strings go through StrComp, which ignores case and treats null as
 * empty; exceptions are logged and become false.
 */
using System;
using System.Linq;
using Redemption;

namespace DuplicateRemover
{
    /// <summary>
    /// Has only static methods and no fields, so calls share no state beyond the dbgPropName string
    /// that each caller passes by ref.
    /// </summary>
    class IdenticalDR
    {
        // 同一の項目か？
        public static bool IsIdenticalItems(RDOMail Item1, RDOMail Item2, rdoItemType nItemType, ref string dbgPropName)
        {
            // Returns true only when both stages pass: the type-specific comparer and then the
            // common-property comparer. nItemType must describe both items, because the casts in
            // the switch throw InvalidCastException if either item is not the named interface. The
            // catch below turns that into a logged false.
            bool ret = false;
            // Starts empty, so the caller sees "" unless a comparer records a property name. On
            // return it holds the property of the first mismatch, or "" when everything matched.
            dbgPropName = "";
            try
            {
                // Each branch hands dbgPropName on by ref, so the inner comparer's mismatch name
                // comes back to the caller. For a mail item no cast is needed, because
                // IsIdenticalItemsM takes RDOMail directly.
                switch (nItemType)
                {
                    case rdoItemType.olAppointmentItem: ret = IsIdenticalItemsA((RDOAppointmentItem)Item1, (RDOAppointmentItem)Item2, ref dbgPropName); break;
                    case rdoItemType.olContactItem: ret = IsIdenticalItemsC((RDOContactItem)Item1, (RDOContactItem)Item2, ref dbgPropName); break;
                    case rdoItemType.olJournalItem: ret = IsIdenticalItemsJ((RDOJournalItem)Item1, (RDOJournalItem)Item2, ref dbgPropName); break;
                    case rdoItemType.olMailItem: ret = IsIdenticalItemsM(Item1, Item2, ref dbgPropName); break;
                    case rdoItemType.olNoteItem: ret = IsIdenticalItemsN((RDONoteItem)Item1, (RDONoteItem)Item2, ref dbgPropName); break;
                    case rdoItemType.olTaskItem: ret = IsIdenticalItemsT((RDOTaskItem)Item1, (RDOTaskItem)Item2, ref dbgPropName); break;
                    // Any type not listed leaves ret false. In that case the common properties are
                    // never examined and dbgPropName stays "".
                    default:
                        Globals.Log.Error("IdenticalDR.IsIdenticalItems", 0, string.Format("Unsupported ItemType({0})", nItemType));
                        break;
                }

                // The common checks run second and overwrite dbgPropName. Two appointments that
                // agree on every appointment field but differ in Body return false with
                // dbgPropName set to "Body".
                if (ret)
                {
                    ret = IsIdenticalItemsByCommonProps(Item1, Item2, ref dbgPropName);
                }
            }
            catch (Exception ex)
            {
                // Each inner comparer catches its own exceptions. This handler is therefore
                // reached mainly from a failed cast in the switch, when ret is still false.
                Globals.Log.Error("IdenticalDR.IsIdenticalItems", ex);
            }

            return ret;
        }

        // 会議項目(IRDOAppointmentItem)属性を比較する
        private static bool IsIdenticalItemsA(RDOAppointmentItem Item1, RDOAppointmentItem Item2, ref string dbgPropName)
        {
            // ret stays false until the last check passes. Every early return exits with
            // dbgPropName naming the property that differed, so the order of the checks decides
            // which name the caller sees.
            bool ret = false;
            dbgPropName = "";
            try
            {
                dbgPropName = "Subject";
                // Case is ignored, so "Weekly Sync" and "WEEKLY SYNC" match. A null subject also
                // matches an empty one.
                if (StrComp(Item1.Subject, Item2.Subject, true) != 0)
                    return ret;
                dbgPropName = "Start";
                // Start and Duration are compared exactly with !=, so a one-minute shift in either
                // makes the items differ.
                if (Item1.Start != Item2.Start)
                    return ret;
                dbgPropName = "Duration";
                if (Item1.Duration != Item2.Duration)
                    return ret;
                dbgPropName = "IsRecurring";
                // Equal IsRecurring values are required first. That is why testing only
                // Item1.IsRecurring on the next line is enough to know both items are recurring.
                if (Item1.IsRecurring != Item2.IsRecurring)
                    return ret;
                // IsIdenticalPropRP receives dbgPropName by ref and replaces "IsRecurring" with
                // its own "RP.*" names. On success it clears the name to "" before Location is
                // set.
                if (Item1.IsRecurring && ! IsIdenticalPropRP(Item1, Item2, ref dbgPropName))
                    return ret;
                dbgPropName = "Location";
                if (StrComp(Item1.Location, Item2.Location, true) != 0)
                    return ret;
                dbgPropName = "AllDayEvent";
                if (Item1.AllDayEvent != Item2.AllDayEvent)
                    return ret;
                dbgPropName = "BusyStatus";
                if (Item1.BusyStatus != Item2.BusyStatus)
                    return ret;
                dbgPropName = "ReminderSet";
                if (Item1.ReminderSet != Item2.ReminderSet)
                    return ret;
                // Reminder details count only when both items have a reminder; the equality check
                // above guarantees that Item2 agrees. Two appointments without reminders but with
                // different leftover ReminderMinutesBeforeStart values still match.
                if (Item1.ReminderSet)
                {
                    dbgPropName = "ReminderMinutesBeforeStart";
                    if (Item1.ReminderMinutesBeforeStart != Item2.ReminderMinutesBeforeStart)
                        return ret;
                    dbgPropName = "ReminderOverrideDefault";
                    if (Item1.ReminderOverrideDefault != Item2.ReminderOverrideDefault)
                        return ret;
                }
                dbgPropName = "Label";
                // The value compared under the name "Label" is read as a named property. Its ID is
                // looked up on Item1 from the GUID and number pair, and a result of 0 is treated
                // as a failed lookup, which is logged and returns false.
                int nDASPID = Item1.GetIDsFromNames("{00062002-0000-0000-C000-000000000046}", 0x8214);
                if (nDASPID == 0)
                {
                    Globals.Log.Error("IndenticalDR.IsIdenticalItemsA", 0, "GetIDsFromNames failed for Appointment.Label");
                    return ret;
                }
                // OR-ing in Props.PT_LONG adds the property type to the looked-up ID, giving the
                // full tag that get_Fields needs to read an integer.
                nDASPID |= Props.PT_LONG;
                // A missing value comes back as null and becomes 0. An item without this property
                // therefore matches one whose value is 0.
                int nLabel1 = (int?)Item1.get_Fields(nDASPID) ?? 0;
                // The tag for Item2 is built again from a lookup on Item2 itself, and not reused
                // from Item1.
                int nLabel2 = (int?)Item2.get_Fields(Item2.GetIDsFromNames("{00062002-0000-0000-C000-000000000046}", 0x8214) | Props.PT_LONG) ?? 0;
                if (nLabel1 != nLabel2)
                    return ret;
                dbgPropName = "Recipients";
                // Uses the same position-by-position recipient check as mail items. The
                // appointment is passed as its RDOMail base.
                if (! IsIdenticalPropRecipients((RDOMail)Item1, (RDOMail)Item2))
                    return ret;
                dbgPropName = "Importance";
                if (Item1.Importance != Item2.Importance)
                    return ret;

                // Cleared so that a full match leaves dbgPropName as "".
                dbgPropName = "";
                ret = true;
            }
            catch (Exception ex)
            {
                Globals.Log.Error("IndenticalDR.IsIdenticalItemsA", ex);
            }
            return ret;
        }

        // 連絡先項目(IRDOContactItem)属性を比較する
        private static bool IsIdenticalItemsC(RDOContactItem Item1, RDOContactItem Item2, ref string dbgPropName)
        {
            // Compares a long, fixed chain of contact fields. The first one that differs ends the
            // comparison, and its label is what the caller sees in dbgPropName.
            bool ret = false;
            dbgPropName = "";
            try
            {
                dbgPropName = "FirstName";
                // Name parts go through StrComp, so they ignore case and a null part equals an
                // empty one. "Smith" and "SMITH" therefore match.
                if (StrComp(Item1.FirstName, Item2.FirstName, true) != 0)
                    return ret;
                dbgPropName = "MiddleName";
                if (StrComp(Item1.MiddleName, Item2.MiddleName, true) != 0)
                    return ret;
                dbgPropName = "LastName";
                if (StrComp(Item1.LastName, Item2.LastName, true) != 0)
                    return ret;
                dbgPropName = "Birthday";
                // Birthday and Anniversary are compared exactly with !=, not as text.
                if (Item1.Birthday != Item2.Birthday)
                    return ret;
                dbgPropName = "Anniversary";
                if (Item1.Anniversary != Item2.Anniversary)
                    return ret;
                dbgPropName = "Title";
                if (StrComp(Item1.Title, Item2.Title, true) != 0)
                    return ret;
                dbgPropName = "Suffix";
                if (StrComp(Item1.Suffix, Item2.Suffix, true) != 0)
                    return ret;
                dbgPropName = "IMAddress";
                if (StrComp(Item1.IMAddress, Item2.IMAddress, true) != 0)
                    return ret;
                dbgPropName = "NickName";
                if (StrComp(Item1.NickName, Item2.NickName, true) != 0)
                    return ret;
                dbgPropName = "CustomerID";
                if (StrComp(Item1.CustomerID, Item2.CustomerID, true) != 0)
                    return ret;
                dbgPropName = "GovernmentIDNumber";
                if (StrComp(Item1.GovernmentIDNumber, Item2.GovernmentIDNumber, true) != 0)
                    return ret;
                dbgPropName = "Gender";
                // Gender is compared as a value with !=, not through StrComp.
                if (Item1.Gender != Item2.Gender)
                    return ret;
                dbgPropName = "CompanyName";
                if (StrComp(Item1.CompanyName, Item2.CompanyName, true) != 0)
                    return ret;
                dbgPropName = "Department";
                if (StrComp(Item1.Department, Item2.Department, true) != 0)
                    return ret;
                dbgPropName = "OfficeLocation";
                if (StrComp(Item1.OfficeLocation, Item2.OfficeLocation, true) != 0)
                    return ret;
                // The business, home and other address fields are compared one after another in
                // the same order. The first differing field names the mismatch.
                dbgPropName = "BusinessAddress";
                if (StrComp(Item1.BusinessAddress, Item2.BusinessAddress, true) != 0)
                    return ret;
                dbgPropName = "BusinessAddressCity";
                if (StrComp(Item1.BusinessAddressCity, Item2.BusinessAddressCity, true) != 0)
                    return ret;
                dbgPropName = "BusinessAddressCountry";
                if (StrComp(Item1.BusinessAddressCountry, Item2.BusinessAddressCountry, true) != 0)
                    return ret;
                dbgPropName = "BusinessAddressPostalCode";
                if (StrComp(Item1.BusinessAddressPostalCode, Item2.BusinessAddressPostalCode, true) != 0)
                    return ret;
                dbgPropName = "BusinessAddressPostOfficeBox";
                if (StrComp(Item1.BusinessAddressPostOfficeBox, Item2.BusinessAddressPostOfficeBox, true) != 0)
                    return ret;
                dbgPropName = "BusinessAddressState";
                if (StrComp(Item1.BusinessAddressState, Item2.BusinessAddressState, true) != 0)
                    return ret;
                dbgPropName = "BusinessAddressStreet";
                if (StrComp(Item1.BusinessAddressStreet, Item2.BusinessAddressStreet, true) != 0)
                    return ret;
                dbgPropName = "HomeAddress";
                if (StrComp(Item1.HomeAddress, Item2.HomeAddress, true) != 0)
                    return ret;
                dbgPropName = "HomeAddressCity";
                if (StrComp(Item1.HomeAddressCity, Item2.HomeAddressCity, true) != 0)
                    return ret;
                dbgPropName = "HomeAddressCountry";
                if (StrComp(Item1.HomeAddressCountry, Item2.HomeAddressCountry, true) != 0)
                    return ret;
                dbgPropName = "HomeAddressPostalCode";
                if (StrComp(Item1.HomeAddressPostalCode, Item2.HomeAddressPostalCode, true) != 0)
                    return ret;
                dbgPropName = "HomeAddressPostOfficeBox";
                if (StrComp(Item1.HomeAddressPostOfficeBox, Item2.HomeAddressPostOfficeBox, true) != 0)
                    return ret;
                dbgPropName = "HomeAddressState";
                if (StrComp(Item1.HomeAddressState, Item2.HomeAddressState, true) != 0)
                    return ret;
                dbgPropName = "HomeAddressStreet";
                if (StrComp(Item1.HomeAddressStreet, Item2.HomeAddressStreet, true) != 0)
                    return ret;
                dbgPropName = "OtherAddress";
                if (StrComp(Item1.OtherAddress, Item2.OtherAddress, true) != 0)
                    return ret;
                dbgPropName = "OtherAddressCity";
                if (StrComp(Item1.OtherAddressCity, Item2.OtherAddressCity, true) != 0)
                    return ret;
                dbgPropName = "OtherAddressCountry";
                if (StrComp(Item1.OtherAddressCountry, Item2.OtherAddressCountry, true) != 0)
                    return ret;
                dbgPropName = "OtherAddressPostalCode";
                if (StrComp(Item1.OtherAddressPostalCode, Item2.OtherAddressPostalCode, true) != 0)
                    return ret;
                dbgPropName = "OtherAddressPostOfficeBox";
                if (StrComp(Item1.OtherAddressPostOfficeBox, Item2.OtherAddressPostOfficeBox, true) != 0)
                    return ret;
                dbgPropName = "OtherAddressState";
                if (StrComp(Item1.OtherAddressState, Item2.OtherAddressState, true) != 0)
                    return ret;
                dbgPropName = "OtherAddressStreet";
                if (StrComp(Item1.OtherAddressStreet, Item2.OtherAddressStreet, true) != 0)
                    return ret;
                dbgPropName = "AssistantName";
                if (StrComp(Item1.AssistantName, Item2.AssistantName, true) != 0)
                    return ret;
                // Email addresses and their display names ignore case, so two contacts whose
                // addresses differ only in letter case count as the same.
                dbgPropName = "Email1Address";
                if (StrComp(Item1.Email1Address, Item2.Email1Address, true) != 0)
                    return ret;
                dbgPropName = "Email1DisplayName";
                if (StrComp(Item1.Email1DisplayName, Item2.Email1DisplayName, true) != 0)
                    return ret;
                dbgPropName = "Email2Address";
                if (StrComp(Item1.Email2Address, Item2.Email2Address, true) != 0)
                    return ret;
                dbgPropName = "Email2DisplayName";
                if (StrComp(Item1.Email2DisplayName, Item2.Email2DisplayName, true) != 0)
                    return ret;
                dbgPropName = "Email3Address";
                if (StrComp(Item1.Email3Address, Item2.Email3Address, true) != 0)
                    return ret;
                dbgPropName = "Email3DisplayName";
                if (StrComp(Item1.Email3DisplayName, Item2.Email3DisplayName, true) != 0)
                    return ret;
                dbgPropName = "JobTitle";
                if (StrComp(Item1.JobTitle, Item2.JobTitle, true) != 0)
                    return ret;
                dbgPropName = "ManagerName";
                if (StrComp(Item1.ManagerName, Item2.ManagerName, true) != 0)
                    return ret;
                // Phone and fax numbers are compared as stored text through StrComp. No number
                // parsing is done, so only case differences are ignored.
                dbgPropName = "AssistantTelephoneNumber";
                if (StrComp(Item1.AssistantTelephoneNumber, Item2.AssistantTelephoneNumber, true) != 0)
                    return ret;
                dbgPropName = "BusinessTelephoneNumber";
                if (StrComp(Item1.BusinessTelephoneNumber, Item2.BusinessTelephoneNumber, true) != 0)
                    return ret;
                dbgPropName = "Business2TelephoneNumber";
                if (StrComp(Item1.Business2TelephoneNumber, Item2.Business2TelephoneNumber, true) != 0)
                    return ret;
                dbgPropName = "BusinessFaxNumber";
                if (StrComp(Item1.BusinessFaxNumber, Item2.BusinessFaxNumber, true) != 0)
                    return ret;
                dbgPropName = "CallbackTelephoneNumber";
                if (StrComp(Item1.CallbackTelephoneNumber, Item2.CallbackTelephoneNumber, true) != 0)
                    return ret;
                dbgPropName = "CarTelephoneNumber";
                if (StrComp(Item1.CarTelephoneNumber, Item2.CarTelephoneNumber, true) != 0)
                    return ret;
                dbgPropName = "CompanyMainTelephoneNumber";
                if (StrComp(Item1.CompanyMainTelephoneNumber, Item2.CompanyMainTelephoneNumber, true) != 0)
                    return ret;
                dbgPropName = "HomeTelephoneNumber";
                if (StrComp(Item1.HomeTelephoneNumber, Item2.HomeTelephoneNumber, true) != 0)
                    return ret;
                dbgPropName = "Home2TelephoneNumber";
                if (StrComp(Item1.Home2TelephoneNumber, Item2.Home2TelephoneNumber, true) != 0)
                    return ret;
                dbgPropName = "HomeFaxNumber";
                if (StrComp(Item1.HomeFaxNumber, Item2.HomeFaxNumber, true) != 0)
                    return ret;
                dbgPropName = "ISDNNumber";
                if (StrComp(Item1.ISDNNumber, Item2.ISDNNumber, true) != 0)
                    return ret;
                dbgPropName = "MobileTelephoneNumber";
                if (StrComp(Item1.MobileTelephoneNumber, Item2.MobileTelephoneNumber, true) != 0)
                    return ret;
                dbgPropName = "OtherTelephoneNumber";
                if (StrComp(Item1.OtherTelephoneNumber, Item2.OtherTelephoneNumber, true) != 0)
                    return ret;
                dbgPropName = "OtherFaxNumber";
                if (StrComp(Item1.OtherFaxNumber, Item2.OtherFaxNumber, true) != 0)
                    return ret;
                dbgPropName = "PagerNumber";
                if (StrComp(Item1.PagerNumber, Item2.PagerNumber, true) != 0)
                    return ret;
                dbgPropName = "PrimaryTelephoneNumber";
                if (StrComp(Item1.PrimaryTelephoneNumber, Item2.PrimaryTelephoneNumber, true) != 0)
                    return ret;
                dbgPropName = "RadioTelephoneNumber";
                if (StrComp(Item1.RadioTelephoneNumber, Item2.RadioTelephoneNumber, true) != 0)
                    return ret;
                dbgPropName = "TelexNumber";
                if (StrComp(Item1.TelexNumber, Item2.TelexNumber, true) != 0)
                    return ret;
                dbgPropName = "TTYTDDTelephoneNumber";
                if (StrComp(Item1.TTYTDDTelephoneNumber, Item2.TTYTDDTelephoneNumber, true) != 0)
                    return ret;
                dbgPropName = "Profession";
                if (StrComp(Item1.Profession, Item2.Profession, true) != 0)
                    return ret;
                dbgPropName = "Spouse";
                if (StrComp(Item1.Spouse, Item2.Spouse, true) != 0)
                    return ret;
                // The recorded labels carry a "WebPage:" prefix that the member names do not. A
                // caller logging dbgPropName sees these labels, not the member names.
                dbgPropName = "WebPage:BusinessHomePage";
                if (StrComp(Item1.BusinessHomePage, Item2.BusinessHomePage, true) != 0)
                    return ret;
                dbgPropName = "WebPage:PersonalHomePage";
                if (StrComp(Item1.PersonalHomePage, Item2.PersonalHomePage, true) != 0)
                    return ret;
                dbgPropName = "Account";
                // Account has no typed member here, so it is read by a fixed property tag through
                // get_Fields. A missing value (null) becomes "" on both sides before comparing.
                string sAccount1 = (string)Item1.get_Fields(0x3A00001E) ?? "";
                string sAccount2 = (string)Item2.get_Fields(0x3A00001E) ?? "";
                if (StrComp(sAccount1, sAccount2, true) != 0)
                    return ret;
                dbgPropName = "Children";
                if (StrComp(Item1.Children, Item2.Children, true) != 0)
                    return ret;
                dbgPropName = "ComputerNetworkName";
                if (StrComp(Item1.ComputerNetworkName, Item2.ComputerNetworkName, true) != 0)
                    return ret;
                dbgPropName = "FileAs";
                if (StrComp(Item1.FileAs, Item2.FileAs, true) != 0)
                    return ret;
                dbgPropName = "FTPSite";
                if (StrComp(Item1.FTPSite, Item2.FTPSite, true) != 0)
                    return ret;
                dbgPropName = "Hobby";
                if (StrComp(Item1.Hobby, Item2.Hobby, true) != 0)
                    return ret;
                dbgPropName = "InternetFreeBusyAddress";
                if (StrComp(Item1.InternetFreeBusyAddress, Item2.InternetFreeBusyAddress, true) != 0)
                    return ret;
                dbgPropName = "Language";
                if (StrComp(Item1.Language, Item2.Language, true) != 0)
                    return ret;
                dbgPropName = "OrganizationalIDNumber";
                if (StrComp(Item1.OrganizationalIDNumber, Item2.OrganizationalIDNumber, true) != 0)
                    return ret;
                dbgPropName = "Subject";
                // Subject is checked last for contacts, after every name, address, phone and web
                // field.
                if (StrComp(Item1.Subject, Item2.Subject, true) != 0)
                    return ret;
                dbgPropName = "";
                ret = true;
            }
            catch (Exception ex)
            {
                Globals.Log.Error("IndenticalDR.IsIdenticalItemsC", ex);
            }
            return ret;
        }

        // メール項目(IRDOMail)属性を比較する
        private static bool IsIdenticalItemsM(RDOMail Item1, RDOMail Item2, ref string dbgPropName)
        {
            // Compares sender, on-behalf-of, recipients, sent time and importance after the
            // subject. Body and attachments are left to the common stage that runs afterwards.
            bool ret = false;
            dbgPropName = "";
            try
            {
                dbgPropName = "Subject";
                if (StrComp(Item1.Subject, Item2.Subject, true) != 0)
                    return ret;
                dbgPropName = "SenderName";
                if (StrComp(Item1.SenderName, Item2.SenderName, true) != 0)
                    return ret;
                dbgPropName = "SenderEmailAddress";
                if (StrComp(Item1.SenderEmailAddress, Item2.SenderEmailAddress, true) != 0)
                    return ret;
                dbgPropName = "SentOnBehalfOfName";
                if (StrComp(Item1.SentOnBehalfOfName, Item2.SentOnBehalfOfName, true) != 0)
                    return ret;
                dbgPropName = "SentOnBehalfOfEmailAddress";
                if (StrComp(Item1.SentOnBehalfOfEmailAddress, Item2.SentOnBehalfOfEmailAddress, true) != 0)
                    return ret;
                dbgPropName = "Recipients";
                // The recipient helper reports no property name of its own, so "Recipients" stays
                // in dbgPropName when it fails.
                if (! IsIdenticalPropRecipients(Item1, Item2))
                    return ret;
                dbgPropName = "SentTime";
                // SentOn is compared exactly, but the mismatch is reported under the label
                // "SentTime", not the member name.
                if (Item1.SentOn != Item2.SentOn)
                    return ret;
                dbgPropName = "Importance";
                if (Item1.Importance != Item2.Importance)
                    return ret;
                dbgPropName = "";
                ret = true;
            }
            catch (Exception ex)
            {
                Globals.Log.Error("IndenticalDR.IsIdenticalItemsM", ex);
            }
            return ret;
        }

        // タスク項目(RDOTaskItem)属性を比較する
        private static bool IsIdenticalItemsT(RDOTaskItem Item1, RDOTaskItem Item2, ref string dbgPropName)
        {
            // Compares dates first, then subject and progress fields, then reminder details. Any
            // mismatch returns early with that field's name.
            bool ret = false;
            dbgPropName = "";
            try
            {
                // 比較対象項目
                dbgPropName = "StartDate";
                // StartDate, DueDate and DateCompleted are compared exactly with !=, so two tasks
                // must agree on all three dates.
                if (Item1.StartDate != Item2.StartDate)
                    return ret;
                dbgPropName = "DueDate";
                if (Item1.DueDate != Item2.DueDate)
                    return ret;
                dbgPropName = "DateCompleted";
                if (Item1.DateCompleted != Item2.DateCompleted)
                    return ret;
                dbgPropName = "Subject";
                if (StrComp(Item1.Subject, Item2.Subject, true) != 0)
                    return ret;
                dbgPropName = "Importance";
                if (Item1.Importance != Item2.Importance)
                    return ret;
                dbgPropName = "Status";
                if (Item1.Status != Item2.Status)
                    return ret;
                dbgPropName = "TotalWork";
                // TotalWork, ActualWork and PercentComplete must match exactly. A task at 50
                // percent does not match the same task at 60 percent.
                if (Item1.TotalWork != Item2.TotalWork)
                    return ret;
                dbgPropName = "ActualWork";
                if (Item1.ActualWork != Item2.ActualWork)
                    return ret;
                dbgPropName = "PercentComplete";
                if (Item1.PercentComplete != Item2.PercentComplete)
                    return ret;
                dbgPropName = "Owner";
                if (StrComp(Item1.Owner, Item2.Owner, true) != 0)
                    return ret;
                dbgPropName = "Companies";
                if (StrComp(Item1.Companies, Item2.Companies, true) != 0)
                    return ret;
                dbgPropName = "Mileage";
                if (StrComp(Item1.Mileage, Item2.Mileage, true) != 0)
                    return ret;
                dbgPropName = "BillingInformation";
                if (StrComp(Item1.BillingInformation, Item2.BillingInformation, true) != 0)
                    return ret;
                dbgPropName = "ReminderSet";
                if (Item1.ReminderSet != Item2.ReminderSet)
                    return ret;
                // ReminderTime is compared only when both tasks have a reminder set, just as the
                // appointment comparer does with its reminder fields.
                if (Item1.ReminderSet)
                {
                    dbgPropName = "ReminderTime";
                    if (Item1.ReminderTime != Item2.ReminderTime)
                        return ret;
                    dbgPropName = "ReminderOverrideDefault";
                    if (Item1.ReminderOverrideDefault != Item2.ReminderOverrideDefault)
                        return ret;
                }
                dbgPropName = "";
                ret = true;
            }
            catch (Exception ex)
            {
                Globals.Log.Error("IndenticalDR.IsIdenticalItemsT", ex);
            }
            return ret;
        }

        // 履歴項目(RDOJournalItem)属性を比較する
        private static bool IsIdenticalItemsJ(RDOJournalItem Item1, RDOJournalItem Item2, ref string dbgPropName)
        {
            // Compares five fields in order: start, subject, duration, type and companies.
            bool ret = false;
            dbgPropName = "";
            try
            {
                dbgPropName = "Start";
                if (Item1.Start != Item2.Start)
                    return ret;
                dbgPropName = "Subject";
                if (StrComp(Item1.Subject, Item2.Subject, true) != 0)
                    return ret;
                dbgPropName = "Duration";
                if (Item1.Duration != Item2.Duration)
                    return ret;
                dbgPropName = "Type";
                // Type is a string here, so it is compared ignoring case through StrComp.
                if (StrComp(Item1.Type, Item2.Type, true) != 0)
                    return ret;
                dbgPropName = "Companies";
                if (StrComp(Item1.Companies, Item2.Companies, true) != 0)
                    return ret;
                dbgPropName = "";
                ret = true;
            }
            catch (Exception ex)
            {
                Globals.Log.Error("IndenticalDR.IsIdenticalItemsJ", ex);
            }
            return ret;
        }

        // 付箋記事(RDONoteItem)属性を比較する
        private static bool IsIdenticalItemsN(RDONoteItem Item1, RDONoteItem Item2, ref string dbgPropName)
        {
            // A note is compared by Subject alone in this stage. Its body is still compared later
            // by IsIdenticalItemsByCommonProps.
            bool ret = false;
            dbgPropName = "";
            try
            {
                dbgPropName = "Subject";
                if (StrComp(Item1.Subject, Item2.Subject, true) != 0)
                    return ret;
                dbgPropName = "";
                ret = true;
            }
            catch (Exception ex)
            {
                Globals.Log.Error("IndenticalDR.IsIdenticalItemsN", ex);
            }
            return ret;
        }

        // 全項目(IRDOMail)の属性で共通比較する
        private static bool IsIdenticalItemsByCommonProps(RDOMail Item1, RDOMail Item2, ref string dbgPropName)
        {
            // Runs only after a type-specific comparer has passed. Its checks go from the simplest
            // to the body: sensitivity, categories, contacts, attachments, then body.
            bool ret = false;
            dbgPropName = "";
            try
            {
                dbgPropName = "Sensitivity";
                // Sensitivity is an enum value compared exactly.
                if (Item1.Sensitivity != Item2.Sensitivity)
                    return ret;
                dbgPropName = "Categories";
                if (StrComp(Item1.Categories, Item2.Categories, true) != 0)
                    return ret;
                dbgPropName = "Contacts";
                // The value compared under "Contacts" is a named property from a different GUID
                // and number pair than the appointment label. It is read as a string.
                int nContacts = Item1.GetIDsFromNames("{00062008-0000-0000-C000-000000000046}", 0x8586);
                nContacts |= Props.PT_STRING8;
                // A missing value becomes "", so an item without the property matches one where it
                // is empty.
                string sContacts1 = (string)Item1.get_Fields(nContacts) ?? "";
                // As with the label, the tag for Item2 comes from its own lookup, here combined
                // with Props.PT_STRING8.
                string sContacts2 = (string)Item2.get_Fields(Item2.GetIDsFromNames("{00062008-0000-0000-C000-000000000046}", 0x8586) | Props.PT_STRING8) ?? "";
                if (StrComp(sContacts1, sContacts2, true) != 0)
                    return ret;
                dbgPropName = "Attachments";
                // The attachment helper sets no property name, so "Attachments" remains in
                // dbgPropName if it fails.
                if (! IsIdenticalPropAttachments(Item1, Item2))
                    return ret;
                dbgPropName = "Body";
                // Body is compared last and in full, ignoring case. dbgPropName reads "Body" only
                // when every earlier check in both stages has passed.
                if (StrComp(Item1.Body, Item2.Body, true) != 0)
                    return ret;
                dbgPropName = "";
                ret = true;
            }
            catch (Exception ex)
            {
                Globals.Log.Error("IndenticalDR.IsIdenticalItemsByCommonProps", ex);
            }
            return ret;
        }

        // 添付リスト属性を比較する
        private static bool IsIdenticalPropAttachments(RDOMail Item1, RDOMail Item2)
        {
            // Returns true when both items hold the same number of attachments and each pair at
            // the same position agrees on type, size, file name, display name and path. Only these
            // listed properties are compared; attachment contents are not read.
            bool ret = false;
            int nCount;
            RDOAttachments Attachments1 = null;
            RDOAttachments Attachments2 = null;
            RDOAttachment Attachment1 = null;
            RDOAttachment Attachment2 = null;

            try
            {
                // Both collections are fetched once and held until END_PROC releases them, on
                // every exit path.
                Attachments1 = Item1.Attachments;
                Attachments2 = Item2.Attachments;
                nCount = Attachments1.Count;
                // A count mismatch jumps straight to cleanup with ret false. Two items with no
                // attachments skip the loop and return true.
                if (nCount != Attachments2.Count)    // 数が違っていれば同じでない
                    goto END_PROC;

                // Collections are indexed from 1 through Count. The comparison is positional, so
                // the same two attachments stored in opposite order make the items differ.
                for (int i = 1; i <= nCount; i++)   // 内容も同じか順に比較する
                {
                    Attachment1 = Attachments1.Item(i);
                    Attachment2 = Attachments2.Item(i);
                    if (Attachment1.Type != Attachment2.Type)
                        goto END_PROC;
                    if (Attachment1.Size != Attachment2.Size)
                        goto END_PROC;
                    // FileName, DisplayName and PathName go through StrComp, so they ignore case
                    // and null equals "".
                    if (StrComp(Attachment1.FileName, Attachment2.FileName, true) != 0)
                        goto END_PROC;
                    if (StrComp(Attachment1.DisplayName, Attachment2.DisplayName, true) != 0)
                        goto END_PROC;
                    if (StrComp(Attachment1.PathName, Attachment2.PathName, true) != 0)
                        goto END_PROC;
                    // Each pair is released and set to null inside the loop. Only the current pair
                    // is ever held, and END_PROC does not release an object that was already let
                    // go.
                    Globals.ReleaseCOM(Attachment1, true);
                    Attachment1 = null;
                    Globals.ReleaseCOM(Attachment2, true);
                    Attachment2 = null;
                }
                // Reached only after every pair matched, or immediately when both counts are zero.
                ret = true;
            }
            catch (Exception ex)
            {
                // A failure while reading attachments is logged, and ret stays false. Execution
                // then falls through to END_PROC, so the COM objects are still released.
                Globals.Log.Error("IndenticalDR.IsIdenticalPropAttachments", ex);
            }
        // Every path reaches this block: a mismatch goto, normal completion, and the end of the
        // catch. It releases whatever objects are still held.
        END_PROC:
            Globals.ReleaseCOM(Attachment1, true);
            Globals.ReleaseCOM(Attachment2, true);
            Globals.ReleaseCOM(Attachments1, true);
            Globals.ReleaseCOM(Attachments2, true);
            return ret;
        }

        // 宛先リスト(RDORecipients)属性を比較する
        private static bool IsIdenticalPropRecipients(RDOMail Item1, RDOMail Item2)
        {
            // Returns true when both items have the same number of recipients and each pair at the
            // same position agrees on type, name, resolved state and address. The order of
            // recipients matters.
            bool ret = false;
            RDORecipients Recipients1 = null;
            RDORecipients Recipients2 = null;
            RDORecipient Recipient1 = null;
            RDORecipient Recipient2 = null;

            try
            {
                Recipients1 = Item1.Recipients;
                Recipients2 = Item2.Recipients;
                // Equal counts are required before any recipient is opened. Two items with no
                // recipients return true.
                int nCount = Recipients1.Count;
                if (nCount != Recipients2.Count)    // 数が違っていれば同じでない
                    goto END_PROC;

                for (int i = 1; i <= nCount; i++)   // 内容も同じか順に比較する
                {
                    Recipient1 = Recipients1.Item(i);
                    Recipient2 = Recipients2.Item(i);
                    if (Recipient1.Type != Recipient2.Type)
                        goto END_PROC;
                    // Name and Address are compared with !=, which is exact and case-sensitive,
                    // unlike the StrComp checks elsewhere. "Bob" and "bob" differ here, and so do
                    // null and "".
                    if (Recipient1.Name != Recipient2.Name)
                        goto END_PROC;
                    if (Recipient1.Resolved != Recipient2.Resolved)
                        goto END_PROC;
                    if (Recipient1.Address != Recipient2.Address)
                        goto END_PROC;
                    // The pair is released and nulled each round for the same reason as in the
                    // attachment loop.
                    Globals.ReleaseCOM(Recipient1, true);
                    Recipient1 = null;
                    Globals.ReleaseCOM(Recipient2, true);
                    Recipient2 = null;
                }
                ret = true;
            }
            catch (Exception ex)
            {
                // An exception is logged and leaves ret false. Cleanup still runs at END_PROC.
                Globals.Log.Error("IndenticalDR.IsIdenticalPropRecipients", ex);
            }
        END_PROC:
            Globals.ReleaseCOM(Recipient1, true);
            Globals.ReleaseCOM(Recipient2, true);
            Globals.ReleaseCOM(Recipients1, true);
            Globals.ReleaseCOM(Recipients2, true);
            return ret;
        }

        // 繰返しパターン(RepeatPattern)属性を比較する
        private static bool IsIdenticalPropRP(RDOAppointmentItem Item1, RDOAppointmentItem Item2, ref string dbgPropName)
        {
            // Called only when both appointments are recurring. It compares the recurrence rule
            // fields that apply to the pattern type, then the end condition, then the exception
            // count, and releases the pattern and exception objects at END_PROC.
            bool ret = false;
            RDORecurrencePattern RP1 = null;
            RDORecurrencePattern RP2 = null;
            RDOExceptions Exceptions1 = null;
            RDOExceptions Exceptions2 = null;
            dbgPropName = "";
            try
            {
                dbgPropName = "RecurrenceState";
                // Both items must be recurrence masters. If either is a single occurrence or an
                // exception, the result is false with dbgPropName "RecurrenceState".
                if (Item1.RecurrenceState != rdoRecurrenceState.olApptMaster || Item2.RecurrenceState != rdoRecurrenceState.olApptMaster)
                    goto END_PROC;

                RP1 = Item1.GetRecurrencePattern();
                RP2 = Item2.GetRecurrencePattern();

                dbgPropName = "RP.RecurrenceType";
                // The pattern types must match before the switch. After that, RP1's type alone
                // decides which fields are relevant to both items.
                if (RP1.RecurrenceType != RP2.RecurrenceType)
                    goto END_PROC;
                switch (RP1.RecurrenceType)
                {
                    // The daily and weekly cases compare the same pair of fields, Interval and
                    // DayOfWeekMask.
                    case rdoRecurrenceType.olRecursDaily:
                        dbgPropName = "RP.Interval";
                        if (RP1.Interval != RP2.Interval)
                            goto END_PROC;
                        dbgPropName = "RP.DayOfWeekMask";
                        if (RP1.DayOfWeekMask != RP2.DayOfWeekMask)
                            goto END_PROC;
                        break;
                    case rdoRecurrenceType.olRecursWeekly:
                        dbgPropName = "RP.Interval";
                        if (RP1.Interval != RP2.Interval)
                            goto END_PROC;
                        dbgPropName = "RP.DayOfWeekMask";
                        if (RP1.DayOfWeekMask != RP2.DayOfWeekMask)
                            goto END_PROC;
                        break;
                    // Example: a rule for every 2 months on the 15th and one for every 2 months on
                    // the 16th pass the Interval check but fail here with "RP.DayOfMonth".
                    case rdoRecurrenceType.olRecursMonthly:
                        dbgPropName = "RP.Interval";
                        if (RP1.Interval != RP2.Interval)
                            goto END_PROC;
                        dbgPropName = "RP.DayOfMonth";
                        if (RP1.DayOfMonth != RP2.DayOfMonth)
                            goto END_PROC;
                        break;
                    // The nth-weekday monthly rule compares Interval, Instance and DayOfWeekMask.
                    // Instance is compared before the weekday mask.
                    case rdoRecurrenceType.olRecursMonthNth:
                        dbgPropName = "RP.Interval";
                        if (RP1.Interval != RP2.Interval)
                            goto END_PROC;
                        dbgPropName = "RP.Instance";
                        if (RP1.Instance != RP2.Instance)
                            goto END_PROC;
                        dbgPropName = "RP.DayOfWeekMask";
                        if (RP1.DayOfWeekMask != RP2.DayOfWeekMask)
                            goto END_PROC;
                        break;
                    // The yearly cases do not compare Interval. Only the day, instance, weekday
                    // mask and month that apply to each rule are checked.
                    case rdoRecurrenceType.olRecursYearly:
                        dbgPropName = "RP.DayOfMonth";
                        if (RP1.DayOfMonth != RP2.DayOfMonth)
                            goto END_PROC;
                        dbgPropName = "RP.MonthOfYear";
                        if (RP1.MonthOfYear != RP2.MonthOfYear)
                            goto END_PROC;
                        break;
                    case rdoRecurrenceType.olRecursYearNth:
                        dbgPropName = "RP.Instance";
                        if (RP1.Instance != RP2.Instance)
                            goto END_PROC;
                        dbgPropName = "RP.DayOfWeekMask";
                        if (RP1.DayOfWeekMask != RP2.DayOfWeekMask)
                            goto END_PROC;
                        dbgPropName = "RP.MonthOfYear";
                        if (RP1.MonthOfYear != RP2.MonthOfYear)
                            goto END_PROC;
                        break;
                    // An unrecognised pattern type is logged at Info level and treated as not
                    // identical.
                    default:
                        // ここに来るはずがないので無視する
                        Globals.Log.Info("IndenticalDR.IsIdenticalPropRP", string.Format("Invalid RecurrenceType({0},{1})", RP1.RecurrenceType, RP2.RecurrenceType));
                        goto END_PROC;
                }
                // When the pattern has an end, only Occurrences is compared. Two patterns that
                // both end after 10 occurrences match at this step.
                dbgPropName = "RP.NoEndDate";
                if (RP1.NoEndDate != RP2.NoEndDate)
                    goto END_PROC;
                if (! RP1.NoEndDate)
                {
                    dbgPropName = "RP.Occurrences";
                    if (RP1.Occurrences != RP2.Occurrences)
                        goto END_PROC;
                }
                // Exceptions are compared by count only. Two series that each have one exception
                // match even if those exceptions fall on different dates.
                dbgPropName = "RP.Exceptions.Count";
                Exceptions1 = RP1.Exceptions;
                Exceptions2 = RP2.Exceptions;
                if (Exceptions1.Count != Exceptions2.Count)
                    goto END_PROC;

                dbgPropName = "";
                ret = true;
            }
            catch (Exception ex)
            {
                Globals.Log.Error("IndenticalDR.IsIdenticalPropRP", ex);
            }
        // Every path reaches this block: the gotos, normal completion, and the catch. It releases
        // the exception collections and the patterns.
        END_PROC:
            Globals.ReleaseCOM(Exceptions1, true);
            Globals.ReleaseCOM(Exceptions2, true);
            Globals.ReleaseCOM(RP1, true);
            Globals.ReleaseCOM(RP2, true);
            return ret;
        }

        /// <summary>
        /// Returns 0 when the strings are equal. It calls the culture-sensitive string.Compare with
        /// bIgnoreCase, after turning null into "". Examples: StrComp(null, "", true) gives 0, and
        /// StrComp("Abc", "aBC", true) also gives 0.
        /// </summary>
        private static int StrComp(string s1, string s2, bool bIgnoreCase)
        {
            return string.Compare(s1 ?? "", s2 ?? "", bIgnoreCase);
        }
    }
}
