/*
 * Holds one attachment's details: the entry and store IDs of the item it belongs to, plus its
 * number, type, size and names.
 */
using Redemption;
using System.Windows.Forms;

namespace DuplicateRemover
{
    class TAttachInfo 
    { 
        public string sOwnerEntryID;
        public string sOwnerStoreID;
        public int nNum;
        public int nType;
        public int nSize;
        public string sDisplayName;
        public string sFilename;
        public string sPathName;
    }
}
