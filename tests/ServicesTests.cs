using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using JaldaRel.IO;
using Microsoft.Win32;
using Redemption;
using Xunit;

namespace DuplicateRemover.Tests
{
    /// <summary>
    /// What every part uses: texts (job 20), options (21), usage statistics (22), the log (25),
    /// the folder picker (26) and the contact bases file (27).
    /// </summary>
    public class ServicesTests
    {
        static long Length(string sFile)
        {
            // A log file that does not exist yet counts as length 0, so a later read starts at its
            // beginning.
            return File.Exists(sFile) ? new FileInfo(sFile).Length : 0;
        }

        [Fact]
        public void ShippedLanguageFileGivesFormTextsAndDebugTextsMarksThem()
        {
            TestEnv.Init();
            // nMode and Progress_nMode are shared globals, so they are saved here and put back in
            // finally for the tests that run after this one.
            EWizardMode eMode = Wizard.fp.nMode;
            EProgressMode eProgress = Wizard.fp.Progress_nMode;
            Wizard.fp.nMode = EWizardMode.Normal;
            Wizard.fp.Progress_nMode = EProgressMode.epmProcessing;
            try
            {
                using (var frm = new FormCustomProgress(null, 0))
                    Assert.Matches(@"^Processing duplicates: \d+%$", frm.Controls.Find("lblProgress", true)[0].Text);
                // With DebugTexts on, every text is wrapped in '!', both on forms and in lookups
                // through Lang.
                Globals.Lang.DebugTexts = true;
                using (var frm = new FormCustomProgress(null, 0))
                    Assert.Matches(@"^!Processing duplicates: \d+%!$", frm.Controls.Find("lblProgress", true)[0].Text);
                Assert.Equal("!Duplicate Remover!", Globals.Lang["LID_TITLE"]);
            }
            finally
            {
                Globals.Lang.DebugTexts = false;
                Wizard.fp.nMode = eMode;
                Wizard.fp.Progress_nMode = eProgress;
            }
        }

        [Fact]
        public void OptionsSurviveARestartAndBadValuesFallBack()
        {
            TestEnv.Init();
            EWizardsSwitching eBefore = Globals.Options.WizardsSwitching;
            try
            {
                Globals.Options.WizardsSwitching = EWizardsSwitching.OnNext;
                // A new COptions reads from the registry, so it shows whether the value survives a
                // restart.
                Assert.Equal(EWizardsSwitching.OnNext, new COptions().WizardsSwitching);
                using (RegistryKey key = Registry.CurrentUser.CreateSubKey(Globals.Options.RegPath))
                    key.SetValue("WizardsSwitching", 99);
                Assert.Equal(EWizardsSwitching.OnPickFolder, new COptions().WizardsSwitching);
            }
            finally
            {
                Globals.Options.WizardsSwitching = eBefore;
            }
        }

        /// <summary>
        /// The hit of a search is built (free version, mails, the count found) and, with
        /// PostEvents2GoogleAnalytics off (TestEnv), logged but not sent.
        /// </summary>
        [Fact]
        public void SearchStatsHitIsBuiltAndNotSentWhenPostingIsOff()
        {
            TestEnv.Init();
            Log.ELevel eLevel = Globals.Log.Level;
            // The current length of the log is kept, so the asserts only see lines written by this
            // test.
            long nFrom = Length(Globals.Log.FilenameLog);
            Globals.Log.Level = Log.ELevel.Average;
            try
            {
                WizardDRTests.Search(TestEnv.Profile("<folder name=\"Inbox\" class=\"IPF.Note\">" +
                    "<item><prop name=\"Subject\">Hello</prop><prop name=\"Body\">Same</prop></item>" +
                    "<item><prop name=\"Subject\">Hello</prop><prop name=\"Body\">Same</prop></item></folder>"), "Inbox", EWizardMode.Normal);
                Wizard.Tools.PostSearchStats();
                // The post runs on another thread, so the log is polled for up to 50 × 100 ms = 5
                // s before checking.
                for (int i = 0; i < 50 && !TestEnv.ReadLog(Globals.Log.FilenameLog, nFrom).Contains("Posting is skipped"); i++)
                    Thread.Sleep(100);
            }
            finally
            {
                Globals.Log.Level = eLevel;
                Wizard._RunWizard_Done();
            }
            string sLog = TestEnv.ReadLog(Globals.Log.FilenameLog, nFrom);
            Assert.Contains("Posting request (http://www.google-analytics.com/collect)", sLog);
            // The two identical mails make one duplicate, which is the ev=1 in the hit.
            Assert.Contains("&t=event&ec=Free%20Version&ea=Search&el=Mails%20Duplicates%20FOUND&ev=1", sLog);
            Assert.Contains("Posting is skipped", sLog);
        }

