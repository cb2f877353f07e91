// Stand-in for the Redemption library (namespace Redemption): the property store underneath.
// Items, folders and attachments keep their properties by MAPI property tag in a PropBag
// (key = property id, the high 16 bits of the tag; the value keeps its type). Named properties
// (a GUID + a numeric id or a string name) get ids >= 0x8000 from the store's NamedMap, as MAPI
// does. PropDefs names the properties that the typed members (Subject, FirstName, Start ...)
// read and write, so a typed member and Fields[tag] always reach the same stored value.

using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;

namespace Redemption
{
    /// <summary>Fields[tag] of an item, folder or attachment.</summary>
    public sealed class RdoFields
    {
        private readonly IPropHolder m_owner;
        internal RdoFields(IPropHolder owner) { m_owner = owner; }

        public object this[object PropTag]
        {
            get { return m_owner.GetProp(PropTypes.ToTag(PropTag)); }
            set { m_owner.SetProp(PropTypes.ToTag(PropTag), value); }
        }
    }

    internal interface IPropHolder
    {
        object GetProp(int tag);
        void SetProp(int tag, object value);
    }

    internal static class PropTypes
    {
        public const int PT_UNSPECIFIED = 0x0, PT_SHORT = 0x2, PT_LONG = 0x3, PT_DOUBLE = 0x5, PT_BOOLEAN = 0xB,
            PT_I8 = 0x14, PT_STRING8 = 0x1E, PT_UNICODE = 0x1F, PT_SYSTIME = 0x40, PT_BINARY = 0x102,
            PT_MV_STRING8 = 0x101E, PT_MV_UNICODE = 0x101F;

        public static int ToTag(object tag)
        {
            if (tag is string s) return ParseInt(s);
            return unchecked((int)System.Convert.ToInt64(tag));
        }

