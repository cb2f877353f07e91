using System;
using System.Drawing;
using System.IO;
using JaldaRel.IO;
using Redemption;
using Outlook = Microsoft.Office.Interop.Outlook;
using PF4T = PickFolder4Team;

namespace DuplicateRemover
{
    /// <summary>
    /// Globals: folder and item helpers over the MAPI session (Redemption), and the folder picker.
    /// </summary>
    internal static partial class Globals
    {
        private const int PR_ATTACH_DATA_BIN = 0x37010102;
        private const int PR_ATTACHMENT_CONTACTPHOTO = 0x7FFF000B;

        /// <summary>
        /// The default folders a store can have, in the order they are looked for.
        /// </summary>
        private static readonly rdoDefaultFolders[] s_arDefaultFolders = new rdoDefaultFolders[]
        {
            rdoDefaultFolders.olFolderInbox,
            rdoDefaultFolders.olFolderOutbox,
            rdoDefaultFolders.olFolderSentMail,
            rdoDefaultFolders.olFolderDeletedItems,
            rdoDefaultFolders.olFolderDrafts,
            rdoDefaultFolders.olFolderCalendar,
            rdoDefaultFolders.olFolderContacts,
            rdoDefaultFolders.olFolderJournal,
            rdoDefaultFolders.olFolderNotes,
            rdoDefaultFolders.olFolderTasks,
            rdoDefaultFolders.olFolderJunk,
            rdoDefaultFolders.olFolderSyncIssues,
            rdoDefaultFolders.olFolderConflicts,
            rdoDefaultFolders.olFolderLocalFailures,
            rdoDefaultFolders.olFolderServerFailures,
            rdoDefaultFolders.olFolderRssFeeds,
            rdoDefaultFolders.olFolderSuggestedContacts,
            rdoDefaultFolders.olFolderArchive,
        };

        #region Item types and folders

        /// <summary>
        /// The item types the program searches: mail, appointments, contacts, tasks, journal and
        /// notes.
        /// </summary>
        public static bool SupportedItemType(rdoItemType eItemType)
        {
            switch (eItemType)
            {
                case rdoItemType.olMailItem:
                case rdoItemType.olAppointmentItem:
                case rdoItemType.olContactItem:
                case rdoItemType.olTaskItem:
                case rdoItemType.olJournalItem:
                case rdoItemType.olNoteItem:
                    return true;
            }
            return false;
        }

        /// <summary>
        /// A folder whose items the program can search: not a store's root, and of a supported
        /// item type.
        /// </summary>
        public static bool SupportedFolder(RDOFolder oFolder)
        {
            try
            {
                bool bDef;
                return oFolder != null && SupportedItemType(GetDefaultItemType(oFolder)) && !IsIPMRootFolder(oFolder, out bDef);
            }
            catch (Exception ex)
            {
                Log.Error(dbgMODULENAME + ".SupportedFolder", ex);
                return false;
            }
        }

        public static rdoItemType GetDefaultItemType(RDOFolder oFolder)
        {
            return (rdoItemType)oFolder.DefaultItemType;
        }

        public static Outlook.OlItemType GetDefaultItemType(Outlook.MAPIFolder oFolder)
        {
            return oFolder.DefaultItemType;
        }

        public static bool IsContactFolder(RDOFolder oFolder)
        {
            return oFolder != null && GetDefaultItemType(oFolder) == rdoItemType.olContactItem;
        }

        /// <summary>
        /// The folder path as "\\Store\Folder\Subfolder"; bNoLeadingSlashes drops the leading
        /// backslashes ("Store\Folder\Subfolder").
        /// </summary>
        public static string GetFolderPath(RDOFolder oFolder, bool bNoLeadingSlashes = false)
        {
            try
            {
                RDOFolder2 oFolder2 = oFolder as RDOFolder2;
                string sPath = oFolder2 != null ? oFolder2.FolderPath : oFolder.Name;
                return bNoLeadingSlashes ? sPath.TrimStart('\\') : sPath;
            }
            catch (Exception ex)
            {
                Log.Error(dbgMODULENAME + ".GetFolderPath", ex);
                return string.Empty;
            }
        }

