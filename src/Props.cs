/*
 * Builds and serves the catalogue of comparable item properties for six item kinds: appointment,
 * contact, journal, mail, note and task. Each entry ties a stable string key and a translated
 * display name to the MAPI location it is read from, given either as a fixed property tag or as a
 * named property (set GUID, ID and type), plus optional merge and comparison settings. The
 * per-kind builder methods create a fresh CCompareProperties list on every call. GetProperties
 * returns that list, optionally cut down to defaults, and GetPropertiesByDisplayPriority returns a
 * new reordered list with defaults in front and paired keys kept side by side. GetProperty instead
 * answers from a static map filled once, on first use, from all six full lists, so Globals.Lang
 * and Globals.OutlookVersion must be ready before that first call, and the map keeps the names and
 * entry set seen at that moment. ItemType2Key and Key2ItemType convert between the item type enum
 * and the key prefixes.
 */
using System;
using System.Collections.Generic;

namespace DuplicateRemover
{
	/// <summary>
	/// Holds no instance state. Apart from the lazily built key map, everything here is either a
	/// compile-time constant or a list that a builder method creates on each call, so two callers
	/// of GetProperties never share a list.
	/// </summary>
	internal static class Props
	{
		#region .Props
		/// <summary>
		/// Prefix for log sources. GetProperty appends ".GetProperty" to it, so the source passed
		/// to Globals.Log.Error reads ".Props.GetProperty".
		/// </summary>
		private const string MODULENAME = ".Props";
		#endregion

		/// <summary>
		/// MAPI property type codes, which form the low 16 bits of a property tag. They appear
		/// inside the PR_ tags below, and named-property entries pass them as MAPINamedPropType,
		/// because a named property has no fixed tag of its own in this catalogue.
		/// </summary>
		public const int PT_LONG = 0x3;
		public const int PT_DOUBLE = 0x5;
		public const int PT_BOOLEAN = 0xB;
		public const int PT_SYSTIME = 0x40;
		public const int PT_SHORT = 0x2;
		public const int PT_STRING8 = 0x1E;
		public const int PT_UNICODE = 0x1F;
		/// <summary>
		/// PT_TSTRING has the same value as PT_UNICODE, so an entry that asks for a T-string gets
		/// the Unicode type. PT_MV_TSTRING and PT_MV_UNICODE below are equal in the same way.
		/// </summary>
		public const int PT_TSTRING = 0x1F;
		/// <summary>
		/// Each multi-valued code is its single-valued code plus 0x1000: 0x1E + 0x1000 = 0x101E and
		/// 0x1F + 0x1000 = 0x101F. The Categories and Companies entries use these, so their values
		/// are lists of strings rather than one string.
		/// </summary>
		public const int PT_MV_STRING8 = 0x101E;
		public const int PT_MV_UNICODE = 0x101F;
		public const int PT_MV_TSTRING = 0x101F;
		public const int PT_BINARY = 0x102;
		/// <summary>
		/// Set as MAPIInterface only on the Body entry of each of the six kinds, each of which also
		/// reads PR_BODY. No other entry in the catalogue sets an interface, so anything keyed on
		/// MAPIInterface affects bodies alone.
		/// </summary>
		public const int IID_IStream = 0x1;
		/// <summary>
		/// Fixed MAPI property tags: the high 16 bits hold the property ID and the low 16 bits hold
		/// one of the PT_ codes above. For example, PR_SUBJECT = 0x0037001F splits into ID 0x0037
		/// and type 0x001F, which is PT_UNICODE. For this tag, 0x0002000B, the low word 0x000B is
		/// PT_BOOLEAN. A new tag must keep its low word consistent with the value it really holds.
		/// </summary>
		public const int PR_ALTERNATE_RECIPIENT_ALLOWED = 0x2000B;
		public const int PR_AUTO_FORWARDED = 0x5000B;
		/// <summary>
		/// Time-valued tags end in 0x0040, which is PT_SYSTIME. This tag, 0x000F0040, follows that
		/// rule, as do PR_EXPIRY_TIME, PR_REPLY_TIME, PR_CLIENT_SUBMIT_TIME,
		/// PR_MESSAGE_DELIVERY_TIME and the creation and modification times further down.
		/// </summary>
		public const int PR_DEFERRED_DELIVERY_TIME = 0xF0040;
		public const int PR_EXPIRY_TIME = 0x150040;
		public const int PR_IMPORTANCE = 0x170003;
		public const int PR_MESSAGE_CLASS = 0x1A001F;
		public const int PR_ORIGINATOR_DELIVERY_REPORT_REQUESTED = 0x23000B;
		public const int PR_REPLY_TIME = 0x300040;
		public const int PR_SENSITIVITY = 0x360003;
		public const int PR_SUBJECT = 0x37001F;
		public const int PR_CLIENT_SUBMIT_TIME = 0x390040;
		public const int PR_SENT_REPRESENTING_NAME = 0x42001F;
		public const int PR_REPLY_RECIPIENT_NAMES = 0x50001F;
		public const int PR_RESPONSE_REQUESTED = 0x63000B;
		public const int PR_SENT_REPRESENTING_EMAIL_ADDRESS = 0x65001F;
		public const int PR_CONVERSATION_TOPIC = 0x70001F;
		public const int PR_TRANSPORT_MESSAGE_HEADERS = 0x7D001F;
		/// <summary>
		/// PR_BODY = 0x1000001F splits into ID 0x1000 and type PT_UNICODE. Every Body entry in all
		/// six builders reads this tag and pairs it with MAPIInterface = IID_IStream.
		/// </summary>
		public const int PR_BODY = 0x1000001F;
		public const int PR_DISPLAY_BCC = 0xE02001F;
		public const int PR_DISPLAY_CC = 0xE03001F;
		public const int PR_DISPLAY_TO = 0xE04001F;
		public const int PR_MESSAGE_DELIVERY_TIME = 0xE060040;
		/// <summary>
		/// The Size entries of all six kinds read this tag. Its low word 0x0003 is PT_LONG, so the
		/// stored size is a 32-bit integer.
		/// </summary>
		public const int PR_MESSAGE_SIZE = 0xE080003;
		/// <summary>
		/// Every Attachments.Count key in the catalogue, in all six kinds, is backed by this tag.
		/// Its low word 0x000B is PT_BOOLEAN.
		/// </summary>
		public const int PR_HASATTACH = 0xE1B000B;
		public const int PR_DISPLAY_NAME = 0x3001001F;
		public const int PR_CREATION_TIME = 0x30070040;
		public const int PR_LAST_MODIFICATION_TIME = 0x30080040;
		public const int PR_CONTENT_UNREAD = 0x36030003;
		public const int PR_ACCOUNT = 0x3A00001F;
		public const int PR_CALLBACK_TELEPHONE_NUMBER = 0x3A02001F;
		public const int PR_GENERATION = 0x3A05001F;
		public const int PR_GIVEN_NAME = 0x3A06001F;
		public const int PR_GOVERNMENT_ID_NUMBER = 0x3A07001F;
		public const int PR_BUSINESS_TELEPHONE_NUMBER = 0x3A08001F;
		public const int PR_HOME_TELEPHONE_NUMBER = 0x3A09001F;
		public const int PR_INITIALS = 0x3A0A001F;
		public const int PR_LANGUAGE = 0x3A0C001F;
		public const int PR_LOCATION = 0x3A0D001F;
		public const int PR_ORGANIZATIONAL_ID_NUMBER = 0x3A10001F;
		public const int PR_SURNAME = 0x3A11001F;
		public const int PR_POSTAL_ADDRESS = 0x3A15001F;
		public const int PR_COMPANY_NAME = 0x3A16001F;
		public const int PR_TITLE = 0x3A17001F;
		public const int PR_DEPARTMENT_NAME = 0x3A18001F;
		public const int PR_OFFICE_LOCATION = 0x3A19001F;
		public const int PR_PRIMARY_TELEPHONE_NUMBER = 0x3A1A001F;
		public const int PR_BUSINESS2_TELEPHONE_NUMBER = 0x3A1B001F;
		public const int PR_MOBILE_TELEPHONE_NUMBER = 0x3A1C001F;
		public const int PR_RADIO_TELEPHONE_NUMBER = 0x3A1D001F;
		public const int PR_CAR_TELEPHONE_NUMBER = 0x3A1E001F;
		public const int PR_OTHER_TELEPHONE_NUMBER = 0x3A1F001F;
		public const int PR_PAGER_TELEPHONE_NUMBER = 0x3A21001F;
		public const int PR_PRIMARY_FAX_NUMBER = 0x3A23001F;
		public const int PR_BUSINESS_FAX_NUMBER = 0x3A24001F;
		public const int PR_HOME_FAX_NUMBER = 0x3A25001F;
		public const int PR_COUNTRY = 0x3A26001F;
		public const int PR_LOCALITY = 0x3A27001F;
		public const int PR_STATE_OR_PROVINCE = 0x3A28001F;
		public const int PR_STREET_ADDRESS = 0x3A29001F;
		public const int PR_POSTAL_CODE = 0x3A2A001F;
		public const int PR_TELEX_NUMBER = 0x3A2C001F;
		public const int PR_ISDN_NUMBER = 0x3A2D001F;
		public const int PR_ASSISTANT_TELEPHONE_NUMBER = 0x3A2E001F;
		public const int PR_HOME2_TELEPHONE_NUMBER = 0x3A2F001F;
		public const int PR_ASSISTANT = 0x3A30001F;
		public const int PR_WEDDING_ANNIVERSARY = 0x3A410040;
		public const int PR_BIRTHDAY = 0x3A420040;
		public const int PR_HOBBIES = 0x3A43001F;
		public const int PR_MIDDLE_NAME = 0x3A44001F;
		public const int PR_DISPLAY_NAME_PREFIX = 0x3A45001F;
		public const int PR_PROFESSION = 0x3A46001F;
		public const int PR_PREFERRED_BY_NAME = 0x3A47001F;
		public const int PR_SPOUSE_NAME = 0x3A48001F;
		public const int PR_COMPUTER_NETWORK_NAME = 0x3A49001F;
		public const int PR_CUSTOMER_ID = 0x3A4A001F;
		public const int PR_TTYTDD_PHONE_NUMBER = 0x3A4B001F;
		public const int PR_FTP_SITE = 0x3A4C001F;
		/// <summary>
		/// The only tag in this list whose low word is 0x0002, PT_SHORT. The contact Gender entry
		/// pairs it with MapiSubType mapiOlGender and OOMType oomOlGender.
		/// </summary>
		public const int PR_GENDER = 0x3A4D0002;
		public const int PR_MANAGER_NAME = 0x3A4E001F;
		public const int PR_NICKNAME = 0x3A4F001F;
		public const int PR_PERSONAL_HOME_PAGE = 0x3A50001F;
		public const int PR_BUSINESS_HOME_PAGE = 0x3A51001F;
		public const int PR_COMPANY_MAIN_PHONE_NUMBER = 0x3A57001F;
		/// <summary>
		/// Ends in 0x101F, PT_MV_UNICODE, which makes it the only fixed tag here that holds several
		/// strings. The contact Children entry still merges it with mrgSingle as an oomString
		/// field.
		/// </summary>
		public const int PR_CHILDRENS_NAMES = 0x3A58101F;
		public const int PR_HOME_ADDRESS_CITY = 0x3A59001F;
		public const int PR_HOME_ADDRESS_COUNTRY = 0x3A5A001F;
		public const int PR_HOME_ADDRESS_POSTAL_CODE = 0x3A5B001F;
		public const int PR_HOME_ADDRESS_STATE_OR_PROVINCE = 0x3A5C001F;
		public const int PR_HOME_ADDRESS_STREET = 0x3A5D001F;
		public const int PR_HOME_ADDRESS_POST_OFFICE_BOX = 0x3A5E001F;
		public const int PR_OTHER_ADDRESS_CITY = 0x3A5F001F;
		public const int PR_OTHER_ADDRESS_COUNTRY = 0x3A60001F;
		public const int PR_OTHER_ADDRESS_POSTAL_CODE = 0x3A61001F;
		public const int PR_OTHER_ADDRESS_STATE_OR_PROVINCE = 0x3A62001F;
		public const int PR_OTHER_ADDRESS_STREET = 0x3A63001F;
		public const int PR_OTHER_ADDRESS_POST_OFFICE_BOX = 0x3A64001F;

