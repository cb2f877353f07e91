using System;
using System.Windows.Forms;

namespace DuplicateRemover
{
    //enums shared across forms

    /// <summary>
    /// Состояние IWizardProgressForm
    /// </summary>
    internal enum EProgressMode
    {
        /// <summary>
        /// Only epmNone is 0. The others run 3, 4, 5, 6.
        /// </summary>
        epmNone,             //No progress form
        epmSearching = 3,
        epmBeforeProcessing,
        epmProcessing,
        epmDone,
    }

    //результат работы Визарда
    internal enum EWizardResult
    {
        /// <summary>
        /// Negative values are errors and 0 is none, so a sign test separates failure from outcome.
        /// </summary>
        errDRInit = -5,
        errUnsupportedFolder = -4,
        errArgs = -3,
        errRdoSession = -2,
        errUnknown = -1,
        None = 0,
        OK = 1,
        Cancelled = 2,
        Running = 3,
        AlreadyRunning = 4,
        FullVersionRequired = 5,
    }

    /// <summary>
    /// Алгоритм сравнения элементов/групп дубликатов
    /// </summary>
    internal enum ECompareMethod
    {
        cmDefault = 0,                  // "Subject" + "StartDate"
        cmSysTimeApprox10m = 1,         // "StartDate-EndDate-DateModified-DateCreated" approx. in 10m
        cmSysTimeApprox24h = 2,         // "StartDate-EndDate-DateModified-DateCreated" approx. in 24h
        cmApntAlldaylikeSubject = 3,    // "Subject" only
        cmPhoneLast7Digits = 4,         // Phone
        cmBirthday = 5,                 // Birthday
        cmApntAlldaylikeStart = 6,      // "StartDate"
        cmRecipients = 7,               // "To" + "Cc" + "Bcc" for MailItem
        cmApntApproxStart = 8,          // "Start" 3 mins+01 s approx.
    }

    internal enum ECompareLibPropEx
    {
        clprNULL = 0,
        clprContAnyAddress,
        clprContAnyEmail,
        clprContAnyPhone,
        clprContCompanyContact,
        clprMailSenders,
        clprMailRecipients,
    }

    internal enum ECmpMatrixCreateFlags
    {
        cmcfNone = 0,
        cmcfContactItem = 1,
    }

    /// <summary>
    /// Values are explicit and not contiguous: 0, 1, then 10 to 12.
    /// </summary>
    internal enum EStrCompEx
    {
        sceBinaryCompare = 0,
        sceTextCompare = 1,
        sceTrimTextCompare = 10,
        sceHttpUrlCompare = 11,
        scePhone7Compare = 12,
    }

    internal enum EProfileAction
    {
        DeleteSoft = 0,
        DeleteHard = 1,
        MoveToFolder = 2,
        MarkWithFlag = 3,
        MarkWithCategory = 4,
    }
    public enum EProfileAction2Str
    {
        inner = 0,
        display,
        displayPast,
    }

    /// <summary>
    /// Combinable bits.
    /// </summary>
    [Flags]
    public enum EProfileXmlFlags
    {
        None = 0,
        NoName = 0x01,
        NoItemType = 0x02,
        NoFolder = 0x04,
        ResolveSelected2CustomProps = 0x08,
        // Writer flags (CProfile.ToXmlElement); the ones above are the reader's.
        WriteHeader = 0x10,         // Name and ItemType
        WriteCreateEntryID = 0x20,  // EntryID/StoreID of the written folders
        WriteFolder = 0x40,         // the profile's folders and the action folder
        WritePropset = 0x80,        // each search as the property list it resolves to
        WriteSelected = 0x100,      // each search as selected (Selected, Propset, custom properties)
    }

    internal enum EWizardsSwitching
    {
        Disabled = 0,
        OnPickFolder,
        OnNext,
        /// <summary>
        /// Aliases OnPickFolder (1), so ToString on that value may return either name.
        /// </summary>
        _Default = OnPickFolder,
    }

    internal enum EWizardSimilarSearchMode
    {
        /// <summary>
        /// Starts at 1, so default(EWizardSimilarSearchMode), 0, is no named member.
        /// </summary>
        Strict = 1,
        Suggested,
        StrictWhenSuggested,
        _Default = StrictWhenSuggested,
    }

    /// <summary>
    /// Тип выборки
    /// </summary>
    internal enum EItemsFilter
    {
        All = 0,
        Appointments_NonAlldaylike, //only appointments whose IsAllDayEvent is false
        Appointments_Alldaylike     //only appointments whose IsAllDayEvent is true
    }

