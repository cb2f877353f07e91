// Stand-in for the Redemption library (namespace Redemption): the profile file. One XML file per
// profile holds the session's category list and the stores with their folders and items:
//
// <profile name="Outlook">
//   <categories><category name="Red Category"/></categories>
//   <store name="Personal Folders" entryid="..." kind="skPstUnicode" default="true">
//     <named id="0x8000" guid="{00062004-0000-0000-C000-000000000046}" lid="0x8083"/>
//     <folder name="Top of Personal Folders" entryid="...">            (the IPM root)
//       <folder name="Contacts" class="IPF.Contact" default="Contacts" entryid="...">
//         <item class="IPM.Contact" entryid="...">
//           <prop name="FirstName">John</prop>                          (a typed property name)
//           <prop tag="0x3A08001F">555 1234</prop>                      (a MAPI tag)
//           <prop guid="{00062008-0000-0000-C000-000000000046}" lid="0x8586" type="0x1F">Jane</prop>
//           <prop name="Categories"><v>Red Category</v></prop>          (multi-valued)
//           <recipient type="1" name="Jane" address="jane@example.com" resolved="true"/>
//           <attachment><prop name="FileName">a.txt</prop><prop name="Data">aGk=</prop></attachment>
//           <member name="Jane" address="jane@example.com"/>           (distribution lists)
//           <link name="Jane" entryid="..."/>
//           <recurrence interval="1" dayofweekmask="2" .../>           (appointments)
//         </item>
//
// Entry IDs, the named-property map, CreationTime and LastModificationTime may be left out of a
// hand-written file: they are assigned on logon and written back. A folder's default attribute
// names a default folder (Inbox, DeletedItems, Calendar ... = rdoDefaultFolders without
// "olFolder"); a top-level folder with a default folder's usual name counts as that one. An item
// without class takes its folder's item type. Times are local, yyyy-MM-ddTHH:mm:ss; binary
// values base64; booleans true/false.

using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;

namespace Redemption
{
    /// <summary>
    /// This stub keeps the session's categories, stores, folders and items in one XML file, which
    /// Read loads and Write saves. Redemption itself takes them from the MAPI profile and the
    /// message stores it opens at logon.
    /// </summary>
    internal static class ProfileXml
    {
        #region read
        /// <summary>Reads the profile file; true when something was filled in that must be written back.</summary>
        public static bool Read(Profile p)
        {
            XElement root = XDocument.Load(p.FilePath).Root;
            bool bDirty = false;
            XElement cats = root.Element("categories");
            if (cats != null)
                foreach (XElement c in cats.Elements("category"))
                    p.Categories.Add((string)c.Attribute("name") ?? c.Value);
            foreach (XElement s in root.Elements("store"))
            {
                string sKind = (string)s.Attribute("kind");
                TxStoreKind kind = TxStoreKind.skPstUnicode;
                if (!string.IsNullOrEmpty(sKind))
                    kind = (TxStoreKind)Enum.Parse(typeof(TxStoreKind), sKind.StartsWith("sk") ? sKind : "sk" + sKind, true);
                RDOStore2 st = new RDOStore2(p, (string)s.Attribute("name") ?? "Personal Folders",
                    Id(p, (string)s.Attribute("entryid"), ref bDirty), kind, Bool(s.Attribute("default")));
                p.Stores.Add(st);
                foreach (XElement n in s.Elements("named"))
                {
                    object id = n.Attribute("lname") != null ? (object)(string)n.Attribute("lname") : PropTypes.ParseInt((string)n.Attribute("lid"));
                    st.m_named.Add(PropTypes.ParseInt((string)n.Attribute("id")), new Guid((string)n.Attribute("guid")), id);
                }
                XElement r = s.Element("folder");
                if (r != null) st.m_root = ReadFolder(st, null, r, ref bDirty);
                else { st.m_root = new RDOFolder2(st, null, "Top of " + st.m_sName, null, p.NewEntryID()); bDirty = true; }
                foreach (rdoDefaultFolders d in RDOStore.s_defaultFolders)
                {
                    RDOFolder2 f;
                    if (!st.m_defaults.ContainsKey(d) && (f = st.m_root.FindSub(RDOStore.DefaultFolderName(d))) != null)
                    {
                        st.m_defaults[d] = f;
                        bDirty = true;
                    }
                }
                bDirty |= st.m_named.Dirty;
                st.m_named.Dirty = false;
            }
            return bDirty;
        }