		#region Keys
		/// <summary>
		/// Свойства Appointment'а
		/// </summary>
		private const string APPOINTMENT			= "Appointment";
		private const string APPOINTMENT_			= APPOINTMENT + ".";
		/// <summary>
		/// Each key is built as a type prefix, a dot and a property path, so APPOINTMENT +
		/// ".Subject" gives "Appointment.Subject". GetProperty's map is keyed by these strings
		/// across all six kinds, and only the prefix keeps equal paths such as ".Subject" or
		/// ".Size" apart between kinds. Any new key must therefore be unique across the whole
		/// class, not just within its kind.
		/// </summary>
		public const string APPOINTMENT_SUBJECT								=  APPOINTMENT + ".Subject";
		public const string APPOINTMENT_LOCATION							=  APPOINTMENT + ".Location";
		public const string APPOINTMENT_BODY								=  APPOINTMENT + ".Body";
		public const string APPOINTMENT_START								=  APPOINTMENT + ".Start";
		/// <summary>
		/// A distinct key for a second entry that reads the same named property as
		/// APPOINTMENT_START (ID 0x0000820D). The appointment builder gives this one
		/// cmSysTimeApprox24h, while Start keeps the default comparison, so exact and approximate
		/// start can be selected separately.
		/// </summary>
		public const string APPOINTMENT_APPROX_START						=  APPOINTMENT + ".ApproxStart";
		public const string APPOINTMENT_END									=  APPOINTMENT + ".End";
		public const string APPOINTMENT_ALLDAYEVENT							=  APPOINTMENT + ".AllDayEvent";
		/// <summary>
		/// A second key over the same named property as APPOINTMENT_ALLDAYEVENT (ID 0x00008215). In
		/// the builder only the plain AllDayEvent entry gets a merge mode, an OOM type and the
		/// manual-merge flag; this one gets none of them.
		/// </summary>
		public const string APPOINTMENT_ALLDAYEVENT_LIKE					=  APPOINTMENT + ".AllDayEventLike";
		public const string APPOINTMENT_REQUIREDATTENDEES					=  APPOINTMENT + ".RequiredAttendees";
		public const string APPOINTMENT_OPTIONALATTENDEES					=  APPOINTMENT + ".OptionalAttendees";
		public const string APPOINTMENT_RESOURCES							=  APPOINTMENT + ".Resources";
		public const string APPOINTMENT_ATTACHMENTS_COUNT					=  APPOINTMENT + ".Attachments.Count";
		public const string APPOINTMENT_BILLINGINFORMATION					=  APPOINTMENT + ".BillingInformation";
		public const string APPOINTMENT_CATEGORIES							=  APPOINTMENT + ".Categories";
		public const string APPOINTMENT_LINKS								=  APPOINTMENT + ".Links";
		public const string APPOINTMENT_CONVERSATIONTOPIC					=  APPOINTMENT + ".ConversationTopic";
		public const string APPOINTMENT_NETMEETINGSERVER					=  APPOINTMENT + ".NetMeetingServer";
		public const string APPOINTMENT_DURATION							=  APPOINTMENT + ".Duration";
		public const string APPOINTMENT_MILEAGE								=  APPOINTMENT + ".Mileage";
		public const string APPOINTMENT_NETMEETINGORGANIZERALIAS			=  APPOINTMENT + ".NetMeetingOrganizerAlias";
		/// <summary>
		/// Keys are opaque strings within this class. Nothing here splits them on dots, so a
		/// multi-segment key such as this one is matched whole by the map, and Key2ItemType, which
		/// compares against bare prefixes, returns null for it.
		/// </summary>
		public const string APPOINTMENT_GETRECURRENCEPATTERN_RECURRENCETYPE= APPOINTMENT + ".GetRecurrencePattern.RecurrenceType";
		/// <summary>
		/// A path segment that starts with an underscore, as in "._RecurrencePattern", is mirrored
		/// by a trailing underscore in the constant's name and in its language-resource id, here
		/// LID_PROPA_RECURRENCEPATTERN_.
		/// </summary>
		public const string APPOINTMENT_RECURRENCEPATTERN_					= APPOINTMENT + "._RecurrencePattern";
		public const string APPOINTMENT_GETRECURRENCEPATTERN_PATTERNENDDATE= APPOINTMENT + ".GetRecurrencePattern.PatternEndDate";
		public const string APPOINTMENT_GETRECURRENCEPATTERN_PATTERNSTARTDATE = APPOINTMENT + ".GetRecurrencePattern.PatternStartDate";
		public const string APPOINTMENT_ISRECURRING							=  APPOINTMENT + ".IsRecurring";
		public const string APPOINTMENT_CREATIONTIME						=  APPOINTMENT + ".CreationTime";
		public const string APPOINTMENT_REMINDERMINUTESBEFORESTART			=  APPOINTMENT + ".ReminderMinutesBeforeStart";
		public const string APPOINTMENT_REMINDERSET							=  APPOINTMENT + ".ReminderSet";
		public const string APPOINTMENT_RESPONSEREQUESTED					=  APPOINTMENT + ".ResponseRequested";
		public const string APPOINTMENT_SENSITIVITY							=  APPOINTMENT + ".Sensitivity";
		public const string APPOINTMENT_BUSYSTATUS							=  APPOINTMENT + ".BusyStatus";
		public const string APPOINTMENT_IMPORTANCE							=  APPOINTMENT + ".Importance";
		public const string APPOINTMENT_LABEL_								=  APPOINTMENT + "._Label";
		public const string APPOINTMENT_SIZE								=  APPOINTMENT + ".Size";
		public const string APPOINTMENT_NOAGING								=  APPOINTMENT + ".NoAging";
		public const string APPOINTMENT_NETSHOWURL							=  APPOINTMENT + ".NetShowURL";
		public const string APPOINTMENT_MEETINGSTATUS						=  APPOINTMENT + ".MeetingStatus";
		public const string APPOINTMENT_MESSAGECLASS						=  APPOINTMENT + ".MessageClass";
		public const string APPOINTMENT_LASTMODIFICATIONTIME				=  APPOINTMENT + ".LastModificationTime";
		public const string APPOINTMENT_NETMEETINGAUTOSTART					=  APPOINTMENT + ".NetMeetingAutoStart";
		public const string APPOINTMENT_NETMEETINGDOCPATHNAME				=  APPOINTMENT + ".NetMeetingDocPathName";
		public const string APPOINTMENT_ISONLINEMEETING						=  APPOINTMENT + ".IsOnlineMeeting";
		public const string APPOINTMENT_NETMEETINGTYPE						=  APPOINTMENT + ".NetMeetingType";
		public const string APPOINTMENT_UNREAD								=  APPOINTMENT + ".UnRead";
		public const string APPOINTMENT_REMINDEROVERRIDEDEFAULT				=  APPOINTMENT + ".ReminderOverrideDefault";
		public const string APPOINTMENT_REMINDERPLAYSOUND					=  APPOINTMENT + ".ReminderPlaySound";
		public const string APPOINTMENT_REMINDERSOUNDFILE					=  APPOINTMENT + ".ReminderSoundFile";
		/// <summary>
		/// Свойства Contact'а
		/// </summary>
		private const string CONTACT			= "Contact";
		private const string CONTACT_			= CONTACT + ".";
		/// <summary>
		/// Contact keys. Four of them have entries only when Globals.OutlookVersion is at least 10:
		/// the Email1, Email2 and Email3 display names and IMAddress. On older versions these keys
		/// are missing from GetProperty's map, so a lookup of one of them without bSafeGet throws.
		/// </summary>
		public const string CONTACT_FULLNAME							=  CONTACT + ".FullName";
        public const string CONTACT_EMAIL1ADDRESS						=  CONTACT + ".Email1Address";
        public const string CONTACT_EMAIL1DISPLAYNAME					=  CONTACT + ".Email1DisplayName";
        public const string CONTACT_EMAIL1ADDRESSTYPE					=  CONTACT + ".Email1AddressType";
        public const string CONTACT_FIRSTNAME							=  CONTACT + ".FirstName";
        public const string CONTACT_MIDDLENAME							=  CONTACT + ".MiddleName";
        public const string CONTACT_LASTNAME							=  CONTACT + ".LastName";
        public const string CONTACT_ATTACHMENTS_COUNT					=  CONTACT + ".Attachments.Count";
        public const string CONTACT_PRIMARYTELEPHONENUMBER				=  CONTACT + ".PrimaryTelephoneNumber";
        public const string CONTACT_BUSINESSADDRESSCITY					=  CONTACT + ".BusinessAddressCity";
        public const string CONTACT_BUSINESSADDRESSCOUNTRY				=  CONTACT + ".BusinessAddressCountry";
        public const string CONTACT_BUSINESSADDRESSPOSTOFFICEBOX		=  CONTACT + ".BusinessAddressPostOfficeBox";
        public const string CONTACT_BUSINESSADDRESSPOSTALCODE			=  CONTACT + ".BusinessAddressPostalCode";
        public const string CONTACT_BUSINESSADDRESSSTATE				=  CONTACT + ".BusinessAddressState";
        public const string CONTACT_BUSINESSADDRESSSTREET				=  CONTACT + ".BusinessAddressStreet";
        public const string CONTACT_BUSINESSFAXNUMBER					=  CONTACT + ".BusinessFaxNumber";
        public const string CONTACT_BUSINESSHOMEPAGE					=  CONTACT + ".BusinessHomePage";
        public const string CONTACT_BUSINESSTELEPHONENUMBER				=  CONTACT + ".BusinessTelephoneNumber";
        public const string CONTACT_BUSINESS2TELEPHONENUMBER			=  CONTACT + ".Business2TelephoneNumber";
        public const string CONTACT_CALLBACKTELEPHONENUMBER				=  CONTACT + ".CallbackTelephoneNumber";
        public const string CONTACT_CARTELEPHONENUMBER					=  CONTACT + ".CarTelephoneNumber";
        public const string CONTACT_CATEGORIES							=  CONTACT + ".Categories";
        public const string CONTACT_COMPANYNAME							=  CONTACT + ".CompanyName";
        public const string CONTACT_COMPANYMAINTELEPHONENUMBER			=  CONTACT + ".CompanyMainTelephoneNumber";
        public const string CONTACT_COMPUTERNETWORKNAME					=  CONTACT + ".ComputerNetworkName";
        public const string CONTACT_LINKS								=  CONTACT + ".Links";
        public const string CONTACT_MAILINGADDRESSCOUNTRY				=  CONTACT + ".MailingAddressCountry";
        public const string CONTACT_CUSTOMERID							=  CONTACT + ".CustomerID";
        public const string CONTACT_DEPARTMENT							=  CONTACT + ".Department";
        public const string CONTACT_EMAIL2ADDRESS						=  CONTACT + ".Email2Address";
        public const string CONTACT_EMAIL3ADDRESS						=  CONTACT + ".Email3Address";
        public const string CONTACT_EMAIL2DISPLAYNAME					=  CONTACT + ".Email2DisplayName";
        public const string CONTACT_EMAIL3DISPLAYNAME					=  CONTACT + ".Email3DisplayName";
        public const string CONTACT_EMAIL2ADDRESSTYPE					=  CONTACT + ".Email2AddressType";
        public const string CONTACT_EMAIL3ADDRESSTYPE					=  CONTACT + ".Email3AddressType";
        public const string CONTACT_FILEAS								=  CONTACT + ".FileAs";
        public const string CONTACT_GOVERNMENTIDNUMBER					=  CONTACT + ".GovernmentIDNumber";
        public const string CONTACT_HOMEADDRESS							=  CONTACT + ".HomeAddress";
        public const string CONTACT_HOMEADDRESSCITY						=  CONTACT + ".HomeAddressCity";
        public const string CONTACT_HOMEADDRESSCOUNTRY					=  CONTACT + ".HomeAddressCountry";
        public const string CONTACT_HOMEADDRESSPOSTOFFICEBOX			=  CONTACT + ".HomeAddressPostOfficeBox";
        public const string CONTACT_HOMEADDRESSPOSTALCODE				=  CONTACT + ".HomeAddressPostalCode";
        public const string CONTACT_HOMEADDRESSSTATE					=  CONTACT + ".HomeAddressState";
        public const string CONTACT_HOMEADDRESSSTREET					=  CONTACT + ".HomeAddressStreet";
        public const string CONTACT_HOMEFAXNUMBER						=  CONTACT + ".HomeFaxNumber";
        public const string CONTACT_HOMETELEPHONENUMBER					=  CONTACT + ".HomeTelephoneNumber";
        public const string CONTACT_HOME2TELEPHONENUMBER				=  CONTACT + ".Home2TelephoneNumber";
        public const string CONTACT_IMADDRESS							=  CONTACT + ".IMAddress";
        public const string CONTACT_INITIALS							=  CONTACT + ".Initials";
        public const string CONTACT_INTERNETFREEBUSYADDRESS				=  CONTACT + ".InternetFreeBusyAddress";
        public const string CONTACT_ISDNNUMBER							=  CONTACT + ".ISDNNumber";
        public const string CONTACT_JOBTITLE							=  CONTACT + ".JobTitle";
        public const string CONTACT_LANGUAGE							=  CONTACT + ".Language";
        public const string CONTACT_LOCATION_							=  CONTACT + "._Location";
        public const string CONTACT_MANAGERNAME							=  CONTACT + ".ManagerName";
        public const string CONTACT_MILEAGE								=  CONTACT + ".Mileage";
        public const string CONTACT_MOBILETELEPHONENUMBER				=  CONTACT + ".MobileTelephoneNumber";
        public const string CONTACT_NICKNAME							=  CONTACT + ".NickName";
        public const string CONTACT_OFFICELOCATION						=  CONTACT + ".OfficeLocation";
        public const string CONTACT_ORGANIZATIONALIDNUMBER				=  CONTACT + ".OrganizationalIDNumber";
        public const string CONTACT_MAILINGADDRESS						=  CONTACT + ".MailingAddress";
        public const string CONTACT_BUSINESSADDRESS						=  CONTACT + ".BusinessAddress";
        public const string CONTACT_OTHERADDRESS						=  CONTACT + ".OtherAddress";
        public const string CONTACT_OTHERADDRESSCITY					=  CONTACT + ".OtherAddressCity";
        public const string CONTACT_OTHERADDRESSCOUNTRY					=  CONTACT + ".OtherAddressCountry";
        public const string CONTACT_OTHERADDRESSPOSTOFFICEBOX			=  CONTACT + ".OtherAddressPostOfficeBox";
        public const string CONTACT_OTHERADDRESSPOSTALCODE				=  CONTACT + ".OtherAddressPostalCode";
        public const string CONTACT_OTHERADDRESSSTATE					=  CONTACT + ".OtherAddressState";
        public const string CONTACT_OTHERADDRESSSTREET					=  CONTACT + ".OtherAddressStreet";
        public const string CONTACT_OTHERFAXNUMBER						=  CONTACT + ".OtherFaxNumber";
        public const string CONTACT_OTHERTELEPHONENUMBER				=  CONTACT + ".OtherTelephoneNumber";
        public const string CONTACT_PAGERNUMBER							=  CONTACT + ".PagerNumber";
        public const string CONTACT_PERSONALHOMEPAGE					=  CONTACT + ".PersonalHomePage";
        public const string CONTACT_SENSITIVITY							=  CONTACT + ".Sensitivity";
        public const string CONTACT_PROFESSION							=  CONTACT + ".Profession";
        public const string CONTACT_RADIOTELEPHONENUMBER				=  CONTACT + ".RadioTelephoneNumber";
        public const string CONTACT_MAILINGADDRESSSTATE					=  CONTACT + ".MailingAddressState";
        public const string CONTACT_MAILINGADDRESSSTREET				=  CONTACT + ".MailingAddressStreet";
        public const string CONTACT_MAILINGADDRESSPOSTALCODE			=  CONTACT + ".MailingAddressPostalCode";
        public const string CONTACT_ASSISTANTNAME						=  CONTACT + ".AssistantName";
        public const string CONTACT_ASSISTANTTELEPHONENUMBER			=  CONTACT + ".AssistantTelephoneNumber";
        public const string CONTACT_ANNIVERSARY							=  CONTACT + ".Anniversary";
        public const string CONTACT_SUFFIX								=  CONTACT + ".Suffix";
        public const string CONTACT_TITLE								=  CONTACT + ".Title";
        public const string CONTACT_ACCOUNT								=  CONTACT + ".Account";
        public const string CONTACT_BILLINGINFORMATION					=  CONTACT + ".BillingInformation";
        public const string CONTACT_BIRTHDAY							=  CONTACT + ".Birthday";
        public const string CONTACT_CHILDREN							=  CONTACT + ".Children";
        public const string CONTACT_MAILINGADDRESSCITY					=  CONTACT + ".MailingAddressCity";
        public const string CONTACT_CREATIONTIME						=  CONTACT + ".CreationTime";
        public const string CONTACT_FOLLOWUPFLAG_						=  CONTACT + "._FollowUpFlag";
        public const string CONTACT_FTPSITE								=  CONTACT + ".FTPSite";
        public const string CONTACT_HOBBY								=  CONTACT + ".Hobby";
        public const string CONTACT_WEBPAGE								=  CONTACT + ".WebPage";
        public const string CONTACT_USER1								=  CONTACT + ".User1";
        public const string CONTACT_USER2								=  CONTACT + ".User2";
        public const string CONTACT_USER3								=  CONTACT + ".User3";
        public const string CONTACT_USER4								=  CONTACT + ".User4";
        public const string CONTACT_TELEXNUMBER							=  CONTACT + ".TelexNumber";
        public const string CONTACT_TTYTDDTELEPHONENUMBER				=  CONTACT + ".TTYTDDTelephoneNumber";
        public const string CONTACT_SUBJECT								=  CONTACT + ".Subject";
        public const string CONTACT_SIZE								=  CONTACT + ".Size";
        public const string CONTACT_SPOUSE								=  CONTACT + ".Spouse";
        public const string CONTACT_REMINDER_							=  CONTACT + "._Reminder";
        public const string CONTACT_REMINDERTIME_						=  CONTACT + "._ReminderTime";
        public const string CONTACT_JOURNAL								=  CONTACT + ".Journal";
        public const string CONTACT_GENDER								=  CONTACT + ".Gender";
        public const string CONTACT_MESSAGECLASS						=  CONTACT + ".MessageClass";
        public const string CONTACT_LASTMODIFICATIONTIME				=  CONTACT + ".LastModificationTime";
        public const string CONTACT_BODY								=  CONTACT + ".Body";
        public const string CONTACT_UNREAD								=  CONTACT + ".UnRead";
        public const string CONTACT_REFERREDBY							=  CONTACT + ".ReferredBy";
		/// <summary>
		/// Свойства Journal'а
		/// </summary>
		private const string JOURNAL			= "Journal";
		private const string JOURNAL_			= JOURNAL + ".";
		/// <summary>
		/// Journal keys. No journal entry sets MergeMode, OOMType or OrderInMergeForm, so these
		/// keys carry only a read location, the default flag and a display name.
		/// </summary>
		public const string JOURNAL_SUBJECT									=  JOURNAL + ".Subject";
        public const string JOURNAL_BODY									=  JOURNAL + ".Body";
        public const string JOURNAL_TYPE									=  JOURNAL + ".Type";
        public const string JOURNAL_START									=  JOURNAL + ".Start";
        public const string JOURNAL_DURATION								=  JOURNAL + ".Duration";
        public const string JOURNAL_END										=  JOURNAL + ".End";
        public const string JOURNAL_LINKS									=  JOURNAL + ".Links";
        public const string JOURNAL_CATEGORIES								=  JOURNAL + ".Categories";
        public const string JOURNAL_ATTACHMENTS_COUNT						=  JOURNAL + ".Attachments.Count";
        public const string JOURNAL_COMPANIES								=  JOURNAL + ".Companies";
        public const string JOURNAL_CREATIONTIME							=  JOURNAL + ".CreationTime";
        public const string JOURNAL_LASTMODIFICATIONTIME					=  JOURNAL + ".LastModificationTime";
        public const string JOURNAL_SIZE									=  JOURNAL + ".Size";
        public const string JOURNAL_SENSITIVITY								=  JOURNAL + ".Sensitivity";
        public const string JOURNAL_BILLINGINFORMATION						=  JOURNAL + ".BillingInformation";
        public const string JOURNAL_NOAGING									=  JOURNAL + ".NoAging";
        public const string JOURNAL_MESSAGECLASS							=  JOURNAL + ".MessageClass";
        public const string JOURNAL_MILEAGE									=  JOURNAL + ".Mileage";
        public const string JOURNAL_UNREAD									=  JOURNAL + ".UnRead";
		/// <summary>
		/// Свойства Mail'а
		/// </summary>
		private const string MAIL				= "Mail";
		private const string MAIL_				= MAIL + ".";
		/// <summary>
		/// Mail keys. Unlike the other kinds, mail marks neither Subject nor Body as a default.
		/// </summary>
		public const string MAIL_BODY										=  MAIL + ".Body";
        public const string MAIL_SUBJECT									=  MAIL + ".Subject";
        public const string MAIL_SENDEREMAILADDRESS							=  MAIL + ".SenderEmailAddress";
        public const string MAIL_SENTONBEHALFOFNAME							=  MAIL + ".SentOnBehalfOfName";
        public const string MAIL_TO											=  MAIL + ".To";
        public const string MAIL_CC											=  MAIL + ".CC";
        public const string MAIL_BCC										=  MAIL + ".BCC";
        public const string MAIL_IMPORTANCE									=  MAIL + ".Importance";
        public const string MAIL_INTERNETHEADERS_							=  MAIL + "._InternetHeaders";
        public const string MAIL_ATTACHMENTS_COUNT							=  MAIL + ".Attachments.Count";
        public const string MAIL_SENTON										=  MAIL + ".SentOn";
        /// <summary>
        /// Paired with MAIL_SENTON: both read PR_CLIENT_SUBMIT_TIME, and only this entry sets
        /// CmpMethod, to cmSysTimeApprox10m.
        /// </summary>
        public const string MAIL_APPROX_SENTON								=  MAIL + ".ApproxSentOn";
        public const string MAIL_AUTOFORWARDED								=  MAIL + ".AutoForwarded";
        public const string MAIL_CREATIONTIME								=  MAIL + ".CreationTime";
        public const string MAIL_LASTMODIFICATIONTIME						=  MAIL + ".LastModificationTime";
        public const string MAIL_RECEIVEDTIME								=  MAIL + ".ReceivedTime";
        public const string MAIL_REPLYRECIPIENTNAMES						=  MAIL + ".ReplyRecipientNames";
        public const string MAIL_UNREAD										=  MAIL + ".UnRead";
        public const string MAIL_DEFERREDDELIVERYTIME						=  MAIL + ".DeferredDeliveryTime";
        public const string MAIL_LINKS										=  MAIL + ".Links";
        public const string MAIL_NOAGING									=  MAIL + ".NoAging";
        public const string MAIL_FLAGDUEBY									=  MAIL + ".FlagDueBy";
        public const string MAIL_BILLINGINFORMATION							=  MAIL + ".BillingInformation";
        public const string MAIL_CATEGORIES									=  MAIL + ".Categories";
        public const string MAIL_CONVERSATIONTOPIC							=  MAIL + ".ConversationTopic";
        public const string MAIL_EXPIRYTIME									=  MAIL + ".ExpiryTime";
        public const string MAIL_MESSAGECLASS								=  MAIL + ".MessageClass";
        public const string MAIL_MILEAGE									=  MAIL + ".Mileage";
        public const string MAIL_SENSITIVITY								=  MAIL + ".Sensitivity";
        public const string MAIL_SIZE										=  MAIL + ".Size";
        public const string MAIL_ORIGINATORDELIVERYREPORTREQUESTED			=  MAIL + ".OriginatorDeliveryReportRequested";
		/// <summary>
		/// Свойства Note'а
		/// </summary>
		private const string NOTE				= "Note";
		private const string NOTE_				= NOTE + ".";
        /// <summary>
        /// Note keys. The note builder is the smallest, with nine entries. Subject and Body are its
        /// defaults, and it has no sensitivity, importance or unread entry.
        /// </summary>
        public const string NOTE_SUBJECT									=  NOTE + ".Subject";
        public const string NOTE_BODY										=  NOTE + ".Body";
        public const string NOTE_CATEGORIES									=  NOTE + ".Categories";
        public const string NOTE_COLOR										=  NOTE + ".Color";
        public const string NOTE_CREATIONTIME								=  NOTE + ".CreationTime";
        public const string NOTE_SIZE										=  NOTE + ".Size";
        public const string NOTE_LINKS										=  NOTE + ".Links";
        public const string NOTE_MESSAGECLASS								=  NOTE + ".MessageClass";
        public const string NOTE_LASTMODIFICATIONTIME						=  NOTE + ".LastModificationTime";
		/// <summary>
		/// Свойства Task'а
		/// </summary>
		private const string TASK				= "Task";
		private const string TASK_				= TASK + ".";
		/// <summary>
		/// Task keys. Ten task entries carry merge settings: Subject, Body, DueDate, StartDate,
		/// Owner, Categories, Role, Companies, PercentComplete and SchedulePlusPriority. Their
		/// OrderInMergeForm values run from 100 to 1000.
		/// </summary>
		public const string TASK_SUBJECT									=  TASK + ".Subject";
        public const string TASK_BODY										=  TASK + ".Body";
        public const string TASK_DUEDATE									=  TASK + ".DueDate";
        public const string TASK_STARTDATE									=  TASK + ".StartDate";
        public const string TASK_OWNER										=  TASK + ".Owner";
        public const string TASK_TOTALWORK									=  TASK + ".TotalWork";
        public const string TASK_ACTUALWORK									=  TASK + ".ActualWork";
        public const string TASK_ATTACHMENTS_COUNT							=  TASK + ".Attachments.Count";
        public const string TASK_CATEGORIES									=  TASK + ".Categories";
        public const string TASK_LINKS										=  TASK + ".Links";
        public const string TASK_RECIPIENTSALLOWED_							=  TASK + "._RecipientsAllowed";
        public const string TASK_ISRECURRING								=  TASK + ".IsRecurring";
        public const string TASK_REQUESTEDBY_								=  TASK + "._RequestedBy";
        public const string TASK_ROLE										=  TASK + ".Role";
        public const string TASK_SENSITIVITY								=  TASK + ".Sensitivity";
        public const string TASK_TEAMTASK									=  TASK + ".TeamTask";
        public const string TASK_DELEGATIONSTATE							=  TASK + ".DelegationState";
        public const string TASK_MILEAGE									=  TASK + ".Mileage";
        public const string TASK_BILLINGINFORMATION							=  TASK + ".BillingInformation";
        public const string TASK_COMPANIES									=  TASK + ".Companies";
        public const string TASK_CONVERSATIONTOPIC							=  TASK + ".ConversationTopic";
        public const string TASK_REMINDERSET								=  TASK + ".ReminderSet";
        public const string TASK_REQUESTSTATUS_								=  TASK + "._RequestStatus";
        public const string TASK_CREATIONTIME								=  TASK + ".CreationTime";
        public const string TASK_IMPORTANCE									=  TASK + ".Importance";
        public const string TASK_STATUS										=  TASK + ".Status";
        public const string TASK_COMPLETE									=  TASK + ".Complete";
        public const string TASK_PERCENTCOMPLETE							=  TASK + ".PercentComplete";
        public const string TASK_DATECOMPLETED								=  TASK + ".DateCompleted";
        public const string TASK_SCHEDULEPLUSPRIORITY						=  TASK + ".SchedulePlusPriority";
        public const string TASK_NOAGING									=  TASK + ".NoAging";
        public const string TASK_MESSAGECLASS								=  TASK + ".MessageClass";
        public const string TASK_LASTMODIFICATIONTIME						=  TASK + ".LastModificationTime";
        public const string TASK_UNREAD										=  TASK + ".UnRead";
        public const string TASK_REMINDEROVERRIDEDEFAULT					=  TASK + ".ReminderOverrideDefault";
        public const string TASK_REMINDERPLAYSOUND							=  TASK + ".ReminderPlaySound";
        public const string TASK_REMINDERSOUNDFILE							=  TASK + ".ReminderSoundFile";
        public const string TASK_REMINDERTIME								=  TASK + ".ReminderTime";
        public const string TASK_SIZE										=  TASK + ".Size";
		#endregion

