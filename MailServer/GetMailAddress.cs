using System;
using System.Collections.Generic;
using System.Data;

namespace MailServer
{
    /// <summary>
    /// Writes user, address and domain entries into three XML files next to the executable, one
    /// entry per distinct part of each address.
    /// </summary>
    public class GetMailAddress
    {
        public static string path = AppDomain.CurrentDomain.BaseDirectory;
        public static string iniFile = "mail.ini";
        public static string logFile = "setting.log";
        public static string domainsXmlFile = "domains.xml";
        public static string usersXmlFile = "users.xml";
        public static string userAddressesXmlFile = "userAddresses.xml";
        /// <summary>
        /// These ini values are read once, when the class is first used, so edits to mail.ini take
        /// effect only after a restart.
        /// </summary>
        public static string ip = IniFile.IniReadValue("server", "ip", path + iniFile);
        public static string port = IniFile.IniReadValue("server", "port", path + iniFile);
        public static string userid = IniFile.IniReadValue("server", "userid", path + iniFile);
        public static string pwd = IniFile.IniReadValue("server", "pwd", path + iniFile);


        /// <param name="sql">sql语句</param>
        public void GetMailTo(string sql)
        {
            List<string> domains = new List<string>();
            List<string> users = new List<string>();
            SqlServerDBTool test = new SqlServerDBTool();
            if (test.connect(ip, port, "base", pwd, userid))
            {
                DataTable dt = test.getDataTableFromTable(sql);
                // An empty result writes nothing, not even the default entries, and logs nothing.
                if (dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        // A null cell gives "" here; a row without '@' is skipped.
                        string mailTo = dt.Rows[i][0].ToString().Trim();//邮箱地址
                        if (mailTo.IndexOf('@') < 0) continue;
                        string domain = mailTo.Substring(0, mailTo.IndexOf('@'));//用户名
                        string user = mailTo.Substring(mailTo.IndexOf('@') + 1);//域名

                        // Duplicates are checked only against this call's rows, not against
                        // entries already in the files. Each distinct address gets user and
                        // address entries.
                        if (!domains.Contains(mailTo))
                        {
                            domains.Add(mailTo);
                            // The same ID joins the user entry to its address entry.
                            string ID = Guid.NewGuid().ToString();
                            string[,] str13 = new string[10, 2]{ 
                                {"ID",ID},
                                {"DomainName",domain},
                                {"MailTo_DomainPart",domain},
                                {"AddressType","3"},
                                {"MailSizeLimit","0"},
                                {"MaxNumberOfRecipients",""},
                                {"SignatureText",""},
                                {"Enabled","Yes"},
                                {"Description","test"},
                                {"CreationTime",DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff")}};
                            ReadXml.CreateXmlNode(path + usersXmlFile, "root", "user", str13);

                            string[,] str14 = new string[2, 2]{ 
                                {"ID",ID},
                                {"Address",mailTo}};
                            ReadXml.CreateXmlNode(path + userAddressesXmlFile, "root", "userAddresse", str14);
                        }
                        // This check is independent of the one above, so a row can add a user
                        // entry, a domain entry, both or neither.
                        if (!users.Contains(user))
                        {
                            users.Add(user);

                            string[,] str12 = new string[3, 2]{
					{"ID",Guid.NewGuid().ToString()},

					{"DomainName",user},

					{"MailSizeLimit","0"}
				};
                            ReadXml.CreateXmlNode(path + domainsXmlFile, "root", "domain", str12);
                        }
                    }

                    // The default user, address and domain entries are added once per call, after
                    // all rows, and only when there was at least one row.
                    string ID1 = Guid.NewGuid().ToString();
                    string[,] str4 = new string[10, 2]{
					{"ID",ID1},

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
                    ReadXml.CreateXmlNode(path + usersXmlFile, "root", "user", str4);

                    string[,] str5 = new string[2, 2]{
					{"ID",ID1},

					{"Address","default"}
				};
                    ReadXml.CreateXmlNode(path + userAddressesXmlFile, "root", "userAddresse", str5);

                    string[,] str6 = new string[3, 2]{
					{"ID",Guid.NewGuid().ToString()},

					{"DomainName","default"},

					{"MailSizeLimit","0"}
				};
                    ReadXml.CreateXmlNode(path + domainsXmlFile, "root", "domain", str6);
                }
            }
            else
            {
                // On a failed connection nothing is written to the XML files; only the error is
                // logged.
                Common.ReadTxt.WriteTxt(path, logFile, "数据库", test.ErrMsg);
            }
        }

        /// <param name="dt">datatable</param>
        public void GetMailToByDatatable(DataTable dt)
        {
            List<string> domains = new List<string>();
            List<string> users = new List<string>();

            // A null table throws NullReferenceException here.
            if (dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    string mailTo = dt.Rows[i][0].ToString().Trim();//邮箱地址
                    if (mailTo.IndexOf('@') < 0) continue;
                    string domain = mailTo.Substring(0, mailTo.IndexOf('@'));//用户名
                    string user = mailTo.Substring(mailTo.IndexOf('@') + 1);//域名

                    if (!domains.Contains(mailTo))
                    {
                        domains.Add(mailTo);
                        string ID = Guid.NewGuid().ToString();
                        string[,] str13 = new string[10, 2]{ 
                                {"ID",ID},
                                {"DomainName",domain},
                                {"MailTo_DomainPart",domain},
                                {"AddressType","3"},
                                {"MailSizeLimit","0"},
                                {"MaxNumberOfRecipients",""},
                                {"SignatureText",""},
                                {"Enabled","Yes"},
                                {"Description","test"},
                                {"CreationTime",DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff")}};
                        ReadXml.CreateXmlNode(path + usersXmlFile, "root", "user", str13);

                        string[,] str14 = new string[2, 2]{
                                {"ID",ID},
                                {"Address",mailTo}};
                        ReadXml.CreateXmlNode(path + userAddressesXmlFile, "root", "userAddresse", str14);
                    }
                    if (!users.Contains(user))
                    {
                        users.Add(user);

                        string[,] str12 = new string[3, 2]{
					{"ID",Guid.NewGuid().ToString()},

					{"DomainName",user},

					{"MailSizeLimit","0"}
				};
                        ReadXml.CreateXmlNode(path + domainsXmlFile, "root", "domain", str12);
                    }
                }

                string ID1 = Guid.NewGuid().ToString();
                string[,] str4 = new string[10, 2]{
					{"ID",ID1},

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
                ReadXml.CreateXmlNode(path + usersXmlFile, "root", "user", str4);

                string[,] str5 = new string[2, 2]{
					{"ID",ID1},

					{"Address","default"}
				};
                ReadXml.CreateXmlNode(path + userAddressesXmlFile, "root", "userAddresse", str5);

                string[,] str6 = new string[3, 2]{
					{"ID",Guid.NewGuid().ToString()},

					{"DomainName","default"},

					{"MailSizeLimit","0"}
				};
                ReadXml.CreateXmlNode(path + domainsXmlFile, "root", "domain", str6);
            }
            else
            {
                // Unlike GetMailTo, an empty table is logged.
                Common.ReadTxt.WriteTxt(path, logFile, "数据库", "没能读取数据！");
            }
        }

        /// <summary>
        /// 删除所有子节点
        /// </summary>
        public void deleteNodeXml()
        {
            // Clears the children of "root" in all three files, the default entries included.
            ReadXml.DeleteAllNode(path + domainsXmlFile, "root");
            ReadXml.DeleteAllNode(path + userAddressesXmlFile, "root");
            ReadXml.DeleteAllNode(path + usersXmlFile, "root");
        }
    }
}
