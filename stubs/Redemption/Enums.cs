// Stand-in for the Redemption library (namespace Redemption): the enums the program uses.
// Numbers follow Outlook's public enums (OlItemType, OlDefaultFolders, OlRecurrenceType, ...)
// where they exist; where the code uses two names for one value (ol*Item / ol*, olRecurs* /
// rdoRecurs*, ...) both names share one number.

namespace Redemption
{
    public enum rdoItemType
    {
        // The order of the aliases below is chosen so that Mono's Enum.ToString() gives the
        // ol*Item name of each value (COptions builds registry keys from it); keep it.
        olMail = 0, olMailItem = 0,
        olAppointment = 1, rdoAppointmentItem = 1, olAppointmentItem = 1,
        olContact = 2, olContactItem = 2,
        olTaskItem = 3, olTask = 3,
        olJournal = 4, olJournalItem = 4,
        olNoteItem = 5, olNote = 5,
        olPost = 6, olPostItem = 6,
        olDistributionListItem = 7, olDistributionList = 7,
        olReport = 46,          // Outlook's OlObjectClass.olReport
        olNonExistant = -1,
        olUndefined = -2,
    }

    public enum rdoDefaultFolders
    {
        olFolderDeletedItems = 3,
        olFolderOutbox = 4,
        olFolderSentMail = 5,
        olFolderInbox = 6,
        olFolderCalendar = 9,
        olFolderContacts = 10,
        olFolderJournal = 11,
        olFolderNotes = 12,
        olFolderTasks = 13,
        olFolderDrafts = 16,
        olPublicFoldersAllPublicFolders = 18,
        olFolderConflicts = 19,
        olFolderSyncIssues = 20,
        olFolderLocalFailures = 21,
        olFolderServerFailures = 22,
        olFolderJunk = 23,
        olFolderRssFeeds = 25,
        olFolderToDo = 28,
        olFolderManagedEmail = 29,
        olFolderSuggestedContacts = 30,
        olFolderArchive = 31,
        olPublicFoldersFavorites = 32,
        olFolderRssSubscriptions = 33,
        olFolderAllItemsSearch = 34,
    }

    public enum rdoRecurrenceType
    {
        olRecursDaily = 0, rdoRecursDaily = 0,
        olRecursWeekly = 1, rdoRecursWeekly = 1,
        olRecursMonthly = 2, rdoRecursMonthly = 2,
        olRecursMonthNth = 3, rdoRecursMonthNth = 3,
        olRecursYearly = 5, rdoRecursYearly = 5,
        olRecursYearNth = 6, rdoRecursYearNth = 6,
    }

    public enum rdoRecurrenceState
    {
        rdoNotRecurring = 0,
        olApptMaster = 1,
        rdoRecurrenceOccurrence = 2,
    }

    public enum rdoGender
    {
        olUnspecified = 0,
        rdoFemale = 1,
        rdoMale = 2,
    }

    public enum rdoImportance
    {
        olImportanceLow = 0,
        olImportanceNormal = 1,
        olImportanceHigh = 2,
    }

    public enum rdoTaskStatus
    {
        olTaskNotStarted = 0,
        olTaskInProgress = 1,
        olTaskComplete = 2,
        olTaskWaiting = 3,
        olTaskDeferred = 4,
    }

    public enum rdoNoteColor
    {
        olBlue = 0,
        olGreen = 1,
        olPink = 2,
        olYellow = 3,
        olWhite = 4,
    }

    // Only cast to and from int by the code (values of PR_FLAG_ICON).
    public enum rdoFlagIcon
    {
    }

    public enum rdoMailingAddress
    {
        olHome = 1,
        olOther = 3,
    }

    public enum rdoAttachmentType
    {
        olByValue = 1,
        olByReference = 4,
        olEmbeddeditem = 5,
        olOLE = 6,
    }

    public enum rdoMailRecipientType
    {
        olOriginator = 0,
    }

    public enum redDeleteFlags
    {
        dfMoveToDeletedItems = 1,
        dfHardDelete = 2,
    }

    public enum TxStoreKind
    {
        skPstUnicode = 2,       // the kind of the stores this stand-in creates
        skPublicFolders = 5,
        skIMAP = 7,
        skEAS = 8,
    }
}
