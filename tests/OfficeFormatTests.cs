/*
 * Runs the converter in several output formats on one shared store of two mails, a contact and two
 * appointments, then checks the files left in the Inbox folder under the driver's root. Name
 * builds the expected file name from a subject and the day in March 2026 on which the message was
 * sent. RunOnStore makes the out folder and starts a run for a format code. Formats 9 and 10 stop
 * at a trial message, so one test calls ReadFolderStructure directly, with a UseOffice converter
 * set into the form, to reach the writing behind that check.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using Aspose.Email.Outlook.Pst;
using Bootstrap;
using SautinSoft;
using Xunit;

namespace NorreRen.Tests
{
    public class OfficeFormatTests
    {
        /// <summary>
        /// Path relative to the driver root: a run puts each store under a folder named after its
        /// file, here mailbox.pst, and then writes the store's own folder tree.
        /// </summary>
        private const string Inbox = "out/mailbox.pst/Top of Personal Folders/Inbox/";

        /// <summary>
        /// Built once and shared by every test; only the Budget mail has an attachment, so each
        /// test can compare a file that has one against a file that has none.
        /// </summary>
        private static readonly string Store =
            Driver.Folder("Inbox", "IPF.Note",
                Driver.Message("IPM.Note", "Subject", "Budget", "From", "ann@example.org", "To", "bob@example.org", "Date", "2026-03-05T09:07:00", "Body", "Plain text", "attachment", "notes.txt"),
                Driver.Message("IPM.Note", "Subject", "Plain", "From", "bob@example.org", "Date", "2026-03-06T10:30:00", "Body", "Nothing attached")) +
            Driver.Folder("Contacts", "IPF.Contact", Driver.Message("IPM.Contact", "DisplayName", "Ann Lee")) +
            Driver.Folder("Calendar", "IPF.Appointment",
                Driver.Message("IPM.Appointment", "Subject", "Review", "Location", "Room 2", "StartDate", "2026-03-06T10:00:00", "EndDate", "2026-03-06T11:00:00"),
                Driver.Message("IPM.Appointment", "Subject", "Lunch", "StartDate", "2026-03-07T12:00:00", "EndDate", "2026-03-07T13:00:00"));

        private static string Name(string subject, int day)
        {
            // Joins the subject, table string 759, the day, table string 762, month 3, table
            // string 762 and year 2026, so Name("Budget", 5) ends in 5, 3 and 2026; that month and
            // year match every mail date in Store.
            return subject + StringTable.Get(759) + day + StringTable.Get(762) + 3 + StringTable.Get(762) + 2026;
        }

        private static Driver RunOnStore(int format)
        {
            Driver driver = new Driver();
            driver.AddStore("mailbox.pst", Store);
            // Made before the run so the folder exists even when a format writes nothing; the
            // trial test lists it and expects it empty rather than missing.
            Directory.CreateDirectory(Path.Combine(driver.Root, "out"));
            driver.Run(format, Path.Combine(driver.Root, "out"));
            return driver;
        }

        [Fact]
        public void PdfFilesAreRenderedWithTheAttachmentEmbedded()
        {
            using (Driver driver = RunOnStore(6))
            {
                // The paths must come back in this order, Budget before Plain, and no attachment
                // file sits beside the PDFs.
                Assert.Equal(new[] { Inbox + Name("Budget", 5) + ".pdf", Inbox + Name("Plain", 6) + ".pdf" }, driver.Files(Inbox, "*"));
                // The PDF bytes are read as ASCII so that raw object names can be searched as
                // text.
                string withAttachment = Encoding.ASCII.GetString(File.ReadAllBytes(Path.Combine(driver.Root, Inbox + Name("Budget", 5) + ".pdf")));
                string without = Encoding.ASCII.GetString(File.ReadAllBytes(Path.Combine(driver.Root, Inbox + Name("Plain", 6) + ".pdf")));
                Assert.StartsWith("%PDF", without);
                // The /EmbeddedFile marker and the file name show that the attachment is carried
                // inside the PDF; the Plain PDF must lack the marker.
                Assert.Contains("/EmbeddedFile", withAttachment);
                Assert.Contains("notes.txt", withAttachment);
                Assert.DoesNotContain("/EmbeddedFile", without);
            }
        }

        [Fact]
        public void DocFilesHoldTheHtmlDocumentAndTheAttachmentsBeside()
        {
            using (Driver driver = RunOnStore(8))
            {
                Assert.Equal(new[] { Inbox + Name("Budget", 5) + ".doc", Inbox + Name("Plain", 6) + ".doc", Inbox + "attachments/notes.txt" }, driver.Files(Inbox, "*"));
                string doc = File.ReadAllText(Path.Combine(driver.Root, Inbox + Name("Budget", 5) + ".doc"));
                // A .doc here is HTML text: a UTF-8 meta head, the subject as an Email_Subject
                // meta tag, and the plain body wrapped in pre tags at the end.
                Assert.StartsWith("<head>\n<meta content=\"text/html; charset=UTF-8\" http-equiv=Content-Type>", doc);
                Assert.Contains("<meta name=\"Email_Subject\" content=\"Budget\">", doc);
                Assert.EndsWith("<body><pre>Plain text</pre></body>", doc);
                // The attachment is written into an attachments folder beside the documents,
                // holding the content the fixture gives notes.txt.
                Assert.Equal("content of notes.txt", File.ReadAllText(Path.Combine(driver.Root, Inbox + "attachments/notes.txt")));
            }
        }

        [Theory]
        [InlineData(9)]
        [InlineData(10)]
        public void DocxAndXpsEndAtTheTrialMessage(int format)
        {
            using (Driver driver = RunOnStore(format))
            {
                // Single fails if any other message, such as a completion notice, also appears;
                // the run must also write nothing into out and leave the start button enabled
                // again.
                Assert.StartsWith("Trial period expired", driver.Messages.Single());
                Assert.Empty(Directory.GetFileSystemEntries(Path.Combine(driver.Root, "out")));
                Assert.True(driver.Get<System.Windows.Forms.Button>("startButton").Enabled);
            }
        }

        [Theory]
        [InlineData(7, ".docx")]
        [InlineData(8, ".xps")]
        public void BehindTheTrialCheckWordWritesTheMessageText(int mode, string extension)
        {
            using (Driver driver = new Driver())
            {
                string storePath = driver.AddStore("mailbox.pst", Store);
                // officeConverter is a private instance field, so reflection sets a new UseOffice
                // on the form before the folders are read.
                typeof(frmMainControl).GetField("officeConverter", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(driver.Form, new UseOffice());
                // The store is opened directly and disposed after the call, which reads from the
                // store's root folder into out.
                using (PersonalStorage pst = PersonalStorage.FromFile(storePath))
                    driver.Form.ReadFolderStructure(mode, pst.RootFolder, pst, null, Path.Combine(driver.Root, "out"), storePath, "");

                // Called directly, ReadFolderStructure writes the tree straight under out, without
                // the mailbox.pst folder that Run adds.
                string inbox = "out/Top of Personal Folders/Inbox/";
                // These mode numbers belong to ReadFolderStructure: mode 8 here gives .xps, while
                // Run's format 8 above gives .doc; attachments again go into an attachments
                // folder.
                Assert.Equal(new[] { inbox + Name("Budget", 5) + extension, inbox + Name("Plain", 6) + extension, inbox + "attachments/notes.txt" }, driver.Files(inbox, "*"));
                Assert.Contains("Plain text", File.ReadAllText(Path.Combine(driver.Root, inbox + Name("Budget", 5) + extension)));
            }
        }

        [Fact]
        public void TgzKeepsTheEmlFilesAndGathersTheAppointmentsAsTheArchiveIsRefused()
        {
            using (Driver driver = RunOnStore(11))
            {
                Assert.Equal(new[] { Inbox + Name("Budget", 5) + ".eml", Inbox + Name("Plain", 6) + ".eml" }, driver.Files(Inbox, "*"));
                // Each EML file's last write time is set to the message Date, 2026-03-06 10:30 for
                // Plain, compared in local time.
                Assert.Equal(new DateTime(2026, 3, 6, 10, 30, 0), File.GetLastWriteTime(Path.Combine(driver.Root, Inbox + Name("Plain", 6) + ".eml")));
                // Appointments are gathered into one appointment.ics in a folder named after the
                // store with the _mbox_[SINGLE FILE] suffix, instead of a Calendar folder.
                string ics = File.ReadAllText(Path.Combine(driver.Root, "out/mailbox.pst_mbox_[SINGLE FILE]/appointment.ics"));
                // Lines end in \r\n, so splitting on \n leaves \r at each line's end and
                // StartsWith still matches; two matches mean one event per appointment.
                Assert.Equal(2, ics.Split('\n').Count(line => line.StartsWith("BEGIN:VEVENT")));
                // Each event is written as its own VCALENDAR, so one calendar's end is followed
                // directly by the next one's begin.
                Assert.Contains("END:VCALENDAR\r\nBEGIN:VCALENDAR\r\n", ics);
                Assert.Contains("SUMMARY:Review", ics);
                Assert.Contains("DTSTART:20260307T120000", ics);
                Assert.False(Directory.Exists(Path.Combine(driver.Root, "out/mailbox.pst/Top of Personal Folders/Calendar")));
                // No .tgz archive is left under out, yet the EML files checked above remain.
                Assert.Empty(driver.Files("out", "*.tgz"));
            }
        }
    }
}
