/*
 * Runs the converter with format 12 on a store built in memory and checks the text databases it
 * writes. Documents reads one database file under out, named by a StringTable entry, and cuts it
 * into documents that the tests search for expected field lines. Mail and appointments land in one
 * database and contacts in another, and each document keeps its folder path. Each test disposes
 * its Driver when it is done.
 */
using System.IO;
using System.Linq;
using Bootstrap;
using Xunit;

namespace NorreRen.Tests
{
    public class NsfTests
    {
        /// <summary>The documents that a database of the Notes stand-in holds, one text each.</summary>
        private static string[] Documents(Driver driver, int nameId)
        {
            // The file name is "mailbox" followed by the table string for nameId, so 957 and 936
            // pick two different databases of one run.
            string database = File.ReadAllText(Path.Combine(driver.Root, "out", "mailbox" + StringTable.Get(nameId)));
            // Splitting on the "document\n" marker leaves the text before the first document as
            // the first piece, which Skip(1) drops; a database with no marker gives an empty
            // array.
            return database.Split(new[] { "document\n" }, System.StringSplitOptions.None).Skip(1).ToArray();
        }

        private static Driver RunOnStore(string store)
        {
            Driver driver = new Driver();
            driver.AddStore("mailbox.pst", store);
            // Runs the whole conversion with format code 12, writing under root/out; the out
            // folder is not made beforehand, so the run itself must create it for Documents to
            // read.
            driver.Run(12, Path.Combine(driver.Root, "out"));
            return driver;
        }

        [Fact]
        public void MailAppointmentsAndContactsBecomeMemosCalendarEntriesAndPersons()
        {
            using (Driver driver = RunOnStore(
                Driver.Folder("Inbox", "IPF.Note", Driver.Message("IPM.Note", "Subject", "Budget", "From", "Ann Lee <ann@example.org>", "To", "bob@example.org",
                    "Date", "2026-03-05T09:07:00", "HtmlBody", "<p>HTML body</p>", "attachment", "notes.txt")) +
                Driver.Folder("Contacts", "IPF.Contact", Driver.Message("IPM.Contact", "DisplayName", "Ann Lee", "GivenName", "Ann", "Surname", "Lee",
                    "MobileTelephoneNumber", "555-1", "Email1", "ann@example.org", "WorkCity", "Oslo", "HomeStreet", "1 Main St")) +
                Driver.Folder("Calendar", "IPF.Appointment", Driver.Message("IPM.Appointment", "Subject", "Review", "Location", "Room 2",
                    "StartDate", "2026-03-06T10:00:00", "EndDate", "2026-03-06T11:00:00", "Body", "Agenda"))))
            {
                // Mail and calendar items share this database in the order of their folders in the
                // store: the Inbox memo comes first and the Calendar entry second, while the
                // contact, whose folder lies between them, goes to the other database.
                string[] mail = Documents(driver, 957);
                Assert.Equal(2, mail.Length);
                Assert.Contains("  Form: Memo\n", mail[0]);
                // The memo's header fields are indented one level deeper than its Form line, and
                // the HTML body below is kept as markup.
                Assert.Contains("    Subject: Budget\n    SendTo: bob@example.org\n    From: Ann Lee <ann@example.org>\n", mail[0]);
                Assert.Contains("    <p>HTML body</p>", mail[0]);
                // The folder line records the full path inside the store, under Top of Personal
                // Folders, with backslash separators.
                Assert.Contains("  PostedDate: 2026-03-05T09:07:00\n  Attachment: notes.txt\n  folder: Top of Personal Folders\\Inbox\n", mail[0]);
                Assert.Contains("  Form: Calendar\n", mail[1]);
                Assert.Contains("  StartDateTime: 2026-03-06T10:00:00\n", mail[1]);
                Assert.Contains("  EndDateTime: 2026-03-06T11:00:00\n", mail[1]);
                Assert.Contains("  Subject: Review\n  Location: Room 2\n", mail[1]);
                Assert.Contains("  Body: Agenda\n", mail[1]);

                // Single also asserts that the contact database holds exactly one document.
                string person = Documents(driver, 936).Single();
                Assert.Contains("  Form: Person\n", person);
                Assert.Contains("  CellPhone: 555-1\n  City: Oslo\n  EmailAddress: ann@example.org\n", person);
                Assert.Contains("  HStreetAddress: 1 Main St\n", person);
                Assert.Contains("  folder: Top of Personal Folders\\Contacts\n", person);
                Assert.StartsWith(StringTable.Get(1163), driver.Messages[0]);
            }
        }

        [Fact]
        public void TheRunMakesNoFolderOfTheStoreAtTheRootOfTheDrive()
        {
            // A GUID in the folder name makes the path unique, so no folder left by another run
            // can satisfy or spoil the check at the drive root.
            string folder = "Inbox-" + System.Guid.NewGuid().ToString("N");
            using (Driver driver = RunOnStore(Driver.Folder(folder, "IPF.Note", Driver.Message("IPM.Note", "Subject", "Budget"))))
            {
                Assert.Single(Documents(driver, 957));
                // Only the drive root is checked, since the expected output lies under driver.Root
                // and not beside it.
                Assert.False(Directory.Exists(Path.Combine(Path.GetPathRoot(driver.Root), "Top of Personal Folders", folder)));
            }
        }

        [Fact]
        public void AContactWithoutItsNamePartsTakesThemFromTheDisplayName()
        {
            using (Driver driver = RunOnStore(Driver.Folder("Contacts", "IPF.Contact",
                Driver.Message("IPM.Contact", "DisplayName", "Carl Berg"),
                Driver.Message("IPM.Contact", "DisplayName", "Dan Ek", "GivenName", "Daniel", "Surname", "Eklund"))))
            {
                string[] persons = Documents(driver, 936);
                // With only DisplayName set, the first word becomes Firstname and the last becomes
                // Lastname, so "Carl Berg" gives Carl and Berg, and Middlename is written empty.
                Assert.Contains("  Firstname: Carl\n  Middlename: \n  Lastname: Berg\n", persons[0]);
                // When GivenName and Surname are present they take precedence over the display
                // name: "Dan Ek" still yields Daniel Eklund.
                Assert.Contains("  Firstname: Daniel\n  Middlename: \n  Lastname: Eklund\n", persons[1]);
            }
        }
    }
}
