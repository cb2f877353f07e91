/*
 * Handles the mode-choice page of Wizard 2, where the user picks automatic or manual mode.
 * Automatic mode needs an Outlook folder: it asks for one if none is set, then returns to this
 * wizard's welcome page or hands over to Wizard 1, depending on options and folder type. Manual
 * mode, and the debug switch to Wizard 3, close this wizard and open Wizard 3 at a chosen page.
 * They pass the session profile, folder IDs, the wizard tag and the window rectangle.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DuplicateRemover
{
    class CtlWizard2PageSelector : CtlWizardPageSelectorBase
    {
        /// <summary>
        /// Prefix for this page's log entries.
        /// </summary>
        const string MODULENAME = "CtlWizardPageSelector.2";
        
        /// <summary>User can switch between speficied Outlook Fodler and All-Folders modes</summary>
        public CtlWizard2PageSelector(CtlWizardBase wizard, string key) : base(wizard, key) { }

        /// <summary>Handles click on this.radioButtonAutoWizard</summary>
        protected override void OnAutoWizardClick()
        {
            try
            {
                // auto-wizard mode relies on specified Outlook Folder
                // if user could not choose it on the spot - stick to Manual-mode
                if (Wizard.fp.oFolder == null)
                {
                    // If no folder is picked, the page stays as it is and manual mode remains the
                    // only route.
                    if (!PickFolder())
                    {
                        return;
                    }
                }

                // check options ...
                Globals.Log.Assert(Wizard.fp.nMode == EWizardMode.Normal, "CtlWizardPageSelector.2.OnAutoWizardClick", "fp.nMode");
                // Switching disabled, no folder, or a contact folder keep Wizard 2 and go back to
                // its welcome page; any other folder hands over to Wizard 1.
                if (Globals.Options.WizardsSwitching == EWizardsSwitching.Disabled || Wizard.fp.oFolder == null || Globals.IsContactFolder(Wizard.fp.oFolder))
                {
                    m_wizard.ShowNextPage(key: "welcome", bNext: false);
                }
                else
                {   // switch to Wizard #1
                    CtlWizard2PageWelcome.SwitchToWizard1_Welcome((FormWizard2)m_wizard);
                }
            }
            catch (Exception ex) { Globals.Log.Error(MODULENAME + ".OnAutoWizardClick", ex); }
        }
        /// <summary>Handles click on this.radioButtonManualWizard</summary>
        protected override void OnManualWizardClick()
        {
            SwitchToManualWizard(FormWizard3.EPageKey.Folders);
        }
        private void SwitchToManualWizard(FormWizard3.EPageKey page)
        {
            try
            {
                // Profile, folder IDs and window bounds are read before CloseWizard, while this
                // wizard's state is still available.
                System.Drawing.Rectangle rec = new System.Drawing.Rectangle(m_wizard.Location, m_wizard.Size);
                string sProfileName = Wizard.fp.RdoSession.ProfileName;
                EntryStoreID oFolder_SafeID = Wizard.fp.oFolder_SafeID;
                EntryStoreID oFolder_Explorer_SafeID = Wizard.fp.ActiveExplorer_FolderID;
                ((FormWizard2)m_wizard).CloseWizard(true);
                // Wizard 3 opens at the requested page, placed using the old window's rectangle.
                Globals.frmDummy.ShowFormWizard3(
                    sProfileName, oFolder_SafeID, oFolder_Explorer_SafeID, Wizard.fp.tagWizard, wpStartPage: page, bDelaySearch: null, ptHint: null, rectWizard2: rec);
            }
            catch (Exception ex) { Globals.Log.Error(MODULENAME + ".SwitchToWizard3", ex); }
        }
        /// <summary>Handles click on this.debugToolStripMenuItem_3_1 and debugToolStripMenuItem_3_3</summary>
        protected override void OnDebugSwitchToWizard(int iWizard)
        {
            try
            {
                // 1 opens Wizard 1's selector and 3 opens Wizard 3's selector; any other number
                // throws, and the exception is only logged.
                if (iWizard == 1)
                {
                    CtlWizard2PageWelcome.SwitchToWizard1_Selector((FormWizard2)m_wizard);
                }
                else if (iWizard == 3)
                {
                    SwitchToManualWizard(FormWizard3.EPageKey.Selector);
                }
                else
                {
                    throw new ArgumentException();
                }
            }
            catch (Exception ex) { Globals.Log.Error(MODULENAME + ".OnDebugSwitchToWizard", ex); }
        }
    }
}
