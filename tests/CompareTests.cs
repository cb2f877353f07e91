using System.Linq;
using Redemption;
using Xunit;

namespace DuplicateRemover.Tests
{
    /// <summary>
    /// The duplicate search through CCompareLib as Wizard.DR.Search runs it: propsets, original
    /// rule, exceptions, and the groups kept up to date from the build changes.
    /// </summary>
    public class CompareTests
    {
        /// <summary>An item with the given entry ID (hex digits, as MAPI's).</summary>
        static string Item(string sId, string sProps)
        {
            // The ID goes into the attribute as given, so it must hold no quote or angle bracket.
            return "<item entryid=\"" + sId + "\">" + sProps + "</item>";
        }

        /// <summary>The found groups as "original:duplicate,duplicate".</summary>
        static string[] Groups()
        {
            // Reads the groups of whatever search ran last through Wizard.fp, not of a search
            // passed in.
            CFoundGroups g = Wizard.fp.oFoundGroups;
            // Groups are sorted so the assertions don't hang on the order they are found in; the
            // duplicates inside a group keep their order.
            return Enumerable.Range(0, g.Count).Select(i => g[i].Original.EntryID + ":" +
                string.Join(",", Enumerable.Range(0, g[i].Duplicates.Count).Select(j => g[i].Duplicates[j].EntryID))).OrderBy(x => x).ToArray();
        }

        [Fact]
        public void ContactsTwoPairsAndLoneGiveTwoGroupsUpdatedByBuildChanges()
        {
            const string john = "<prop name=\"FirstName\">John</prop><prop name=\"LastName\">Smith</prop><prop name=\"Email1Address\">j@x.com</prop>";
            const string ann = "<prop name=\"FirstName\">Ann</prop><prop name=\"LastName\">Lee</prop>";
            // A1/A2 and B1/B2 are the two pairs, and C1 has no twin so it forms no group; A2 holds
            // two fields more than A1.
            RDOSession s = TestEnv.Profile("<folder name=\"Contacts\" class=\"IPF.Contact\">" + Item("A1", john) + Item("B1", ann) +
                Item("A2", john + "<prop name=\"CompanyName\">Acme</prop><prop name=\"BusinessTelephoneNumber\">111</prop>") +
                Item("C1", "<prop name=\"FirstName\">Mary</prop><prop name=\"LastName\">Major</prop>") + Item("B2", ann) + "</folder>");
            var progress = new WizardDRTests.NoProgress();
            // the template's rule: the first found is the original
            WizardDRTests.Search(s, "Contacts", EWizardMode.Normal, progress);
            // Under the first-found rule A1 and B1 are the originals because they come before
            // their twins in the folder.
            Assert.Equal(new[] { "A1:A2", "B1:B2" }, Groups());
            Assert.Equal(2, progress.cUpdated);

            // the most filled contact takes over as the original: the build reports the change
            progress = new WizardDRTests.NoProgress();
            // The same session is searched again, and only the original rule is changed through
            // the profile callback.
            WizardDRTests.Search(s, "Contacts", EWizardMode.Normal, progress, p => p.OriginalDefinition = EProfileOriginalDefinition.MostFilled);
            // A2 is more filled than A1, so the two swap; B1 and B2 are equal, so B1 stays the
            // original.
            Assert.Equal(new[] { "A2:A1", "B1:B2" }, Groups());
            // No reload is counted: the changed groups came through as updates.
            Assert.Equal(0, progress.cReloaded);
        }

        [Fact]
        public void AppointmentsAndMailsBySearchesOfTheirOwn()
        {
            // These two strings stop inside the Start value, and each Item call below finishes the
            // time or the day.
            const string standup = "<prop name=\"Subject\">Standup</prop><prop name=\"Duration\">15</prop><prop name=\"Start\">2024-05-06T";
            const string holiday = "<prop name=\"Subject\">Holiday</prop><prop name=\"AllDayEvent\">true</prop><prop name=\"Duration\">1440</prop><prop name=\"Start\">2024-05-";
            const string report = "<prop name=\"Subject\">Report</prop><prop name=\"SentOn\">2024-05-02T10:00:00</prop><prop name=\"SenderEmailAddress\">me@x.com</prop>";
            const string hello = "<prop name=\"Subject\">Hello</prop><prop name=\"SentOn\">2024-05-01T10:00:00</prop><prop name=\"SenderEmailAddress\">";
            RDOSession s = TestEnv.Profile("<folder name=\"Calendar\" class=\"IPF.Appointment\">" +
                Item("D1", standup + "09:00:00</prop>") + Item("D2", standup + "09:00:00</prop>") + Item("D3", standup + "10:00:00</prop>") +
                Item("E1", holiday + "07T00:00:00</prop>") + Item("E2", holiday + "07T00:00:00</prop>") + Item("E3", holiday + "08T00:00:00</prop>") + "</folder>" +
                "<folder name=\"Inbox\" class=\"IPF.Note\">" + Item("F1", hello + "ann@x.com</prop>") + Item("F2", hello + "ann@x.com</prop>") + Item("F3", hello + "bob@x.com</prop>") + "</folder>" +
                "<folder name=\"Sent Items\" class=\"IPF.Note\">" + Item("C1", report + "<recipient type=\"1\" name=\"X\" address=\"x@x.com\"/>") +
                Item("C2", report + "<recipient type=\"1\" name=\"X\" address=\"x@x.com\"/>") + Item("C3", report + "<recipient type=\"1\" name=\"Y\" address=\"y@x.com\"/>") + "</folder>");
            // appointments: the timed ones by their start, then the all-day ones by their day
            WizardDRTests.Search(s, "Calendar", EWizardMode.Normal);
            // D3 starts an hour later, and the all-day items are not grouped by this first search.
            Assert.Equal(new[] { "D1:D2" }, Groups());
            // The all-day pair shows only after IncSearch and a new Search; E3 falls on another
            // day.
            Assert.True(Wizard.DR.IncSearch(new WizardDRTests.NoProgress()));
            Assert.True(Wizard.DR.Search(new WizardDRTests.NoProgress()));
            Assert.Equal(new[] { "E1:E2" }, Groups());
            // received mails by their senders, sent mails by their recipients
            WizardDRTests.Search(s, "Inbox", EWizardMode.Normal);
            // F3 has another sender.
            Assert.Equal(new[] { "F1:F2" }, Groups());
            WizardDRTests.Search(s, "Sent Items", EWizardMode.Normal);
            // C3 has another recipient.
            Assert.Equal(new[] { "C1:C2" }, Groups());
        }

        [Fact]
        public void CompanyContactKeptApartFromPersonByException()
        {
            RDOSession s = TestEnv.Profile("<folder name=\"Contacts\" class=\"IPF.Contact\">" +
                Item("CA", "<prop name=\"CompanyName\">Acme</prop><prop name=\"Email1Address\">info@acme.com</prop>") +
                Item("CB", "<prop name=\"FirstName\">John</prop><prop name=\"LastName\">Smith</prop><prop name=\"CompanyName\">Acme</prop><prop name=\"Email1Address\">info@acme.com</prop>") + "</folder>");
            WizardDRTests.Search(s, "Contacts", EWizardMode.Normal);
            // CA and CB share company and email, but the company-contact exception keeps the
            // company entry apart from the person.
            Assert.Empty(Groups());
            // The exception is dropped only for this search, through the profile callback.
            WizardDRTests.Search(s, "Contacts", EWizardMode.Normal, null, p => p.Exceptions.Remove(ECompareLibException.ContCompanyContact));
            Assert.Equal(new[] { "CA:CB" }, Groups());
        }
    }
}
