/*
 * Stores and reads the program's settings in the Windows registry under one product key, with
 * typed properties for flags, sizes, language, log levels and window geometry. Every property
 * funnels into a small set of private Read/Write helpers that open the product key under
 * HKEY_CURRENT_USER or HKEY_LOCAL_MACHINE. On a missing key, a missing value or an exception,
 * these helpers fall back to a caller-supplied default and log failures through Globals.Log.
 * Several getters try HKCU first, then HKLM, then a built-in default, and some cache the result in
 * fields so later reads skip the registry. The registry path is built lazily from the company and
 * product names given to the constructor. The class also builds product URLs, caches the main icon
 * per size and tracks dismissed duplicate groups per profile.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Microsoft.Win32;
using JaldaRel.IO;

namespace DuplicateRemover
{
    /// <summary>
    /// Keeps no registry key open between calls; each helper opens the product key on demand, so
    /// the only instance state is the names, the lazily built path and a few caches.
    /// </summary>
    class COptions
    {
        // Options
        private const string dbgMODULENAME = "COptions";

        public COptions(string sCompanyName = null, string sProductName = null, string sRegPath = null, string sMainIconFilename = null)
        {
            // Null or empty names fall back to built-in defaults, so the default RegPath is never
            // built from an empty segment.
            if (String.IsNullOrEmpty(sCompanyName))
                sCompanyName = "braveBex";

            if (String.IsNullOrEmpty(sProductName))
                sProductName = "DuplicateRemover";

            m_sCompanyName = sCompanyName;
            m_sProductName = sProductName;
            // A null or empty sRegPath is kept as is; RegPath then builds the path from the two
            // names on first use.
            m_sRegPath = sRegPath;
        }

        //==================================================================
        // Special values
        //==================================================================
        /// <summary> Current user guid
        /// </summary>
        public string GUID
        {
            // Returns an empty string when no GUID has been stored; reading never creates one,
            // only GUID_Recreate does.
            get { return ReadStringOptionCU("GUID", String.Empty); }
        }

        /// <summary> Recreate guid. Needed if user wants to uninstall with saved settings - for thise clean GUI
        /// </summary>
        public string GUID_Recreate()
        {
            // A fresh GUID is persisted to HKCU before it is returned, so later GUID reads see the
            // same value.
            string s = System.Guid.NewGuid().ToString();
            WriteStringOptionCU("GUID", s);
            return s;
        }

        /// <summary> Get version code from dat[3]
        /// </summary>
        public string Dat3Version
        {
            get
            {
                try
                {
                   // The value is stored as a decimal string rather than a DWORD, so it is read
                   // through the string helper and parsed here.
                   string value = ReadStringOptionCU("dat[3]", String.Empty);
    
                    int major = 0;
                    int minor = 0;
                    int micro = 0;
                    int private_part = 0;

                    if (string.IsNullOrEmpty(value))
                        return null;
                    if (!int.TryParse(value, out private_part))
                        return null;

                    // Subtracting the fixed offset leaves a packed number; a result of zero or
                    // less does not decode and yields null.
                    private_part = private_part - 1094324810;
                    if (private_part <= 0)
                        return null;

                    // Splits the packed number into major (millions), a two-digit minor and a
                    // four-digit micro; for example packed 1020345 gives major 1, remainder 20345,
                    // minor 2, micro 345, formatted as 1.02.0345.
                    major = private_part / 1000000;
                    private_part = private_part - major * 1000000;
                    minor = private_part / 10000;
                    private_part = private_part - minor * 10000;
                    micro = private_part;

                    return string.Format("{0}.{1}.{2}", major, minor.ToString("00"), micro.ToString("0000"));
                }
                catch
                {
                    // Any exception during parsing or formatting yields null, the same as a
                    // missing or undecodable value.
                    return null;
                }
            }
        }

        /// <summary> Show/hide hidden button
        /// </summary>
        public bool DebugButton
        {
            get
            {
                // The nullable field caches the flag; the registry is read only while it is null,
                // that is on first use or after DebugButton_ResetCache.
                if (m_bDebugButton == null)
                    m_bDebugButton = (ReadDWORDOptionCU("DebugButton", 0) != 0);
                return (bool)m_bDebugButton;
            }
            set
            {
                DebugButton_SetEx(value);
            }
        }

        /// <summary>
        /// Updates the cached flag and, unless bWriteToReg is false, persists it; passing false
        /// changes the flag only for this instance.
        /// </summary>
        public void DebugButton_SetEx(bool value, bool bWriteToReg = true)
        {
            m_bDebugButton = value;
            if (bWriteToReg)
                WriteDWORDOptionCU("DebugButton", value ? 1 : 0);
        }
        public void DebugButton_ResetCache()
        {
            // Clearing the cache makes the next DebugButton read go back to the registry and pick
            // up a value written elsewhere.
            m_bDebugButton = null;
        }

        /// <summary> Last profilename created by the debug button
        /// </summary>
        public string DebugFromName
        {
            get { return ReadStringOptionCU("Debug.cboForm.Text", "FormWizard"); }
            // A null assignment stores the default form name, so the stored value matches what the
            // getter would return when nothing is saved.
            set { WriteStringOptionCU("Debug.cboForm.Text", (value != null) ? value : "FormWizard"); }
        }

        /// <summary> Allow to send anonymous usage statistic
        /// </summary>
        public bool PostEvents2GoogleAnalytics
        {
            // Treated as enabled when nothing is stored; any nonzero DWORD counts as true.
            get { return ReadDWORDOptionCU("PostEvents2GoogleAnalytics", 1) != 0; }
            set { WriteDWORDOptionCU("PostEvents2GoogleAnalytics", value ? 1 : 0); }
        }

        /// <summary> Get buy online url
        /// </summary>
        public string BuyOnlineUrl
        {
            // Uses the non-localized site root and passes the language as a query parameter
            // instead of a path segment.
            get { return String.Format("{0}/purchase.aspx?lang={1}", ProductWebSite(false), LangID); }
        }

        /// <summary> Get context help url
        /// </summary>
        public string ContextHelpUrl(string strContextID)
        {
            // Example: with context ID Main the URL ends in
            // /WebHelp/<ProductShortName>Help.htm#Main.htm; a null or empty ID drops the anchor
            // part.
            return String.Format("{0}/WebHelp/{1}Help.htm{2}", ProductWebSite(true), ProductShortName,
                String.IsNullOrEmpty(strContextID) ? "" : String.Format("#{0}.htm", strContextID));
        }


        /// <summary> Get product web site page
        /// </summary>
        public string ProductWebSite(bool bLocalized)
        {
            // The language segment is added only when localization is requested and LangID is not
            // EN, compared case-insensitively; LangID DE appends /DE to the site root.
            string sLang = (bLocalized && (String.Compare(LangID, "EN", true) != 0)) ? String.Format("/{0}", LangID) : "";

            return "https://www.product-site.example" + sLang;
        }

        //==================================================================
        // Company / Product
        //==================================================================
        /// <summary> Root of the registry branch with all program options. 
        /// Simultaneously is a short product name (the string without spaces)
        /// </summary>
        public string ProductShortName
        {
            // Equals the product name given to the constructor, which is also the last segment of
            // the default RegPath.
            get { return m_sProductName; }
        }

        /// <summary> Company information. Simultaneously is the report caption.
        /// </summary>
        public string CompanyShortName
        {
            get { return m_sCompanyName; }
        }

        /// <summary> Registry path with all program options without root (HKEY_CURRENT_USER or HKEY_LOCAL_MACHINE)
        /// </summary>
        public string RegPath
        {
            get
            {
                // Built once and stored back into the field as Software\<company>\<product>; an
                // explicit path from the constructor skips this.
                if (String.IsNullOrEmpty(m_sRegPath))
                    m_sRegPath = @"Software\" + CompanyShortName + @"\" + ProductShortName;

                return m_sRegPath;
            }
        }

        //==================================================================
        // Localization
        //==================================================================
        /// <summary> Current language id, if unknown <b>EN</b>
        /// </summary>
        public string LangID
        {
            // Reads HKCU, then HKLM, treating an empty string as unset, and returns EN if neither
            // holds a value; the setter writes only HKCU.
            get { return ReadStringOptionCULM("LANG", "EN"); }
            set { WriteStringOptionCU("LANG", value); }
        }

        /// <summary> Filename of the activated language .LNG
        /// </summary>
        public string LangFilename
        {
            get { return ReadStringOptionCU("LANG_", ""); }
            set { WriteStringOptionCU("LANG_", value); }
        }

        //==================================================================
        // Icons
        //==================================================================
        public System.Drawing.Icon MainIcon(int cx, int cy, bool bScale = true)
        {
            // Icons are cached per final pixel size, so repeated calls for the same size return
            // the same Icon instance, which the cache keeps.
            Icon icon = null;
            Size size = new Size(cx, cy);
            // Scaling happens before the lookup, so the cache key is the scaled size, not the
            // requested cx and cy.
            if (bScale)
                size = WinApi.Scale(size);

            if (m_mapMainIcons.TryGetValue(size, out icon))
                return icon;

            if (!String.IsNullOrEmpty(m_sMainIconFilename))
            {
                try
                {
                    icon = new System.Drawing.Icon(m_sMainIconFilename, size.Width, size.Height);
                }
                catch (Exception)
                {
                    // After a failed load the filename is cleared so later calls skip the file and
                    // go straight to the embedded resource.
                    m_sMainIconFilename = null;
                }
            }

            if (icon == null)
                icon = new System.Drawing.Icon(global::DuplicateRemover.Properties.Resources.MAIN_ICON, size);

            m_mapMainIcons[size] = icon;
            return icon;
        }

        //==================================================================
        // Technical staff
        //==================================================================
        /// <summary> Special product information. Resides in HKCU and HKLM.
        /// </summary>
        public Log.ELevel LogLevel
        {
            get 
            {
                // _Unknown in the field means not yet loaded; once a level is resolved or assigned
                // it is cached and the registry is not read again.
                if (m_eLogLevel == Log.ELevel._Unknown)
                {
                    
                    m_eLogLevel = (Log.ELevel)ReadDWORDOptionCU("LogLevel", (int)Log.ELevel._Unknown);
                    // A negative HKCU value falls through to HKLM, and a negative HKLM value to
                    // Log.ELevel.Min; the resolved level is cached but not written back.
                    if (m_eLogLevel < 0)
                    {
                        m_eLogLevel = (Log.ELevel)ReadDWORDOptionLM("LogLevel", (int)Log.ELevel._Unknown);
                        if (m_eLogLevel < 0)
                        {
                            m_eLogLevel = Log.ELevel.Min; 
                        }
                    }
                }
                return m_eLogLevel; 
            }
            set
            {
                // Updating the cache first lets the getter return the new level without rereading
                // HKCU.
                m_eLogLevel = value; 
                WriteDWORDOptionCU("LogLevel", (int)value);
            }
        }
        /// <summary> CL_CLogWriter additional log level
        /// </summary>
        public int CL_ExtraLogLevel
        {
            get 
            {
                // -1 marks a missing value: HKCU is tried first, then HKLM, then 0. Any other
                // value, including other negatives, is returned as stored.
                int result = ReadDWORDOptionCU("CL_ExtraLogLevel", -1);
                if (result == -1)
                    result = ReadDWORDOptionLM("CL_ExtraLogLevel", -1);
                if (result == -1)
                    result = 0;
                return result;
            }
            set { WriteDWORDOptionCU("CL_ExtraLogLevel", value); }
        }

        //==================================================================
        // GLOBAL wizard options
        //==================================================================
        public EWizardModalMode WizardModalMode
        {
            get
            {
                // Fixed to modeless; no registry value is consulted.
                return EWizardModalMode.wmmModeless;
            }
        }

        public int Fetch_MaxSeconds
        {
            get 
            {
                // HKLM is consulted only when HKCU lacks the value; a negative result from either
                // falls back to 30 seconds.
                int value = ReadDWORDOptionCU("Fetch_MaxSeconds", -1);
                if (value == -1)
                    value = ReadDWORDOptionLM("Fetch_MaxSeconds", -1);
                if (value < 0)
                {
                    value = 30;
                    // Writing the default back to HKCU means later reads find it there and never
                    // consult HKLM again.
                    Fetch_MaxSeconds = 30;
                }
                return value; 
            }
            set
            {
                WriteDWORDOptionCU("Fetch_MaxSeconds", value);
            }
        }
        public bool ShowDeleteJunkWarning
        {
            // Defaults to showing the warning when nothing is stored; the setter stores 1 or 0.
            get { return ReadDWORDOptionCU("ShowDeleteJunkWarning", 1) != 0; }
            set { WriteDWORDOptionCU("ShowDeleteJunkWarning", value ? 1 : 0); }
        }

        public int FormEditJunksWidth
        {
            // 0 means no width has been saved.
            get { return ReadDWORDOptionCU("FormEditJunks.Width", 0); }
             set { WriteDWORDOptionCU("FormEditJunks.Width", value); }
        }
        public int FormEditJunksHeight
        {
            get { return ReadDWORDOptionCU ("FormEditJunks.Height", 0); }
             set { WriteDWORDOptionCU("FormEditJunks.Height", value); }
        }
        /// <summary> Get width of specified column by its's key
        /// </summary>
        public int FormEditJunks_GetColWidth(string sKey, int nDefault)
        {
            // Each column gets its own value named by embedding the key in brackets, so key Name
            // is stored as FormEditJunks.ColWidth[Name].
            return ReadDWORDOptionCU("FormEditJunks.ColWidth[" + sKey + "]", nDefault);
        }
        /// <summary> Set width of specified column by its's key
        /// </summary>
        public void FormEditJunks_SetColWidth(string sKey, int nWidth)
        {
            WriteDWORDOptionCU("FormEditJunks.ColWidth[" + sKey + "]", nWidth);
        }

        // FormMergeSimilars geometry
        public Size FormMergeSimilarsSize
        {
            // Width and height are stored as two separate DWORDs; a missing one reads as 0 in that
            // dimension.
            get { return new Size(ReadDWORDOptionCU("FormMergeSimilars.Width", 0), ReadDWORDOptionCU("FormMergeSimilars.Height", 0)); }
            set { WriteDWORDOptionCU("FormMergeSimilars.Width", value.Width); WriteDWORDOptionCU("FormMergeSimilars.Height", value.Height); }
        }
        public int FormMergeSimilars_SplitterDistance
        {
            get { return ReadDWORDOptionCU("FormMergeSimilars.SplitterDistance", 0); }
            set { WriteDWORDOptionCU("FormMergeSimilars.SplitterDistance", value); }
        }

        public Size FormMergeContactsSize
        {
            // Kept under its own value names, independent of FormMergeSimilarsSize.
            get { return new Size(ReadDWORDOptionCU("FormMergeContactsSize.Width", 0), ReadDWORDOptionCU("FormMergeContactsSize.Height", 0)); }
            set { WriteDWORDOptionCU("FormMergeContactsSize.Width", value.Width); WriteDWORDOptionCU("FormMergeContactsSize.Height", value.Height); }
        }

        public bool ShowSkippedSimilarsQuestion
        {
            get { return ReadDWORDOptionCU("Finish.ShowSkippedSimilarsQuestion", 1) != 0; }
            set { WriteDWORDOptionCU("Finish.ShowSkippedSimilarsQuestion", value ? 1 : 0); }
        }
        public bool ShowEmptyContactsQuestion
        {
            // Stored under Finish.ShowSkippedEmptiesQuestion; renaming that value would lose
            // previously saved answers.
            get { return ReadDWORDOptionCU("Finish.ShowSkippedEmptiesQuestion", 1) != 0; }
            set { WriteDWORDOptionCU("Finish.ShowSkippedEmptiesQuestion", value ? 1 : 0); }
        }

        public bool ShowEditedJunksNote
        {
            get { return ReadDWORDOptionCU("EditJunks.ShowEditedJunksNote", 1) != 0; }
            set { WriteDWORDOptionCU("EditJunks.ShowEditedJunksNote", value ? 1 : 0); }
        }

        public EWizardsSwitching WizardsSwitching
        {
            get
            {
                // A stored value outside the range from 0 to OnNext is logged and replaced by
                // OnPickFolder, so callers only receive a value within that range.
                EWizardsSwitching Value = (EWizardsSwitching)ReadDWORDOptionCU("WizardsSwitching", (int)EWizardsSwitching.OnPickFolder);
                if ((Value < 0) || (Value > EWizardsSwitching.OnNext))
                {
                    Globals.Log.Error("COptions.WizardsSwitching", "Invalid reg value");
                    Value = EWizardsSwitching.OnPickFolder;
                }

                return Value;
            }
            set
            {
                WriteDWORDOptionCU("WizardsSwitching", (int)value);
            }
        }

        /// <summary> Получить версию Outlook из прописей. Доступно только после инсталляции.
        /// </summary>
        public int ReadOutlookVersion()
        {
            int Version = 0;
            try
            {
                // Reads the default value of HKEY_CLASSES_ROOT\Outlook.Application\CurVer; a
                // missing key leaves the result at 0.
                RegistryKey key = Registry.ClassesRoot.OpenSubKey(@"Outlook.Application\CurVer");
                if (key != null)
                {
                    // формат строки "Outlook.Application.11" - getting the last number 11
                    string s = (string)key.GetValue("");
                    int i = s.LastIndexOf('.');
                    if (i != -1)
                    {
                        s = s.Substring(i + 1);

                        // A missing dot or a non-numeric tail leaves Version at 0, and any
                        // exception, such as a missing or non-string default value, is swallowed
                        // with the same result.
                        int.TryParse(s, out Version);
                    }
                }
            }
            catch
            {
            }
            return Version;
        }

        //==================================================================
        // CU dismissed groups
        //==================================================================
        private string RegPathDismissedGroups(string sProfileName)
        {
            // Each profile gets its own subkey under DismissedGroups; a null or empty profile name
            // uses DismissedGroups itself.
            return RegPath + @"\DismissedGroups" + (String.IsNullOrEmpty(sProfileName) ? "" : @"\" + sProfileName);
        }

        public void DismissGroup(string sProfileName, string hashIDs, string hashLMTs)
        {
            // Stores one string value per group, named by the ID hash with the LMT hash as data,
            // so dismissing the same group again overwrites the earlier hash.
            this.WriteStringOption_(Registry.CurrentUser, RegPathDismissedGroups(sProfileName), hashIDs, hashLMTs);
        }

        /// <summary> Returns TRUE if group is marked as dismissed
        /// </summary>
        public bool IsGroupDismissed(string sProfileName, string hashIDs, string hashLMTs, bool bClearRegIfModified = true)
        {
            string sPath = RegPathDismissedGroups(sProfileName);
            // A group counts as dismissed only when a stored LMT hash exists and matches the
            // current one, compared case-insensitively.
            string sHashLMTs = ReadStringOption_(Registry.CurrentUser, sPath, hashIDs, null);
            if (String.IsNullOrEmpty(sHashLMTs))
                return false;

            if (String.Compare(sHashLMTs, hashLMTs, true) == 0)
                return true;

            // A mismatch means the group's hash changed since it was dismissed, so by default the
            // stale entry is deleted and the group is treated as not dismissed; pass false to keep
            // the entry.
            if (bClearRegIfModified)
                DeleteValue(Registry.CurrentUser, sPath, hashIDs);
                    
            return false;
        }

        public bool ShowWelcome
        {
            // Stored inverted as NoShowWelcome: a missing value reads as 0, which means the
            // welcome is shown.
            get { return ReadDWORDOptionCU("NoShowWelcome", 0) == 0; }
            set { WriteDWORDOptionCU("NoShowWelcome", value ? 0 : 1); }
        }

        //==================================================================
        // FormProgress geometry
        //==================================================================
        public bool FormProgress_IsMaximized
        {
            // Defaults to maximized when nothing is stored; the value name is spelled
            // IsMaximizard, and changing it would orphan saved values.
            get { return ReadDWORDOptionCU("FormProgress.IsMaximizard", 1) != 0; }
            set { WriteDWORDOptionCU("FormProgress.IsMaximizard", value ? 1 : 0); }
        }

        private int FormProgress_DPIx
        {
            get
            {
                // A zero, negative or missing DPI falls back to 96, so the scaling divisions in
                // FormProgress_GetSize and the column-width getters never divide by zero.
                int value = ReadDWORDOptionCU("FormProgress.DPI.X", 0);
                if (value > 0)
                    return value;
                return 96;
            }
            set
            {
                WriteDWORDOptionCU("FormProgress.DPI.X", value);
            }
        }

        private int FormProgress_DPIy
        {
            get
            {
                int value = ReadDWORDOptionCU("FormProgress.DPI.Y", 0);
                if (value > 0)
                    return value;
                return 96;
            }
            set
            {
                WriteDWORDOptionCU("FormProgress.DPI.Y", value);
            }
        }

        public Size FormProgress_DPI
        {
            // Combines the two per-axis values, each falling back to 96 on its own.
            get { return new Size(FormProgress_DPIx, FormProgress_DPIy); }
            set { FormProgress_DPIx = value.Width; FormProgress_DPIy = value.Height; }
        }

        private int FormProgress_Width
        {
            get { return ReadDWORDOptionCU("FormProgress.Size.Width", 0); }
            set { WriteDWORDOptionCU("FormProgress.Size.Width", value); }
        }
        private int FormProgress_Height
        {
            get { return ReadDWORDOptionCU("FormProgress.Size.Height", 0); }
            set { WriteDWORDOptionCU("FormProgress.Size.Height", value); }
        }
        /// <summary>
        /// Stores only the pixel size; the DPI it was measured at is saved separately through
        /// FormProgress_DPI, and FormProgress_GetSize needs both to rescale correctly.
        /// </summary>
        public void FormProgress_SetSize(Size value)
        {
            FormProgress_Width = value.Width;
            FormProgress_Height = value.Height;
        }

        public Size FormProgress_GetSize(Size min, Size def, Size dpi)
        {
            // Rescales the saved size by current DPI over saved DPI, using doubles to avoid
            // integer division and truncating the result; 800x600 saved at 96 DPI becomes 1200x900
            // at 144 DPI.
            Size result = new Size((int)((double)FormProgress_Width * ((double)dpi.Width / (double)FormProgress_DPIx)),
                (int)((double)FormProgress_Height * ((double)dpi.Height / (double)FormProgress_DPIy)));

            // Both dimensions must reach the minimum or the default is used; with nothing saved
            // the result is 0x0, so def is returned unless min is 0x0 or smaller.
            if ((result.Width >= min.Width) && (result.Height >= min.Height))
                return result;
            else
                return def;
        }

        // wpfLVReport columns width
        public int FormProgress_ReportColumnWidth(int index, int def, int dpiX)
        {
            // Each column index has its own value; widths are stored unscaled by the setter and
            // scaled here against the saved X DPI.
            string key = string.Format("FormProgress.Report.Column{0}.Width", index);
            int i = ReadDWORDOptionCU(key, 0);
            // Example: 100 saved with FormProgress DPI 96 and dpiX 120 gives 125; a missing value,
            // or a result truncated to 0, returns def.
            if (i > 0)
                i = (int)((double)i * ((double)dpiX / (double)FormProgress_DPIx));
            if (i > 0)
                return i;
            else
                return def;
        }
        public void FormProgress_ReportColumnWidth_set(int index, int width)
        {
            string key = string.Format("FormProgress.Report.Column{0}.Width", index);
            WriteDWORDOptionCU(key, width);
        }

        // wpfLVReport columns width
        public int FormProgress_DupsColumnWidth(Redemption.rdoItemType itemType, string colName, int def, int dpiX)
        {
            string sType = itemType.ToString();
            // Drops the first two characters and everything from Item onward, so an enum name like
            // olContactItem yields Contact; if Item is absent or starts before the third
            // character, Substring throws.
            sType = sType.Substring(2, sType.IndexOf("Item") - 2);

            // Example key for column Subject on contacts: FormProgress.Dups.Contact.Subject.Width.
            string key = string.Format("FormProgress.Dups.{0}.{1}.Width", sType, colName);
            int i = ReadDWORDOptionCU(key, 0);
            if (i > 0)
                i = (int)((double)i * ((double)dpiX / (double)FormProgress_DPIx));
            if (i > 0)
                return i;
            else
                return def;
        }
        public void FormProgress_DupsColumnWidth_set(Redemption.rdoItemType itemType, string colName, int width)
        {
            string sType = itemType.ToString();
            // Uses the same key derivation as FormProgress_DupsColumnWidth so written and read
            // widths match; the width is stored as given, without DPI scaling.
            sType = sType.Substring(2, sType.IndexOf("Item") - 2);

            string key = string.Format("FormProgress.Dups.{0}.{1}.Width", sType, colName);
            WriteDWORDOptionCU(key, width);
        }

        //==================================================================
        // Properties ==> RDOSession.EnsureInitialized
        //==================================================================
        private const string SessionEnsureInitMaxStores_RegName = "RDOSession.EnsureInitialized.MaxStores";
        private const int SessionEnsureInitMaxStores_DefaultValue = 3;
        /// <summary>
        /// -1 means not loaded; any non-negative cached value skips the registry reads.
        /// </summary>
        private int SessionEnsureInitMaxStores_nCachedValue = -1;

        /// <summary> How many profile names should we create before closing a session and starting
        /// a new one?
        /// </summary>
        public int SessionEnsureInitMaxStores
        {
            get
            {
                if (SessionEnsureInitMaxStores_nCachedValue < 0)
                {
                    // Lookup order is HKCU, then HKLM, then the default of 3.
                    SessionEnsureInitMaxStores_nCachedValue = ReadDWORDOptionCU(SessionEnsureInitMaxStores_RegName, -1);
                    if (SessionEnsureInitMaxStores_nCachedValue < 0)
                    {
                        SessionEnsureInitMaxStores_nCachedValue = ReadDWORDOptionLM(SessionEnsureInitMaxStores_RegName, -1);
                        if (SessionEnsureInitMaxStores_nCachedValue < 0)
                        {
                            SessionEnsureInitMaxStores_nCachedValue = SessionEnsureInitMaxStores_DefaultValue;
                            // Assigning through the property writes the default to HKCU, so later
                            // instances find it there without consulting HKLM.
                            SessionEnsureInitMaxStores = SessionEnsureInitMaxStores_nCachedValue;
                        }
                    }
                }

                return SessionEnsureInitMaxStores_nCachedValue;
            }
            set
            {
                // Negative assignments are clamped to 0 before being cached and written.
                SessionEnsureInitMaxStores_nCachedValue = value >= 0 ? value : 0;
                WriteDWORDOptionCU(SessionEnsureInitMaxStores_RegName, SessionEnsureInitMaxStores_nCachedValue);
            }
        }

        //==================================================================
        // UTILS
        //==================================================================
        /// <summary> Read specific DWORD option
        /// </summary>
        private int ReadDWORDOptionCU(string strName, int dwDefault)
        {
            return ReadDWORDOption_(Registry.CurrentUser, strName, dwDefault);
        }
        private int ReadDWORDOptionLM(string strName, int dwDefault)
        {
            return ReadDWORDOption_(Registry.LocalMachine, strName, dwDefault);
        }
        /// <summary>
        /// Opens the product key read-only; a missing key or missing value returns dwDefault.
        /// </summary>
        private int ReadDWORDOption_(RegistryKey rkRoot, string strName, int dwDefault)
        {
            int dwValue = dwDefault;
            RegistryKey rkProduct = null;
            try
            {
                // The cast expects a DWORD; a value of another kind throws, which is caught,
                // logged and replaced by dwDefault.
                rkProduct = rkRoot.OpenSubKey(RegPath);
                if (rkProduct != null)
                    dwValue = (int)rkProduct.GetValue(strName, dwDefault);
            }
            catch (Exception e)
            {
                Globals.Log.Error("COptions._ReadDWORDOption", e, RegPath + @"\" + strName);
                dwValue = dwDefault;
            }
            return dwValue;
        }

        /// <summary> Write specific DWORD option
        /// </summary>
        private bool WriteDWORDOptionCU(string strName, int dwValue)
        {
            return WriteDWORDOption_(Registry.CurrentUser, strName, dwValue);
        }
        private bool WriteDWORDOptionLM(string strName, int dwValue)
        {
            return WriteDWORDOption_(Registry.LocalMachine, strName, dwValue);
        }
        private bool WriteDWORDOption_(RegistryKey rkRoot, string strName, int dwValue)
        {
            RegistryKey rkProduct = null;
            try
            {
                // CreateSubKey opens the product key for writing and creates it first if missing;
                // the value is always written as REG_DWORD.
                rkProduct = rkRoot.CreateSubKey(RegPath);
                rkProduct.SetValue(strName, dwValue, RegistryValueKind.DWord);
            }
            catch (Exception e)
            {
                Globals.Log.Error("COptions.WriteDWORDOption_", e, RegPath + @"\" + strName);
                // Failures are logged and reported as false instead of being rethrown.
                return false;
            }
            finally
            {
                if (rkProduct != null)
                    rkProduct.Dispose();
            }
            return true;
        }

        //-----------------------------------------------------------------
        /// <summary> Read specific StringOption value
        /// </summary>
        private string ReadStringOptionCU(string strName, string sDefault)
        {
            return ReadStringOption_(Registry.CurrentUser, RegPath, strName, sDefault);
        }
        private string ReadStringOptionLM(string strName, string sDefault)
        {
            return ReadStringOption_(Registry.LocalMachine, RegPath, strName, sDefault);
        }
        /// <summary>Read string option, first from HKCU, then from HKLM.
        /// </summary>
        private string ReadStringOptionCULM(string sName, string sDefault)
        {
            // An empty HKCU string counts as unset, so an empty value cannot override HKLM or the
            // default.
            string sValue = ReadStringOptionCU(sName, "");
            if (String.IsNullOrEmpty(sValue))
                sValue = ReadStringOptionLM(sName, "");
            return String.IsNullOrEmpty(sValue) ? sDefault : sValue;
        }
        /// <summary> Read specific StringOption value from any root and path, supply this instaed of RegPath
        /// </summary>
        private string ReadStringOption_(RegistryKey rkRoot, string sPath, string sName, string sDefault)
        {
            string sValue = sDefault;
            RegistryKey rkProduct = null;
            try
            {
                // Unlike the CU/LM wrappers, the path comes from the caller, which lets dismissed
                // groups live in a subkey of RegPath; a non-string value makes the cast throw and
                // the default is returned.
                rkProduct = rkRoot.OpenSubKey(sPath);
                if (rkProduct != null)
                    sValue = (string)rkProduct.GetValue(sName, sDefault);
            }
            catch (Exception e)
            {
                Globals.Log.Error("COptions.ReadStringOption_", e, sPath + @"\" + sName);
                sValue = sDefault;
            }
            finally
            {
                if (rkProduct != null)
                    rkProduct.Dispose();
            }
            return sValue;
        }

        /// <summary> Write specific StringOption value
        /// </summary>
        private bool WriteStringOptionCU(string strName, string sValue)
        {
            return WriteStringOption_(Registry.CurrentUser, RegPath, strName, sValue);
        }
        private bool WriteStringOptionLM(string strName, string sValue)
        {
            return WriteStringOption_(Registry.LocalMachine, RegPath, strName, sValue);
        }
        /// <summary> Write specific StringOption value from any root and path, supply this instaed of RegPath
        /// </summary>
        private bool WriteStringOption_(RegistryKey rkRoot, string sPath, string sName, string sValue)
        {
            RegistryKey rkProduct = null;
            try
            {
                // Creates the path if missing; the value is always stored as REG_SZ.
                rkProduct = rkRoot.CreateSubKey(sPath);
                rkProduct.SetValue(sName, sValue, RegistryValueKind.String);
            }
            catch (Exception e)
            {
                Globals.Log.Error("COptions.WriteStringOption_", e, sPath + @"\" + sName);
                return false;
            }
            finally
            {
                if (rkProduct != null)
                    rkProduct.Dispose();
            }
            return true;
        }

        //-----------------------------------------------------------------
        /// <summary> Read specific binary data
        /// </summary>
        private byte[] ReadBinary(RegistryKey rkRoot, string sName)
        {
            RegistryKey key = null;
            try
            {
                // Returns null when the key or value is missing; a non-binary value throws on the
                // cast and also ends as null.
                key = rkRoot.OpenSubKey(RegPath);
                if (key == null)
                    return null;

                return (byte[])key.GetValue(sName, null);
            }
            catch (Exception e)
            {
                Globals.Log.Error("COptions.ReadBinary", e, RegPath + @"\" + sName);
                return null;
            }
            finally
            {
                if (key != null)
                    key.Close();
            }
        }

        /// <summary> Write specific binary data
        /// </summary>
        private bool WriteBinary(RegistryKey rkRoot, string sName, byte[] arData)
        {
            RegistryKey key = null;
            try
            {
                // Always writes directly under RegPath of the given root, never under a
                // caller-supplied subpath.
                key = rkRoot.CreateSubKey(RegPath);
                key.SetValue(sName, arData, RegistryValueKind.Binary);
                return true;
            }
            catch (Exception e)
            {
                Globals.Log.Error("COptions.WriteBinary", e, RegPath + @"\" + sName);
                return false;
            }
            finally
            {
                if (key != null)
                    key.Close();
            }
        }


        //-----------------------------------------------------------------
        private bool DeleteValue(RegistryKey rkRoot, string sPath, string sName)
        {
            RegistryKey key = null;
            try
            {
                // Opens the key writable; a missing key or a missing value both end in the catch,
                // are logged and return false.
                key = rkRoot.OpenSubKey(sPath, true);

                key.DeleteValue(sName);
                return true;
            }
            catch (Exception e)
            {
                Globals.Log.Error("COptions.DeleteValue", e, sPath + @"\" + sName);
                return false;
            }
            finally
            {
                if (key != null)
                    key.Close();
            }
        }

        /// <summary>
        /// Constructor inputs; m_sRegPath may stay null until RegPath fills it.
        /// </summary>
        private string m_sCompanyName;
        private string m_sProductName;
        private string m_sRegPath;

        /// <summary>
        /// _Unknown marks the log level cache as not yet loaded.
        /// </summary>
        private Log.ELevel m_eLogLevel = Log.ELevel._Unknown;
        private string m_sMainIconFilename;
        /// <summary>
        /// Maps the scaled icon size to its icon; filled by MainIcon and never cleared.
        /// </summary>
        Dictionary<Size, Icon> m_mapMainIcons = new Dictionary<Size, Icon>();

        /// <summary>
        /// null means the flag has not been read from the registry yet.
        /// </summary>
        private bool? m_bDebugButton;

    }
}
