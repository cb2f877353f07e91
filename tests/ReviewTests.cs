using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using DuplicateRemover.FormProgressClasses;
using DuplicateRemover.FormWizard3Classes;
using Redemption;
using Xunit;

namespace DuplicateRemover.Tests
{
    /// <summary>
    /// The review window of the advanced (DK) search (jobs 13, 14, 15): the groups found over the
    /// profile's folders, exclusions for good, saved profiles run and shown through Wizard.
    /// </summary>
    public class ReviewTests : IDisposable
    {
        public void Dispose()
        {
            Dk.CloseLeftOvers();
        }

        [Fact]
        public void ReviewListsGroupsRefusesFreeProcessingAndReportsEachFolder()
        {
            RDOSession s = Dk.TwoTaskFolders();
            CProfile p = Dk.Profile(s, "Tasks", "Tasks 2");
            p.Action = EProfileAction.MarkWithCategory;
            p.ActionSettings.Categories.Add("Dups");
            FormProgress frm = Dk.Review(() => Wizard.RunProfile(p));
            ListViewDups lv = Dk.Find<ListViewDups>(frm);
            Assert.Equal(new[] { "Buy milk", "Call Bob" }, lv.Groups.Cast<ListViewGroup>().Select(g => g.Header).OrderBy(h => h));
            Assert.Equal(4, lv.Items.Count);

            // Open Item follows the selection and shows the item in its own window.
            ToolStripItem open = Dk.Find<ToolStrip>(frm, "tsCmds").Items["tbtnOpenItem"];
            Assert.False(open.Enabled);
            lv.Items[0].Selected = true;
            Assert.True(open.Available && open.Enabled);
            open.PerformClick();
            Form item = Application.OpenForms.Cast<Form>().Single(f => f.Text == lv.Items[0].Group.Header);
            Assert.Contains(Dk.Find<ListView>(item).Items.Cast<ListViewItem>(), i => i.Text == "Body" && i.SubItems[1].Text == "b");
            item.Close();

            // Process: the free state shows the buy dialog and changes nothing.
            bool bRefused = false;
            using (Dk.Answer(f => f is FormFreeVersionWarning && (bRefused = true)))
                Dk.Click(frm, "btnProcess");
            Assert.True(bRefused);
            Assert.Equal(EProgressMode.epmBeforeProcessing, Wizard.fp.Progress_nMode);
            Assert.Empty(Dk.Items(s, "Tasks").Where(i => i.Categories.Contains("Dups")));

            // Just behind the check: the duplicates get the category, the report counts them by folder.
            Dk.ProcessBehindCheck(s);
            // The fuller milk in Tasks 2 and Bob in Tasks (the first folder) are the originals.
            Assert.Equal(new[] { "Buy milk" }, Dk.Items(s, "Tasks").Where(i => i.Categories == "Dups").Select(i => i.Subject));
            Assert.Equal(new[] { "Call Bob" }, Dk.Items(s, "Tasks 2").Where(i => i.Categories == "Dups").Select(i => i.Subject));
            ListViewReport rep = Dk.Find<ListViewReport>(frm);
            rep.RefreshReport();
            Assert.Equal(new[] { "Tasks 2:1/1", "Tasks:1/1" }, Enumerable.Range(0, rep.Stats.Count)
                .Select(i => rep.Stats[i].folder.Name + ":" + rep.Stats[i].duplicates.Processed + "/" + rep.Stats[i].duplicates.Total).OrderBy(x => x));
            frm.Close();
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void ExcludedItemsAreSkippedByLaterSearchesAfterARestart(bool bXmlWithoutSessionName)
        {
            RDOSession s = Dk.TwoTaskFolders("<item><prop name=\"Subject\">Call Bob</prop><prop name=\"Body\">b</prop></item>", bXmlWithoutSessionName ? "Outlook" : null);
            CProfile p = Dk.Profile(s, "Tasks", "Tasks 2");
            if (bXmlWithoutSessionName)
            {
                // As a caller may hand it in: the profile's XML with no SessionName on its folders
                // (the search uses the default profile's session).
                XmlDocument xml = new XmlDocument();
                xml.AppendChild(p.ToXmlElement(xml, EProfileXmlFlags.WriteHeader | EProfileXmlFlags.WriteCreateEntryID | EProfileXmlFlags.WriteFolder | EProfileXmlFlags.WriteSelected));
                foreach (XmlElement f in xml.SelectNodes("//*[@SessionName]"))
                    f.RemoveAttribute("SessionName");
                p = new CProfile();
                Assert.True(p.FromXmlElement(xml.DocumentElement, p.ItemType, EProfileXmlFlags.None));
            }
            FormProgress frm = Dk.Review(() => Wizard.RunProfile(p));
            ListViewDups lv = Dk.Find<ListViewDups>(frm);
            // "Call Bob" has three items: one duplicate can go on its own; "Buy milk" goes as a group.
            CFoundItem item = Dk.Groups().Single(g => g.Duplicates.Count == 2).Duplicates[1];
            lv.Items.Cast<ListViewItem>().Single(i => i.Tag == item).Selected = true;
            Assert.True(lv.ExcludeItems(true));
            lv.SelectedItems.Clear();
            foreach (ListViewItem i in lv.Groups.Cast<ListViewGroup>().Single(g => g.Header == "Buy milk").Items)
                i.Selected = true;
            Assert.True(lv.ExcludeGroup(true));
            frm.Close();

            Assert.True(new DKSkippedEntries(s.ProfileName).Exists(item.EntryID, item.StoreID));
            frm = Dk.Review(() => Wizard.RunProfile(p));
            Assert.Equal(new[] { "Call Bob" }, Dk.Find<ListViewDups>(frm).Groups.Cast<ListViewGroup>().Select(g => g.Header));
            Assert.Equal(1, Dk.Groups().Single().Duplicates.Count);
            Assert.NotEqual(item.EntryID, Dk.Groups().Single().Duplicates[0].EntryID);
            frm.Close();
        }

        [Fact]
        public void SavedProfileRunsAndShowsAndAnswersWithItsTag()
        {
            RDOSession s = Dk.TwoTaskFolders();
            CProfile template = Globals.ProfileTemplates.CreateFolderProfile(TestEnv.Folder(s, "Tasks"));
            template.Folders.Add(TestEnv.Folder(s, "Tasks 2"));
            template.SearchSeparately = false;
            // As the add-in hands it over: the profile's XML, read back as FormMain does.
            XmlDocument xml = new XmlDocument();
            xml.AppendChild(template.ToXmlElement(xml, EProfileXmlFlags.WriteHeader | EProfileXmlFlags.WriteCreateEntryID | EProfileXmlFlags.WriteFolder | EProfileXmlFlags.WriteSelected));
            CProfile p = new CProfile();
            Assert.True(p.FromXmlElement(xml.DocumentElement, p.ItemType, EProfileXmlFlags.None));

            var results = new List<string>();
            OnWizardAsyncResultHandler h = (r, tag) => results.Add(r + ":" + tag);
            Wizard.OnWizardAsyncResult += h;
            try
            {
                FormProgress frm = Dk.Review(() => Wizard.RunProfile(p, "run"));
                Assert.Equal(2, Wizard.fp.oFoundGroups.Count);
                frm.Close();
                Dk.Pump(() => results.Count == 1);

                FormWizard3 wiz = Dk.Show(p, FormWizard3.EPageKey.Props, "show");
                // The template's property set is offered checked, so Next goes on.
                Assert.Null(Dk.Next(wiz));
                Assert.IsType<CtlWizard3PageOriginal>(wiz.CurrentPage);
                wiz.Close();
                Dk.Pump(() => results.Count == 2);
            }
            finally
            {
                Wizard.OnWizardAsyncResult -= h;
            }
            Assert.Equal(new[] { "OK:run", "OK:show" }, results);
        }
    }

