// Stand-in for the Redemption library (namespace Redemption): the parts of an item - recipients,
// attachments (kept by tag like items), links to other items, distribution-list members and an
// appointment's recurrence pattern. They belong to the item's working copy and reach the store
// with the item's Save.

using System;
using System.IO;

namespace Redemption
{
    public sealed class RDORecipients
    {
        private readonly RDOMail m_item;
        internal RDORecipients(RDOMail item) { m_item = item; }

        public int Count { get { return m_item.m_data.Recips.Count; } }

        /// <summary>1-based.</summary>
        public RDORecipient Item(object Index)
        {
            int i = Convert.ToInt32(Index);
            if (i < 1 || i > Count) throw MapiError.Invalid("RDORecipients.Item(" + i + ")");
            return new RDORecipient(m_item.m_data.Recips[i - 1]);
        }

        /// <summary>Source: a name or address (an unresolved To recipient), or an RDORecipient to copy.</summary>
        public RDORecipient Add(object Source)
        {
            RecipData r;
            if (Source is RDORecipient src) r = src.m_data.Clone();
            else
            {
                string s = Convert.ToString(Source) ?? "";
                r = new RecipData { Name = s, Address = s.Contains("@") ? s : "" };
            }
            m_item.m_data.Recips.Add(r);
            return new RDORecipient(r);
        }
    }

    public sealed class RDORecipient
    {
        internal readonly RecipData m_data;
        internal RDORecipient(RecipData d) { m_data = d; }

        public string Name { get { return m_data.Name; } }
        public string Address { get { return m_data.Address; } }
        public bool Resolved { get { return m_data.Resolved; } }
        /// <summary>rdoMailRecipientType: 0 originator, 1 To, 2 CC, 3 BCC.</summary>
        public int Type { get { return m_data.Type; } set { m_data.Type = value; } }
    }

    public sealed class RDOAttachments
    {
        private readonly RDOMail m_item;
        internal RDOAttachments(RDOMail item) { m_item = item; }

        public int Count { get { return m_item.m_data.Atts.Count; } }

        /// <summary>1-based.</summary>
        public RDOAttachment Item(object Index)
        {
            int i = Convert.ToInt32(Index);
            if (i < 1 || i > Count) throw MapiError.Invalid("RDOAttachments.Item(" + i + ")");
            return new RDOAttachment(m_item.m_data.Atts[i - 1]);
        }

        [System.Runtime.CompilerServices.IndexerName("Indexer")]
        public RDOAttachment this[object i] { get { return Item(i); } }

        /// <summary>
        /// Source: an RDOAttachment to copy, or the path of a file to attach by value. (Not called by
        /// the program itself: the comparison library stand-in copies attachments with it.)
        /// </summary>
        public RDOAttachment Add(object Source)
        {
            PropBag bag;
            if (Source is RDOAttachment src) bag = src.m_bag.Clone();
            else
            {
                string sPath = Source.ToString();
                bag = new PropBag();
                bag.Set(PropDefs.Attachment_Type.Tag, (int)rdoAttachmentType.olByValue);
                bag.Set(PropDefs.Attachment_FileName.Tag, Path.GetFileName(sPath));
                bag.Set(PropDefs.Attachment_DisplayName.Tag, Path.GetFileName(sPath));
                bag.Set(PropDefs.Attachment_Data.Tag, File.ReadAllBytes(sPath));
            }
            m_item.m_data.Atts.Add(bag);
            return new RDOAttachment(bag);
        }
    }

    public sealed class RDOAttachment : IPropHolder
    {
        internal readonly PropBag m_bag;
        internal RDOAttachment(PropBag bag) { m_bag = bag; }

        private string S(PropRef p) { return (string)m_bag.Get(p.Tag) ?? ""; }

        /// <summary>rdoAttachmentType (PR_ATTACH_METHOD); missing: by value.</summary>
        public int Type { get { return (int?)m_bag.Get(PropDefs.Attachment_Type.Tag) ?? (int)rdoAttachmentType.olByValue; } }
        public string FileName { get { return S(PropDefs.Attachment_FileName); } }
        public string DisplayName { get { string s = S(PropDefs.Attachment_DisplayName); return s.Length > 0 ? s : FileName; } }
        public string PathName { get { return S(PropDefs.Attachment_PathName); } }
        public bool Hidden { get { return (bool?)m_bag.Get(PropDefs.Attachment_Hidden.Tag) ?? false; } }

