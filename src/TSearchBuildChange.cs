namespace DuplicateRemover
{
    /// <summary>
    /// One change of a duplicate search's groups, as read back from CompareLib.dll after
    /// Search_Build (CCompareLib.SearchBuildEx). The original fields name the group; the duplicate
    /// fields and nDuplicateIndex (the duplicate's 0-based place in its group) are set for the
    /// Duplicate* kinds.
    /// </summary>
    class TSearchBuildChange
    {
        public ESearchBuildChange eChangeType;
        public string sOriginalEntryID;
        public string sOriginalStoreID;
        public string sDuplicateEntryID;
        public string sDuplicateStoreID;
        public int nDuplicateIndex;
    }
}
