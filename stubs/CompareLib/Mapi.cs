// Stands in for the native CompareLib.dll: how the library reaches the items. It works on the
// objects of the Redemption stand-in that the caller's pointers stand for (the session behind
// RDOSession.MAPIOBJECT, the item behind RDOMail.MAPIOBJECT), reads properties by MAPI tag or
// named property, works out the library's own properties (the CLPROPEX ids of PropsDR.cs) and
// does the item helpers: all-day-like appointments, birthday/anniversary subjects, attachment
// copies and item moves.

using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using Redemption;

namespace CompareLibStub
{
    internal static class Mapi
    {
        public const string CLPROPEX_GUID = "{6C707544-6369-7461-654B-696C6C657200}";
        public const int CLPROPEX_ANY_ADDRESS = 1, CLPROPEX_ANY_EMAIL = 2, CLPROPEX_ANY_PHONE = 3,
            CLPROPEX_COMPANY_CONTACT = 4, CLPROPEX_MAIL_SENDERS = 5, CLPROPEX_MAIL_RECIPIENTS = 6;

        public const int PT_SHORT = 0x2, PT_LONG = 0x3, PT_DOUBLE = 0x5, PT_BOOLEAN = 0xB, PT_UNICODE = 0x1F, PT_SYSTIME = 0x40;
        public const int PR_SUBJECT = 0x0037001F, PR_GIVEN_NAME = 0x3A06001F, PR_SURNAME = 0x3A11001F;
        private const int PR_SENDER_NAME = 0x0C1A001F, PR_SENDER_EMAIL_ADDRESS = 0x0C1F001F;
        private const int PR_ATTACHMENT_CONTACTPHOTO = 0x7FFF000B;
        private const string PSETID_Appointment = "{00062002-0000-0000-C000-000000000046}";
        private const string PSETID_Address = "{00062004-0000-0000-C000-000000000046}";
        private const int PidLidAppointmentStateFlags = 0x8217, PidLidResponseStatus = 0x8218, PidLidHasPicture = 0x8015;
        private const int E_FAIL = unchecked((int)0x80004005);

        /// <summary>Outlook's "no date".</summary>
        public static bool IsNoDate(DateTime d) { return d.Year >= 4500 || d.Year <= 1601; }

        public static RDOSession SessionOf(object o)
        {
            RDOSession s = o as RDOSession;
            if (s == null) throw new ArgumentException("not a session: " + (o == null ? "null" : o.GetType().Name));
            return s;
        }

        public static RDOMail ItemOf(object o)
        {
            RDOMail m = o as RDOMail;
            if (m == null) throw new ArgumentException("not an item: " + (o == null ? "null" : o.GetType().Name));
            return m;
        }

        public static int HResult(Exception ex)
        {
            COMException cex = ex as COMException;
            return cex != null && cex.ErrorCode != 0 ? cex.ErrorCode : E_FAIL;
        }

        public static RDOMail Open(object session, string sEntryID, string sStoreID)
        {
            return SessionOf(session).GetMessageFromID(sEntryID, sStoreID);
        }

        public static object Named(RDOMail m, string sGuid, object id, int nType)
        {
            return m.get_Fields(m.GetIDsFromNames(sGuid, id) | nType);
        }

        public static string Kind(RDOMail m)
        {
            string s = m.MessageClass ?? "";
            foreach (string k in new[] { "IPM.Appointment", "IPM.Contact", "IPM.Task", "IPM.Activity", "IPM.StickyNote", "IPM.DistList" })
                if (s.Equals(k, StringComparison.OrdinalIgnoreCase) || s.StartsWith(k + ".", StringComparison.OrdinalIgnoreCase))
                    return k.Substring(4);
            return "Mail";
        }

        #region values
        public static bool IsBlank(string s) { return s == null || s.Trim().Length == 0; }

        /// <summary>Trimmed, inner white space as one blank (none before , . ; :), lower case: the text compare of the library.</summary>
        public static string Text(string s)
        {
            return s == null ? "" : Regex.Replace(Regex.Replace(s.Trim(), @"\s+", " "), @" ([,.;:])", "$1").ToLowerInvariant();
        }

        public static string Digits(string s) { return new string((s ?? "").Where(char.IsDigit).ToArray()); }

        /// <summary>A phone number by its last 7 digits (all of them when shorter).</summary>
        public static string Phone7(string s)
        {
            string d = Digits(s);
            return d.Length > 7 ? d.Substring(d.Length - 7) : d;
        }

        /// <summary>An address as one line: lower case, letters and digits only, single blanks.</summary>
        public static string AddressText(string s)
        {
            return Regex.Replace(Regex.Replace((s ?? "").ToLowerInvariant(), @"[^\p{L}\p{N}]+", " "), @"\s+", " ").Trim();
        }

