// Stand-in for the Redemption library (namespace Redemption): the filters of RDOItems.Restrict,
// in the form the program builds them:
//   [MessageClass] = 'IPM.Contact' Or ([MessageClass] >= 'IPM.Contact.' And [MessageClass] < 'IPM.Contact/')
//   ... And [LastModificationTime] >= '2024-01-31 00:00:00'
// A condition is [Property] op 'value' (op: = <> < <= > >=); conditions join with And, Or, Not
// and parentheses. Property is a typed property name (PropDefs). Strings compare without case,
// dates and numbers by value; an item without the property does not pass the condition.

using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace Redemption
{
    internal sealed class Filter
    {
        private readonly List<string> m_tokens = new List<string>();
        private int m_i;

        public static Func<MsgRecord, bool> Parse(string sFilter)
        {
            Filter f = new Filter(sFilter ?? "");
            Func<MsgRecord, bool> e = f.Or();
            if (f.m_i != f.m_tokens.Count) throw MapiError.Invalid("Restrict: unexpected '" + f.m_tokens[f.m_i] + "' in " + sFilter);
            return e;
        }

        /// <summary>Fails for a name that no item kind knows.</summary>
        public static void CheckName(string sName)
        {
            foreach (string kind in new string[] { "Mail", "Appointment", "Contact", "Task", "Journal", "Note", "DistList" })
                if (PropDefs.Find(kind, sName) != null) return;
            throw MapiError.Invalid("unknown property [" + sName + "]");
        }

        private Filter(string s)
        {
            int i = 0;
            while (i < s.Length)
            {
                char c = s[i];
                if (char.IsWhiteSpace(c)) { i++; continue; }
                int start = i;
                if (c == '[') { i = s.IndexOf(']', i); if (i < 0) throw MapiError.Invalid("Restrict: missing ]"); i++; }
                else if (c == '\'' || c == '"')
                {
                    StringBuilder sb = new StringBuilder("'");
                    for (i++; ; i++)
                    {
                        if (i >= s.Length) throw MapiError.Invalid("Restrict: missing quote");
                        if (s[i] == c) { if (i + 1 < s.Length && s[i + 1] == c) { sb.Append(c); i++; } else { i++; break; } }
                        else sb.Append(s[i]);
                    }
                    m_tokens.Add(sb.ToString());
                    continue;
                }
                else if (c == '(' || c == ')' || c == '=') i++;
                else if (c == '<' || c == '>') { i++; if (i < s.Length && (s[i] == '=' || (c == '<' && s[i] == '>'))) i++; }
                else while (i < s.Length && !char.IsWhiteSpace(s[i]) && "()[]=<>'\"".IndexOf(s[i]) < 0) i++;
                m_tokens.Add(s.Substring(start, i - start));
            }
        }

        private string Peek { get { return m_i < m_tokens.Count ? m_tokens[m_i] : null; } }

        private bool Accept(string s)
        {
            if (Peek == null || !Peek.Equals(s, StringComparison.OrdinalIgnoreCase)) return false;
            m_i++;
            return true;
        }

        private Func<MsgRecord, bool> Or()
        {
            Func<MsgRecord, bool> a = And();
            while (Accept("Or")) { Func<MsgRecord, bool> l = a, r = And(); a = x => l(x) || r(x); }
            return a;
        }

        private Func<MsgRecord, bool> And()
        {
            Func<MsgRecord, bool> a = Unary();
            while (Accept("And")) { Func<MsgRecord, bool> l = a, r = Unary(); a = x => l(x) && r(x); }
            return a;
        }

        private Func<MsgRecord, bool> Unary()
        {
            if (Accept("Not")) { Func<MsgRecord, bool> n = Unary(); return x => !n(x); }
            if (Accept("("))
            {
                Func<MsgRecord, bool> e = Or();
                if (!Accept(")")) throw MapiError.Invalid("Restrict: missing )");
                return e;
            }
            string sName = Peek;
            if (sName == null || !sName.StartsWith("[")) throw MapiError.Invalid("Restrict: expected [Property] at '" + sName + "'");
            m_i++;
            sName = sName.Trim('[', ']').Trim();
            CheckName(sName);
            string op = Peek;
            if (op == null || !new[] { "=", "<>", "<", "<=", ">", ">=" }.Contains(op)) throw MapiError.Invalid("Restrict: expected an operator after [" + sName + "]");
            m_i++;
            string sValue = Peek;
            if (sValue == null) throw MapiError.Invalid("Restrict: missing value");
            m_i++;
            if (sValue.StartsWith("'")) sValue = sValue.Substring(1);
            return x => Test(x.GetByName(sName), op, sValue);
        }

        private static bool Test(object v, string op, string sValue)
        {
            if (v == null) return false;
            if (v is string[] arr) return arr.Any(s => Test(s, op, sValue));
            int c = ValueComparer.Instance.Compare(v, ValueComparer.Literal(v, sValue));
            switch (op)
            {
                case "=": return c == 0;
                case "<>": return c != 0;
                case "<": return c < 0;
                case "<=": return c <= 0;
                case ">": return c > 0;
                default: return c >= 0;
            }
        }
    }

    /// <summary>Orders property values: missing first, strings without case, others by value.</summary>
    internal sealed class ValueComparer : IComparer<object>
    {
        public static readonly ValueComparer Instance = new ValueComparer();

        /// <summary>A filter's text value read as the type of the property value.</summary>
        public static object Literal(object v, string s)
        {
            if (v is DateTime)
            {
                DateTime dt;
                if (DateTime.TryParse(s, CultureInfo.InvariantCulture, DateTimeStyles.None, out dt)) return dt;
                return DateTime.Parse(s, CultureInfo.CurrentCulture);
            }
            if (v is bool) return PropTypes.ParseBool(s);
            if (v is string) return s;
            return double.Parse(s, CultureInfo.InvariantCulture);
        }

        public int Compare(object a, object b)
        {
            if (a == null || b == null) return (a == null ? 0 : 1) - (b == null ? 0 : 1);
            if (a is string[] || b is string[]) return string.Compare(Join(a), Join(b), StringComparison.OrdinalIgnoreCase);
            if (a is string || b is string) return string.Compare(a.ToString(), b.ToString(), StringComparison.OrdinalIgnoreCase);
            if (a is DateTime && b is DateTime) return ((DateTime)a).CompareTo((DateTime)b);
            if (a is byte[] || b is byte[]) return 0;
            return Convert.ToDouble(a, CultureInfo.InvariantCulture).CompareTo(Convert.ToDouble(b, CultureInfo.InvariantCulture));
        }

        private static string Join(object o)
        {
            return o is IEnumerable && !(o is string) ? string.Join(", ", ((IEnumerable)o).Cast<object>()) : o.ToString();
        }
    }
}
