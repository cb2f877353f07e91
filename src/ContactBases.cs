/*
 * Keeps one ContactBase per message store of a named session, plus a current one chosen by store
 * entry ID. EnsureDB is the lookup-or-create step used by SetCurrentDB and EnsureAllDB, so those
 * paths add at most one base per StoreID. Save writes every base into a single versioned XML file
 * named after the session. Load rebuilds the list from that file and ends up empty when the file
 * is missing or invalid.
 */
using System;
using System.Collections.Generic;
using Redemption;
using System.Xml;
using System.IO;

namespace DuplicateRemover
{
    class ContactBases
    {
        const string dbgMODULENAME = "ContactBases";
        public string SessionName { get; private set; }
        List<ContactBase> m_bases;
        /// <summary>
        /// Null until SetCurrentDB is called and reset by Clear, so db may return null.
        /// </summary>
        ContactBase m_CurrentDB;

        public ContactBases(string SessionName)
        {
            this.SessionName = SessionName;
            Clear();
        }
        
        public void Clear()
        {
            m_bases = new List<ContactBase>();
            m_CurrentDB = null; 
        }
        /// <summary>
        /// True when there are no bases or every base reports empty.
        /// </summary>
        public bool IsEmpty()
        {
            foreach (ContactBase CB in m_bases)
            {
                if (CB.IsEmpty() == false)
                    return false;
            }
            return true;
        }
        public void SetCurrentDB(string StoreID)
        {
            m_CurrentDB = EnsureDB(StoreID);
        }
        ContactBase EnsureDB(string StoreID)
        {
            // Linear search by StoreID; an unknown ID creates and registers a new base.
            foreach (ContactBase db in m_bases)
            {
                if (db.StoreID == StoreID)
                    return db;
            }
            ContactBase ret = new ContactBase(SessionName, StoreID);
            m_bases.Add(ret);
            return ret;
        }
        public ContactBase db
        {
            get
            {
                return m_CurrentDB;
            }
        }
        public string Filename
        {
            get
            {
                return Globals.LogFolder + @"\" + SessionName + ".xml";
            }
        }
        public void EnsureAllDB()
        {
            RDOStores stores = null;
            RDOStore store = null;
            try
            {
                stores = Globals.Sessions.GetSession(SessionName, true).Stores;
                // The RDO collection is indexed from 1 to Count.
                for (int i = 1; i <= stores.Count; i++)
                {
                    store = stores.Item(i);
                    EnsureDB(store.EntryID);
                    // Each store is released inside the loop and the variable is set to null, so
                    // the release after the loop only covers a store left over by an exception.
                    Globals.ReleaseCOM(store, true);
                    store = null;
                }
            }
            catch (Exception exc)
            {
                Globals.Log.Error("ContactBases.EnsureAllDB", exc);
            }
            Globals.ReleaseCOM(store, true);
            Globals.ReleaseCOM(stores, true);
        }
        public int Count
        {
            get
            {
                return m_bases.Count;
            }
        }
        public ContactBase Item(int i)
        {
            return m_bases[i];
        }
        public void Save()
        {
            try
            {
                XmlDocument doc = new XmlDocument();
                XmlElement root = doc.CreateElement("DRContactBase");
                XmlAttribute ver = doc.CreateAttribute("Version");
                // Load accepts only this exact version value.
                ver.Value = "1.0";
                root.Attributes.Append(ver);
                doc.AppendChild(root);
                for (int i = 0; i < m_bases.Count; i++)
                {
                    // Each base appends its own elements under the root.
                    m_bases[i].Save(doc,root);
                }
                doc.Save(Filename);
            }
            catch (Exception exc)
            {
                Globals.Log.Error("ContactBases.Save", exc);
            }
        }

        public void Load()
        {
            try
            {
                Clear();
                if (File.Exists(Filename) == false)
                    return;
                XmlDocument doc = new XmlDocument();
                // Without a resolver the loader fetches no external resources referenced by the
                // file.
                doc.XmlResolver = null;
                doc.Load(Filename);
                XmlNode root = doc.FirstChild;
                if (root.Name != "DRContactBase")
                    throw new Exception("Invalid root element");
                // The root must carry exactly one attribute, Version.
                if (root.Attributes.Count != 1 || root.Attributes.Item(0).Name != "Version")
                    throw new Exception("Invalid root element attribute");
                if (root.Attributes.Item(0).Value != "1.0")
                    throw new Exception("Unsupported version");

                for (int i = 0; i < root.ChildNodes.Count; i++)
                {
                    XmlNode node = root.ChildNodes.Item(i);
                    if (node.Name != "Store")
                        throw new Exception("Unsupported element:"+node.Name);
                    // A Store element without a StoreID attribute makes GetNamedItem return null,
                    // so reading Value throws and the whole load is abandoned.
                    string StoreID = node.Attributes.GetNamedItem("StoreID").Value;
                    ContactBase db = new ContactBase(SessionName, StoreID);
                    db.Load(node);
                    m_bases.Add(db);
                }
            }
            catch (Exception exc)
            {
                Globals.Log.Error("ContactBases.Load", exc);
                // Any failure leaves the list empty rather than partly loaded.
                Clear();
            }
        }

    }
}
