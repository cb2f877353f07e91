/*
 * Holds one set of action settings: a folder, a category set and four boolean switches. The
 * constructor creates the folder and category objects once, and CopyFrom and Clear then update
 * those objects in place rather than replacing them.
 */
namespace DuplicateRemover
{
    class CProfileActionSettings
    {
        public CProfileFolder Folder { get; private set; }
        public bool MoveOriginal { get; set; }
        public bool FlagOriginal { get; set; }
        public CCategories Categories { get; private set; }
        public bool CategoryOriginal { get; set; }
        public bool FlagMoveToOriginalFolder { get; set; }

        public CProfileActionSettings()
        {
            Folder = new CProfileFolder();
            Categories = new CCategories();
            // Clear runs only after both objects exist, because it calls their own Clear methods.
            Clear();
        }

        public void CopyFrom(CProfileActionSettings other)
        {
            Folder.CopyFrom(other.Folder);
            MoveOriginal = other.MoveOriginal;
            FlagOriginal = other.FlagOriginal;
            FlagMoveToOriginalFolder = other.FlagMoveToOriginalFolder;
            Categories.CopyFrom(other.Categories);
            CategoryOriginal = other.CategoryOriginal;
        }

        public void Clear()
        {
            Folder.Clear();
            MoveOriginal = false;
            FlagOriginal = false;
            FlagMoveToOriginalFolder = false;
            Categories.Clear();
            CategoryOriginal = false;
        }
    }
}