    /// <summary>
    /// The rules the review rests on: folder priority and the original rule decide the original;
    /// the profile's action is applied behind the licence check.
    /// </summary>
    public class ReviewRuleTests : IDisposable
    {
        public void Dispose()
        {
            Dk.CloseLeftOvers();
        }

        [Theory]
        [InlineData("Tasks", "Tasks 2")]
        [InlineData("Tasks 2", "Tasks")]
        public void FolderPriorityDecidesTheOriginalOfEqualItems(string sFirst, string sSecond)
        {
            RDOSession s = Dk.TwoTaskFolders();
            FormProgress frm = Dk.Review(() => Wizard.RunProfile(Dk.Profile(s, sFirst, sSecond)));
            Assert.Equal(sFirst, Dk.OriginalFolder(s, "Call Bob"));
            frm.Close();
        }

        /// <summary>The milk in Tasks 2 is the fuller, newer one and has Owner Ann; Tasks comes first.</summary>
        [Theory]
        [InlineData(EProfileOriginalDefinition.MostFilled)]
        [InlineData(EProfileOriginalDefinition.LastModified)]
        [InlineData(EProfileOriginalDefinition.FieldValue)]
        public void OriginalRuleWinsOverFolderPriority(object eOD)
        {
            RDOSession s = Dk.TwoTaskFolders();
            CProfile p = Dk.Profile(s, "Tasks", "Tasks 2");
            p.OriginalDefinition = (EProfileOriginalDefinition)eOD;
            p.FieldValue.Key = Props.TASK_OWNER;
            p.FieldValue.SetValue("Ann", EProfileFieldValueType.ptString);
            FormProgress frm = Dk.Review(() => Wizard.RunProfile(p));
            Assert.Equal("Tasks 2", Dk.OriginalFolder(s, "Buy milk"));
            frm.Close();
        }