        /// <summary>PR_ATTACH_SIZE, or the size of the contents when not stored.</summary>
        public int Size
        {
            get
            {
                object v = m_bag.Get(PropDefs.Attachment_Size.Tag);
                return v != null ? (int)v : ((m_bag.Get(PropDefs.Attachment_Data.Tag) as byte[])?.Length ?? 0);
            }
        }

        public RdoFields Fields { get { return new RdoFields(this); } }
        public object get_Fields(object PropTag) { return m_bag.Get(PropTypes.ToTag(PropTag)); }
        public void set_Fields(object PropTag, object value) { m_bag.Set(PropTypes.ToTag(PropTag), value); }
        object IPropHolder.GetProp(int tag) { return m_bag.Get(tag); }
        void IPropHolder.SetProp(int tag, object value) { m_bag.Set(tag, value); }
    }

    public sealed class RDOLinks
    {
        private readonly RDOMail m_item;
        internal RDOLinks(RDOMail item) { m_item = item; }

        public int Count { get { return m_item.m_data.Links.Count; } }

        /// <summary>1-based.</summary>
        public RDOLink Item(object Index)
        {
            int i = Convert.ToInt32(Index);
            if (i < 1 || i > Count) throw MapiError.Invalid("RDOLinks.Item(" + i + ")");
            return new RDOLink(m_item.P, m_item.m_data.Links[i - 1]);
        }

        /// <summary>Item: a stored item (a contact) to link to.</summary>
        public RDOLink Add(object Item)
        {
            RDOMail m = Item as RDOMail;
            if (m == null || m.EntryID.Length == 0) throw MapiError.Invalid("RDOLinks.Add");
            string sName = (string)m.get_Fields(PropDefs.FullName.Tag);
            LinkData l = new LinkData { Name = string.IsNullOrEmpty(sName) ? m.Subject : sName, EntryID = m.EntryID };
            m_item.m_data.Links.Add(l);
            return new RDOLink(m_item.P, l);
        }
    }

    public sealed class RDOLink
    {
        private readonly Profile m_profile;
        private readonly LinkData m_data;
        internal RDOLink(Profile p, LinkData d) { m_profile = p; m_data = d; }

        public string Name { get { return m_data.Name; } }

        /// <summary>Identifies the linked item (its entry ID).</summary>
        public string SearchKey { get { return m_data.EntryID; } }

        /// <summary>The linked item, or null when it no longer exists.</summary>
        public object Item
        {
            get
            {
                MsgRecord rec = m_profile.Find(m_data.EntryID) as MsgRecord;
                return rec == null ? null : RDOMail.Open(rec);
            }
        }
    }

    public sealed class RDOAddressEntry
    {
        private readonly MemberData m_data;
        internal RDOAddressEntry(MemberData d) { m_data = d; }

        public string Address { get { return m_data.Address; } }

        /// <summary>Non-null only for a member that is itself a distribution list.</summary>
        public RDOAddressEntries Members { get { return m_data.IsList ? new RDOAddressEntries() : null; } }
    }

    /// <summary>The members of a nested distribution list (the program only tests it for null).</summary>
    public sealed class RDOAddressEntries
    {
        internal RDOAddressEntries() { }
    }

    public sealed class RDORecurrencePattern
    {
        private readonly RDOAppointmentItem m_item;
        private readonly RecurData m_data;

        internal RDORecurrencePattern(RDOAppointmentItem item)
        {
            m_item = item;
            m_data = item.m_data.Recur ?? new RecurData();
        }

        public rdoRecurrenceType RecurrenceType { get { return (rdoRecurrenceType)m_item.I(PropDefs.Appointment_RecurrenceType); } }
        public int Interval { get { return m_data.Interval; } }
        public int DayOfWeekMask { get { return m_data.DayOfWeekMask; } }
        public int DayOfMonth { get { return m_data.DayOfMonth; } }
        public int MonthOfYear { get { return m_data.MonthOfYear; } }
        public int Instance { get { return m_data.Instance; } }
        public int Occurrences { get { return m_data.Occurrences; } }
        public bool NoEndDate { get { return m_data.NoEndDate; } }
        public RDOExceptions Exceptions { get { return new RDOExceptions(m_data.Exceptions); } }
    }

    public sealed class RDOExceptions
    {
        private readonly int m_nCount;
        internal RDOExceptions(int nCount) { m_nCount = nCount; }

        public int Count { get { return m_nCount; } }
    }
}
