/*
 * Static helpers that show the application's dialogs: the free-version limits notice, the
 * delete-junk confirmation and the modeless manual-merge debug window.
 */
using System.Runtime;
using System.Windows.Forms;
using Microsoft.Win32;
using Redemption;


namespace DuplicateRemover
{
    class CForms
    {
        private const string dbgMODULENAME = "CForms";

        public static bool ShowBuyFullVersion(EBuyOnlineUtmContent utmContent = EBuyOnlineUtmContent.UIDialog, bool bForce = false, bool bUseL4TForm = false)
        {
            // The notice appears only when forced or GetRest() is non-zero; bUseL4TForm chooses
            // the library's own limits display over FormFreeVersionWarning, which opens modally
            // without an owner, centred on screen and shown in the taskbar.
            if (bForce || Globals.Lib.GetRest() != 0)
            {
                if (bUseL4TForm)
                {
                    Globals.Lib.ShowLimits(Globals.Lang["LID_FREE_LIMITS_CAPTION"], Globals.Lang["LID_FREE_LIMITS_BODY"], 0);
                }
                else
                {
                    FormFreeVersionWarning oForm = new FormFreeVersionWarning(utmContent);
                    IWin32Window owner = null;
                    oForm.StartPosition = FormStartPosition.CenterScreen;
                    oForm.ShowInTaskbar = true;
                    oForm.ShowDialog(owner);
                }
            }
            // GetRest() is read again after the dialog closes, so the result reflects the state at
            // that point rather than before the notice.
            return Globals.Lib.GetRest() == 0;
        }

        public static DialogResult ShowDeleteJunkWarning(bool bForce)
        {
            // With the warning turned off in the options and no force, Yes is returned at once as
            // if the user had confirmed.
            if (!bForce && !Globals.Options.ShowDeleteJunkWarning)
            {
                return DialogResult.Yes;
            }

            IWin32Window owner = WinApi.GetActiveWin32Window(true);
            FormDeleteJunkWarning oForm = new FormDeleteJunkWarning();
            return oForm.ShowDialog(owner);
        }

        /// <summary>
        /// The manual merge debug window of the explorer menu (DebugMerge); modeless, so that items
        /// can be selected in the explorer while it is open.
        /// </summary>
        public static void ShowDebugMerge()
        {
            FormDebugManualMerge oForm = new FormDebugManualMerge();
            oForm.Show();
        }
    }
}
