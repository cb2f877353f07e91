using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Redemption;
using Xunit;

namespace DuplicateRemover.Tests
{
    /// <summary>
    /// Similar contacts (jobs 9, 10, 11): the folder search with its strict and suggested stages,
    /// the search from the selected contact, the merge of chosen contacts, each in
    /// FormMergeSimilars; the merge as Wizard.SC.Kill does it behind its licence check.
    /// </summary>
    public class SimilarContactsTests
    {
        [Fact]
        public void Job9_FolderSearch_GroupByGroupWithTheSuggestedStageAsked_MergedBehindTheCheckIntoTheBackupFolder()
        {
            RDOFolder f = Contacts.Start(Contacts.Profile());
            // The similar-contacts search is started from the done page of a duplicate search, so
            // that search runs first.
            Assert.True(Wizard.DR.Search(new WizardDRTests.NoProgress()));
            // the done page's "Search for Similar Contacts" (CtlWizard2PageDone.SearchSimilars)
            Wizard.fp.nMode = EWizardMode.SimilarContacts;
            Wizard.fp.Progress_nMode = EProgressMode.epmNone;
            new FormWizard2(null, "progress").Show();
            FormMergeSimilars frm = Similar.Form();
            // centred on the wizard at 0,0, it stays on the screen (FormDummy.ShowForm)
            Assert.True(Screen.GetWorkingArea(frm).Contains(frm.Location), frm.Location.ToString());
            Assert.Equal("Bob Green|Bob Green", Similar.Group());
            // Skip moves on to the next group without merging anything.
            Dk.Click(frm, "btnSkip");
            Assert.Equal("Mary Brown|Mary Brown", Similar.Group());
            // the strict stage is over: FormMsgbox asks for the suggested groups
            using (Dk.Answer(m => m is FormMsgbox && Dk.Click(m, "btnYes")))
                Dk.Click(frm, "btnSkip");
            Assert.Equal("Ana Lee|Anna Lee", Similar.Group());

            // a suggested contact is checked by the user; Merge is refused in the free state
            Dk.Find<CtlSimilarListBox>(frm).Controls.OfType<CheckBox>().Single(c => !c.Checked).Checked = true;
            Assert.True(Similar.MergeRefused(frm));
            // The refused merge leaves the folder's item count unchanged.
            Assert.Equal(11, f.Items.Count);

            Similar.KillBehindCheck(Wizard.Tools.TMergeExOptions.DR(true));
            RDOContactItem lee = Contacts.Items(f).OfType<RDOContactItem>().Single(c => c.LastName == "Lee");
            Assert.Equal("Lee Ltd|London|+44 20 7946 0018", lee.CompanyName + "|" + lee.HomeAddressCity + "|" + lee.BusinessTelephoneNumber);
            RDOFolder backup = Wizard.Tools.GetBackupFolder(f);
            // With DR(true), the original's backup goes to Duplicate Issues\Backup\ under the name
            // of the folder.
            Assert.Equal("Duplicate Issues\\Backup\\Contacts", backup.Parent.Parent.Name + "\\" + backup.Parent.Name + "\\" + backup.Name);
            Assert.Contains(Contacts.Names(backup), n => n.EndsWith("Lee"));
            frm.Close();
            Dk.Pump(() => Application.OpenForms.OfType<FormWizard2>().Any(w => w.Visible && w.CurrentPage != null && w.CurrentPage.Key == "done"));
            Application.OpenForms.OfType<FormWizard2>().Single(w => w.Visible).Close();
        }

        [Fact]
        public void Job10_SimilarToTheSelectedContact_TheSelectedOneIsTheOriginal()
        {
            RDOSession s = Contacts.Profile();
            RDOContactItem jon = Contacts.Find(TestEnv.Folder(s, "Contacts"), "Jon Smith");
            // what RunWizard does for the explorer's selected contact, with the add-in's session
            Assert.Equal(EWizardResult.Running, Wizard.RunWizardEx_(s, null, EWizardMode.SimilarContactsSel, null, null, null, null, null, null, jon.EntryID, TestEnv.Folder(s, "Contacts").StoreID));
            FormMergeSimilars frm = Similar.Form();
            Assert.Equal("Jon Smith|John Smith", Similar.Group());
            // Although both Smiths are in the group, the original is the selected contact.
            Assert.Equal(jon.EntryID, Wizard.fp.sc.oFoundSimilars.Original.EntryID);
            frm.Close();
            // Closing the window without merging ends the wizard as Cancelled.
            Assert.Equal(EWizardResult.Cancelled, Wizard.fp.eWizardResult);
        }

        [Fact]
        public void Job11_ManualMergeOfChosenContacts_OneMergedContactTheOtherInDeletedItems()
        {
            RDOSession s = Contacts.Profile();
            RDOFolder f = TestEnv.Folder(s, "Contacts");
            var ids = new List<EntryStoreID> { new EntryStoreID(Contacts.Find(f, "Anna Lee").EntryID, f.StoreID), new EntryStoreID(Contacts.Find(f, "Ana Lee").EntryID, f.StoreID) };
            Assert.Equal(EWizardResult.Running, Wizard.ManualMerge(s, ids));
            FormMergeSimilars frm = Similar.Form();
            Assert.Equal("Anna Lee|Ana Lee", Similar.Group());
            Assert.True(Similar.MergeRefused(frm));

            Similar.KillBehindCheck(Wizard.Tools.TMergeExOptions.Custom);
            frm.Close();
            // The first id given to ManualMerge, Anna Lee, is kept as the original, and the other
            // Lee is removed.
            Assert.Equal(new[] { "Anna Lee" }, Contacts.Names(f).Where(n => n.EndsWith("Lee")));
            Assert.Equal("London", Contacts.Find(f, "Anna Lee").HomeAddressCity);
            // Deleted Items: the merged contact and the original's backup
            Assert.Equal(new[] { "Ana Lee", "Anna Lee" }, Contacts.Names(TestEnv.Folder(s, "Deleted Items")).OrderBy(n => n));
        }

