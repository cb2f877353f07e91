using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Redemption;
using Xunit;

namespace DuplicateRemover.Tests
{
    /// <summary>
    /// Wizard 2 over a contacts folder (jobs 4, 5, 6): the search with distribution lists and junks,
    /// the done page, Review &amp; Merge and Dismiss in CtlContactsDuplicates, and what the licence
    /// check guards (Wizard.DR.Process_ for a group, DL_KillDuplicates, CFoundGroup.DismissGroup).
    /// </summary>
    public class ContactsWizardTests
    {
        [Fact]
        public void Job4_Wizard2FindsDuplicatesDLMembersAndJunks_ThenMergesBehindTheCheck()
        {
            RDOFolder f = Contacts.Start(Contacts.Profile());
            FormWizard2 wiz = new FormWizard2(null, "progress");
            wiz.Show();
            try
            {
                Dk.Pump(() => wiz.CurrentPage != null && wiz.CurrentPage.Key == "done");
                // the stats panel: Mary and Bob once each plus Mary's second entry in the list "Team"
                Assert.Equal("3", Dk.Find<Label>(wiz, "lblStat_DupsFound_count").Text);
                Assert.Equal("2", Dk.Find<Label>(wiz, "lblStat_JunksFound_count").Text);
                Assert.Equal(2, Wizard.fp.oFoundGroups.Count);

                // Merge All in the free state: the free-version page; Process keeps every item
                Dk.Next(wiz);
                Assert.Equal("freeversionprocess", wiz.CurrentPage.Key);
                Wizard.DR.Process(new WizardDRTests.NoProgress());
                Assert.Equal(11, f.Items.Count);

                // behind the check
                Contacts.KillDLMembers();
                foreach (CFoundGroup g in Dk.Groups())
                    Contacts.MergeGroupBehindCheck(g);
            }
            finally
            {
                wiz.Close();
            }
            Assert.Equal(new[] { "Ana Lee", "Anna Lee", "Bob Green", "John Smith", "Jon Smith", "Mary Brown", "Team", "", "" },
                Contacts.Names(f).OrderBy(n => n == "" ? 1 : 0).ThenBy(n => n));
            RDOContactItem bob = Contacts.Find(f, "Bob Green");
            Assert.Equal("Green Co|Director|555 777 8888", bob.CompanyName + "|" + bob.JobTitle + "|" + bob.MobileTelephoneNumber);
            RDODistListItem team = (RDODistListItem)Contacts.Items(f).Single(i => i.Subject == "Team");
            Assert.Equal(2, team.MemberCount);
            // Deleted Items: Mary's duplicate, a Bob (merged) and Bob's backup, the list's backup
            Assert.Equal(new[] { "Bob Green", "Bob Green", "Mary Brown", "Team" }, Contacts.Names(TestEnv.Folder(f.Session, "Deleted Items")).OrderBy(n => n));
        }

        [Fact]
        public void Job5_ReviewAndMerge_TheFreeStateRefuses_AGroupMergedBehindTheCheckLeavesTheList()
        {
            RDOFolder f = Contacts.Start(Contacts.Profile());
            Assert.True(Wizard.DR.Search(new WizardDRTests.NoProgress()));
            using (FormMergeContacts frm = new FormMergeContacts())
            {
                frm.Show();
                CtlContactsDuplicates ctl = Dk.Find<CtlContactsDuplicates>(frm);
                Assert.Equal(6, ctl.Items.Count);
                int iBob = Enumerable.Range(0, ctl.Items.Count).First(i => ctl.Items[i].ToString() == "Bob Green");
                ctl.ClickMerge += (o, g) => Contacts.MergeGroupBehindCheck(g);

                Assert.True(Contacts.ClickRefused(ctl, iBob, "rcMergeButton"));
                Assert.Equal(10, f.Items.Count);
                // the list drops the merged duplicate; Mary's group stays whole
                Assert.Equal(5, ctl.Items.Count);
                Assert.Equal(1, Wizard.fp.oFoundGroups.Selectable4ProcessingCount(false));
            }
        }

        [Fact]
        public void Job6_ADismissedGroupComesBackDismissedUntilOneOfItsItemsChanges()
        {
            RDOSession s = Contacts.Profile();
            RDOFolder f = Contacts.Start(s);
            Assert.True(Wizard.DR.Search(new WizardDRTests.NoProgress()));
            using (FormMergeContacts frm = new FormMergeContacts())
            {
                frm.Show();
                CtlContactsDuplicates ctl = Dk.Find<CtlContactsDuplicates>(frm);
                // the free state refuses the Dismiss button
                Assert.True(Contacts.ClickRefused(ctl, 0, "rcDismissButton"));
                Assert.Equal(6, ctl.Items.Count);
            }
            // behind the check
            CFoundGroup bob = Dk.Groups().Single(g => ((RDOContactItem)Contacts.Open(g.Original)).FirstName == "Bob");
            Assert.True(bob.DismissGroup());

            Contacts.Start(s);
            Assert.True(Wizard.DR.Search(new WizardDRTests.NoProgress()));
            Assert.Equal(new[] { EFoundGroupResult.Dismissed, EFoundGroupResult.None }, Dk.Groups().Select(g => g.GetGroupResult()).OrderBy(r => r != EFoundGroupResult.Dismissed).ToArray());
            Assert.Equal(1, Wizard.fp.Stats.DuplicatesDismissed);
            Assert.Equal(1, Wizard.fp.Stats.Duplicates);

            RDOContactItem c = Contacts.Find(f, "Bob Green");
            c.Department = "Sales";
            c.Save();
            Contacts.Start(s);
            Assert.True(Wizard.DR.Search(new WizardDRTests.NoProgress()));
            Assert.All(Dk.Groups(), g => Assert.Equal(EFoundGroupResult.None, g.GetGroupResult()));
            Assert.Equal(2, Wizard.fp.Stats.Duplicates);
        }