        /// <summary>Originals: milk in Tasks 2, Bob in Tasks; flagged items are marked *.</summary>
        [Theory]
        [InlineData(EProfileAction.DeleteSoft, false, "Tasks: Call Bob, Write report | Tasks 2: Buy milk, Pay rent | Archive:  | Deleted Items: Buy milk, Call Bob")]
        [InlineData(EProfileAction.DeleteHard, false, "Tasks: Call Bob, Write report | Tasks 2: Buy milk, Pay rent | Archive:  | Deleted Items: ")]
        [InlineData(EProfileAction.MoveToFolder, true, "Tasks: Write report | Tasks 2: Pay rent | Archive: Buy milk, Buy milk, Call Bob, Call Bob | Deleted Items: ")]
        [InlineData(EProfileAction.MarkWithFlag, true, "Tasks: *Buy milk, *Call Bob, Write report | Tasks 2: *Buy milk, *Call Bob, Pay rent | Archive:  | Deleted Items: ")]
        public void ProcessingBehindTheLicenceCheckAppliesTheAction(object eAction, bool bOriginalsToo, string sExpected)
        {
            RDOSession s = Dk.TwoTaskFolders();
            CProfile p = Dk.Profile(s, "Tasks", "Tasks 2");
            p.Action = (EProfileAction)eAction;
            p.ActionSettings.MoveOriginal = p.ActionSettings.FlagOriginal = bOriginalsToo;
            p.ActionSettings.Folder.CopyFrom(new CProfileFolder(TestEnv.Folder(s, "Archive")));
            FormProgress frm = Dk.Review(() => Wizard.RunProfile(p));
            Dk.ProcessBehindCheck(s);
            frm.Close();
            Assert.Equal(sExpected, string.Join(" | ", new[] { "Tasks", "Tasks 2", "Archive", "Deleted Items" }.Select(f => f + ": " +
                string.Join(", ", Dk.Items(s, f).Select(i => (i.FlagStatus == 2 ? "*" : "") + i.Subject).OrderBy(x => x.TrimStart('*'))))));
        }
    }

    /// <summary>
    /// Shared by the DK tests: two task folders with duplicates, profiles built as the wizard does,
    /// the message loop pumped while the windows run, modal dialogs answered.
    /// </summary>
    static class Dk
    {
        public static string Task(string sSubject, string sMore = "")
        {
            return "<item><prop name=\"Subject\">" + sSubject + "</prop><prop name=\"Body\">b</prop>" + sMore + "</item>";
        }

