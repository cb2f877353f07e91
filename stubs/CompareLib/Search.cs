// Stands in for the native CompareLib.dll: the duplicate search (Search_*). Items are added by
// entry ID, read from the session and compared on the profile's compare properties, each with its
// compare method (ECompareMethod) and compare group; the profile's exceptions (ECompareLibException)
// apply. A new item joins the first group whose original it equals, or starts a group with the
// first lone item it equals. Each group's original follows the folder priority passed to Search_Add
// (the lower number wins), then the original definition (EProfileOriginalDefinition), then the
// order in which the items were added. Search_Build reports what changed since the last build.
//
// Numbers read from src/Enums.cs: ECompareAlgorithm Similar 0, Identical 1; EProfileOriginalDefinition
// MostFilled 0, Oldest 1, LastModified 2, FieldValue 3, Mails2Mails 4, Appointments 5;
// ECompareLibException 1..9 (ApntSubject ... JrnlSubjectEmptyOnBothSides); ESearchBuildChange
// OriginalAdd 1, DuplicateAdd 2, OriginalRemove 3, DuplicateRemove 4; ECompareMethod 0..8.

using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Redemption;

namespace CompareLibStub
{
    /// <summary>One compare property as CCompareLib.TComparyProp gives it, and how it is read and compared.</summary>
    internal sealed class CmpProp
    {
        // ECompareMethod
        public const int cmDefault = 0, cmSysTimeApprox10m = 1, cmSysTimeApprox24h = 2, cmApntAlldaylikeSubject = 3,
            cmPhoneLast7Digits = 4, cmBirthday = 5, cmApntAlldaylikeStart = 6, cmRecipients = 7, cmApntApproxStart = 8;

        public enum EState { Empty, OneSided, Equal, Different }

        public string Key, Guid, IdS;
        public int Tag, IdN, Type, Method, Group;
        public bool Selected;

        public static List<CmpProp> ReadAll(IntPtr pProps)
        {
            TComparyProps props = new TComparyProps();
            Marshal.PtrToStructure(pProps, props);
            int cb = Marshal.SizeOf(typeof(TComparyProp));
            List<CmpProp> lst = new List<CmpProp>();
            for (int i = 0; i < props.cValues; i++)
            {
                TComparyProp p = new TComparyProp();
                Marshal.PtrToStructure(props.lpValues + i * cb, p);
                lst.Add(new CmpProp
                {
                    Key = p.swKey ?? "", Tag = p.nTag, Guid = p.sGUID ?? "", IdN = p.nID, IdS = p.swID ?? "", Type = p.nType,
                    Selected = p.nPropUsage != 0, Method = p.nCmpMethod, Group = p.nCmpGroup,
                });
            }
            return lst;
        }

        private bool IsLibraryProp { get { return Tag == 0 && string.Equals(Guid, Mapi.CLPROPEX_GUID, StringComparison.OrdinalIgnoreCase); } }

        /// <summary>Only the library's "Any" properties: one common value makes them equal.</summary>
        private bool IsAny { get { return IsLibraryProp && IdN != Mapi.CLPROPEX_MAIL_RECIPIENTS && IdN != Mapi.CLPROPEX_COMPANY_CONTACT; } }

        private int ValueType { get { return (Tag != 0 ? Tag : Type) & 0xFFFF; } }

        public object Read(RDOMail m)
        {
            if (Key.EndsWith(".AllDayEventLike", StringComparison.OrdinalIgnoreCase)) return Mapi.IsAllDayEventLike(m, true);
            if (IsLibraryProp)
            {
                RDOContactItem c = m as RDOContactItem;
                switch (IdN)
                {
                    case Mapi.CLPROPEX_ANY_ADDRESS: return c == null ? null : Mapi.AnyAddress(c);
                    case Mapi.CLPROPEX_ANY_EMAIL: return c == null ? null : Mapi.AnyEmail(c);
                    case Mapi.CLPROPEX_ANY_PHONE: return c == null ? null : Mapi.AnyPhone(c);
                    case Mapi.CLPROPEX_COMPANY_CONTACT: return c != null && Mapi.IsCompanyContact(c);
                    case Mapi.CLPROPEX_MAIL_SENDERS: return Mapi.MailSenders(m);
                    case Mapi.CLPROPEX_MAIL_RECIPIENTS: return Mapi.MailRecipients(m);
                    default: return null;
                }
            }
            object v = Tag != 0 ? m.get_Fields(Tag)
                : Guid.Length == 0 ? null : Mapi.Named(m, Guid, IdS.Length > 0 ? (object)IdS : IdN, Type);
            if (v == null && ValueType == Mapi.PT_BOOLEAN) v = false;   // a flag not set is false
            return v;
        }

