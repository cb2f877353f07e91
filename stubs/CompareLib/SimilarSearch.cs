// Stands in for the native CompareLib.dll: the similar-contact search (SimilarSearch_*). One contact
// is the search-by contact; every contact checked against it is Strict (ESimilarType 2: the same
// person or company name, with no conflicting company), Similar (1: a fuzzy name - swapped first
// and last name, an initial, a small typing difference - or an email or phone in common) or not
// similar (0). Contacts can be read once into a cache (AddToCache) and checked later by entry ID
// alone (CheckItemFast); one not in the cache is read from the default store then. The filled
// properties are counted as ESimilarSearchFlags says: 0 only the compared ones, 1 all the listed
// ones for similar and strict contacts, 2 all the listed ones for strict contacts, else none.

using System;
using System.Collections.Generic;
using System.Linq;
using Redemption;

namespace CompareLibStub
{
    internal sealed class SimilarSearch
    {
        private const int NOT_SIMILAR = 0, SIMILAR = 1, STRICT = 2;
        private const int FLAG_ALL_IF_SIMILAR = 1, FLAG_ALL_IF_STRICT = 2;

        public sealed class Result
        {
            public int nType, nFilledProps;
            public string sReasonLog = "", sReasonFields = "";
        }

        /// <summary>What the search reads of a contact.</summary>
        private sealed class Contact
        {
            public string EntryID, First, Last, Middle, Name, Company;
            public bool IsCompany;
            public string[] Emails, Phones, Addresses;
            public DateTime Birthday;
            public int CmpFilled, AllFilled;
            /// <summary>Label of each email and phone value (for the reason fields).</summary>
            public Dictionary<string, string> Labels = new Dictionary<string, string>();
        }

        private readonly object m_session;
        private readonly string m_sDefStoreID;
        private readonly int m_nFlags;
        private readonly Dictionary<string, Contact> m_cache = new Dictionary<string, Contact>();
        private Contact m_by;
        private int m_nChecked;
        public readonly OwnedStrings Strings = new OwnedStrings();

        public SimilarSearch(object session, string sDefStoreID, int nFlags)
        {
            m_session = Mapi.SessionOf(session);
            m_sDefStoreID = sDefStoreID;
            m_nFlags = nFlags;
        }

        /// <summary>The search-by contact; its filled properties counted as for a strict one.</summary>
        public int SetSearchBy(object item)
        {
            m_by = Read(Mapi.ItemOf(item) as RDOContactItem);
            m_nChecked = 0;
            Log.Write(2, "SimilarSearch_SetSearchByItem: " + m_by.Name + " (" + m_by.EntryID + ")");
            return Filled(m_by, STRICT);
        }

        public void LogSearchByPos()
        {
            Log.Write(3, "SimilarSearch: search-by contact at position " + m_nChecked);
            m_nChecked++;
        }

        public Result Check(object item)
        {
            return Compare(Read(Mapi.ItemOf(item) as RDOContactItem));
        }

        public void AddToCache(object item)
        {
            Contact c = Read(Mapi.ItemOf(item) as RDOContactItem);
            m_cache[c.EntryID] = c;
        }

        public Result CheckFast(string sEntryID)
        {
            Contact c;
            if (!m_cache.TryGetValue(sEntryID ?? "", out c))
            {
                c = Read(Mapi.Open(m_session, sEntryID, m_sDefStoreID) as RDOContactItem);
                m_cache[c.EntryID] = c;
            }
            return Compare(c);
        }

        public bool RemoveFromCache(string sEntryID) { return m_cache.Remove(sEntryID ?? ""); }

        private static Contact Read(RDOContactItem c)
        {
            if (c == null) throw new ArgumentException("not a contact");
            Contact r = new Contact
            {
                EntryID = c.EntryID,
                First = Mapi.Text(c.FirstName),
                Middle = Mapi.Text(c.MiddleName),
                Last = Mapi.Text(c.LastName),
                Company = Mapi.Text(c.CompanyName),
                IsCompany = Mapi.IsCompanyContact(c),
                Emails = Mapi.AnyEmail(c),
                Phones = Mapi.AnyPhone(c).Where(p => p.Length >= 7).ToArray(),
                Addresses = Mapi.AnyAddress(c),
                Birthday = c.Birthday,
            };
            r.Name = (r.First + " " + r.Last).Trim();
            if (r.Name.Length == 0) r.Name = Mapi.Text(c.FullName);
            if (r.Name.Length == 0) r.Name = r.Company;
            Label(r, "Email1", c.Email1Address, false); Label(r, "Email2", c.Email2Address, false); Label(r, "Email3", c.Email3Address, false);
            Label(r, "Business Phone", c.BusinessTelephoneNumber, true); Label(r, "Business Phone 2", c.Business2TelephoneNumber, true);
            Label(r, "Primary Phone", c.PrimaryTelephoneNumber, true); Label(r, "Mobile Phone", c.MobileTelephoneNumber, true);
            Label(r, "Home Phone", c.HomeTelephoneNumber, true); Label(r, "Home Phone 2", c.Home2TelephoneNumber, true);
            Label(r, "Other Phone", c.OtherTelephoneNumber, true);

            string[] cmp = { c.FirstName, c.MiddleName, c.LastName, c.CompanyName, c.Email1Address, c.Email2Address, c.Email3Address,
                c.HomeAddress, c.BusinessAddress, c.OtherAddress };
            r.CmpFilled = cmp.Count(s => !Mapi.IsBlank(s)) + Mapi.AnyPhone(c).Length + (Mapi.IsNoDate(c.Birthday) ? 0 : 1);
            // the fields the preview of a contact lists
            string[] all = { c.FileAs, c.Title, c.FirstName, c.MiddleName, c.LastName, c.Suffix, c.CompanyName, c.JobTitle, c.Department,
                c.BusinessTelephoneNumber, c.Business2TelephoneNumber, c.PrimaryTelephoneNumber, c.MobileTelephoneNumber,
                c.HomeTelephoneNumber, c.Home2TelephoneNumber, c.OtherTelephoneNumber, c.Email1Address, c.Email2Address, c.Email3Address,
                c.HomeAddress, c.BusinessAddress, c.OtherAddress, c.BusinessHomePage };
            r.AllFilled = all.Count(s => !Mapi.IsBlank(s)) + (c.HasPicture ? 1 : 0);
            return r;
        }

