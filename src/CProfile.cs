using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using Redemption;

namespace DuplicateRemover
{
    /// <summary>
    /// A search profile: which folders of one item type are searched, how duplicates are found
    /// (searches, compare algorithm, exceptions, original rule) and what is done with them. It is
    /// written to and read from a Profile XML element (CProfileTemplates keeps the defaults so).
    /// </summary>
    class CProfile
    {
        private const string dbgMODULENAME = "CProfile";

        #region XML names
        const string XML_PROFILE = "Profile";
        const string XML_NAME = "Name";
        const string XML_ITEM_TYPE = "ItemType";
        const string XML_FOLDERS = "Folders";
        const string XML_FOLDER = "Folder";
        const string XML_SESSION_NAME = "SessionName";
        const string XML_ENTRY_ID = "EntryID";
        const string XML_STORE_ID = "StoreID";
        const string XML_PATH = "Path";
        const string XML_DEFAULT_FOLDER = "DefaultFolder";
        const string XML_SEARCH_SEPARATELY = "SearchSeparately";
        const string XML_SEARCH_DL = "SearchDL";
        const string XML_COMPARE_ALGORITHM = "CompareAlgorithm";
        const string XML_ORIGINAL_DEFINITION = "OriginalDefinition";
        const string XML_FIELD_VALUE = "FieldValue";
        const string XML_KEY = "Key";
        const string XML_TYPE = "Type";
        const string XML_VALUE = "Value";
        const string XML_DISPLAY_VALUE = "DisplayValue";
        const string XML_DAY_RANGE = "DayRange";
        const string XML_EXCEPTIONS = "Exceptions";
        const string XML_EXCEPTION = "Exception";
        const string XML_ACTION = "Action";
        const string XML_ACTION_SETTINGS = "ActionSettings";
        const string XML_MOVE_ORIGINAL = "MoveOriginal";
        const string XML_FLAG_ORIGINAL = "FlagOriginal";
        const string XML_CATEGORY_ORIGINAL = "CategoryOriginal";
        const string XML_FLAG_MOVE_TO_ORIGINAL_FOLDER = "FlagMoveToOriginalFolder";
        const string XML_CATEGORY = "Category";
        const string XML_MERGE_ITEMS = "MergeItems";
        const string XML_SHOW_BEFORE_PROCESSING = "ShowBeforeProcessing";
        const string XML_SEARCHES = "Searches";
        const string XML_SEARCH = "Search";
        const string XML_ITEMS_FILTER = "ItemsFilter";
        const string XML_SELECTED = "Selected";
        const string XML_PROPSET = "Propset";
        const string XML_PROPERTY = "Property";
        const string XML_CMP_GROUP = "CmpGroup";
        #endregion XML names

        public string Name { get; set; }
        public rdoItemType ItemType { get; set; }
        public CProfileFolders Folders { get; private set; }
        public bool SearchSeparately { get; set; }
        public bool SearchDL { get; set; }
        public List<CProfileSearch> Searches { get; private set; }
        public ECompareAlgorithm CompareAlgorithm { get; set; }
        public List<ECompareLibException> Exceptions { get; set; }
        public EProfileOriginalDefinition OriginalDefinition { get; set; }
        public CProfileFieldValue FieldValue { get; private set; }
        /// <summary>
        /// Only items modified in the last DayRange days are searched; null searches all.
        /// </summary>
        public uint? DayRange { get; set; }
        public EProfileAction Action { get; set; }
        public CProfileActionSettings ActionSettings { get; private set; }
        public bool MergeItems { get; set; }
        public bool ShowBeforeProcessing { get; set; }

        public CProfile()
        {
            Name = string.Empty;
            ItemType = rdoItemType.olMailItem;
            Folders = new CProfileFolders();
            SearchSeparately = true;
            SearchDL = false;
            Searches = new List<CProfileSearch>();
            CompareAlgorithm = ECompareAlgorithm.Similar;
            Exceptions = new List<ECompareLibException>();
            OriginalDefinition = EProfileOriginalDefinition.MostFilled;
            FieldValue = new CProfileFieldValue();
            DayRange = null;
            Action = EProfileAction.DeleteSoft;
            ActionSettings = new CProfileActionSettings();
            MergeItems = true;
            ShowBeforeProcessing = true;
            // This must follow the ItemType assignment, because the default search depends on the
            // item type.
            Searches_Reset2Default();
        }

