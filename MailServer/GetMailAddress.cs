/*
 * Turns e-mail addresses, taken from the first column of a SQL query result or of a given
 * DataTable, into entries in three XML files in the program's base directory: users, user
 * addresses and domains. Each distinct address gets a user entry and an address entry that share
 * one new GUID. Each distinct domain gets a domain entry. After the rows, one more "default" user,
 * address and domain are written. The database settings come from the "server" section of the ini
 * file, and deleteNodeXml calls ReadXml.DeleteAllNode on the "root" of each of the three files.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace MailServer
{
    public class GetMailAddress
    {
        /// <summary>
        /// Every file is addressed as path + name, with no separator added between them.
        /// </summary>
        public static string path = AppDomain.CurrentDomain.BaseDirectory;
        public static string iniFile = "mail.ini";
        public static string logFile = "setting.log";
        public static string domainsXmlFile = "domains.xml";
        public static string usersXmlFile = "users.xml";
        public static string userAddressesXmlFile = "userAddresses.xml";
        /// <summary>
        /// Static initializers run in textual order, so path and iniFile are already set when these
        /// four ini reads happen.
        /// </summary>
        public static string ip = IniFile.IniReadValue("server", "ip", path + iniFile);
        public static string port = IniFile.IniReadValue("server", "port", path + iniFile);
        public static string userid = IniFile.IniReadValue("server", "userid", path + iniFile);
        public static string pwd = IniFile.IniReadValue("server", "pwd", path + iniFile);


        /// <param name="sql">sql语句</param>
        public void GetMailTo(string sql)
        {
            List<string> addresses = new List<string>();
            List<string> domains = new List<string>();
            SqlServerDBTool dbTool = new SqlServerDBTool();
            // The database name is fixed as "base". If the connection fails, only the log line in
            // the else branch is written and no XML file is touched.
            if (dbTool.connect(ip, port, "base", pwd, userid))
            {
                DataTable dt = dbTool.getDataTableFromTable(sql);
                // An empty result writes nothing at all, not even the default entries, and unlike
                // GetMailToByDatatable it logs nothing.
                if (dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        // A null cell gives "" here; a row without '@' is skipped.
                        string mailTo = dt.Rows[i][0].ToString().Trim();//邮箱地址
                        if (mailTo.IndexOf('@') < 0) continue;
                        // The split is at the first '@'. With two '@' signs, user is the text
                        // before the first one and domain keeps the rest, including the second
                        // '@'. A cell of just "@" gives an empty user and an empty domain.
                        string user = mailTo.Substring(0, mailTo.IndexOf('@'));//用户名
                        string domain = mailTo.Substring(mailTo.IndexOf('@') + 1);//域名

                        // Duplicates are checked only against this call's rows, not against
                        // entries already in the files. Each distinct address gets user and
                        // address entries.
                        if (!addresses.Contains(mailTo))
                        {
                            addresses.Add(mailTo);
                            // This GUID is reused as the ID of the matching address entry below,
                            // which is the only link between a user and its address.
                            string ID = Guid.NewGuid().ToString();
                            // Both DomainName and MailTo_DomainPart receive the text before '@',
                            // not the domain. CreationTime is local time to the millisecond.
                            string[,] userFields = new string[10, 2]{ 
                                {"ID",ID},
                                {"DomainName",user},
                                {"MailTo_DomainPart",user},
                                {"AddressType","3"},
                                {"MailSizeLimit","0"},
                                {"MaxNumberOfRecipients",""},
                                {"SignatureText",""},
                                {"Enabled","Yes"},
                                {"Description","test"},
                                {"CreationTime",DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff")}};
                            ReadXml.CreateXmlNode(path + usersXmlFile, "root", "user", userFields);

                            string[,] addressFields = new string[2, 2]{ 
                                {"ID",ID},
                                {"Address",mailTo}};
                            ReadXml.CreateXmlNode(path + userAddressesXmlFile, "root", "userAddresse", addressFields);
                        }
                        // The domain check is separate from the address check, so a repeated
                        // address still reaches it, but its domain is already in the list and is
                        // skipped.
                        if (!domains.Contains(domain))
                        {
                            domains.Add(domain);

                            // Domain IDs are fresh GUIDs, unrelated to any user ID.
                            string[,] domainFields = new string[3, 2]{
					{"ID",Guid.NewGuid().ToString()},

					{"DomainName",domain},

					{"MailSizeLimit","0"}
				};
                            ReadXml.CreateXmlNode(path + domainsXmlFile, "root", "domain", domainFields);
                        }
                    }

                    // The default set is written once per call whenever the result had rows, even
                    // if every row lacked '@'. Nothing here checks whether a default entry already
                    // exists in the files.
                    string defaultID = Guid.NewGuid().ToString();
                    string[,] defaultUserFields = new string[10, 2]{
					{"ID",defaultID},

					{"DomainName","default"},

					{"MailTo_DomainPart","default"},

					{"AddressType","3"},

					{"MailSizeLimit","0"},

					{"MaxNumberOfRecipients",""},

					{"SignatureText",""},

					{"Enabled","Yes"},
					{"Description","test"},

					{"CreationTime",DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff")}
				};
                    ReadXml.CreateXmlNode(path + usersXmlFile, "root", "user", defaultUserFields);

                    // Shares defaultID with the default user, in the same way that real users
                    // share their ID with their address.
                    string[,] defaultAddressFields = new string[2, 2]{
					{"ID",defaultID},

					{"Address","default"}
				};
                    ReadXml.CreateXmlNode(path + userAddressesXmlFile, "root", "userAddresse", defaultAddressFields);

                    string[,] defaultDomainFields = new string[3, 2]{
					{"ID",Guid.NewGuid().ToString()},

					{"DomainName","default"},

					{"MailSizeLimit","0"}
				};
                    ReadXml.CreateXmlNode(path + domainsXmlFile, "root", "domain", defaultDomainFields);
                }
            }
            else
            {
                // ErrMsg is filled by the failed connect call and is logged under the "数据库"
                // heading in setting.log.
                Common.ReadTxt.WriteTxt(path, logFile, "数据库", dbTool.ErrMsg);
            }
        }

        /// <param name="dt">datatable</param>
        public void GetMailToByDatatable(DataTable dt)
        {
            // Same steps as GetMailTo, applied to a table the caller already holds, so no database
            // connection is made. A null dt fails at dt.Rows.
            List<string> addresses = new List<string>();
            List<string> domains = new List<string>();

            if (dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // As in GetMailTo, a null cell becomes "" and is skipped by the '@' check.
                    string mailTo = dt.Rows[i][0].ToString().Trim();//邮箱地址
                    if (mailTo.IndexOf('@') < 0) continue;
                    string user = mailTo.Substring(0, mailTo.IndexOf('@'));//用户名
                    string domain = mailTo.Substring(mailTo.IndexOf('@') + 1);//域名

                    if (!addresses.Contains(mailTo))
                    {
                        addresses.Add(mailTo);
                        string ID = Guid.NewGuid().ToString();
                        string[,] userFields = new string[10, 2]{ 
                                {"ID",ID},
                                {"DomainName",user},
                                {"MailTo_DomainPart",user},
                                {"AddressType","3"},
                                {"MailSizeLimit","0"},
                                {"MaxNumberOfRecipients",""},
                                {"SignatureText",""},
                                {"Enabled","Yes"},
                                {"Description","test"},
                                {"CreationTime",DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff")}};
                        ReadXml.CreateXmlNode(path + usersXmlFile, "root", "user", userFields);

                        string[,] addressFields = new string[2, 2]{
                                {"ID",ID},
                                {"Address",mailTo}};
                        ReadXml.CreateXmlNode(path + userAddressesXmlFile, "root", "userAddresse", addressFields);
                    }
                    if (!domains.Contains(domain))
                    {
                        domains.Add(domain);

                        string[,] domainFields = new string[3, 2]{
					{"ID",Guid.NewGuid().ToString()},

					{"DomainName",domain},

					{"MailSizeLimit","0"}
				};
                        ReadXml.CreateXmlNode(path + domainsXmlFile, "root", "domain", domainFields);
                    }
                }

                // The default set is again written only when the table has rows.
                string defaultID = Guid.NewGuid().ToString();
                string[,] defaultUserFields = new string[10, 2]{
					{"ID",defaultID},

					{"DomainName","default"},

					{"MailTo_DomainPart","default"},

					{"AddressType","3"},

					{"MailSizeLimit","0"},

					{"MaxNumberOfRecipients",""},

					{"SignatureText",""},

					{"Enabled","Yes"},
					{"Description","test"},

					{"CreationTime",DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff")}
				};
                ReadXml.CreateXmlNode(path + usersXmlFile, "root", "user", defaultUserFields);

                string[,] defaultAddressFields = new string[2, 2]{
					{"ID",defaultID},

					{"Address","default"}
				};
                ReadXml.CreateXmlNode(path + userAddressesXmlFile, "root", "userAddresse", defaultAddressFields);

                string[,] defaultDomainFields = new string[3, 2]{
					{"ID",Guid.NewGuid().ToString()},

					{"DomainName","default"},

					{"MailSizeLimit","0"}
				};
                ReadXml.CreateXmlNode(path + domainsXmlFile, "root", "domain", defaultDomainFields);
            }
            else
            {
                // An empty table writes no XML and logs a fixed message instead of a database
                // error.
                Common.ReadTxt.WriteTxt(path, logFile, "数据库", "没能读取数据！");
            }
        }

        /// <summary>
        /// 删除所有子节点
        /// </summary>
        public void deleteNodeXml()
        {
            // Calling this before GetMailTo or GetMailToByDatatable stops the files from keeping
            // entries from earlier loads, because neither method checks the files for duplicates.
            ReadXml.DeleteAllNode(path + domainsXmlFile, "root");
            ReadXml.DeleteAllNode(path + userAddressesXmlFile, "root");
            ReadXml.DeleteAllNode(path + usersXmlFile, "root");
        }
    }
}
