using System;
using System.IO;
using System.Windows.Forms;
using JaldaRel.Windows.Forms;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Outlook;
using Microsoft.Win32;
using Redemption;
using Xunit;

namespace DuplicateRemover.Tests
{
    /// <summary>
    /// The program's sides towards Outlook: FormMain's copy-data commands of the add-in (jobs 16
    /// and 18), the add-in class in Outlook's process (job 23) and the backup folder shown in the
    /// explorer (job 18).
    /// </summary>
    public class AddinTests
    {
        const string Contacts = "<folder name=\"Contacts\" class=\"IPF.Contact\">" +
            "<item><prop name=\"FirstName\">John</prop><prop name=\"LastName\">Smith</prop><prop name=\"Email1Address\">john@example.com</prop></item>" +
            "<item><prop name=\"FirstName\">John</prop><prop name=\"LastName\">Smith</prop><prop name=\"Email1Address\">john@example.com</prop></item>" +
            "</folder>";

        /// <summary>
        /// Job 16: the add-in (a second copy-data window) asks for a silent run with its tag. The
        /// licence refuses a silent run (CanBeFullySilent), so wizard 1 opens as usual; when the
        /// user closes it, the result goes back with the tag (an unknown mode: errArgs at once).
        /// Job 18: then the folder to show goes to the add-in's window.
        /// </summary>
        [Fact]
        public void AddinCommandRunsWizardAndGetsResultWithTag()
        {
            string sProfile = TestEnv.Profile("<folder name=\"Inbox\" class=\"IPF.Note\"/>").ProfileName;
            string sResults = "", sShown = null, sInboxID = null;
            bool bSilentAllowed = true, bWizardShown = false;
            TestEnv.RunAsMainThread(() =>
            {
                EWizard eWizard;
                bSilentAllowed = Wizard.CanBeFullySilent(EWizardMode.Normal, out eWizard);
                var main = new FormMain(false, IntPtr.Zero);
                var addin = new FormCopyData("Addin");
                addin.OnCopyData += (o, e) =>
                {
                    if (e.Cmd == "OnWizardAsyncResult")
                        sResults += e.SafeArgs(0) + "," + e.SafeArgs(1) + ";";
                    else if (e.Cmd == "SetActiveExplorerFolder")
                        sShown = e.SafeArgs(0);
                    e.Result = new IntPtr(1);
                };
                var timer = new Timer { Interval = 300 };
                timer.Tick += delegate
                {
                    foreach (Form frm in Application.OpenForms)
                    {
                        if (frm is FormWizard && frm.Visible)
                        {
                            bWizardShown = true;
                            frm.Close();
                            return;
                        }
                    }
                    if (!sResults.Contains("tag7"))
                        return;
                    timer.Stop();
                    RDOFolder inbox = Globals.Sessions.GetSession(sProfile, true).GetDefaultFolder(rdoDefaultFolders.olFolderInbox);
                    sInboxID = inbox.EntryID;
                    Globals.SetActiveExplorerFolder(inbox);
                    addin.SendCopyData(main.Handle, "Close");
                    addin.Close();
                };
                timer.Start();
                addin.SendCopyData(main.Handle, "RunWizardEx", sProfile, "Sometimes", "", "", "", "olFolderInbox", "", "", "", "", "1", "tag6");
                addin.SendCopyData(main.Handle, "RunWizardEx", sProfile, "Normal", "", "", "", "olFolderInbox", "", "", "", "", "1", "tag7");
                return main;
            });
            Assert.False(bSilentAllowed);
            Assert.True(bWizardShown);
            Assert.Equal((int)EWizardResult.errArgs + ",tag6;" + (int)EWizardResult.OK + ",tag7;", sResults);
            Assert.Equal(sInboxID, sShown);
        }

        /// <summary>Job 18 in Outlook's process: the backup folder is opened in the active explorer.</summary>
        [Fact]
        public void BackupFolderIsShownInTheExplorer()
        {
            RDOSession s = TestEnv.Profile(Contacts);
            RDOFolder contacts = TestEnv.Folder(s, "Contacts");
            var explorer = new ExplorerClass(new CommandBarsClass(), null);
            int nSwitches = 0;
            explorer.FolderSwitch += () => nSwitches++;
            Globals.ActiveExplorer = explorer;
            try
            {
                RDOFolder backup = Wizard.Tools.GetBackupFolder(contacts);
                Globals.SetActiveExplorerFolder(backup);
                Assert.Equal(backup.EntryID, explorer.CurrentFolder.EntryID);
                Assert.Equal(OlItemType.olContactItem, explorer.CurrentFolder.DefaultItemType);
                Assert.Equal(1, nSwitches);
            }
            finally
            {
                Globals.ActiveExplorer = null;
            }
        }

