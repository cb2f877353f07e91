using System.IO;
using System.Linq;
using Redemption;
using Xunit;

namespace DuplicateRemover.Tests
{
    /// <summary>
    /// MergeDR.Merge as Wizard.Tools.MergeEx calls it behind the licence check: the duplicate
    /// (second item) merged into the original (first item).
    /// </summary>
    public class MergeTests
    {
        /// <summary>The items of a new folder of the class, in the wizard's session (the attachment merge uses it).</summary>
        static RDOMail[] Items(string sClass, string sItems)
        {
            RDOSession s = TestEnv.Profile("<folder name=\"F\" class=\"" + sClass + "\">" + sItems + "</folder>");
            // The attachment merge takes its session from Wizard.fp.RdoSession, so the test
            // profile's session has to be set there before any Merge call.
            Wizard.fp.RdoSession = s;
            RDOFolder f = TestEnv.Folder(s, "F");
            // RDO item collections are 1-based, so the range runs from 1 to Count and not from 0.
            return Enumerable.Range(1, f.Items.Count).Select(i => f.Items[i]).ToArray();
        }

        const string John = "<prop name=\"FirstName\">John</prop><prop name=\"LastName\">Smith</prop>";

        [Fact]
        public void ContactsWithOtherPhonesAndEmailsMergedWithNothingLost()
        {
            RDOMail[] c = Items("IPF.Contact",
                "<item>" + John + "<prop name=\"Email1Address\">j@a.com</prop><prop name=\"BusinessTelephoneNumber\">111</prop></item>" +
                "<item>" + John + "<prop name=\"Email1Address\">j@b.com</prop><prop name=\"BusinessTelephoneNumber\">222</prop><prop name=\"MobileTelephoneNumber\">333</prop></item>");
            string sKeys;
            // The first item is the original and takes what it lacks from the second, which stays
            // as it was.
            Assert.Equal(EMergeItemsResult.mirOK, MergeDR.Merge(c[0], c[1], EMergeItemsMode.Merge, rdoItemType.olContactItem, out sKeys));
            // The item is saved and read again by its EntryID, so the asserts check what was
            // stored and not only what is held in memory.
            c[0].Save();
            RDOContactItem o = (RDOContactItem)Wizard.fp.RdoSession.GetMessageFromID(c[0].EntryID);
            // Which email slot a merged address lands in is not fixed, so empty slots are dropped
            // and the rest sorted; only the set of values is checked.
            Assert.Equal(new[] { "j@a.com", "j@b.com" }, new[] { o.Email1Address, o.Email2Address, o.Email3Address }.Where(x => !string.IsNullOrEmpty(x)).OrderBy(x => x));
            Assert.Equal(new[] { "111", "222", "333" }, new[] { o.BusinessTelephoneNumber, o.Business2TelephoneNumber, o.MobileTelephoneNumber, o.HomeTelephoneNumber, o.OtherTelephoneNumber }
                .Where(x => !string.IsNullOrEmpty(x)).OrderBy(x => x));
            // the merge log names the pair, what was merged and the result
            Assert.StartsWith("Merge(Merge): original", MergeDR.g_sLastMergeLog);
            Assert.Contains("j@b.com", MergeDR.g_sLastMergeLog);
            Assert.EndsWith("Result(Merge) = mirOK", MergeDR.g_sLastMergeLog);
        }

        [Fact]
        public void ConflictDetectedOnlyAndNotWritten()
        {
            RDOMail[] c = Items("IPF.Contact",
                "<item>" + John + "<prop name=\"Suffix\">Jr.</prop></item>" +
                "<item>" + John + "<prop name=\"Suffix\">Sr.</prop><prop name=\"Email1Address\">j@b.com</prop></item>");
            string sKeys;
            // DetectOnly only reports. The differing Suffix comes back in sKeys as
            // "Contact.Suffix", and nothing is written: the Suffix stays "Jr." and the duplicate's
            // Email1Address is not copied either.
            Assert.Equal(EMergeItemsResult.mirConflict, MergeDR.Merge(c[0], c[1], EMergeItemsMode.DetectOnly, rdoItemType.olContactItem, out sKeys));
            Assert.Equal("Contact.Suffix", sKeys);
            Assert.Equal("Jr.", ((RDOContactItem)c[0]).Suffix);
            Assert.True(string.IsNullOrEmpty(((RDOContactItem)c[0]).Email1Address));
        }