        private static void Label(Contact r, string sLabel, string sValue, bool bPhone)
        {
            string s = bPhone ? Mapi.Phone7(sValue) : (sValue ?? "").Trim().ToLowerInvariant();
            if (s.Length > 0 && !r.Labels.ContainsKey(s)) r.Labels[s] = sLabel;
        }

        private int Filled(Contact c, int nType)
        {
            if ((m_nFlags == FLAG_ALL_IF_SIMILAR && nType != NOT_SIMILAR) || (m_nFlags == FLAG_ALL_IF_STRICT && nType == STRICT)) return c.AllFilled;
            return m_nFlags == FLAG_ALL_IF_STRICT ? 0 : c.CmpFilled;
        }

        private Result Compare(Contact c)
        {
            if (m_by == null) throw new InvalidOperationException("no search-by contact");
            m_nChecked++;
            Contact b = m_by;
            if (c.EntryID == b.EntryID) return new Result { nFilledProps = Filled(c, NOT_SIMILAR) };
            List<string> fields = new List<string>(), reasons = new List<string>();
            int nType = NOT_SIMILAR;
            bool bCompanyConflict = b.Company.Length > 0 && c.Company.Length > 0 && b.Company != c.Company;

            if (b.Name.Length > 0 && b.Name == c.Name && b.IsCompany == c.IsCompany)
            {
                nType = bCompanyConflict ? SIMILAR : STRICT;
                fields.Add(c.IsCompany ? "Company" : "Full Name");
                reasons.Add((nType == STRICT ? "same name '" : "same name, other company '") + c.Name + "'");
            }
            else if (!b.IsCompany && !c.IsCompany && SimilarNames(b, c))
            {
                nType = SIMILAR;
                fields.Add("Full Name");
                reasons.Add("similar names '" + b.Name + "' / '" + c.Name + "'");
            }
            foreach (string s in b.Emails.Intersect(c.Emails))
            {
                nType = Math.Max(nType, SIMILAR);
                fields.Add(c.Labels[s]);
                reasons.Add("same email " + s);
            }
            foreach (string s in b.Phones.Intersect(c.Phones))
            {
                nType = Math.Max(nType, SIMILAR);
                fields.Add(c.Labels.ContainsKey(s) ? c.Labels[s] : "Phone");
                reasons.Add("same phone ..." + s);
            }
            if (nType != NOT_SIMILAR && b.Addresses.Intersect(c.Addresses).Any()) fields.Add("Address");

            Result r = new Result { nType = nType, nFilledProps = Filled(c, nType) };
            if (nType != NOT_SIMILAR)
            {
                r.sReasonFields = string.Join(", ", fields.Distinct());
                r.sReasonLog = (nType == STRICT ? "Strict: " : "Similar: ") + string.Join("; ", reasons);
                Log.Write(2, "SimilarSearch: " + c.EntryID + " " + r.sReasonLog);
            }
            return r;
        }

        /// <summary>Swapped first and last name, an initial for the first name, or one typing slip in a name.</summary>
        private static bool SimilarNames(Contact a, Contact b)
        {
            if (a.Last.Length == 0 && a.First.Length == 0 || b.Last.Length == 0 && b.First.Length == 0) return false;
            if (a.First == b.Last && a.Last == b.First) return true;
            if (a.Last.Length == 0 || b.Last.Length == 0) return false;
            bool bLast = a.Last == b.Last || (a.Last.Length >= 5 && Distance(a.Last, b.Last) <= 1);
            if (!bLast) return false;
            string f1 = a.First.TrimEnd('.'), f2 = b.First.TrimEnd('.');
            if (f1.Length == 0 || f2.Length == 0) return a.Last == b.Last && (f1.Length == 0) != (f2.Length == 0);
            if (f1 == f2) return true;
            if ((f1.Length == 1 || f2.Length == 1) && f1[0] == f2[0]) return true;
            return Math.Min(f1.Length, f2.Length) >= 3 && Distance(f1, f2) <= 1;
        }

        /// <summary>Edit distance (insert, delete, replace).</summary>
        private static int Distance(string s, string t)
        {
            int[] prev = Enumerable.Range(0, t.Length + 1).ToArray(), cur = new int[t.Length + 1];
            for (int i = 1; i <= s.Length; i++)
            {
                cur[0] = i;
                for (int j = 1; j <= t.Length; j++)
                    cur[j] = Math.Min(Math.Min(cur[j - 1] + 1, prev[j] + 1), prev[j - 1] + (s[i - 1] == t[j - 1] ? 0 : 1));
                int[] x = prev; prev = cur; cur = x;
            }
            return prev[t.Length];
        }
    }
}
