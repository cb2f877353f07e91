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
    public class WizardDRTests : System.IDisposable
    {
        public void Dispose()
        {
            Wizard.fp.nMode = EWizardMode.Normal;
            Wizard.fp.bSilentMode = false;
        }

        /// <summary>Stands for the wizard's progress page; counts how the found groups were kept up to date.</summary>
        internal class NoProgress : IWizardProgressEx
        {
            public int cUpdated, cReloaded;
            public Form GetWizard() { return null; }
            public void Pause() { }
            public void Resume() { }
            public void Init() { }
            public void OnChange() { }
            public void OnItemProcessed(string itemKey, string groupKey) { }
            public bool NeedsRedraw() { return false; }
            public void DoEvents(int nMaxInterval) { }
            public void OnFoundGroupsUpdated(System.Collections.Generic.List<TSearchBuildChange> lstChanges) { cUpdated++; }
            public void OnFoundGroupsReloaded() { cReloaded++; }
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

        /// <summary>
        /// Wizard.fp as RunWizardEx_ and the welcome page set it up for the wizard over one folder,
        /// then DR.Init with the folder's template (changed by tweak).
        /// </summary>
        internal static RDOFolder Start(RDOSession s, string sFolder, EWizard eWizard, EWizardMode nMode, System.Action<CProfile> tweak = null)
        {
            RDOFolder f = TestEnv.Folder(s, sFolder);
            Wizard.fp.RdoSession = s;
            Wizard.fp.eWizard = eWizard;
            Wizard.fp.nMode = nMode;
            Wizard.fp.oFolder = f;
            Wizard.fp.Progress_iSearch = 1;
            Wizard.fp.Progress_iFolder = -1;
            Wizard.fp.Debug_bLeaveDuplicates = false;
            Wizard.fp.Debug_bDontSkipDimissed = false;
            CProfile profile = Globals.ProfileTemplates.CreateFolderProfile(f);
            if (tweak != null)
                tweak(profile);
            Assert.True(Wizard.DR.Init(profile));
            return f;
        }

        /// <summary>Wizard 1 (Start), then DR.Search.</summary>
        internal static RDOFolder Search(RDOSession s, string sFolder, EWizardMode nMode, NoProgress progress = null, System.Action<CProfile> tweak = null)
        {
            RDOFolder f = Start(s, sFolder, EWizard.FormWizard, nMode, tweak);
            Assert.True(Wizard.DR.Search(progress ?? new NoProgress()));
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

        /// <summary>The folder's appointments as "subject location", contacts as "suffix email1 email2 mobile".</summary>
        static string[] Items(RDOFolder f)
        {
            return Enumerable.Range(1, f.Items.Count).Select(i => f.Items[i]).Select(m => m is RDOContactItem
                ? ((RDOContactItem)m).Suffix + " " + ((RDOContactItem)m).Email1Address + " " + ((RDOContactItem)m).Email2Address + " " + ((RDOContactItem)m).MobileTelephoneNumber
                : m.Subject + " " + ((RDOAppointmentItem)m).Location).OrderBy(x => x).ToArray();
        }

        [Fact]
        public void Job3_CalendarDuplicatesDeletedMergedConflictsCounted()
        {
            RDOFolder f = Search(TestEnv.Profile(Calendar), "Calendar", EWizardMode.Normal);
            Assert.Equal(3, Wizard.fp.oFoundGroups.Count);
            Assert.Equal(3, Wizard.fp.Stats.Duplicates);

            // free state: Process stops at the licence check and keeps every item
            Wizard.DR.Process(new NoProgress());
            Assert.Equal(7, f.Items.Count);

            Assert.Equal(new[] { 1, 1, 1 }, ProcessBehindCheck());
            Assert.Equal(new[] { "Dentist ", "Lunch Cafe", "Meeting Room 1", "Review Room 2", "Review Room 2" }, Items(f));
            // the identical Meeting, the merged Lunch and the backup of Lunch's original
            Assert.Equal(new[] { "Lunch ", "Lunch Cafe", "Meeting Room 1" }, Items(TestEnv.Folder(Wizard.fp.RdoSession, "Deleted Items")));
        }

        [Fact]
        public void Job7_WelcomeWarnsBeforeMergeConflictsAndNoStays()
        {
            // behind RunWizard's licence check: the welcome page of a Merge Conflicts run
            RDOSession s = TestEnv.Profile("<folder name=\"Contacts\" class=\"IPF.Contact\"/>");
            Wizard.fp.RdoSession = s;
            Wizard.fp.nMode = EWizardMode.MergeConflicts;
            Wizard.fp.bSilentMode = false;
            Wizard.fp.oFolder = TestEnv.Folder(s, "Contacts");
            using (FormWizard w = new FormWizard(null, "welcome"))
            {
                w.Show();
                // Next closes the modal FormMergeWarning (No) and gives its text
                Assert.StartsWith("Merge Conflicts also merges", Dk.Next(w));
                Assert.Equal("welcome", w.CurrentPage.Key);
            }
            Wizard.fp.nMode = EWizardMode.Normal;
        }

        [Fact]
        public void Job7_MergeConflictsMergesAndMovesDuplicatesToBackupFolder()
        {
            const string Contacts = "<folder name=\"Contacts\" class=\"IPF.Contact\">" +
                "<item><prop name=\"FirstName\">John</prop><prop name=\"LastName\">Smith</prop><prop name=\"Suffix\">Jr.</prop><prop name=\"Email1Address\">john@a.com</prop></item>" +
                "<item><prop name=\"FirstName\">John</prop><prop name=\"LastName\">Smith</prop><prop name=\"Suffix\">Sr.</prop><prop name=\"Email1Address\">john@b.com</prop><prop name=\"MobileTelephoneNumber\">222</prop></item>" +
                "<item><prop name=\"FirstName\">Mary</prop><prop name=\"LastName\">Major</prop></item></folder>";
            // the Normal mode counts the conflict (Suffix) and keeps both
            Search(TestEnv.Profile(Contacts), "Contacts", EWizardMode.Normal);
            Assert.Equal(new[] { 0, 0, 1 }, ProcessBehindCheck());
            Assert.Equal(3, TestEnv.Folder(Wizard.fp.RdoSession, "Contacts").Items.Count);

            // Merge Conflicts: the original takes what fits and keeps its Suffix
            RDOFolder f = Search(TestEnv.Profile(Contacts), "Contacts", EWizardMode.MergeConflicts);
            Assert.Equal(new[] { 0, 1, 0 }, ProcessBehindCheck());
            Assert.Equal(new[] { "   ", "Jr. john@a.com john@b.com 222" }, Items(f));
            // the duplicate and the backup of the original in Duplicate Issues\Backup\Contacts
            RDOFolder b = Wizard.Tools.GetBackupFolder(f);
            Assert.Equal("\\\\Personal Folders\\Duplicate Issues\\Backup\\Contacts", Globals.GetFolderPath(b));
            Assert.Equal(new[] { "Jr. john@a.com  ", "Sr. john@b.com  222" }, Items(b));
        }

        [Fact]
        public void Job3_UnsupportedFolderRefused()
        {
            // a silent run (behind CanBeFullySilent's licence check) given the store's root folder
            RDOSession s = TestEnv.Profile("");
            Wizard.fp.RdoSession = s;
            Wizard.fp.nMode = EWizardMode.Normal;
            Wizard.fp.bSilentMode = true;
            Wizard.fp.oFolder = s.Stores.DefaultStore.IPMRootFolder;
            Wizard.fp.eWizardResult = EWizardResult.Running;
            using (FormWizard w = new FormWizard(null, "welcome"))
            {
                w.Show();
                w.CurrentPage.OnWizardButtonClick(EWizardButton.wbNext);
                Application.DoEvents();
                Assert.Equal(EWizardResult.errUnsupportedFolder, Wizard.fp.eWizardResult);
            }
        }

        [Fact]
        public void Job17_TemplatePerFolderAndXmlRoundTrip()
        {
            RDOSession s = TestEnv.Profile("<folder name=\"Inbox\" class=\"IPF.Note\"><folder name=\"Sub\" class=\"IPF.Note\"/></folder>" +
                "<folder name=\"Sent Items\" class=\"IPF.Note\"><folder name=\"Old\" class=\"IPF.Note\"/></folder><folder name=\"Outbox\" class=\"IPF.Note\"/>" +
                "<folder name=\"Calendar\" class=\"IPF.Appointment\"/><folder name=\"Contacts\" class=\"IPF.Contact\"/><folder name=\"Notes\" class=\"IPF.StickyNote\"/>");
            System.Func<RDOFolder, CProfile> create = Globals.ProfileTemplates.CreateFolderProfile;
            RDOFolder inbox = TestEnv.Folder(s, "Inbox"), sent = TestEnv.Folder(s, "Sent Items");
            Assert.Equal(inbox.EntryID, create(inbox).Folders.First.EntryID);
            Assert.Equal(EPropsetDR.Mails_In, create(inbox).Searches[0].Propset);
            Assert.Equal(EPropsetDR.Mails_In, create(inbox.Folders.Item("Sub")).Searches[0].Propset);
            Assert.Equal(EPropsetDR.Mails_Out, create(sent).Searches[0].Propset);
            Assert.Equal(EPropsetDR.Mails_Out, create(sent.Folders.Item("Old")).Searches[0].Propset);
            Assert.Equal(EPropsetDR.Mails_Out, create(TestEnv.Folder(s, "Outbox")).Searches[0].Propset);
            CProfile cal = create(TestEnv.Folder(s, "Calendar"));
            Assert.Equal(new[] { EPropsetDR.Appointments_NonAlldaylike, EPropsetDR.Appointments_Alldaylike }, cal.Searches.Select(x => x.Propset.Value).ToArray());
            Assert.Equal(EProfileOriginalDefinition.Appointments, cal.OriginalDefinition);
            CProfile cont = create(TestEnv.Folder(s, "Contacts"));
            Assert.True(cont.SearchDL);
            Assert.Equal(PropsDR.GetExceptions(rdoItemType.olContactItem), cont.Exceptions);
            Assert.Equal(rdoItemType.olNoteItem, create(TestEnv.Folder(s, "Notes")).ItemType);
            Assert.Null(create(s.Stores.DefaultStore.IPMRootFolder));

            // a profile and the templates written to XML and read back write the same XML
            const EProfileXmlFlags f = EProfileXmlFlags.WriteHeader | EProfileXmlFlags.WriteCreateEntryID | EProfileXmlFlags.WriteFolder | EProfileXmlFlags.WriteSelected;
            cal.DayRange = 7;
            cal.ActionSettings.Categories.Add("Red");
            var doc = new System.Xml.XmlDocument();
            System.Xml.XmlElement x = cal.ToXmlElement(doc, f);
            CProfile back = new CProfile();
            Assert.True(back.FromXmlElement(x, rdoItemType.olMailItem, EProfileXmlFlags.None));
            Assert.Equal(x.OuterXml, back.ToXmlElement(doc, f).OuterXml);
            var templates = new CProfileTemplates();
            Assert.True(templates.FromXmlDocument(Globals.ProfileTemplates.ToXmlDocument()));
            Assert.Equal(Globals.ProfileTemplates.ToXmlDocument().OuterXml, templates.ToXmlDocument().OuterXml);
        }
    }
}