        /// <summary>"Buy milk" and "Call Bob" in both folders; the Tasks 2 milk is newer, the Tasks one older.</summary>
        public static RDOSession TwoTaskFolders(string sMoreInTasks = "", string sProfile = null)
        {
            return TestEnv.Profile(
                "<folder name=\"Tasks\" class=\"IPF.Task\">" +
                Task("Buy milk", "<prop name=\"CreationTime\">2023-01-01T10:00:00</prop><prop name=\"LastModificationTime\">2024-01-02T10:00:00</prop>") +
                Task("Call Bob") + Task("Write report") + sMoreInTasks + "</folder>" +
                "<folder name=\"Tasks 2\" class=\"IPF.Task\">" +
                Task("Buy milk", "<prop name=\"CreationTime\">2023-06-01T10:00:00</prop><prop name=\"LastModificationTime\">2024-03-02T10:00:00</prop><prop name=\"Owner\">Ann</prop>") +
                Task("Call Bob") + Task("Pay rent") + "</folder>" +
                "<folder name=\"Archive\" class=\"IPF.Task\"/>", sProfile);
        }

        /// <summary>A task profile over the folders in this order (their priority), searched together.</summary>
        public static CProfile Profile(RDOSession s, params string[] folders)
        {
            CData data = new CData(s.ProfileName, null, folders.Select(n => ID(TestEnv.Folder(s, n))).ToList());
            data.ItemType = rdoItemType.olTaskItem;
            data.SearchSeparatly = false;
            return data.ToProfile();
        }

        public static EntryStoreID ID(RDOFolder f)
        {
            return new EntryStoreID(f.EntryID, f.StoreID);
        }

        public static List<RDOMail> Items(RDOSession s, string sFolder)
        {
            RDOItems items = TestEnv.Folder(s, sFolder).Items;
            return Enumerable.Range(1, items.Count).Select(i => items[i]).ToList();
        }

        /// <summary>Opens the review window and waits for the search to end; the hint dialog is answered "review".</summary>
        public static FormProgress Review(Func<EWizardResult> open)
        {
            using (Answer(f => f is FormProgressHint && Click(f, "btnOK")))
            {
                Assert.Equal(EWizardResult.Running, open());
                Pump(() => Wizard.fp.Progress_nMode == EProgressMode.epmBeforeProcessing || Wizard.fp.Progress_nMode == EProgressMode.epmDone);
            }
            return Application.OpenForms.OfType<FormProgress>().Single();
        }

        /// <summary>Shows a saved profile in the wizard, on the page ePage.</summary>
        public static FormWizard3 Show(CProfile p, FormWizard3.EPageKey ePage, object tag = null)
        {
            Assert.Equal(EWizardResult.Running, Wizard.ShowProfile(p, tag, ePage));
            FormWizard3 wiz = Application.OpenForms.OfType<FormWizard3>().Single();
            Pump(() => wiz.CurrentPage != null && wiz.CurrentPage.Key == ePage.ToString());
            return wiz;
        }

        /// <summary>
        /// What Wizard.DR.Process does behind its licence check for each checked duplicate (and for
        /// the original when the action takes it): DR.ProcessItem with the profile's action.
        /// </summary>
        public static void ProcessBehindCheck(RDOSession s)
        {
            MethodInfo m = typeof(Wizard.DR).GetMethod("ProcessItem", BindingFlags.NonPublic | BindingFlags.Static);
            CProfile p = Wizard.fp.oProfile;
            RDOFolder move = p.Action == EProfileAction.MoveToFolder ? s.GetFolderFromID(p.ActionSettings.Folder.EntryID, p.ActionSettings.Folder.StoreID) : null;
            Wizard.TDeleteItem di = new Wizard.TDeleteItem();
            foreach (CFoundGroup g in Groups().Where(g => g.IsSelected4Processing))
            {
                var todo = Enumerable.Range(0, g.Duplicates.Count).Select(i => g.Duplicates[i]).Where(i => i.IsSelected4Processing).Select(i => new { i, a = p.Action }).ToList();
                if (p.Action4Original != null)
                    todo.Add(new { i = g.Original, a = p.Action4Original.Value });
                foreach (var t in todo)
                {
                    object[] args = { s.GetMessageFromID(t.i.EntryID, t.i.StoreID), t.i, t.a, di, move, null, p.ActionSettings.Categories };
                    Assert.True((bool)m.Invoke(null, args));
                    t.i.Result = t.i == g.Original ? EFoundItemResult.ProcessedAsOriginal : EFoundItemResult.Processed;
                }
            }
        }

