namespace DuplicateRemover
{
    /// <summary>
    /// MAPI property tags that Props does not define.
    /// </summary>
    static class MAPITags
    {
        /// <summary>
        /// PR_ATTR_HIDDEN (0x10F4000B, PT_BOOLEAN): the folder or item is hidden.
        /// </summary>
        public const int PR_ATTR_HIDDEN = 0x10F4000B;
    }
}
