using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Redemption;
using Xunit;

namespace DuplicateRemover.Tests
{
    /// <summary>
    /// The advanced (DK) wizard, FormWizard3 (job 12): its pages build the profile that the review
    /// window searches with.
    /// </summary>
    public class ManualWizardTests : IDisposable
    {
        public void Dispose()
        {
            // Closes forms left open by a failed test, so the next test's lookups in OpenForms
            // find its own forms.
            Dk.CloseLeftOvers();
        }

        /// <summary>
        /// As "Manually" in the selector opens the wizard with the explorer's folder (Tasks) chosen:
        /// Tasks 2 added, items in any of the folders, Tasks 2 moved to the top of the priority.
        /// </summary>
        static FormWizard3 ShowWithTasks2First(RDOSession s)
        {
            RDOFolder tasks = TestEnv.Folder(s, "Tasks"), tasks2 = TestEnv.Folder(s, "Tasks 2");
            Globals.frmDummy.ShowFormWizard3(s.ProfileName, Dk.ID(tasks), Dk.ID(tasks), null, FormWizard3.EPageKey.Folders);
            FormWizard3 wiz = null;
            // Waits until the wizard form exists and the explorer's folder is already chosen,
            // which gives a count of 1.
            Dk.Pump(() => (wiz = Application.OpenForms.OfType<FormWizard3>().FirstOrDefault()) != null
                && Dk.Find<CtlOutlookFolders>(wiz).SelectedFoldersCount == 1);

            Assert.True(Dk.Find<CtlOutlookFolders>(wiz).SelectFolder(tasks2.EntryID, tasks2.StoreID));
            // Index 1 turns separate searching off, as asserted on SearchSeparately later.
            Dk.Find<ComboBox>(wiz, "cboSeparatly").SelectedIndex = 1; // items in any of the folders
            // Next gives null when the page accepts and moves on, and non-null when it refuses.
            Assert.Null(Dk.Next(wiz));
            ListView lvFolders = Dk.Find<ListView>(wiz.CurrentPage, "lvFolders");
            // The priority list starts in the order the folders were chosen.
            Assert.Equal(new[] { "Tasks", "Tasks 2" }, lvFolders.Items.Cast<ListViewItem>().Select(i => i.Text));
            lvFolders.SelectedItems.Clear();
            // Only Tasks 2 is selected; btnTop enables only after the selection change is handled,
            // hence the pump.
            lvFolders.Items[1].Selected = true;
            Dk.Pump(() => Dk.Find<Button>(wiz.CurrentPage, "btnTop").Enabled);
            Dk.Click(wiz.CurrentPage, "btnTop");
            return wiz;
        }

        [Fact]
        public void WizardSetsUpFoldersPriorityOriginalAndActionThenOpensTheReview()
        {
            RDOSession s = Dk.TwoTaskFolders();
            RDOFolder tasks = TestEnv.Folder(s, "Tasks"), tasks2 = TestEnv.Folder(s, "Tasks 2");
            FormWizard3 wiz = ShowWithTasks2First(s);
            Assert.Null(Dk.Next(wiz));
            Assert.IsType<CtlWizard3PageProps>(wiz.CurrentPage);
            Assert.Null(Dk.Next(wiz));
            Dk.Find<RadioButton>(wiz.CurrentPage, "optOldest").Checked = true;
            Assert.Null(Dk.Next(wiz));
            Dk.Find<RadioButton>(wiz.CurrentPage, "optMarkDups").Checked = true;
            // Review runs the last Next, which opens the review, and returns its progress form.
            FormProgress frm = Dk.Review(() => { Assert.Null(Dk.Next(wiz)); return EWizardResult.Running; });

            CProfile p = Wizard.fp.oProfile;
            // The move to the top puts Tasks 2 ahead of Tasks in the profile.
            Assert.Equal(new[] { tasks2.EntryID, tasks.EntryID }, Enumerable.Range(0, p.Folders.Count).Select(i => p.Folders[i].EntryID));
            Assert.False(p.SearchSeparately);
            Assert.Equal(EProfileOriginalDefinition.Oldest, p.OriginalDefinition);
            Assert.Equal(EProfileAction.MarkWithFlag, p.Action);
            // With "dups" only, originals take no action, so Action4Original is null.
            Assert.Null(p.Action4Original);
            Assert.False(wiz.Visible);
            // The older milk in Tasks is the original though Tasks 2 comes first.
            Assert.Equal("Tasks", Dk.OriginalFolder(s, "Buy milk"));
            frm.Close();
        }