        private static string[] Set(IEnumerable<string> e)
        {
            return e.Where(s => s.Length > 0).Distinct().ToArray();
        }
        #endregion

        #region the library's own properties
        public static string[] AnyEmail(RDOContactItem c)
        {
            return Set(new[] { c.Email1Address, c.Email2Address, c.Email3Address }.Select(s => (s ?? "").Trim().ToLowerInvariant()));
        }

        public static string[] AnyPhone(RDOContactItem c)
        {
            return Set(new[] { c.BusinessTelephoneNumber, c.Business2TelephoneNumber, c.PrimaryTelephoneNumber,
                c.MobileTelephoneNumber, c.HomeTelephoneNumber, c.Home2TelephoneNumber, c.OtherTelephoneNumber,
                c.CarTelephoneNumber, c.RadioTelephoneNumber, c.PagerNumber, c.CallbackTelephoneNumber,
                c.CompanyMainTelephoneNumber, c.AssistantTelephoneNumber, c.ISDNNumber, c.TelexNumber,
                c.TTYTDDTelephoneNumber, c.BusinessFaxNumber, c.HomeFaxNumber, c.OtherFaxNumber }.Select(Phone7));
        }

        /// <summary>The phones of the person, not of the office (ContFirstLast).</summary>
        public static string[] PersonalPhones(RDOContactItem c)
        {
            return Set(new[] { c.HomeTelephoneNumber, c.Home2TelephoneNumber, c.MobileTelephoneNumber,
                c.PrimaryTelephoneNumber, c.OtherTelephoneNumber, c.CarTelephoneNumber }.Select(Phone7));
        }

        public static string[] AnyAddress(RDOContactItem c)
        {
            return Set(new[] {
                Address(c.HomeAddress, c.HomeAddressStreet, c.HomeAddressCity, c.HomeAddressPostalCode, c.HomeAddressState, c.HomeAddressCountry),
                Address(c.BusinessAddress, c.BusinessAddressStreet, c.BusinessAddressCity, c.BusinessAddressPostalCode, c.BusinessAddressState, c.BusinessAddressCountry),
                Address(c.OtherAddress, c.OtherAddressStreet, c.OtherAddressCity, c.OtherAddressPostalCode, c.OtherAddressState, c.OtherAddressCountry) });
        }

        /// <summary>The parts when there are any (the full text is made of them), else the full text.</summary>
        private static string Address(string sFull, params string[] parts)
        {
            string s = string.Join(" ", parts.Where(p => !IsBlank(p)));
            return AddressText(s.Length > 0 ? s : sFull);
        }

        public static bool HasName(RDOContactItem c)
        {
            return !IsBlank(c.FirstName) || !IsBlank(c.MiddleName) || !IsBlank(c.LastName);
        }

        /// <summary>A contact that stands for a company: a company name and no person's name.</summary>
        public static bool IsCompanyContact(RDOContactItem c)
        {
            return !HasName(c) && !IsBlank(c.CompanyName);
        }

        /// <summary>The sender and the one it was sent for: addresses, else names.</summary>
        public static string[] MailSenders(RDOMail m)
        {
            string[] a = Set(new[] { m.get_Fields(PR_SENDER_EMAIL_ADDRESS) as string, m.SenderEmailAddress }
                .Select(s => (s ?? "").Trim().ToLowerInvariant()));
            return a.Length > 0 ? a : Set(new[] { m.get_Fields(PR_SENDER_NAME) as string, m.SenderName }.Select(Text));
        }

        /// <summary>To, CC and BCC recipients (address, else name).</summary>
        public static string[] MailRecipients(RDOMail m)
        {
            List<string> lst = new List<string>();
            RDORecipients r = m.Recipients;
            for (int i = 1; i <= r.Count; i++)
            {
                RDORecipient rc = r.Item(i);
                if (rc.Type == 0) continue;     // the originator
                lst.Add(IsBlank(rc.Address) ? Text(rc.Name) : rc.Address.Trim().ToLowerInvariant());
            }
            return Set(lst);
        }
        #endregion

        #region appointments, tasks, journal
        /// <summary>Minutes, from the item's duration or from its start and end.</summary>
        public static int Duration(RDOMail m)
        {
            RDOAppointmentItem a = m as RDOAppointmentItem;
            if (a != null)
                return a.Duration != 0 || IsNoDate(a.Start) || IsNoDate(a.End) ? a.Duration : (int)(a.End - a.Start).TotalMinutes;
            RDOJournalItem j = m as RDOJournalItem;
            return j != null ? j.Duration : 0;
        }

