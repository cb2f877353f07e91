/*
 * Maps Outlook folders, default-folder kinds and item kinds to EFolderIcon values, and builds the
 * ImageList of folder icons for a given size and icon style. Get(RDOFolder) is the entry point for
 * a live folder: it tries the default-folder check first, then the root check, and otherwise falls
 * back to the folder's default item kind. The default-folder overload hands off to the item-kind
 * overload for calendar, contacts, journal, notes and tasks when an item kind is supplied, so
 * those folders can take the icon of their actual content. Inputs that match no case end at Mail.
 */
using Redemption;
using System.Drawing;
using DuplicateRemover.Properties;
using System.Windows.Forms;

namespace DuplicateRemover
{
    static class FolderIcons
    {
        /// <summary>
        /// Chooses between the two store icons: true gives DefStore and false gives Store.
        /// </summary>
        public static EFolderIcon GetIPMRoot(bool bDefault)
        {
            return bDefault ? EFolderIcon.DefStore : EFolderIcon.Store;
        }
        /// <summary>
        /// itemType is optional. When it is null, each folder kind that holds one sort of item gets
        /// its own fixed icon. Folder kinds missing from the switch, including any enum values
        /// added later, fall through to Mail after the switch.
        /// </summary>
        public static EFolderIcon Get(rdoDefaultFolders defFolder, rdoItemType? itemType = null)
        {
            switch (defFolder)
            {
                case rdoDefaultFolders.olFolderCalendar:
                    // When an item kind is given, the icon follows it rather than the folder kind.
                    // For example, a calendar folder passed olContactItem returns Contact, not
                    // Appointment.
                    return itemType != null ? Get(itemType.Value) : EFolderIcon.Appointment;
                case rdoDefaultFolders.olFolderConflicts:
                    return EFolderIcon.Conflicts;
                case rdoDefaultFolders.olFolderContacts:
                    return itemType != null ? Get(itemType.Value) : EFolderIcon.Contact;
                case rdoDefaultFolders.olFolderDeletedItems:
                    return EFolderIcon.DeletedItems;
                case rdoDefaultFolders.olFolderDrafts:
                    return EFolderIcon.Drafts;
                case rdoDefaultFolders.olFolderInbox:
                    return EFolderIcon.Inbox;
                case rdoDefaultFolders.olFolderJournal:
                    return itemType != null ? Get(itemType.Value) : EFolderIcon.Journal;
                case rdoDefaultFolders.olFolderJunk:
                    return EFolderIcon.Junk;
                // Local and server failure folders share the single Failures icon.
                case rdoDefaultFolders.olFolderLocalFailures:
                    return EFolderIcon.Failures;
                case rdoDefaultFolders.olFolderNotes:
                    return itemType != null ? Get(itemType.Value) : EFolderIcon.Note;
                case rdoDefaultFolders.olFolderOutbox:
                    return EFolderIcon.Outbox;
                case rdoDefaultFolders.olFolderRssFeeds:
                    return EFolderIcon.RSS;
                case rdoDefaultFolders.olFolderSentMail:
                    return EFolderIcon.SentMail;
                case rdoDefaultFolders.olFolderServerFailures:
                    return EFolderIcon.Failures;
                case rdoDefaultFolders.olFolderSyncIssues:
                    return EFolderIcon.SyncIssues;
                case rdoDefaultFolders.olFolderTasks:
                    return itemType != null ? Get(itemType.Value) : EFolderIcon.Task;
            }
            return EFolderIcon.Mail;
        }
        /// <summary>
        /// Post items share Mail with mail items, and distribution lists share Contact with
        /// contacts. Any item kind not listed here also yields Mail.
        /// </summary>
        public static EFolderIcon Get(rdoItemType itemType)
        {
            switch (itemType)
            {
                case rdoItemType.olAppointmentItem:
                    return EFolderIcon.Appointment;
                case rdoItemType.olContactItem:
                    return EFolderIcon.Contact;
                case rdoItemType.olJournalItem:
                    return EFolderIcon.Journal;
                case rdoItemType.olMailItem:
                    return EFolderIcon.Mail;
                case rdoItemType.olNoteItem:
                    return EFolderIcon.Note;
                case rdoItemType.olPostItem:
                    return EFolderIcon.Mail;
                case rdoItemType.olTaskItem:
                    return EFolderIcon.Task;
                case rdoItemType.olDistributionListItem:
                    return EFolderIcon.Contact;
            }
            return EFolderIcon.Mail;
        }
        /// <summary>
        /// Resolves one folder in a fixed order: default folder first, then IPM root, then the item
        /// kind alone. A folder that passes both checks is therefore drawn with its default-folder
        /// icon, never a store icon.
        /// </summary>
        public static EFolderIcon Get(RDOFolder rdoFolder)
        {
            // folderType is assigned inside the if condition, so the default-folder check runs
            // only once and its result is reused. bDef is filled by the out parameter only when
            // that branch is reached.
            rdoDefaultFolders? folderType = null;
            bool bDef = false;
            // The cast from DefaultItemType always supplies an item kind, so from this path the
            // five content folders follow their stored item kind rather than their fixed fallback
            // icon.
            if ((folderType = Globals.IsFolderDefault(rdoFolder)) != null)
                return Get(folderType.Value, (rdoItemType)rdoFolder.DefaultItemType);
            else if (Globals.IsIPMRootFolder(rdoFolder, out bDef))
                return GetIPMRoot(bDef);
            // A folder that is neither a default folder nor a root is drawn by its item kind
            // alone. For example, a user-made folder whose DefaultItemType is a task gets Task.
            return Get((rdoItemType)rdoFolder.DefaultItemType);
        }
        /// <summary>
        /// Builds a new ImageList on every call, with one image per initializer entry in the order
        /// written.
        /// </summary>
        public static ImageList CreateImageList(Size size, bool? pb2013 = null)
        {
            // A non-null pb2013 forces the style. When it is null, the style comes from
            // JaldaRel.OutlookInfo.VersionYear: 2013 or later picks the 2013 resources, and an
            // earlier year such as 2010 picks the 2010 set.
            bool b2013 = pb2013 != null ? pb2013.Value : JaldaRel.OutlookInfo.VersionYear >= 2013;
            // The Icon(Icon, Size) constructor picks each resource at the requested size, and the
            // 32-bit colour depth keeps icon transparency. Entries go in pairs, Active then
            // Disabled, and each image's index is its position in this list. Inserting, removing
            // or reordering an entry therefore shifts the index of every image after it, and the
            // folder and distribution-list images appear at two positions each.
            return
                new ImageList()
                {
                    ImageSize = size,
                    ColorDepth = ColorDepth.Depth32Bit,
                    Images = {
                        new Icon(b2013 ? Resources.icoCalendarActive2013 : Resources.icoCalendarActive2010 , size),
                        new Icon(b2013 ? Resources.icoCalendarDisabled2013 : Resources.icoCalendarDisabled2010, size),
                        new Icon(b2013 ? Resources.icoContactActive2013 : Resources.icoContactActive2010, size),
                        new Icon(b2013 ? Resources.icoContactDisabled2013 : Resources.icoContactDisabled2010, size),
                        new Icon(b2013 ? Resources.icoDeletedActive2013 : Resources.icoDeletedActive2010, size),
                        new Icon(b2013 ? Resources.icoDeletedDisabled2013 : Resources.icoDeletedDisabled2010, size),
                        new Icon(b2013 ? Resources.icoDraftsActive2013 : Resources.icoDraftsActive2010, size),
                        new Icon(b2013 ? Resources.icoDraftsDisabled2013 : Resources.icoDraftsDisabled2010, size),
                        new Icon(b2013 ? Resources.icoFolderActive2013 : Resources.icoFolderActive2010, size),
                        new Icon(b2013 ? Resources.icoFolderDisabled2013 : Resources.icoFolderDisabled2010, size),
                        new Icon(b2013 ? Resources.icoInboxActive2013 : Resources.icoInboxActive2010, size),
                        new Icon(b2013 ? Resources.icoInboxDisabled2013 : Resources.icoInboxDisabled2010, size),
                        new Icon(b2013 ? Resources.icoJournalActive2013 : Resources.icoJournalActive2010, size),
                        new Icon(b2013 ? Resources.icoJournalDisabled2013 : Resources.icoJournalDisabled2010, size),
                        new Icon(b2013 ? Resources.icoJunkActive2013 : Resources.icoJunkActive2010, size),
                        new Icon(b2013 ? Resources.icoJunkDisabled2013 : Resources.icoJunkDisabled2010, size),
                        new Icon(b2013 ? Resources.icoNoteActive2013 : Resources.icoNoteActive2010, size),
                        new Icon(b2013 ? Resources.icoNoteDisabled2013 : Resources.icoNoteDisabled2010 , size),
                        new Icon(b2013 ? Resources.icoOutboxActive2013 : Resources.icoOutboxActive2010 , size),
                        new Icon(b2013 ? Resources.icoOutboxDisabled2013 : Resources.icoOutboxDisabled2010 , size),
                        new Icon(b2013 ? Resources.icoIPMRootActive2013 : Resources.icoIPMRootActive2010, size),
                        new Icon(b2013 ? Resources.icoIPMRootDisabled2013 : Resources.icoIPMRootDisabled2010 , size),
                        new Icon(b2013 ? Resources.icoDefIPMRootActive2013 : Resources.icoDefIPMRootActive2010 , size),
                        new Icon(b2013 ? Resources.icoDefIPMRootDisabled2013 : Resources.icoDefIPMRootDisabled2010 , size),
                        new Icon(b2013 ? Resources.icoSentActive2013 : Resources.icoSentActive2010 , size),
                        new Icon(b2013 ? Resources.icoSentDisabled2013 : Resources.icoSentDisabled2010 , size),
                        new Icon(b2013 ? Resources.icoTaskActive2013 : Resources.icoTaskActive2010 , size),
                        new Icon(b2013 ? Resources.icoTaskDisabled2013 : Resources.icoTaskDisabled2010 , size),
                        new Icon(b2013 ? Resources.icoConflictsActive2013 : Resources.icoConflictsActive2010 , size),
                        new Icon(b2013 ? Resources.icoConflictsDisabled2013 : Resources.icoConflictsDisabled2010 , size),
                        new Icon(b2013 ? Resources.icoFailuresActive2013 : Resources.icoFailuresActive2010 , size),
                        new Icon(b2013 ? Resources.icoFailuresDisabled2013 : Resources.icoFailuresDisabled2010 , size),
                        new Icon(b2013 ? Resources.icoRSSActive2013 : Resources.icoRSSActive2010 , size),
                        new Icon(b2013 ? Resources.icoRSSDisabled2013 : Resources.icoRSSDisabled2010, size),
                        new Icon(b2013 ? Resources.icoSearchActive2013 : Resources.icoSearchActive2010, size),
                        new Icon(b2013 ? Resources.icoSearchDisabled2013 : Resources.icoSearchDisabled2010, size),
                        new Icon(b2013 ? Resources.icoFolderActive2013 : Resources.icoFolderActive2010 , size),
                        new Icon(b2013 ? Resources.icoFolderDisabled2013 : Resources.icoFolderDisabled2010 , size),
                        new Icon(b2013 ? Resources.icoItemDistList2013 : Resources.icoItemDistList2010, size),
                        new Icon(b2013 ? Resources.icoItemDistList2013 : Resources.icoItemDistList2010, size)
                    }
                };
        }
    }
}
