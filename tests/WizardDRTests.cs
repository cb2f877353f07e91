using System.Linq;
using System.Windows.Forms;
using Redemption;
using Xunit;

namespace DuplicateRemover.Tests
{
    /// <summary>
    /// Wizard 1 over one folder (jobs 3 and 7): the search through Wizard.DR, then the group loop
    /// that Wizard.DR.Process_ runs behind its licence check.
    /// </summary>
    public class WizardDRTests
    {
        /// <summary>Reports nothing; the wizard's progress page stands here.</summary>
        internal class NoProgress : IWizardProgress
        {
            public Form GetWizard() { return null; }
            public void Pause() { }
            public void Resume() { }
            public void Init() { }
            public void OnChange() { }
            public void OnItemProcessed(string itemKey, string groupKey) { }
            public bool NeedsRedraw() { return false; }
            public void DoEvents(int nMaxInterval) { }
        }

        const string Calendar =
            "<folder name=\"Calendar\" class=\"IPF.Appointment\">" +
            "<item><prop name=\"Subject\">Meeting</prop><prop name=\"Start\">2024-05-01T10:00:00</prop><prop name=\"Duration\">60</prop><prop name=\"Location\">Room 1</prop></item>" +
            "<item><prop name=\"Subject\">Meeting</prop><prop name=\"Start\">2024-05-01T10:00:00</prop><prop name=\"Duration\">60</prop><prop name=\"Location\">Room 1</prop></item>" +
            "<item><prop name=\"Subject\">Lunch</prop><prop name=\"Start\">2024-05-03T12:00:00</prop><prop name=\"Duration\">60</prop></item>" +
            "<item><prop name=\"Subject\">Lunch</prop><prop name=\"Start\">2024-05-03T12:00:00</prop><prop name=\"Duration\">60</prop><prop name=\"Location\">Cafe</prop><prop name=\"Body\">Bring cash</prop></item>" +
            "<item><prop name=\"Subject\">Review</prop><prop name=\"Start\">2024-05-02T09:00:00</prop><prop name=\"Duration\">60</prop><prop name=\"Location\">Room 2</prop></item>" +
            "<item><prop name=\"Subject\">Review</prop><prop name=\"Start\">2024-05-02T09:00:00</prop><prop name=\"Duration\">90</prop><prop name=\"Location\">Room 2</prop></item>" +
            "<item><prop name=\"Subject\">Dentist</prop><prop name=\"Start\">2024-05-04T08:00:00</prop><prop name=\"Duration\">60</prop></item>" +
            "</folder>";

        /// <summary>Wizard 1 as RunWizardEx_ and the welcome page set it up, then DR.Init and DR.Search.</summary>
        internal static RDOFolder Search(string sFolders, string sFolder, EWizardMode nMode)
        {
            RDOSession s = TestEnv.Profile(sFolders);
            RDOFolder f = TestEnv.Folder(s, sFolder);
            Wizard.fp.RdoSession = s;
            Wizard.fp.eWizard = EWizard.FormWizard;
            Wizard.fp.nMode = nMode;
            Wizard.fp.oFolder = f;
            Wizard.fp.Progress_iSearch = 1;
            Wizard.fp.Progress_iFolder = -1;
            Assert.True(Wizard.DR.Init(Globals.ProfileTemplates.CreateFolderProfile(f)));
            Assert.True(Wizard.DR.Search(new NoProgress()));
            return f;
        }

        /// <summary>
        /// The group loop of Wizard.DR.Process_ behind its licence check, for groups of one
        /// duplicate: identical duplicates deleted (or moved to the backup folder), the others
        /// merged by Tools.MergeEx, the original's backup kept or dropped. Returns the counts the
        /// loop adds to Stats: deleted, merged, conflicts.
        /// </summary>
        internal static int[] ProcessBehindCheck()
        {
            var opt = Wizard.Tools.TMergeExOptions.DR(Wizard.fp.nMode == EWizardMode.MergeConflicts);
            var di = new Wizard.TDeleteItem();
            RDOFolder backup = null;
            int[] n = new int[3];
            for (int g = 0; g < Wizard.fp.oFoundGroups.Count; g++)
            {
                CFoundItem o = Wizard.fp.oFoundGroups[g].Original, d = Wizard.fp.oFoundGroups[g].Duplicates[0];
                RDOMail orig = Wizard.fp.RdoSession.GetMessageFromID(o.EntryID, o.StoreID), dup = Wizard.fp.RdoSession.GetMessageFromID(d.EntryID, d.StoreID), backupOrig = null;
                string s = "";
                bool bInBackup = false;
                if (IdenticalDR.IsIdenticalItems(orig, dup, Wizard.fp.oProfile.ItemType, ref s))
                {
                    Assert.True(opt.BackupFolder == Wizard.Tools.EMergeBackupFolder.DeletedItems ? Wizard.Tools.DeleteItem(dup, d.StoreID, di)
                        : Wizard.Tools.DeleteItem2BackupFolderOrDI(dup, ref backup, d.StoreID, di));
                    n[0]++;
                    continue;
                }
                Wizard.EMergeItemsExDuplicateResult r;
                var e = Wizard.Tools.MergeEx(Wizard.fp.oProfile.ItemType, opt, ref orig, ref dup, o.EntryID, o.StoreID, d.EntryID, d.StoreID,
                    true, di, ref backup, ref backupOrig, ref bInBackup, out r, out s);
                n[e == Wizard.EMergeItemsExResult.OriginalChanged ? 1 : e == Wizard.EMergeItemsExResult.Conflict ? 2 : 0]++;
                Wizard.Tools.DeleteBackupedOriginal(ref backupOrig, o.StoreID, di, opt.BackupFolder,
                    e == Wizard.EMergeItemsExResult.OriginalChanged, r == Wizard.EMergeItemsExDuplicateResult.Deleted, bInBackup);
            }
            return n;
        }