        private static bool Bool(XAttribute a) { return a != null && PropTypes.ParseBool(a.Value); }

        /// <summary>The entry ID given, or a new one.</summary>
        private static string Id(Profile p, string s, ref bool bDirty)
        {
            if (!string.IsNullOrEmpty(s))
            {
                if (p.Entries.ContainsKey(s)) throw new InvalidDataException(p.FilePath + ": entry ID " + s + " used twice");
                return s;
            }
            bDirty = true;
            return p.NewEntryID();
        }

        private static RDOFolder2 ReadFolder(RDOStore2 st, RDOFolder2 parent, XElement e, ref bool bDirty)
        {
            RDOFolder2 f = new RDOFolder2(st, parent, (string)e.Attribute("name") ?? "", (string)e.Attribute("class"),
                Id(st.m_profile, (string)e.Attribute("entryid"), ref bDirty));
            string sDefault = (string)e.Attribute("default");
            if (!string.IsNullOrEmpty(sDefault))
                st.m_defaults[(rdoDefaultFolders)Enum.Parse(typeof(rdoDefaultFolders), sDefault.StartsWith("ol") ? sDefault : "olFolder" + sDefault, true)] = f;
            foreach (XElement c in e.Elements())
            {
                switch (c.Name.LocalName)
                {
                    case "prop": ReadProp(st, "Folder", f.m_props, c); break;
                    case "folder": f.m_subs.Add(ReadFolder(st, f, c, ref bDirty)); break;
                    case "item": ReadItem(st, f, c, ref bDirty); break;
                }
            }
            return f;
        }

        private static void ReadItem(RDOStore2 st, RDOFolder2 f, XElement e, ref bool bDirty)
        {
            MsgData d = new MsgData();
            string sClass = (string)e.Attribute("class");
            if (string.IsNullOrEmpty(sClass)) sClass = RDOMail.MessageClassOf((rdoItemType)f.DefaultItemType);
            d.Props.Set(PropDefs.MessageClass.Tag, sClass);
            string kind = d.Kind;
            foreach (XElement c in e.Elements())
            {
                switch (c.Name.LocalName)
                {
                    case "prop": ReadProp(st, kind, d.Props, c); break;
                    case "recipient":
                        d.Recips.Add(new RecipData
                        {
                            Name = (string)c.Attribute("name") ?? "",
                            Address = (string)c.Attribute("address") ?? "",
                            Type = c.Attribute("type") != null ? PropTypes.ParseInt((string)c.Attribute("type")) : 1,
                            Resolved = c.Attribute("resolved") != null ? Bool(c.Attribute("resolved")) : !string.IsNullOrEmpty((string)c.Attribute("address"))
                        });
                        break;
                    case "attachment":
                        PropBag att = new PropBag();
                        foreach (XElement ap in c.Elements("prop")) ReadProp(st, "Attachment", att, ap);
                        d.Atts.Add(att);
                        break;
                    case "member":
                        d.Members.Add(new MemberData { Name = (string)c.Attribute("name") ?? "", Address = (string)c.Attribute("address") ?? "", IsList = Bool(c.Attribute("list")) });
                        break;
                    case "link":
                        d.Links.Add(new LinkData { Name = (string)c.Attribute("name") ?? "", EntryID = (string)c.Attribute("entryid") ?? "" });
                        break;
                    case "recurrence":
                        d.Recur = new RecurData
                        {
                            Interval = Int(c, "interval", 1), DayOfWeekMask = Int(c, "dayofweekmask", 0), DayOfMonth = Int(c, "dayofmonth", 0),
                            MonthOfYear = Int(c, "monthofyear", 0), Instance = Int(c, "instance", 0), Occurrences = Int(c, "occurrences", 0),
                            Exceptions = Int(c, "exceptions", 0), NoEndDate = c.Attribute("noenddate") == null || Bool(c.Attribute("noenddate"))
                        };
                        break;
                }
            }
            foreach (PropRef t in new[] { PropDefs.CreationTime, PropDefs.LastModificationTime })
            {
                if (d.Props.Get(t.Tag) == null) { d.Props.Set(t.Tag, RDOMail.Now); bDirty = true; }
            }
            MsgRecord rec = new MsgRecord(Id(st.m_profile, (string)e.Attribute("entryid"), ref bDirty), f, d);
            f.m_records.Add(rec);
            st.m_profile.Entries[rec.EntryID] = rec;
        }

