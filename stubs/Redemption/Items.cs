// Stand-in for the Redemption library (namespace Redemption): items. RDOMail and the item types
// derived from it (RDOContactItem, RDOAppointmentItem, RDOTaskItem, RDONoteItem, RDOJournalItem,
// RDODistListItem); an item's type follows its message class. As in MAPI, an opened item works
// on its own copy of the stored data: changes reach the store (and the profile file) on Save.
// Display stands in for Outlook's item window.
// The typed members read and write the properties named in PropDefs, the same ones Fields[tag]
// reaches (named properties through the store's GetIDsFromNames map).

using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace Redemption
{
    /// <summary>A stored item: its entry ID, folder and committed data.</summary>
    internal sealed class MsgRecord
    {
        public string EntryID;
        public RDOFolder2 Folder;
        public MsgData Data;
        public bool Deleted;

        public MsgRecord(string sEntryID, RDOFolder2 folder, MsgData data)
        {
            EntryID = sEntryID;
            Folder = folder;
            Data = data;
        }

        /// <summary>The value of a typed property name (for Restrict and Sort).</summary>
        public object GetByName(string sName)
        {
            PropRef p = PropDefs.Find(Data.Kind, sName);
            return p == null ? null : Data.Get(Folder.m_store.m_named.Tag(p));
        }
    }

    internal sealed class RecipData
    {
        public string Name = "", Address = "";
        public int Type = 1;
        public bool Resolved;
        public RecipData Clone() { return (RecipData)MemberwiseClone(); }
    }

    internal sealed class MemberData
    {
        public string Name = "", Address = "";
        public bool IsList;
        public MemberData Clone() { return (MemberData)MemberwiseClone(); }
    }

    internal sealed class LinkData
    {
        public string Name = "", EntryID = "";
        public LinkData Clone() { return (LinkData)MemberwiseClone(); }
    }

    internal sealed class RecurData
    {
        public int Interval = 1, DayOfWeekMask, DayOfMonth, MonthOfYear, Instance, Occurrences, Exceptions;
        public bool NoEndDate = true;
        public RecurData Clone() { return (RecurData)MemberwiseClone(); }
    }

    /// <summary>Everything an item holds: properties, recipients, attachments, DL members, links, recurrence.</summary>
    internal sealed class MsgData
    {
        public PropBag Props = new PropBag();
        public List<RecipData> Recips = new List<RecipData>();
        public List<PropBag> Atts = new List<PropBag>();
        public List<MemberData> Members = new List<MemberData>();
        public List<LinkData> Links = new List<LinkData>();
        public RecurData Recur;

        public MsgData Clone()
        {
            MsgData d = new MsgData();
            d.Props = Props.Clone();
            d.Recips = Recips.Select(r => r.Clone()).ToList();
            d.Atts = Atts.Select(a => a.Clone()).ToList();
            d.Members = Members.Select(m => m.Clone()).ToList();
            d.Links = Links.Select(l => l.Clone()).ToList();
            d.Recur = Recur == null ? null : Recur.Clone();
            return d;
        }

        public string MessageClass { get { return (string)Props.Get(PropDefs.MessageClass.Tag) ?? "IPM.Note"; } }

        /// <summary>The kind that picks a name's meaning in PropDefs.</summary>
        public string Kind { get { return KindOf(MessageClass); } }

        public static string KindOf(string sClass)
        {
            foreach (KeyValuePair<string, string> kv in s_kinds)
                if (sClass.Equals(kv.Key, StringComparison.OrdinalIgnoreCase) || sClass.StartsWith(kv.Key + ".", StringComparison.OrdinalIgnoreCase))
                    return kv.Value;
            return "Mail";
        }

        private static readonly KeyValuePair<string, string>[] s_kinds = {
            new KeyValuePair<string, string>("IPM.Appointment", "Appointment"),
            new KeyValuePair<string, string>("IPM.Contact", "Contact"),
            new KeyValuePair<string, string>("IPM.Task", "Task"),
            new KeyValuePair<string, string>("IPM.Activity", "Journal"),
            new KeyValuePair<string, string>("IPM.StickyNote", "Note"),
            new KeyValuePair<string, string>("IPM.DistList", "DistList") };

        /// <summary>A property; PR_HASATTACH, PR_DISPLAY_TO/CC/BCC and (when not stored) PR_MESSAGE_SIZE are worked out as MAPI does.</summary>
        public object Get(int tag)
        {
            int id = (tag >> 16) & 0xFFFF;
            int type = PropTypes.Normalize(tag & 0xFFFF);
            bool bAny = type == PropTypes.PT_UNSPECIFIED;
            if (id == 0x0E1B && (bAny || type == PropTypes.PT_BOOLEAN)) return Atts.Count > 0;
            if (id >= 0x0E02 && id <= 0x0E04 && (bAny || type == PropTypes.PT_UNICODE) && Recips.Count > 0)
            {
                int nRecipType = 0x0E05 - id;   // TO 1, CC 2, BCC 3
                string s = string.Join("; ", Recips.Where(r => r.Type == nRecipType).Select(r => r.Name));
                return s.Length > 0 ? s : null;
            }
            object v = Props.Get(tag);
            if (v == null && id == 0x0E08 && (bAny || type == PropTypes.PT_LONG)) return ComputedSize();
            return v;
        }

        /// <summary>
        /// A rough figure made up by this stub, used only when no PR_MESSAGE_SIZE is stored; a real
        /// store works out and reports the size itself. For example, one recipient and a single
        /// 5-character string property give 128 + 64 + (2 * 5 + 8) = 210.
        /// </summary>
        private int ComputedSize()
        {
            int n = 128 + 64 * Recips.Count;
            foreach (PropValue p in Props.Map.Values)
                n += p.Value is string s ? 2 * s.Length + 8 : p.Value is byte[] b ? b.Length + 8 : p.Value is string[] a ? a.Sum(x => 2 * x.Length + 8) : 16;
            foreach (PropBag att in Atts)
                n += 256 + ((att.Get(PropDefs.Attachment_Data.Tag) as byte[])?.Length ?? 0);
            return n;
        }

        /// <summary>Moves named properties from one store's ids to another's.</summary>
        public void Remap(NamedMap from, NamedMap to)
        {
            if (from == to) return;
            foreach (PropBag bag in new[] { Props }.Concat(Atts))
                foreach (KeyValuePair<int, PropValue> kv in bag.Map.Where(kv => kv.Key >= 0x8000).ToList())
                {
                    bag.Map.Remove(kv.Key);
                    KeyValuePair<Guid, object> name;
                    if (from.Names.TryGetValue(kv.Key, out name)) bag.Map[to.GetId(name.Key, name.Value)] = kv.Value;
                }
        }
    }

    public class RDOMail : IPropHolder
    {
        internal MsgRecord m_rec;           // null until the new item is saved
        internal RDOFolder2 m_folder;
        internal MsgData m_data;            // this object's working copy
        private bool m_bDeleted;

        internal static readonly DateTime NoDate = new DateTime(4501, 1, 1);

        internal RDOMail() { }

        /// <summary>A new object on a stored item; its type follows the message class.</summary>
        internal static RDOMail Open(MsgRecord rec)
        {
            RDOMail m = Create(rec.Data.Kind);
            m.m_rec = rec;
            m.m_folder = rec.Folder;
            m.m_data = rec.Data.Clone();
            return m;
        }

        internal static RDOMail CreateNew(RDOFolder2 folder, string sClass)
        {
            RDOMail m = Create(MsgData.KindOf(sClass));
            m.m_folder = folder;
            m.m_data = new MsgData();
            DateTime now = Now;
            m.m_data.Props.Set(PropDefs.MessageClass.Tag, sClass);
            m.m_data.Props.Set(PropDefs.CreationTime.Tag, now);
            m.m_data.Props.Set(PropDefs.LastModificationTime.Tag, now);
            return m;
        }

        private static RDOMail Create(string kind)
        {
            switch (kind)
            {
                case "Appointment": return new RDOAppointmentItem();
                case "Contact": return new RDOContactItem();
                case "Task": return new RDOTaskItem();
                case "Journal": return new RDOJournalItem();
                case "Note": return new RDONoteItem();
                case "DistList": return new RDODistListItem();
                default: return new RDOMail();
            }
        }

        internal static string MessageClassOf(rdoItemType t)
        {
            switch (t)
            {
                case rdoItemType.olAppointmentItem: return "IPM.Appointment";
                case rdoItemType.olContactItem: return "IPM.Contact";
                case rdoItemType.olTaskItem: return "IPM.Task";
                case rdoItemType.olJournalItem: return "IPM.Activity";
                case rdoItemType.olNoteItem: return "IPM.StickyNote";
                case rdoItemType.olPostItem: return "IPM.Post";
                case rdoItemType.olDistributionListItem: return "IPM.DistList";
                default: return "IPM.Note";
            }
        }

        /// <summary>Whole seconds, so a time survives the round trip through the profile file.</summary>
        internal static DateTime Now
        {
            get { DateTime t = DateTime.Now; return t.AddTicks(-(t.Ticks % TimeSpan.TicksPerSecond)); }
        }

        internal Profile P { get { return m_folder.m_store.m_profile; } }

        #region properties by tag
        object IPropHolder.GetProp(int tag) { return m_data.Get(tag); }
        void IPropHolder.SetProp(int tag, object value) { m_data.Props.Set(tag, value); }

        public RdoFields Fields { get { return new RdoFields(this); } }

        public object get_Fields(object PropTag) { return m_data.Get(PropTypes.ToTag(PropTag)); }

        public void set_Fields(object PropTag, object value) { m_data.Props.Set(PropTypes.ToTag(PropTag), value); }

        /// <summary>The id of a named property in this item's store, shifted to the high word (the caller ORs in the type).</summary>
        public int GetIDsFromNames(object GUID, object ID)
        {
            Guid g = GUID is Guid ? (Guid)GUID : new Guid(GUID.ToString());
            return Store_.m_named.GetId(g, ID) << 16;
        }

        internal RDOStore Store_ { get { return (m_rec != null ? m_rec.Folder : m_folder).m_store; } }

        private int Tag(PropRef p) { return Store_.m_named.Tag(p); }

        internal object Get(PropRef p) { return m_data.Get(Tag(p)); }

        internal void Set(PropRef p, object v) { m_data.Props.Set(Tag(p), v); }

        /// <summary>A string; a multi-valued one joined with ", ". Missing: "".</summary>
        internal string S(PropRef p)
        {
            object v = Get(p);
            if (v is string[] a) return string.Join(", ", a);
            return v as string ?? "";
        }

        /// <summary>Sets a string (a multi-valued property splits it at ',' and ';'); "" removes it.</summary>
        internal void S(PropRef p, string v)
        {
            if (string.IsNullOrEmpty(v)) { Set(p, null); return; }
            if (p.Type == PropTypes.PT_MV_UNICODE)
            {
                string[] a = v.Split(',', ';').Select(x => x.Trim()).Where(x => x.Length > 0).ToArray();
                Set(p, a.Length > 0 ? a : null);
            }
            else Set(p, v);
        }

        internal int I(PropRef p, int nDefault = 0)
        {
            object v = Get(p);
            return v == null ? nDefault : Convert.ToInt32(v);
        }

        internal bool B(PropRef p)
        {
            object v = Get(p);
            return v != null && (bool)v;
        }

        /// <summary>A date; missing: 4501-01-01, Outlook's "none". Setting that date removes it.</summary>
        internal DateTime D(PropRef p)
        {
            object v = Get(p);
            return v == null ? NoDate : (DateTime)v;
        }

        internal void D(PropRef p, DateTime v) { Set(p, v.Year >= 4500 ? (object)null : v); }
        #endregion

        public string EntryID { get { return m_rec != null ? m_rec.EntryID : ""; } }

        public string MessageClass { get { return m_data.MessageClass; } }

        public string Subject { get { return S(PropDefs.Subject); } set { S(PropDefs.Subject, value); } }
        public string Body { get { return S(PropDefs.Body); } set { S(PropDefs.Body, value); } }
        public string Categories { get { return S(PropDefs.Categories); } set { S(PropDefs.Categories, value); } }
        public string Companies { get { return S(PropDefs.Companies); } set { S(PropDefs.Companies, value); } }
        public string BillingInformation { get { return S(PropDefs.BillingInformation); } set { S(PropDefs.BillingInformation, value); } }
        public string Mileage { get { return S(PropDefs.Mileage); } set { S(PropDefs.Mileage, value); } }
        public string To { get { return S(PropDefs.To); } }
        public string SenderName { get { return S(PropDefs.SenderName); } }
        public string SenderEmailAddress { get { return S(PropDefs.SenderEmailAddress); } }
        public string SentOnBehalfOfName { get { return S(PropDefs.SentOnBehalfOfName); } }
        public string SentOnBehalfOfEmailAddress { get { return S(PropDefs.SentOnBehalfOfEmailAddress); } }
        public DateTime CreationTime { get { return D(PropDefs.CreationTime); } }
        public DateTime LastModificationTime { get { return D(PropDefs.LastModificationTime); } }
        public DateTime ReceivedTime { get { return D(PropDefs.ReceivedTime); } }
        public DateTime SentOn { get { return D(PropDefs.SentOn); } }
        public int Size { get { return I(PropDefs.Size); } }
        public int Importance { get { return I(PropDefs.Importance, (int)rdoImportance.olImportanceNormal); } set { Set(PropDefs.Importance, value); } }
        public int Sensitivity { get { return I(PropDefs.Sensitivity); } set { Set(PropDefs.Sensitivity, value); } }
        public int FlagIcon { get { return I(PropDefs.FlagIcon); } set { Set(PropDefs.FlagIcon, value); } }
        public int FlagStatus { get { return I(PropDefs.FlagStatus); } set { Set(PropDefs.FlagStatus, value); } }
        public int InternetCodepage { get { return I(PropDefs.InternetCodepage); } set { Set(PropDefs.InternetCodepage, value); } }
        public bool ReminderSet { get { return B(PropDefs.ReminderSet); } set { Set(PropDefs.ReminderSet, value); } }
        public bool ReminderOverrideDefault { get { return B(PropDefs.ReminderOverrideDefault); } set { Set(PropDefs.ReminderOverrideDefault, value); } }
        public bool ReminderPlaySound { get { return B(PropDefs.ReminderPlaySound); } set { Set(PropDefs.ReminderPlaySound, value); } }
        public string ReminderSoundFile { get { return S(PropDefs.ReminderSoundFile); } set { S(PropDefs.ReminderSoundFile, value); } }
        public DateTime ReminderTime { get { return D(PropDefs.ReminderTime); } set { D(PropDefs.ReminderTime, value); } }

        /// <summary>The folder that holds the item.</summary>
        public object Parent { get { return m_rec != null ? m_rec.Folder : m_folder; } }

        public RDOStore Store { get { return Store_; } }

        /// <summary>The item itself: the comparison library reads and changes it through this library.</summary>
        public object MAPIOBJECT { get { return this; } }

        public RDORecipients Recipients { get { return new RDORecipients(this); } }

        public RDOAttachments Attachments { get { return new RDOAttachments(this); } }

        public RDOLinks Links { get { return new RDOLinks(this); } }

        /// <summary>Commits the working copy to the store (a new item gets its entry ID) and writes the profile file.</summary>
        public void Save()
        {
            if (m_bDeleted || (m_rec != null && m_rec.Deleted)) throw MapiError.NotFound("Save: the item was deleted");
            m_data.Props.Set(PropDefs.LastModificationTime.Tag, Now);
            if (m_rec == null)
            {
                m_rec = new MsgRecord(P.NewEntryID(), m_folder, null);
                m_folder.m_records.Add(m_rec);
                P.Entries[m_rec.EntryID] = m_rec;
            }
            m_rec.Data = m_data.Clone();
            P.Write();
        }

        /// <summary>dfMoveToDeletedItems moves the item to its store's Deleted Items (an item there is removed); otherwise it is removed.</summary>
        public void Delete(object DeleteFlags = null)
        {
            int nFlags = (DeleteFlags == null || DeleteFlags is Missing) ? 0 : Convert.ToInt32(DeleteFlags);
            m_bDeleted = true;
            if (m_rec == null || m_rec.Deleted) return;
            if (nFlags == (int)redDeleteFlags.dfMoveToDeletedItems)
            {
                RDOFolder2 di;
                if (!m_rec.Folder.m_store.m_defaults.TryGetValue(rdoDefaultFolders.olFolderDeletedItems, out di))
                    throw MapiError.NotFound("Delete: the store has no Deleted Items");
                if (!m_rec.Folder.IsUnder(di))
                {
                    MoveRecord(m_rec, di);
                    P.Write();
                    return;
                }
            }
            m_rec.Folder.m_records.Remove(m_rec);
            P.Entries.Remove(m_rec.EntryID);
            m_rec.Deleted = true;
            P.Write();
        }

        /// <summary>Moves the stored item (its entry ID stays) and returns it opened in the new folder.</summary>
        public RDOMail Move(RDOFolder DestFolder)
        {
            if (m_rec == null || m_rec.Deleted) throw MapiError.NotFound("Move: the item is not stored");
            // Real stores give a moved item a new entry ID. Here the record keeps its old one, so
            // an entry ID taken before the move still opens it.
            MoveRecord(m_rec, (RDOFolder2)DestFolder);
            m_folder = m_rec.Folder;
            P.Write();
            return Open(m_rec);
        }

        private static void MoveRecord(MsgRecord rec, RDOFolder2 dest)
        {
            if (rec.Folder == dest) return;
            rec.Data.Remap(rec.Folder.m_store.m_named, dest.m_store.m_named);
            rec.Folder.m_records.Remove(rec);
            dest.m_records.Add(rec);
            rec.Folder = dest;
        }

        /// <summary>To a folder: a new stored copy (new entry ID), returned. To an item: copies all properties into it (unsaved), returns it.</summary>
        public object CopyTo(object DestObj)
        {
            MsgData d = m_data.Clone();
            if (DestObj is RDOFolder2 f)
            {
                d.Remap(Store_.m_named, f.m_store.m_named);
                MsgRecord rec = new MsgRecord(P.NewEntryID(), f, d);
                f.m_records.Add(rec);
                P.Entries[rec.EntryID] = rec;
                P.Write();
                return Open(rec);
            }
            if (DestObj is RDOMail m)
            {
                d.Remap(Store_.m_named, m.Store_.m_named);
                m.m_data = d;
                return m;
            }
            throw MapiError.Invalid("CopyTo");
        }

        /// <summary>For Outlook's item window: the item's properties, read-only, in a small window.</summary>
        public void Display()
        {
            ListView lv = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true };
            lv.Columns.Add("Property", 200);
            lv.Columns.Add("Value", 360);
            foreach (KeyValuePair<int, PropValue> kv in m_data.Props.Map.OrderBy(x => x.Key))
                lv.Items.Add(new ListViewItem(new[] {
                    PropDefs.NameOf(m_data.Kind, kv.Key, kv.Value.Type, Store_.m_named) ?? PropTypes.Hex((kv.Key << 16) | kv.Value.Type, 8),
                    kv.Value.Value is string[] a ? string.Join("; ", a) : PropTypes.Format(kv.Value.Value, kv.Value.Type) }));
            Form frm = new Form { Text = Subject.Length > 0 ? Subject : MessageClass, ClientSize = new System.Drawing.Size(580, 360) };
            frm.Controls.Add(lv);
            frm.Show();
        }
    }

    public sealed class RDOContactItem : RDOMail
    {
        internal RDOContactItem() { }

        public string FullName { get { return S(PropDefs.FullName); } }
        public string FirstName { get { return S(PropDefs.FirstName); } set { S(PropDefs.FirstName, value); } }
        public string MiddleName { get { return S(PropDefs.MiddleName); } set { S(PropDefs.MiddleName, value); } }
        public string LastName { get { return S(PropDefs.LastName); } set { S(PropDefs.LastName, value); } }
        public string Title { get { return S(PropDefs.Title); } set { S(PropDefs.Title, value); } }
        public string Suffix { get { return S(PropDefs.Suffix); } set { S(PropDefs.Suffix, value); } }
        public string Initials { get { return S(PropDefs.Initials); } }
        public string NickName { get { return S(PropDefs.NickName); } set { S(PropDefs.NickName, value); } }
        public string FileAs { get { return S(PropDefs.FileAs); } set { S(PropDefs.FileAs, value); } }
        public string CompanyName { get { return S(PropDefs.CompanyName); } set { S(PropDefs.CompanyName, value); } }
        public string Department { get { return S(PropDefs.Department); } set { S(PropDefs.Department, value); } }
        public string JobTitle { get { return S(PropDefs.JobTitle); } set { S(PropDefs.JobTitle, value); } }
        public string Profession { get { return S(PropDefs.Profession); } set { S(PropDefs.Profession, value); } }
        public string ManagerName { get { return S(PropDefs.ManagerName); } set { S(PropDefs.ManagerName, value); } }
        public string AssistantName { get { return S(PropDefs.AssistantName); } set { S(PropDefs.AssistantName, value); } }
        public string OfficeLocation { get { return S(PropDefs.OfficeLocation); } set { S(PropDefs.OfficeLocation, value); } }
        public string Spouse { get { return S(PropDefs.Spouse); } set { S(PropDefs.Spouse, value); } }
        public string Children { get { return S(PropDefs.Children); } set { S(PropDefs.Children, value); } }
        public string Hobby { get { return S(PropDefs.Hobby); } set { S(PropDefs.Hobby, value); } }
        public string Language { get { return S(PropDefs.Language); } set { S(PropDefs.Language, value); } }
        public string ReferredBy { get { return S(PropDefs.ReferredBy); } }
        public string CustomerID { get { return S(PropDefs.CustomerID); } set { S(PropDefs.CustomerID, value); } }
        public string GovernmentIDNumber { get { return S(PropDefs.GovernmentIDNumber); } set { S(PropDefs.GovernmentIDNumber, value); } }
        public string OrganizationalIDNumber { get { return S(PropDefs.OrganizationalIDNumber); } set { S(PropDefs.OrganizationalIDNumber, value); } }
        public string ComputerNetworkName { get { return S(PropDefs.ComputerNetworkName); } set { S(PropDefs.ComputerNetworkName, value); } }
        public string FTPSite { get { return S(PropDefs.FTPSite); } set { S(PropDefs.FTPSite, value); } }
        public string PersonalHomePage { get { return S(PropDefs.PersonalHomePage); } set { S(PropDefs.PersonalHomePage, value); } }
        public string BusinessHomePage { get { return S(PropDefs.BusinessHomePage); } set { S(PropDefs.BusinessHomePage, value); } }
        public string WebPage { get { return S(PropDefs.WebPage); } }
        public string IMAddress { get { return S(PropDefs.IMAddress); } set { S(PropDefs.IMAddress, value); } }
        public string InternetFreeBusyAddress { get { return S(PropDefs.InternetFreeBusyAddress); } set { S(PropDefs.InternetFreeBusyAddress, value); } }
        public string User1 { get { return S(PropDefs.User1); } set { S(PropDefs.User1, value); } }
        public string User2 { get { return S(PropDefs.User2); } set { S(PropDefs.User2, value); } }
        public string User3 { get { return S(PropDefs.User3); } set { S(PropDefs.User3, value); } }
        public string User4 { get { return S(PropDefs.User4); } set { S(PropDefs.User4, value); } }
        public string FlagRequest { get { return S(PropDefs.FlagRequest); } }
        public string Email1Address { get { return S(PropDefs.Email1Address); } set { S(PropDefs.Email1Address, value); } }
        public string Email2Address { get { return S(PropDefs.Email2Address); } set { S(PropDefs.Email2Address, value); } }
        public string Email3Address { get { return S(PropDefs.Email3Address); } set { S(PropDefs.Email3Address, value); } }
        public string Email1DisplayName { get { return S(PropDefs.Email1DisplayName); } set { S(PropDefs.Email1DisplayName, value); } }
        public string Email1AddressType { get { return S(PropDefs.Email1AddressType); } set { S(PropDefs.Email1AddressType, value); } }
        public string Email2DisplayName { get { return S(PropDefs.Email2DisplayName); } set { S(PropDefs.Email2DisplayName, value); } }
        public string Email2AddressType { get { return S(PropDefs.Email2AddressType); } set { S(PropDefs.Email2AddressType, value); } }
        public string Email3DisplayName { get { return S(PropDefs.Email3DisplayName); } set { S(PropDefs.Email3DisplayName, value); } }
        public string Email3AddressType { get { return S(PropDefs.Email3AddressType); } set { S(PropDefs.Email3AddressType, value); } }
        public string PrimaryTelephoneNumber { get { return S(PropDefs.PrimaryTelephoneNumber); } set { S(PropDefs.PrimaryTelephoneNumber, value); } }
        public string BusinessTelephoneNumber { get { return S(PropDefs.BusinessTelephoneNumber); } set { S(PropDefs.BusinessTelephoneNumber, value); } }
        public string Business2TelephoneNumber { get { return S(PropDefs.Business2TelephoneNumber); } set { S(PropDefs.Business2TelephoneNumber, value); } }
        public string HomeTelephoneNumber { get { return S(PropDefs.HomeTelephoneNumber); } set { S(PropDefs.HomeTelephoneNumber, value); } }
        public string Home2TelephoneNumber { get { return S(PropDefs.Home2TelephoneNumber); } set { S(PropDefs.Home2TelephoneNumber, value); } }
        public string MobileTelephoneNumber { get { return S(PropDefs.MobileTelephoneNumber); } set { S(PropDefs.MobileTelephoneNumber, value); } }
        public string OtherTelephoneNumber { get { return S(PropDefs.OtherTelephoneNumber); } set { S(PropDefs.OtherTelephoneNumber, value); } }
        public string CarTelephoneNumber { get { return S(PropDefs.CarTelephoneNumber); } set { S(PropDefs.CarTelephoneNumber, value); } }
        public string RadioTelephoneNumber { get { return S(PropDefs.RadioTelephoneNumber); } set { S(PropDefs.RadioTelephoneNumber, value); } }
        public string PagerNumber { get { return S(PropDefs.PagerNumber); } set { S(PropDefs.PagerNumber, value); } }
        public string CallbackTelephoneNumber { get { return S(PropDefs.CallbackTelephoneNumber); } set { S(PropDefs.CallbackTelephoneNumber, value); } }
        public string CompanyMainTelephoneNumber { get { return S(PropDefs.CompanyMainTelephoneNumber); } set { S(PropDefs.CompanyMainTelephoneNumber, value); } }
        public string AssistantTelephoneNumber { get { return S(PropDefs.AssistantTelephoneNumber); } set { S(PropDefs.AssistantTelephoneNumber, value); } }
        public string ISDNNumber { get { return S(PropDefs.ISDNNumber); } set { S(PropDefs.ISDNNumber, value); } }
        public string TelexNumber { get { return S(PropDefs.TelexNumber); } set { S(PropDefs.TelexNumber, value); } }
        public string TTYTDDTelephoneNumber { get { return S(PropDefs.TTYTDDTelephoneNumber); } set { S(PropDefs.TTYTDDTelephoneNumber, value); } }
        public string BusinessFaxNumber { get { return S(PropDefs.BusinessFaxNumber); } set { S(PropDefs.BusinessFaxNumber, value); } }
        public string HomeFaxNumber { get { return S(PropDefs.HomeFaxNumber); } set { S(PropDefs.HomeFaxNumber, value); } }
        public string OtherFaxNumber { get { return S(PropDefs.OtherFaxNumber); } set { S(PropDefs.OtherFaxNumber, value); } }
        public string BusinessAddress { get { return S(PropDefs.BusinessAddress); } set { S(PropDefs.BusinessAddress, value); } }
        public string BusinessAddressStreet { get { return S(PropDefs.BusinessAddressStreet); } set { S(PropDefs.BusinessAddressStreet, value); } }
        public string BusinessAddressCity { get { return S(PropDefs.BusinessAddressCity); } set { S(PropDefs.BusinessAddressCity, value); } }
        public string BusinessAddressState { get { return S(PropDefs.BusinessAddressState); } set { S(PropDefs.BusinessAddressState, value); } }
        public string BusinessAddressPostalCode { get { return S(PropDefs.BusinessAddressPostalCode); } set { S(PropDefs.BusinessAddressPostalCode, value); } }
        public string BusinessAddressCountry { get { return S(PropDefs.BusinessAddressCountry); } set { S(PropDefs.BusinessAddressCountry, value); } }
        public string BusinessAddressPostOfficeBox { get { return S(PropDefs.BusinessAddressPostOfficeBox); } set { S(PropDefs.BusinessAddressPostOfficeBox, value); } }
        public string HomeAddress { get { return S(PropDefs.HomeAddress); } set { S(PropDefs.HomeAddress, value); } }
        public string HomeAddressStreet { get { return S(PropDefs.HomeAddressStreet); } set { S(PropDefs.HomeAddressStreet, value); } }
        public string HomeAddressCity { get { return S(PropDefs.HomeAddressCity); } set { S(PropDefs.HomeAddressCity, value); } }
        public string HomeAddressState { get { return S(PropDefs.HomeAddressState); } set { S(PropDefs.HomeAddressState, value); } }
        public string HomeAddressPostalCode { get { return S(PropDefs.HomeAddressPostalCode); } set { S(PropDefs.HomeAddressPostalCode, value); } }
        public string HomeAddressCountry { get { return S(PropDefs.HomeAddressCountry); } set { S(PropDefs.HomeAddressCountry, value); } }
        public string HomeAddressPostOfficeBox { get { return S(PropDefs.HomeAddressPostOfficeBox); } set { S(PropDefs.HomeAddressPostOfficeBox, value); } }
        public string OtherAddress { get { return S(PropDefs.OtherAddress); } set { S(PropDefs.OtherAddress, value); } }
        public string OtherAddressStreet { get { return S(PropDefs.OtherAddressStreet); } set { S(PropDefs.OtherAddressStreet, value); } }
        public string OtherAddressCity { get { return S(PropDefs.OtherAddressCity); } set { S(PropDefs.OtherAddressCity, value); } }
        public string OtherAddressState { get { return S(PropDefs.OtherAddressState); } set { S(PropDefs.OtherAddressState, value); } }
        public string OtherAddressPostalCode { get { return S(PropDefs.OtherAddressPostalCode); } set { S(PropDefs.OtherAddressPostalCode, value); } }
        public string OtherAddressCountry { get { return S(PropDefs.OtherAddressCountry); } set { S(PropDefs.OtherAddressCountry, value); } }
        public string OtherAddressPostOfficeBox { get { return S(PropDefs.OtherAddressPostOfficeBox); } set { S(PropDefs.OtherAddressPostOfficeBox, value); } }
        public string MailingAddress { get { return S(PropDefs.MailingAddress); } }
        public string MailingAddressStreet { get { return S(PropDefs.MailingAddressStreet); } }
        public string MailingAddressCity { get { return S(PropDefs.MailingAddressCity); } }
        public string MailingAddressState { get { return S(PropDefs.MailingAddressState); } }
        public string MailingAddressPostalCode { get { return S(PropDefs.MailingAddressPostalCode); } }
        public string MailingAddressCountry { get { return S(PropDefs.MailingAddressCountry); } }
        public string MailingAddressPostOfficeBox { get { return S(PropDefs.MailingAddressPostOfficeBox); } }
        public rdoMailingAddress SelectedMailingAddress { get { return (rdoMailingAddress)I(PropDefs.SelectedMailingAddress); } }
        public DateTime Birthday { get { return D(PropDefs.Birthday); } set { D(PropDefs.Birthday, value); } }
        public DateTime Anniversary { get { return D(PropDefs.Anniversary); } set { D(PropDefs.Anniversary, value); } }
        public rdoGender Gender { get { return (rdoGender)I(PropDefs.Gender); } set { Set(PropDefs.Gender, (short)value); } }
        public bool HasPicture { get { return B(PropDefs.HasPicture); } }
    }

    public sealed class RDOAppointmentItem : RDOMail
    {
        internal RDOAppointmentItem() { }

        public string Location { get { return S(PropDefs.Appointment_Location); } set { S(PropDefs.Appointment_Location, value); } }
        public bool AllDayEvent { get { return B(PropDefs.Appointment_AllDayEvent); } set { Set(PropDefs.Appointment_AllDayEvent, value); } }
        public int BusyStatus { get { return I(PropDefs.Appointment_BusyStatus); } set { Set(PropDefs.Appointment_BusyStatus, value); } }
        public int ReminderMinutesBeforeStart { get { return I(PropDefs.ReminderMinutesBeforeStart); } set { Set(PropDefs.ReminderMinutesBeforeStart, value); } }

        /// <summary>Setting Start keeps the duration (End moves), as in Outlook.</summary>
        public DateTime Start
        {
            get { return D(PropDefs.Appointment_Start); }
            set { int nDuration = Duration; D(PropDefs.Appointment_Start, value); D(PropDefs.Appointment_End, value.AddMinutes(nDuration)); }
        }

        /// <summary>
        /// Always the same value as Start, with no time-zone conversion. Redemption gives the start
        /// in the appointment's own start time zone.
        /// </summary>
        public DateTime StartInStartTimeZone { get { return Start; } }

        public DateTime End { get { return D(PropDefs.Appointment_End); } }

        /// <summary>Minutes; setting it moves End.</summary>
        public int Duration
        {
            get { return I(PropDefs.Appointment_Duration); }
            set { Set(PropDefs.Appointment_Duration, value); if (Get(PropDefs.Appointment_Start) != null) D(PropDefs.Appointment_End, Start.AddMinutes(value)); }
        }

        public bool IsRecurring { get { return B(PropDefs.Appointment_IsRecurring); } }

        /// <summary>A stored appointment is a single one or the master of a series.</summary>
        public rdoRecurrenceState RecurrenceState { get { return IsRecurring ? rdoRecurrenceState.olApptMaster : rdoRecurrenceState.rdoNotRecurring; } }

        public RDORecurrencePattern GetRecurrencePattern() { return new RDORecurrencePattern(this); }
    }

    public sealed class RDOTaskItem : RDOMail
    {
        internal RDOTaskItem() { }

        public DateTime StartDate { get { return D(PropDefs.Task_StartDate); } set { D(PropDefs.Task_StartDate, value); } }
        public DateTime DueDate { get { return D(PropDefs.Task_DueDate); } set { D(PropDefs.Task_DueDate, value); } }
        public DateTime DateCompleted { get { return D(PropDefs.Task_DateCompleted); } set { D(PropDefs.Task_DateCompleted, value); } }
        public int ActualWork { get { return I(PropDefs.Task_ActualWork); } set { Set(PropDefs.Task_ActualWork, value); } }
        public int TotalWork { get { return I(PropDefs.Task_TotalWork); } set { Set(PropDefs.Task_TotalWork, value); } }
        public string Owner { get { return S(PropDefs.Task_Owner); } }
        public bool IsRecurring { get { return B(PropDefs.Task_IsRecurring); } }
        public rdoTaskStatus Status { get { return (rdoTaskStatus)I(PropDefs.Task_Status); } }

        /// <summary>0..100; stored as the fraction 0.0..1.0, as in MAPI.</summary>
        public int PercentComplete
        {
            get { object v = Get(PropDefs.Task_PercentComplete); return v == null ? 0 : (int)Math.Round(100.0 * (double)v); }
            set { Set(PropDefs.Task_PercentComplete, value / 100.0); }
        }
    }

    public sealed class RDOJournalItem : RDOMail
    {
        internal RDOJournalItem() { }

        public DateTime Start { get { return D(PropDefs.Journal_Start); } set { D(PropDefs.Journal_Start, value); } }
        public int Duration { get { return I(PropDefs.Journal_Duration); } }
        public string Type { get { return S(PropDefs.Journal_Type); } set { S(PropDefs.Journal_Type, value); } }
    }

    public sealed class RDONoteItem : RDOMail
    {
        internal RDONoteItem() { }

        /// <summary>Missing: yellow, Outlook's default.</summary>
        public rdoNoteColor Color { get { return (rdoNoteColor)I(PropDefs.Note_Color, (int)rdoNoteColor.olYellow); } }
    }

    public sealed class RDODistListItem : RDOMail
    {
        internal RDODistListItem() { }

        public string DLName { get { return S(PropDefs.DistList_DLName); } }

        public int MemberCount { get { return m_data.Members.Count; } }

        /// <summary>1-based.</summary>
        public RDOAddressEntry GetMember(int Index)
        {
            if (Index < 1 || Index > m_data.Members.Count) throw MapiError.Invalid("GetMember(" + Index + ")");
            return new RDOAddressEntry(m_data.Members[Index - 1]);
        }

        /// <summary>1-based.</summary>
        public void RemoveMember(object Index)
        {
            int i = Convert.ToInt32(Index);
            if (i < 1 || i > m_data.Members.Count) throw MapiError.Invalid("RemoveMember(" + i + ")");
            m_data.Members.RemoveAt(i - 1);
        }
    }
}