        /// <summary>Filled: text that is not blank, a date, a flag that is set, a number other than 0, data.</summary>
        public static bool IsFilled(object v)
        {
            if (v == null) return false;
            if (v is string s) return !Mapi.IsBlank(s);
            if (v is string[] a) return a.Any(x => !Mapi.IsBlank(x));
            if (v is byte[] b) return b.Length > 0;
            if (v is DateTime d) return !Mapi.IsNoDate(d);
            if (v is bool f) return f;
            try { return Convert.ToDouble(v) != 0; } catch { return true; }
        }

        /// <summary>
        /// Identical: the values must be the same (both missing is the same). Similar: text compares
        /// trimmed and without case, a value missing on one side is no difference, and the methods
        /// allow their tolerances.
        /// </summary>
        public EState Compare(object a, bool bAllDayLikeA, object b, bool bAllDayLikeB, bool bIdentical)
        {
            bool bA = IsFilled(a), bB = IsFilled(b);
            bool bFlagOrNumber = a != null && b != null && !(a is string || a is string[] || a is byte[] || a is DateTime);
            if (bFlagOrNumber && (bA || bB)) return Equals(a, b) || Convert.ToDouble(a) == Convert.ToDouble(b) ? EState.Equal : EState.Different;
            if (!bA && !bB) return EState.Empty;
            if (!bA || !bB) return bIdentical ? EState.Different : EState.OneSided;

            if (a is DateTime da && b is DateTime db)
            {
                double s = Math.Abs((da - db).TotalSeconds);
                switch (Method)
                {
                    case cmSysTimeApprox10m: return s <= 600 ? EState.Equal : EState.Different;
                    case cmSysTimeApprox24h:
                    case cmBirthday: return s < 86400 ? EState.Equal : EState.Different;
                    case cmApntApproxStart: return s <= 181 ? EState.Equal : EState.Different;
                    case cmApntAlldaylikeStart: return (bAllDayLikeA && bAllDayLikeB ? s < 86400 : s < 1) ? EState.Equal : EState.Different;
                    default: return s < 1 ? EState.Equal : EState.Different;
                }
            }
            if (a is string[] || b is string[])
            {
                string[] sa = Values(a), sb = Values(b);
                if (IsAny && !bIdentical)
                    // nothing in common is no proof of a difference, but for the senders of a mail
                    return sa.Intersect(sb).Any() ? EState.Equal : IdN == Mapi.CLPROPEX_MAIL_SENDERS ? EState.Different : EState.OneSided;
                return new HashSet<string>(sa).SetEquals(sb) ? EState.Equal : EState.Different;
            }
            if (a is string sa1 && b is string sb1)
            {
                if (Method == cmApntAlldaylikeSubject)
                {
                    string n;
                    if (bAllDayLikeA && Subjects.NormalizeBirthdayOrAnniversary(sa1, out n)) sa1 = n;
                    if (bAllDayLikeB && Subjects.NormalizeBirthdayOrAnniversary(sb1, out n)) sb1 = n;
                }
                bool bEq = Method == cmPhoneLast7Digits ? Mapi.Phone7(sa1) == Mapi.Phone7(sb1)
                    : bIdentical ? sa1 == sb1 : Mapi.Text(sa1) == Mapi.Text(sb1);
                return bEq ? EState.Equal : EState.Different;
            }
            if (a is byte[] ba && b is byte[] bb) return ba.SequenceEqual(bb) ? EState.Equal : EState.Different;
            return Equals(a, b) ? EState.Equal : EState.Different;
        }