        private static int Int(XElement e, string sAttr, int nDefault)
        {
            string s = (string)e.Attribute(sAttr);
            return string.IsNullOrEmpty(s) ? nDefault : PropTypes.ParseInt(s);
        }

        /// <summary>A prop given by name, by tag, or by guid + lid/lname + type.</summary>
        private static void ReadProp(RDOStore2 st, string kind, PropBag bag, XElement e)
        {
            int tag;
            string sName = (string)e.Attribute("name");
            if (sName != null)
            {
                PropRef p = PropDefs.Find(kind, sName);
                if (p == null) throw new InvalidDataException(st.m_profile.FilePath + ": no property named '" + sName + "'");
                tag = st.m_named.Tag(p);
            }
            else if (e.Attribute("tag") != null) tag = PropTypes.ParseInt((string)e.Attribute("tag"));
            else
            {
                object id = e.Attribute("lname") != null ? (object)(string)e.Attribute("lname") : PropTypes.ParseInt((string)e.Attribute("lid"));
                tag = (st.m_named.GetId(new Guid((string)e.Attribute("guid")), id) << 16) | PropTypes.ParseInt((string)e.Attribute("type"));
            }
            int type = PropTypes.Normalize(tag & 0xFFFF);
            object v = type == PropTypes.PT_MV_UNICODE ? (object)e.Elements("v").Select(x => x.Value).ToArray() : e.Value;
            bag.Set(tag, v);
        }
        #endregion

        #region write
        public static void Write(Profile p)
        {
            XElement root = new XElement("profile", new XAttribute("name", p.Name),
                new XElement("categories", p.Categories.Select(c => new XElement("category", new XAttribute("name", c)))));
            foreach (RDOStore2 st in p.Stores)
            {
                XElement s = new XElement("store", new XAttribute("name", st.m_sName), new XAttribute("entryid", st.m_sEntryID),
                    new XAttribute("kind", st.m_kind.ToString()), new XAttribute("default", st == p.DefaultStore ? "true" : "false"));
                foreach (KeyValuePair<int, KeyValuePair<Guid, object>> n in st.m_named.Names)
                    s.Add(new XElement("named", new XAttribute("id", PropTypes.Hex(n.Key, 4)), new XAttribute("guid", n.Value.Key.ToString("B").ToUpperInvariant()),
                        n.Value.Value is string ? new XAttribute("lname", n.Value.Value) : new XAttribute("lid", PropTypes.Hex((int)n.Value.Value, 4))));
                s.Add(WriteFolder(st, st.m_root));
                root.Add(s);
            }
            XmlWriterSettings ws = new XmlWriterSettings { Indent = true, Encoding = new UTF8Encoding(false) };
            string sTemp = p.FilePath + ".tmp";
            using (XmlWriter w = XmlWriter.Create(sTemp, ws))
                new XDocument(root).Save(w);
            if (File.Exists(p.FilePath)) File.Delete(p.FilePath);
            File.Move(sTemp, p.FilePath);
        }