		/// <summary>
		/// Shared cache from key to entry covering all six kinds. It stays null until the first
		/// GetProperty call, which fills it, and nothing in this class clears or rebuilds it. The
		/// cached objects themselves are never returned: GetProperty hands out a new object filled
		/// by CopyFrom.
		/// </summary>
		static Dictionary<string, CCompareProperty> mapKey2Prop = null;

		/// <summary>
		/// Запрашивает свойство по его уникальному ключу
		/// </summary>
		/// <param name="sKey">Ключ свойства (CProps.PROP_XXXXX).</param>
		/// <param name="bSafeGet">If true, return null if property is not found.</param>
		/// <returns>Копия объекта CCompareProperty для указанного свойства.</returns>
		public static CCompareProperty GetProperty(string sKey, bool bSafeGet = false)
		{
			// Ленивая инициализация
			if (mapKey2Prop == null)
			{
				// These six kinds are exactly the cases in GetProperties' switch, so building the
				// map never reaches that method's throwing default branch.
				Redemption.rdoItemType[] arrItemTypes = new Redemption.rdoItemType[]{
					Redemption.rdoItemType.olAppointmentItem,
					Redemption.rdoItemType.olContactItem,
					Redemption.rdoItemType.olJournalItem,
					Redemption.rdoItemType.olMailItem,
					Redemption.rdoItemType.olNoteItem,
					Redemption.rdoItemType.olTaskItem
				};

				// The map is assigned before it is filled, so the null check above is only true on
				// the very first call. Every later call uses whatever the loop below stored.
				mapKey2Prop = new Dictionary<string, CCompareProperty>();
				// GetLength(0) on this one-dimensional array is simply its length, six.
				for (int i = 0; i < arrItemTypes.GetLength(0); ++i)
				{
					// Passing false asks for every entry, not only defaults, so non-default keys
					// such as "Mail.Body" can be looked up too. The lists are built with the
					// Globals.Lang names and the Globals.OutlookVersion in effect at this moment,
					// and the map is never rebuilt afterwards.
					CCompareProperties propsOneType = Props.GetProperties(arrItemTypes[i], false /*не только по умолчанию*/);
					for (int j = 0; j < propsOneType.Count; ++j)
					{
						// CCompareProperties is indexed from 1, so j runs from 0 to Count-1 while
						// the element read is j+1. With three entries the reads are [1], [2] and
						// [3].
						CCompareProperty prop = propsOneType[j+1];
						CCompareProperty duplicate = null;
						// A key that is already present is reported to the log but not rejected.
						// The assignment that follows overwrites the stored entry, so whichever
						// kind or Add came later wins.
						if (mapKey2Prop.TryGetValue(prop.Key, out duplicate))
							Globals.Log.Error(MODULENAME+".GetProperty", 0, "Duplicate Prop for Key = "+prop.Key);

						// The indexer assignment adds a new key or replaces an existing one
						// without throwing, unlike Dictionary.Add.
						mapKey2Prop[prop.Key] = prop;
					}
				}
			}

			// Two lookup modes. Without bSafeGet, the dictionary indexer throws
			// KeyNotFoundException for an unknown key, for example a contact display-name key when
			// Globals.OutlookVersion is below 10. With bSafeGet, a miss returns null before any
			// copy is made.
			CCompareProperty result = null;
			if (!bSafeGet)
				result = mapKey2Prop[sKey];
			else if (!mapKey2Prop.TryGetValue(sKey, out result))
				return null;

			// Every call returns a new CCompareProperty filled by CopyFrom from the cached entry,
			// so two calls with the same key give two separate objects.
			CCompareProperty copy = new CCompareProperty();
			copy.CopyFrom(result);
			return copy;
		}


		/// <summary>
		/// Запрашивает все свойства
		/// </summary>
		/// <returns>Список всех свойств.</returns>
		public static CCompareProperties GetProperties(Redemption.rdoItemType eItemType, bool bOnlyDefaults=false)
		{
			// Вначале заполним все свойства.
			CCompareProperties props = null;
			// Each call runs a builder afresh, so the returned list is new. It is not shared with
			// the GetProperty cache or with any earlier caller, and a caller may edit or reorder
			// it freely.
			switch (eItemType)
			{
				case Redemption.rdoItemType.olAppointmentItem: props = Props.GetAppointmentProperties(); break;
				case Redemption.rdoItemType.olContactItem: props = Props.GetContactProperties(); break;
				case Redemption.rdoItemType.olJournalItem: props = Props.GetJournalProperties(); break;
				case Redemption.rdoItemType.olMailItem: props = Props.GetMailProperties(); break;
				case Redemption.rdoItemType.olNoteItem: props = Props.GetNoteProperties(); break;
				case Redemption.rdoItemType.olTaskItem: props = Props.GetTaskProperties(); break;
				// Any rdoItemType other than these six throws here, whereas ItemType2Key returns
				// null for the same input.
				default: throw new Exception("Unsuported item type = " + eItemType.ToString());
			}

			// Уберем ненужные...
			if (bOnlyDefaults)
			{
				// Walks from Count down to 1, so removing entry i only shifts entries that have
				// already been visited. With three entries where only the first and third are
				// defaults: i=3 keeps, i=2 removes, i=1 keeps, leaving two entries in their
				// original order. Only Default is tested here; DefaultLike entries are dropped
				// unless Default is also set.
				for (int i = props.Count; i >= 1; --i)
				{
					if (!props[i].Default)
						props.Remove(i);
				}
			}

			return props;
		}

		/// <summary>
		/// Запрашивает все свойства, упорядочивая их по приоритету отображения.
		/// </summary>
		/// <returns>Список всех свойств.</returns>
		public static CCompareProperties GetPropertiesByDisplayPriority(Redemption.rdoItemType eItemType)
		{
			// Вначале заполним все свойства.
			CCompareProperties props = GetProperties(eItemType);
			// Starts empty and is filled by position-based inserts from the full list, so entries
			// are placed by the rules below rather than appended in builder order.
			CCompareProperties result = new CCompareProperties();

			// Заполним пары
			int iDefaults = 0;
			// iDefaults counts the defaults placed so far and marks the end of the front block.
			// Trace with A (default), B (not default), C (default): A goes to position 1, giving
			// [A]; B goes after Count=1, giving [A, B]; C goes after iDefaults=1, into position 2,
			// giving [A, C, B]. Defaults thus keep their relative order ahead of all other
			// entries.
			for (int i = 1; i <= props.Count; ++i)
			{
				int iInsertAfter = 0;
				CCompareProperty prop = props[i];
				// DefaultLike counts the same as Default here, so such entries join the front
				// block, unlike in GetProperties' bOnlyDefaults filter.
				if (prop.Default || prop.DefaultLike)
				{
					// Post-increment: this entry goes right after the defaults already placed, and
					// only then is it counted.
					iInsertAfter = iDefaults++;
				}
				else
				{
					// Non-default entries go to the end, so among themselves they keep the order
					// in which the builder added them.
					iInsertAfter = result.Count; // Insert to end
				}

				// Проверим есть ли пары
				string sProp1;
				string sProp2;
				// GetPair reports whether this entry belongs to a pair and, if it does, returns
				// the keys of both members. A paired entry is never placed alone.
				if (!prop.GetPair(out sProp1, out sProp2))
				{
					// Свойство не имеет пары.
					result.Insert(prop, iInsertAfter + 1);
				}
				else
				{
					// Only the first key is searched for, because both members are always inserted
					// together below. If the partner came earlier in props, the pair is already in
					// the result and this entry adds nothing.
					CCompareProperty foundProp = result.Find(sProp1);
					if (foundProp == null)
					{
						// The current entry may be either member, so each key is compared with it
						// and the other member is fetched from props by key. This uses the string
						// indexer, not the 1-based integer one.
						CCompareProperty prop1 = (prop.Key == sProp1) ? prop : props[sProp1];
						CCompareProperty prop2 = (prop.Key == sProp2) ? prop : props[sProp2];
						// The pair takes two consecutive positions starting where a lone entry
						// would have gone, with sProp1's entry first whichever member was met
						// first.
						result.Insert(prop1, iInsertAfter + 1);
						result.Insert(prop2, iInsertAfter + 2);
					}
				}
			}

			// The result holds each entry of props at most once. A paired entry is skipped when
			// its partner has already placed the pair.
			return result;
		}