        private string[] Values(object v)
        {
            IEnumerable<string> e = v is string[] a ? a : new[] { v as string ?? "" };
            e = Method == cmPhoneLast7Digits ? e.Select(Mapi.Phone7) : e.Select(Mapi.Text);
            return e.Where(s => s.Length > 0).Distinct().ToArray();
        }
    }

    internal sealed class Search
    {
        private const int ALG_IDENTICAL = 1;
        // EProfileOriginalDefinition
        private const int OD_MOST_FILLED = 0, OD_OLDEST = 1, OD_LAST_MODIFIED = 2, OD_FIELD_VALUE = 3, OD_MAILS2MAILS = 4, OD_APPOINTMENTS = 5;
        // ECompareLibException
        private const int EX_APNT_SUBJECT = 1, EX_CONT_COMPANY_CONTACT = 2, EX_CONT_FIRST_LAST_ON_DIFF_SIDES = 3, EX_CONT_FIRST_LAST = 4,
            EX_TASK_SUBJECT_EMPTY_ON_ONE_SIDE = 5, EX_TASK_START_AND_DUE_ON_DIFF_SIDES = 6, EX_MAIL_SUBJECT_EMPTY_ON_ONE_SIDE = 7,
            EX_JRNL_SUBJECT_EMPTY_ON_ONE_SIDE = 8, EX_JRNL_SUBJECT_EMPTY_ON_BOTH_SIDES = 9;
        // ESearchBuildChange
        public const int OriginalAdd = 1, DuplicateAdd = 2, OriginalRemove = 3, DuplicateRemove = 4;

        public sealed class Entry
        {
            public string EntryID, StoreID;
            public int Priority, Order, Filled;
            public RDOMail Item;
            public object[] Values;
            public bool AllDayLike;
            public string Key { get { return StoreID + "|" + EntryID; } }
        }

        public sealed class Group
        {
            public Entry Original;
            public readonly List<Entry> Duplicates = new List<Entry>();
            // as reported by the last build
            public Entry BuiltOriginal;
            public List<Entry> BuiltDuplicates = new List<Entry>();
        }

        public sealed class Change
        {
            public int nType, nDuplicateIndex = -1;
            public Entry Original, Duplicate;
        }

        private readonly object m_session;
        private readonly List<CmpProp> m_props;
        private readonly TOriginalDefinition m_od;
        private readonly string m_sODValue;
        private readonly bool m_bIdentical, m_bUseCmpGroups;
        private readonly HashSet<int> m_exceptions;
        private readonly List<Entry> m_loners = new List<Entry>();
        private readonly HashSet<string> m_keys = new HashSet<string>();
        private List<Change> m_changes = new List<Change>();
        public readonly List<Group> Groups = new List<Group>();
        public readonly OwnedStrings Strings = new OwnedStrings();

        public Search(object session, List<CmpProp> props, TOriginalDefinition od, int nAlgorithm, bool bUseCmpGroups, int[] exceptions)
        {
            m_session = Mapi.SessionOf(session);
            m_props = props;
            m_od = od;
            // the caller frees its copy when Search_Create2 returns
            m_sODValue = od.dwDefinition == OD_FIELD_VALUE && od.nFieldType == Mapi.PT_UNICODE && od.strVal != IntPtr.Zero ? Marshal.PtrToStringUni(od.strVal) : null;
            m_bIdentical = nAlgorithm == ALG_IDENTICAL;
            m_bUseCmpGroups = bUseCmpGroups;
            m_exceptions = new HashSet<int>(exceptions);
            Log.Write(1, string.Format("Search_Create2: {0} properties ({1} selected), definition {2}, algorithm {3}, groups {4}, exceptions {5}",
                props.Count, props.Count(p => p.Selected), od.dwDefinition, nAlgorithm, bUseCmpGroups, string.Join(",", exceptions)));
        }