        private static XElement WriteFolder(RDOStore2 st, RDOFolder2 f)
        {
            XElement e = new XElement("folder", new XAttribute("name", f.Name));
            string sClass = (string)f.m_props.Get(PropDefs.Folder_ContainerClass.Tag);
            if (sClass != null) e.Add(new XAttribute("class", sClass));
            foreach (KeyValuePair<rdoDefaultFolders, RDOFolder2> d in st.m_defaults)
                if (d.Value == f) e.Add(new XAttribute("default", d.Key.ToString().Replace("olFolder", "")));
            e.Add(new XAttribute("entryid", f.m_sEntryID));
            WriteProps(st, "Folder", f.m_props, e, PropDefs.Folder_Name.Tag, PropDefs.Folder_ContainerClass.Tag);
            foreach (RDOFolder2 sub in f.m_subs) e.Add(WriteFolder(st, sub));
            foreach (MsgRecord rec in f.m_records) e.Add(WriteItem(st, rec));
            return e;
        }

        private static XElement WriteItem(RDOStore2 st, MsgRecord rec)
        {
            MsgData d = rec.Data;
            XElement e = new XElement("item", new XAttribute("class", d.MessageClass), new XAttribute("entryid", rec.EntryID));
            WriteProps(st, d.Kind, d.Props, e, PropDefs.MessageClass.Tag);
            foreach (RecipData r in d.Recips)
                e.Add(new XElement("recipient", new XAttribute("type", r.Type), new XAttribute("name", r.Name), new XAttribute("address", r.Address),
                    new XAttribute("resolved", r.Resolved ? "true" : "false")));
            foreach (PropBag att in d.Atts)
            {
                XElement a = new XElement("attachment");
                WriteProps(st, "Attachment", att, a);
                e.Add(a);
            }
            foreach (MemberData m in d.Members)
            {
                XElement me = new XElement("member", new XAttribute("name", m.Name), new XAttribute("address", m.Address));
                if (m.IsList) me.Add(new XAttribute("list", "true"));
                e.Add(me);
            }
            foreach (LinkData l in d.Links)
                e.Add(new XElement("link", new XAttribute("name", l.Name), new XAttribute("entryid", l.EntryID)));
            if (d.Recur != null)
            {
                RecurData r = d.Recur;
                e.Add(new XElement("recurrence", new XAttribute("interval", r.Interval), new XAttribute("dayofweekmask", r.DayOfWeekMask),
                    new XAttribute("dayofmonth", r.DayOfMonth), new XAttribute("monthofyear", r.MonthOfYear), new XAttribute("instance", r.Instance),
                    new XAttribute("occurrences", r.Occurrences), new XAttribute("noenddate", r.NoEndDate ? "true" : "false"),
                    new XAttribute("exceptions", r.Exceptions)));
            }
            return e;
        }

        /// <summary>Each property by its name where it has one, else by tag or by guid + lid/lname + type.</summary>
        private static void WriteProps(RDOStore2 st, string kind, PropBag bag, XElement e, params int[] skipTags)
        {
            foreach (KeyValuePair<int, PropValue> kv in bag.Map.OrderBy(x => x.Key))
            {
                int id = kv.Key, type = kv.Value.Type;
                if (skipTags.Any(t => ((t >> 16) & 0xFFFF) == id)) continue;
                XElement pe = new XElement("prop");
                string sName = PropDefs.NameOf(kind, id, type, st.m_named);
                KeyValuePair<Guid, object> named;
                if (sName != null) pe.Add(new XAttribute("name", sName));
                else if (id >= 0x8000 && st.m_named.Names.TryGetValue(id, out named))
                {
                    pe.Add(new XAttribute("guid", named.Key.ToString("B").ToUpperInvariant()));
                    pe.Add(named.Value is string ? new XAttribute("lname", named.Value) : new XAttribute("lid", PropTypes.Hex((int)named.Value, 4)));
                    pe.Add(new XAttribute("type", PropTypes.Hex(type, 2)));
                }
                else pe.Add(new XAttribute("tag", PropTypes.Hex((id << 16) | type, 8)));
                if (kv.Value.Value is string[] arr) pe.Add(arr.Select(x => new XElement("v", x)));
                else pe.Add(PropTypes.Format(kv.Value.Value, type));
                e.Add(pe);
            }
        }
        #endregion
    }
}