        /// <summary>
        /// Job 23: Outlook 2003 loads the add-in with one explorer on the Contacts folder; the
        /// selection enables the contact buttons of the menu and of the item context menu as it
        /// opens, and a click on Quick opens the contacts wizard on the explorer's folder.
        /// </summary>
        [Fact]
        public void ExplorerMenuButtonsFollowSelectionAndQuickRunsTheWizard()
        {
            TestEnv.Init();
            File.WriteAllText(Path.Combine(TestEnv.ProfilesDir, "Outlook.xml"),
                "<profile name=\"Outlook\"><store name=\"Personal Folders\"><folder name=\"Top of Personal Folders\">" + Contacts +
                "<folder name=\"Deleted Items\" class=\"IPF.Note\"/></folder></store></profile>");
            Registry.ClassesRoot.CreateSubKey(@"Outlook.Application\CurVer").SetValue("", "Outlook.Application.11");
            bool bWizardOnFolder = false;
            string sWizard = null, sOne = null, sTwo = null;
            try
            {
                TestEnv.RunAsMainThread(() =>
                {
                    RDOSession session = new RDOSession();
                    session.Logon();
                    RDOFolder contacts = session.GetDefaultFolder(rdoDefaultFolders.olFolderContacts);
                    var folder = new MAPIFolderClass(contacts.EntryID, contacts.StoreID, OlItemType.olContactItem, contacts.Name);
                    var bars = CommandBarsClass.Outlook2003();
                    var explorer = new ExplorerClass(bars, folder);
                    var app = new ApplicationClass();
                    Connect.Instance.OnConnection(app, explorer);
                    // read by the connection's Globals.Init; the globals made after the test don't see it
                    Registry.ClassesRoot.DeleteSubKeyTree("Outlook.Application");
                    bars.RaiseOnUpdate();
                    // the enabled contact buttons of the menu and of the context menu
                    Func<string> enabled = () =>
                    {
                        app.RaiseItemContextMenuDisplay(bars["Context Menu"], explorer.Selection);
                        string s = "";
                        foreach (string sBar in new[] { "Menu Bar", "Context Menu" })
                            foreach (string sParameter in new[] { "SimilarWizardSel", "MergeContacts" })
                                s += bars.FindButton(sBar, sParameter).Enabled ? sParameter + ";" : "";
                        return s;
                    };

                    explorer.SetSelection(new ContactItemClass(contacts.Items[1].EntryID, folder));
                    sOne = enabled();
                    explorer.SetSelection(new ContactItemClass(contacts.Items[1].EntryID, folder), new ContactItemClass(contacts.Items[2].EntryID, folder));
                    sTwo = enabled();
                    bars.FindButton("Menu Bar", "Quick").RaiseClick();

                    var timer = new Timer { Interval = 300 };
                    timer.Tick += delegate
                    {
                        foreach (Form frm in Application.OpenForms)
                        {
                            if (frm is CtlWizardBase && frm.Visible)
                            {
                                timer.Stop();
                                sWizard = frm.GetType().Name;
                                bWizardOnFolder = Wizard.fp.oFolder != null && Wizard.fp.oFolder.EntryID == contacts.EntryID;
                                frm.Close();
                                Connect.Instance.OnDisconnection();
                                Application.ExitThread();
                                return;
                            }
                        }
                    };
                    timer.Start();
                    return null;
                });
            }
            finally
            {
                Registry.ClassesRoot.DeleteSubKeyTree("Outlook.Application", false);
            }
            Assert.Equal("SimilarWizardSel;SimilarWizardSel;", sOne);
            Assert.Equal("MergeContacts;MergeContacts;", sTwo);
            Assert.Equal("FormWizard2", sWizard);
            Assert.True(bWizardOnFolder, "Quick opens the contacts wizard on the explorer's folder");
        }
    }
}
