using System;
using System.Collections.Generic;
using System.Xml;

namespace DuplicateRemover
{
    /// <summary>
    /// The contact base of one store of a session: one Store element of the ContactBases file. The
    /// entries under it are kept as read and written back unchanged.
    /// </summary>
    class ContactBase
    {
        const string dbgMODULENAME = "ContactBase";
        const string XML_STORE = "Store";
        const string XML_STORE_ID = "StoreID";

        public string SessionName { get; private set; }
        public string StoreID { get; private set; }
        List<XmlElement> m_lstEntries;

        public ContactBase(string SessionName, string StoreID)
        {
            this.SessionName = SessionName;
            this.StoreID = StoreID;
            m_lstEntries = new List<XmlElement>();
        }

        public bool IsEmpty()
        {
            return m_lstEntries.Count == 0;
        }

        /// <summary>
        /// Reads the entries of a Store element; the element's StoreID is read by the caller.
        /// </summary>
        public void Load(XmlNode node)
        {
            m_lstEntries.Clear();
            try
            {
                foreach (XmlNode child in node.ChildNodes)
                {
                    XmlElement entry = child as XmlElement;
                    if (entry != null)
                        m_lstEntries.Add((XmlElement)entry.CloneNode(true));
                }
            }
            catch (Exception ex)
            {
                Globals.Log.Error(dbgMODULENAME + ".Load", ex, StoreID);
                m_lstEntries.Clear();
            }
        }

        /// <summary>
        /// Appends this store's Store element, with its StoreID and entries, to root.
        /// </summary>
        public void Save(XmlDocument doc, XmlElement root)
        {
            XmlElement store = doc.CreateElement(XML_STORE);
            XmlAttribute attr = doc.CreateAttribute(XML_STORE_ID);
            attr.Value = StoreID ?? string.Empty;
            store.Attributes.Append(attr);
            foreach (XmlElement entry in m_lstEntries)
                store.AppendChild(doc.ImportNode(entry, true));
            root.AppendChild(store);
        }
    }
}
