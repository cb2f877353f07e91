using System;
using System.Collections.Generic;
using Microsoft.Win32;

namespace DuplicateRemover
{
    /// <summary>
    /// Items excluded from the advanced (DK) searches for good, kept per MAPI profile in the
    /// registry next to the other options: HKCU\&lt;COptions.RegPath&gt;\DKSkippedEntries\&lt;profile&gt;,
    /// value "Entries" (REG_MULTI_SZ, one "EntryID|StoreID" line per item).
    /// </summary>
    class DKSkippedEntries
    {
        private const string dbgMODULENAME = "DKSkippedEntries";
        private const string REG_VALUE_ENTRIES = "Entries";
        private const char SEPARATOR = '|';

        private string m_sProfileName;
        private HashSet<string> m_setEntries;
        private bool m_bModified;

        /// <summary>
        /// Loads the entries of the MAPI profile from the registry.
        /// </summary>
        public DKSkippedEntries(string sProfileName)
        {
            m_sProfileName = sProfileName;
            // Keys are compared ignoring case, so two entries that differ only in letter case
            // count as one item.
            m_setEntries = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            m_bModified = false;
            RegLoad();
        }

        private string RegPath
        {
            // With a null or empty profile name the value sits directly under DKSkippedEntries,
            // with no profile subkey.
            get { return Globals.Options.RegPath + @"\DKSkippedEntries" + (String.IsNullOrEmpty(m_sProfileName) ? "" : @"\" + m_sProfileName); }
        }

        private static string GetKey(string sEntryID, string sStoreID)
        {
            // A null ID becomes empty, so a null store ID matches an entry saved with an empty one
            // ("E1|").
            return (sEntryID ?? string.Empty) + SEPARATOR + (sStoreID ?? string.Empty);
        }

        public void Add(string sEntryID, string sStoreID)
        {
            // An item without an entry ID is never stored.
            if (String.IsNullOrEmpty(sEntryID))
                return;
            // Only a key not yet in the set marks the list as changed; adding it again triggers no
            // save.
            if (m_setEntries.Add(GetKey(sEntryID, sStoreID)))
                m_bModified = true;
        }

        public bool Exists(string sEntryID, string sStoreID)
        {
            return m_setEntries.Contains(GetKey(sEntryID, sStoreID));
        }

        private void RegLoad()
        {
            RegistryKey key = null;
            try
            {
                m_setEntries.Clear();
                key = Registry.CurrentUser.OpenSubKey(RegPath);
                if (key == null)
                    return;
                string[] arEntries = key.GetValue(REG_VALUE_ENTRIES, null) as string[];
                if (arEntries != null)
                {
                    foreach (string s in arEntries)
                    {
                        // Empty lines are skipped and are not loaded as keys.
                        if (!String.IsNullOrEmpty(s))
                            m_setEntries.Add(s);
                    }
                }
            }
            catch (Exception ex)
            {
                Globals.Log.Error(dbgMODULENAME + ".RegLoad", ex, RegPath);
            }
            finally
            {
                if (key != null)
                    key.Close();
                // This runs even after a failed read, so the set counts as unchanged and
                // RegSave(true) does not overwrite the stored value with a partial set.
                m_bModified = false;
            }
        }

        /// <summary>
        /// Writes the entries to the registry; with bOnlyIfModified only after a change.
        /// </summary>
        public bool RegSave(bool bOnlyIfModified)
        {
            // Reports success without touching the registry.
            if (bOnlyIfModified && !m_bModified)
                return true;

            RegistryKey key = null;
            try
            {
                string[] arEntries = new string[m_setEntries.Count];
                m_setEntries.CopyTo(arEntries);
                key = Registry.CurrentUser.CreateSubKey(RegPath);
                key.SetValue(REG_VALUE_ENTRIES, arEntries, RegistryValueKind.MultiString);
                // The flag is cleared only after the write succeeded; on failure it stays set, so
                // the next RegSave(true) tries again.
                m_bModified = false;
                return true;
            }
            catch (Exception ex)
            {
                Globals.Log.Error(dbgMODULENAME + ".RegSave", ex, RegPath);
                return false;
            }
            finally
            {
                if (key != null)
                    key.Close();
            }
        }
    }
}