		/// <summary>
		/// Builds the appointment list in a fixed order; Subject, Location and Start are its
		/// defaults. Each Add takes the translated name, the default flag and the key and returns
		/// the new entry, which the setters in the same braces then configure. The braces only
		/// scope the local prop, so every block can reuse that name. Appointment entries set no
		/// OrderInMergeForm.
		/// </summary>
		private static CCompareProperties GetAppointmentProperties()
		{
			CCompareProperties props = new CCompareProperties();
            
			{
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPA_SUBJECT"], true, APPOINTMENT_SUBJECT); // Переведенное имя, по умолчанию, уникальный ключ
            // An entry names either a fixed tag through MAPIPropTag or a named property through
            // set GUID, ID and type. No entry in the catalogue sets both.
            prop.MAPIPropTag = PR_SUBJECT;
            // In the appointment list mrgMulti is used for subject, location, body and the three
            // attendee fields, and mrgSingle for AllDayEvent and Categories. All other appointment
            // entries set no merge mode, and each entry that sets one also sets OOMType.
            prop.MergeMode = EMergeMode.mrgMulti;
            prop.OOMType = EOomType.oomString;
			}
            

			{
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPA_LOCATION"], true, APPOINTMENT_LOCATION); // Переведенное имя, по умолчанию, уникальный ключ
            // The appointment-specific named properties all share this set GUID. The GUID together
            // with the ID identifies the property, so the same ID under another GUID refers to a
            // different property.
            prop.MAPINamedPropGUID = "{00062002-0000-0000-C000-000000000046}";
            prop.MAPINamedPropID = 0x00008208;
            prop.MAPINamedPropType = PT_UNICODE;
            prop.MergeMode = EMergeMode.mrgMulti;
            prop.OOMType = EOomType.oomString;
			}

			{
			// Not a default. It reads the same ID, 0x0000820D, as the Start entry below, but with
			// cmSysTimeApprox24h, so an item pair can be compared by exact start and by
			// approximate start under separate keys.
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPA_APPROX_START"], false, APPOINTMENT_APPROX_START); // Переведенное имя, по умолчанию, уникальный ключ
            prop.MAPINamedPropGUID = "{00062002-0000-0000-C000-000000000046}";
            prop.MAPINamedPropID = 0x0000820D;
            prop.MAPINamedPropType = PT_SYSTIME;
            prop.CmpMethod = ECompareMethod.cmSysTimeApprox24h;
			}

			{
			// The body is read through PR_BODY with the IStream interface rather than as a plain
			// value, the same as every other Body entry. It is merged with mrgMulti as a string.
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPA_BODY"], false, APPOINTMENT_BODY); // Переведенное имя, по умолчанию, уникальный ключ
            prop.MAPIPropTag = PR_BODY;
            prop.MAPIInterface = IID_IStream;
            prop.MergeMode = EMergeMode.mrgMulti;
            prop.OOMType = EOomType.oomString;
			}

			{
			// Start is a default but sets no CmpMethod, so it is compared by whatever
			// CCompareProperty uses by default, unlike the approximate entry above.
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPA_START"], true, APPOINTMENT_START); // Переведенное имя, по умолчанию, уникальный ключ
            prop.MAPINamedPropGUID = "{00062002-0000-0000-C000-000000000046}";
            prop.MAPINamedPropID = 0x0000820D;
            prop.MAPINamedPropType = PT_SYSTIME;
			}

			{
			// End uses ID 0x0000820E in the same set, one above Start's 0x0000820D, and like Start
			// it has no merge settings.
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPA_END"], false, APPOINTMENT_END); // Переведенное имя, по умолчанию, уникальный ключ
            prop.MAPINamedPropGUID = "{00062002-0000-0000-C000-000000000046}";
            prop.MAPINamedPropID = 0x0000820E;
            prop.MAPINamedPropType = PT_SYSTIME;
			}

			{
			// AllDayEventLike and the AllDayEvent entry below read the same named property, ID
			// 0x00008215 with PT_BOOLEAN. This Like entry carries no merge settings, so only the
			// plain AllDayEvent entry takes part in merging, and it does so through
			// mgfManualMerge.
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPA_ALLDAYEVENT_LIKE"], false, APPOINTMENT_ALLDAYEVENT_LIKE); // Переведенное имя, по умолчанию, уникальный ключ
            prop.MAPINamedPropGUID = "{00062002-0000-0000-C000-000000000046}";
            prop.MAPINamedPropID = 0x00008215;
            prop.MAPINamedPropType = PT_BOOLEAN;
			}

			{
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPA_ALLDAYEVENT"], false, APPOINTMENT_ALLDAYEVENT); // Переведенное имя, по умолчанию, уникальный ключ
            prop.MAPINamedPropGUID = "{00062002-0000-0000-C000-000000000046}";
            prop.MAPINamedPropID = 0x00008215;
            prop.MAPINamedPropType = PT_BOOLEAN;
            prop.MergeMode = EMergeMode.mrgSingle;
            prop.OOMType = EOomType.oomBoolean;
            prop.MergeFlags = EMergeFlags.mgfManualMerge;
			}

			{
			// The three attendee entries reuse the display-recipient tags that mail uses for To,
			// CC and BCC: required attendees read PR_DISPLAY_TO, optional ones PR_DISPLAY_CC, and
			// resources PR_DISPLAY_BCC. All three are merged with mrgMulti as strings.
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPA_REQUIREDATTENDEES"], false, APPOINTMENT_REQUIREDATTENDEES); // Переведенное имя, по умолчанию, уникальный ключ
            prop.MAPIPropTag = PR_DISPLAY_TO;
            prop.MergeMode = EMergeMode.mrgMulti;
            prop.OOMType = EOomType.oomString;
			}

			{
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPA_OPTIONALATTENDEES"], false, APPOINTMENT_OPTIONALATTENDEES); // Переведенное имя, по умолчанию, уникальный ключ
            prop.MAPIPropTag = PR_DISPLAY_CC;
            prop.MergeMode = EMergeMode.mrgMulti;
            prop.OOMType = EOomType.oomString;
			}

			{
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPA_RESOURCES"], false, APPOINTMENT_RESOURCES); // Переведенное имя, по умолчанию, уникальный ключ
            prop.MAPIPropTag = PR_DISPLAY_BCC;
            prop.MergeMode = EMergeMode.mrgMulti;
            prop.OOMType = EOomType.oomString;
			}

			{
			// Backed by the boolean PR_HASATTACH tag, like the Attachments.Count entry of every
			// other kind.
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPA_ATTACHMENTS_COUNT"], false, APPOINTMENT_ATTACHMENTS_COUNT); // Переведенное имя, по умолчанию, уникальный ключ
            prop.MAPIPropTag = PR_HASATTACH;
			}

			{
			// This set GUID, {00062008-…}, is used in all six builders for fields that appear in
			// several kinds: billing information, mileage, links, no-aging, companies and the
			// reminder fields. Billing information uses ID 0x00008535 wherever it appears.
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPA_BILLINGINFORMATION"], false, APPOINTMENT_BILLINGINFORMATION); // Переведенное имя, по умолчанию, уникальный ключ
            prop.MAPINamedPropGUID = "{00062008-0000-0000-C000-000000000046}";
            prop.MAPINamedPropID = 0x00008535;
            prop.MAPINamedPropType = PT_UNICODE;
			}

			{
			// Categories is a named property identified by the string "Keywords" rather than by a
			// numeric ID, so MAPINamedPropID accepts either form. PT_MV_TSTRING makes it
			// multi-valued. The same GUID, name and type back the Categories entry of all six
			// kinds, but only appointment, contact and task give it merge settings.
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPA_CATEGORIES"], false, APPOINTMENT_CATEGORIES); // Переведенное имя, по умолчанию, уникальный ключ
            prop.MAPINamedPropGUID = "{00020329-0000-0000-C000-000000000046}";
            prop.MAPINamedPropID = "Keywords";
            prop.MAPINamedPropType = PT_MV_TSTRING;
            prop.MergeMode = EMergeMode.mrgSingle;
            prop.OOMType = EOomType.oomString;
			}

			{
			// Links uses the same GUID and ID 0x00008586 in all six builders, so one named
			// property backs every Links key.
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPA_LINKS"], false, APPOINTMENT_LINKS); // Переведенное имя, по умолчанию, уникальный ключ
            prop.MAPINamedPropGUID = "{00062008-0000-0000-C000-000000000046}";
            prop.MAPINamedPropID = 0x00008586;
            prop.MAPINamedPropType = PT_UNICODE;
			}

			{
			// ConversationTopic reads PR_CONVERSATION_TOPIC here and in mail and task. Only the
			// mail entry is a default.
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPA_CONVERSATIONTOPIC"], false, APPOINTMENT_CONVERSATIONTOPIC); // Переведенное имя, по умолчанию, уникальный ключ
            prop.MAPIPropTag = PR_CONVERSATION_TOPIC;
			}

			{
			// The NetMeeting and NetShow fields are named properties in the appointment set with
			// no merge settings. Of them, only NetMeetingType below has a MapiSubType.
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPA_NETMEETINGSERVER"], false, APPOINTMENT_NETMEETINGSERVER); // Переведенное имя, по умолчанию, уникальный ключ
            prop.MAPINamedPropGUID = "{00062002-0000-0000-C000-000000000046}";
            prop.MAPINamedPropID = 0x00008242;
            prop.MAPINamedPropType = PT_UNICODE;
			}

			{
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPA_DURATION"], false, APPOINTMENT_DURATION); // Переведенное имя, по умолчанию, уникальный ключ
            prop.MAPINamedPropGUID = "{00062002-0000-0000-C000-000000000046}";
            prop.MAPINamedPropID = 0x00008213;
            prop.MAPINamedPropType = PT_LONG;
			}

			{
			// Mileage uses ID 0x00008534 in the common set, the same as the mileage entries of
			// contact, journal, mail and task.
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPA_MILEAGE"], false, APPOINTMENT_MILEAGE); // Переведенное имя, по умолчанию, уникальный ключ
            prop.MAPINamedPropGUID = "{00062008-0000-0000-C000-000000000046}";
            prop.MAPINamedPropID = 0x00008534;
            prop.MAPINamedPropType = PT_UNICODE;
			}

			{
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPA_NETMEETINGORGANIZERALIAS"], false, APPOINTMENT_NETMEETINGORGANIZERALIAS); // Переведенное имя, по умолчанию, уникальный ключ
            prop.MAPINamedPropGUID = "{00062002-0000-0000-C000-000000000046}";
            prop.MAPINamedPropID = 0x00008243;
            prop.MAPINamedPropType = PT_UNICODE;
			}

			{
			// Stored as PT_LONG and given MapiSubType mapiOlRecurrenceType. Sensitivity,
			// BusyStatus, Importance, Label, MeetingStatus and NetMeetingType follow the same
			// pattern: an integer property together with a subtype naming its enumeration.
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPA_GETRECURRENCEPATTERN_RECURRENCETYPE"], false, APPOINTMENT_GETRECURRENCEPATTERN_RECURRENCETYPE); // Переведенное имя, по умолчанию, уникальный ключ
            prop.MAPINamedPropGUID = "{00062002-0000-0000-C000-000000000046}";
            prop.MAPINamedPropID = 0x00008231;
            prop.MAPINamedPropType = PT_LONG;
            prop.MapiSubType = EMapiSubType.mapiOlRecurrenceType;
			}

			{
			// Read as a Unicode string from ID 0x00008232. RecurrenceType, PatternStartDate and
			// PatternEndDate have their own IDs in the same set: 0x00008231, 0x00008235 and
			// 0x00008236.
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPA_RECURRENCEPATTERN_"], false, APPOINTMENT_RECURRENCEPATTERN_); // Переведенное имя, по умолчанию, уникальный ключ
            prop.MAPINamedPropGUID = "{00062002-0000-0000-C000-000000000046}";
            prop.MAPINamedPropID = 0x00008232;
            prop.MAPINamedPropType = PT_UNICODE;
			}

			{
			// The pattern end date is added before the start date, so in builder order, and thus
			// among non-defaults in display order, it comes first.
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPA_GETRECURRENCEPATTERN_PATTERNENDDATE"], false, APPOINTMENT_GETRECURRENCEPATTERN_PATTERNENDDATE); // Переведенное имя, по умолчанию, уникальный ключ
            prop.MAPINamedPropGUID = "{00062002-0000-0000-C000-000000000046}";
            prop.MAPINamedPropID = 0x00008236;
            prop.MAPINamedPropType = PT_SYSTIME;
			}

			{
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPA_GETRECURRENCEPATTERN_PATTERNSTARTDATE"], false, APPOINTMENT_GETRECURRENCEPATTERN_PATTERNSTARTDATE); // Переведенное имя, по умолчанию, уникальный ключ
            prop.MAPINamedPropGUID = "{00062002-0000-0000-C000-000000000046}";
            prop.MAPINamedPropID = 0x00008235;
            prop.MAPINamedPropType = PT_SYSTIME;
			}

			{
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPA_ISRECURRING"], false, APPOINTMENT_ISRECURRING); // Переведенное имя, по умолчанию, уникальный ключ
            prop.MAPINamedPropGUID = "{00062002-0000-0000-C000-000000000046}";
            prop.MAPINamedPropID = 0x00008223;
            prop.MAPINamedPropType = PT_BOOLEAN;
			}

			{
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPA_CREATIONTIME"], false, APPOINTMENT_CREATIONTIME); // Переведенное имя, по умолчанию, уникальный ключ
            prop.MAPIPropTag = PR_CREATION_TIME;
			}

			{
			// ReminderMinutesBeforeStart, ReminderSet and the three reminder options near the end
			// of this list live in the common set, not the appointment set. Task uses the same IDs
			// for ReminderSet and those three options.
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPA_REMINDERMINUTESBEFORESTART"], false, APPOINTMENT_REMINDERMINUTESBEFORESTART); // Переведенное имя, по умолчанию, уникальный ключ
            prop.MAPINamedPropGUID = "{00062008-0000-0000-C000-000000000046}";
            prop.MAPINamedPropID = 0x00008501;
            prop.MAPINamedPropType = PT_LONG;
			}

			{
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPA_REMINDERSET"], false, APPOINTMENT_REMINDERSET); // Переведенное имя, по умолчанию, уникальный ключ
            prop.MAPINamedPropGUID = "{00062008-0000-0000-C000-000000000046}";
            prop.MAPINamedPropID = 0x00008503;
            prop.MAPINamedPropType = PT_BOOLEAN;
			}

			{
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPA_RESPONSEREQUESTED"], false, APPOINTMENT_RESPONSEREQUESTED); // Переведенное имя, по умолчанию, уникальный ключ
            prop.MAPIPropTag = PR_RESPONSE_REQUESTED;
			}

			{
			// PR_SENSITIVITY with mapiOlSensitivity is set up identically for appointment,
			// contact, journal, mail and task; note has no sensitivity entry.
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPA_SENSITIVITY"], false, APPOINTMENT_SENSITIVITY); // Переведенное имя, по умолчанию, уникальный ключ
            prop.MAPIPropTag = PR_SENSITIVITY;
            prop.MapiSubType = EMapiSubType.mapiOlSensitivity;
			}

			{
			// BusyStatus and MeetingStatus are PT_LONG properties in the appointment set, tagged
			// mapiOlBusyStatus and mapiOlMeetingStatus.
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPA_BUSYSTATUS"], false, APPOINTMENT_BUSYSTATUS); // Переведенное имя, по умолчанию, уникальный ключ
            prop.MAPINamedPropGUID = "{00062002-0000-0000-C000-000000000046}";
            prop.MAPINamedPropID = 0x00008205;
            prop.MAPINamedPropType = PT_LONG;
            prop.MapiSubType = EMapiSubType.mapiOlBusyStatus;
			}

			{
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPA_IMPORTANCE"], false, APPOINTMENT_IMPORTANCE); // Переведенное имя, по умолчанию, уникальный ключ
            prop.MAPIPropTag = PR_IMPORTANCE;
            prop.MapiSubType = EMapiSubType.mapiOlImportance;
			}

			// Added only when Globals.OutlookVersion is at least 10. On older versions the list is
			// one entry shorter, every later entry's 1-based index drops by one, and
			// APPOINTMENT_LABEL_ is missing from GetProperty's map.
			if (Globals.OutlookVersion >= 10)
			{
				CCompareProperty prop = props.Add(Globals.Lang["LID_PROPA_LABEL_"], false, APPOINTMENT_LABEL_); // Переведенное имя, по умолчанию, уникальный ключ
				prop.MAPINamedPropGUID = "{00062002-0000-0000-C000-000000000046}";
				prop.MAPINamedPropID = 0x00008214;
				prop.MAPINamedPropType = PT_LONG;
				prop.MapiSubType = EMapiSubType.mapiOlEventLabelX;
			}

			{
			// Size is not a default for appointments; only mail marks Size as a default.
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPA_SIZE"], false, APPOINTMENT_SIZE); // Переведенное имя, по умолчанию, уникальный ключ
            prop.MAPIPropTag = PR_MESSAGE_SIZE;
			}

			{
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPA_NOAGING"], false, APPOINTMENT_NOAGING); // Переведенное имя, по умолчанию, уникальный ключ
            prop.MAPINamedPropGUID = "{00062008-0000-0000-C000-000000000046}";
            prop.MAPINamedPropID = 0x0000850E;
            prop.MAPINamedPropType = PT_BOOLEAN;
			}

			{
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPA_NETSHOWURL"], false, APPOINTMENT_NETSHOWURL); // Переведенное имя, по умолчанию, уникальный ключ
            prop.MAPINamedPropGUID = "{00062002-0000-0000-C000-000000000046}";
            prop.MAPINamedPropID = 0x00008248;
            prop.MAPINamedPropType = PT_UNICODE;
			}

			{
			// The meeting-status ID 0x00008218 sits in the appointment set next to the label's
			// 0x00008214 and the all-day flag's 0x00008215.
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPA_MEETINGSTATUS"], false, APPOINTMENT_MEETINGSTATUS); // Переведенное имя, по умолчанию, уникальный ключ
            prop.MAPINamedPropGUID = "{00062002-0000-0000-C000-000000000046}";
            prop.MAPINamedPropID = 0x00008218;
            prop.MAPINamedPropType = PT_LONG;
            prop.MapiSubType = EMapiSubType.mapiOlMeetingStatus;
			}

			{
			// MessageClass, LastModificationTime, CreationTime and Size entries exist for all six
			// kinds. Each of them sets only a fixed tag and never any merge settings.
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPA_MESSAGECLASS"], false, APPOINTMENT_MESSAGECLASS); // Переведенное имя, по умолчанию, уникальный ключ
            prop.MAPIPropTag = PR_MESSAGE_CLASS;
			}

			{
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPA_LASTMODIFICATIONTIME"], false, APPOINTMENT_LASTMODIFICATIONTIME); // Переведенное имя, по умолчанию, уникальный ключ
            prop.MAPIPropTag = PR_LAST_MODIFICATION_TIME;
			}

			{
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPA_NETMEETINGAUTOSTART"], false, APPOINTMENT_NETMEETINGAUTOSTART); // Переведенное имя, по умолчанию, уникальный ключ
            prop.MAPINamedPropGUID = "{00062002-0000-0000-C000-000000000046}";
            prop.MAPINamedPropID = 0x00008244;
            prop.MAPINamedPropType = PT_BOOLEAN;
			}

			{
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPA_NETMEETINGDOCPATHNAME"], false, APPOINTMENT_NETMEETINGDOCPATHNAME); // Переведенное имя, по умолчанию, уникальный ключ
            prop.MAPINamedPropGUID = "{00062002-0000-0000-C000-000000000046}";
            prop.MAPINamedPropID = 0x00008247;
            prop.MAPINamedPropType = PT_UNICODE;
			}

			{
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPA_ISONLINEMEETING"], false, APPOINTMENT_ISONLINEMEETING); // Переведенное имя, по умолчанию, уникальный ключ
            prop.MAPINamedPropGUID = "{00062002-0000-0000-C000-000000000046}";
            prop.MAPINamedPropID = 0x00008240;
            prop.MAPINamedPropType = PT_BOOLEAN;
			}

			{
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPA_NETMEETINGTYPE"], false, APPOINTMENT_NETMEETINGTYPE); // Переведенное имя, по умолчанию, уникальный ключ
            prop.MAPINamedPropGUID = "{00062002-0000-0000-C000-000000000046}";
            prop.MAPINamedPropID = 0x00008241;
            prop.MAPINamedPropType = PT_LONG;
            prop.MapiSubType = EMapiSubType.mapiOlNetMeetingType;
			}

			{
			// UnRead reads PR_CONTENT_UNREAD, whose low word 0x0003 is PT_LONG, and tags it
			// mapiOlUnreadX. Every kind except note has this entry.
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPA_UNREAD"], false, APPOINTMENT_UNREAD); // Переведенное имя, по умолчанию, уникальный ключ
            prop.MAPIPropTag = PR_CONTENT_UNREAD;
            prop.MapiSubType = EMapiSubType.mapiOlUnreadX;
			}

			{
			// ReminderOverrideDefault, ReminderPlaySound and ReminderSoundFile use IDs 0x0000851C,
			// 0x0000851E and 0x0000851F in the common set, the same three IDs the task builder
			// uses.
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPA_REMINDEROVERRIDEDEFAULT"], false, APPOINTMENT_REMINDEROVERRIDEDEFAULT); // Переведенное имя, по умолчанию, уникальный ключ
            prop.MAPINamedPropGUID = "{00062008-0000-0000-C000-000000000046}";
            prop.MAPINamedPropID = 0x0000851C;
            prop.MAPINamedPropType = PT_BOOLEAN;
			}

			{
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPA_REMINDERPLAYSOUND"], false, APPOINTMENT_REMINDERPLAYSOUND); // Переведенное имя, по умолчанию, уникальный ключ
            prop.MAPINamedPropGUID = "{00062008-0000-0000-C000-000000000046}";
            prop.MAPINamedPropID = 0x0000851E;
            prop.MAPINamedPropType = PT_BOOLEAN;
			}

			{
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPA_REMINDERSOUNDFILE"], false, APPOINTMENT_REMINDERSOUNDFILE); // Переведенное имя, по умолчанию, уникальный ключ
            prop.MAPINamedPropGUID = "{00062008-0000-0000-C000-000000000046}";
            prop.MAPINamedPropID = 0x0000851F;
            prop.MAPINamedPropType = PT_UNICODE;
			}

			// DebugCheck runs on the finished list, after the last Add, and the same list is then
			// returned. Every builder ends this way.
			props.DebugCheck();
			return props;
		}