        public static int ParseInt(string s)
        {
            s = s.Trim();
            if (s.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
                return unchecked((int)uint.Parse(s.Substring(2), NumberStyles.HexNumber));
            return int.Parse(s, CultureInfo.InvariantCulture);
        }

        public static string Hex(int n, int digits) { return "0x" + n.ToString("X" + digits); }

        /// <summary>PT_STRING8 is kept as PT_UNICODE, PT_MV_STRING8 as PT_MV_UNICODE.</summary>
        public static int Normalize(int type)
        {
            if (type == PT_STRING8) return PT_UNICODE;
            if (type == PT_MV_STRING8) return PT_MV_UNICODE;
            return type;
        }

        public static int TypeOfValue(object v)
        {
            if (v is string) return PT_UNICODE;
            if (v is bool) return PT_BOOLEAN;
            if (v is short) return PT_SHORT;
            if (v is long) return PT_I8;
            if (v is double || v is float || v is decimal) return PT_DOUBLE;
            if (v is DateTime) return PT_SYSTIME;
            if (v is byte[]) return PT_BINARY;
            if (v is IEnumerable) return PT_MV_UNICODE;
            return PT_LONG;
        }

        /// <summary>Turns a value set by the caller into the stored form of the type.</summary>
        public static object Convert(object v, int type)
        {
            switch (type)
            {
                case PT_UNICODE: return v as string ?? System.Convert.ToString(v, CultureInfo.InvariantCulture);
                case PT_LONG: return v is string s3 ? ParseInt(s3) : System.Convert.ToInt32(v, CultureInfo.InvariantCulture);
                case PT_SHORT: return System.Convert.ToInt16(v, CultureInfo.InvariantCulture);
                case PT_I8: return System.Convert.ToInt64(v, CultureInfo.InvariantCulture);
                case PT_BOOLEAN: return v is string sb ? ParseBool(sb) : System.Convert.ToBoolean(v, CultureInfo.InvariantCulture);
                case PT_DOUBLE: return System.Convert.ToDouble(v, CultureInfo.InvariantCulture);
                case PT_SYSTIME: return v is DateTime ? v : DateTime.Parse(v.ToString(), CultureInfo.InvariantCulture);
                case PT_BINARY:
                    if (v is byte[]) return v;
                    return System.Convert.FromBase64String(v.ToString());
                case PT_MV_UNICODE:
                    if (v is string sm) return new string[] { sm };
                    return ((IEnumerable)v).Cast<object>().Select(o => System.Convert.ToString(o, CultureInfo.InvariantCulture)).ToArray();
                default: return v;
            }
        }

        public static bool ParseBool(string s)
        {
            s = s.Trim();
            return s == "1" || s.Equals("true", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>Text of a single (not multi-valued) value in the profile file.</summary>
        public static string Format(object v, int type)
        {
            switch (type)
            {
                case PT_BOOLEAN: return (bool)v ? "true" : "false";
                case PT_SYSTIME: return ((DateTime)v).ToString("yyyy-MM-ddTHH:mm:ss.FFFFFFF", CultureInfo.InvariantCulture);
                case PT_BINARY: return System.Convert.ToBase64String((byte[])v);
                default: return System.Convert.ToString(v, CultureInfo.InvariantCulture);
            }
        }
    }

    /// <summary>One stored property: its type and value.</summary>
    internal struct PropValue
    {
        public int Type;
        public object Value;
        public PropValue(int type, object value) { Type = type; Value = value; }
    }

    /// <summary>Properties by id (high 16 bits of the tag).</summary>
    internal sealed class PropBag
    {
        public readonly Dictionary<int, PropValue> Map = new Dictionary<int, PropValue>();

        public PropBag Clone()
        {
            PropBag b = new PropBag();
            foreach (KeyValuePair<int, PropValue> kv in Map) b.Map[kv.Key] = kv.Value;
            return b;
        }

        public object Get(int tag)
        {
            PropValue p;
            if (!Map.TryGetValue((tag >> 16) & 0xFFFF, out p)) return null;
            int type = PropTypes.Normalize(tag & 0xFFFF);
            if (type == p.Type || type == PropTypes.PT_UNSPECIFIED) return p.Value;
            bool bInt = type == PropTypes.PT_LONG || type == PropTypes.PT_SHORT;
            bool bStoredInt = p.Type == PropTypes.PT_LONG || p.Type == PropTypes.PT_SHORT;
            // Real MAPI reports a property as not found whenever the requested type differs from
            // the stored one, but this stub still converts between PT_SHORT and PT_LONG.
            if (bInt && bStoredInt) return PropTypes.Convert(p.Value, type);
            return null;    // another type: not found, as in MAPI
        }

        public void Set(int tag, object value)
        {
            int id = (tag >> 16) & 0xFFFF;
            if (value == null || value is DBNull || value == Type.Missing) { Map.Remove(id); return; }
            int type = PropTypes.Normalize(tag & 0xFFFF);
            if (type == PropTypes.PT_UNSPECIFIED) type = PropTypes.TypeOfValue(value);
            Map[id] = new PropValue(type, PropTypes.Convert(value, type));
        }
    }

    /// <summary>A property that a typed member or a name in the profile file stands for.</summary>
    internal sealed class PropRef
    {
        public readonly int Tag;        // a standard tag, or 0 for a named property
        public readonly Guid Guid;
        public readonly object Id;      // int or string
        public readonly int Type;

        public PropRef(int tag) { Tag = tag; Type = PropTypes.Normalize(tag & 0xFFFF); }
        public PropRef(string guid, object id, int type) { Guid = new Guid(guid); Id = id; Type = type; }

        public bool IsNamed { get { return Tag == 0; } }
    }

    /// <summary>Named property -> id (>= 0x8000), one map per store, written with the store.</summary>
    internal sealed class NamedMap
    {
        private readonly Dictionary<string, int> m_ids = new Dictionary<string, int>();
        public readonly SortedDictionary<int, KeyValuePair<Guid, object>> Names = new SortedDictionary<int, KeyValuePair<Guid, object>>();
        public bool Dirty;

        private static string Key(Guid g, object id)
        {
            return g.ToString("B").ToUpperInvariant() + (id is string ? "|s:" + ((string)id).ToUpperInvariant() : "|" + System.Convert.ToInt32(id));
        }

        public static object NormalizeId(object id)
        {
            if (id is string) return id;
            return System.Convert.ToInt32(id, CultureInfo.InvariantCulture);
        }

        public int GetId(Guid g, object id)
        {
            id = NormalizeId(id);
            int n;
            if (m_ids.TryGetValue(Key(g, id), out n)) return n;
            n = Names.Count == 0 ? 0x8000 : Names.Keys.Last() + 1;
            Add(n, g, id);
            Dirty = true;
            return n;
        }

        public void Add(int n, Guid g, object id)
        {
            id = NormalizeId(id);
            m_ids[Key(g, id)] = n;
            Names[n] = new KeyValuePair<Guid, object>(g, id);
        }

        public int Tag(PropRef p)
        {
            return p.IsNamed ? (GetId(p.Guid, p.Id) << 16) | p.Type : p.Tag;
        }
    }

    /// <summary>
    /// The properties behind the typed members and behind the names a profile file and
    /// Restrict/Sort may use. A field named Kind_Name is that Kind's own meaning of Name
    /// (Appointment_Start vs Journal_Start); a plain field holds for every kind. The named
    /// properties are those that src/Props.cs compares.
    /// </summary>
    internal static class PropDefs
    {
        private const string PS_PUBLIC_STRINGS = "{00020329-0000-0000-C000-000000000046}";
        private const string PSETID_Common = "{00062008-0000-0000-C000-000000000046}";
        private const string PSETID_Address = "{00062004-0000-0000-C000-000000000046}";
        private const string PSETID_Appointment = "{00062002-0000-0000-C000-000000000046}";
        private const string PSETID_Task = "{00062003-0000-0000-C000-000000000046}";
        private const string PSETID_Log = "{0006200A-0000-0000-C000-000000000046}";
        private const string PSETID_Note = "{0006200E-0000-0000-C000-000000000046}";

        private static PropRef T(int tag) { return new PropRef(tag); }
        private static PropRef N(string guid, object id, int type) { return new PropRef(guid, id, type); }
        private static PropRef A(int id) { return N(PSETID_Address, id, PropTypes.PT_UNICODE); }

        // every item
        public static readonly PropRef MessageClass = T(0x001A001F);
        public static readonly PropRef Subject = T(0x0037001F);
        public static readonly PropRef Body = T(0x1000001F);
        public static readonly PropRef Importance = T(0x00170003);
        public static readonly PropRef Sensitivity = T(0x00360003);
        public static readonly PropRef SentOn = T(0x00390040);
        public static readonly PropRef ReceivedTime = T(0x0E060040);
        public static readonly PropRef CreationTime = T(0x30070040);
        public static readonly PropRef LastModificationTime = T(0x30080040);
        public static readonly PropRef Size = T(0x0E080003);
        public static readonly PropRef HasAttachment = T(0x0E1B000B);
        public static readonly PropRef To = T(0x0E04001F);
        public static readonly PropRef CC = T(0x0E03001F);
        public static readonly PropRef BCC = T(0x0E02001F);
        // src/Props.cs compares the sender as PR_SENT_REPRESENTING_*; both names read those.
        public static readonly PropRef SenderName = T(0x0042001F);
        public static readonly PropRef SenderEmailAddress = T(0x0065001F);
        public static readonly PropRef SentOnBehalfOfName = T(0x0042001F);
        public static readonly PropRef SentOnBehalfOfEmailAddress = T(0x0065001F);
        public static readonly PropRef FlagStatus = T(0x10900003);
        public static readonly PropRef FlagIcon = T(0x10950003);
        public static readonly PropRef InternetCodepage = T(0x3FDE0003);
        public static readonly PropRef Categories = N(PS_PUBLIC_STRINGS, "Keywords", PropTypes.PT_MV_UNICODE);
        public static readonly PropRef Companies = N(PSETID_Common, 0x8539, PropTypes.PT_MV_UNICODE);
        public static readonly PropRef Contacts = N(PSETID_Common, 0x8586, PropTypes.PT_UNICODE);
        public static readonly PropRef BillingInformation = N(PSETID_Common, 0x8535, PropTypes.PT_UNICODE);
        public static readonly PropRef Mileage = N(PSETID_Common, 0x8534, PropTypes.PT_UNICODE);
        public static readonly PropRef FlagRequest = N(PSETID_Common, 0x8530, PropTypes.PT_UNICODE);
        public static readonly PropRef ReminderMinutesBeforeStart = N(PSETID_Common, 0x8501, PropTypes.PT_LONG);
        public static readonly PropRef ReminderTime = N(PSETID_Common, 0x8502, PropTypes.PT_SYSTIME);
        public static readonly PropRef ReminderSet = N(PSETID_Common, 0x8503, PropTypes.PT_BOOLEAN);
        public static readonly PropRef ReminderOverrideDefault = N(PSETID_Common, 0x851C, PropTypes.PT_BOOLEAN);
        public static readonly PropRef ReminderPlaySound = N(PSETID_Common, 0x851E, PropTypes.PT_BOOLEAN);
        public static readonly PropRef ReminderSoundFile = N(PSETID_Common, 0x851F, PropTypes.PT_UNICODE);

        // contacts
        public static readonly PropRef FullName = T(0x3001001F);
        public static readonly PropRef Account = T(0x3A00001F);
        public static readonly PropRef CallbackTelephoneNumber = T(0x3A02001F);
        public static readonly PropRef Suffix = T(0x3A05001F);
        public static readonly PropRef FirstName = T(0x3A06001F);
        public static readonly PropRef GovernmentIDNumber = T(0x3A07001F);
        public static readonly PropRef BusinessTelephoneNumber = T(0x3A08001F);
        public static readonly PropRef HomeTelephoneNumber = T(0x3A09001F);
        public static readonly PropRef Initials = T(0x3A0A001F);
        public static readonly PropRef Language = T(0x3A0C001F);
        public static readonly PropRef Location = T(0x3A0D001F);
        public static readonly PropRef OrganizationalIDNumber = T(0x3A10001F);
        public static readonly PropRef LastName = T(0x3A11001F);
        public static readonly PropRef MailingAddress = T(0x3A15001F);
        public static readonly PropRef CompanyName = T(0x3A16001F);
        public static readonly PropRef JobTitle = T(0x3A17001F);
        public static readonly PropRef Department = T(0x3A18001F);
        public static readonly PropRef OfficeLocation = T(0x3A19001F);
        public static readonly PropRef PrimaryTelephoneNumber = T(0x3A1A001F);
        public static readonly PropRef Business2TelephoneNumber = T(0x3A1B001F);
        public static readonly PropRef MobileTelephoneNumber = T(0x3A1C001F);
        public static readonly PropRef RadioTelephoneNumber = T(0x3A1D001F);
        public static readonly PropRef CarTelephoneNumber = T(0x3A1E001F);
        public static readonly PropRef OtherTelephoneNumber = T(0x3A1F001F);
        public static readonly PropRef PagerNumber = T(0x3A21001F);
        public static readonly PropRef OtherFaxNumber = T(0x3A23001F);
        public static readonly PropRef BusinessFaxNumber = T(0x3A24001F);
        public static readonly PropRef HomeFaxNumber = T(0x3A25001F);
        public static readonly PropRef MailingAddressCountry = T(0x3A26001F);
        public static readonly PropRef MailingAddressCity = T(0x3A27001F);
        public static readonly PropRef MailingAddressState = T(0x3A28001F);
        public static readonly PropRef MailingAddressStreet = T(0x3A29001F);
        public static readonly PropRef MailingAddressPostalCode = T(0x3A2A001F);
        public static readonly PropRef MailingAddressPostOfficeBox = T(0x3A2B001F);
        public static readonly PropRef TelexNumber = T(0x3A2C001F);
        public static readonly PropRef ISDNNumber = T(0x3A2D001F);
        public static readonly PropRef AssistantTelephoneNumber = T(0x3A2E001F);
        public static readonly PropRef Home2TelephoneNumber = T(0x3A2F001F);
        public static readonly PropRef AssistantName = T(0x3A30001F);
        public static readonly PropRef Anniversary = T(0x3A410040);
        public static readonly PropRef Birthday = T(0x3A420040);
        public static readonly PropRef Hobby = T(0x3A43001F);
        public static readonly PropRef MiddleName = T(0x3A44001F);
        public static readonly PropRef Title = T(0x3A45001F);
        public static readonly PropRef Profession = T(0x3A46001F);
        public static readonly PropRef ReferredBy = T(0x3A47001F);
        public static readonly PropRef Spouse = T(0x3A48001F);
        public static readonly PropRef ComputerNetworkName = T(0x3A49001F);
        public static readonly PropRef CustomerID = T(0x3A4A001F);
        public static readonly PropRef TTYTDDTelephoneNumber = T(0x3A4B001F);
        public static readonly PropRef FTPSite = T(0x3A4C001F);
        public static readonly PropRef Gender = T(0x3A4D0002);
        public static readonly PropRef ManagerName = T(0x3A4E001F);
        public static readonly PropRef NickName = T(0x3A4F001F);
        public static readonly PropRef PersonalHomePage = T(0x3A50001F);
        public static readonly PropRef BusinessHomePage = T(0x3A51001F);
        public static readonly PropRef CompanyMainTelephoneNumber = T(0x3A57001F);
        public static readonly PropRef Children = T(0x3A58101F);
        public static readonly PropRef HomeAddressCity = T(0x3A59001F);
        public static readonly PropRef HomeAddressCountry = T(0x3A5A001F);
        public static readonly PropRef HomeAddressPostalCode = T(0x3A5B001F);
        public static readonly PropRef HomeAddressState = T(0x3A5C001F);
        public static readonly PropRef HomeAddressStreet = T(0x3A5D001F);
        public static readonly PropRef HomeAddressPostOfficeBox = T(0x3A5E001F);
        public static readonly PropRef OtherAddressCity = T(0x3A5F001F);
        public static readonly PropRef OtherAddressCountry = T(0x3A60001F);
        public static readonly PropRef OtherAddressPostalCode = T(0x3A61001F);
        public static readonly PropRef OtherAddressState = T(0x3A62001F);
        public static readonly PropRef OtherAddressStreet = T(0x3A63001F);
        public static readonly PropRef OtherAddressPostOfficeBox = T(0x3A64001F);
        public static readonly PropRef FileAs = A(0x8005);
        public static readonly PropRef HasPicture = N(PSETID_Address, 0x8015, PropTypes.PT_BOOLEAN);
        public static readonly PropRef HomeAddress = A(0x801A);
        public static readonly PropRef BusinessAddress = A(0x801B);
        public static readonly PropRef OtherAddress = A(0x801C);
        public static readonly PropRef SelectedMailingAddress = N(PSETID_Address, 0x8022, PropTypes.PT_LONG);
        public static readonly PropRef WebPage = A(0x802B);
        public static readonly PropRef BusinessAddressStreet = A(0x8045);
        public static readonly PropRef BusinessAddressCity = A(0x8046);
        public static readonly PropRef BusinessAddressState = A(0x8047);
        public static readonly PropRef BusinessAddressPostalCode = A(0x8048);
        public static readonly PropRef BusinessAddressCountry = A(0x8049);
        public static readonly PropRef BusinessAddressPostOfficeBox = A(0x804A);
        public static readonly PropRef User1 = A(0x804F);
        public static readonly PropRef User2 = A(0x8050);
        public static readonly PropRef User3 = A(0x8051);
        public static readonly PropRef User4 = A(0x8052);
        public static readonly PropRef IMAddress = A(0x8062);
        public static readonly PropRef Email1DisplayName = A(0x8080);
        public static readonly PropRef Email1AddressType = A(0x8082);
        public static readonly PropRef Email1Address = A(0x8083);
        public static readonly PropRef Email2DisplayName = A(0x8090);
        public static readonly PropRef Email2AddressType = A(0x8092);
        public static readonly PropRef Email2Address = A(0x8093);
        public static readonly PropRef Email3DisplayName = A(0x80A0);
        public static readonly PropRef Email3AddressType = A(0x80A2);
        public static readonly PropRef Email3Address = A(0x80A3);
        public static readonly PropRef InternetFreeBusyAddress = A(0x80D8);

        // appointments
        public static readonly PropRef Appointment_BusyStatus = N(PSETID_Appointment, 0x8205, PropTypes.PT_LONG);
        public static readonly PropRef Appointment_Location = N(PSETID_Appointment, 0x8208, PropTypes.PT_UNICODE);
        public static readonly PropRef Appointment_Start = N(PSETID_Appointment, 0x820D, PropTypes.PT_SYSTIME);
        public static readonly PropRef Appointment_End = N(PSETID_Appointment, 0x820E, PropTypes.PT_SYSTIME);
        public static readonly PropRef Appointment_Duration = N(PSETID_Appointment, 0x8213, PropTypes.PT_LONG);
        public static readonly PropRef Appointment_Label = N(PSETID_Appointment, 0x8214, PropTypes.PT_LONG);
        public static readonly PropRef Appointment_AllDayEvent = N(PSETID_Appointment, 0x8215, PropTypes.PT_BOOLEAN);
        public static readonly PropRef Appointment_IsRecurring = N(PSETID_Appointment, 0x8223, PropTypes.PT_BOOLEAN);
        public static readonly PropRef Appointment_RecurrenceType = N(PSETID_Appointment, 0x8231, PropTypes.PT_LONG);
        public static readonly PropRef Appointment_PatternStartDate = N(PSETID_Appointment, 0x8235, PropTypes.PT_SYSTIME);
        public static readonly PropRef Appointment_PatternEndDate = N(PSETID_Appointment, 0x8236, PropTypes.PT_SYSTIME);

        // tasks
        public static readonly PropRef Task_Status = N(PSETID_Task, 0x8101, PropTypes.PT_LONG);
        public static readonly PropRef Task_PercentComplete = N(PSETID_Task, 0x8102, PropTypes.PT_DOUBLE);   // 0.0 .. 1.0
        public static readonly PropRef Task_StartDate = N(PSETID_Task, 0x8104, PropTypes.PT_SYSTIME);
        public static readonly PropRef Task_DueDate = N(PSETID_Task, 0x8105, PropTypes.PT_SYSTIME);
        public static readonly PropRef Task_DateCompleted = N(PSETID_Task, 0x810F, PropTypes.PT_SYSTIME);
        public static readonly PropRef Task_ActualWork = N(PSETID_Task, 0x8110, PropTypes.PT_LONG);
        public static readonly PropRef Task_TotalWork = N(PSETID_Task, 0x8111, PropTypes.PT_LONG);
        public static readonly PropRef Task_Owner = N(PSETID_Task, 0x811F, PropTypes.PT_UNICODE);
        public static readonly PropRef Task_IsRecurring = N(PSETID_Task, 0x8126, PropTypes.PT_BOOLEAN);

        // journal entries
        public static readonly PropRef Journal_Start = N(PSETID_Log, 0x8706, PropTypes.PT_SYSTIME);
        public static readonly PropRef Journal_Duration = N(PSETID_Log, 0x8707, PropTypes.PT_LONG);
        public static readonly PropRef Journal_End = N(PSETID_Log, 0x8708, PropTypes.PT_SYSTIME);
        public static readonly PropRef Journal_Type = N(PSETID_Log, 0x8712, PropTypes.PT_UNICODE);

        // notes
        public static readonly PropRef Note_Color = N(PSETID_Note, 0x8B00, PropTypes.PT_LONG);

        // distribution lists: the list's name is its subject
        public static readonly PropRef DistList_DLName = T(0x0037001F);

        // attachments
        public static readonly PropRef Attachment_FileName = T(0x3707001F);
        public static readonly PropRef Attachment_DisplayName = T(0x3001001F);
        public static readonly PropRef Attachment_PathName = T(0x370D001F);
        public static readonly PropRef Attachment_Type = T(0x37050003);
        public static readonly PropRef Attachment_Size = T(0x0E200003);
        public static readonly PropRef Attachment_Hidden = T(0x7FFE000B);
        public static readonly PropRef Attachment_ContactPhoto = T(0x7FFF000B);
        public static readonly PropRef Attachment_Data = T(0x37010102);

        // folders (name and container class are attributes of <folder> in the profile file)
        public static readonly PropRef Folder_Name = T(0x3001001F);
        public static readonly PropRef Folder_ContainerClass = T(0x3613001F);
        public static readonly PropRef Folder_Hidden = T(0x10F4000B);

        /// <summary>"Kind_Name" or "Name" -> property, in declaration order.</summary>
        private static readonly List<KeyValuePair<string, PropRef>> s_all =
            typeof(PropDefs).GetFields(BindingFlags.Public | BindingFlags.Static)
                .Where(f => f.FieldType == typeof(PropRef))
                .Select(f => new KeyValuePair<string, PropRef>(f.Name, (PropRef)f.GetValue(null)))
                .ToList();

        private static readonly Dictionary<string, PropRef> s_find = new Dictionary<string, PropRef>(StringComparer.OrdinalIgnoreCase);
        private static readonly Dictionary<string, string> s_nameOf = new Dictionary<string, string>();

        /// <summary>The property a name stands for on an object of the given kind, or null.</summary>
        public static PropRef Find(string kind, string name)
        {
            lock (s_find)
            {
                PropRef found;
                if (s_find.TryGetValue(kind + "|" + name, out found)) return found;
                foreach (string key in new string[] { kind + "_" + name, name })
                {
                    foreach (KeyValuePair<string, PropRef> kv in s_all)
                        if (string.Equals(kv.Key, key, StringComparison.OrdinalIgnoreCase)) { found = kv.Value; break; }
                    if (found != null) break;
                }
                return s_find[kind + "|" + name] = found;
            }
        }

        /// <summary>The name the profile file writes for a stored property, or null.</summary>
        public static string NameOf(string kind, int id, int type, NamedMap map)
        {
            KeyValuePair<Guid, object> named = default(KeyValuePair<Guid, object>);
            if (id >= 0x8000 && !map.Names.TryGetValue(id, out named)) return null;
            string sKey = kind + "|" + type + "|" + (id >= 0x8000 ? named.Key + "|" + named.Value : id.ToString());
            lock (s_nameOf)
            {
                string sName;
                if (!s_nameOf.TryGetValue(sKey, out sName)) s_nameOf[sKey] = sName = NameOf(kind, id, type, named);
                return sName;
            }
        }

        private static string NameOf(string kind, int id, int type, KeyValuePair<Guid, object> named)
        {
            string sPlain = null;
            PropRef plain = null;
            foreach (KeyValuePair<string, PropRef> kv in s_all)
            {
                PropRef p = kv.Value;
                bool bSame = p.Type == type && (id >= 0x8000
                    ? p.IsNamed && p.Guid == named.Key && object.Equals(p.Id is string ? ((string)p.Id).ToUpperInvariant() : p.Id, named.Value is string ? ((string)named.Value).ToUpperInvariant() : named.Value)
                    : !p.IsNamed && ((p.Tag >> 16) & 0xFFFF) == id);
                if (!bSame) continue;
                int us = kv.Key.IndexOf('_');
                if (us < 0) { if (sPlain == null) { sPlain = kv.Key; plain = p; } }
                else if (kv.Key.Substring(0, us) == kind) return kv.Key.Substring(us + 1);
            }
            // a plain name is written only where no kind-specific meaning of it hides it
            if (sPlain != null && Find(kind, sPlain) == plain) return sPlain;
            return null;
        }
    }

    internal static class MapiError
    {
        public static COMException NotFound(string what) { return new COMException(what + ": MAPI_E_NOT_FOUND", unchecked((int)0x8004010F)); }
        public static COMException Collision(string what) { return new COMException(what + ": MAPI_E_COLLISION", unchecked((int)0x80040604)); }
        public static COMException Invalid(string what) { return new COMException(what + ": MAPI_E_INVALID_PARAMETER", unchecked((int)0x80070057)); }
    }
}