        /// <summary>
        /// Makes this a separate copy of other: the parts are copied, not shared.
        /// </summary>
        public void CopyFrom(CProfile other)
        {
            Name = other.Name;
            ItemType = other.ItemType;
            // Folders, FieldValue and ActionSettings have private setters. Their contents are
            // copied into the existing objects, so references others hold to them stay valid.
            Folders.CopyFrom(other.Folders);
            SearchSeparately = other.SearchSeparately;
            SearchDL = other.SearchDL;
            // Each search is copied into a new object, so the two profiles never share a search.
            Searches.Clear();
            foreach (CProfileSearch search in other.Searches)
            {
                CProfileSearch copy = new CProfileSearch();
                copy.CopyFrom(search);
                Searches.Add(copy);
            }
            CompareAlgorithm = other.CompareAlgorithm;
            // Exceptions has a public setter and may be null. A new list is made either way, so
            // later edits to one profile's list do not show in the other.
            Exceptions = (other.Exceptions == null) ? new List<ECompareLibException>() : new List<ECompareLibException>(other.Exceptions);
            OriginalDefinition = other.OriginalDefinition;
            FieldValue.CopyFrom(other.FieldValue);
            DayRange = other.DayRange;
            Action = other.Action;
            ActionSettings.CopyFrom(other.ActionSettings);
            MergeItems = other.MergeItems;
            ShowBeforeProcessing = other.ShowBeforeProcessing;
        }

        /// <summary>
        /// One search of all items by the default property set of ItemType (mails by their
        /// senders).
        /// </summary>
        public void Searches_Reset2Default()
        {
            Searches.Clear();
            CProfileSearch search = new CProfileSearch();
            if (ItemType == rdoItemType.olMailItem)
                search.Propset = EPropsetDR.Mails_In;
            Searches.Add(search);
        }

        /// <summary>
        /// The message class of the items searched; mails also take posts (MessageClass2).
        /// </summary>
        public string MessageClass
        {
            get
            {
                switch (ItemType)
                {
                    case rdoItemType.olAppointmentItem: return "IPM.Appointment";
                    case rdoItemType.olContactItem: return "IPM.Contact";
                    case rdoItemType.olJournalItem: return "IPM.Activity";
                    case rdoItemType.olNoteItem: return "IPM.StickyNote";
                    case rdoItemType.olTaskItem: return "IPM.Task";
                    case rdoItemType.olPostItem: return "IPM.Post";
                    // Mail items and any item type not listed above get IPM.Note.
                    default: return "IPM.Note";
                }
            }
        }

        /// <summary>
        /// A second message class searched, or empty.
        /// </summary>
        public string MessageClass2
        {
            get { return ItemType == rdoItemType.olMailItem ? "IPM.Post" : string.Empty; }
        }

        /// <summary>
        /// The action done with the original of each group, when the profile's action also applies
        /// to originals (ActionSettings); null when originals are left alone.
        /// </summary>
        public EProfileAction? Action4Original
        {
            get
            {
                switch (Action)
                {
                    case EProfileAction.MoveToFolder:
                        // The cast lets the conditional mix an enum value with null.
                        return ActionSettings.MoveOriginal ? (EProfileAction?)EProfileAction.MoveToFolder : null;
                    case EProfileAction.MarkWithFlag:
                        return ActionSettings.FlagOriginal ? (EProfileAction?)EProfileAction.MarkWithFlag : null;
                    case EProfileAction.MarkWithCategory:
                        return ActionSettings.CategoryOriginal ? (EProfileAction?)EProfileAction.MarkWithCategory : null;
                    default:
                        return null;
                }
            }
        }