		/// <summary>
		/// Builds the contact list. Email1Address, FirstName and LastName are its defaults, while
		/// FullName, though added first, is not. In this list, every entry that sets MergeMode also
		/// sets OOMType and OrderInMergeForm, and no two entries share an OrderInMergeForm value.
		/// The address-part entries set none of the three.
		/// </summary>
		private static CCompareProperties GetContactProperties()
		{
			CCompareProperties props = new CCompareProperties();
			{
			// OrderInMergeForm values do not follow Add order. The name and e-mail fields get 100
			// to 1000 in steps of 100, and the three e-mail addresses and their display names
			// interleave as 200 to 700 even though the Email2 and Email3 display names are added
			// further down.
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPC_FULLNAME"], false, CONTACT_FULLNAME); // Переведенное имя, по умолчанию, уникальный ключ
            prop.MAPIPropTag = PR_DISPLAY_NAME;
            prop.MergeMode = EMergeMode.mrgSingle;
            prop.OOMType = EOomType.oomString;
            prop.OrderInMergeForm = 100;
			}

			{
			// A default read as a named property in the contact set {00062004-…}. That set is used
			// for contact-specific fields such as the e-mail slots, the address blocks, FileAs,
			// WebPage, Journal and User1 to User4.
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPC_EMAIL1ADDRESS"], true, CONTACT_EMAIL1ADDRESS); // Переведенное имя, по умолчанию, уникальный ключ
            prop.MAPINamedPropGUID = "{00062004-0000-0000-C000-000000000046}";
            prop.MAPINamedPropID = 0x00008083;
            prop.MAPINamedPropType = PT_UNICODE;
            prop.MergeMode = EMergeMode.mrgSingle;
            prop.OOMType = EOomType.oomString;
            prop.OrderInMergeForm = 200;
			}

			// Added only when Globals.OutlookVersion is at least 10. The same guard covers the
			// Email2 and Email3 display names and IMAddress, so older versions lose four contact
			// entries and every later index shifts.
			if (Globals.OutlookVersion >= 10)
			{
				CCompareProperty prop = props.Add(Globals.Lang["LID_PROPC_EMAIL1DISPLAYNAME"], false, CONTACT_EMAIL1DISPLAYNAME); // Переведенное имя, по умолчанию, уникальный ключ
				prop.MAPINamedPropGUID = "{00062004-0000-0000-C000-000000000046}";
				prop.MAPINamedPropID = 0x00008080;
            prop.MAPINamedPropType = PT_UNICODE;
				prop.MergeMode = EMergeMode.mrgSingle;
				prop.OOMType = EOomType.oomString;
				prop.OrderInMergeForm = 300;
			}

			{
			// The address types carry no merge settings, so of each e-mail slot only the address
			// and the display name are offered for merging.
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPC_EMAIL1ADDRESSTYPE"], false, CONTACT_EMAIL1ADDRESSTYPE); // Переведенное имя, по умолчанию, уникальный ключ
            prop.MAPINamedPropGUID = "{00062004-0000-0000-C000-000000000046}";
            prop.MAPINamedPropID = 0x00008082;
            prop.MAPINamedPropType = PT_UNICODE;
			}

			{
			// FirstName and LastName are defaults while MiddleName between them is not. Their
			// order values, 800, 900 and 1000, follow the e-mail block's 200 to 700.
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPC_FIRSTNAME"], true, CONTACT_FIRSTNAME); // Переведенное имя, по умолчанию, уникальный ключ
            prop.MAPIPropTag = PR_GIVEN_NAME;
            prop.MergeMode = EMergeMode.mrgSingle;
            prop.OOMType = EOomType.oomString;
            prop.OrderInMergeForm = 800;
			}

			{
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPC_MIDDLENAME"], false, CONTACT_MIDDLENAME); // Переведенное имя, по умолчанию, уникальный ключ
            prop.MAPIPropTag = PR_MIDDLE_NAME;
            prop.MergeMode = EMergeMode.mrgSingle;
            prop.OOMType = EOomType.oomString;
            prop.OrderInMergeForm = 900;
			}

			{
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPC_LASTNAME"], true, CONTACT_LASTNAME); // Переведенное имя, по умолчанию, уникальный ключ
            prop.MAPIPropTag = PR_SURNAME;
            prop.MergeMode = EMergeMode.mrgSingle;
            prop.OOMType = EOomType.oomString;
            prop.OrderInMergeForm = 1000;
			}

			{
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPC_ATTACHMENTS_COUNT"], false, CONTACT_ATTACHMENTS_COUNT); // Переведенное имя, по умолчанию, уникальный ключ
            prop.MAPIPropTag = PR_HASATTACH;
			}

			{
			// Telephone-like fields take order values from 1100 upward, but not in Add order. For
			// example, business fax at 2300 is added before business home page at 1200, and
			// TTY/TDD at 2200 and telex at 2550 are added near the end of the method.
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPC_PRIMARYTELEPHONENUMBER"], false, CONTACT_PRIMARYTELEPHONENUMBER); // Переведенное имя, по умолчанию, уникальный ключ
            prop.MAPIPropTag = PR_PRIMARY_TELEPHONE_NUMBER;
            prop.MergeMode = EMergeMode.mrgSingle;
            prop.OOMType = EOomType.oomString;
            prop.OrderInMergeForm = 1100;
			}

			{
			// The business address parts are separate named properties with no merge settings.
			// Only the whole BusinessAddress entry further down, at order 3420, is merged.
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPC_BUSINESSADDRESSCITY"], false, CONTACT_BUSINESSADDRESSCITY); // Переведенное имя, по умолчанию, уникальный ключ
            prop.MAPINamedPropGUID = "{00062004-0000-0000-C000-000000000046}";
            prop.MAPINamedPropID = 0x00008046;
            prop.MAPINamedPropType = PT_UNICODE;
			}

			{
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPC_BUSINESSADDRESSCOUNTRY"], false, CONTACT_BUSINESSADDRESSCOUNTRY); // Переведенное имя, по умолчанию, уникальный ключ
            prop.MAPINamedPropGUID = "{00062004-0000-0000-C000-000000000046}";
            prop.MAPINamedPropID = 0x00008049;
            prop.MAPINamedPropType = PT_UNICODE;
			}

			{
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPC_BUSINESSADDRESSPOSTOFFICEBOX"], false, CONTACT_BUSINESSADDRESSPOSTOFFICEBOX); // Переведенное имя, по умолчанию, уникальный ключ
            prop.MAPINamedPropGUID = "{00062004-0000-0000-C000-000000000046}";
            prop.MAPINamedPropID = 0x0000804a;
            prop.MAPINamedPropType = PT_UNICODE;
			}

			{
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPC_BUSINESSADDRESSPOSTALCODE"], false, CONTACT_BUSINESSADDRESSPOSTALCODE); // Переведенное имя, по умолчанию, уникальный ключ
            prop.MAPINamedPropGUID = "{00062004-0000-0000-C000-000000000046}";
            prop.MAPINamedPropID = 0x00008048;
            prop.MAPINamedPropType = PT_UNICODE;
			}

			{
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPC_BUSINESSADDRESSSTATE"], false, CONTACT_BUSINESSADDRESSSTATE); // Переведенное имя, по умолчанию, уникальный ключ
            prop.MAPINamedPropGUID = "{00062004-0000-0000-C000-000000000046}";
            prop.MAPINamedPropID = 0x00008047;
            prop.MAPINamedPropType = PT_UNICODE;
			}

			{
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPC_BUSINESSADDRESSSTREET"], false, CONTACT_BUSINESSADDRESSSTREET); // Переведенное имя, по умолчанию, уникальный ключ
            prop.MAPINamedPropGUID = "{00062004-0000-0000-C000-000000000046}";
            prop.MAPINamedPropID = 0x00008045;
            prop.MAPINamedPropType = PT_UNICODE;
			}

			{
			// Fax numbers sit together by order value: business fax 2300, home fax 2400 and other
			// fax 2500, with telex at 2550 after them.
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPC_BUSINESSFAXNUMBER"], false, CONTACT_BUSINESSFAXNUMBER); // Переведенное имя, по умолчанию, уникальный ключ
            prop.MAPIPropTag = PR_BUSINESS_FAX_NUMBER;
            prop.MergeMode = EMergeMode.mrgSingle;
            prop.OOMType = EOomType.oomString;
            prop.OrderInMergeForm = 2300;
			}

			{
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPC_BUSINESSHOMEPAGE"], false, CONTACT_BUSINESSHOMEPAGE); // Переведенное имя, по умолчанию, уникальный ключ
            prop.MAPIPropTag = PR_BUSINESS_HOME_PAGE;
            prop.MergeMode = EMergeMode.mrgSingle;
            prop.OOMType = EOomType.oomString;
            prop.OrderInMergeForm = 1200;
			}

			{
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPC_BUSINESSTELEPHONENUMBER"], false, CONTACT_BUSINESSTELEPHONENUMBER); // Переведенное имя, по умолчанию, уникальный ключ
            prop.MAPIPropTag = PR_BUSINESS_TELEPHONE_NUMBER;
            prop.MergeMode = EMergeMode.mrgSingle;
            prop.OOMType = EOomType.oomString;
            prop.OrderInMergeForm = 1300;
			}

			{
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPC_BUSINESS2TELEPHONENUMBER"], false, CONTACT_BUSINESS2TELEPHONENUMBER); // Переведенное имя, по умолчанию, уникальный ключ
            prop.MAPIPropTag = PR_BUSINESS2_TELEPHONE_NUMBER;
            prop.MergeMode = EMergeMode.mrgSingle;
            prop.OOMType = EOomType.oomString;
            prop.OrderInMergeForm = 1400;
			}

			{
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPC_CALLBACKTELEPHONENUMBER"], false, CONTACT_CALLBACKTELEPHONENUMBER); // Переведенное имя, по умолчанию, уникальный ключ
            prop.MAPIPropTag = PR_CALLBACK_TELEPHONE_NUMBER;
            prop.MergeMode = EMergeMode.mrgSingle;
            prop.OOMType = EOomType.oomString;
            prop.OrderInMergeForm = 1450;
			}

			{
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPC_CARTELEPHONENUMBER"], false, CONTACT_CARTELEPHONENUMBER); // Переведенное имя, по умолчанию, уникальный ключ
            prop.MAPIPropTag = PR_CAR_TELEPHONE_NUMBER;
            prop.MergeMode = EMergeMode.mrgSingle;
            prop.OOMType = EOomType.oomString;
            prop.OrderInMergeForm = 1500;
			}

			{
			// The same "Keywords" named property as the other kinds' Categories. Here it is merged
			// with mrgSingle as a string at order 2700, just before company name at 2800.
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPC_CATEGORIES"], false, CONTACT_CATEGORIES); // Переведенное имя, по умолчанию, уникальный ключ
            prop.MAPINamedPropGUID = "{00020329-0000-0000-C000-000000000046}";
            prop.MAPINamedPropID = "Keywords";
            prop.MAPINamedPropType = PT_MV_TSTRING;
            prop.MergeMode = EMergeMode.mrgSingle;
            prop.OOMType = EOomType.oomString;
            prop.OrderInMergeForm = 2700;
			}

			{
			// CompanyName at 2800 and company main telephone at 1600 are added one after the
			// other, yet they fall far apart by order value.
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPC_COMPANYNAME"], false, CONTACT_COMPANYNAME); // Переведенное имя, по умолчанию, уникальный ключ
            prop.MAPIPropTag = PR_COMPANY_NAME;
            prop.MergeMode = EMergeMode.mrgSingle;
            prop.OOMType = EOomType.oomString;
            prop.OrderInMergeForm = 2800;
			}

			{
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPC_COMPANYMAINTELEPHONENUMBER"], false, CONTACT_COMPANYMAINTELEPHONENUMBER); // Переведенное имя, по умолчанию, уникальный ключ
            prop.MAPIPropTag = PR_COMPANY_MAIN_PHONE_NUMBER;
            prop.MergeMode = EMergeMode.mrgSingle;
            prop.OOMType = EOomType.oomString;
            prop.OrderInMergeForm = 1600;
			}

			{
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPC_COMPUTERNETWORKNAME"], false, CONTACT_COMPUTERNETWORKNAME); // Переведенное имя, по умолчанию, уникальный ключ
            prop.MAPIPropTag = PR_COMPUTER_NETWORK_NAME;
            prop.MergeMode = EMergeMode.mrgSingle;
            prop.OOMType = EOomType.oomString;
            prop.OrderInMergeForm = 2900;
			}

			{
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPC_LINKS"], false, CONTACT_LINKS); // Переведенное имя, по умолчанию, уникальный ключ
            prop.MAPINamedPropGUID = "{00062008-0000-0000-C000-000000000046}";
            prop.MAPINamedPropID = 0x00008586;
            prop.MAPINamedPropType = PT_UNICODE;
			}

			{
			// The mailing address parts (country, state, street, postal code and city) use fixed
			// tags and set no merge settings. The whole MailingAddress entry reads
			// PR_POSTAL_ADDRESS and is merged at order 3410.
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPC_MAILINGADDRESSCOUNTRY"], false, CONTACT_MAILINGADDRESSCOUNTRY); // Переведенное имя, по умолчанию, уникальный ключ
            prop.MAPIPropTag = PR_COUNTRY;
			}

			{
			// CustomerID at 3000 and Department at 3100 continue the run of single-valued string
			// fields that started with CompanyName at 2800.
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPC_CUSTOMERID"], false, CONTACT_CUSTOMERID); // Переведенное имя, по умолчанию, уникальный ключ
            prop.MAPIPropTag = PR_CUSTOMER_ID;
            prop.MergeMode = EMergeMode.mrgSingle;
            prop.OOMType = EOomType.oomString;
            prop.OrderInMergeForm = 3000;
			}

			{
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPC_DEPARTMENT"], false, CONTACT_DEPARTMENT); // Переведенное имя, по умолчанию, уникальный ключ
            prop.MAPIPropTag = PR_DEPARTMENT_NAME;
            prop.MergeMode = EMergeMode.mrgSingle;
            prop.OOMType = EOomType.oomString;
            prop.OrderInMergeForm = 3100;
			}

			{
			// Email2Address gets 400 and Email3Address 600, which leaves 500 and 700 for their
			// display names added just after under the version guard.
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPC_EMAIL2ADDRESS"], false, CONTACT_EMAIL2ADDRESS); // Переведенное имя, по умолчанию, уникальный ключ
            prop.MAPINamedPropGUID = "{00062004-0000-0000-C000-000000000046}";
            prop.MAPINamedPropID = 0x00008093;
            prop.MAPINamedPropType = PT_UNICODE;
            prop.MergeMode = EMergeMode.mrgSingle;
            prop.OOMType = EOomType.oomString;
            prop.OrderInMergeForm = 400;
			}

			{
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPC_EMAIL3ADDRESS"], false, CONTACT_EMAIL3ADDRESS); // Переведенное имя, по умолчанию, уникальный ключ
            prop.MAPINamedPropGUID = "{00062004-0000-0000-C000-000000000046}";
            prop.MAPINamedPropID = 0x000080a3;
            prop.MAPINamedPropType = PT_UNICODE;
            prop.MergeMode = EMergeMode.mrgSingle;
            prop.OOMType = EOomType.oomString;
            prop.OrderInMergeForm = 600;
			}

			// On versions below 10 this entry and the next are skipped. That leaves gaps at 500
			// and 700 in the order values but does not change any other value.
			if (Globals.OutlookVersion >= 10)
			{
				CCompareProperty prop = props.Add(Globals.Lang["LID_PROPC_EMAIL2DISPLAYNAME"], false, CONTACT_EMAIL2DISPLAYNAME); // Переведенное имя, по умолчанию, уникальный ключ
				prop.MAPINamedPropGUID = "{00062004-0000-0000-C000-000000000046}";
				prop.MAPINamedPropID = 0x00008090;
            prop.MAPINamedPropType = PT_UNICODE;
				prop.MergeMode = EMergeMode.mrgSingle;
				prop.OOMType = EOomType.oomString;
				prop.OrderInMergeForm = 500;
			}

			if (Globals.OutlookVersion >= 10)
			{
				CCompareProperty prop = props.Add(Globals.Lang["LID_PROPC_EMAIL3DISPLAYNAME"], false, CONTACT_EMAIL3DISPLAYNAME); // Переведенное имя, по умолчанию, уникальный ключ
				prop.MAPINamedPropGUID = "{00062004-0000-0000-C000-000000000046}";
				prop.MAPINamedPropID = 0x000080a0;
            prop.MAPINamedPropType = PT_UNICODE;
				prop.MergeMode = EMergeMode.mrgSingle;
				prop.OOMType = EOomType.oomString;
				prop.OrderInMergeForm = 700;
			}

			{
			// Like Email1AddressType, the Email2 and Email3 address types have no merge settings.
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPC_EMAIL2ADDRESSTYPE"], false, CONTACT_EMAIL2ADDRESSTYPE); // Переведенное имя, по умолчанию, уникальный ключ
            prop.MAPINamedPropGUID = "{00062004-0000-0000-C000-000000000046}";
            prop.MAPINamedPropID = 0x00008092;
            prop.MAPINamedPropType = PT_UNICODE;
			}

			{
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPC_EMAIL3ADDRESSTYPE"], false, CONTACT_EMAIL3ADDRESSTYPE); // Переведенное имя, по умолчанию, уникальный ключ
            prop.MAPINamedPropGUID = "{00062004-0000-0000-C000-000000000046}";
            prop.MAPINamedPropID = 0x000080a2;
            prop.MAPINamedPropType = PT_UNICODE;
			}

			{
			// FileAs at 3200 follows Department at 3100 and precedes GovernmentIDNumber at 3300.
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPC_FILEAS"], false, CONTACT_FILEAS); // Переведенное имя, по умолчанию, уникальный ключ
            prop.MAPINamedPropGUID = "{00062004-0000-0000-C000-000000000046}";
            prop.MAPINamedPropID = 0x00008005;
            prop.MAPINamedPropType = PT_UNICODE;
            prop.MergeMode = EMergeMode.mrgSingle;
            prop.OOMType = EOomType.oomString;
            prop.OrderInMergeForm = 3200;
			}

			{
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPC_GOVERNMENTIDNUMBER"], false, CONTACT_GOVERNMENTIDNUMBER); // Переведенное имя, по умолчанию, уникальный ключ
            prop.MAPIPropTag = PR_GOVERNMENT_ID_NUMBER;
            prop.MergeMode = EMergeMode.mrgSingle;
            prop.OOMType = EOomType.oomString;
            prop.OrderInMergeForm = 3300;
			}

			{
			// HomeAddress 3400, MailingAddress 3410, BusinessAddress 3420 and OtherAddress 3430
			// form a block of whole-address fields. By order value they sit between
			// GovernmentIDNumber at 3300 and IMAddress at 3500, although they are added in
			// different parts of this method.
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPC_HOMEADDRESS"], false, CONTACT_HOMEADDRESS); // Переведенное имя, по умолчанию, уникальный ключ
            prop.MAPINamedPropGUID = "{00062004-0000-0000-C000-000000000046}";
            prop.MAPINamedPropID = 0x0000801a;
            prop.MAPINamedPropType = PT_UNICODE;
            prop.MergeMode = EMergeMode.mrgSingle;
            prop.OOMType = EOomType.oomString;
            prop.OrderInMergeForm = 3400;
			}

			{
			// The home address parts use fixed tags only and are not merged, like the business,
			// mailing and other address parts.
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPC_HOMEADDRESSCITY"], false, CONTACT_HOMEADDRESSCITY); // Переведенное имя, по умолчанию, уникальный ключ
			prop.MAPIPropTag = PR_HOME_ADDRESS_CITY;
			}

			{
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPC_HOMEADDRESSCOUNTRY"], false, CONTACT_HOMEADDRESSCOUNTRY); // Переведенное имя, по умолчанию, уникальный ключ
			prop.MAPIPropTag = PR_HOME_ADDRESS_COUNTRY;
			}

			{
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPC_HOMEADDRESSPOSTOFFICEBOX"], false, CONTACT_HOMEADDRESSPOSTOFFICEBOX); // Переведенное имя, по умолчанию, уникальный ключ
			prop.MAPIPropTag = PR_HOME_ADDRESS_POST_OFFICE_BOX;
			}

			{
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPC_HOMEADDRESSPOSTALCODE"], false, CONTACT_HOMEADDRESSPOSTALCODE); // Переведенное имя, по умолчанию, уникальный ключ
			prop.MAPIPropTag = PR_HOME_ADDRESS_POSTAL_CODE;
			}

			{
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPC_HOMEADDRESSSTATE"], false, CONTACT_HOMEADDRESSSTATE); // Переведенное имя, по умолчанию, уникальный ключ
			prop.MAPIPropTag = PR_HOME_ADDRESS_STATE_OR_PROVINCE;
			}

			{
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPC_HOMEADDRESSSTREET"], false, CONTACT_HOMEADDRESSSTREET); // Переведенное имя, по умолчанию, уникальный ключ
			prop.MAPIPropTag = PR_HOME_ADDRESS_STREET;
			}

			{
			// Home fax at 2400 and home telephones at 1700 and 1800 are added together but fall
			// into the fax and telephone runs by their order values.
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPC_HOMEFAXNUMBER"], false, CONTACT_HOMEFAXNUMBER); // Переведенное имя, по умолчанию, уникальный ключ
			prop.MAPIPropTag = PR_HOME_FAX_NUMBER;
			prop.MergeMode = EMergeMode.mrgSingle;
			prop.OOMType = EOomType.oomString;
			prop.OrderInMergeForm = 2400;
			}

			{
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPC_HOMETELEPHONENUMBER"], false, CONTACT_HOMETELEPHONENUMBER); // Переведенное имя, по умолчанию, уникальный ключ
			prop.MAPIPropTag = PR_HOME_TELEPHONE_NUMBER;
			prop.MergeMode = EMergeMode.mrgSingle;
			prop.OOMType = EOomType.oomString;
			prop.OrderInMergeForm = 1700;
			}

			{
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPC_HOME2TELEPHONENUMBER"], false, CONTACT_HOME2TELEPHONENUMBER); // Переведенное имя, по умолчанию, уникальный ключ
			prop.MAPIPropTag = PR_HOME2_TELEPHONE_NUMBER;
			prop.MergeMode = EMergeMode.mrgSingle;
			prop.OOMType = EOomType.oomString;
			prop.OrderInMergeForm = 1800;
			}

			// The fourth contact entry under the version guard. When it is skipped,
			// InternetFreeBusyAddress at 3700 becomes the next field after Initials at 3600.
			if (Globals.OutlookVersion >= 10)
			{
				CCompareProperty prop = props.Add(Globals.Lang["LID_PROPC_IMADDRESS"], false, CONTACT_IMADDRESS); // Переведенное имя, по умолчанию, уникальный ключ
				prop.MAPINamedPropGUID = "{00062004-0000-0000-C000-000000000046}";
				prop.MAPINamedPropID = 0x00008062;
            prop.MAPINamedPropType = PT_UNICODE;
				prop.MergeMode = EMergeMode.mrgSingle;
				prop.OOMType = EOomType.oomString;
				prop.OrderInMergeForm = 3500;
			}

			{
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPC_INITIALS"], false, CONTACT_INITIALS); // Переведенное имя, по умолчанию, уникальный ключ
			prop.MAPIPropTag = PR_INITIALS;
			prop.MergeMode = EMergeMode.mrgSingle;
			prop.OOMType = EOomType.oomString;
			prop.OrderInMergeForm = 3600;
			}

			{
			// One of the few contact fields that is both a named property and merged; WebPage,
			// FileAs, the three address blocks and the e-mail fields are the others.
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPC_INTERNETFREEBUSYADDRESS"], false, CONTACT_INTERNETFREEBUSYADDRESS); // Переведенное имя, по умолчанию, уникальный ключ
			prop.MAPINamedPropGUID = "{00062004-0000-0000-C000-000000000046}";
			prop.MAPINamedPropID = 0x000080d8;
            prop.MAPINamedPropType = PT_UNICODE;
			prop.MergeMode = EMergeMode.mrgSingle;
				prop.OOMType = EOomType.oomString;
				prop.OrderInMergeForm = 3700;
			}

			{
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPC_ISDNNUMBER"], false, CONTACT_ISDNNUMBER); // Переведенное имя, по умолчанию, уникальный ключ
			prop.MAPIPropTag = PR_ISDN_NUMBER;
			prop.MergeMode = EMergeMode.mrgSingle;
				prop.OOMType = EOomType.oomString;
				prop.OrderInMergeForm = 3800;
			}

			{
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPC_JOBTITLE"], false, CONTACT_JOBTITLE); // Переведенное имя, по умолчанию, уникальный ключ
			prop.MAPIPropTag = PR_TITLE;
			prop.MergeMode = EMergeMode.mrgSingle;
			prop.OOMType = EOomType.oomString;
				prop.OrderInMergeForm = 3900;
			}

			{
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPC_LANGUAGE"], false, CONTACT_LANGUAGE); // Переведенное имя, по умолчанию, уникальный ключ
			prop.MAPIPropTag = PR_LANGUAGE;
			prop.MergeMode = EMergeMode.mrgSingle;
			prop.OOMType = EOomType.oomString;
				prop.OrderInMergeForm = 4000;
			}

			{
			// The _Location entry reads PR_LOCATION and, unlike the contact text fields around it,
			// has no merge settings.
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPC_LOCATION_"], false, CONTACT_LOCATION_); // Переведенное имя, по умолчанию, уникальный ключ
			prop.MAPIPropTag = PR_LOCATION;
			}

			{
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPC_MANAGERNAME"], false, CONTACT_MANAGERNAME); // Переведенное имя, по умолчанию, уникальный ключ
			prop.MAPIPropTag = PR_MANAGER_NAME;
			prop.MergeMode = EMergeMode.mrgSingle;
			prop.OOMType = EOomType.oomString;
				prop.OrderInMergeForm = 4100;
			}

			{
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPC_MILEAGE"], false, CONTACT_MILEAGE); // Переведенное имя, по умолчанию, уникальный ключ
            prop.MAPINamedPropGUID = "{00062008-0000-0000-C000-000000000046}";
            prop.MAPINamedPropID = 0x00008534;
            prop.MAPINamedPropType = PT_UNICODE;
			}

			{
			// Mobile at 1900, other telephone at 2000, pager at 2010 and radio at 2100 continue
			// the telephone run in order value, although the builder adds them between other
			// fields.
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPC_MOBILETELEPHONENUMBER"], false, CONTACT_MOBILETELEPHONENUMBER); // Переведенное имя, по умолчанию, уникальный ключ
			prop.MAPIPropTag = PR_MOBILE_TELEPHONE_NUMBER;
			prop.MergeMode = EMergeMode.mrgSingle;
			prop.OOMType = EOomType.oomString;
			prop.OrderInMergeForm = 1900;
			}

			{
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPC_NICKNAME"], false, CONTACT_NICKNAME); // Переведенное имя, по умолчанию, уникальный ключ
			prop.MAPIPropTag = PR_NICKNAME;
			prop.MergeMode = EMergeMode.mrgSingle;
			prop.OOMType = EOomType.oomString;
				prop.OrderInMergeForm = 4200;
			}

			{
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPC_OFFICELOCATION"], false, CONTACT_OFFICELOCATION); // Переведенное имя, по умолчанию, уникальный ключ
			prop.MAPIPropTag = PR_OFFICE_LOCATION;
			prop.MergeMode = EMergeMode.mrgSingle;
			prop.OOMType = EOomType.oomString;
				prop.OrderInMergeForm = 4300;
			}

			{
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPC_ORGANIZATIONALIDNUMBER"], false, CONTACT_ORGANIZATIONALIDNUMBER); // Переведенное имя, по умолчанию, уникальный ключ
			prop.MAPIPropTag = PR_ORGANIZATIONAL_ID_NUMBER;
			prop.MergeMode = EMergeMode.mrgSingle;
			prop.OOMType = EOomType.oomString;
				prop.OrderInMergeForm = 4400;
			}

			{
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPC_MAILINGADDRESS"], false, CONTACT_MAILINGADDRESS); // Переведенное имя, по умолчанию, уникальный ключ
			prop.MAPIPropTag = PR_POSTAL_ADDRESS;
			prop.MergeMode = EMergeMode.mrgSingle;
			prop.OOMType = EOomType.oomString;
				prop.OrderInMergeForm = 3410;
			}

			{
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPC_BUSINESSADDRESS"], false, CONTACT_BUSINESSADDRESS); // Переведенное имя, по умолчанию, уникальный ключ
			prop.MAPINamedPropGUID = "{00062004-0000-0000-C000-000000000046}";
			prop.MAPINamedPropID = 0x0000801b;
            prop.MAPINamedPropType = PT_UNICODE;
			prop.MergeMode = EMergeMode.mrgSingle;
			prop.OOMType = EOomType.oomString;
				prop.OrderInMergeForm = 3420;
			}

			{
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPC_OTHERADDRESS"], false, CONTACT_OTHERADDRESS); // Переведенное имя, по умолчанию, уникальный ключ
			prop.MAPINamedPropGUID = "{00062004-0000-0000-C000-000000000046}";
			prop.MAPINamedPropID = 0x0000801c;
            prop.MAPINamedPropType = PT_UNICODE;
			prop.MergeMode = EMergeMode.mrgSingle;
			prop.OOMType = EOomType.oomString;
				prop.OrderInMergeForm = 3430;
			}

			{
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPC_OTHERADDRESSCITY"], false, CONTACT_OTHERADDRESSCITY); // Переведенное имя, по умолчанию, уникальный ключ
			prop.MAPIPropTag = PR_OTHER_ADDRESS_CITY;
			}

			{
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPC_OTHERADDRESSCOUNTRY"], false, CONTACT_OTHERADDRESSCOUNTRY); // Переведенное имя, по умолчанию, уникальный ключ
			prop.MAPIPropTag = PR_OTHER_ADDRESS_COUNTRY;
			}

			{
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPC_OTHERADDRESSPOSTOFFICEBOX"], false, CONTACT_OTHERADDRESSPOSTOFFICEBOX); // Переведенное имя, по умолчанию, уникальный ключ
			prop.MAPIPropTag = PR_OTHER_ADDRESS_POST_OFFICE_BOX;
			}

			{
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPC_OTHERADDRESSPOSTALCODE"], false, CONTACT_OTHERADDRESSPOSTALCODE); // Переведенное имя, по умолчанию, уникальный ключ
			prop.MAPIPropTag = PR_OTHER_ADDRESS_POSTAL_CODE;
			}

			{
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPC_OTHERADDRESSSTATE"], false, CONTACT_OTHERADDRESSSTATE); // Переведенное имя, по умолчанию, уникальный ключ
			prop.MAPIPropTag = PR_OTHER_ADDRESS_STATE_OR_PROVINCE;
			}

			{
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPC_OTHERADDRESSSTREET"], false, CONTACT_OTHERADDRESSSTREET); // Переведенное имя, по умолчанию, уникальный ключ
			prop.MAPIPropTag = PR_OTHER_ADDRESS_STREET;
			}

			{
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPC_OTHERFAXNUMBER"], false, CONTACT_OTHERFAXNUMBER); // Переведенное имя, по умолчанию, уникальный ключ
			prop.MAPIPropTag = PR_PRIMARY_FAX_NUMBER;
			prop.MergeMode = EMergeMode.mrgSingle;
			prop.OOMType = EOomType.oomString;
			prop.OrderInMergeForm = 2500;
			}

			{
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPC_OTHERTELEPHONENUMBER"], false, CONTACT_OTHERTELEPHONENUMBER); // Переведенное имя, по умолчанию, уникальный ключ
			prop.MAPIPropTag = PR_OTHER_TELEPHONE_NUMBER;
			prop.MergeMode = EMergeMode.mrgSingle;
			prop.OOMType = EOomType.oomString;
			prop.OrderInMergeForm = 2000;
			}

			{
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPC_PAGERNUMBER"], false, CONTACT_PAGERNUMBER); // Переведенное имя, по умолчанию, уникальный ключ
			prop.MAPIPropTag = PR_PAGER_TELEPHONE_NUMBER;
			prop.MergeMode = EMergeMode.mrgSingle;
			prop.OOMType = EOomType.oomString;
			prop.OrderInMergeForm = 2010;
			}

			{
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPC_PERSONALHOMEPAGE"], false, CONTACT_PERSONALHOMEPAGE); // Переведенное имя, по умолчанию, уникальный ключ
			prop.MAPIPropTag = PR_PERSONAL_HOME_PAGE;
			prop.MergeMode = EMergeMode.mrgSingle;
			prop.OOMType = EOomType.oomString;
				prop.OrderInMergeForm = 4900;
			}

			{
			// Sensitivity for contacts has the same tag and subtype as in appointment, journal,
			// mail and task, and no merge settings.
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPC_SENSITIVITY"], false, CONTACT_SENSITIVITY); // Переведенное имя, по умолчанию, уникальный ключ
			prop.MAPIPropTag = PR_SENSITIVITY;
            prop.MapiSubType = EMapiSubType.mapiOlSensitivity;
			}

			{
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPC_PROFESSION"], false, CONTACT_PROFESSION); // Переведенное имя, по умолчанию, уникальный ключ
			prop.MAPIPropTag = PR_PROFESSION;
			prop.MergeMode = EMergeMode.mrgSingle;
			prop.OOMType = EOomType.oomString;
				prop.OrderInMergeForm = 5000;
			}

			{
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPC_RADIOTELEPHONENUMBER"], false, CONTACT_RADIOTELEPHONENUMBER); // Переведенное имя, по умолчанию, уникальный ключ
			prop.MAPIPropTag = PR_RADIO_TELEPHONE_NUMBER;
			prop.MergeMode = EMergeMode.mrgSingle;
			prop.OOMType = EOomType.oomString;
			prop.OrderInMergeForm = 2100;
			}

			{
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPC_MAILINGADDRESSSTATE"], false, CONTACT_MAILINGADDRESSSTATE); // Переведенное имя, по умолчанию, уникальный ключ
			prop.MAPIPropTag = PR_STATE_OR_PROVINCE;
			}

			{
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPC_MAILINGADDRESSSTREET"], false, CONTACT_MAILINGADDRESSSTREET); // Переведенное имя, по умолчанию, уникальный ключ
			prop.MAPIPropTag = PR_STREET_ADDRESS;
			}

			{
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPC_MAILINGADDRESSPOSTALCODE"], false, CONTACT_MAILINGADDRESSPOSTALCODE); // Переведенное имя, по умолчанию, уникальный ключ
			prop.MAPIPropTag = PR_POSTAL_CODE;
			}

			{
			// The assistant name at 5100 and assistant telephone at 5200 start the run of personal
			// fields that ends with Body at 6600.
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPC_ASSISTANTNAME"], false, CONTACT_ASSISTANTNAME); // Переведенное имя, по умолчанию, уникальный ключ
			prop.MAPIPropTag = PR_ASSISTANT;
			prop.MergeMode = EMergeMode.mrgSingle;
			prop.OOMType = EOomType.oomString;
				prop.OrderInMergeForm = 5100;
			}

			{
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPC_ASSISTANTTELEPHONENUMBER"], false, CONTACT_ASSISTANTTELEPHONENUMBER); // Переведенное имя, по умолчанию, уникальный ключ
			prop.MAPIPropTag = PR_ASSISTANT_TELEPHONE_NUMBER;
			prop.MergeMode = EMergeMode.mrgSingle;
			prop.OOMType = EOomType.oomString;
				prop.OrderInMergeForm = 5200;
			}

			{
			// Anniversary and Birthday are the only contact fields merged as oomDate, at 5300 and
			// 5700. Their tags end in 0x0040, PT_SYSTIME.
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPC_ANNIVERSARY"], false, CONTACT_ANNIVERSARY); // Переведенное имя, по умолчанию, уникальный ключ
			prop.MAPIPropTag = PR_WEDDING_ANNIVERSARY;
			prop.MergeMode = EMergeMode.mrgSingle;
			prop.OOMType = EOomType.oomDate;
				prop.OrderInMergeForm = 5300;
			}

			{
			// Contact key names do not always match the tag names: Suffix reads PR_GENERATION and
			// Title reads PR_DISPLAY_NAME_PREFIX, while JobTitle reads PR_TITLE. When changing one
			// of these fields, look it up by key, not by tag name.
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPC_SUFFIX"], false, CONTACT_SUFFIX); // Переведенное имя, по умолчанию, уникальный ключ
			prop.MAPIPropTag = PR_GENERATION;
			prop.MergeMode = EMergeMode.mrgSingle;
			prop.OOMType = EOomType.oomString;
				prop.OrderInMergeForm = 5400;
			}

			{
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPC_TITLE"], false, CONTACT_TITLE); // Переведенное имя, по умолчанию, уникальный ключ
			prop.MAPIPropTag = PR_DISPLAY_NAME_PREFIX;
			prop.MergeMode = EMergeMode.mrgSingle;
			prop.OOMType = EOomType.oomString;
				prop.OrderInMergeForm = 5500;
			}

			{
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPC_ACCOUNT"], false, CONTACT_ACCOUNT); // Переведенное имя, по умолчанию, уникальный ключ
			prop.MAPIPropTag = PR_ACCOUNT;
			prop.MergeMode = EMergeMode.mrgSingle;
			prop.OOMType = EOomType.oomString;
				prop.OrderInMergeForm = 5600;
			}

			{
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPC_BILLINGINFORMATION"], false, CONTACT_BILLINGINFORMATION); // Переведенное имя, по умолчанию, уникальный ключ
            prop.MAPINamedPropGUID = "{00062008-0000-0000-C000-000000000046}";
            prop.MAPINamedPropID = 0x00008535;
            prop.MAPINamedPropType = PT_UNICODE;
			}

			{
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPC_BIRTHDAY"], false, CONTACT_BIRTHDAY); // Переведенное имя, по умолчанию, уникальный ключ
			prop.MAPIPropTag = PR_BIRTHDAY;
			prop.MergeMode = EMergeMode.mrgSingle;
			prop.OOMType = EOomType.oomDate;
				prop.OrderInMergeForm = 5700;
			}

			{
			// Children reads the multi-valued PR_CHILDRENS_NAMES, yet it is merged as a single
			// string at 5800.
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPC_CHILDREN"], false, CONTACT_CHILDREN); // Переведенное имя, по умолчанию, уникальный ключ
			prop.MAPIPropTag = PR_CHILDRENS_NAMES;
			prop.MergeMode = EMergeMode.mrgSingle;
			prop.OOMType = EOomType.oomString;
				prop.OrderInMergeForm = 5800;
			}

			{
			// Mailing city reads PR_LOCALITY and, like the other mailing parts, has no merge
			// settings.
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPC_MAILINGADDRESSCITY"], false, CONTACT_MAILINGADDRESSCITY); // Переведенное имя, по умолчанию, уникальный ключ
			prop.MAPIPropTag = PR_LOCALITY;
			}

			{
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPC_CREATIONTIME"], false, CONTACT_CREATIONTIME); // Переведенное имя, по умолчанию, уникальный ключ
			prop.MAPIPropTag = PR_CREATION_TIME;
			}

			{
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPC_FOLLOWUPFLAG_"], false, CONTACT_FOLLOWUPFLAG_); // Переведенное имя, по умолчанию, уникальный ключ
            prop.MAPINamedPropGUID = "{00062008-0000-0000-C000-000000000046}";
            prop.MAPINamedPropID = 0x00008530;
            prop.MAPINamedPropType = PT_UNICODE;
			}

			{
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPC_FTPSITE"], false, CONTACT_FTPSITE); // Переведенное имя, по умолчанию, уникальный ключ
			prop.MAPIPropTag = PR_FTP_SITE;
			prop.MergeMode = EMergeMode.mrgSingle;
			prop.OOMType = EOomType.oomString;
				prop.OrderInMergeForm = 5900;
			}

			{
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPC_HOBBY"], false, CONTACT_HOBBY); // Переведенное имя, по умолчанию, уникальный ключ
			prop.MAPIPropTag = PR_HOBBIES;
			prop.MergeMode = EMergeMode.mrgSingle;
			prop.OOMType = EOomType.oomString;
				prop.OrderInMergeForm = 6000;
			}

			{
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPC_WEBPAGE"], false, CONTACT_WEBPAGE); // Переведенное имя, по умолчанию, уникальный ключ
			prop.MAPINamedPropGUID = "{00062004-0000-0000-C000-000000000046}";
			prop.MAPINamedPropID = 0x0000802b;
            prop.MAPINamedPropType = PT_UNICODE;
			prop.MergeMode = EMergeMode.mrgSingle;
			prop.OOMType = EOomType.oomString;
				prop.OrderInMergeForm = 6100;
			}

			{
			// User1 to User4 are consecutive IDs 0x0000804f to 0x00008052 in the contact set, read
			// as Unicode strings and not merged.
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPC_USER1"], false, CONTACT_USER1); // Переведенное имя, по умолчанию, уникальный ключ
			prop.MAPINamedPropGUID = "{00062004-0000-0000-C000-000000000046}";
			prop.MAPINamedPropID = 0x0000804f;
            prop.MAPINamedPropType = PT_UNICODE;
			}

			{
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPC_USER2"], false, CONTACT_USER2); // Переведенное имя, по умолчанию, уникальный ключ
			prop.MAPINamedPropGUID = "{00062004-0000-0000-C000-000000000046}";
			prop.MAPINamedPropID = 0x00008050;
            prop.MAPINamedPropType = PT_UNICODE;
			}

			{
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPC_USER3"], false, CONTACT_USER3); // Переведенное имя, по умолчанию, уникальный ключ
			prop.MAPINamedPropGUID = "{00062004-0000-0000-C000-000000000046}";
			prop.MAPINamedPropID = 0x00008051;
            prop.MAPINamedPropType = PT_UNICODE;
			}

			{
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPC_USER4"], false, CONTACT_USER4); // Переведенное имя, по умолчанию, уникальный ключ
			prop.MAPINamedPropGUID = "{00062004-0000-0000-C000-000000000046}";
			prop.MAPINamedPropID = 0x00008052;
            prop.MAPINamedPropType = PT_UNICODE;
			}

			{
			// Telex at 2550 sits between other fax at 2500 and the 2700 Categories value, although
			// it is added near the end of the method.
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPC_TELEXNUMBER"], false, CONTACT_TELEXNUMBER); // Переведенное имя, по умолчанию, уникальный ключ
			prop.MAPIPropTag = PR_TELEX_NUMBER;
			prop.MergeMode = EMergeMode.mrgSingle;
			prop.OOMType = EOomType.oomString;
			prop.OrderInMergeForm = 2550;
			}

			{
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPC_TTYTDDTELEPHONENUMBER"], false, CONTACT_TTYTDDTELEPHONENUMBER); // Переведенное имя, по умолчанию, уникальный ключ
			prop.MAPIPropTag = PR_TTYTDD_PHONE_NUMBER;
			prop.MergeMode = EMergeMode.mrgSingle;
			prop.OOMType = EOomType.oomString;
			prop.OrderInMergeForm = 2200;
			}

			{
			// Subject and Body are the only contact fields merged with mrgMulti; every other
			// merged contact field uses mrgSingle.
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPC_SUBJECT"], false, CONTACT_SUBJECT); // Переведенное имя, по умолчанию, уникальный ключ
			prop.MAPIPropTag = PR_SUBJECT;
			prop.MergeMode = EMergeMode.mrgMulti;
			prop.OOMType = EOomType.oomString;
				prop.OrderInMergeForm = 6300;
			}

			{
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPC_SIZE"], false, CONTACT_SIZE); // Переведенное имя, по умолчанию, уникальный ключ
            prop.MAPIPropTag = PR_MESSAGE_SIZE;
			}

			{
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPC_SPOUSE"], false, CONTACT_SPOUSE); // Переведенное имя, по умолчанию, уникальный ключ
			prop.MAPIPropTag = PR_SPOUSE_NAME;
			prop.MergeMode = EMergeMode.mrgSingle;
			prop.OOMType = EOomType.oomString;
				prop.OrderInMergeForm = 6400;
			}

			{
			// _Reminder and _ReminderTime use the common-set IDs 0x00008503 and 0x00008502. Task
			// uses the same two IDs for ReminderSet and ReminderTime, and appointment uses
			// 0x00008503 for its ReminderSet.
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPC_REMINDER_"], false, CONTACT_REMINDER_); // Переведенное имя, по умолчанию, уникальный ключ
            prop.MAPINamedPropGUID = "{00062008-0000-0000-C000-000000000046}";
            prop.MAPINamedPropID = 0x00008503;
            prop.MAPINamedPropType = PT_BOOLEAN;
			}

			{
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPC_REMINDERTIME_"], false, CONTACT_REMINDERTIME_); // Переведенное имя, по умолчанию, уникальный ключ
            prop.MAPINamedPropGUID = "{00062008-0000-0000-C000-000000000046}";
            prop.MAPINamedPropID = 0x00008502;
            prop.MAPINamedPropType = PT_SYSTIME;
			}

			{
			// Journal is a PT_BOOLEAN named property in the contact set with no merge settings; it
			// is unrelated to the journal item kind's keys.
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPC_JOURNAL"], false, CONTACT_JOURNAL); // Переведенное имя, по умолчанию, уникальный ключ
			prop.MAPINamedPropGUID = "{00062004-0000-0000-C000-000000000046}";
			prop.MAPINamedPropID = 0x00008025;
            prop.MAPINamedPropType = PT_BOOLEAN;
			}

			{
			// Gender is the only contact field merged with OOMType oomOlGender, and it also has
			// MapiSubType mapiOlGender.
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPC_GENDER"], false, CONTACT_GENDER); // Переведенное имя, по умолчанию, уникальный ключ
			prop.MAPIPropTag = PR_GENDER;
			prop.MergeMode = EMergeMode.mrgSingle;
			prop.OOMType = EOomType.oomOlGender;
            prop.MapiSubType = EMapiSubType.mapiOlGender;
				prop.OrderInMergeForm = 6500;
			}

			{
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPC_MESSAGECLASS"], false, CONTACT_MESSAGECLASS); // Переведенное имя, по умолчанию, уникальный ключ
			prop.MAPIPropTag = PR_MESSAGE_CLASS;
			}

			{
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPC_LASTMODIFICATIONTIME"], false, CONTACT_LASTMODIFICATIONTIME); // Переведенное имя, по умолчанию, уникальный ключ
			prop.MAPIPropTag = PR_LAST_MODIFICATION_TIME;
			}

			{
			// Body is the last merged contact field and, at 6600, has the highest order value in
			// this list. It uses the same PR_BODY and IStream setup as every other kind.
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPC_BODY"], false, CONTACT_BODY); // Переведенное имя, по умолчанию, уникальный ключ
			prop.MAPIPropTag = PR_BODY;
				prop.MAPIInterface = IID_IStream;
			prop.MergeMode = EMergeMode.mrgMulti;
			prop.OOMType = EOomType.oomString;
				prop.OrderInMergeForm = 6600;
			}

			{
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPC_UNREAD"], false, CONTACT_UNREAD); // Переведенное имя, по умолчанию, уникальный ключ
			prop.MAPIPropTag = PR_CONTENT_UNREAD;
            prop.MapiSubType = EMapiSubType.mapiOlUnreadX;
			}

			{
			// ReferredBy, the last contact entry, reads PR_PREFERRED_BY_NAME and has no merge
			// settings.
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPC_REFERREDBY"], false, CONTACT_REFERREDBY); // Переведенное имя, по умолчанию, уникальный ключ
			prop.MAPIPropTag = PR_PREFERRED_BY_NAME;
			}

			props.DebugCheck();
			return props;
		}

