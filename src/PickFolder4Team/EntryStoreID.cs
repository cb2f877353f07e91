/*
 * Pairs an entry ID with a store ID, both public strings set once by the constructor.
 */
using System.Security;

namespace PickFolder4Team
{
    class EntryStoreID
    {
        public string EntryID;
        public string StoreID;

        public EntryStoreID(string sEntryID, string sStoreID)
        {
            EntryID = sEntryID;
            StoreID = sStoreID;
        }
    }
}
