/*
 * Serves as the selector page of the third wizard, which either moves on to its own folder page or
 * hands the user over to one of two other wizards. The hand-over finds a folder (asking the user
 * if none is selected) and opens the first selected one through the shared session object. It then
 * closes this wizard, resets the shared mode fields and shows the first wizard, or the second one
 * when the folder holds contacts.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

namespace DuplicateRemover
{
    class CtlWizard3PageSelector : CtlWizardPageSelectorBase
    {
        private const string MODULENAME = "CtlWizardPageSelector.3";

        /// <summary>
        /// Casts the base wizard on each access; a wizard of another type throws
        /// InvalidCastException.
        /// </summary>
        private FormWizard3 Wizard { get { return (FormWizard3)m_wizard; } }
        private FormWizard3Classes.CData Data { get { return Wizard.Data; } }

        public CtlWizard3PageSelector(CtlWizardBase wizard)
            : base(wizard, FormWizard3.EPageKey.Selector.ToString())
        {
        }

        public override void OnPageEnter()
        {
            m_wizard.GetWizardButton(EWizardButton.wbBackClassic).Visible = false;
            base.OnPageEnter();
        }

        protected override void OnAutoWizardClick()
        {
            SwitchToAutoWizard();
        }

        /// <summary>
        /// With the defaults, the next wizard starts at "welcome" and the user is asked for a
        /// folder when none is selected; silent skips that prompt.
        /// </summary>
        private void SwitchToAutoWizard(string page = "welcome", bool silent = false, EWizard? forceWizard = null)
        {
            try
            {
                var fp = DuplicateRemover.Wizard.fp;
                // Position, size and the back-button flag are read before CloseWizard so the next
                // wizard can open with them.
                var bounds = new Rectangle(Wizard.Location, Wizard.Size);
                var forceVisible = Wizard.btnBackVista_ForceVisible;
                // Passed to the next wizard as its page stack, holding only "selector".
                var stack = new Stack<string>(new[] { "selector" });


                var bContactFolder = false;
                // Only the two wizards below may be forced; any other value throws here and is
                // logged by the catch.
                if (forceWizard != null && forceWizard.Value != EWizard.FormWizard && forceWizard.Value != EWizard.FormWizard2)
                    throw new ArgumentException("forceWizard");

                if (Data.SelectedFoldersCount == 0 && !silent)
                {
                    // If the picker returns false, the method returns with nothing closed or
                    // changed.
                    if (!PickFolder()) return;
                }

                // The previous folder's COM object is released before it is replaced, so that
                // reference is not left open; a folder just picked is kept.
                if (fp.oFolder != null && Data.SelectedFoldersCount > 0)
                {
                    Globals.ReleaseCOM(fp.oFolder);
                    fp.oFolder = null;
                }

                if (Data.SelectedFoldersCount > 0)
                {
                    // Only the first selected folder decides the choice; with none selected in
                    // silent mode, the earlier oFolder is kept and tested instead.
                    fp.oFolder = fp.RdoSession.GetFolderFromID(Data.SelectedFolders[0].EntryID, Data.SelectedFolders[0].StoreID);
                }
                bContactFolder = fp.oFolder != null && Globals.IsContactFolder(fp.oFolder);

                Wizard.CloseWizard(false);

                fp.nMode = EWizardMode.Normal;
                fp.nModalMode = EWizardModalMode.wmmModeless;
                fp.bSilentMode = false;
                fp.oProfile = null;

                // A forced wizard wins; otherwise a contacts folder gives FormWizard2, and any
                // other folder or no folder gives FormWizard.
                if (forceWizard != null)
                {
                    fp.eWizard = forceWizard.Value;
                }
                else if (!bContactFolder)
                {
                    fp.eWizard = EWizard.FormWizard;
                }
                else
                {
                    fp.eWizard = EWizard.FormWizard2;
                }

                if (fp.eWizard == EWizard.FormWizard)
                {
                    Globals.frmDummy.ShowFormWizard(page, stack, bounds, null, forceVisible);
                }
                else
                {
                    Globals.frmDummy.ShowFormWizard2(page, stack, bounds, null, forceVisible);
                }
            }
            catch (Exception e)
            {
                // Errors are only logged, so a failure after CloseWizard can leave no wizard
                // showing.
                Globals.Log.Error("CtlWizardPageSelector.3.OnAutoWizardClick", e);
            }
        }
        
        protected override void OnManualWizardClick()
        {
            Wizard.ShowNextPage(FormWizard3.EPageKey.Folders);
        }

        protected override void OnDebugSwitchToWizard(int iWizard)
        {
            try
            {
                // 1 maps to FormWizard and 2 to FormWizard2, both silent from "selector"; other
                // values throw and are logged.
                if (iWizard == 1)
                {
                    SwitchToAutoWizard("selector", true, EWizard.FormWizard);
                }
                else if (iWizard == 2)
                {
                    SwitchToAutoWizard("selector", true, EWizard.FormWizard2);
                }
                else
                {
                    throw new ArgumentException();
                }
            }
            catch (Exception e)
            {
                Globals.Log.Error("CtlWizardPageSelector.3.OnDebugSwitchToWizard", e);
            }
        }
        
    }
}