        #region XML
        public static string Bool2Str(bool b)
        {
            return b ? "true" : "false";
        }

        /// <summary>
        /// "true"/"false" or "1"/"0" (any case, trimmed); null for anything else.
        /// </summary>
        public static bool? Str2Bool(string s)
        {
            if (s == null)
                return null;
            s = s.Trim();
            // The words match in any case and the digits match exactly, after trimming: " TRUE "
            // gives true, "yes" gives null.
            if (String.Compare(s, "true", true) == 0 || s == "1")
                return true;
            if (String.Compare(s, "false", true) == 0 || s == "0")
                return false;
            return null;
        }

        private static XmlElement AddElement(XmlDocument xml, XmlElement parent, string sName, string sText)
        {
            XmlElement e = xml.CreateElement(sName);
            if (sText != null)
                e.InnerText = sText;
            parent.AppendChild(e);
            return e;
        }

        private static void SetAttribute(XmlElement e, string sName, string sValue)
        {
            if (sValue != null)
                e.SetAttribute(sName, sValue);
        }

        private static XmlElement GetChild(XmlElement parent, string sName)
        {
            List<XmlElement> lst = Globals.XmlElement_GetChildElements(parent, sName, false);
            // Only the first child of that name counts; later ones are ignored.
            return (lst.Count == 0) ? null : lst[0];
        }

        private static T ParseEnum<T>(string s, string sWhat) where T : struct
        {
            T e;
            // TryParse also accepts numbers, e.g. "99" parses to 99 even when no member has that
            // value. IsDefined turns such values away, so only a named member passes, in any case
            // and trimmed.
            if (s == null || !Enum.TryParse<T>(s.Trim(), true, out e) || !Enum.IsDefined(typeof(T), e))
                throw new Exception(String.Format("{0} - bad value({1})", sWhat, s));
            return e;
        }

        private static bool ParseBool(string s, string sWhat)
        {
            bool? b = Str2Bool(s);
            if (!b.HasValue)
                throw new Exception(String.Format("{0} - bad value({1})", sWhat, s));
            return b.Value;
        }

        private static void WriteFolder(XmlDocument xml, XmlElement parent, CProfileFolder folder, EProfileXmlFlags f)
        {
            XmlElement e = AddElement(xml, parent, XML_FOLDER, null);
            SetAttribute(e, XML_SESSION_NAME, folder.SessionName);
            // Entry and store IDs are written only with WriteCreateEntryID. Without them a folder
            // is written by session name, path, name and default folder alone.
            if ((f & EProfileXmlFlags.WriteCreateEntryID) != 0)
            {
                SetAttribute(e, XML_ENTRY_ID, folder.EntryID);
                SetAttribute(e, XML_STORE_ID, folder.StoreID);
            }
            SetAttribute(e, XML_PATH, folder.Path);
            SetAttribute(e, XML_NAME, folder.Name);
            if (folder.DefaultFolder.HasValue)
                SetAttribute(e, XML_DEFAULT_FOLDER, Wizard.ERdoDefaultFolder2Str(folder.DefaultFolder.Value));
        }

        private static CProfileFolder ReadFolder(XmlElement e)
        {
            rdoDefaultFolders? eDefFolder = null;
            if (e.HasAttribute(XML_DEFAULT_FOLDER))
            {
                // A DefaultFolder attribute that is present but unknown fails the read. An absent
                // one leaves the folder without a default folder.
                eDefFolder = Wizard.Str2ERdoDefaultFolder(e.GetAttribute(XML_DEFAULT_FOLDER));
                if (!eDefFolder.HasValue)
                    throw new Exception(String.Format("Folder.DefaultFolder - bad value({0})", e.GetAttribute(XML_DEFAULT_FOLDER)));
            }
            // GetAttribute returns an empty string for a missing attribute. A missing entry ID,
            // store ID or path therefore comes as an empty string, while a missing session name or
            // name comes as null.
            return new CProfileFolder(
                e.HasAttribute(XML_SESSION_NAME) ? e.GetAttribute(XML_SESSION_NAME) : null,
                e.GetAttribute(XML_ENTRY_ID),
                e.GetAttribute(XML_STORE_ID),
                e.GetAttribute(XML_PATH),
                e.HasAttribute(XML_NAME) ? e.GetAttribute(XML_NAME) : null,
                eDefFolder);
        }