        [Fact]
        public void AppointmentsAndTasksMerged()
        {
            const string lunch = "<prop name=\"Subject\">Lunch</prop><prop name=\"Start\">2024-05-03T12:00:00</prop><prop name=\"Duration\">60</prop>";
            RDOMail[] a = Items("IPF.Appointment", "<item>" + lunch + "</item><item>" + lunch + "<prop name=\"Location\">Cafe</prop><prop name=\"Body\">Bring cash</prop></item>");
            string sKeys;
            Assert.Equal(EMergeItemsResult.mirOK, MergeDR.Merge(a[0], a[1], EMergeItemsMode.Merge, rdoItemType.olAppointmentItem, out sKeys));
            Assert.Equal("Cafe", ((RDOAppointmentItem)a[0]).Location);
            Assert.Equal("Bring cash", a[0].Body.Trim());
            // nothing left to take
            Assert.Equal(EMergeItemsResult.mirNone, MergeDR.Merge(a[0], a[1], EMergeItemsMode.Merge, rdoItemType.olAppointmentItem, out sKeys));

            const string task = "<prop name=\"Subject\">Call mom</prop><prop name=\"StartDate\">2024-05-02T00:00:00</prop><prop name=\"DueDate\">2024-05-06T00:00:00</prop>";
            RDOMail[] t = Items("IPF.Task", "<item>" + task + "<prop name=\"Categories\"><v>Family</v></prop></item>" +
                "<item>" + task + "<prop name=\"Body\">Sunday</prop><prop name=\"Categories\"><v>Phone</v></prop></item>");
            Assert.Equal(EMergeItemsResult.mirOK, MergeDR.Merge(t[0], t[1], EMergeItemsMode.Merge, rdoItemType.olTaskItem, out sKeys));
            Assert.Equal("Sunday", t[0].Body.Trim());
            // Categories are joined, not replaced: the original keeps "Family" and gains "Phone".
            Assert.Contains("Phone", t[0].Categories);
            Assert.Contains("Family", t[0].Categories);
        }

        [Fact]
        public void TheReminderOfATaskInAnotherStoreIsTaken()
        {
            // the other store maps the reminder time to another named property id
            const string task = "<prop name=\"Subject\">Call mom</prop><prop name=\"DueDate\">2024-05-06T00:00:00</prop>";
            File.WriteAllText(Path.Combine(TestEnv.ProfilesDir, "stores2.xml"), "<profile name=\"stores2\">" +
                "<store name=\"Personal Folders\"><named id=\"0x8000\" guid=\"{00062008-0000-0000-C000-000000000046}\" lid=\"0x8502\"/>" +
                "<folder name=\"Top of Personal Folders\"><folder name=\"Tasks\" class=\"IPF.Task\"><item>" + task + "</item></folder></folder></store>" +
                "<store name=\"Archive\"><named id=\"0x8000\" guid=\"{00062003-0000-0000-C000-000000000046}\" lid=\"0x8102\"/>" +
                "<folder name=\"Top of Archive\"><folder name=\"Tasks\" class=\"IPF.Task\"><item>" + task +
                "<prop name=\"ReminderSet\">true</prop><prop name=\"ReminderTime\">2024-05-05T09:00:00</prop></item></folder></folder></store></profile>");
            // Init runs after stores2.xml is written, so the new profile file is in place when its
            // session is opened.
            TestEnv.Init();
            RDOSession s = Globals.Sessions.GetSession("stores2", true);
            // Stores are 1-based too. The task in the first store is the original, and the
            // archive's task, which holds the reminder, is the duplicate.
            RDOMail[] t = Enumerable.Range(1, 2).Select(i => s.Stores.Item(i).IPMRootFolder.Folders.Item("Tasks").Items[1]).ToArray();
            string sKeys;
            // The same id 0x8000 is bound to a different guid and lid in each store, so the
            // reminder only comes across if the merge resolves the named property per store.
            Assert.Equal(EMergeItemsResult.mirOK, MergeDR.Merge(t[0], t[1], EMergeItemsMode.Merge, rdoItemType.olTaskItem, out sKeys));
            Assert.True(t[0].ReminderSet);
            Assert.Equal(new System.DateTime(2024, 5, 5, 9, 0, 0), t[0].ReminderTime);
        }
    }
}
