using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using Xunit;

namespace NorreRen.Tests
{
    public class PstTests
    {
        private const string Mail = "<message class=\"IPM.Note\"><property name=\"Subject\">Hello</property><property name=\"From\">ann@example.org</property></message>";

        [Fact]
        public void TwoStoresOfOneNameGoIntoOnePstTheSecondRetriedWithItsIndex()
        {
            using (Driver driver = new Driver())
            {
                driver.AddStore("a/mailbox-a.pst", "<folder name=\"Inbox\" class=\"IPF.Note\">" + Mail + Mail + "</folder><folder name=\"\">" + Mail + "</folder>");
                driver.AddStore("b/mailbox-a.pst", "<folder name=\"Inbox\" class=\"IPF.Note\"><folder name=\"Sub\">" + Mail + "</folder></folder>");

                driver.Run(0, Path.Combine(driver.Root, "all.pst"));

                XElement top = XDocument.Load(Path.Combine(driver.Root, "all.pst")).Root.Element("folder");
                Assert.Equal(new[] { "mailbox-a", "mailbox-a_1" }, top.Elements("folder").Select(f => (string)f.Attribute("name")));
                XElement first = top.Elements("folder").First().Element("folder");
                Assert.Equal(2, first.Elements("folder").First(f => (string)f.Attribute("name") == "Inbox").Elements("message").Count());
                Assert.Single(first.Elements("folder").First(f => (string)f.Attribute("name") == "No_Name").Elements("message"));
                Assert.Equal("Hello", top.Descendants("folder").First(f => (string)f.Attribute("name") == "Sub").Element("message").Element("property").Value);
                Assert.StartsWith("Conversion Ready", driver.Messages[0]);
                Assert.True(driver.Get<Button>("startButton").Enabled);
            }
        }
    }
}