		/// <summary>
		/// Builds the journal list. Subject and Body are its defaults, and no entry sets MergeMode,
		/// OOMType or OrderInMergeForm.
		/// </summary>
		private static CCompareProperties GetJournalProperties()
		{
			CCompareProperties props = new CCompareProperties();

			{
			// A default that reads PR_SUBJECT with no merge settings, unlike the appointment,
			// contact, mail and task Subject entries.
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPJ_SUBJECT"], true, JOURNAL_SUBJECT); // Переведенное имя, по умолчанию, уникальный ключ
			prop.MAPIPropTag = PR_SUBJECT;
			}

			{
				// A default body that reads PR_BODY through IStream. Journal and note are the only
				// kinds whose Body is a default without merge settings.
				CCompareProperty prop = props.Add(Globals.Lang["LID_PROPJ_BODY"], true, JOURNAL_BODY); // Переведенное имя, по умолчанию, уникальный ключ
				prop.MAPIPropTag = PR_BODY;
				prop.MAPIInterface = IID_IStream;
			}

			{
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPJ_TYPE"], false, JOURNAL_TYPE); // Переведенное имя, по умолчанию, уникальный ключ
            // The journal-specific fields (type, start, duration and end) use the journal set
            // {0006200A-…}. The fields shared with other kinds, such as links, billing, mileage
            // and companies, use the common set.
            prop.MAPINamedPropGUID = "{0006200A-0000-0000-C000-000000000046}";
            prop.MAPINamedPropID = 0x00008712;
            prop.MAPINamedPropType = PT_UNICODE;
			}

			{
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPJ_START"], false, JOURNAL_START); // Переведенное имя, по умолчанию, уникальный ключ
            prop.MAPINamedPropGUID = "{0006200A-0000-0000-C000-000000000046}";
            prop.MAPINamedPropID = 0x00008706;
            prop.MAPINamedPropType = PT_SYSTIME;
			}

			{
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPJ_DURATION"], false, JOURNAL_DURATION); // Переведенное имя, по умолчанию, уникальный ключ
            prop.MAPINamedPropGUID = "{0006200A-0000-0000-C000-000000000046}";
            prop.MAPINamedPropID = 0x00008707;
            prop.MAPINamedPropType = PT_LONG;
			}

			{
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPJ_END"], false, JOURNAL_END); // Переведенное имя, по умолчанию, уникальный ключ
            prop.MAPINamedPropGUID = "{0006200A-0000-0000-C000-000000000046}";
            prop.MAPINamedPropID = 0x00008708;
            prop.MAPINamedPropType = PT_SYSTIME;
			}

			{
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPJ_LINKS"], false, JOURNAL_LINKS); // Переведенное имя, по умолчанию, уникальный ключ
            prop.MAPINamedPropGUID = "{00062008-0000-0000-C000-000000000046}";
            prop.MAPINamedPropID = 0x00008586;
            prop.MAPINamedPropType = PT_UNICODE;
			}

			{
			// The same Categories named property as the other kinds, but here it has no merge
			// settings, as in mail and note.
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPJ_CATEGORIES"], false, JOURNAL_CATEGORIES); // Переведенное имя, по умолчанию, уникальный ключ
            prop.MAPINamedPropGUID = "{00020329-0000-0000-C000-000000000046}";
            prop.MAPINamedPropID = "Keywords";
            prop.MAPINamedPropType = PT_MV_TSTRING;
			}

			{
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPJ_ATTACHMENTS_COUNT"], false, JOURNAL_ATTACHMENTS_COUNT); // Переведенное имя, по умолчанию, уникальный ключ
            prop.MAPIPropTag = PR_HASATTACH;
			}

			{
			// Companies is multi-valued (PT_MV_UNICODE) and shares its GUID and ID 0x00008539 with
			// the task Companies entry. Only the task entry is merged.
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPJ_COMPANIES"], false, JOURNAL_COMPANIES); // Переведенное имя, по умолчанию, уникальный ключ
            prop.MAPINamedPropGUID = "{00062008-0000-0000-C000-000000000046}";
            prop.MAPINamedPropID = 0x00008539;
            prop.MAPINamedPropType = PT_MV_UNICODE;
			}

			{
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPJ_CREATIONTIME"], false, JOURNAL_CREATIONTIME); // Переведенное имя, по умолчанию, уникальный ключ
            prop.MAPIPropTag = PR_CREATION_TIME;
			}

			{
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPJ_LASTMODIFICATIONTIME"], false, JOURNAL_LASTMODIFICATIONTIME); // Переведенное имя, по умолчанию, уникальный ключ
            prop.MAPIPropTag = PR_LAST_MODIFICATION_TIME;
			}

			{
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPJ_SIZE"], false, JOURNAL_SIZE); // Переведенное имя, по умолчанию, уникальный ключ
            prop.MAPIPropTag = PR_MESSAGE_SIZE;
			}

			{
			// Sensitivity and UnRead are set up as in the other kinds, each with its MapiSubType.
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPJ_SENSITIVITY"], false, JOURNAL_SENSITIVITY); // Переведенное имя, по умолчанию, уникальный ключ
			prop.MAPIPropTag = PR_SENSITIVITY;
            prop.MapiSubType = EMapiSubType.mapiOlSensitivity;
			}

			{
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPJ_BILLINGINFORMATION"], false, JOURNAL_BILLINGINFORMATION); // Переведенное имя, по умолчанию, уникальный ключ
            prop.MAPINamedPropGUID = "{00062008-0000-0000-C000-000000000046}";
            prop.MAPINamedPropID = 0x00008535;
            prop.MAPINamedPropType = PT_UNICODE;
			}

			{
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPJ_NOAGING"], false, JOURNAL_NOAGING); // Переведенное имя, по умолчанию, уникальный ключ
            prop.MAPINamedPropGUID = "{00062008-0000-0000-C000-000000000046}";
            prop.MAPINamedPropID = 0x0000850E;
            prop.MAPINamedPropType = PT_BOOLEAN;
			}

			{
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPJ_MESSAGECLASS"], false, JOURNAL_MESSAGECLASS); // Переведенное имя, по умолчанию, уникальный ключ
            prop.MAPIPropTag = PR_MESSAGE_CLASS;
			}

			{
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPJ_MILEAGE"], false, JOURNAL_MILEAGE); // Переведенное имя, по умолчанию, уникальный ключ
            prop.MAPINamedPropGUID = "{00062008-0000-0000-C000-000000000046}";
            prop.MAPINamedPropID = 0x00008534;
            prop.MAPINamedPropType = PT_UNICODE;
			}

			{
			// UnRead reads PR_CONTENT_UNREAD with mapiOlUnreadX, the same setup as in appointment,
			// contact, mail and task.
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPJ_UNREAD"], false, JOURNAL_UNREAD); // Переведенное имя, по умолчанию, уникальный ключ
            prop.MAPIPropTag = PR_CONTENT_UNREAD;
            prop.MapiSubType = EMapiSubType.mapiOlUnreadX;
			}

			// Same closing DebugCheck as the other builders, run on the complete journal list.
			props.DebugCheck();
			return props;
		}

