using System.Linq;
using Redemption;

namespace DuplicateRemover
{
    /// <summary> Folder on the Profile resolved AND Unresolved cases (DefaultFolder has and EntryID is empty)
    /// </summary>
    class CProfileFolder
    {
        /// <summary> Profile name / DEBUG information / NOT USED YET
        /// </summary>
        public string SessionName { get; private set; }

        /// <summary> Folder uniqe ID / may be empty in Unresolved condition
        /// </summary>
        public ConstEntryStoreID ID { get; private set; }

        /// <summary> If Folder is default, keep the type / may not be equal to folder.DefaultFolderType
        /// </summary>
        public rdoDefaultFolders? DefaultFolder { get; set; }

        /// <summary> Path to the folder / DEBUG information / NOT USED YET
        /// </summary>
        public string Path { get; private set; }

        /// <summary> Folder name / DEBUG information / NOT USED YET
        /// </summary>
        public string Name { get; private set; }


        //-----------------------------------------------------------------
        /// <summary> Constructor
        /// </summary>
        public CProfileFolder()
        {
            // Each constructor sets ID to null first, so ID is null whenever the called
            // initializer leaves it unset.
            ID = null;
            Clear();
        }

        /// <summary> Constructor
        /// </summary>
        public CProfileFolder(CProfileFolder other)
        {
            ID = null;
            CopyFrom(other);
        }

        /// <summary> Constructor
        /// </summary>
        public CProfileFolder(RDOFolder folder)
        {
            ID = null;
            // Reads the folder through COM. The session object is released inside Set.
            Set(folder);
        }

        /// <summary> Constructor
        /// </summary>
        public CProfileFolder(string SessionName, string EntryID, string StoreID, string Path, string Name, rdoDefaultFolders? peDefaultFolder)
        {
            ID = null;
            Set(SessionName, EntryID, StoreID, Path, Name, peDefaultFolder);
        }

        /// <summary> Reset to empty.
        /// </summary>
        public void Clear()
        {
            ID = null;
            DefaultFolder = null;
            // Clear leaves SessionName and Name as they are. Only CopyFrom and the Set overloads
            // replace them.
            Path = string.Empty;
        }

        /// <summary> Assign fields to copy of other object
        /// </summary>
        /// <param name="other"></param>
        public void CopyFrom(CProfileFolder other)
        {
            SessionName = other.SessionName;
            // Makes a separate ConstEntryStoreID, so later changes to the other folder's ID do not
            // reach this one.
            ID = (other.ID != null) ? new ConstEntryStoreID(other.ID) : null;
            Path = other.Path;
            Name = other.Name;
            DefaultFolder = other.DefaultFolder;
        }

        /// <summary> Assign fields from Folder.
        /// </summary>
        public void Set(RDOFolder folder)
        {
            // Clears first, so nothing from an earlier folder remains if a read below throws.
            Clear();

            ID = new ConstEntryStoreID(folder.EntryID, folder.StoreID);
            // Stores whatever Globals.IsFolderDefault returns, which may be null for a folder that
            // is not a default folder.
            DefaultFolder = Globals.IsFolderDefault(folder);
            // FolderPath is read through RDOFolder2, so the passed folder must also implement that
            // interface.
            Path = ((RDOFolder2)folder).FolderPath;
            Name = folder.Name;

            RDOSession session = null;
            // The profile name only aids debugging. If the session cannot be read, SessionName
            // becomes null and the rest of the folder data is kept.
            try
            {
                session = folder.Session;
                SessionName = session.ProfileName;
            }
            catch
            {
                SessionName = null;
            }
            finally
            {
                // Runs on both success and failure, so the COM session reference is released on
                // every path.
                Globals.ReleaseCOM(session);
            }
        }

        /// <summary> Assign fields from collection of data items
        /// </summary>
        public void Set(string SessionName, string EntryID, string StoreID, string Path, string Name, rdoDefaultFolders? peDefaultFolder)
        {
            this.SessionName = SessionName;
            // Always creates an ID, even from empty strings. IsEmptyID then reports such an ID as
            // empty.
            ID = new ConstEntryStoreID(EntryID, StoreID);
            this.Path = Path;
            this.Name = Name;
            DefaultFolder = peDefaultFolder;
        }

        // convert to string
        public override string ToString()
        {
            // Display order: "null" when empty, then the path, then the default-folder name, then
            // the literal "folder".
            if (IsEmpty)
                return "null";

            if (!string.IsNullOrEmpty(Path))
                return Path;

            if (DefaultFolder != null)
                return DefaultFolder.Value.ToString();

            return "folder";
        }

        //=================================================================
        // ID
        //=================================================================
        /// <summary> Return identifier, constructed from EntryID and StoreID
        /// </summary>
        public string Key
        {
            get
            {
                return (ID != null) ? ID.Key : null;
            }
        }

        /// <summary> Return EntryID, if was used in constructor.
        /// </summary>
        public string EntryID
        {
            get
            {
                return (ID != null) ? ID.EntryID : null;
            }
        }

        /// <summary> Return StoreID, if was used in constructor.
        /// </summary>
        public string StoreID
        {
            get
            {
                return (ID != null) ? ID.StoreID : null;
            }
        }

        /// <summary> Is current object empty.
        /// </summary>
        public bool IsEmpty
        {
            get
            {
                // Empty means no usable IDs, no default-folder type and no path. Data that can
                // resolve the folder later does not count as empty.
                return IsEmptyID && (DefaultFolder == null) && string.IsNullOrEmpty(Path);
            }
        }

        /// <summary> Is current object empty, considering only EntryID and StoreID.
        /// </summary>
        public bool IsEmptyID
        {
            get
            {
                // A missing EntryID or a missing StoreID alone is enough to count the ID as empty.
                return ((ID == null) || string.IsNullOrEmpty(ID.EntryID) || string.IsNullOrEmpty(ID.StoreID));
            }
        }

        /// <summary> Is the folder Unresolved, considering only EntryID and StoreID.
        /// </summary>
        public bool IsUnresolved
        {
            get
            {
                // Unresolved means the IDs are unusable but the default-folder type or the path
                // can still locate the folder.
                return IsEmptyID && ((DefaultFolder != null) || !string.IsNullOrEmpty(Path));
            }
        }

    }
}