        [Fact]
        public void LogKeepsErrorsInBothFilesAndInfoByLevel()
        {
            TestEnv.Init();
            // A unique mark keeps lines written earlier to the same log files from matching.
            string sMark = Guid.NewGuid().ToString("N");
            Log.ELevel eLevel = Globals.Options.LogLevel;
            try
            {
                Globals.Options.LogLevel = Log.ELevel.Min;
                // A change to Options.LogLevel only reaches the log after Level_Reload.
                Globals.Log.Level_Reload();
                Globals.Log.Info("LogTest", "info " + sMark);
                Globals.Log.Error("LogTest", 7, "error " + sMark);
                Globals.Options.LogLevel = Log.ELevel.Average;
                Globals.Log.Level_Reload();
                Globals.Log.Info("LogTest", "more " + sMark);
            }
            finally
            {
                Globals.Options.LogLevel = eLevel;
                Globals.Log.Level_Reload();
            }
            string sLog = TestEnv.ReadLog(Globals.Log.FilenameLog);
            Assert.Contains("Err[7] in LogTest: error " + sMark, sLog);
            Assert.Contains("Err[7] in LogTest: error " + sMark, TestEnv.ReadLog(Globals.Log.FilenameErr));
            // At Min the info line was dropped, while the error went to both the log and the error
            // file.
            Assert.DoesNotContain("info " + sMark, sLog);
            Assert.Contains("Inf in LogTest: more " + sMark, sLog);
        }

        /// <summary>The stand-in picker is driven as a user would: a chosen folder, then Cancel.</summary>
        [Fact]
        public void PickFolderGivesTheChosenFolderOrNullOnCancel()
        {
            RDOSession s = TestEnv.Profile("<folder name=\"Inbox\" class=\"IPF.Note\"/><folder name=\"Contacts\" class=\"IPF.Contact\"/>");
            string sProfile = s.ProfileName, sContactsID = TestEnv.Folder(s, "Contacts").EntryID;
            string sPicked = null;
            RDOFolder oCancelled = null;
            TestEnv.RunAsMainThread(() =>
            {
                // bCancel is set after the first pick returns, so the timer picks Contacts for the
                // first picker and cancels the second.
                bool bCancel = false;
                var timer = new System.Windows.Forms.Timer { Interval = 300 };
                timer.Tick += delegate
                {
                    foreach (Form frm in Application.OpenForms)
                        if (TestEnv.AnswerPicker(frm, bCancel ? null : sContactsID))
                            return;
                };
                timer.Start();
                // The picks run on Globals.ctlSTA's thread through BeginInvoke, so the timer on
                // the same message loop can answer the modal pickers.
                Globals.ctlSTA.BeginInvoke((Action)(() =>
                {
                    RDOSession session = Globals.Sessions.GetSession(sProfile, true);
                    RDOFolder inbox = session.GetDefaultFolder(rdoDefaultFolders.olFolderInbox);
                    RDOFolder picked = Globals.PickFolder(session, inbox, IntPtr.Zero, EPickFolderFlags.contactFolderOnly, null);
                    sPicked = picked == null ? null : picked.EntryID;
                    bCancel = true;
                    oCancelled = Globals.PickFolder(session, inbox, IntPtr.Zero, EPickFolderFlags.anyFolder, null);
                    timer.Stop();
                    // Ending the message loop lets RunAsMainThread return.
                    Application.ExitThread();
                }));
                return null;
            });
            Assert.Equal(sContactsID, sPicked);
            Assert.Null(oCancelled);
        }

        [Fact]
        public void ContactBasesFileIsWrittenToTheLogFolderAndReadBack()
        {
            RDOSession s = TestEnv.Profile("<folder name=\"Contacts\" class=\"IPF.Contact\"/>");
            ContactBases oBases = Globals.Sessions.GetBases(s.ProfileName, true);
            Assert.Equal(0, oBases.Count);
            // EnsureAllDB adds the default store's base, so the count goes from 0 to 1.
            oBases.EnsureAllDB();
            oBases.Save();
            Assert.True(File.Exists(Path.Combine(Globals.LogFolder, s.ProfileName + ".xml")));
            // A new CSessions reads the saved file instead of reusing the cached bases.
            ContactBases oRead = new CSessions().GetBases(s.ProfileName, true);
            Assert.Equal(1, oRead.Count);
            Assert.Equal(s.Stores.DefaultStore.EntryID, oRead.Item(0).StoreID);
        }
    }
}
