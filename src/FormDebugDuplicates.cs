using System;
using System.Text;

namespace DuplicateRemover
{
    /// <summary>
    /// Debug window shown after a search (DebugButton): the duplicate groups of the last search
    /// (Wizard.fp.oFoundGroups), one line per item, tab-separated so that the list can be copied
    /// into a table: group number, O (original) or D (duplicate), title, entry ID, store ID.
    /// </summary>
    internal class FormDebugDuplicates : FormDebugText
    {
        private const string dbgMODULENAME = "FormDebugDuplicates";

        public FormDebugDuplicates()
        {
            SetText("Duplicates of the last search", GetDuplicatesText());
        }

        private static string GetDuplicatesText()
        {
            StringBuilder sb = new StringBuilder();
            try
            {
                CFoundGroups oGroups = Wizard.fp.oFoundGroups;
                int cGroups = (oGroups == null) ? 0 : oGroups.Count;
                sb.AppendLine("Groups: " + cGroups + ", duplicates: " + ((oGroups == null) ? 0 : oGroups.DuplicateCount));
                sb.AppendLine("Group\tItem\tTitle\tEntryID\tStoreID");
                for (int i = 0; i < cGroups; i++)
                {
                    CFoundGroup oGroup = oGroups[i];
                    AppendItem(sb, i + 1, "O", oGroup.Original);
                    for (int j = 0; j < oGroup.Duplicates.Count; j++)
                        AppendItem(sb, i + 1, "D", oGroup.Duplicates[j]);
                }
            }
            catch (Exception ex)
            {
                Globals.Log.Error(dbgMODULENAME + ".GetDuplicatesText", ex);
                sb.AppendLine("Error: " + ex.Message);
            }
            return sb.ToString();
        }

        private static void AppendItem(StringBuilder sb, int nGroup, string sRole, CFoundItem oItem)
        {
            CFoundItemProps oProps = oItem.CachedProps ?? CFoundItemProps.CreateAndLoad(oItem.EntryID, oItem.StoreID, null);
            string sTitle = (oProps == null) ? "(cannot open item)" : oProps.DisplayTitle;
            sb.AppendLine(nGroup + "\t" + sRole + "\t" + sTitle + "\t" + oItem.EntryID + "\t" + oItem.StoreID);
        }
    }
}
