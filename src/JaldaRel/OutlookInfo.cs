namespace JaldaRel
{
    /// <summary>
    /// The Outlook version the program works with, as a major version and as its year.
    /// </summary>
    internal static class OutlookInfo
    {
        /// <summary>
        /// The major version used when no installed Outlook reports one (Outlook 2016 and later
        /// all report 16).
        /// </summary>
        public const int Version = 16;

        /// <summary>
        /// The year of DuplicateRemover.Globals.OutlookVersion: 11 gives 2003, 15 gives 2013, 16
        /// gives 2016.
        /// </summary>
        public static int VersionYear
        {
            get
            {
                switch (DuplicateRemover.Globals.OutlookVersion)
                {
                    case 9: return 2000;
                    case 10: return 2002;
                    case 11: return 2003;
                    case 12: return 2007;
                    case 14: return 2010;
                    case 15: return 2013;
                    default: return 2016;
                }
            }
        }
    }
}