        public static List<CFoundGroup> Groups()
        {
            return Enumerable.Range(0, Wizard.fp.oFoundGroups.Count).Select(i => Wizard.fp.oFoundGroups[i]).ToList();
        }

        /// <summary>The folder of the original of the group whose original has this subject.</summary>
        public static string OriginalFolder(RDOSession s, string sSubject)
        {
            CFoundItem o = Groups().Select(g => g.Original).Single(i => s.GetMessageFromID(i.EntryID, i.StoreID).Subject == sSubject);
            return s.GetFolderFromID(o.FolderEntryID, o.StoreID).Name;
        }

        public static void Pump(Func<bool> done, int nSeconds = 30)
        {
            DateTime dtEnd = DateTime.Now.AddSeconds(nSeconds);
            while (!done())
            {
                Assert.True(DateTime.Now < dtEnd, "timed out");
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        /// <summary>While the result is not disposed, every open window that answer takes (returns true for) is handled once.</summary>
        public static IDisposable Answer(Func<Form, bool> answer)
        {
            var seen = new HashSet<Form>();
            var tmr = new System.Windows.Forms.Timer { Interval = 100 };
            tmr.Tick += (o, e) =>
            {
                foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.Visible && !seen.Contains(f)).ToList())
                {
                    if (answer(f))
                    {
                        seen.Add(f);
                        if (f.Visible) f.Close();
                    }
                }
            };
            tmr.Start();
            return tmr;
        }

        public static T Find<T>(Control c, string sName = null) where T : Control
        {
            if (c is T && (sName == null || c.Name == sName))
                return (T)c;
            return c.Controls.Cast<Control>().Select(x => Find<T>(x, sName)).FirstOrDefault(x => x != null);
        }

        /// <summary>Clicks as the mouse does (PerformClick skips buttons that take no focus).</summary>
        public static bool Click(Control c, string sName)
        {
            typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Find<Button>(c, sName), new object[] { EventArgs.Empty });
            return true;
        }

        /// <summary>Clicks the middle of rc in c as the mouse does: move, button down and up in c's window procedure.</summary>
        public static void MouseClick(Control c, System.Drawing.Rectangle rc)
        {
            IntPtr lParam = (IntPtr)(((rc.Top + rc.Height / 2) << 16) | (rc.Left + rc.Width / 2));
            MethodInfo wndProc = typeof(Control).GetMethod("WndProc", BindingFlags.NonPublic | BindingFlags.Instance);
            foreach (int nMsg in new[] { 0x200, 0x201, 0x202 })
                wndProc.Invoke(c, new object[] { Message.Create(c.Handle, nMsg, (IntPtr)(nMsg == 0x201 ? 1 : 0), lParam) });
        }

        /// <summary>Closes the DK windows a failed test left open, so that the next run can start.</summary>
        public static void CloseLeftOvers()
        {
            foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f is FormProgress || f is FormWizard3).ToList())
                f.Close();
            Pump(() => !Wizard.IsWizardRunning(false));
        }

        /// <summary>Clicks Next; a message box that pops up is closed and its text returned.</summary>
        public static string Next(CtlWizardBase wiz)
        {
            string sMsg = null;
            using (Answer(f => f != wiz && f.Modal && (sMsg = Find<Label>(f)?.Text ?? f.Text) != null))
            {
                var tmr = new System.Windows.Forms.Timer { Interval = 50 };
                tmr.Tick += (o, e) => { tmr.Stop(); ((Button)wiz.GetWizardButton(EWizardButton.wbNext)).PerformClick(); };
                tmr.Start();
                Pump(() => !tmr.Enabled);
                Application.DoEvents();
            }
            return sMsg;
        }
    }
}
