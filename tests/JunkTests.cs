using System.Linq;
using System.Windows.Forms;
using Redemption;
using Xunit;

namespace DuplicateRemover.Tests
{
    /// <summary>
    /// Junk contacts (job 8): found by the contacts search, reviewed and corrected on the junks
    /// page, deleted or saved by what Wizard.JC.Kill guards; and the rules that tell a junk.
    /// </summary>
    public class JunkTests
    {
        [Fact]
        public void Job8_JunksPage_FreeStateKeepsAll_BehindTheCheckMarkedGoToDeletedItemsEditedAreSaved()
        {
            RDOFolder f = Contacts.Start(Contacts.Profile());
            Assert.True(Wizard.DR.Search(new WizardDRTests.NoProgress()));
            // the done page's "junks" step (CtlWizard2PageDone.ShowFoundJunks)
            Wizard.fp.nMode = EWizardMode.JunkContacts;
            Wizard.fp.Progress_nMode = EProgressMode.epmProcessing;
            FormWizard2 wiz = new FormWizard2(null, "junks");
            wiz.Show();
            try
            {
                // The controls are looked up only after the junks page is the current one.
                Dk.Pump(() => wiz.CurrentPage != null && wiz.CurrentPage.Key == "junks");
                DataGridView grid = Dk.Find<DataGridView>(wiz, "grid");
                Assert.Equal(2, grid.Rows.Count);
                // The PhoneOnly row is the one edited below; the other row is the one clicked.
                DataGridViewRow row = grid.Rows.Cast<DataGridViewRow>().Single(r => ((JunkContact)r.Tag).JunkType == EJunkContactType.PhoneOnly);
                // each click on the other row's Delete box shows in the summary at once
                Label lblSummary = Dk.Find<Label>(wiz, "lblSummary");
                string sSummaries = "";
                for (int i = 0; i < 2; i++)
                {
                    // 1 - row.Index is the other row; this holds only while the grid has exactly
                    // two rows.
                    Dk.MouseClick(grid, grid.GetCellDisplayRectangle(grid.Columns["Delete"].Index, 1 - row.Index, false));
                    // The first six characters hold the count, as in "1 of 2".
                    sSummaries += lblSummary.Text.Substring(0, 6) + ";";
                }
                Assert.Equal("1 of 2;2 of 2;", sSummaries);
                // An edit leaves the row unmarked for deletion, so it counts as edited, not
                // deleted.
                row.Cells["FirstName"].Value = "Peter";
                Assert.False(((JunkContact)row.Tag).Marked4Delete);

                bool bRefused = false;
                // The free-version warning is answered by refusing it; bRefused is set inside the
                // predicate.
                using (Dk.Answer(frm => frm is FormFreeVersionWarning && (bRefused = true)))
                {
                    Dk.Next(wiz);
                    Dk.Pump(() => wiz.CurrentPage.Key == "done");
                }
                Assert.True(bRefused);
                // Nothing is deleted or saved after the refusal: all 11 contacts remain.
                Assert.Equal(0, Wizard.fp.StatsJC_Deleted + Wizard.fp.StatsJC_Edited);
                Assert.Equal(11, f.Items.Count);

                // behind the check: the marked one deleted (Tools.DeleteItem), the edited one saved
                JunkContact marked = Wizard.fp.oFoundJunks.Items.Single(j => j.Marked4Delete);
                // These are the steps the free check withholds, run directly: delete the marked
                // junk, then save the dirty ones.
                Assert.True(Wizard.Tools.DeleteItem(f.Session.GetMessageFromID(marked.EntryID, marked.StoreID), marked.StoreID, new Wizard.TDeleteItem()));
                // Only unprocessed junks are passed, which here is the edited one, so Edited
                // becomes 1.
                Wizard.JC.SaveDirty(null, Wizard.fp.oFoundJunks.RestrictUprocessed());
                Assert.Equal(1, Wizard.fp.StatsJC_Edited);
            }
            finally
            {
                wiz.Close();
            }
            // The edited contact keeps its mobile number under the new first name.
            Assert.Equal("Peter|555 000 1111", string.Join(",", Contacts.Items(f).OfType<RDOContactItem>().Where(c => c.FirstName == "Peter").Select(c => c.FirstName + "|" + c.MobileTelephoneNumber)));
            // Deleted Items: the deleted junk and the backup copy of the edited one
            Assert.Equal(new[] { "|555 000 1111", "junk1@spam.com|" },
                Contacts.Items(TestEnv.Folder(f.Session, "Deleted Items")).Cast<RDOContactItem>().Select(c => c.Email1Address + "|" + c.MobileTelephoneNumber).OrderBy(s => s));
        }

        [Fact]
        public void JunkRules_FewFieldsMakeAJunk_AFileAsRepeatingTheOnlyFieldCountsNot()
        {
            RDOSession s = TestEnv.Profile("<folder name=\"Contacts\" class=\"IPF.Contact\">" +
                "<item><prop name=\"FirstName\">Zed</prop></item>" +
                "<item><prop name=\"HomeTelephoneNumber\">555 1</prop></item>" +
                "<item><prop name=\"Email2Address\">a@b.com</prop></item>" +
                "<item><prop name=\"CompanyName\">Acme</prop><prop name=\"FileAs\">Acme</prop></item>" +
                "<item></item>" +
                "<item><prop name=\"FirstName\">Zed</prop><prop name=\"Email1Address\">z@b.com</prop></item>" +
                "<item><prop name=\"CompanyName\">Acme</prop><prop name=\"JobTitle\">Boss</prop></item>" +
                "</folder>");
            RDOFolder f = TestEnv.Folder(s, "Contacts");
            // Create gives null for a contact that is no junk, shown here as "-".
            var types = Contacts.Items(f).Cast<RDOContactItem>().Select(c => JunkContact.Create(c, f.StoreID)).Select(j => j == null ? "-" : j.JunkType.ToString());
            // A FileAs that repeats CompanyName is not counted as a second field; the last two
            // items have two real fields, so they are no junks.
            Assert.Equal(new[] { "NameOnly", "PhoneOnly", "EmailOnly", "OnlyOneOtherField", "EmptyJunk", "-", "-" }, types);
        }
    }
}