    /// <summary>
    /// Результат выполнения группы
    /// </summary>
    internal enum EFoundGroupResult
    {
        //negative
        Error = -1,

        //neutral
        None = 0,

        //positive
        Conflict = 2,
        /// <summary>
        /// Processed is 4 here but 3 in EFoundItemResult, so casting between the two enums
        /// mismatches.
        /// </summary>
        Processed = 4,
        Dismissed = 10,
    }

    /// <summary>
    /// Результат выполнения элемента
    /// </summary>
    internal enum EFoundItemResult
    {
        /// <summary>
        /// Every error is negative, so a test for &lt; 0 catches all of them.
        /// </summary>
        ErrorBackup = -5,   //Backup failed at by Close()
        ErrorMerge = -4,    //in ItemHandlerBase.Merge(), Move()
        ErrorFatal = -3,    //in PerformMergeGroup(), MoveGroup(), DeleteGroup() ?
        ErrorOpen = -2,     //in ItemHandlerBase.Merge(), Move()
        Error = -1,

        None = 0,

        //positive
        Conflict = 2,
        Processed = 3,          //Item was just processed
        ProcessedAsOriginal = 4,//Item was selected as Original and processing succeeded 
        Dismissed = 10,         //Item was dismissed (e.g. while: while GenerateProgressText, no more rights)
        Skipped = 11            //Due to Max... settings
    }

    /// <summary>
    /// Статус элемента в группе
    /// </summary>
    public enum ECheckboxState
    {
        /// <summary>
        /// Unchecked 0, Mixed 1, Checked 2. A cast to CheckState would turn Mixed into Checked.
        /// </summary>
        Unchecked,  //no
        Mixed,
        Checked     //yes
    }

    /// <summary>
    /// Тип итема OL
    /// </summary>
    internal enum EOomType
    {
        oomUndefined = 0,
        oomString = 1,
        oomDate = 2,
        oomBoolean = 3,
        oomOlGender = 4,
        oomOlPercent = 5,
    }

    internal enum EMapiSubType
    {
        mapiNone                    = 0,
        mapiOlRecurrenceType        = 1,
        mapiOlSensitivity           = 2,
        mapiOlBusyStatus            = 3,
        mapiOlImportance            = 4,
        mapiOlEventLabelX           = 5,
        mapiOlMeetingStatus         = 6,
        mapiOlNetMeetingType        = 7,
        mapiOlGender                = 8,
        mapiOlNoteColor             = 9,
        mapiOlTaskDelegationState   = 10,
        mapiOlTaskStatus            = 11,
        mapiOlUnreadX               = 12,
    }

    /// <summary>
    /// Implicit values 0 to 5 follow declaration order.
    /// </summary>
    internal enum EProfileFieldValueType //order by 'DrItemProp' casts (like 'MapiPropertyToEDrItemProp'), do not change, add to end if new type added
    {
        ptBoolean = 0,
        ptShort,
        ptLong,
        ptDouble,
        ptDateTime,
        ptString,
    }

    internal enum EMergeMode
    {
        mrgNone = 0,
        mrgSingle,      // Present only if one master item can be found, merge slave into master. If not present required, return False.
        mrgMulti        // Merge multiple slaves into master. Do not fail if records disappear, and continue with others. Can be controlled by ERR
    }

    internal enum EMergeFlags
    {
        mgfDefault = 0,
        mgfManualMerge = 1,
        mgfAutoMerge = 2,
    }

    internal enum EMergeItemsResult
    {
        /// <summary>
        /// 0, so default(EMergeItemsResult) is mirError.
        /// </summary>
        mirError = 0,
        mirConflict,
        mirNone,
        mirOK
    }

    internal enum ESimilarType
    {
        NotSimilar = 0,
        Similar = 1,
        Strict = 2, //If Similars set to "Strict" - then all there items are similar with each other (no delegated cmp props)
    }

    internal enum ESimilarSearchFlags
    {
        ssfCountCmpFilledProps = 0,         // NotSimilar   - Count only cmp-props that are filled in item
        ssfCountAllFilledPropsIfSimilar,    // Similar/Strict  - Count all filled list props (For dialogs)
        ssfCountAllFilledPropsIfStrict      // Strict       - Count all filled list props (For dialogs), else Zero
    }