        public bool Add(string sEntryID, string sStoreID, int nPriority, out bool bDuplicate)
        {
            bDuplicate = false;
            Entry e = new Entry { EntryID = sEntryID ?? "", StoreID = sStoreID ?? "", Priority = nPriority };
            if (!m_keys.Add(e.Key)) return true;    // already in the search
            e.Order = m_keys.Count;
            e.Item = Mapi.Open(m_session, sEntryID, sStoreID);
            e.AllDayLike = Mapi.IsAllDayEventLike(e.Item, true);
            e.Values = m_props.Select(p => p.Read(e.Item)).ToArray();
            e.Filled = e.Values.Count(CmpProp.IsFilled);

            Group g = Groups.FirstOrDefault(x => Equal(e, x.Original));
            if (g == null)
            {
                Entry lone = m_loners.FirstOrDefault(x => Equal(e, x));
                if (lone == null)
                {
                    m_loners.Add(e);
                    Log.Write(3, "Search_Add: " + sEntryID + " alone");
                    return true;
                }
                m_loners.Remove(lone);
                g = new Group { Original = lone };
                Groups.Add(g);
            }
            g.Duplicates.Add(e);
            ChooseOriginal(g);
            bDuplicate = true;
            Log.Write(2, "Search_Add: " + sEntryID + " duplicate, original " + g.Original.EntryID);
            return true;
        }

        #region comparison
        private bool Equal(Entry a, Entry b)
        {
            CmpProp.EState[] st = new CmpProp.EState[m_props.Count];
            for (int i = 0; i < m_props.Count; i++)
                if (m_props[i].Selected)
                    st[i] = m_props[i].Compare(a.Values[i], a.AllDayLike, b.Values[i], b.AllDayLike, m_bIdentical);

            string sKind = Mapi.Kind(a.Item);
            if (sKind != Mapi.Kind(b.Item)) return false;
            RDOContactItem ca = a.Item as RDOContactItem, cb = b.Item as RDOContactItem;
            if (ca != null && cb != null && Has(EX_CONT_FIRST_LAST_ON_DIFF_SIDES) && NamesSwapped(ca, cb))
                for (int i = 0; i < m_props.Count; i++)
                    if (m_props[i].Tag == Mapi.PR_GIVEN_NAME || m_props[i].Tag == Mapi.PR_SURNAME) st[i] = CmpProp.EState.Equal;

            List<int> sel = Enumerable.Range(0, m_props.Count).Where(i => m_props[i].Selected).ToList();
            if (sel.Count == 0 || sel.Any(i => st[i] == CmpProp.EState.Different)) return false;
            if (m_bIdentical)
            {
                if (!SameContents(a.Item, b.Item)) return false;
            }
            else if (m_bUseCmpGroups)
            {
                // the first group (lowest number) where both items have a value decides: it must hold an equal value
                int? g = sel.Select(i => m_props[i].Group).Distinct().OrderBy(x => x)
                    .Cast<int?>().FirstOrDefault(x => sel.Any(i => m_props[i].Group == x && CmpProp.IsFilled(a.Values[i]))
                        && sel.Any(i => m_props[i].Group == x && CmpProp.IsFilled(b.Values[i])));
                if (g == null || !sel.Any(i => m_props[i].Group == g && st[i] == CmpProp.EState.Equal)) return false;
            }
            else if (!sel.Any(i => st[i] == CmpProp.EState.Equal)) return false;

            return ExceptionsAllow(sKind, a.Item, b.Item);
        }

        private bool Has(int nException) { return m_exceptions.Contains(nException); }

        private static bool Same(string a, string b) { return Mapi.Text(a) == Mapi.Text(b); }

        /// <summary>First name of one equals last name of the other and the other way round (not both blank).</summary>
        private static bool NamesSwapped(RDOContactItem a, RDOContactItem b)
        {
            return Same(a.FirstName, b.LastName) && Same(a.LastName, b.FirstName) && !(Same(a.FirstName, b.FirstName) && Same(a.LastName, b.LastName))
                && !(Mapi.IsBlank(a.FirstName) && Mapi.IsBlank(a.LastName));
        }