        static string[] Items(RDOSession s, string sFolder)
        {
            RDOFolder f = sFolder.Contains("\\") ? Wizard.Tools.GetBackupFolder(TestEnv.Folder(s, sFolder.Split('\\')[1])) : TestEnv.Folder(s, sFolder);
            return Enumerable.Range(1, f.Items.Count).Select(i => f.Items[i]).Select(m => m is RDOContactItem
                ? ((RDOContactItem)m).Suffix + " " + ((RDOContactItem)m).Email1Address + " " + ((RDOContactItem)m).Email2Address + " " + ((RDOContactItem)m).MobileTelephoneNumber
                : m.Subject + " " + ((RDOAppointmentItem)m).Location).OrderBy(x => x).ToArray();
        }

        [Fact]
        public void Job3_CalendarDuplicatesDeletedMergedConflictsCounted()
        {
            RDOFolder f = Search(Calendar, "Calendar", EWizardMode.Normal);
            Assert.Equal(3, Wizard.fp.oFoundGroups.Count);
            Assert.Equal(3, Wizard.fp.Stats.Duplicates);

            // free state: Process stops at the licence check and keeps every item
            Wizard.DR.Process(new NoProgress());
            Assert.Equal(7, f.Items.Count);

            Assert.Equal(new[] { 1, 1, 1 }, ProcessBehindCheck());
            Assert.Equal(new[] { "Dentist ", "Lunch Cafe", "Meeting Room 1", "Review Room 2", "Review Room 2" }, Items(Wizard.fp.RdoSession, "Calendar"));
            // the identical Meeting, the merged Lunch and the backup of Lunch's original
            Assert.Equal(new[] { "Lunch ", "Lunch Cafe", "Meeting Room 1" }, Items(Wizard.fp.RdoSession, "Deleted Items"));
        }

        [Fact]
        public void Job7_MergeConflictsMergesAndMovesDuplicatesToBackupFolder()
        {
            const string Contacts = "<folder name=\"Contacts\" class=\"IPF.Contact\">" +
                "<item><prop name=\"FirstName\">John</prop><prop name=\"LastName\">Smith</prop><prop name=\"Suffix\">Jr.</prop><prop name=\"Email1Address\">john@a.com</prop></item>" +
                "<item><prop name=\"FirstName\">John</prop><prop name=\"LastName\">Smith</prop><prop name=\"Suffix\">Sr.</prop><prop name=\"Email1Address\">john@b.com</prop><prop name=\"MobileTelephoneNumber\">222</prop></item>" +
                "<item><prop name=\"FirstName\">Mary</prop><prop name=\"LastName\">Major</prop></item></folder>";
            // the Normal mode counts the conflict (Suffix) and keeps both
            Search(Contacts, "Contacts", EWizardMode.Normal);
            Assert.Equal(new[] { 0, 0, 1 }, ProcessBehindCheck());
            Assert.Equal(3, TestEnv.Folder(Wizard.fp.RdoSession, "Contacts").Items.Count);

            Search(Contacts, "Contacts", EWizardMode.MergeConflicts);
            Assert.Equal(new[] { 0, 1, 0 }, ProcessBehindCheck());
            Assert.Equal(new[] { "Jr. john@a.com john@b.com 222" }, Items(Wizard.fp.RdoSession, "Contacts").Where(x => x.Contains("Jr.")));
            // the duplicate and the backup of the original
            Assert.Equal(new[] { "Jr. john@a.com  ", "Sr. john@b.com  222" }, Items(Wizard.fp.RdoSession, "Duplicate Issues\\Contacts"));
        }
    }
}