		/// <summary>
		/// Builds the mail list. Its defaults are ConversationTopic, SentOnBehalfOfName and Size,
		/// not Subject or Body, so GetProperties with bOnlyDefaults keeps just those three for
		/// mail.
		/// </summary>
		private static CCompareProperties GetMailProperties()
		{
			CCompareProperties props = new CCompareProperties();

			{
			// Body, Subject, To, CC and BCC are the only mail entries with merge settings, all
			// mrgMulti with oomString. Mail sets no OrderInMergeForm.
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPM_BODY"], false, MAIL_BODY); // Переведенное имя, по умолчанию, уникальный ключ
			prop.MAPIPropTag = PR_BODY;
				prop.MAPIInterface = IID_IStream;
			prop.MergeMode = EMergeMode.mrgMulti;
			prop.OOMType = EOomType.oomString;
			}

			{
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPM_SUBJECT"], false, MAIL_SUBJECT); // Переведенное имя, по умолчанию, уникальный ключ
			prop.MAPIPropTag = PR_SUBJECT;
            prop.MergeMode = EMergeMode.mrgMulti;
            prop.OOMType = EOomType.oomString;
            }

			{
			// ConversationTopic is a default for mail only; the appointment and task entries with
			// the same tag are not defaults.
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPM_CONVERSATIONTOPIC"], true, MAIL_CONVERSATIONTOPIC); // Переведенное имя, по умолчанию, уникальный ключ
			prop.MAPIPropTag = PR_CONVERSATION_TOPIC;
			}

			{
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPM_SENDEREMAILADDRESS"], false, MAIL_SENDEREMAILADDRESS); // Переведенное имя, по умолчанию, уникальный ключ
			prop.MAPIPropTag = PR_SENT_REPRESENTING_EMAIL_ADDRESS;
			}

			{
			// A default that reads the sent-representing name. The sender address entry above
			// reads the matching sent-representing e-mail address tag but is not a default.
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPM_SENTONBEHALFOFNAME"], true, MAIL_SENTONBEHALFOFNAME); // Переведенное имя, по умолчанию, уникальный ключ
			prop.MAPIPropTag = PR_SENT_REPRESENTING_NAME;
			}

			{
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPM_TO"], false, MAIL_TO); // Переведенное имя, по умолчанию, уникальный ключ
			prop.MAPIPropTag = PR_DISPLAY_TO;
            prop.MergeMode = EMergeMode.mrgMulti;
            prop.OOMType = EOomType.oomString;
            }

			{
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPM_CC"], false, MAIL_CC); // Переведенное имя, по умолчанию, уникальный ключ
			prop.MAPIPropTag = PR_DISPLAY_CC;
            prop.MergeMode = EMergeMode.mrgMulti;
            prop.OOMType = EOomType.oomString;
            }

			{
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPM_BCC"], false, MAIL_BCC); // Переведенное имя, по умолчанию, уникальный ключ
			prop.MAPIPropTag = PR_DISPLAY_BCC;
            prop.MergeMode = EMergeMode.mrgMulti;
            prop.OOMType = EOomType.oomString;
            }

			{
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPM_IMPORTANCE"], false, MAIL_IMPORTANCE); // Переведенное имя, по умолчанию, уникальный ключ
			prop.MAPIPropTag = PR_IMPORTANCE;
            prop.MapiSubType = EMapiSubType.mapiOlImportance;
			}

			{
			// The _InternetHeaders entry reads PR_TRANSPORT_MESSAGE_HEADERS and has no merge
			// settings.
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPM_INTERNETHEADERS_"], false, MAIL_INTERNETHEADERS_); // Переведенное имя, по умолчанию, уникальный ключ
			prop.MAPIPropTag = PR_TRANSPORT_MESSAGE_HEADERS;
			}

			{
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPM_ATTACHMENTS_COUNT"], false, MAIL_ATTACHMENTS_COUNT); // Переведенное имя, по умолчанию, уникальный ключ
			prop.MAPIPropTag = PR_HASATTACH;
			}

			{
			// SentOn and ApproxSentOn read the same PR_CLIENT_SUBMIT_TIME tag under different
			// keys. Only the second sets a CmpMethod.
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPM_SENTON"], false, MAIL_SENTON); // Переведенное имя, по умолчанию, уникальный ключ
			prop.MAPIPropTag = PR_CLIENT_SUBMIT_TIME;
			}

			{
			// Uses cmSysTimeApprox10m, whereas the appointment's approximate start uses
			// cmSysTimeApprox24h.
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPM_APPROX_SENTON"], false, MAIL_APPROX_SENTON); // Переведенное имя, по умолчанию, уникальный ключ
				prop.MAPIPropTag = PR_CLIENT_SUBMIT_TIME;
				prop.CmpMethod = ECompareMethod.cmSysTimeApprox10m;
			}

			{
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPM_AUTOFORWARDED"], false, MAIL_AUTOFORWARDED); // Переведенное имя, по умолчанию, уникальный ключ
			prop.MAPIPropTag = PR_AUTO_FORWARDED;
			}

			{
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPM_CREATIONTIME"], false, MAIL_CREATIONTIME); // Переведенное имя, по умолчанию, уникальный ключ
			prop.MAPIPropTag = PR_CREATION_TIME;
			}

			{
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPM_LASTMODIFICATIONTIME"], false, MAIL_LASTMODIFICATIONTIME); // Переведенное имя, по умолчанию, уникальный ключ
			prop.MAPIPropTag = PR_LAST_MODIFICATION_TIME;
			}

			{
			// ReceivedTime reads PR_MESSAGE_DELIVERY_TIME, a different tag from the client submit
			// time used by SentOn and ApproxSentOn.
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPM_RECEIVEDTIME"], false, MAIL_RECEIVEDTIME); // Переведенное имя, по умолчанию, уникальный ключ
			prop.MAPIPropTag = PR_MESSAGE_DELIVERY_TIME;
			}

			{
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPM_REPLYRECIPIENTNAMES"], false, MAIL_REPLYRECIPIENTNAMES); // Переведенное имя, по умолчанию, уникальный ключ
			prop.MAPIPropTag = PR_REPLY_RECIPIENT_NAMES;
			}

			{
			// UnRead for mail is set up as in the other kinds: PR_CONTENT_UNREAD with
			// mapiOlUnreadX.
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPM_UNREAD"], false, MAIL_UNREAD); // Переведенное имя, по умолчанию, уникальный ключ
			prop.MAPIPropTag = PR_CONTENT_UNREAD;
            prop.MapiSubType = EMapiSubType.mapiOlUnreadX;
			}

			{
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPM_DEFERREDDELIVERYTIME"], false, MAIL_DEFERREDDELIVERYTIME); // Переведенное имя, по умолчанию, уникальный ключ
			prop.MAPIPropTag = PR_DEFERRED_DELIVERY_TIME;
			}

			{
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPM_LINKS"], false, MAIL_LINKS); // Переведенное имя, по умолчанию, уникальный ключ
            prop.MAPINamedPropGUID = "{00062008-0000-0000-C000-000000000046}";
            prop.MAPINamedPropID = 0x00008586;
            prop.MAPINamedPropType = PT_UNICODE;
			}

			{
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPM_NOAGING"], false, MAIL_NOAGING); // Переведенное имя, по умолчанию, уникальный ключ
            prop.MAPINamedPropGUID = "{00062008-0000-0000-C000-000000000046}";
            prop.MAPINamedPropID = 0x0000850E;
            prop.MAPINamedPropType = PT_BOOLEAN;
			}

			{
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPM_FLAGDUEBY"], false, MAIL_FLAGDUEBY); // Переведенное имя, по умолчанию, уникальный ключ
			prop.MAPIPropTag = PR_REPLY_TIME;
			}

			{
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPM_BILLINGINFORMATION"], false, MAIL_BILLINGINFORMATION); // Переведенное имя, по умолчанию, уникальный ключ
			prop.MAPINamedPropGUID = "{00062008-0000-0000-C000-000000000046}";
			prop.MAPINamedPropID = 0x00008535;
            prop.MAPINamedPropType = PT_UNICODE;
			}

			{
			// Categories for mail has no merge settings, as in journal and note.
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPM_CATEGORIES"], false, MAIL_CATEGORIES); // Переведенное имя, по умолчанию, уникальный ключ
			prop.MAPINamedPropGUID = "{00020329-0000-0000-C000-000000000046}";
			prop.MAPINamedPropID = "Keywords";
            prop.MAPINamedPropType = PT_MV_TSTRING;
			}

			{
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPM_EXPIRYTIME"], false, MAIL_EXPIRYTIME); // Переведенное имя, по умолчанию, уникальный ключ
			prop.MAPIPropTag = PR_EXPIRY_TIME;
			}

			{
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPM_MESSAGECLASS"], false, MAIL_MESSAGECLASS); // Переведенное имя, по умолчанию, уникальный ключ
			prop.MAPIPropTag = PR_MESSAGE_CLASS;
			}

			{
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPM_MILEAGE"], false, MAIL_MILEAGE); // Переведенное имя, по умолчанию, уникальный ключ
			prop.MAPINamedPropGUID = "{00062008-0000-0000-C000-000000000046}";
			prop.MAPINamedPropID = 0x00008534;
            prop.MAPINamedPropType = PT_UNICODE;
			}

			{
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPM_SENSITIVITY"], false, MAIL_SENSITIVITY); // Переведенное имя, по умолчанию, уникальный ключ
			prop.MAPIPropTag = PR_SENSITIVITY;
            prop.MapiSubType = EMapiSubType.mapiOlSensitivity;
			}

			{
			// Size is a default for mail only; the Size entry of every other kind is not a
			// default.
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPM_SIZE"], true, MAIL_SIZE); // Переведенное имя, по умолчанию, уникальный ключ
			prop.MAPIPropTag = PR_MESSAGE_SIZE;
			}

			{
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPM_ORIGINATORDELIVERYREPORTREQUESTED"], false, MAIL_ORIGINATORDELIVERYREPORTREQUESTED); // Переведенное имя, по умолчанию, уникальный ключ
			prop.MAPIPropTag = PR_ORIGINATOR_DELIVERY_REPORT_REQUESTED;
			}

			// Closing DebugCheck on the finished mail list before it is returned.
			props.DebugCheck();
			return props;
		}

		/// <summary>
		/// Builds the note list: nine entries, with Subject and Body as defaults and no merge
		/// settings on any entry.
		/// </summary>
		private static CCompareProperties GetNoteProperties()
		{
			CCompareProperties props = new CCompareProperties();

			{
			// A default that reads PR_SUBJECT; together with Body it is all GetProperties with
			// bOnlyDefaults keeps for notes.
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPN_SUBJECT"], true, NOTE_SUBJECT); // Переведенное имя, по умолчанию, уникальный ключ
		    prop.MAPIPropTag = PR_SUBJECT;
			}

			{
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPN_BODY"], true, NOTE_BODY); // Переведенное имя, по умолчанию, уникальный ключ
			prop.MAPIPropTag = PR_BODY;
				prop.MAPIInterface = IID_IStream;
			}

			{
			// The same Categories named property as the other kinds, without merge settings.
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPN_CATEGORIES"], false, NOTE_CATEGORIES); // Переведенное имя, по умолчанию, уникальный ключ
			prop.MAPINamedPropGUID = "{00020329-0000-0000-C000-000000000046}";
            prop.MAPINamedPropID = "Keywords";
            prop.MAPINamedPropType = PT_MV_TSTRING;
			}

			{
			// Color is a PT_LONG in the note set {0006200E-…}, tagged mapiOlNoteColor. It is the
			// only note-specific named property.
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPN_COLOR"], false, NOTE_COLOR); // Переведенное имя, по умолчанию, уникальный ключ
			prop.MAPINamedPropGUID = "{0006200E-0000-0000-C000-000000000046}";
			prop.MAPINamedPropID = 0x00008b00;
			prop.MAPINamedPropType = PT_LONG;
            prop.MapiSubType = EMapiSubType.mapiOlNoteColor;
			}

			{
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPN_CREATIONTIME"], false, NOTE_CREATIONTIME); // Переведенное имя, по умолчанию, уникальный ключ
			prop.MAPIPropTag = PR_CREATION_TIME;
			}

			{
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPN_SIZE"], false, NOTE_SIZE); // Переведенное имя, по умолчанию, уникальный ключ
            prop.MAPIPropTag = PR_MESSAGE_SIZE;
			}

			{
			// Links uses the common-set ID 0x00008586, the same as in the other five kinds.
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPN_LINKS"], false, NOTE_LINKS); // Переведенное имя, по умолчанию, уникальный ключ
			prop.MAPINamedPropGUID = "{00062008-0000-0000-C000-000000000046}";
			prop.MAPINamedPropID = 0x00008586;
			prop.MAPINamedPropType = PT_UNICODE;
			}

			{
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPN_MESSAGECLASS"], false, NOTE_MESSAGECLASS); // Переведенное имя, по умолчанию, уникальный ключ
			prop.MAPIPropTag = PR_MESSAGE_CLASS;
			}

			{
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPN_LASTMODIFICATIONTIME"], false, NOTE_LASTMODIFICATIONTIME); // Переведенное имя, по умолчанию, уникальный ключ
			prop.MAPIPropTag = PR_LAST_MODIFICATION_TIME;
			}

			// Closing DebugCheck on the finished note list.
			props.DebugCheck();
			return props;
		}