        /// <summary>
        /// The default folder eFolder of oStore, or of the session's default store when oStore is
        /// null; null when there is none. bLogError logs the failure.
        /// </summary>
        public static RDOFolder GetDefaultFolder(RDOSession oSession, rdoDefaultFolders eFolder, RDOStore oStore, bool bLogError)
        {
            try
            {
                return oStore != null ? oStore.GetDefaultFolder(eFolder) : oSession.GetDefaultFolder(eFolder);
            }
            catch (Exception ex)
            {
                if (bLogError)
                    Log.Error(dbgMODULENAME + ".GetDefaultFolder", ex, eFolder.ToString());
                return null;
            }
        }

        /// <summary>
        /// Which default folder of its store the folder is; null when it is none.
        /// </summary>
        public static rdoDefaultFolders? IsFolderDefault(RDOFolder oFolder)
        {
            RDOStore oStore = null;
            try
            {
                oStore = oFolder.Store;
                string sEntryID = oFolder.EntryID;
                foreach (rdoDefaultFolders eFolder in s_arDefaultFolders)
                {
                    RDOFolder oDefFolder = GetDefaultFolder(null, eFolder, oStore, false);
                    try
                    {
                        if (oDefFolder != null && string.Equals(oDefFolder.EntryID, sEntryID, StringComparison.OrdinalIgnoreCase))
                            return eFolder;
                    }
                    finally
                    {
                        ReleaseCOM(oDefFolder);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(dbgMODULENAME + ".IsFolderDefault", ex);
            }
            finally
            {
                ReleaseCOM(oStore);
            }
            return null;
        }

        /// <summary>
        /// eDefFolder: which default folder the folder is. Otherwise eDefFolder_Or_Root: the
        /// nearest default folder above it (the root of the default folder's tree it is in). True
        /// when either is found.
        /// </summary>
        public static bool IsFolderDefaultEx(RDOFolder oFolder, out rdoDefaultFolders? eDefFolder, out rdoDefaultFolders? eDefFolder_Or_Root)
        {
            eDefFolder = IsFolderDefault(oFolder);
            eDefFolder_Or_Root = null;
            if (eDefFolder.HasValue)
                return true;

            bool bDef;
            RDOFolder oParent = null;
            try
            {
                oParent = oFolder.Parent;
                while (oParent != null && !IsIPMRootFolder(oParent, out bDef))
                {
                    eDefFolder_Or_Root = IsFolderDefault(oParent);
                    if (eDefFolder_Or_Root.HasValue)
                        break;
                    RDOFolder oNext = oParent.Parent;
                    ReleaseCOM(oParent);
                    oParent = oNext;
                }
            }
            catch (Exception ex)
            {
                Log.Error(dbgMODULENAME + ".IsFolderDefaultEx", ex);
            }
            finally
            {
                ReleaseCOM(oParent);
            }
            return eDefFolder_Or_Root.HasValue;
        }

        /// <summary>
        /// True when the folder is the root of its store's folder tree; bDef: that store is the
        /// session's default store.
        /// </summary>
        public static bool IsIPMRootFolder(RDOFolder oFolder, out bool bDef)
        {
            bDef = false;
            RDOStore oStore = null;
            RDOFolder oRoot = null;
            RDOStores oStores = null;
            RDOStore oDefStore = null;
            try
            {
                oStore = oFolder.Store;
                oRoot = oStore.IPMRootFolder;
                if (oRoot == null || !string.Equals(oRoot.EntryID, oFolder.EntryID, StringComparison.OrdinalIgnoreCase))
                    return false;
                oStores = oFolder.Session.Stores;
                oDefStore = oStores.DefaultStore;
                bDef = oDefStore != null && string.Equals(oDefStore.EntryID, oStore.EntryID, StringComparison.OrdinalIgnoreCase);
                return true;
            }
            catch (Exception ex)
            {
                Log.Error(dbgMODULENAME + ".IsIPMRootFolder", ex);
                return false;
            }
            finally
            {
                ReleaseCOM(oDefStore);
                ReleaseCOM(oStores);
                ReleaseCOM(oRoot);
                ReleaseCOM(oStore);
            }
        }

        #endregion Item types and folders

        #region Explorer folder

        /// <summary>
        /// The folder shown in the Outlook explorer: that of the host's ActiveExplorer, or the one
        /// the add-in reports through FormMain; null when the program runs alone.
        /// </summary>
        public static RDOFolder GetActiveExplorerFolder()
        {
            Outlook.MAPIFolder oExplorerFolder = null;
            try
            {
                if (ActiveExplorer != null)
                {
                    oExplorerFolder = ActiveExplorer.CurrentFolder;
                    return oExplorerFolder == null ? null : oRdoSession.GetFolderFromID(oExplorerFolder.EntryID, oExplorerFolder.StoreID);
                }
                if (string.IsNullOrEmpty(Sessions.AddinSessionName) || FormMain.Instance == null)
                    return null;
                return FormMain.Instance.GetAddinActiveExpolorerFolder(3000);
            }
            catch (Exception ex)
            {
                Log.Error(dbgMODULENAME + ".GetActiveExplorerFolder", ex);
                return null;
            }
            finally
            {
                ReleaseCOM(oExplorerFolder);
            }
        }

        /// <summary>
        /// Shows the folder in the Outlook explorer: the host's ActiveExplorer opens it, or the
        /// add-in is asked to through FormMain. Without either (the program runs alone) nothing
        /// is shown.
        /// </summary>
        public static void SetActiveExplorerFolder(RDOFolder oFolder)
        {
            if (oFolder == null)
                return;
            try
            {
                if (ActiveExplorer != null)
                {
                    ActiveExplorer.CurrentFolder = new Outlook.MAPIFolderClass(oFolder.EntryID, oFolder.StoreID, (Outlook.OlItemType)oFolder.DefaultItemType, oFolder.Name);
                    return;
                }
                if (FormMain.Instance != null && FormMain.Instance.SetAddinActiveExplorerFolder(oFolder))
                    return;
            }
            catch (Exception ex)
            {
                Log.Error(dbgMODULENAME + ".SetActiveExplorerFolder", ex);
                return;
            }
            Log.Info(dbgMODULENAME + ".SetActiveExplorerFolder", "No Outlook explorer to show " + GetFolderPath(oFolder));
        }

        #endregion Explorer folder

        #region Contacts

        public static Bitmap GetContactPhoto(RDOContactItem oContact)
        {
            return GetContactPhoto(oContact, Size.Empty);
        }

        /// <summary>
        /// The contact's photo (its contact photo attachment), shrunk to fit szMax (keeping its
        /// proportions) unless szMax is empty; null when the contact has none.
        /// </summary>
        public static Bitmap GetContactPhoto(RDOContactItem oContact, Size szMax)
        {
            RDOAttachments oAttachments = null;
            try
            {
                if (oContact == null || !oContact.HasPicture)
                    return null;
                oAttachments = oContact.Attachments;
                for (int i = 1; i <= oAttachments.Count; i++)
                {
                    RDOAttachment oAttachment = null;
                    try
                    {
                        oAttachment = oAttachments.Item(i);
                        object oIsPhoto = oAttachment.Fields[PR_ATTACHMENT_CONTACTPHOTO];
                        if (!(oIsPhoto is bool) || !(bool)oIsPhoto)
                            continue;
                        byte[] arData = oAttachment.Fields[PR_ATTACH_DATA_BIN] as byte[];
                        if (arData == null || arData.Length == 0)
                            return null;
                        using (MemoryStream ms = new MemoryStream(arData))
                        using (Image img = Image.FromStream(ms))
                        {
                            Size sz = img.Size;
                            if (!szMax.IsEmpty && (sz.Width > szMax.Width || sz.Height > szMax.Height))
                            {
                                double dScale = Math.Min((double)szMax.Width / sz.Width, (double)szMax.Height / sz.Height);
                                sz = new Size(Math.Max(1, (int)(sz.Width * dScale)), Math.Max(1, (int)(sz.Height * dScale)));
                            }
                            return new Bitmap(img, sz);
                        }
                    }
                    finally
                    {
                        ReleaseCOM(oAttachment, true);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(dbgMODULENAME + ".GetContactPhoto", ex);
            }
            finally
            {
                ReleaseCOM(oAttachments, true);
            }
            return null;
        }

        /// <summary>
        /// E-mail address nAddress (1 to 3) of the contact.
        /// </summary>
        public static string GetContactSmtpEmailAddress(RDOContactItem oContact, int nAddress)
        {
            switch (nAddress)
            {
                case 1: return oContact.Email1Address;
                case 2: return oContact.Email2Address;
                case 3: return oContact.Email3Address;
            }
            Log.Assert(false, dbgMODULENAME + ".GetContactSmtpEmailAddress", "nAddress = " + nAddress.ToString());
            return string.Empty;
        }

        public static string Gender2Str(rdoGender eGender)
        {
            return MergeDR.Gender2Str(eGender);
        }

        #endregion Contacts

        #region Folder picker

        private static PickFolderLibDR m_oPickFolderLib = null;

        /// <summary>
        /// The folder picker library, set up on first use.
        /// </summary>
        private static PickFolderLibDR PickFolderLib
        {
            get
            {
                if (m_oPickFolderLib == null)
                    m_oPickFolderLib = new PickFolderLibDR(Options.ProductShortName, Options.LangID, "*_PickFolder4Team.ini", Options.LogLevel >= Log.ELevel.Full);
                return m_oPickFolderLib;
            }
        }

        /// <summary>
        /// Lets the user pick a folder of the session, starting at oFolder; null on cancel. The
        /// callbacks learn when the picker's window is there.
        /// </summary>
        public static RDOFolder PickFolder(RDOSession oSession, RDOFolder oFolder, IntPtr hwndParent, PF4T.EPickFolderFlags nFlags, PF4T.ICallbacks callbacks = null)
        {
            return PickFolderLib.PickFolder(oSession, oFolder, hwndParent, nFlags, callbacks);
        }

        /// <summary>
        /// The same with the welcome pages' flags, turned into the picker's: contactFolderOnly or
        /// RESTRICTED allow contact folders only, anything else every folder type; deleted items
        /// and store roots cannot be picked. newFolder, hidden and repsysFolder show the New
        /// button, the hidden folders and the sync issues folders; the other flags have no
        /// counterpart in the picker.
        /// </summary>
        public static RDOFolder PickFolder(RDOSession oSession, RDOFolder oFolder, IntPtr hwndParent, EPickFolderFlags nFlags, PF4T.ICallbacks callbacks)
        {
            PF4T.EPickFolderFlags nPickFlags = PF4T.EPickFolderFlags.pffDefaultDR_;
            if ((nFlags & (EPickFolderFlags.contactFolderOnly | EPickFolderFlags.RESTRICTED)) != 0)
                nPickFlags |= PF4T.EPickFolderFlags.pffAllowContacts;
            else
                nPickFlags |= PF4T.EPickFolderFlags.pffAllowAll;
            if ((nFlags & EPickFolderFlags.newFolder) != 0)
                nPickFlags |= PF4T.EPickFolderFlags.pffShowNewButton;
            if ((nFlags & EPickFolderFlags.hidden) != 0)
                nPickFlags |= PF4T.EPickFolderFlags.pffShowHiddenFolders;
            if ((nFlags & EPickFolderFlags.repsysFolder) != 0)
                nPickFlags |= PF4T.EPickFolderFlags.pffShowSyncIssues;
            return PickFolder(oSession, oFolder, hwndParent, nPickFlags, callbacks);
        }

        /// <summary>
        /// The window of the folder picker that is open now; IntPtr.Zero when none is.
        /// </summary>
        public static IntPtr GetPickFolderWnd()
        {
            if (m_oPickFolderLib != null)
            {
                foreach (IntPtr hwnd in m_oPickFolderLib.DlgWnds)
                    return hwnd;
            }
            return IntPtr.Zero;
        }

        #endregion Folder picker
    }
}
