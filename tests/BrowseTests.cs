using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace NorreRen.Tests
{
    public class BrowseTests
    {
        [Fact]
        public void ChosenStoresAreListedWithTheirFoldersAndOneThatCannotBeReadIsNamedAndLeftOut()
        {
            using (Driver driver = new Driver())
            {
                string store = driver.WriteStore("mailbox.pst", Driver.Folder("Inbox", "IPF.Note", Driver.Message("IPM.Note", "Subject", "Hello")));
                // This file is not store XML, so it cannot be read. It must be reported and left
                // out while the good store is still listed.
                File.WriteAllText(Path.Combine(driver.Root, "damaged.pst"), "damaged");

                driver.Browse("\"damaged.pst\" \"mailbox.pst\"");

                Assert.StartsWith(Path.Combine(driver.Root, "damaged.pst").Replace('/', '\\') + "\r\n", driver.Messages.Single());
                Assert.Equal(new object[] { store }, driver.Form.srcMboxFiles.ToArray());
                // Each entry is the store path and the folder chain joined by backslashes, each
                // folder followed by a tab and its message count. The root holds 0 messages and
                // Inbox holds 1.
                Assert.Equal(new[] { store + "\\Top of Personal Folders\tItem Count ( 0 )", store + "\\Top of Personal Folders\tItem Count ( 0 )\\Inbox\tItem Count ( 1 )" }, driver.Form.ListSelectedPath);
                Assert.Equal("Stores: 1", driver.Get<Label>("fileCountLabel").Text);
            }
        }
    }
}
