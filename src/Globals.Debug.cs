using System;
using System.Text;
using System.Windows.Forms;
using Redemption;

namespace DuplicateRemover
{
    /// <summary>
    /// Globals: the debug window of the explorer menu (Debug).
    /// </summary>
    internal static partial class Globals
    {
        /// <summary>
        /// Shows what the session holds: its profile, the stores and every folder with its
        /// default item type, number of items and IDs (the IDs that the explorer's folders and
        /// items map to).
        /// </summary>
        public static void ShowDebugForm(RDOSession oSession)
        {
            StringBuilder sb = new StringBuilder();
            try
            {
                if (oSession == null)
                    sb.AppendLine("No session");
                else
                {
                    sb.AppendLine("Profile: " + oSession.ProfileName);
                    RDOStores oStores = oSession.Stores;
                    for (int i = 1; i <= oStores.Count; i++)
                    {
                        RDOStore oStore = oStores.Item(i);
                        sb.AppendLine();
                        sb.AppendLine("Store: " + oStore.Name + "\tStoreID: " + oStore.EntryID);
                        AppendDebugFolder(sb, oStore.IPMRootFolder);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(dbgMODULENAME + ".ShowDebugForm", ex);
                sb.AppendLine("Error: " + ex.Message);
            }
            using (FormDebugText frm = new FormDebugText("Session", sb.ToString()))
            {
                frm.StartPosition = FormStartPosition.CenterScreen;
                frm.ShowDialog();
            }
        }

        private static void AppendDebugFolder(StringBuilder sb, RDOFolder oFolder)
        {
            if (oFolder == null)
                return;
            sb.AppendLine(GetFolderPath(oFolder) + "\t" + GetDefaultItemType(oFolder) + "\t" + oFolder.Items.Count + " items\tEntryID: " + oFolder.EntryID);
            RDOFolders oFolders = oFolder.Folders;
            for (int i = 1; i <= oFolders.Count; i++)
                AppendDebugFolder(sb, oFolders.Item(i));
        }
    }
}