        private bool ExceptionsAllow(string sKind, RDOMail a, RDOMail b)
        {
            bool bSubjA = !Mapi.IsBlank(a.Subject), bSubjB = !Mapi.IsBlank(b.Subject);
            switch (sKind)
            {
                case "Appointment":
                    if (Has(EX_APNT_SUBJECT) && (!bSubjA || !bSubjB) && Mapi.Duration(a) != Mapi.Duration(b)) return false;
                    break;
                case "Task":
                    RDOTaskItem ta = (RDOTaskItem)a, tb = (RDOTaskItem)b;
                    if (Has(EX_TASK_SUBJECT_EMPTY_ON_ONE_SIDE) && bSubjA != bSubjB) return false;
                    if (Has(EX_TASK_START_AND_DUE_ON_DIFF_SIDES) && (OnlyFirst(ta.StartDate, ta.DueDate) && OnlyFirst(tb.DueDate, tb.StartDate)
                        || OnlyFirst(ta.DueDate, ta.StartDate) && OnlyFirst(tb.StartDate, tb.DueDate))) return false;
                    break;
                case "Mail":
                    if (Has(EX_MAIL_SUBJECT_EMPTY_ON_ONE_SIDE) && bSubjA != bSubjB) return false;
                    break;
                case "Activity":
                    if (Has(EX_JRNL_SUBJECT_EMPTY_ON_ONE_SIDE) && bSubjA != bSubjB) return false;
                    if (Has(EX_JRNL_SUBJECT_EMPTY_ON_BOTH_SIDES) && !bSubjA && !bSubjB && Mapi.Duration(a) != Mapi.Duration(b)) return false;
                    break;
                case "Contact":
                    RDOContactItem ca = (RDOContactItem)a, cb = (RDOContactItem)b;
                    if (Has(EX_CONT_COMPANY_CONTACT) && (Mapi.IsCompanyContact(ca) && Mapi.HasName(cb) || Mapi.IsCompanyContact(cb) && Mapi.HasName(ca))) return false;
                    if (Has(EX_CONT_FIRST_LAST) && NamesPartlyEqual(ca, cb) && !DetailsMatch(ca, cb)) return false;
                    break;
            }
            return true;
        }

        private static bool OnlyFirst(DateTime d1, DateTime d2) { return !Mapi.IsNoDate(d1) && Mapi.IsNoDate(d2); }

        /// <summary>Only the first or only the last name equal, or a person's name on one side and none on the other.</summary>
        private static bool NamesPartlyEqual(RDOContactItem a, RDOContactItem b)
        {
            bool bFirst = !Mapi.IsBlank(a.FirstName) && Same(a.FirstName, b.FirstName);
            bool bLast = !Mapi.IsBlank(a.LastName) && Same(a.LastName, b.LastName);
            return bFirst != bLast || Mapi.HasName(a) != Mapi.HasName(b);
        }

        /// <summary>An email, an address, a personal phone or the birthday in common.</summary>
        private static bool DetailsMatch(RDOContactItem a, RDOContactItem b)
        {
            return Mapi.AnyEmail(a).Intersect(Mapi.AnyEmail(b)).Any()
                || Mapi.AnyAddress(a).Intersect(Mapi.AnyAddress(b)).Any()
                || Mapi.PersonalPhones(a).Intersect(Mapi.PersonalPhones(b)).Any()
                || !Mapi.IsNoDate(a.Birthday) && !Mapi.IsNoDate(b.Birthday) && Math.Abs((a.Birthday - b.Birthday).TotalHours) < 24;
        }

        /// <summary>Identical items also share their body and their attachments.</summary>
        private static bool SameContents(RDOMail a, RDOMail b)
        {
            if ((a.Body ?? "").TrimEnd() != (b.Body ?? "").TrimEnd()) return false;
            return Matrix.Fingerprints(a).OrderBy(s => s).SequenceEqual(Matrix.Fingerprints(b).OrderBy(s => s));
        }
        #endregion

        #region originals
        private void ChooseOriginal(Group g)
        {
            List<Entry> all = new List<Entry> { g.Original };
            all.AddRange(g.Duplicates);
            Entry best = all.OrderBy(e => e.Priority).ThenBy(e => Rank(e)).ThenBy(e => e.Order).First();
            if (best == g.Original) return;
            g.Duplicates.Remove(best);
            g.Duplicates.Add(g.Original);
            g.Duplicates.Sort((x, y) => x.Order.CompareTo(y.Order));
            g.Original = best;
        }