		/// <summary>
		/// Builds the task list. Subject and Body are its defaults, at order 100 and 200. Ten
		/// entries carry merge settings, each with an OrderInMergeForm between 100 and 1000.
		/// </summary>
		private static CCompareProperties GetTaskProperties()
		{
			CCompareProperties props = new CCompareProperties();

			{
			// Task Subject and Body are merged with mrgMulti, like the appointment, contact and
			// mail Subject and Body entries.
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPT_SUBJECT"], true, TASK_SUBJECT); // Переведенное имя, по умолчанию, уникальный ключ
			prop.MAPIPropTag = PR_SUBJECT;
			prop.MergeMode = EMergeMode.mrgMulti;
			prop.OOMType = EOomType.oomString;
				prop.OrderInMergeForm = 100;
			}

			{
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPT_BODY"], true, TASK_BODY); // Переведенное имя, по умолчанию, уникальный ключ
			prop.MAPIPropTag = PR_BODY;
				prop.MAPIInterface = IID_IStream;
			prop.MergeMode = EMergeMode.mrgMulti;
			prop.OOMType = EOomType.oomString;
				prop.OrderInMergeForm = 200;
			}

			{
			// DueDate is added before StartDate but gets the higher order value, 400 against 300.
			// Both are merged as oomDate through mgfManualMerge, as is PercentComplete.
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPT_DUEDATE"], false, TASK_DUEDATE); // Переведенное имя, по умолчанию, уникальный ключ
            prop.MAPINamedPropGUID = "{00062003-0000-0000-C000-000000000046}";
            prop.MAPINamedPropID = 0x00008105;
            prop.MAPINamedPropType = PT_SYSTIME;
				prop.MergeMode = EMergeMode.mrgSingle;
				prop.OOMType = EOomType.oomDate;
				prop.OrderInMergeForm = 400;
				prop.MergeFlags = EMergeFlags.mgfManualMerge;
			}

			{
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPT_STARTDATE"], false, TASK_STARTDATE); // Переведенное имя, по умолчанию, уникальный ключ
				prop.MAPINamedPropGUID = "{00062003-0000-0000-C000-000000000046}";
				prop.MAPINamedPropID = 0x00008104;
            prop.MAPINamedPropType = PT_SYSTIME;
				prop.MergeMode = EMergeMode.mrgSingle;
				prop.OOMType = EOomType.oomDate;
				prop.OrderInMergeForm = 300;
				prop.MergeFlags = EMergeFlags.mgfManualMerge;
			}

			{
			// Owner is a Unicode named property in the task set, merged as a single string at 500.
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPT_OWNER"], false, TASK_OWNER); // Переведенное имя, по умолчанию, уникальный ключ
			prop.MAPINamedPropGUID = "{00062003-0000-0000-C000-000000000046}";
			prop.MAPINamedPropID = 0x0000811f;
            prop.MAPINamedPropType = PT_UNICODE;
			prop.MergeMode = EMergeMode.mrgSingle;
			prop.OOMType = EOomType.oomString;
				prop.OrderInMergeForm = 500;
			}

			{
			// TotalWork and ActualWork are PT_LONG named properties with neither merge settings
			// nor a subtype.
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPT_TOTALWORK"], false, TASK_TOTALWORK); // Переведенное имя, по умолчанию, уникальный ключ
            prop.MAPINamedPropGUID = "{00062003-0000-0000-C000-000000000046}";
            prop.MAPINamedPropID = 0x00008111;
            prop.MAPINamedPropType = PT_LONG;
			}

			{
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPT_ACTUALWORK"], false, TASK_ACTUALWORK); // Переведенное имя, по умолчанию, уникальный ключ
            prop.MAPINamedPropGUID = "{00062003-0000-0000-C000-000000000046}";
            prop.MAPINamedPropID = 0x00008110;
            prop.MAPINamedPropType = PT_LONG;
			}

			{
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPT_ATTACHMENTS_COUNT"], false, TASK_ATTACHMENTS_COUNT); // Переведенное имя, по умолчанию, уникальный ключ
            prop.MAPIPropTag = PR_HASATTACH;
			}

			{
			// Unlike in mail, journal and note, the task Categories entry is merged, with
			// mrgSingle at order 600, as it is for appointment and contact.
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPT_CATEGORIES"], false, TASK_CATEGORIES); // Переведенное имя, по умолчанию, уникальный ключ
            prop.MAPINamedPropGUID = "{00020329-0000-0000-C000-000000000046}";
            prop.MAPINamedPropID = "Keywords";
            prop.MAPINamedPropType = PT_MV_TSTRING;
				prop.MergeMode = EMergeMode.mrgSingle;
				prop.OOMType = EOomType.oomString;
				prop.OrderInMergeForm = 600;
			}

			{
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPT_LINKS"], false, TASK_LINKS); // Переведенное имя, по умолчанию, уникальный ключ
            prop.MAPINamedPropGUID = "{00062008-0000-0000-C000-000000000046}";
            prop.MAPINamedPropID = 0x00008586;
            prop.MAPINamedPropType = PT_UNICODE;
			}

			{
			// The _RecipientsAllowed entry reads PR_ALTERNATE_RECIPIENT_ALLOWED, a boolean tag
			// with low word 0x000B.
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPT_RECIPIENTSALLOWED_"], false, TASK_RECIPIENTSALLOWED_); // Переведенное имя, по умолчанию, уникальный ключ
			prop.MAPIPropTag = PR_ALTERNATE_RECIPIENT_ALLOWED;
			}

			{
			// IsRecurring, TeamTask and Complete are PT_BOOLEAN named properties in the task set
			// with no merge settings.
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPT_ISRECURRING"], false, TASK_ISRECURRING); // Переведенное имя, по умолчанию, уникальный ключ
            prop.MAPINamedPropGUID = "{00062003-0000-0000-C000-000000000046}";
            prop.MAPINamedPropID = 0x00008126;
            prop.MAPINamedPropType = PT_BOOLEAN;
			}

			{
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPT_REQUESTEDBY_"], false, TASK_REQUESTEDBY_); // Переведенное имя, по умолчанию, уникальный ключ
            prop.MAPINamedPropGUID = "{00062003-0000-0000-C000-000000000046}";
            prop.MAPINamedPropID = 0x00008121;
            prop.MAPINamedPropType = PT_UNICODE;
			}

			{
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPT_ROLE"], false, TASK_ROLE); // Переведенное имя, по умолчанию, уникальный ключ
            prop.MAPINamedPropGUID = "{00062003-0000-0000-C000-000000000046}";
            prop.MAPINamedPropID = 0x00008127;
				prop.MAPINamedPropType = PT_UNICODE;
				prop.MergeMode = EMergeMode.mrgSingle;
				prop.OOMType = EOomType.oomString;
				prop.OrderInMergeForm = 700;
			}

			{
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPT_SENSITIVITY"], false, TASK_SENSITIVITY); // Переведенное имя, по умолчанию, уникальный ключ
			prop.MAPIPropTag = PR_SENSITIVITY;
            prop.MapiSubType = EMapiSubType.mapiOlSensitivity;
			}

			{
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPT_TEAMTASK"], false, TASK_TEAMTASK); // Переведенное имя, по умолчанию, уникальный ключ
            prop.MAPINamedPropGUID = "{00062003-0000-0000-C000-000000000046}";
            prop.MAPINamedPropID = 0x00008103;
            prop.MAPINamedPropType = PT_BOOLEAN;
			}

			{
			// DelegationState and Status are PT_LONG enumerations in the task set, tagged
			// mapiOlTaskDelegationState and mapiOlTaskStatus.
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPT_DELEGATIONSTATE"], false, TASK_DELEGATIONSTATE); // Переведенное имя, по умолчанию, уникальный ключ
            prop.MAPINamedPropGUID = "{00062003-0000-0000-C000-000000000046}";
			prop.MAPINamedPropID = 0x00008129;
			prop.MAPINamedPropType = PT_LONG;
				prop.MapiSubType = EMapiSubType.mapiOlTaskDelegationState;
			}

			{
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPT_MILEAGE"], false, TASK_MILEAGE); // Переведенное имя, по умолчанию, уникальный ключ
            prop.MAPINamedPropGUID = "{00062008-0000-0000-C000-000000000046}";
            prop.MAPINamedPropID = 0x00008534;
            prop.MAPINamedPropType = PT_UNICODE;
			}

			{
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPT_BILLINGINFORMATION"], false, TASK_BILLINGINFORMATION); // Переведенное имя, по умолчанию, уникальный ключ
            prop.MAPINamedPropGUID = "{00062008-0000-0000-C000-000000000046}";
            prop.MAPINamedPropID = 0x00008535;
            prop.MAPINamedPropType = PT_UNICODE;
			}

			{
			// Companies is multi-valued (PT_MV_UNICODE), yet it is merged as a single string at
			// order 800.
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPT_COMPANIES"], false, TASK_COMPANIES); // Переведенное имя, по умолчанию, уникальный ключ
			prop.MAPINamedPropGUID = "{00062008-0000-0000-C000-000000000046}";
			prop.MAPINamedPropID = 0x00008539;
            prop.MAPINamedPropType = PT_MV_UNICODE;
				prop.MergeMode = EMergeMode.mrgSingle;
				prop.OOMType = EOomType.oomString;
				prop.OrderInMergeForm = 800;
			}

			{
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPT_CONVERSATIONTOPIC"], false, TASK_CONVERSATIONTOPIC); // Переведенное имя, по умолчанию, уникальный ключ
			prop.MAPIPropTag = PR_CONVERSATION_TOPIC;
			}

			{
			// ReminderSet uses the common-set ID 0x00008503, shared with appointment ReminderSet
			// and the contact _Reminder entry.
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPT_REMINDERSET"], false, TASK_REMINDERSET); // Переведенное имя, по умолчанию, уникальный ключ
            prop.MAPINamedPropGUID = "{00062008-0000-0000-C000-000000000046}";
            prop.MAPINamedPropID = 0x00008503;
            prop.MAPINamedPropType = PT_BOOLEAN;
			}

			{
			// The _RequestStatus entry is a PT_LONG named property without a MapiSubType, unlike
			// Status and DelegationState.
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPT_REQUESTSTATUS_"], false, TASK_REQUESTSTATUS_); // Переведенное имя, по умолчанию, уникальный ключ
            prop.MAPINamedPropGUID = "{00062003-0000-0000-C000-000000000046}";
            prop.MAPINamedPropID = 0x0000812A;
            prop.MAPINamedPropType = PT_LONG;
			}

			{
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPT_CREATIONTIME"], false, TASK_CREATIONTIME); // Переведенное имя, по умолчанию, уникальный ключ
			prop.MAPIPropTag = PR_CREATION_TIME;
			}

			{
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPT_IMPORTANCE"], false, TASK_IMPORTANCE); // Переведенное имя, по умолчанию, уникальный ключ
			prop.MAPIPropTag = PR_IMPORTANCE;
            prop.MapiSubType = EMapiSubType.mapiOlImportance;
			}

			{
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPT_STATUS"], false, TASK_STATUS); // Переведенное имя, по умолчанию, уникальный ключ
			prop.MAPINamedPropGUID = "{00062003-0000-0000-C000-000000000046}";
			prop.MAPINamedPropID = 0x00008101;
			prop.MAPINamedPropType = PT_LONG;
				prop.MapiSubType = EMapiSubType.mapiOlTaskStatus;
			}

			{
			// Complete is a boolean with no merge settings, while PercentComplete below is merged.
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPT_COMPLETE"], false, TASK_COMPLETE); // Переведенное имя, по умолчанию, уникальный ключ
            prop.MAPINamedPropGUID = "{00062003-0000-0000-C000-000000000046}";
            prop.MAPINamedPropID = 0x0000811c;
            prop.MAPINamedPropType = PT_BOOLEAN;
			}

			{
			// PercentComplete is the only PT_DOUBLE entry in the catalogue and the only one merged
			// as oomOlPercent, through mgfManualMerge at order 900.
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPT_PERCENTCOMPLETE"], false, TASK_PERCENTCOMPLETE); // Переведенное имя, по умолчанию, уникальный ключ
				prop.MAPINamedPropGUID = "{00062003-0000-0000-C000-000000000046}";
				prop.MAPINamedPropID = 0x00008102;
            prop.MAPINamedPropType = PT_DOUBLE;
				prop.MergeMode = EMergeMode.mrgSingle;
				prop.OOMType = EOomType.oomOlPercent;
				prop.OrderInMergeForm = 900;
				prop.MergeFlags = EMergeFlags.mgfManualMerge;
			}

			{
			// DateCompleted is a PT_SYSTIME named property with no merge settings, unlike DueDate
			// and StartDate.
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPT_DATECOMPLETED"], false, TASK_DATECOMPLETED); // Переведенное имя, по умолчанию, уникальный ключ
            prop.MAPINamedPropGUID = "{00062003-0000-0000-C000-000000000046}";
            prop.MAPINamedPropID = 0x0000810f;
            prop.MAPINamedPropType = PT_SYSTIME;
			}

			{
			// SchedulePlusPriority is read as a Unicode string and takes the highest task order
			// value, 1000.
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPT_SCHEDULEPLUSPRIORITY"], false, TASK_SCHEDULEPLUSPRIORITY); // Переведенное имя, по умолчанию, уникальный ключ
				prop.MAPINamedPropGUID = "{00062003-0000-0000-C000-000000000046}";
			prop.MAPINamedPropID = 0x0000812f;
            prop.MAPINamedPropType = PT_UNICODE;
				prop.MergeMode = EMergeMode.mrgSingle;
				prop.OOMType = EOomType.oomString;
				prop.OrderInMergeForm = 1000;
			}

			{
			// NoAging uses the common-set ID 0x0000850E, as in appointment, journal and mail.
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPT_NOAGING"], false, TASK_NOAGING); // Переведенное имя, по умолчанию, уникальный ключ
				prop.MAPINamedPropGUID = "{00062008-0000-0000-C000-000000000046}";
			prop.MAPINamedPropID = 0x0000850E;
            prop.MAPINamedPropType = PT_BOOLEAN;
			}

			{
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPT_MESSAGECLASS"], false, TASK_MESSAGECLASS); // Переведенное имя, по умолчанию, уникальный ключ
			prop.MAPIPropTag = PR_MESSAGE_CLASS;
			}

			{
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPT_LASTMODIFICATIONTIME"], false, TASK_LASTMODIFICATIONTIME); // Переведенное имя, по умолчанию, уникальный ключ
			prop.MAPIPropTag = PR_LAST_MODIFICATION_TIME;
			}

			{
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPT_UNREAD"], false, TASK_UNREAD); // Переведенное имя, по умолчанию, уникальный ключ
			prop.MAPIPropTag = PR_CONTENT_UNREAD;
            prop.MapiSubType = EMapiSubType.mapiOlUnreadX;
			}

			{
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPT_REMINDEROVERRIDEDEFAULT"], false, TASK_REMINDEROVERRIDEDEFAULT); // Переведенное имя, по умолчанию, уникальный ключ
            prop.MAPINamedPropGUID = "{00062008-0000-0000-C000-000000000046}";
            prop.MAPINamedPropID = 0x0000851C;
            prop.MAPINamedPropType = PT_BOOLEAN;
			}

			{
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPT_REMINDERPLAYSOUND"], false, TASK_REMINDERPLAYSOUND); // Переведенное имя, по умолчанию, уникальный ключ
            prop.MAPINamedPropGUID = "{00062008-0000-0000-C000-000000000046}";
            prop.MAPINamedPropID = 0x0000851E;
            prop.MAPINamedPropType = PT_BOOLEAN;
			}

			{
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPT_REMINDERSOUNDFILE"], false, TASK_REMINDERSOUNDFILE); // Переведенное имя, по умолчанию, уникальный ключ
            prop.MAPINamedPropGUID = "{00062008-0000-0000-C000-000000000046}";
            prop.MAPINamedPropID = 0x0000851F;
            prop.MAPINamedPropType = PT_UNICODE;
			}

			{
			// ReminderTime shares ID 0x00008502 in the common set with the contact _ReminderTime
			// entry.
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPT_REMINDERTIME"], false, TASK_REMINDERTIME); // Переведенное имя, по умолчанию, уникальный ключ
            prop.MAPINamedPropGUID = "{00062008-0000-0000-C000-000000000046}";
            prop.MAPINamedPropID = 0x00008502;
            prop.MAPINamedPropType = PT_SYSTIME;
			}

			{
			CCompareProperty prop = props.Add(Globals.Lang["LID_PROPT_SIZE"], false, TASK_SIZE); // Переведенное имя, по умолчанию, уникальный ключ
            prop.MAPIPropTag = PR_MESSAGE_SIZE;
			}

			// Closing DebugCheck on the finished task list.
			props.DebugCheck();
			return props;
		}


		/// <summary>
		/// Maps an item type to its key prefix, the same string the key constants start with; for
		/// example, olMailItem gives "Mail", the prefix of "Mail.Subject". For any other item type
		/// it returns null rather than throwing, unlike GetProperties.
		/// </summary>
		public static string ItemType2Key(Redemption.rdoItemType eItemType)
		{
			switch (eItemType)
			{
				case Redemption.rdoItemType.olAppointmentItem: return APPOINTMENT;
				case Redemption.rdoItemType.olContactItem: return CONTACT;
				case Redemption.rdoItemType.olJournalItem: return JOURNAL;
				case Redemption.rdoItemType.olMailItem: return MAIL;
				case Redemption.rdoItemType.olNoteItem: return NOTE;
				case Redemption.rdoItemType.olTaskItem: return TASK;
				// Null here means the item type has no prefix; callers must check for it before
				// building a key.
				default: return null;
			}
		}

		/// <summary>
		/// Inverse of ItemType2Key. It matches only a bare prefix, so "Mail" gives olMailItem,
		/// while a full key such as "Mail.Subject", a null string and an empty string all give
		/// null.
		/// </summary>
		public static Redemption.rdoItemType? Key2ItemType(string sItemType)
		{
			if (string.IsNullOrEmpty(sItemType)) return null;
			// string.Compare with ignoreCase set to true compares using the current culture's case
			// rules, so "mail", "Mail" and "MAIL" all match the "Mail" prefix.
			if (string.Compare(sItemType, APPOINTMENT, true) == 0) return Redemption.rdoItemType.olAppointmentItem;
			if (string.Compare(sItemType, CONTACT, true) == 0) return Redemption.rdoItemType.olContactItem;
			if (string.Compare(sItemType, JOURNAL, true) == 0) return Redemption.rdoItemType.olJournalItem;
			if (string.Compare(sItemType, MAIL, true) == 0) return Redemption.rdoItemType.olMailItem;
			if (string.Compare(sItemType, NOTE, true) == 0) return Redemption.rdoItemType.olNoteItem;
			if (string.Compare(sItemType, TASK, true) == 0) return Redemption.rdoItemType.olTaskItem;
			return null;
		}
	}
}
