using System.IO;
using System.Linq;
using Bootstrap;
using MimeKit;
using Xunit;

namespace NorreRen.Tests
{
    public class MailFormatTests
    {
        private const string Inbox = "out/mailbox.pst/Top of Personal Folders/Inbox/";

        /// <summary>
        /// Each message tests a naming rule. A colon in a subject becomes an underscore, a second
        /// message with the same subject and date takes a suffix, and a missing subject leaves the
        /// name empty. A folder with no name is written as No_Name, and body lines starting "From "
        /// test mbox quoting.
        /// </summary>
        private static readonly string Store = Driver.Folder("Inbox", "IPF.Note",
            Driver.Message("IPM.Note", "Subject", "Budget: Q1", "From", "Ann Lee <ann@example.org>", "To", "bob@example.org, Carl <carl@example.org>",
                "Cc", "dan@example.org", "Date", "2026-03-05T09:07:00", "Body", "Plain text\nFrom the desk\n>From quoted", "HtmlBody", "<p>HTML body</p>", "attachment", "notes.txt"),
            Driver.Message("IPM.Note", "Subject", "Same", "From", "bob@example.org", "Date", "2026-03-07T10:00:00", "Body", "first & <last>"),
            Driver.Message("IPM.Note", "Subject", "Same", "From", "bob@example.org", "Date", "2026-03-07T10:00:00", "HtmlBody", "<b>second</b>"),
            Driver.Message("IPM.Note", "From", "bob@example.org", "Date", "2026-03-06T10:00:00", "Body", "no subject"),
            Driver.Folder("Sub", "IPF.Note", Driver.Message("IPM.Note", "Subject", "Deep", "Date", "2026-03-08T08:00:00"))) +
            Driver.Folder("", "IPF.Note", Driver.Message("IPM.Note", "Subject", "Nameless", "Date", "2026-03-09T08:00:00"));

        /// <summary>The name BuildMailFileName gives a message: subject, then day, month and year.</summary>
        private static string Name(string subject, int day, int month)
        {
            // Numbers are appended unpadded: "Same", day 7, month 3 gives "Same" + Get(759) + "7"
            // + Get(762) + "3" + Get(762) + "2026".
            return subject + StringTable.Get(759) + day + StringTable.Get(762) + month + StringTable.Get(762) + 2026;
        }

        private static Driver RunOnStore(int format)
        {
            Driver driver = new Driver();
            driver.AddStore("mailbox.pst", Store);
            Directory.CreateDirectory(Path.Combine(driver.Root, "out"));
            driver.Run(format, Path.Combine(driver.Root, "out"));
            Assert.Contains(StringTable.Get(1163), driver.Messages[0]);
            return driver;
        }

        [Fact]
        public void MsgFilesReadBackWithSubjectAddressesAndAttachment()
        {
            using (Driver driver = RunOnStore(1))
            {
                // The search reaches Sub's message under Inbox, so it is filtered out and only the
                // four Inbox messages are compared.
                Assert.Equal(new[] { Name("Budget_ Q1", 5, 3), Name("", 6, 3), Name("Same", 7, 3), Name("Same", 7, 3) + "_3" }.Select(n => Inbox + n + ".msg").OrderBy(n => n, System.StringComparer.Ordinal),
                    driver.Files(Inbox, "*.msg").Where(f => !f.Contains("Sub")));
                using (MemoryStream eml = new MemoryStream())
                {
                    using (FileStream msg = File.OpenRead(Path.Combine(driver.Root, Inbox + Name("Budget_ Q1", 5, 3) + ".msg")))
                        MsgKit.Converter.ConvertMsgToEml(msg, eml);
                    eml.Position = 0;
                    MimeMessage message = MimeMessage.Load(eml);
                    Assert.Equal("Budget: Q1", message.Subject);
                    Assert.Equal("ann@example.org", message.From.Mailboxes.Single().Address);
                    Assert.Contains(message.To.Mailboxes, m => m.Address == "carl@example.org");
                    Assert.Equal("notes.txt", message.Attachments.OfType<MimePart>().Single().FileName);
                }
            }
        }

        [Fact]
        public void EmlFilesRepeatTheFolderTreeAndTakeTheSuffixOnASameName()
        {
            using (Driver driver = RunOnStore(2))
            {
                Assert.Equal(new[] { Name("", 6, 3), Name("Budget_ Q1", 5, 3), Name("Same", 7, 3), Name("Same", 7, 3) + "_3" }.Select(n => Inbox + n + ".eml")
                    .Concat(new[] { Inbox + "Sub/" + Name("Deep", 8, 3) + ".eml", "out/mailbox.pst/Top of Personal Folders/No_Name/" + Name("Nameless", 9, 3) + ".eml" }).OrderBy(n => n, System.StringComparer.Ordinal),
                    driver.Files("out", "*"));
                MimeMessage message = MimeMessage.Load(Path.Combine(driver.Root, Inbox + Name("Budget_ Q1", 5, 3) + ".eml"));
                Assert.Equal("dan@example.org", message.Cc.Mailboxes.Single().Address);
                Assert.Equal("<p>HTML body</p>", message.HtmlBody);
                Assert.StartsWith("Plain text", message.TextBody);
                Assert.Equal("notes.txt", message.Attachments.OfType<MimePart>().Single().FileName);
            }
        }

