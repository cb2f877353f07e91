/*
 * Holds a set of key/value texts parsed from raw "key = value" lines and lets callers look them up
 * by key. Assigning UnparsedTexts rebuilds the map: each non-blank line is split at its first '=',
 * surrounding quotes are dropped and backslash escapes are expanded by sprintf2. The indexer,
 * TextAsInt and GetDictionary read that map, and OnPaint draws it as an aligned listing. A white
 * background means the last parse succeeded and red means a line failed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Diagnostics;

namespace DuplicateRemover
{
    sealed class CLangControl : Control
    {
        /// <summary>
        /// Raw lines as last assigned; the list belongs to the caller.
        /// </summary>
        private List<String> m_lstUnparsed;
        private System.Collections.Generic.Dictionary<string, string> m_map;
        /// <summary>
        /// Length of the longest key, used by OnPaint to pad keys so every '=' lines up.
        /// </summary>
        private int m_chKeyMax;
        /// <summary>
        /// Scroll position of the painted listing, counted in character cells rather than pixels.
        /// </summary>
        private Point m_TextOffset = new Point(0, 0);

        public CLangControl()
        {
            InitializeComponent();
            m_lstUnparsed = new List<String>();
            m_map = new Dictionary<string, string>();
            // Hidden by default, so at run time the control holds texts rather than showing them.
            this.Visible = false;
            Font = new Font("Courier New", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
        }

        void InitializeComponent()
        {
            this.SuspendLayout();
            this.ResumeLayout(false);
        }

        [Editor("System.Windows.Forms.Design.StringCollectionEditor, System.Design, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", typeof(System.Drawing.Design.UITypeEditor))]
        public List<String> UnparsedTexts
        {
            get
            {
                return m_lstUnparsed;
            }
            set
            {
                m_lstUnparsed = value;
                // Only assigning the property re-parses; adding to the list returned by the getter
                // leaves the map unchanged.
                m_lstUnparsed_Parse();
            }
        }

        void m_lstUnparsed_Parse()
        {
            // A fresh dictionary is created rather than cleared, so a dictionary obtained earlier
            // from GetDictionary keeps the old entries.
            m_map = new System.Collections.Generic.Dictionary<string, string>();
            m_chKeyMax = 0;
            try
            {
                foreach (string s in m_lstUnparsed)
                {
                    if (s.Trim().Length > 0)
                    {
                        // A non-blank line without '=' gives -1 here and Substring throws, and a
                        // repeated key makes Add throw; either way parsing stops at that line,
                        // earlier entries stay and the background turns red.
                        int eq = s.IndexOf('=');
                        string k = s.Substring(0, eq).Trim();
                        string v = s.Substring(eq + 1).Trim();
                        // remove quotes for value
                        if (v.Length >= 2)
                        {
                            // Example: "Hello" with its quotes becomes Hello, while a value with a
                            // quote at one end only is kept as is.
                            if (v[0] == '"' && v[v.Length - 1] == '\"')
                            {
                                v = v.Substring(1, v.Length - 2);
                            }
                        }

                        v = sprintf2(v);
                        m_map.Add(k, v);
                        if (k.Length > m_chKeyMax)
                        {
                            m_chKeyMax = k.Length;
                        }
                    }
                }
                BackColor = System.Drawing.Color.White;
            }
            catch (Exception exc)
            {
                Trace.WriteLine("[ERR] in CLangControl.m_lstUnparsed_Parse : " + exc.ToString());
                BackColor = System.Drawing.Color.Red;
            }
        }

        // The .NET sprintf only supports C# formatting expressions ({1})
        // We need to use also C formatting expressions (\n, \t, \" \\)
        static private string sprintf2(string strFormat)
        {
            // Replaces each backslash together with the character after it. Example: a\tb becomes
            // a, tab, b, and \n becomes a CR LF pair; letters match case-insensitively, so \N
            // works too. Unknown escapes are logged and kept unchanged, and a backslash in the
            // last position is left alone.
            string s = strFormat;
            try
            {
                int bs = s.IndexOf('\\');
                while (bs != -1 && bs + 1 < s.Length)
                {
                    string replacement;
                    char c = s[bs + 1];
                    switch (Char.ToLower(c))
                    {
                        case '\\':
                            replacement = "\\";
                            break;
                        case 'n':
                            replacement = "\r\n";
                            break;
                        case 't':
                            replacement = "\t";
                            break;
                        case '\"':
                            replacement = "\"";
                            break;
                        default:
                            Trace.WriteLine("ERROR: Invalid format specificator '\\" + c.ToString() + "'", strFormat);
                            replacement = "\\" + c.ToString();
                            break;
                    }
                    s = s.Substring(0, bs) + replacement + s.Substring(bs + 2);
                    // The search resumes after the inserted text, so a backslash produced by \\
                    // never starts another escape; \\n therefore yields a backslash followed by n.
                    bs = s.IndexOf('\\', bs + replacement.Length);
                }
            }
            catch (Exception exc)
            {
                Trace.WriteLine("[ERR] in CLangControl.sprintf2 : " + exc.ToString());
            }
            return s;
        }

        public string this[string key]
        {
            get
            {
                try
                {
                    // A missing key returns the key itself, so callers get readable fallback text
                    // instead of an exception.
                    return m_map[key];
                }
                catch (System.Collections.Generic.KeyNotFoundException)
                {
                    return key;
                }
            }
        }

        public int TextAsInt(string key, int def)
        {
            try
            {
                System.Int32 ret;
                // Example: a value of 42 returns 42, while a value that is not an integer, or a
                // missing key, returns def.
                if (System.Int32.TryParse(m_map[key], out ret))
                    return ret;
                else
                    return def;
            }
            catch (System.Collections.Generic.KeyNotFoundException)
            {
                return def;
            }
        }

        /// <summary>
        /// Returns the live map, not a copy; a re-parse replaces it with a new one.
        /// </summary>
        public System.Collections.Generic.Dictionary<string, string> GetDictionary()
        {
            return m_map;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            try
            {
                if (m_map.Count == 0)
                {
                    // With no entries the control shows its Name so it is still labelled.
                    e.Graphics.DrawString(this.Name, Font, Brushes.Black, new PointF(2, 2));
                }
                else
                {
                    string s = null;
                    PointF pos;
                    if (m_TextOffset.X == 0 && m_TextOffset.Y == 0)
                    {
                        pos = new PointF(2, 2);
                    }
                    else
                    {
                        // The offset is scaled by the size of one character. Example: an offset of
                        // (3, 1) moves the text left by three character widths and up by one line
                        // height.
                        SizeF sz = e.Graphics.MeasureString("X", Font);
                        pos = new PointF(2 - sz.Width * m_TextOffset.X, 2 - sz.Height * m_TextOffset.Y);
                    }

                    foreach (string k in m_map.Keys)
                    {
                        string line = k;
                        if (k.Length < m_chKeyMax)
                            line = k.PadRight(m_chKeyMax);
                        // Example: with m_chKeyMax 5, a two-letter key gets three spaces before "
                        // = " and then its value in quotes.
                        line = line + " = \"" + m_map[k] + "\"";
                        if (s == null)
                            s = line;
                        else
                            s = s + "\n" + line;
                    }

                    e.Graphics.DrawString(s, Font, Brushes.Black, pos);
                }
                Rectangle r = ClientRectangle;
                r.Inflate(-1, -1);
                e.Graphics.DrawRectangle(Pens.Black, r);
            }
            catch (Exception exc)
            {
                Trace.WriteLine("[ERR] in CLangControl.OnPaint : " + exc.ToString());
            }
        }

        public Point TextOffset
        {
            get { return m_TextOffset; }
            set { m_TextOffset = value; this.Invalidate(); }
        }

    }
}
