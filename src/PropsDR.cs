/*
 * Builds the property sets and exception lists that duplicate detection uses to compare items of
 * one item type. Property keys take the form "Type.Field". GetPropsetProperties and GetExceptions
 * switch on the item type. GetPropsetProperties resolves each key through GetProperty and gives
 * each property a rank. On its first call GetProperty fills a static cache with the DR-specific
 * keys; it returns copies of cached entries and hands any other key to Comparator's
 * Props.GetProperty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Redemption;

namespace DuplicateRemover
{
    //===========================================================
    // props common constants and functions between
    // DuplicateRemover and Comparator
    static class PropsDR
    {
        /// <summary>
        /// Prefix for the source names passed to Globals.Log.Assert and Globals.Log.Error.
        /// </summary>
        private const string MODULENAME = "PropsDR";

        /// <summary>
        /// The forms ending in "_" include the trailing dot, so appending a field name gives a full
        /// key such as "Appointment.Start". The forms without it build the DR-specific public keys
        /// below.
        /// </summary>
        private const string APPOINTMENT = "Appointment";
        private const string APPOINTMENT_ = "Appointment.";
        private const string CONTACT = "Contact";
        private const string CONTACT_ = "Contact.";
        private const string MAIL = "Mail";
        private const string MAIL_ = "Mail.";

        /// <summary>
        /// Only mapKey2Prop resolves these DR keys; any other key passed to GetProperty falls
        /// through to Props.GetProperty.
        /// </summary>
        public const string APPOINTMENT_SUBJECT_DR = APPOINTMENT + ".SubjectDR";
        public const string APPOINTMENT_START_DR = APPOINTMENT + ".StartDR";
        public const string APPOINTMENT_APPROX_START_DR = APPOINTMENT + ".ApproxStartDR";

        public const string CONTACT_ANY_EMAILADDRESS = CONTACT + ".AnyEmailAddress";
        public const string CONTACT_ANY_PHONE = CONTACT + ".AnyPhone";
        public const string CONTACT_ANY_ADDRESS = CONTACT + ".AnyAddress";
        public const string CONTACT_TYPE = CONTACT + ".Type";

        public const string MAIL_SENDERS = MAIL + ".Senders";
        public const string MAIL_RECIPIENTS = MAIL + ".Recipients";

        /// <summary>
        /// Stays null until the first GetProperty call and is then filled once with every DR key.
        /// Callers get copies of its entries, not the entries themselves.
        /// </summary>
        static Dictionary<string, CCompareProperty> mapKey2Prop = null;

        /// <summary>
        /// defined in DR_Comparison TechDoc
        /// DR adds description. Intentionally description in old Dictionaries (comparison and deletion props) is not set
        /// </summary>
        public static CCompareProperties GetPropsetProperties(rdoItemType eItemType, EPropsetDR ePropSet)
        {
            // Each Add pairs a property with a rank.
            CCompareProperties props = new CCompareProperties();

            // high rule
            int iRank = 0;

            switch (eItemType)
            {
                case rdoItemType.olAppointmentItem:
                    props.Add(GetProperty(APPOINTMENT_ + "AllDayEventLike", false), iRank);

                    // don't care too much and extremly as both are needed to be equal
                    props.Add(GetProperty(APPOINTMENT_SUBJECT_DR, false), iRank);

                    // The start property depends on the set: Appointments_NonAlldaylike uses plain
                    // Appointment.Start, Appointments_Alldaylike uses APPOINTMENT_APPROX_START_DR,
                    // and any other value uses APPOINTMENT_START_DR.
                    if (ePropSet == EPropsetDR.Appointments_NonAlldaylike)
                    {
                        props.Add(GetProperty(APPOINTMENT_ + "Start", false), iRank);
                    }
                    else if (ePropSet == EPropsetDR.Appointments_Alldaylike)
                    {
                        props.Add(GetProperty(APPOINTMENT_APPROX_START_DR, false), iRank);
                    }
                    else
                    {
                        props.Add(GetProperty(APPOINTMENT_START_DR, false), iRank);

                        // The assert runs after the Add, so an unexpected set value still gets
                        // APPOINTMENT_START_DR and is only logged.
                        Globals.Log.Assert(ePropSet == EPropsetDR.Default, MODULENAME + ".GetPropsetProperties", "ePropSet");
                    }

                    // critical for Recurrence!
                    props.Add(GetProperty(APPOINTMENT_ + "IsRecurring", false), iRank);

                    break;
                case rdoItemType.olContactItem:
                    props.Add(GetProperty(CONTACT_ + "FirstName", false), iRank);
                    props.Add(GetProperty(CONTACT_ + "LastName", false), iRank);

                    // Each increment puts the next contact property one rank lower.
                    ++iRank;
                    props.Add(GetProperty(CONTACT_ + "CompanyName", false), iRank);

                    ++iRank;
                    props.Add(GetProperty(CONTACT_ANY_EMAILADDRESS, false), iRank);

                    ++iRank;
                    props.Add(GetProperty(CONTACT_ANY_PHONE, false), iRank);

                    ++iRank;
                    props.Add(GetProperty(CONTACT_ + "FileAs", false), iRank);

                    break;
                case rdoItemType.olJournalItem:
                    props.Add(GetProperty("Journal.Subject", false), iRank);

                    props.Add(GetProperty("Journal.Type", false), iRank);

                    props.Add(GetProperty("Journal.Start", false), iRank);

                    break;
                // Mails_In adds senders and Mails_Out adds recipients. Any other set adds neither
                // and only logs an assert, while Subject and SentOn are still added.
                case rdoItemType.olMailItem:
                    props.Add(GetProperty(MAIL_ + "Subject", false), iRank);

                    // higher weight as typically people vary on that
                    if (ePropSet == EPropsetDR.Mails_In)
                    {
                        props.Add(GetProperty(MAIL_SENDERS, false), iRank);
                    }
                    else if (ePropSet == EPropsetDR.Mails_Out)
                    {
                        props.Add(GetProperty(MAIL_RECIPIENTS, false), iRank);
                    }
                    else
                    {
                        Globals.Log.Assert(false,MODULENAME + ".GetPropsetProperties","olMailItem.ePropset");
                    }

                    props.Add(GetProperty(MAIL_ + "SentOn", false), iRank);

                    break;
                case rdoItemType.olNoteItem:
                    props.Add(GetProperty("Note.Subject", false), iRank);

                    break;
                case rdoItemType.olTaskItem:
                    props.Add(GetProperty("Task.Subject", false), iRank);
                    props.Add(GetProperty("Task.StartDate", false), iRank);
                    props.Add(GetProperty("Task.DueDate", false), iRank);

                    break;
                default:
                    // Unknown item types throw here, whereas GetExceptions only logs them.
                    throw new Exception("Unsuported item type=" + eItemType.ToString());
            }

            return props;
        }

        /// <summary>
        /// Returns a new list on each call, naming the comparison exceptions for the item type.
        /// Notes give an empty list on purpose. An unsupported type is logged as an error and also
        /// gives an empty list rather than an exception.
        /// </summary>
        public static List<ECompareLibException> GetExceptions(rdoItemType eItemType)
        {
            List<ECompareLibException> exc = new List<ECompareLibException>();

            switch (eItemType)
            {
                case rdoItemType.olAppointmentItem:
                    exc.Add(ECompareLibException.ApntSubject);

                    break;
                case rdoItemType.olContactItem:
                    exc.Add(ECompareLibException.ContCompanyContact);
                    exc.Add(ECompareLibException.ContFirstLastOnDiffSides);
                    exc.Add(ECompareLibException.ContFirstLast);

                    break;
                case rdoItemType.olJournalItem:
                    exc.Add(ECompareLibException.JrnlSubjectEmptyOnBothSides);
                    exc.Add(ECompareLibException.JrnlSubjectEmptyOnOneSide);

                    break;
                case rdoItemType.olMailItem:
                    exc.Add(ECompareLibException.MailSubjectEmptyOnOneSide);

                    break;
                case rdoItemType.olTaskItem:
                    exc.Add(ECompareLibException.TaskStartAndDueOnDiffSides);
                    exc.Add(ECompareLibException.TaskSubjectEmptyOnOneSide);

                    break;
                case rdoItemType.olNoteItem:
                    // leave empty !

                    break;
                default:
                    Globals.Log.Error(MODULENAME + ".GetExceptionsDR",0,"Unsupported itemtype", eItemType.ToString());

                    break;
            }

            return exc;
        }

        /// <summary>
        /// On the first call this fills mapKey2Prop. A key found there comes back as a fresh
        /// CCompareProperty copied with CopyFrom, so a caller changing it leaves the cache
        /// untouched. Any other key is answered by Props.GetProperty(sKey, false).
        /// </summary>
        public static CCompareProperty GetProperty(string sKey, bool bSafeGet = false)
        {
            CCompareProperty prop = null;

            if (mapKey2Prop == null)
            {
                mapKey2Prop = new Dictionary<string, CCompareProperty>();

                // Each of these three entries starts from Comparator's definition of an existing
                // appointment field. It is then re-keyed and given its own compare method. Two of
                // them get a "*" added to the name.
                prop = Props.GetProperty(APPOINTMENT_ + "Subject", false);
                prop.Key = APPOINTMENT_SUBJECT_DR;
                prop.Name = prop.Name + "*";
                prop.CmpMethod = ECompareMethod.cmApntAlldaylikeSubject;
                mapKey2Prop[prop.Key] = prop;

                prop = Props.GetProperty(APPOINTMENT_ + "Start", false);
                prop.Key = APPOINTMENT_START_DR;
                prop.Name = prop.Name + "*";
                prop.CmpMethod = ECompareMethod.cmApntAlldaylikeStart;
                mapKey2Prop[prop.Key] = prop;

                // A separate Props.GetProperty call for the same Start field. It gets the
                // approximate-start key, the fixed name "ApproxStart" and its own compare method.
                prop = Props.GetProperty(APPOINTMENT_ + "Start", false);
                prop.Key = APPOINTMENT_APPROX_START_DR;
                prop.Name = "ApproxStart";
                prop.CmpMethod = ECompareMethod.cmApntApproxStart;
                mapKey2Prop[prop.Key] = prop;

                // The contact and mail entries are built from scratch and identified as named MAPI
                // properties. They all share one property-set GUID and differ in ID (1 to 6) and
                // type.
                prop = new CCompareProperty();
                prop.Key = CONTACT_ANY_EMAILADDRESS;
                prop.Name = "AnyEmail";
                // Default is set to true here, to true for AnyPhone, Senders and Recipients, and
                // to false for AnyAddress and the contact type.
                prop.Default = true;
                prop.MAPINamedPropGUID = "{6C707544-6369-7461-654B-696C6C657200}";
                prop.MAPINamedPropID = 2;
                prop.MAPINamedPropType = 0x101F; // multi string
                mapKey2Prop[prop.Key] = prop;

                prop = new CCompareProperty();
                prop.Key = CONTACT_ANY_PHONE;
                prop.Name = "AnyPhone";
                prop.Default = true;
                prop.MAPINamedPropGUID = "{6C707544-6369-7461-654B-696C6C657200}";
                prop.MAPINamedPropID = 3;
                prop.MAPINamedPropType = 0x101F;
                prop.CmpMethod = ECompareMethod.cmPhoneLast7Digits; // doesn't have the area code for sure
                mapKey2Prop[prop.Key] = prop;

                prop = new CCompareProperty();
                prop.Key = CONTACT_ANY_ADDRESS;
                prop.Name = "AnyAddress";
                prop.Default = false;
                prop.MAPINamedPropGUID = "{6C707544-6369-7461-654B-696C6C657200}";
                prop.MAPINamedPropID = 1;
                prop.MAPINamedPropType = 0x101F;
                mapKey2Prop[prop.Key] = prop;

                prop = new CCompareProperty();
                prop.Key = CONTACT_TYPE;
                // Unlike the other names, this one is looked up in Globals.Lang by resource id
                // instead of being a literal.
                prop.Name = Globals.Lang["LID_PROPC_CONTACT_TYPE"];
                prop.Default = false;
                prop.MAPINamedPropGUID = "{6C707544-6369-7461-654B-696C6C657200}";
                prop.MAPINamedPropID = 4;
                prop.MAPINamedPropType = 0x000B;
                mapKey2Prop[prop.Key] = prop;

                prop = new CCompareProperty();
                prop.Key = MAIL_SENDERS;
                prop.Name = "Senders";
                prop.Default = true;
                prop.MAPINamedPropGUID = "{6C707544-6369-7461-654B-696C6C657200}";
                prop.MAPINamedPropID = 5;
                prop.MAPINamedPropType = 0x101F;
                mapKey2Prop[prop.Key] = prop;

                prop = new CCompareProperty();
                prop.Key = MAIL_RECIPIENTS;
                prop.Name = "Recipients";
                prop.Default = true;
                prop.MAPINamedPropGUID = "{6C707544-6369-7461-654B-696C6C657200}";
                prop.MAPINamedPropID = 6;
                prop.MAPINamedPropType = 0x102;
                prop.CmpMethod = ECompareMethod.cmRecipients;
                mapKey2Prop[prop.Key] = prop;
            }

            // A key that is not in the cache goes to Comparator's table, so GetPropsetProperties
            // can use both the DR keys and plain keys such as "Task.Subject".
            if (!mapKey2Prop.TryGetValue(sKey,out prop))
            {
                // try the same from Comparator
                return Props.GetProperty(sKey, false);
            }

            prop = mapKey2Prop[sKey];

            // OK, return a clone
            CCompareProperty propRet = new CCompareProperty();
            propRet.CopyFrom(prop);

            return propRet;
        }
    }
}