        private static string FieldValue2Str(CProfileFieldValue fv)
        {
            // With no value or no type, the Value attribute is left out, since SetAttribute skips
            // null.
            if (fv.Value == null || fv.Type == null)
                return null;
            switch (fv.Type.Value)
            {
                // Value must be boxed as the exact type that Type names (bool, short, int, double,
                // DateTime, string). Unboxing to another type throws, and ToXmlElement then
                // returns null.
                case EProfileFieldValueType.ptBoolean: return Bool2Str((bool)fv.Value);
                case EProfileFieldValueType.ptShort: return ((short)fv.Value).ToString(CultureInfo.InvariantCulture);
                case EProfileFieldValueType.ptLong: return ((int)fv.Value).ToString(CultureInfo.InvariantCulture);
                // The invariant culture keeps "." as the decimal separator whatever the user's
                // locale. "R" and "o" round-trip the value, and "o" keeps the DateTimeKind that
                // Str2FieldValue restores with RoundtripKind.
                case EProfileFieldValueType.ptDouble: return ((double)fv.Value).ToString("R", CultureInfo.InvariantCulture);
                case EProfileFieldValueType.ptDateTime: return ((DateTime)fv.Value).ToString("o", CultureInfo.InvariantCulture);
                case EProfileFieldValueType.ptString: return (string)fv.Value;
                default: throw new Exception("FieldValue - bad type(" + fv.Type.Value.ToString() + ")");
            }
        }

        private static object Str2FieldValue(string s, EProfileFieldValueType eType)
        {
            switch (eType)
            {
                case EProfileFieldValueType.ptBoolean: return ParseBool(s, "FieldValue.Value");
                // A number out of range, e.g. 40000 for ptShort, throws, and the whole profile
                // read fails.
                case EProfileFieldValueType.ptShort: return short.Parse(s, NumberStyles.Integer, CultureInfo.InvariantCulture);
                case EProfileFieldValueType.ptLong: return int.Parse(s, NumberStyles.Integer, CultureInfo.InvariantCulture);
                case EProfileFieldValueType.ptDouble: return double.Parse(s, NumberStyles.Float, CultureInfo.InvariantCulture);
                case EProfileFieldValueType.ptDateTime: return DateTime.Parse(s, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
                case EProfileFieldValueType.ptString: return s;
                default: throw new Exception("FieldValue - bad type(" + eType.ToString() + ")");
            }
        }