        [Fact]
        public void ASortByAColumnIsThePriorityWithoutAMove()
        {
            RDOSession s = Dk.TwoTaskFolders();
            RDOFolder tasks = TestEnv.Folder(s, "Tasks"), tasks2 = TestEnv.Folder(s, "Tasks 2");
            FormWizard3 wiz = ShowWithTasks2First(s);
            ((Button)wiz.GetWizardButton(EWizardButton.wbBackClassic)).PerformClick();
            Assert.Null(Dk.Next(wiz));
            ListView lvFolders = Dk.Find<ListView>(wiz.CurrentPage, "lvFolders");
            Assert.Equal(new[] { "Tasks 2", "Tasks" }, lvFolders.Items.Cast<ListViewItem>().Select(i => i.Text));
            // a click on the name column sorts the list back, and Next keeps that order
            typeof(ListView).GetMethod("OnColumnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(lvFolders, new object[] { new ColumnClickEventArgs(0) });
            Assert.Null(Dk.Next(wiz));
            // ToProfile reads the wizard's data without starting a search.
            CProfile p = wiz.Data.ToProfile();
            wiz.Close();
            Assert.Equal(new[] { tasks.EntryID, tasks2.EntryID }, Enumerable.Range(0, p.Folders.Count).Select(i => p.Folders[i].EntryID));
        }

        [Fact]
        public void OriginalByFieldValueNeedsAFieldAndAValueOfItsType()
        {
            FormWizard3 wiz = Dk.Show(Dk.Profile(Dk.TwoTaskFolders(), "Tasks", "Tasks 2"), FormWizard3.EPageKey.Props);
            Assert.Null(Dk.Next(wiz));
            Dk.Find<RadioButton>(wiz.CurrentPage, "optFieldValue").Checked = true;
            // Without a field, Next is refused.
            Assert.NotNull(Dk.Next(wiz));
            ComboBox cboField = Dk.Find<ComboBox>(wiz.CurrentPage, "cboField"), cboValue = Dk.Find<ComboBox>(wiz.CurrentPage, "cboValue");
            cboField.SelectedIndex = cboField.Items.Cast<object>().ToList().FindIndex(o => o.ToString() == "Due Date");
            cboValue.Text = "soon";
            // "soon" is no date, so Due Date is refused and the page stays.
            Assert.NotNull(Dk.Next(wiz));
            Assert.IsType<CtlWizard3PageOriginal>(wiz.CurrentPage);
            cboField.SelectedIndex = cboField.Items.Cast<object>().ToList().FindIndex(o => o.ToString() == "Owner");
            cboValue.Text = "Ann";
            Assert.Null(Dk.Next(wiz));
            Assert.IsType<CtlWizard3PageActions>(wiz.CurrentPage);
            CProfile p = wiz.Data.ToProfile();
            wiz.Close();
            Assert.Equal(EProfileOriginalDefinition.FieldValue, p.OriginalDefinition);
            // The "Owner" entry maps to Props.TASK_OWNER.
            Assert.Equal(Props.TASK_OWNER, p.FieldValue.Key);
            Assert.Equal("Ann", p.FieldValue.Value);
        }

        [Theory]
        [InlineData("optDeleteSoft", EProfileAction.DeleteSoft, null)]
        [InlineData("optDeleteHard", EProfileAction.DeleteHard, null)]
        [InlineData("optMoveAll", EProfileAction.MoveToFolder, EProfileAction.MoveToFolder)]
        [InlineData("optMoveDups", EProfileAction.MoveToFolder, null)]
        [InlineData("optMarkAll", EProfileAction.MarkWithFlag, EProfileAction.MarkWithFlag)]
        [InlineData("optMarkDups", EProfileAction.MarkWithFlag, null)]
        [InlineData("optCategoryAll", EProfileAction.MarkWithCategory, EProfileAction.MarkWithCategory)]
        [InlineData("optCategoryDups", EProfileAction.MarkWithCategory, null)]
        public void ActionsPageSetsTheActionAndWhetherOriginalsTakeIt(string sOption, object eAction, object eForOriginal)
        {
            RDOSession s = Dk.TwoTaskFolders();
            CProfile p0 = Dk.Profile(s, "Tasks", "Tasks 2");
            // A folder and a category are set beforehand, so the move and category options can be
            // chosen.
            p0.ActionSettings.Folder.CopyFrom(new CProfileFolder(TestEnv.Folder(s, "Archive")));
            p0.ActionSettings.Categories.Add("Red");
            FormWizard3 wiz = Dk.Show(p0, FormWizard3.EPageKey.Actions);
            Dk.Find<RadioButton>(wiz.CurrentPage, sOption).Checked = true;
            ((Button)wiz.GetWizardButton(EWizardButton.wbBackClassic)).PerformClick();
            CProfile p = wiz.Data.ToProfile();
            wiz.Close();
            Assert.Equal((EProfileAction)eAction, p.Action);
            Assert.Equal((EProfileAction?)eForOriginal, p.Action4Original);
            // The action folder is kept whichever option was chosen.
            Assert.Equal(TestEnv.Folder(s, "Archive").EntryID, p.ActionSettings.Folder.EntryID);
        }

        [Theory]
        [InlineData("optMoveDups")]
        [InlineData("optCategoryDups")]
        public void MovingNeedsAFolderAndCategorizingNeedsACategory(string sOption)
        {
            // This profile has no action folder and no category, so Next is refused, the page
            // stays, and no progress form opens.
            FormWizard3 wiz = Dk.Show(Dk.Profile(Dk.TwoTaskFolders(), "Tasks", "Tasks 2"), FormWizard3.EPageKey.Actions);
            Dk.Find<RadioButton>(wiz.CurrentPage, sOption).Checked = true;
            Assert.NotNull(Dk.Next(wiz));
            Assert.IsType<CtlWizard3PageActions>(wiz.CurrentPage);
            Assert.Null(Application.OpenForms.OfType<FormProgress>().FirstOrDefault());
            wiz.Close();
        }
    }
}