        [Fact]
        public void AFolderThatCannotBeWrittenIsNamedInAMessageAndTheOthersAreWritten()
        {
            using (Driver driver = new Driver())
            {
                // This is 320 characters, more than the 255 a single name in a path may have, so
                // its directory cannot be made.
                string tooLong = string.Concat(Enumerable.Repeat("Projects", 40));
                string mail = Driver.Message("IPM.Note", "Subject", "Hello", "Date", "2026-03-05T09:07:00");
                driver.AddStore("mailbox.pst", Driver.Folder("Inbox", "IPF.Note", mail) + Driver.Folder(tooLong, "IPF.Note", mail) + Driver.Folder("Sent", "IPF.Note", mail));

                driver.Run(2, Path.Combine(driver.Root, "out"));

                // The failed folder is named first, and Sent is still written after it, so one
                // failure does not end the run.
                Assert.StartsWith("Top of Personal Folders\\" + tooLong + "\r\n", driver.Messages[0]);
                Assert.Contains(StringTable.Get(1163), driver.Messages[1]);
                Assert.Equal(new[] { Inbox + Name("Hello", 5, 3) + ".eml", "out/mailbox.pst/Top of Personal Folders/Sent/" + Name("Hello", 5, 3) + ".eml" }, driver.Files("out", "*"));
            }
        }

        [Fact]
        public void TxtFilesAreEmlSavedAsTxtAndKeepASameNamedMessage()
        {
            using (Driver driver = RunOnStore(3))
            {
                // The first "Same" message keeps the plain name and the later one takes the
                // suffix.
                Assert.Equal(new[] { Inbox + Name("Same", 7, 3) + ".eml.txt", Inbox + Name("Same", 7, 3) + "_3.eml.txt" }, driver.Files(Inbox, "Same*"));
                Assert.Equal("first & <last>", MimeMessage.Load(Path.Combine(driver.Root, Inbox + Name("Same", 7, 3) + ".eml.txt")).TextBody.Trim());
            }
        }

        [Fact]
        public void HtmlFilesCarryTheMetaHead()
        {
            using (Driver driver = RunOnStore(4))
            {
                Assert.Empty(driver.Files(Inbox, "*.msg"));
                string html = File.ReadAllText(Path.Combine(driver.Root, Inbox + Name("Budget_ Q1", 5, 3) + ".html"));
                Assert.Contains("<meta name=\"Email_Sender\" content=\"Ann Lee <ann@example.org>\">", html);
                Assert.Contains("<meta name=\"Email_Recepients_To\" content=\"bob@example.org, Carl <carl@example.org>\">", html);
                Assert.Contains("<meta name=\"Email_Recepients_CC\" content=\"dan@example.org\">", html);
                Assert.Contains("<meta name=\"Email_Subject\" content=\"Budget: Q1\">", html);
                // Every attachment name is followed by "; ", the last one too.
                Assert.Contains("<meta name=\"Email_Attachments\" content=\"notes.txt; \">", html);
                Assert.EndsWith("</head>\n<body><p>HTML body</p></body>", html);
                // A plain-text body is escaped into the HTML: & becomes &amp; and < becomes &lt;.
                Assert.Contains("first &amp; &lt;last&gt;", File.ReadAllText(Path.Combine(driver.Root, Inbox + Name("Same", 7, 3) + ".html")));
            }
        }

        [Fact]
        public void MhtmlFilesHoldTheHtmlBodyAsTheirRoot()
        {
            using (Driver driver = RunOnStore(7))
            {
                // The suffixed file holds the second "Same" message, the one with only an HTML
                // body.
                MimeMessage message = MimeMessage.Load(Path.Combine(driver.Root, Inbox + Name("Same", 7, 3) + "_3.mhtml"));
                Assert.Equal("<b>second</b>", ((TextPart)((MultipartRelated)message.Body).Root).Text);
                Assert.Equal("Same", message.Subject);
            }
        }

        [Fact]
        public void MboxHoldsEachFolderInMboxrdForm()
        {
            using (Driver driver = RunOnStore(5))
            {
                Assert.Equal(new[] { Inbox + "Inbox.mbox", Inbox + "Sub/Sub.mbox" }, driver.Files(Inbox, "*"));
                string[] lines = File.ReadAllLines(Path.Combine(driver.Root, Inbox + "Inbox.mbox"));
                // Four From lines are the four Inbox messages; Sub's message goes to its own
                // Sub.mbox.
                Assert.Equal(4, lines.Count(line => line.StartsWith("From ")));
                // Only the address follows "From ", without the display name. 5 March 2026 is a
                // Thursday, and the day is padded to two places with a space.
                Assert.Equal("From ann@example.org Thu Mar  5 09:07:00 2026", lines[0]);
                Assert.Contains(">From the desk", lines);
                // Any line of ">"s then "From " gains one more ">", so a quoted line stays
                // distinguishable from a separator.
                Assert.Contains(">>From quoted", lines);
            }
        }
    }
}