        [Fact]
        public void DLMembers_RepeatedAddressesIgnoreCaseAndSkipListsAndUnknown_AListChangedSinceTheSearchIsSearchedAgain()
        {
            RDOSession s = TestEnv.Profile("<folder name=\"Contacts\" class=\"IPF.Contact\"><item class=\"IPM.DistList\"><prop name=\"Subject\">All</prop>" +
                "<member name=\"A\" address=\"a@x.com\"/><member name=\"A2\" address=\"A@X.COM\"/><member name=\"Sub\" address=\"sub@x.com\" list=\"true\"/>" +
                "<member name=\"Sub\" address=\"sub@x.com\" list=\"true\"/><member name=\"U\" address=\"Unknown\"/><member name=\"U\" address=\"Unknown\"/>" +
                "<member name=\"B\" address=\"b@x.com\"/></item></folder>");
            RDOFolder f = Contacts.Start(s);
            Assert.True(Wizard.DR.Search(new WizardDRTests.NoProgress()));
            Assert.Equal(1, Wizard.fp.StatsDL_cMembersDuplicates);

            // the user removes "a@x.com" after the search: "A@X.COM" is no repeat any more and stays
            RDODistListItem dl = (RDODistListItem)f.Items[1];
            dl.RemoveMember(1);
            dl.Save();
            Contacts.KillDLMembers();
            dl = (RDODistListItem)f.Items[1];
            Assert.Equal(new[] { "A@X.COM", "sub@x.com", "sub@x.com", "Unknown", "Unknown", "b@x.com" }, Enumerable.Range(1, dl.MemberCount).Select(i => dl.GetMember(i).Address));
            Assert.Equal(0, Wizard.fp.StatsDL_cMembersDuplicates);
        }
    }

    /// <summary>
    /// Shared by the contact tests: the contacts folder (duplicates, a list with a repeated member,
    /// two junks, two pairs of similar contacts), wizard 2 set up as RunWizardEx_ and its welcome
    /// page leave it, and what the licence check guards.
    /// </summary>
    static class Contacts
    {
        public static string Contact(string sFirst, string sLast, string sMore)
        {
            return "<item><prop name=\"FirstName\">" + sFirst + "</prop><prop name=\"LastName\">" + sLast + "</prop><prop name=\"FullName\">" + sFirst + " " + sLast +
                "</prop><prop name=\"FileAs\">" + sLast + ", " + sFirst + "</prop><prop name=\"LastModificationTime\">2024-01-01T10:00:00</prop>" + sMore + "</item>";
        }

        static string P(string sName, string sValue)
        {
            return "<prop name=\"" + sName + "\">" + sValue + "</prop>";
        }

        public static readonly string Folder = "<folder name=\"Contacts\" class=\"IPF.Contact\">" +
            Contact("Mary", "Brown", P("Email1Address", "mary@brown.com") + P("BusinessTelephoneNumber", "+1 555 100 2000") + P("CompanyName", "Brown Inc")) +
            Contact("Mary", "Brown", P("Email1Address", "mary@brown.com") + P("BusinessTelephoneNumber", "+1 555 100 2000") + P("CompanyName", "Brown Inc")) +
            Contact("Bob", "Green", P("Email1Address", "bob@green.com") + P("CompanyName", "Green Co")) +
            Contact("Bob", "Green", P("Email1Address", "bob@green.com") + P("JobTitle", "Director") + P("MobileTelephoneNumber", "555 777 8888")) +
            Contact("Jon", "Smith", P("Email1Address", "jsmith@example.com") + P("CompanyName", "Acme")) +
            Contact("John", "Smith", P("Email1Address", "jsmith@example.com") + P("JobTitle", "Manager")) +
            Contact("Anna", "Lee", P("BusinessTelephoneNumber", "+44 20 7946 0018") + P("CompanyName", "Lee Ltd")) +
            Contact("Ana", "Lee", P("BusinessTelephoneNumber", "+44 20 7946 0018") + P("HomeAddressCity", "London")) +
            "<item>" + P("Email1Address", "junk1@spam.com") + "</item>" +
            "<item>" + P("MobileTelephoneNumber", "555 000 1111") + "</item>" +
            "<item class=\"IPM.DistList\">" + P("Subject", "Team") + "<member name=\"Mary Brown\" address=\"mary@brown.com\"/>" +
            "<member name=\"Bob Green\" address=\"bob@green.com\"/><member name=\"Mary Brown\" address=\"mary@brown.com\"/></item></folder>";

