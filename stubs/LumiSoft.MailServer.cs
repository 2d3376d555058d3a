// Stand-in for the mail-server core (LumiSoft.MailServer) that the remote-mailbox poller plugs
// into: a host program, not rebuilt here. Users and their remote accounts come from XML files in
// the data folder, and stored messages are written as .eml files into the mail store.
using System;
using System.Data;
using System.IO;

namespace LumiSoft.MailServer
{
    public interface IMailServerApi
    {
        DataView GetUsers(string domainName);
        DataView GetUserRemoteServers(string userName);
    }

    /// <summary>
    /// Reads mailusers.xml (User_Id, UserName) and remoteservers.xml (User_Id, Enabled, Server,
    /// Port, UserName, Password, SSL) from the data folder; "" as the argument means all rows,
    /// the only form the program uses.
    /// </summary>
    public class XmlMailServerApi : IMailServerApi
    {
        private readonly string m_DataFolder;

        public XmlMailServerApi(string dataFolder) { m_DataFolder = dataFolder; }

        public DataView GetUsers(string domainName) { return Read("mailusers.xml"); }

        public DataView GetUserRemoteServers(string userName) { return Read("remoteservers.xml"); }

        private DataView Read(string file)
        {
            DataSet ds = new DataSet();
            ds.ReadXml(Path.Combine(m_DataFolder, file));
            return ds.Tables[0].DefaultView;
        }
    }

    public class VirtualServer
    {
        private readonly string m_MailStore;

        public VirtualServer(string name, string mailStorePath)
        {
            Name = name;
            m_MailStore = mailStorePath;
        }

        public string Name { get; private set; }

        /// <summary>Writes the message into MailStore\user\folder as a new .eml file.</summary>
        public void SmtpStoreMessage(string sender, string recipient, string userName, string folder, Stream message, string[] flags)
        {
            string dir = Path.Combine(Path.Combine(m_MailStore, userName), folder);
            Directory.CreateDirectory(dir);
            string file = Path.Combine(dir, DateTime.Now.ToString("yyyyMMddHHmmss") + "_" + Guid.NewGuid().ToString("N") + ".eml");
            using (FileStream fs = File.Create(file))
            {
                message.CopyTo(fs);
            }
        }
    }

    public class ConvertEx
    {
        /// <summary>true for true, "true", "1" or "yes" (any case); false otherwise.</summary>
        public static bool ToBoolean(object value)
        {
            if (value == null || value == DBNull.Value) return false;
            string s = value.ToString().Trim().ToLowerInvariant();
            return s == "true" || s == "1" || s == "yes";
        }
    }
}