        /// <summary>
        /// An all-day event (when its flag may be used), or an appointment that looks like one: it
        /// starts at midnight and lasts whole days.
        /// </summary>
        public static bool IsAllDayEventLike(object item, bool bUseAllDayEventProp)
        {
            RDOAppointmentItem a = ItemOf(item) as RDOAppointmentItem;
            if (a == null) return false;
            if (bUseAllDayEventProp && a.AllDayEvent) return true;
            int nDuration = Duration(a);
            return !IsNoDate(a.Start) && a.Start.TimeOfDay == TimeSpan.Zero && nDuration > 0 && nDuration % 1440 == 0;
        }

        /// <summary>The organizer's copy of a meeting (the original of the Appointments rule).</summary>
        public static bool IsMeetingOrganizerCopy(RDOMail m)
        {
            if (!(m is RDOAppointmentItem)) return false;
            object flags = Named(m, PSETID_Appointment, PidLidAppointmentStateFlags, PT_LONG);
            object resp = Named(m, PSETID_Appointment, PidLidResponseStatus, PT_LONG);
            int n = flags == null ? 0 : Convert.ToInt32(flags);
            return ((n & 1) != 0 && (n & 2) == 0) || (resp != null && Convert.ToInt32(resp) == 1);
        }
        #endregion

        #region attachments and moves
        public static bool IsPhoto(RDOAttachment a)
        {
            object v = a.get_Fields(PR_ATTACHMENT_CONTACTPHOTO);
            return v is bool && (bool)v;
        }

        /// <summary>Copies attachment nSrcNum (1-based) of src into dst; as the contact photo when bPhoto. The new number.</summary>
        public static int CopyAttachment(object dst, object src, int nSrcNum, bool bPhoto, bool bSave)
        {
            RDOMail d = ItemOf(dst), s = ItemOf(src);
            RDOAttachment a = d.Attachments.Add(s.Attachments.Item(nSrcNum));
            if (bPhoto)
            {
                a.set_Fields(PR_ATTACHMENT_CONTACTPHOTO, true);
                d.set_Fields(d.GetIDsFromNames(PSETID_Address, PidLidHasPicture) | PT_BOOLEAN, true);
            }
            if (bSave) d.Save();
            Log.Write(2, "CopyAttachment: " + a.DisplayName + (bPhoto ? " (photo)" : "") + " to " + d.EntryID);
            return d.Attachments.Count;
        }

        public static string MoveItem(object session, string sEntryID, string sStoreID, string sDstFolderID, string sDstStoreID)
        {
            RDOSession s = SessionOf(session);
            RDOMail m = s.GetMessageFromID(sEntryID, sStoreID);
            RDOMail moved = m.Move(s.GetFolderFromID(sDstFolderID, sDstStoreID));
            Log.Write(2, "ItemMove: " + sEntryID + " -> " + moved.EntryID);
            return moved.EntryID;
        }
        #endregion
    }

    /// <summary>Subjects of the birthday and anniversary events Outlook makes from contacts.</summary>
    internal static class Subjects
    {
        private static readonly Regex s_reSuffix = new Regex(@"^(?<name>.*?)(?:['’`]s)?\s+(?<kind>birthday|anniversary)$", RegexOptions.IgnoreCase);
        private static readonly Regex s_rePrefix = new Regex(@"^(?<kind>birthday|anniversary)(?:\s*[:\-]\s*|\s+of\s+|\s+)(?<name>.+)$", RegexOptions.IgnoreCase);

        /// <summary>
        /// "John's Birthday", "Birthday: John", "Birthday of John", "John Birthday" all give "John
        /// Birthday" (never longer than the subject); false when the subject is no such event.
        /// </summary>
        public static bool NormalizeBirthdayOrAnniversary(string sSubject, out string sNormalized)
        {
            sNormalized = sSubject;
            string s = (sSubject ?? "").Trim();
            Match m = s_reSuffix.Match(s);
            if (!m.Success) m = s_rePrefix.Match(s);
            if (!m.Success)
            {
                if (!Regex.IsMatch(s, "^(birthday|anniversary)$", RegexOptions.IgnoreCase)) return false;
                sNormalized = Kind(s);
                return true;
            }
            string sName = Regex.Replace(m.Groups["name"].Value.Trim(), @"\s+", " ");
            sNormalized = (sName.Length > 0 ? sName + " " : "") + Kind(m.Groups["kind"].Value);
            if (Encoding.UTF8.GetByteCount(sNormalized) > Encoding.UTF8.GetByteCount(sSubject)) sNormalized = sSubject;
            return true;
        }

        private static string Kind(string s) { return s.ToLowerInvariant() == "birthday" ? "Birthday" : "Anniversary"; }
    }
}