        public static RDOSession Profile()
        {
            return TestEnv.Profile(Folder);
        }

        /// <summary>Wizard 2 over the Contacts folder (WizardDRTests.Start).</summary>
        public static RDOFolder Start(RDOSession s, EWizardMode nMode = EWizardMode.Normal)
        {
            return WizardDRTests.Start(s, "Contacts", EWizard.FormWizard2, nMode);
        }

        public static RDOMail[] Items(RDOFolder f)
        {
            return Enumerable.Range(1, f.Items.Count).Select(i => f.Items[i]).ToArray();
        }

        /// <summary>The contacts' full names and the lists' subjects.</summary>
        public static string[] Names(RDOFolder f)
        {
            return Items(f).Select(i => i is RDOContactItem ? ((RDOContactItem)i).FullName ?? "" : i.Subject).ToArray();
        }

        public static RDOContactItem Find(RDOFolder f, string sFullName)
        {
            return (RDOContactItem)Items(f).First(i => i is RDOContactItem && ((RDOContactItem)i).FullName == sFullName);
        }

        public static RDOMail Open(CFoundItem item)
        {
            return Wizard.fp.RdoSession.GetMessageFromID(item.EntryID, item.StoreID);
        }

        /// <summary>
        /// What Wizard.DR.Process_ does behind its licence check for one contact group in the DR
        /// mode: identical duplicates to Deleted Items, the others merged into the original
        /// (Tools.MergeEx), the original's backup kept when it changed.
        /// </summary>
        public static void MergeGroupBehindCheck(CFoundGroup g)
        {
            var opt = Wizard.Tools.TMergeExOptions.DR(false);
            var di = new Wizard.TDeleteItem();
            RDOFolder backup = null;
            RDOMail orig = Open(g.Original), backupOrig = null;
            bool bInBackup = false, bChanged = false, bDeleted = false;
            for (int i = 0; i < g.Duplicates.Count; i++)
            {
                CFoundItem d = g.Duplicates[i];
                RDOMail dup = Open(d);
                string s = "";
                Wizard.EMergeItemsExDuplicateResult r = Wizard.EMergeItemsExDuplicateResult.Deleted;
                if (IdenticalDR.IsIdenticalItems(orig, dup, rdoItemType.olContactItem, ref s))
                    Assert.True(Wizard.Tools.DeleteItem(dup, d.StoreID, di));
                else
                    bChanged |= Wizard.Tools.MergeEx(rdoItemType.olContactItem, opt, ref orig, ref dup, g.Original.EntryID, g.Original.StoreID, d.EntryID, d.StoreID,
                        true, di, ref backup, ref backupOrig, ref bInBackup, out r, out s) == Wizard.EMergeItemsExResult.OriginalChanged;
                bDeleted |= r == Wizard.EMergeItemsExDuplicateResult.Deleted;
                d.Result = EFoundItemResult.Processed;
            }
            Wizard.Tools.DeleteBackupedOriginal(ref backupOrig, g.Original.StoreID, di, opt.BackupFolder, bChanged, bDeleted, bInBackup);
        }

        /// <summary>What Wizard.DR.Process_ runs first behind its licence check: DL_KillDuplicates for each list found.</summary>
        public static void KillDLMembers()
        {
            MethodInfo m = typeof(Wizard.DR).GetMethod("DL_KillDuplicates", BindingFlags.NonPublic | BindingFlags.Static, null,
                new[] { typeof(IWizardProgress), typeof(CFoundDL), typeof(Wizard.TDeleteItem) }, null);
            for (int i = 0; i < Wizard.fp.oFoundDLs.Count; i++)
                m.Invoke(null, new object[] { new WizardDRTests.NoProgress(), Wizard.fp.oFoundDLs[i], new Wizard.TDeleteItem() });
        }

        /// <summary>
        /// Clicks a button of a row of the list as the mouse does (button down and up in the list's
        /// window procedure); true when the free-version dialog came up and was closed.
        /// </summary>
        public static bool ClickRefused(CtlContactsDuplicates ctl, int iItem, string sButton)
        {
            object metrics = typeof(CtlContactsDuplicates).GetMethod("GetItemMetrics", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(ctl, new object[] { iItem, null, false });
            bool bRefused = false;
            using (Dk.Answer(frm => frm is FormFreeVersionWarning && (bRefused = true)))
            {
                Dk.MouseClick(ctl, (System.Drawing.Rectangle)metrics.GetType().GetField(sButton).GetValue(metrics));
                Application.DoEvents();
            }
            return bRefused;
        }
    }
}
