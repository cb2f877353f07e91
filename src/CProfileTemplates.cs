/*
 * Holds the template profiles from which per-folder profiles are built: one per item type, plus
 * templates bound to specific default folders, each optionally covering their subfolders.
 * CreateFolderProfile looks for a folder-bound template first, falls back to the item-type
 * template, and returns a copy bound to the given folder. Reset2Default fills both maps with
 * built-in templates. The XML methods write and read a ProfileTemplates element whose
 * ProfileTemplate children go to the folder map when they list DefaultFolder elements and to the
 * item-type map otherwise. Every load starts from an empty state and fails unless IsValid accepts
 * the result.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Text;
using Redemption;
using System.Xml;

namespace DuplicateRemover
{
    class CProfileTemplates
    {
        const string MODULENAME = "CProfileTemplates";

        #region CDefFolder
        /// <summary>
        /// Pairs a default folder with a subfolder flag and encodes both as one string key: the
        /// folder name from Wizard.ERdoDefaultFolder2Str, plus a trailing * when subfolders are
        /// included. ParseKey reverses this and throws on a name that does not map back.
        /// </summary>
        class CDefFolder
        {
            public rdoDefaultFolders DefFolder = 0;
            public bool IncludeSubFolders = false;

            public string Key { get { return GetKey(DefFolder, IncludeSubFolders); } }

            public CDefFolder(rdoDefaultFolders DefFolder, bool IncludeSubFolders) { this.DefFolder = DefFolder; this.IncludeSubFolders = IncludeSubFolders; }

            public static CDefFolder ParseKey(string key)
            {
                // Only a trailing * marks subfolders; it is stripped before the folder name is
                // converted.
                bool bIncludeSubFolders = key.EndsWith("*");
                rdoDefaultFolders? eDefFolder = Wizard.Str2ERdoDefaultFolder(bIncludeSubFolders ? key.Substring(0, key.Length - 1) : key);
                if (!eDefFolder.HasValue) { throw new Exception("Invalid CDefFolder.Key = " + key); }
                return new CDefFolder(eDefFolder.Value, bIncludeSubFolders);
            }

            public override string ToString() { return Key; }

            public static string GetKey(rdoDefaultFolders eDefFolder, bool bIncludeSubFolders)
            {
                return Wizard.ERdoDefaultFolder2Str(eDefFolder) + (bIncludeSubFolders ? "*" : "");
            }
        }
        #endregion CDefFolder

        #region CDefaultFolder2Template
        /// <summary>
        /// Maps CDefFolder keys to templates, so one folder can have two entries, with and without
        /// *, and one profile instance can sit under several keys, as the built-in out-mail
        /// template does.
        /// </summary>
        class CDefaultFolder2Template
        {
            Dictionary<string, CProfile> m_map = new Dictionary<string, CProfile>();
            public void Clear()
            {
                m_map.Clear();
            }
            public void Add(CProfile profile, rdoDefaultFolders eDefFolder, bool bIncludeSubFolders)
            {
                CDefFolder _key = new CDefFolder(eDefFolder, bIncludeSubFolders);
                // Dictionary.Add throws ArgumentException if this exact key already exists;
                // FromXmlElement calls Contains before adding.
                m_map.Add(_key.Key, profile);
            }
            public bool Contains(rdoDefaultFolders eDefFolder)
            {
                // True if the folder is registered in either form, with or without subfolders.
                return m_map.ContainsKey(CDefFolder.GetKey(eDefFolder, false)) || m_map.ContainsKey(CDefFolder.GetKey(eDefFolder, true));
            }
            public void Remove(rdoDefaultFolders eDefFolder)
            {
                string key_w_si = CDefFolder.GetKey(eDefFolder, false);
                string key_wo_si = CDefFolder.GetKey(eDefFolder, true);

                if (m_map.ContainsKey(key_w_si)) { m_map.Remove(key_w_si); }
                if (m_map.ContainsKey(key_wo_si)) { m_map.Remove(key_wo_si); }
            }
            /// <summary>
            /// With bDefSubFolder set, only the subfolder key ending in * matches. Otherwise the
            /// exact-folder key is tried first and the subfolder key second, so a plain lookup for
            /// Sent Mail still finds the built-in template registered with subfolders.
            /// </summary>
            public bool TryGetValue(rdoDefaultFolders eDefFolder, bool bDefSubFolder, out CProfile profile)
            {
                bool bFound = false;
                if (bDefSubFolder)
                {
                    bFound = m_map.TryGetValue(CDefFolder.GetKey(eDefFolder, true), out profile);
                }
                else
                {
                    bFound = m_map.TryGetValue(CDefFolder.GetKey(eDefFolder, false), out profile);
                    if (!bFound)
                    {
                        bFound = m_map.TryGetValue(CDefFolder.GetKey(eDefFolder, true), out profile); // the user may have both definitions - however we support only one of them
                    }
                }
                return bFound;
            }

            /// <summary>
            /// Inverts the map for saving: keys are parsed back into CDefFolder objects and grouped
            /// under their profile. The built-in out-mail template therefore yields one entry with
            /// three folders (Sent Mail*, Drafts*, Outbox) and is written once.
            /// </summary>
            public Dictionary<CProfile, List<CDefFolder>> GetProfiles() // reverse activity
            {
                Dictionary<CProfile, List<CDefFolder>> mapProfile2DefFolders = new Dictionary<CProfile, List<CDefFolder>>();
                foreach (KeyValuePair<string, CProfile> p in m_map)
                {
                    string key = p.Key;
                    CProfile profile = p.Value;
                    CDefFolder defFolder = CDefFolder.ParseKey(key);
                    List<CDefFolder> lstDefFolders = null;

                    if(!mapProfile2DefFolders.TryGetValue(profile, out lstDefFolders))
                    {
                        lstDefFolders = new List<CDefFolder>();
                        mapProfile2DefFolders.Add(profile, lstDefFolders);
                    }
                    lstDefFolders.Add(defFolder);
                }
                return mapProfile2DefFolders;
            }
        }
        #endregion CDefaultFolder2Template

        /// <summary>
        /// Element and attribute names of the template XML; the profile element inside each
        /// template is looked up under the literal name Profile when loading.
        /// </summary>
        const string XML_TEMPLATES = "ProfileTemplates";
        const string XML_TEMPLATE = "ProfileTemplate";
        const string XML_TEMPLATE_NAME = "Name";
        const string XML_ITEM_TYPE = "ItemType";
        const string XML_DEFAULT_FOLDER = "DefaultFolder";
        const string XML_INCLUDE_SUBFOLDERS = "IncludeSubFolders";

        /// <summary>
        /// Templates used when no default-folder template applies, keyed by item type.
        /// </summary>
        Dictionary<rdoItemType, CProfile> m_mapItemType2Template;
        CDefaultFolder2Template m_DefaulFolder2Template;

        public CProfileTemplates()
        {
            m_mapItemType2Template = new Dictionary<rdoItemType, CProfile>();
            m_DefaulFolder2Template = new CDefaultFolder2Template();

            Reset2Default();
        }

        /// <summary>
        /// Requires a non-null template for each of the six item types and a folder template for
        /// Sent Mail and for Drafts in either subfolder form; Outbox is not required. sReason names
        /// the first missing one and is null on success.
        /// </summary>
        public bool IsValid(out string sReason) // minimal requirements
        {
            CProfile profile = null;
            sReason = null;

            if(!m_mapItemType2Template.TryGetValue(rdoItemType.olAppointmentItem, out profile) || profile == null) { sReason = "No/Bad profile for Appointments"; return false; }
            if (!m_mapItemType2Template.TryGetValue(rdoItemType.olContactItem, out profile) || profile == null) { sReason = "No/Bad profile for Contacts"; return false; }
            if (!m_mapItemType2Template.TryGetValue(rdoItemType.olJournalItem, out profile) || profile == null) { sReason = "No/Bad profile for Journals"; return false; }
            if (!m_mapItemType2Template.TryGetValue(rdoItemType.olMailItem, out profile) || profile == null) { sReason = "No/Bad profile for Mails"; return false; }
            if (!m_mapItemType2Template.TryGetValue(rdoItemType.olNoteItem, out profile) || profile == null) { sReason = "No/Bad profile for Notes"; return false; }
            if (!m_mapItemType2Template.TryGetValue(rdoItemType.olTaskItem, out profile) || profile == null) { sReason = "No/Bad profile for Tasks"; return false; }

            if (!m_DefaulFolder2Template.Contains(rdoDefaultFolders.olFolderSentMail)) { sReason = "No/Bad profile for OutMails(SentMails)"; return false; }
            if (!m_DefaulFolder2Template.Contains(rdoDefaultFolders.olFolderDrafts)) { sReason = "No/Bad profile for OutMails(DraftMails)"; return false; }

            return true;
        }

        /// <summary>
        /// Leaves both maps empty, which IsValid rejects, until a load or Reset2Default fills them
        /// again.
        /// </summary>
        public void Clear()
        {
            m_mapItemType2Template.Clear();
            m_DefaulFolder2Template.Clear();
        }
        public void Reset2Default()
        {
            // Both maps are cleared here, so this can be called on a populated instance as well as
            // from the constructor.
            m_mapItemType2Template.Clear();
            m_DefaulFolder2Template.Clear();
            // The six item-type templates are created first and then configured by the loop below.
            m_mapItemType2Template.Add(rdoItemType.olAppointmentItem, new CProfile());
            m_mapItemType2Template.Add(rdoItemType.olContactItem, new CProfile());
            m_mapItemType2Template.Add(rdoItemType.olJournalItem, new CProfile());
            m_mapItemType2Template.Add(rdoItemType.olMailItem, new CProfile());
            m_mapItemType2Template.Add(rdoItemType.olNoteItem, new CProfile());
            m_mapItemType2Template.Add(rdoItemType.olTaskItem, new CProfile());

            CProfile pf = null;
            foreach (KeyValuePair<rdoItemType, CProfile> p in m_mapItemType2Template)
            {
                rdoItemType itemType = p.Key;
                pf = p.Value;
                // Names follow the item-type key from Props.ItemType2Key, in the form Default
                // profile for {key}s.
                pf.Name = String.Format("Default profile for {0}s", Props.ItemType2Key(itemType));

                pf.ItemType = itemType;
                pf.Folders.Clear();
                // Only appointments get the Appointments original definition; every other item
                // type, contacts and tasks included, is set to Mails2Mails.
                pf.OriginalDefinition = (itemType == rdoItemType.olAppointmentItem) ? EProfileOriginalDefinition.Appointments : EProfileOriginalDefinition.Mails2Mails;
                pf.DayRange = null;
                pf.CompareAlgorithm = ECompareAlgorithm.Similar;
                pf.Exceptions = PropsDR.GetExceptions(itemType);

                // Distribution-list search is enabled only for the contact template.
                pf.SearchDL = (pf.ItemType == rdoItemType.olContactItem);

                // Searches_Reset2Default must leave at least one search, since index 0 is written
                // for appointments; the added search is index 1 only if exactly one remains after
                // the reset.
                pf.Searches_Reset2Default();
                // Appointment templates run two searches, one over non-all-day-like items and one
                // over all-day-like items, each with its matching propset.
                if (itemType == rdoItemType.olAppointmentItem)
                {
                    pf.Searches[0].ItemsFilter = EItemsFilter.Appointments_NonAlldaylike;
                    pf.Searches[0].Selected = EPropsSelected.Propset;
                    pf.Searches[0].Propset = EPropsetDR.Appointments_NonAlldaylike;

                    pf.Searches.Add(new CProfileSearch());
                    pf.Searches[1].ItemsFilter = EItemsFilter.Appointments_Alldaylike;
                    pf.Searches[1].Selected = EPropsSelected.Propset;
                    pf.Searches[1].Propset = EPropsetDR.Appointments_Alldaylike;
                }
            }

            // The out-mail template is built after the loop so it starts from the fully configured
            // mail template; its searches are then reset and given the Mails_Out propset.
            pf = new CProfile();
            pf.CopyFrom(m_mapItemType2Template[rdoItemType.olMailItem]);
            pf.Name = String.Format("Default profile for Out {0}s", Props.ItemType2Key(pf.ItemType));
            pf.Searches_Reset2Default();
            pf.Searches[0].Selected = EPropsSelected.Propset;
            pf.Searches[0].Propset = EPropsetDR.Mails_Out;
            // One instance serves all three folders: Sent Mail and Drafts including subfolders,
            // and Outbox without them. The first two entries satisfy the folder checks in IsValid.
            m_DefaulFolder2Template.Add(pf, rdoDefaultFolders.olFolderSentMail, true);
            m_DefaulFolder2Template.Add(pf, rdoDefaultFolders.olFolderDrafts, true);
            m_DefaulFolder2Template.Add(pf, rdoDefaultFolders.olFolderOutbox, false);
        }

        /// <summary>
        /// Returns null for folders that Globals.SupportedFolder rejects and for any exception,
        /// which is logged.
        /// </summary>
        public CProfile CreateFolderProfile(RDOFolder folder)
        {
            CProfile profileTemplate = null;

            try
            {
                if (!Globals.SupportedFolder(folder)) { return null; }

                rdoItemType itemtypeDefault = Globals.GetDefaultItemType(folder);
                rdoDefaultFolders? eDefFolder;
                rdoDefaultFolders? eDefFolder_Or_Root;
                // For a default folder, eDefFolder is used when present and eDefFolder_Or_Root
                // otherwise. Whenever eDefFolder_Or_Root has a value, only a template registered
                // with subfolders is accepted; a miss leaves profileTemplate null.
                if (Globals.IsFolderDefaultEx(folder, out eDefFolder, out eDefFolder_Or_Root))
                {
                    m_DefaulFolder2Template.TryGetValue(eDefFolder.HasValue ? eDefFolder.Value : eDefFolder_Or_Root.Value, eDefFolder_Or_Root.HasValue, out profileTemplate);
                }

                if (profileTemplate == null) // use general
                {
                    // The indexer throws KeyNotFoundException if the folder's default item type
                    // has no template; the catch then logs it and returns null.
                    profileTemplate = m_mapItemType2Template[itemtypeDefault];
                }
                // The stored template is not handed out: a new profile takes its settings through
                // CopyFrom, and its folder list is replaced by this folder alone.
                CProfile profile = new CProfile();
                profile.CopyFrom(profileTemplate);
                profile.Folders.Clear();
                profile.Folders.Add(folder);
                return profile;
            }
            catch (Exception ex)
            {
                Globals.Log.Error(MODULENAME + ".CreateFolderProfile", ex);
            }
            return null;
        }
        #region Save/Load
        /// <summary>
        /// Writes the ToXmlDocument result as indented UTF-8, creating the target directory if it
        /// is missing or deleting an existing file first. Returns false when the document cannot be
        /// built or any step throws; the writer is closed in every case.
        /// </summary>
        public bool ToXmlFile(string sFilename, bool bResolveSelected2CustomProps = false)
        {
            XmlTextWriter xmlWriter = null;
            try
            {
                XmlDocument xml = ToXmlDocument(bResolveSelected2CustomProps);
                if (xml == null) { return false; }

                string sPath = Path.GetDirectoryName(sFilename);
                if (!Directory.Exists(sPath)) { Directory.CreateDirectory(sPath); }
                else if (File.Exists(sFilename)) { File.Delete(sFilename); }

                xmlWriter = new XmlTextWriter(sFilename, Encoding.UTF8);

                xmlWriter.Formatting = System.Xml.Formatting.Indented;
                xml.WriteContentTo(xmlWriter);
                xmlWriter.Flush();
                return true;
            }
            catch (Exception ex)
            {
                Globals.Log.Error(MODULENAME + ".ToXmlFile", ex);
                return false;
            }
            finally
            {
                if (xmlWriter != null) { xmlWriter.Close(); }
            }
        }
        public XmlDocument ToXmlDocument(bool bResolveSelected2CustomProps = false)
        {
            XmlDocument xmlDoc = null;
            XmlElement xmlTemplates = null;
            try
            {
                xmlDoc = new XmlDocument();
                // The declaration is appended before the root element so it comes first in the
                // output.
                xmlDoc.AppendChild(xmlDoc.CreateXmlDeclaration("1.0", "UTF-8", null));
                xmlTemplates = ToXmlElement(xmlDoc, bResolveSelected2CustomProps);
                if (xmlTemplates == null) { return null; }

                xmlDoc.AppendChild(xmlTemplates);
                return xmlDoc;
            }
            catch (Exception ex)
            {
                Globals.Log.Error(MODULENAME + ".ToXmlDocument", ex);
                return null;
            }
        }

        public XmlElement ToXmlElement(XmlDocument xml, bool bResolveSelected2CustomProps = false)
        {
            try
            {
                // Every profile is written with header, creation entry ID and folder data. The
                // last flag depends on bResolveSelected2CustomProps: WritePropset when true,
                // WriteSelected otherwise.
                EProfileXmlFlags eFlags = EProfileXmlFlags.WriteHeader | EProfileXmlFlags.WriteCreateEntryID | EProfileXmlFlags.WriteFolder | (bResolveSelected2CustomProps ? EProfileXmlFlags.WritePropset : EProfileXmlFlags.WriteSelected);

                XmlElement xmlTemplates = xml.CreateElement(XML_TEMPLATES);

                // Item-type templates are written first, each as a ProfileTemplate with a Name
                // attribute, an ItemType child and the profile element. Having no DefaultFolder
                // children is what routes them back to the item-type map on load.
                foreach (var p in m_mapItemType2Template)
                {
                    CProfile template = p.Value;
                    XmlElement xmlTemplate = null;
                    XmlAttribute xmlAttr = null;
                    XmlElement xmlItemType = null;
                    XmlElement xmlProfile = null;

                    // Template
                    xmlTemplate = xml.CreateElement(XML_TEMPLATE);
                    // template name
                    xmlAttr = xml.CreateAttribute(XML_TEMPLATE_NAME);
                    xmlAttr.Value = template.Name;
                    xmlTemplate.Attributes.Append(xmlAttr);
                    // item type
                    xmlItemType = xml.CreateElement(XML_ITEM_TYPE);
                    xmlItemType.InnerText = Props.ItemType2Key(template.ItemType);
                    xmlTemplate.AppendChild(xmlItemType);
                    // profile
                    xmlProfile = template.ToXmlElement(xml, eFlags);
                    xmlTemplate.AppendChild(xmlProfile);

                    xmlTemplates.AppendChild(xmlTemplate);
                }

                // Folder-bound templates follow, grouped by GetProfiles so that a shared profile
                // appears once, with one DefaultFolder child per folder.
                foreach (KeyValuePair<CProfile, List<CDefFolder>> p in m_DefaulFolder2Template.GetProfiles())
                {
                    CProfile template = p.Key;
                    List<CDefFolder> lstDefFolders = p.Value;
                    XmlElement xmlTemplate = null;
                    XmlAttribute xmlAttr = null;
                    XmlElement xmlItemType = null;
                    XmlElement xmlProfile = null;

                    // Template
                    xmlTemplate = xml.CreateElement(XML_TEMPLATE);
                    // template name
                    xmlAttr = xml.CreateAttribute(XML_TEMPLATE_NAME);
                    xmlAttr.Value = template.Name;
                    xmlTemplate.Attributes.Append(xmlAttr);
                    // item type
                    xmlItemType = xml.CreateElement(XML_ITEM_TYPE);
                    xmlItemType.InnerText = Props.ItemType2Key(template.ItemType);
                    xmlTemplate.AppendChild(xmlItemType);
                    // default folders
                    foreach (CDefFolder defFolder in lstDefFolders)
                    {
                        // xmlItemType is reused here for a DefaultFolder element, whose
                        // IncludeSubFolders attribute goes through CProfile.Bool2Str.
                        xmlItemType = xml.CreateElement(XML_DEFAULT_FOLDER);
                        xmlAttr = xml.CreateAttribute(XML_INCLUDE_SUBFOLDERS);
                        xmlAttr.Value = CProfile.Bool2Str(defFolder.IncludeSubFolders);
                        xmlItemType.Attributes.Append(xmlAttr);
                        xmlItemType.InnerText = Wizard.ERdoDefaultFolder2Str(defFolder.DefFolder);
                        xmlTemplate.AppendChild(xmlItemType);
                    }

                    // profile
                    xmlProfile = template.ToXmlElement(xml, eFlags);
                    xmlTemplate.AppendChild(xmlProfile);

                    xmlTemplates.AppendChild(xmlTemplate);
                }

                return xmlTemplates;
            }
            catch (Exception ex)
            {
                Globals.Log.Error(MODULENAME + ".ToXmlElement", ex);
                return null;
            }
        }
        /// <summary>
        /// Clears first, so a failed load leaves the templates empty rather than unchanged.
        /// </summary>
        public bool FromXmlFile(string sFilename)
        {
            Clear();

            try
            {
                XmlDocument xml = new XmlDocument();
                xml.Load(sFilename);

                return FromXmlDocument(xml);
            }
            catch (Exception ex)
            {
                Globals.Log.Error(MODULENAME + ".FromXmlFile", ex);
                return false;
            }
        }
        public bool FromXmlDocument(XmlDocument xml)
        {
            Clear();

            try
            {
                XmlElement xmlTemplates = xml.DocumentElement;
                // The root must be named ProfileTemplates exactly (case-sensitive); any other root
                // throws, is logged and gives false.
                if (String.Compare(xmlTemplates.Name, XML_TEMPLATES) != 0) { throw new Exception("RootElement is not " + XML_TEMPLATES); }

                return FromXmlElement(xmlTemplates);
            }
            catch (Exception ex)
            {
                Globals.Log.Error(MODULENAME + ".FromXmlDocument", ex);
                return false;
            }
        }

        /// <summary>
        /// Each ProfileTemplate is parsed on its own; one that fails to parse is logged and skipped
        /// rather than ending the load. With no ProfileTemplate children the method returns false
        /// at once.
        /// </summary>
        public bool FromXmlElement(XmlElement xmlTemplates)
        {
            Clear();

            try
            {
                // Get child elements
                List<XmlElement> lstXmlTemplates = null;
                lstXmlTemplates = Globals.XmlElement_GetChildElements(xmlTemplates, XML_TEMPLATE, true);
                if (lstXmlTemplates == null || lstXmlTemplates.Count == 0) { return false; }

                // Parse contents
                for (int n = 0; n < lstXmlTemplates.Count; n++)
                {
                    CProfile profile = null;
                    List<CDefFolder> lstDefFolders = null;
                    if (FromXmlElement_ParseTemplate(lstXmlTemplates[n], out profile, out lstDefFolders))
                    {
                        // A template without DefaultFolder entries fills the item-type map; the
                        // first one for an item type wins and later ones are skipped with a
                        // warning.
                        if (lstDefFolders == null || lstDefFolders.Count == 0)
                        {
                            if (m_mapItemType2Template.ContainsKey(profile.ItemType))
                            {
                                Globals.Log.WarningFormat(MODULENAME + ".FromXmlElement", "Skipping duplicate profile for ItemType({0})", Props.ItemType2Key(profile.ItemType));
                            }
                            else
                            {
                                m_mapItemType2Template.Add(profile.ItemType, profile);
                            }
                        }
                        else
                        {
                            // A folder already present in either subfolder form is skipped with a
                            // warning, so when two templates name one folder only the first is
                            // kept. All accepted folders of a template share one profile instance.
                            for (int i = 0; i < lstDefFolders.Count; i++)
                            {
                                CDefFolder defFolder = lstDefFolders[i];
                                if (m_DefaulFolder2Template.Contains(defFolder.DefFolder))
                                {
                                    Globals.Log.WarningFormat(MODULENAME + ".FromXmlElement", "Skipping duplicate profile for DefaultFolder({0})", Wizard.ERdoDefaultFolder2Str(defFolder.DefFolder));
                                }
                                else
                                {
                                    m_DefaulFolder2Template.Add(profile, defFolder.DefFolder, defFolder.IncludeSubFolders);
                                }
                            }
                        }
                    }
                }

                string sReason = null;
                // After all templates are read, the result must pass IsValid. Otherwise the reason
                // is thrown, logged and false is returned, and the maps keep whatever was loaded.
                if (!IsValid(out sReason)) { throw new Exception(sReason); }

                return true;
            }
            catch (Exception ex)
            {
                Globals.Log.Error(MODULENAME + ".FromXmlElement", ex);
                return false;
            }
        }
        /// <summary>
        /// Reads one ProfileTemplate: the Name attribute (empty when missing), the ItemType and
        /// Profile children and every DefaultFolder child. A missing or unparseable ItemType or
        /// Profile throws, which is caught, logged and returned as false.
        /// </summary>
        private bool FromXmlElement_ParseTemplate(XmlElement xmlTemplate, out CProfile profile, out List<CDefFolder> lstDefFolders)
        {
            profile = null;
            lstDefFolders = null;
            try
            {
                XmlAttribute xmlAttr = xmlTemplate.GetAttributeNode(XML_TEMPLATE_NAME);
                string sTemplateName = (xmlAttr == null ? "" : xmlAttr.InnerText);

                Dictionary<string, List<XmlElement>> mapChildElements = Globals.XmlElement_GetChildElements(xmlTemplate, true);

                XmlElement xmlItemType = null;
                List<XmlElement> xmlDefFolders = null;
                XmlElement xmlProfile = null;
                if (mapChildElements != null)
                {
                    List<XmlElement> lstFound = null;
                    // Only the first ItemType and the first Profile are used; any further ones are
                    // ignored.
                    if (mapChildElements.TryGetValue(XML_ITEM_TYPE, out lstFound)) { xmlItemType = lstFound[0]; }
                    if (mapChildElements.TryGetValue(XML_DEFAULT_FOLDER, out lstFound)) { xmlDefFolders = lstFound; } // may be multiple
                    if (mapChildElements.TryGetValue("Profile", out lstFound)) { xmlProfile = lstFound[0]; }
                }

                if (xmlItemType == null) { throw new Exception(String.Format("Template[\"{0}\"]  - has no itemtype", sTemplateName)); }
                string itemType_Key = xmlItemType.InnerText;
                rdoItemType? _eItemType = Props.Key2ItemType(itemType_Key);
                if (!_eItemType.HasValue) { throw new Exception(String.Format("Template[\"{0}\"]  - has bad itemtype({1})", sTemplateName, itemType_Key)); }
                rdoItemType eItemType = _eItemType.Value;

                if (xmlDefFolders != null && xmlDefFolders.Count > 0)
                {
                    bool bIncludeSubFolders;
                    rdoDefaultFolders? _eDefFolder;
                    string defFolder_Key;
                    lstDefFolders = new List<CDefFolder>();
                    for (int n = 0; n < xmlDefFolders.Count; n++)
                    {
                        XmlElement xmlDefFolder = xmlDefFolders[n];
                        xmlAttr = xmlDefFolder.GetAttributeNode(XML_INCLUDE_SUBFOLDERS);
                        // A missing or blank IncludeSubFolders means false; a non-blank value that
                        // CProfile.Str2Bool cannot parse throws, as does an unknown folder name.
                        string sIncludeSubFolders = (xmlAttr == null ? "" : xmlAttr.InnerText);
                        bool? bParsed = CProfile.Str2Bool(sIncludeSubFolders);
                        bIncludeSubFolders = (bParsed.HasValue ? bParsed.Value : false);
                        defFolder_Key = xmlDefFolder.InnerText;
                        _eDefFolder = Wizard.Str2ERdoDefaultFolder(defFolder_Key);
                        if (!bParsed.HasValue && !String.IsNullOrWhiteSpace(sIncludeSubFolders)) { throw new Exception(String.Format("Template[\"{0}\"].DefaultFolder[{1}].IncludeSubFolder  - bad value({2})", sTemplateName, n, sIncludeSubFolders)); }
                        if (!_eDefFolder.HasValue) { throw new Exception(String.Format("Template[\"{0}\"].DefaultFolder[{1}].DefFolder  - bad value({2})", sTemplateName, n, defFolder_Key)); }
                        lstDefFolders.Add(new CDefFolder(_eDefFolder.Value, bIncludeSubFolders));
                    }
                }

                if (xmlProfile == null) { throw new Exception(String.Format("Template[\"{0}\"] - has no profile", sTemplateName)); }
                profile = new CProfile();
                // The profile is read with the NoName, NoItemType and NoFolder flags and with the
                // item type from the ItemType element; its Name is then overwritten with the
                // template's attribute.
                if (!profile.FromXmlElement(xmlProfile, eItemType, EProfileXmlFlags.NoName | EProfileXmlFlags.NoItemType | EProfileXmlFlags.NoFolder)) { throw new Exception(String.Format("Template[\"{0}\"] - has bad profile", sTemplateName)); }

                profile.Name = sTemplateName;

                return true;
            }
            catch (Exception ex)
            {
                Globals.Log.Error(MODULENAME + ".FromXmlElement_ParseTemplate", ex);
                return false;
            }
        }
        #endregion Save/Load
    }
}