        /// <summary>
        /// Writes the profile as a Profile element; f says which parts (EProfileXmlFlags.Write*).
        /// Returns null on an error.
        /// </summary>
        public XmlElement ToXmlElement(XmlDocument xml, EProfileXmlFlags f)
        {
            try
            {
                XmlElement xmlProfile = xml.CreateElement(XML_PROFILE);

                // Without WriteHeader, FromXmlElement keeps the current name and takes the item
                // type from its eItemType argument.
                if ((f & EProfileXmlFlags.WriteHeader) != 0)
                {
                    SetAttribute(xmlProfile, XML_NAME, Name);
                    AddElement(xml, xmlProfile, XML_ITEM_TYPE, Props.ItemType2Key(ItemType));
                }

                if ((f & EProfileXmlFlags.WriteFolder) != 0)
                {
                    XmlElement xmlFolders = AddElement(xml, xmlProfile, XML_FOLDERS, null);
                    for (int i = 0; i < Folders.Count; i++)
                        WriteFolder(xml, xmlFolders, Folders[i], f);
                }

                AddElement(xml, xmlProfile, XML_SEARCH_SEPARATELY, Bool2Str(SearchSeparately));
                AddElement(xml, xmlProfile, XML_SEARCH_DL, Bool2Str(SearchDL));
                AddElement(xml, xmlProfile, XML_COMPARE_ALGORITHM, CompareAlgorithm.ToString());
                AddElement(xml, xmlProfile, XML_ORIGINAL_DEFINITION, OriginalDefinition.ToString());

                // FieldValue is written only when it has a key. FromXmlElement leaves the default
                // FieldValue when the element is missing.
                if (!String.IsNullOrEmpty(FieldValue.Key))
                {
                    XmlElement xmlFieldValue = AddElement(xml, xmlProfile, XML_FIELD_VALUE, null);
                    SetAttribute(xmlFieldValue, XML_KEY, FieldValue.Key);
                    if (FieldValue.Type.HasValue)
                        SetAttribute(xmlFieldValue, XML_TYPE, FieldValue.Type.Value.ToString());
                    SetAttribute(xmlFieldValue, XML_VALUE, FieldValue2Str(FieldValue));
                    SetAttribute(xmlFieldValue, XML_DISPLAY_VALUE, FieldValue.DisplayValue);
                }

                // DayRange is written only when it is set, and a missing element reads back as
                // null.
                if (DayRange.HasValue)
                    AddElement(xml, xmlProfile, XML_DAY_RANGE, DayRange.Value.ToString(CultureInfo.InvariantCulture));

                // The Exceptions element is written even when the list is empty or Exceptions is
                // null.
                XmlElement xmlExceptions = AddElement(xml, xmlProfile, XML_EXCEPTIONS, null);
                if (Exceptions != null)
                {
                    foreach (ECompareLibException e in Exceptions)
                        AddElement(xml, xmlExceptions, XML_EXCEPTION, e.ToString());
                }

                AddElement(xml, xmlProfile, XML_ACTION, Action.ToString());
                XmlElement xmlSettings = AddElement(xml, xmlProfile, XML_ACTION_SETTINGS, null);
                SetAttribute(xmlSettings, XML_MOVE_ORIGINAL, Bool2Str(ActionSettings.MoveOriginal));
                SetAttribute(xmlSettings, XML_FLAG_ORIGINAL, Bool2Str(ActionSettings.FlagOriginal));
                SetAttribute(xmlSettings, XML_CATEGORY_ORIGINAL, Bool2Str(ActionSettings.CategoryOriginal));
                SetAttribute(xmlSettings, XML_FLAG_MOVE_TO_ORIGINAL_FOLDER, Bool2Str(ActionSettings.FlagMoveToOriginalFolder));
                // The action folder is written only with WriteFolder and only when it is not
                // empty.
                if ((f & EProfileXmlFlags.WriteFolder) != 0 && !ActionSettings.Folder.IsEmpty)
                    WriteFolder(xml, xmlSettings, ActionSettings.Folder, f);
                for (int i = 0; i < ActionSettings.Categories.Count; i++)
                    AddElement(xml, xmlSettings, XML_CATEGORY, ActionSettings.Categories[i]);

                AddElement(xml, xmlProfile, XML_MERGE_ITEMS, Bool2Str(MergeItems));
                AddElement(xml, xmlProfile, XML_SHOW_BEFORE_PROCESSING, Bool2Str(ShowBeforeProcessing));

                XmlElement xmlSearches = AddElement(xml, xmlProfile, XML_SEARCHES, null);
                foreach (CProfileSearch search in Searches)
                {
                    XmlElement xmlSearch = AddElement(xml, xmlSearches, XML_SEARCH, null);
                    SetAttribute(xmlSearch, XML_ITEMS_FILTER, search.ItemsFilter.ToString());

                    // WriteSelected keeps the selection as it is; WritePropset alone writes the
                    // properties it resolves to, as a custom selection.
                    EPropsSelected eSelected;
                    CCompareProperties props = null;
                    if ((f & EProfileXmlFlags.WriteSelected) != 0)
                    {
                        eSelected = search.Selected;
                        if (eSelected == EPropsSelected.Propset && search.Propset.HasValue)
                            SetAttribute(xmlSearch, XML_PROPSET, search.Propset.Value.ToString());
                        if (eSelected == EPropsSelected.Custom)
                            props = search.CustomProps;
                    }
                    else if ((f & EProfileXmlFlags.WritePropset) != 0)
                    {
                        eSelected = EPropsSelected.Custom;
                        props = search.GetSelectedProps(ItemType);
                    }
                    else
                        continue;

                    // This is reached only with WriteSelected or WritePropset. With neither, the
                    // Search element holds only ItemsFilter, and ReadSearch keeps its defaults for
                    // the rest.
                    SetAttribute(xmlSearch, XML_SELECTED, eSelected.ToString());
                    for (int i = 1; props != null && i <= props.Count; i++) // 1-bound
                    {
                        XmlElement xmlProp = AddElement(xml, xmlSearch, XML_PROPERTY, null);
                        SetAttribute(xmlProp, XML_KEY, props[i].Key);
                        // A CmpGroup of 0 is not written.
                        if (props[i].CmpGroup != 0)
                            SetAttribute(xmlProp, XML_CMP_GROUP, props[i].CmpGroup.ToString(CultureInfo.InvariantCulture));
                    }
                }

                return xmlProfile;
            }
            catch (Exception ex)
            {
                // Errors are logged, and callers get null instead of a partly written element.
                Globals.Log.Error(dbgMODULENAME + ".ToXmlElement", ex, Name);
                return null;
            }
        }