    internal enum EStoreType
    {
        estUnknown = -1,
        estDefault = 0,
        estExchange = 1,
    }

    public enum EFolderIcon
    {
        /// <summary>
        /// Real entries are even numbers in steps of 2. _Disabled is 1, and Post and Distlist share
        /// the values of Mail and Contact.
        /// </summary>
        Appointment = 0,
        Contact = 2,
        DeletedItems = 4,
        Drafts = 6,
        Mail = 8,
        Inbox = 10,
        Journal = 12,
        Junk = 14,
        Note = 16,
        Outbox = 18,
        Store = 20,
        DefStore = 22,
        SentMail = 24,
        Task = 26,
        Conflicts = 28,
        Failures = 30,
        RSS = 32,
        Search = 34,
        SyncIssues = 36,
        ItemDistlist = 38,
        Post = Mail,
        Distlist = Contact,
        _Disabled = 1,
    }

    internal enum EFormMsgbox
    {
        SkippedSimilarsQuestion = 1,
        SkippedEmptiesQuestion = 2,
    }

    #region Buy online

    internal enum EBuyOnlineUtmCampaign
    {
        DuplicateRemover = 1,
    }

    internal enum EBuyOnlineUtmContent
    {
        UIDialog = 1,
        UIBanner = 2,
    }

    internal enum EBuyOnlineUtmMedium
    {
        WindowsApp = 1,
    }

    internal enum EBuyOnlineUtmSource
    {
        DuplicateRemover = 1,
    }

    #endregion Buy online

    #region DR specific enums

    internal enum EJunkContactType
    {
        NotJunk = 0,
        NameOnly,
        PhoneOnly,
        EmailOnly,
        OnlyOneOtherField,
        OtherPossibleJunk,
        EmptyJunk,
    }

    #region Props selection

    //result of 'MOCR' prop selection
    internal enum EPropsSelected
    {
        Propset         = 0,    //legacy mode
        Custom          = 1,    //i.e. choosed from GUI control
        DefaultDK       = 2,
        AllDK           = 3,
    }

    #endregion Props selection

    #endregion DR specific enums

    #region Form for Wizard

    internal enum EWizard  //order by sort in Forms.Wizard.MergeTypePages[]
    {
        FormWizard = 1,
        FormWizard2,    //similar only
        FormWizard3,
    }

    internal enum EWizard2Button     //App specific button for Wizard2Dialog
    {
        /// <summary>
        /// Starts at 200, so wbReviewAndMerge is 201.
        /// </summary>
        wbSkip = 200,
        wbReviewAndMerge,
    }

    internal enum EWizardModalMode //mode for wizard dialog
    {
        wmmModeless = 0,
        wmmModal = 1,           //Form is modal while running
        wmmModalExceptFinish,
        /// <summary>
        /// Alias of wmmModeless (0), which is also the default value.
        /// </summary>
        wmmDefault = wmmModeless,
    }
    #endregion Form for Wizard

    #region Wizard modes and search/merge settings

    /// <summary>
    /// What a wizard run does (Wizard.fp.nMode). Normal is 0, so a new TFP starts in Normal.
    /// </summary>
    internal enum EWizardMode
    {
        Normal = 0,                     // find and remove/merge duplicates (DR) or run a DK profile
        MergeConflicts = 1,             // merge the conflicting duplicates too
        JunkContacts = 2,               // find junk contacts
        SimilarContacts = 3,            // find similar contacts in a folder
        SimilarContactsSel = 4,         // find contacts similar to the one selected in Outlook
        SimilarContactsSelCustom = 5,   // merge contacts chosen by the caller (Wizard.ManualMerge)
        NormalSimulation = 6,           // Normal, the contacts wizard starting on its selector page
    }

    /// <summary>
    /// How MergeDR merges one duplicate into the original.
    /// </summary>
    internal enum EMergeItemsMode
    {
        DetectOnly = 0,         // change nothing, only report whether the items conflict
        Merge = 1,              // merge; the first conflict turns the rest into DetectOnly
        MergeSkipConflicts = 3, // merge what fits, keep the original's value where they conflict
        MergeConflicts = MergeSkipConflicts, // the Merge Conflicts mode (Wizard.Tools.MergeEx): the merge routines serve it as MergeSkipConflicts
    }

    /// <summary>
    /// Compare algorithm of a search. Crosses into CompareLib.dll as an int (Search_Create2
    /// nCompareAlgorithm): Similar = 0, Identical = 1.
    /// </summary>
    internal enum ECompareAlgorithm
    {
        Similar = 0,    // the selected properties must be equal (the default)
        Identical = 1,  // the items must be identical in the selected properties and their contents
    }

