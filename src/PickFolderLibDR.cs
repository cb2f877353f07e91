/*
 * Subclasses the PickFolderLib folder picker, passing the settings through with an empty final
 * argument. It routes the base class's warnings and errors to Globals.Log, forwarding each
 * argument unchanged in its own order.
 */
using PickFolder4Team;
using System.Windows.Forms;

namespace DuplicateRemover
{
    internal class PickFolderLibDR : PickFolderLib
    {
        private const string dbgMODULENAME = "PickFolderLibDR";

        public PickFolderLibDR(string sProductCode, string sLangID, string sFileMask, bool bUseLog) 
            : base(sProductCode, sLangID, sFileMask, bUseLog, "")
        { 
        }

        protected override void warLogger(string sFrom, string sDesc, int lNum)
        {
            Globals.Log.Warning(sFrom, sDesc, lNum);
        }
        
        protected override void errLogger(string sFrom, int lNum, string sDesc)
        {
            Globals.Log.Error(sFrom, lNum, sDesc);
        }
        
     }
}