        /// <summary>
        /// Reads a Profile element into this profile. With NoName/NoItemType/NoFolder the name,
        /// item type (eItemType is taken) and folders are not read; with ResolveSelected2CustomProps
        /// each search becomes the custom list of the properties it selects. eItemType is also taken
        /// when the element has no item type. Returns false on an error.
        /// </summary>
        public bool FromXmlElement(XmlElement xmlProfile, rdoItemType eItemType, EProfileXmlFlags f)
        {
            try
            {
                if (xmlProfile == null || xmlProfile.Name != XML_PROFILE)
                    throw new Exception("element is not " + XML_PROFILE);

                // The element is read into a fresh profile and copied over this one only at the
                // end. An exception on the way therefore leaves this profile as it was, and the
                // method returns false.
                CProfile profile = new CProfile();
                XmlElement e;

                // The name is kept from this profile with NoName or when the attribute is missing.
                profile.Name = ((f & EProfileXmlFlags.NoName) == 0 && xmlProfile.HasAttribute(XML_NAME)) ? xmlProfile.GetAttribute(XML_NAME) : this.Name;

                // The item type is settled before Searches_Reset2Default and ReadSearch run, since
                // both give mail searches the Mails_In property set by default.
                profile.ItemType = eItemType;
                e = GetChild(xmlProfile, XML_ITEM_TYPE);
                // With NoItemType, or with no ItemType element, eItemType stays.
                if ((f & EProfileXmlFlags.NoItemType) == 0 && e != null)
                {
                    rdoItemType? t = Props.Key2ItemType(e.InnerText.Trim());
                    if (!t.HasValue)
                        throw new Exception(String.Format("ItemType - bad value({0})", e.InnerText));
                    profile.ItemType = t.Value;
                }
                profile.Searches_Reset2Default();

                e = GetChild(xmlProfile, XML_FOLDERS);
                if ((f & EProfileXmlFlags.NoFolder) == 0 && e != null)
                {
                    foreach (XmlElement xmlFolder in Globals.XmlElement_GetChildElements(e, XML_FOLDER, false))
                    {
                        CProfileFolder folder = ReadFolder(xmlFolder);
                        // A folder that Folders.Add refuses is logged and left out, and the read
                        // goes on.
                        if (!profile.Folders.Add(folder))
                            Globals.Log.Warning(dbgMODULENAME + ".FromXmlElement", "Folder skipped (no IDs, repeated or of another session): " + folder.ToString());
                    }
                }

                e = GetChild(xmlProfile, XML_SEARCH_SEPARATELY);
                if (e != null) profile.SearchSeparately = ParseBool(e.InnerText, XML_SEARCH_SEPARATELY);
                e = GetChild(xmlProfile, XML_SEARCH_DL);
                if (e != null) profile.SearchDL = ParseBool(e.InnerText, XML_SEARCH_DL);
                e = GetChild(xmlProfile, XML_COMPARE_ALGORITHM);
                if (e != null) profile.CompareAlgorithm = ParseEnum<ECompareAlgorithm>(e.InnerText, XML_COMPARE_ALGORITHM);
                e = GetChild(xmlProfile, XML_ORIGINAL_DEFINITION);
                if (e != null) profile.OriginalDefinition = ParseEnum<EProfileOriginalDefinition>(e.InnerText, XML_ORIGINAL_DEFINITION);

                e = GetChild(xmlProfile, XML_FIELD_VALUE);
                if (e != null)
                {
                    profile.FieldValue.Key = e.GetAttribute(XML_KEY);
                    if (e.HasAttribute(XML_TYPE))
                    {
                        EProfileFieldValueType eType = ParseEnum<EProfileFieldValueType>(e.GetAttribute(XML_TYPE), "FieldValue.Type");
                        // A Value without a Type is ignored. A Type without a Value sets the value
                        // to null.
                        profile.FieldValue.SetValue(e.HasAttribute(XML_VALUE) ? Str2FieldValue(e.GetAttribute(XML_VALUE), eType) : null, eType);
                    }
                    profile.FieldValue.DisplayValue = e.HasAttribute(XML_DISPLAY_VALUE) ? e.GetAttribute(XML_DISPLAY_VALUE) : null;
                }

                e = GetChild(xmlProfile, XML_DAY_RANGE);
                // Negative or overflowing numbers throw and fail the whole read. A missing element
                // keeps DayRange null, which searches all items.
                if (e != null) profile.DayRange = uint.Parse(e.InnerText.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture);

                e = GetChild(xmlProfile, XML_EXCEPTIONS);
                if (e != null)
                {
                    // Entries are added in document order, and repeats are kept.
                    foreach (XmlElement xmlException in Globals.XmlElement_GetChildElements(e, XML_EXCEPTION, false))
                        profile.Exceptions.Add(ParseEnum<ECompareLibException>(xmlException.InnerText, XML_EXCEPTION));
                }

                e = GetChild(xmlProfile, XML_ACTION);
                if (e != null) profile.Action = ParseEnum<EProfileAction>(e.InnerText, XML_ACTION);

                e = GetChild(xmlProfile, XML_ACTION_SETTINGS);
                if (e != null)
                {
                    CProfileActionSettings settings = profile.ActionSettings;
                    if (e.HasAttribute(XML_MOVE_ORIGINAL)) settings.MoveOriginal = ParseBool(e.GetAttribute(XML_MOVE_ORIGINAL), XML_MOVE_ORIGINAL);
                    if (e.HasAttribute(XML_FLAG_ORIGINAL)) settings.FlagOriginal = ParseBool(e.GetAttribute(XML_FLAG_ORIGINAL), XML_FLAG_ORIGINAL);
                    if (e.HasAttribute(XML_CATEGORY_ORIGINAL)) settings.CategoryOriginal = ParseBool(e.GetAttribute(XML_CATEGORY_ORIGINAL), XML_CATEGORY_ORIGINAL);
                    if (e.HasAttribute(XML_FLAG_MOVE_TO_ORIGINAL_FOLDER)) settings.FlagMoveToOriginalFolder = ParseBool(e.GetAttribute(XML_FLAG_MOVE_TO_ORIGINAL_FOLDER), XML_FLAG_MOVE_TO_ORIGINAL_FOLDER);
                    XmlElement xmlFolder = GetChild(e, XML_FOLDER);
                    // NoFolder also skips the action folder.
                    if ((f & EProfileXmlFlags.NoFolder) == 0 && xmlFolder != null)
                        settings.Folder.CopyFrom(ReadFolder(xmlFolder));
                    foreach (XmlElement xmlCategory in Globals.XmlElement_GetChildElements(e, XML_CATEGORY, false))
                        settings.Categories.Add(xmlCategory.InnerText);
                }

                e = GetChild(xmlProfile, XML_MERGE_ITEMS);
                if (e != null) profile.MergeItems = ParseBool(e.InnerText, XML_MERGE_ITEMS);
                e = GetChild(xmlProfile, XML_SHOW_BEFORE_PROCESSING);
                if (e != null) profile.ShowBeforeProcessing = ParseBool(e.InnerText, XML_SHOW_BEFORE_PROCESSING);

                e = GetChild(xmlProfile, XML_SEARCHES);
                List<XmlElement> lstSearches = (e == null) ? null : Globals.XmlElement_GetChildElements(e, XML_SEARCH, false);
                // A missing or empty Searches element keeps the one default search set above, so
                // the profile is never left with no search.
                if (lstSearches != null && lstSearches.Count > 0)
                {
                    profile.Searches.Clear();
                    foreach (XmlElement xmlSearch in lstSearches)
                        profile.Searches.Add(ReadSearch(xmlSearch, profile.ItemType, f));
                }

                // This copies into this profile's existing parts, as CopyFrom does.
                CopyFrom(profile);
                return true;
            }
            catch (Exception ex)
            {
                Globals.Log.Error(dbgMODULENAME + ".FromXmlElement", ex);
                return false;
            }
        }