        /// <summary>The lower, the better suited as the original.</summary>
        private double Rank(Entry e)
        {
            switch (m_od.dwDefinition)
            {
                case OD_MOST_FILLED: return -e.Filled;
                case OD_OLDEST: return Ticks(e.Item.CreationTime);
                case OD_LAST_MODIFIED: return -Ticks(e.Item.LastModificationTime);
                case OD_FIELD_VALUE: return HasFieldValue(e) ? 0 : 1;
                case OD_APPOINTMENTS: return Mapi.IsMeetingOrganizerCopy(e.Item) ? 0 : 1;
                default: return 0;      // OD_MAILS2MAILS: the first in search order
            }
        }

        private static double Ticks(DateTime d) { return Mapi.IsNoDate(d) ? double.MaxValue / 2 : d.Ticks; }

        private bool HasFieldValue(Entry e)
        {
            if (m_od.nFieldIndex < 0 || m_od.nFieldIndex >= e.Values.Length) return false;
            object v = e.Values[m_od.nFieldIndex];
            if (m_od.bEmptyVal != 0) return !CmpProp.IsFilled(v);
            if (v == null) return false;
            switch (m_od.nFieldType)
            {
                case Mapi.PT_BOOLEAN: return Convert.ToBoolean(v) == (m_od.bVal != 0);
                case Mapi.PT_SHORT: return Convert.ToInt32(v) == m_od.i2Val;
                case Mapi.PT_LONG: return Convert.ToInt32(v) == m_od.i4Val;
                case Mapi.PT_DOUBLE: return Math.Abs(Convert.ToDouble(v) - m_od.dblVal) < 1e-9;
                case Mapi.PT_SYSTIME:
                    if (!(v is DateTime)) return false;
                    DateTime d = ((DateTime)v).Kind == DateTimeKind.Utc ? (DateTime)v : ((DateTime)v).ToUniversalTime();
                    SYSTEMTIME st = m_od.stVal;
                    return d.Year == st.wYear && d.Month == st.wMonth && d.Day == st.wDay && d.Hour == st.wHour && d.Minute == st.wMinute && d.Second == st.wSecond;
                default:
                    string s = v is string[] a ? string.Join(", ", a) : Convert.ToString(v);
                    return Mapi.Text(s) == Mapi.Text(m_sODValue);
            }
        }
        #endregion

        #region build
        /// <summary>The changes since the last build, in order: removals first, then additions; their count.</summary>
        public int Build()
        {
            List<Change> lst = new List<Change>();
            foreach (Group g in Groups)
            {
                if (g.BuiltOriginal != null && g.BuiltOriginal != g.Original)
                {
                    lst.Add(new Change { nType = OriginalRemove, Original = g.BuiltOriginal });
                    g.BuiltOriginal = null;
                    g.BuiltDuplicates = new List<Entry>();
                }
                else if (g.BuiltOriginal != null)
                    foreach (Entry d in g.BuiltDuplicates.Where(d => !g.Duplicates.Contains(d)))
                        lst.Add(new Change { nType = DuplicateRemove, Original = g.Original, Duplicate = d });
            }
            foreach (Group g in Groups)
            {
                if (g.BuiltOriginal == null) lst.Add(new Change { nType = OriginalAdd, Original = g.Original });
                for (int i = 0; i < g.Duplicates.Count; i++)
                    if (!g.BuiltDuplicates.Contains(g.Duplicates[i]))
                        lst.Add(new Change { nType = DuplicateAdd, Original = g.Original, Duplicate = g.Duplicates[i], nDuplicateIndex = i });
                g.BuiltOriginal = g.Original;
                g.BuiltDuplicates = new List<Entry>(g.Duplicates);
            }
            m_changes = lst;
            Strings.Clear();
            Log.Write(1, string.Format("Search_Build: {0} groups, {1} duplicates, {2} changes", Groups.Count, Groups.Sum(g => g.Duplicates.Count), lst.Count));
            return lst.Count;
        }

        public Change GetChange(int i) { return i >= 0 && i < m_changes.Count ? m_changes[i] : null; }
        #endregion
    }
}
