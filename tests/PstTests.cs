/*
 * Runs the converter with format 0 and reads the written .pst as XML, walking folder elements by
 * their name attribute and counting message elements. Each test builds stores through the Driver,
 * then checks the folder tree, file names, status messages or the start button. Together the tests
 * cover merging stores of one name, a store that fails to open, one output file per store, a
 * selection of folder paths, the 25-item demo limit and cancelling mid-run.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using Xunit;

namespace NorreRen.Tests
{
    public class PstTests
    {
        /// <summary>
        /// One mail whose first property is its subject, Hello; it is reused wherever a folder
        /// needs an item.
        /// </summary>
        private static readonly string Mail = Driver.Message("IPM.Note", "Subject", "Hello", "From", "ann@example.org");

        private static XElement Folder(XElement parent, string name)
        {
            // Single throws unless exactly one child folder has the name, so each lookup also
            // checks that the name is not repeated at that level.
            return parent.Elements("folder").Single(folder => (string)folder.Attribute("name") == name);
        }

        [Fact]
        public void TwoStoresOfOneNameGoIntoOnePstTheSecondRetriedWithItsIndex()
        {
            using (Driver driver = new Driver())
            {
                // The second folder has an empty name and class; it is written as No_Name.
                driver.AddStore("a/mailbox-a.pst", Driver.Folder("Inbox", "IPF.Note", Mail, Mail) + Driver.Folder("", "", Mail));
                // Another store with the same file name in a different directory; it nests Sub
                // inside Inbox.
                driver.AddStore("b/mailbox-a.pst", Driver.Folder("Inbox", "IPF.Note", Driver.Folder("Sub", "", Mail)));

                driver.Run(0, Path.Combine(driver.Root, "all.pst"));

                XElement top = XDocument.Load(Path.Combine(driver.Root, "all.pst")).Root.Element("folder");
                // Both stores go into one output file: the first keeps its name and the second
                // gets its index as a suffix, giving mailbox-a and mailbox-a_1.
                Assert.Equal(new[] { "mailbox-a", "mailbox-a_1" }, top.Elements("folder").Select(f => (string)f.Attribute("name")));
                XElement first = Folder(Folder(top, "mailbox-a"), "Top of Personal Folders");
                Assert.Equal(2, Folder(first, "Inbox").Elements("message").Count());
                Assert.Single(Folder(first, "No_Name").Elements("message"));
                XElement sub = Folder(Folder(Folder(Folder(top, "mailbox-a_1"), "Top of Personal Folders"), "Inbox"), "Sub");
                // The first property element of the message carries its subject.
                Assert.Equal("Hello", sub.Element("message").Element("property").Value);
                Assert.StartsWith("Conversion Ready", driver.Messages[0]);
                Assert.True(driver.Get<Button>("startButton").Enabled);
            }
        }

        [Fact]
        public void AStoreThatCannotBeReadIsNamedInAMessageAndTheNextIsStillWritten()
        {
            using (Driver driver = new Driver())
            {
                string damaged = driver.AddStore("mailbox-a.pst", Driver.Folder("Inbox", "IPF.Note", Mail));
                driver.AddStore("mailbox-b.pst", Driver.Folder("Inbox", "IPF.Note", Mail));
                // Overwriting the file that AddStore wrote with plain text makes the first store
                // unreadable.
                File.WriteAllText(Path.Combine(driver.Root, "mailbox-a.pst"), "damaged");

                driver.Run(0, Path.Combine(driver.Root, "all.pst"));

                // The first message begins with the damaged store's path and a line break, and the
                // run still ends with the ready message.
                Assert.StartsWith(damaged + "\r\n", driver.Messages[0]);
                Assert.StartsWith("Conversion Ready", driver.Messages[1]);
                // mailbox-b is still merged in with its one mail.
                Assert.Single(Folder(XDocument.Load(Path.Combine(driver.Root, "all.pst")).Root.Element("folder"), "mailbox-b").Descendants("message"));
            }
        }

        [Fact]
        public void OnePstForEachStoreIsNamedAfterTheOutputAndTheStore()
        {
            using (Driver driver = new Driver())
            {
                driver.AddStore("a/mailbox-a.pst", Driver.Folder("Inbox", "IPF.Note", Mail));
                driver.AddStore("b/mailbox-a.pst", Driver.Folder("Inbox", "IPF.Note", Mail));
                // Ticking this makes one output file per store instead of one merged file.
                driver.Get<CheckBox>("onePstPerStoreCheckBox").Checked = true;

                driver.Run(0, Path.Combine(driver.Root, "out.pst"));

                // Each name joins the output's base name out, the store name and _0, and the
                // second store of the same name adds _1: out_mailbox-a_0.pst, then
                // out_mailbox-a_0_1.pst.
                Assert.Equal(new[] { "out_mailbox-a_0.pst", "out_mailbox-a_0_1.pst" }, driver.Files("", "out*"));
                foreach (string file in driver.Files("", "out*"))
                    Assert.Single(XDocument.Load(Path.Combine(driver.Root, file)).Descendants("message"));
            }
        }

        [Fact]
        public void OnlyTheFoldersWhoseTreePathIsListedAreWritten()
        {
            using (Driver driver = new Driver())
            {
                driver.AddStore("mailbox.pst", Driver.Folder("Inbox", "IPF.Note", Mail) + Driver.Folder("Sent", "IPF.Note", Mail));
                // ListSelectedPath holds the tree paths to write; dropping those that contain Sent
                // leaves only Inbox under Top of Personal Folders.
                driver.Form.ListSelectedPath.RemoveAll(path => path.Contains("Sent"));

                driver.Run(0, Path.Combine(driver.Root, "all.pst"));

                XElement top = Folder(Folder(XDocument.Load(Path.Combine(driver.Root, "all.pst")).Root.Element("folder"), "mailbox"), "Top of Personal Folders");
                Assert.Equal(new[] { "Inbox" }, top.Elements("folder").Select(f => (string)f.Attribute("name")));
            }
        }

        [Fact]
        public void TheDemoWritesTwentyFiveItemsOfAFolder()
        {
            using (Driver driver = new Driver())
            {
                driver.AddStore("mailbox.pst", Driver.Folder("Inbox", "IPF.Note", Enumerable.Repeat(Mail, 30).ToArray()));

                driver.Run(0, Path.Combine(driver.Root, "all.pst"));

                // 30 mails are stored but only 25 are written, the demo's limit for a folder.
                Assert.Equal(25, XDocument.Load(Path.Combine(driver.Root, "all.pst")).Descendants("message").Count());
            }
        }

        [Fact]
        public void CancelStopsTheRunBeforeTheNextStore()
        {
            using (Driver driver = new Driver())
            {
                for (int i = 0; i < 3; i++)
                    driver.AddStore("mailbox" + i + ".pst", Driver.Folder("Inbox", "IPF.Note", Enumerable.Repeat(Mail, 20).ToArray()));

                // Start begins the run without waiting, so cancel can be clicked before it ends;
                // Wait then blocks until the run has stopped.
                driver.Start(0, Path.Combine(driver.Root, "all.pst"));
                driver.Get<Button>("cancelButton").PerformClick();
                driver.Wait();

                // Three stores of 20 mails would make 60; fewer shows that at least one store was
                // not written in full.
                Assert.True(XDocument.Load(Path.Combine(driver.Root, "all.pst")).Descendants("message").Count() < 60);
                // A cancelled run ends with the Operation Undertaken message rather than
                // Conversion Ready.
                Assert.StartsWith("Operation Undertaken", driver.Messages[0]);
            }
        }
    }
}