        [Fact]
        public void SearchModes_StrictFindsSameNameAndAddress_SuggestedAlsoFindsLookAlikes()
        {
            RDOSession s = Contacts.Profile();
            var found = new Dictionary<EWizardSimilarSearchMode, List<string>>();
            foreach (EWizardSimilarSearchMode eMode in new[] { EWizardSimilarSearchMode.Strict, EWizardSimilarSearchMode.Suggested })
            {
                Contacts.Start(s, EWizardMode.SimilarContacts);
                Assert.True(Wizard.SC.Init());
                Wizard.fp.sc.eMode = eMode;
                found[eMode] = new List<string>();
                bool bOk = Wizard.SC.SearchFirst(new WizardDRTests.NoProgress());
                // A group needs the original and at least one similar contact; fewer ends the
                // stage.
                while (bOk && Wizard.fp.sc.oFoundSimilars.Count >= 2)
                {
                    // The names are sorted, so the original's place in the group does not affect
                    // the comparison.
                    found[eMode].Add(string.Join("|", Similar.Group().Split('|').OrderBy(n => n)));
                    bOk = Wizard.SC.SearchNext(new WizardDRTests.NoProgress(), true);
                }
                // The search is ended before the next mode starts its own.
                Wizard.SC.SearchDone();
            }
            Assert.Equal(new[] { "Bob Green|Bob Green", "Mary Brown|Mary Brown" }, found[EWizardSimilarSearchMode.Strict].OrderBy(g => g));
            Assert.Equal(new[] { "Ana Lee|Anna Lee", "Bob Green|Bob Green", "John Smith|Jon Smith", "Mary Brown|Mary Brown" }, found[EWizardSimilarSearchMode.Suggested].OrderBy(g => g));
        }
    }

    static class Similar
    {
        /// <summary>Waits for the merge window that the wizard or ManualMerge opens.</summary>
        public static FormMergeSimilars Form()
        {
            Dk.Pump(() => Application.OpenForms.OfType<FormMergeSimilars>().Any(f => f.Visible));
            // Messages still queued by the newly shown form are handled before the test uses it.
            Application.DoEvents();
            return Application.OpenForms.OfType<FormMergeSimilars>().Single(f => f.Visible);
        }

        /// <summary>The names of the group shown, the original first.</summary>
        public static string Group()
        {
            PreviewContactList lst = Wizard.fp.sc.oFoundSimilars;
            // OrderBy is stable, so the original comes first and the others keep their list order.
            return string.Join("|", Enumerable.Range(0, lst.Count).OrderBy(i => i == lst.OriginalIndex ? 0 : 1).Select(i => lst[i].FirstName + " " + lst[i].LastName));
        }

        public static bool MergeRefused(FormMergeSimilars frm)
        {
            bool bRefused = false;
            // The assignment records the refusal and also yields true as the answer to the
            // warning.
            using (Dk.Answer(w => w is FormFreeVersionWarning && (bRefused = true)))
                Dk.Click(frm, "btnMerge");
            return bRefused;
        }

        /// <summary>
        /// What Wizard.SC.Kill does behind its licence check: each checked contact merged into the
        /// original (Tools.MergeEx with the similar-contacts options), the original's backup kept when
        /// it changed.
        /// </summary>
        public static void KillBehindCheck(Wizard.Tools.TMergeExOptions opt)
        {
            PreviewContactList lst = Wizard.fp.sc.oFoundSimilars.GetMergeOrderList();
            // GetMergeOrderList puts the original at index 0, and the loop below merges from index
            // 1 on.
            Assert.True(lst.Count >= 2 && lst.OriginalIndex == 0);
            var di = new Wizard.TDeleteItem();
            var options = new TSimilarContactsMergeOptions();
            RDOFolder backup = null;
            // orig and backupOrig are passed by ref, so MergeEx may replace them between
            // duplicates.
            RDOMail orig = Wizard.fp.RdoSession.GetMessageFromID(lst[0].EntryID, lst[0].StoreID), backupOrig = null;
            bool bInBackup = false, bChanged = false, bDeleted = false;
            for (int i = 1; i < lst.Count; i++)
            {
                RDOMail dup = Wizard.fp.RdoSession.GetMessageFromID(lst[i].EntryID, lst[i].StoreID);
                Wizard.EMergeItemsExDuplicateResult r;
                string s;
                // One OriginalChanged from any duplicate is enough to mark the original as
                // changed.
                bChanged |= Wizard.Tools.MergeEx(rdoItemType.olContactItem, opt, ref orig, ref dup, lst[0].EntryID, lst[0].StoreID, lst[i].EntryID, lst[i].StoreID,
                    true, di, ref backup, ref backupOrig, ref bInBackup, out r, out s, options) == Wizard.EMergeItemsExResult.OriginalChanged;
                bDeleted |= r == Wizard.EMergeItemsExDuplicateResult.Deleted;
            }
            // Once all duplicates are merged, the backup is dealt with a single time, using the
            // combined flags.
            Wizard.Tools.DeleteBackupedOriginal(ref backupOrig, lst[0].StoreID, di, opt.BackupFolder, bChanged, bDeleted, bInBackup);
        }
    }
}