        private static CProfileSearch ReadSearch(XmlElement xmlSearch, rdoItemType eItemType, EProfileXmlFlags f)
        {
            CProfileSearch search = new CProfileSearch();
            // This is the same default as Searches_Reset2Default. It is set before the attributes
            // are read, so a Propset attribute overrides it.
            if (eItemType == rdoItemType.olMailItem)
                search.Propset = EPropsetDR.Mails_In;
            if (xmlSearch.HasAttribute(XML_ITEMS_FILTER))
                search.ItemsFilter = ParseEnum<EItemsFilter>(xmlSearch.GetAttribute(XML_ITEMS_FILTER), "Search." + XML_ITEMS_FILTER);
            if (xmlSearch.HasAttribute(XML_SELECTED))
                search.Selected = ParseEnum<EPropsSelected>(xmlSearch.GetAttribute(XML_SELECTED), "Search." + XML_SELECTED);
            if (xmlSearch.HasAttribute(XML_PROPSET))
                search.Propset = ParseEnum<EPropsetDR>(xmlSearch.GetAttribute(XML_PROPSET), "Search." + XML_PROPSET);

            foreach (XmlElement xmlProp in Globals.XmlElement_GetChildElements(xmlSearch, XML_PROPERTY, false))
            {
                string sKey = xmlProp.GetAttribute(XML_KEY);
                CCompareProperty prop = null;
                // An unknown property key is logged and skipped, and the rest of the search is
                // still read. A bad CmpGroup number below is not caught here and fails the whole
                // profile read.
                try
                {
                    prop = PropsDR.GetProperty(sKey);
                }
                catch (Exception ex)
                {
                    Globals.Log.Error(dbgMODULENAME + ".ReadSearch", ex, "Unknown property(" + sKey + ") skipped");
                }
                if (prop == null)
                    continue;
                if (xmlProp.HasAttribute(XML_CMP_GROUP))
                    prop.CmpGroup = int.Parse(xmlProp.GetAttribute(XML_CMP_GROUP), NumberStyles.Integer, CultureInfo.InvariantCulture);
                // Properties are read into CustomProps whatever Selected says.
                search.CustomProps.Add(prop);
            }

            // The properties the search selects are copied into CustomProps, and Selected becomes
            // Custom. A search that is already Custom keeps the list read above.
            if ((f & EProfileXmlFlags.ResolveSelected2CustomProps) != 0 && search.Selected != EPropsSelected.Custom)
            {
                CCompareProperties props = search.GetSelectedProps(eItemType);
                search.CustomProps.CopyFrom(props);
                search.Selected = EPropsSelected.Custom;
            }
            return search;
        }
        #endregion XML
    }
}
