using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Xml;
using MailServer;
using Xunit;

namespace Tests
{
    public class MailServerXmlTests
    {
        [Fact]
        public void ReadXmlReadsWritesAddsAndDeletesNodes()
        {
            string dir = TestDir.New() + "\\";
            File.WriteAllText(dir + "s.xml", "<root><name>a</name><item>1</item><item>2</item><keep>k</keep></root>");
            MailServer.ReadXml.FileName = "s.xml";
            Assert.Equal("a", MailServer.ReadXml.ReadXmlNode(dir, "name"));
            Assert.Equal(new List<string> { "1", "2" }, MailServer.ReadXml.ReadXmlSameNode(dir, "root/item"));
            MailServer.ReadXml.WriteXmlNode(dir, "name", "b");
            Assert.Equal("b", MailServer.ReadXml.ReadXmlNode(dir, "name"));

            MailServer.ReadXml.CreateXmlNode(dir + "s.xml", "root", "user", new string[,] { { "ID", "7" }, { "Name", "n" } });
            Assert.Equal("7", MailServer.ReadXml.ReadXmlNode(dir, "user/ID"));
            MailServer.ReadXml.DeleteNode(dir + "s.xml", "root", "item");
            Assert.Empty(MailServer.ReadXml.ReadXmlSameNode(dir, "root/item"));
            Assert.Equal("k", MailServer.ReadXml.ReadXmlNode(dir, "keep"));
            MailServer.ReadXml.DeleteAllNode(dir + "s.xml", "root");
            Assert.Empty(MailServer.ReadXml.ReadXmlSameNode(dir, "root/*"));
        }
    }

    public class GetMailAddressTests
    {
        private static int Count(string file, string node)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(file);
            return doc.SelectNodes("root/" + node).Count;
        }

        /// <summary>Points GetMailAddress at a new folder holding copies of the shipped XML files.</summary>
        private static string UseNewFolder()
        {
            string dir = TestDir.New() + "/";
            foreach (string f in new[] { "users.xml", "userAddresses.xml", "domains.xml" })
                File.Copy(Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, f), dir + f);
            GetMailAddress.path = dir;
            return dir;
        }

        [Fact]
        public void GetMailToByDatatableWritesOneEntryPerDistinctPart()
        {
            string dir = UseNewFolder();
            DataTable dt = new DataTable();
            dt.Columns.Add("mail");
            dt.Rows.Add("alice@a.com");
            dt.Rows.Add("");
            dt.Rows.Add("bob@a.com");
            dt.Rows.Add("nobody");
            dt.Rows.Add(" alice@b.com ");
            GetMailAddress g = new GetMailAddress();
            g.GetMailToByDatatable(dt);
            Assert.Equal(4, Count(dir + "users.xml", "user"));
            Assert.Equal(4, Count(dir + "userAddresses.xml", "userAddresse"));
            Assert.Equal(3, Count(dir + "domains.xml", "domain"));
            XmlDocument doc = new XmlDocument();
            doc.Load(dir + "userAddresses.xml");
            Assert.Equal("alice@a.com", doc.SelectSingleNode("root/userAddresse/Address").InnerText);
            Assert.NotNull(doc.SelectSingleNode("root/userAddresse[Address='alice@b.com']"));

            g.deleteNodeXml();
            Assert.Equal(0, Count(dir + "users.xml", "user") + Count(dir + "userAddresses.xml", "userAddresse") + Count(dir + "domains.xml", "domain"));

            g.GetMailToByDatatable(new DataTable { Columns = { "mail" } });
            Assert.Contains("[数据库] 没能读取数据！", File.ReadAllText(dir + "setting.log"));
        }

        [Fact]
        public void GetMailToReadsTheAddressesFromTheBaseDatabase()
        {
            string dir = UseNewFolder();
            string catalog = Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "base.sqlite");
            File.Delete(catalog);
            new GetMailAddress().GetMailTo("select mail from addresses");
            Assert.Contains("[数据库]", File.ReadAllText(dir + "setting.log"));

            Mono.Data.Sqlite.SqliteConnection.CreateFile(catalog);
            Common.SqlServerDBTool db = new Common.SqlServerDBTool();
            db.connect("127.0.0.1", "base");
            db.updateDB("create table addresses (mail text)");
            db.updateDB("insert into addresses values ('ks1@exam.com')");
            db.updateDB("insert into addresses values ('ks2@exam.com')");
            db.closeConnect();
            new GetMailAddress().GetMailTo("select mail from addresses");
            Assert.Equal(3, Count(dir + "users.xml", "user"));
            Assert.Equal(3, Count(dir + "userAddresses.xml", "userAddresse"));
            Assert.Equal(2, Count(dir + "domains.xml", "domain"));
            File.Delete(catalog);
        }
    }
}