    /// <summary>
    /// Comparison exceptions handed to CompareLib.dll as an int[] (Search_Create2 lpExceptions).
    /// Numbers 1 to 9 in the order CCompareLib.CompareLibException2Str lists them; 0 is no value.
    /// </summary>
    internal enum ECompareLibException
    {
        ApntSubject = 1,                // if a subject is empty on at least one side, compare the duration
        ContCompanyContact = 2,         // a company contact never equals a personal contact
        ContFirstLastOnDiffSides = 3,   // first name on one side may equal last name on the other
        ContFirstLast = 4,              // first or last equal (or personal and empty): one email, address, personal phone or birthday must match too
        TaskSubjectEmptyOnOneSide = 5,
        TaskStartAndDueOnDiffSides = 6,
        MailSubjectEmptyOnOneSide = 7,
        JrnlSubjectEmptyOnOneSide = 8,
        JrnlSubjectEmptyOnBothSides = 9,    // if both subjects are empty, compare the duration
    }

    /// <summary>
    /// Property sets of the DR (automatic) searches, PropsDR.GetPropsetProperties.
    /// </summary>
    internal enum EPropsetDR
    {
        Default = 0,
        Mails_In = 1,                   // mails compared by their senders
        Mails_Out = 2,                  // mails compared by their recipients (sent mail, drafts, outbox)
        Appointments_NonAlldaylike = 3, // appointments compared by their exact start
        Appointments_Alldaylike = 4,    // all-day-like appointments compared by their approximate start
    }

    /// <summary>
    /// Which item of a duplicate group is the original. Crosses into CompareLib.dll as
    /// TOriginalDefinition.dwDefinition: MostFilled = 0, Oldest = 1, LastModified = 2,
    /// FieldValue = 3, Mails2Mails = 4, Appointments = 5.
    /// </summary>
    internal enum EProfileOriginalDefinition
    {
        MostFilled = 0,     // the item with the most filled properties
        Oldest = 1,         // the first by creation time (Wizard sorts the items so)
        LastModified = 2,   // the last modified (Wizard sorts the items so)
        FieldValue = 3,     // the item whose field (TOriginalDefinition.nFieldIndex) holds the given value
        Mails2Mails = 4,    // DR rule for mails and the other types: the first item in search order
        Appointments = 5,   // DR rule for appointments: a meeting's organizer copy, else the first item
    }

    /// <summary>
    /// Error numbers handed to Log.Error.
    /// </summary>
    internal enum EResult
    {
        eResultGeneral = -1,
    }

    /// <summary>
    /// Kind of one change of a duplicate search (CCompareLib.SearchBuildEx). Crosses from
    /// CompareLib.dll as an int (Search_GetBuildChange nType): OriginalAdd = 1, DuplicateAdd = 2,
    /// OriginalRemove = 3, DuplicateRemove = 4; 0 is no value.
    /// </summary>
    internal enum ESearchBuildChange
    {
        OriginalAdd = 1,        // a new group with this original
        DuplicateAdd = 2,       // a duplicate joined the group of sOriginal* at nDuplicateIndex
        OriginalRemove = 3,     // the group of sOriginal* is gone (with its duplicates)
        DuplicateRemove = 4,    // the duplicate left the group of sOriginal*
    }

    /// <summary>
    /// Folder picker flags of the wizard welcome pages (Globals.PickFolder, FormPickFolder); one bit
    /// each.
    /// </summary>
    [Flags]
    internal enum EPickFolderFlags
    {
        resizable = 0x0001,
        repsysFolder = 0x0002,      // show the replication system folders
        hidden = 0x0004,            // show hidden folders
        virtualFolder = 0x0008,     // show virtual (search) folders
        unreadItems = 0x0010,       // show the unread item counts
        newFolder = 0x0020,         // show the New folder button
        contactFolderOnly = 0x0040, // only contact folders can be chosen
        anyFolder = 0x0080,         // any supported folder can be chosen
        NEW_DESIGN = 0x0100,
        USE_HWND = 0x0200,          // use the given parent window
        ENABLEFS = 0x0400,          // enable the folder search box
        RESTRICTED = 0x0800,        // only contact folders can be chosen
        ALL = 0x1000,               // any supported folder can be chosen
    }

    #endregion Wizard modes and search/merge settings

}
