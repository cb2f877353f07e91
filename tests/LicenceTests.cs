using System;
using System.Windows.Forms;
using Redemption;
using Xunit;

namespace DuplicateRemover.Tests
{
    /// <summary>Job 19: the free state stays in force.</summary>
    public class LicenceTests
    {
        /// <summary>
        /// The merge-conflicts wizard of the free version shows the buy dialog, whose Activate
        /// fails, and changes nothing: the answer is FullVersionRequired.
        /// </summary>
        [Fact]
        public void FreeVersionShowsBuyDialogAndChangesNothing()
        {
            RDOSession s = TestEnv.Profile("<folder name=\"Calendar\" class=\"IPF.Appointment\">" +
                "<item><prop name=\"Subject\">Review</prop><prop name=\"Start\">2024-05-02T09:00:00</prop><prop name=\"Duration\">60</prop></item>" +
                "<item><prop name=\"Subject\">Review</prop><prop name=\"Start\">2024-05-02T09:00:00</prop><prop name=\"Duration\">90</prop></item>" +
                "</folder>");
            RDOFolder calendar = TestEnv.Folder(s, "Calendar");
            string sProfile = s.ProfileName, sEntryID = calendar.EntryID, sStoreID = calendar.StoreID;
            EWizardResult eResult = EWizardResult.None;
            bool bWarning = false, bActivateRefused = false;
            TestEnv.RunAsMainThread(() =>
            {
                // The timer polls the open forms every 300 ms and answers them while the wizard
                // runs.
                var timer = new Timer { Interval = 300 };
                timer.Tick += delegate
                {
                    foreach (Form frm in Application.OpenForms)
                    {
                        // Hidden forms are skipped, so a closed warning is not answered twice.
                        if (!frm.Visible)
                            continue;
                        if (frm is FormFreeVersionWarning && !bWarning)
                        {
                            bWarning = true;
                            var btnActivate = (Button)frm.Controls.Find("btnActivate", true)[0];
                            // The click is queued rather than run here, since Activate may open a
                            // modal box and block inside the Tick handler.
                            frm.BeginInvoke((Action)btnActivate.PerformClick);
                            return;
                        }
                        // Any visible form whose type name holds "MessageBox" is taken as the
                        // failure of Activate.
                        if (frm.GetType().Name.Contains("MessageBox"))
                        {
                            bActivateRefused = true;
                            frm.Close();
                            return;
                        }
                        // After the refusal the warning is seen a second time, and that time it is
                        // closed.
                        if (frm is FormFreeVersionWarning && bActivateRefused)
                        {
                            frm.Close();
                            return;
                        }
                    }
                };
                timer.Start();
                // When the wizard returns, the timer is stopped and the thread's message loop
                // ends, which lets RunAsMainThread return.
                Globals.ctlSTA.BeginInvoke((Action)(() =>
                {
                    eResult = Wizard.RunWizardEx(sProfile, EWizardMode.MergeConflicts, null, sEntryID, sStoreID, null, null, null, null, null);
                    timer.Stop();
                    Application.ExitThread();
                }));
                return null;
            });
            Assert.True(bWarning, "the buy dialog");
            Assert.True(bActivateRefused, "Activate fails");
            Assert.Equal(EWizardResult.FullVersionRequired, eResult);
            // A session from Globals.Sessions is used to check the store as the wizard left it.
            s = Globals.Sessions.GetSession(sProfile, true);
            Assert.Equal(2, TestEnv.Folder(s, "Calendar").Items.Count);
            // No "Duplicate Issues" folder was created in the default store.
            Assert.Null(s.Stores.DefaultStore.IPMRootFolder.Folders.Item("Duplicate Issues"));
        }
    }
}
