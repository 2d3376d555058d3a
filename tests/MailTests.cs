using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Net;
using System.Text;
using LumiSoft.MailServer;
using LumiSoft.Net.Mail;
using LumiSoft.Net.SMTP.Relay;
using MailServer;
using MailServer.Relay;
using MimeKit;
using RemoteAccountSync;
using Xunit;

namespace Tests
{
    public class RemoteMailboxPollerTests
    {
        private static string Env(string name) { return Environment.GetEnvironmentVariable(name); }

        [Fact]
        public void FetchRemoteMailMovesEachRemoteMessageIntoTheOwnersInbox()
        {
            string maildir = Env("POP3_MAILDIR");
            foreach (string f in Directory.GetFiles(maildir, "*", SearchOption.AllDirectories)) File.Delete(f);
            File.WriteAllText(maildir + "/new/1.eml", "From: a@x.com\r\nTo: popuser@x.com\r\nSubject: one\r\n\r\nfirst\r\n");
            File.WriteAllText(maildir + "/new/2.eml", "From: a@x.com\r\nTo: popuser@x.com\r\nSubject: two\r\n\r\nsecond\r\n");

            string data = TestDir.New();
            File.WriteAllText(data + "/mailusers.xml",
                "<Users><User><User_Id>1</User_Id><UserName>alice</UserName></User><User><User_Id>2</User_Id><UserName>bob</UserName></User></Users>");
            string account = "<UserRemoteServer><User_Id>{0}</User_Id><Enabled>{1}</Enabled><Server>127.0.0.1</Server><Port>{2}</Port>" +
                "<UserName>" + Env("POP3_USER") + "</UserName><Password>" + Env("POP3_PASSWORD") + "</Password><SSL>false</SSL></UserRemoteServer>";
            File.WriteAllText(data + "/remoteservers.xml", "<UserRemoteServers>" +
                string.Format(account, 2, "true", 1) +                      // unreachable: fails, the others go on
                string.Format(account, 2, "false", Env("POP3_PORT")) +      // disabled
                string.Format(account, 9, "true", Env("POP3_PORT")) +       // no such user
                string.Format(account, 1, "true", Env("POP3_PORT")) + "</UserRemoteServers>");

            RemoteMailboxPoller poller = new RemoteMailboxPoller(new VirtualServer("test", data + "/MailStore"), new XmlMailServerApi(data));
            poller.SetLogPath(data);
            poller.FetchRemoteMail();

            string[] stored = Directory.GetFiles(data + "/MailStore/alice/Inbox", "*.eml");
            Assert.Equal(2, stored.Length);
            Assert.Contains(stored, f => File.ReadAllText(f).Contains("Subject: two"));
            Assert.False(Directory.Exists(data + "/MailStore/bob"));
            Assert.Empty(Directory.GetFiles(maildir + "/new"));
            Assert.Empty(Directory.GetFiles(maildir + "/cur"));
            Assert.Contains("S: +OK", File.ReadAllText(data + "/GetPopMail(" + DateTime.Today.ToString("yyMMdd") + ").log"));
            Assert.False(poller.GetIsProcessing());
        }

        [Fact]
        public void AFailureToLoadTheUsersIsLoggedAndLeavesTheFetchDue()
        {
            RemoteMailboxPoller poller = new RemoteMailboxPoller(new VirtualServer("missing", TestDir.New()), new XmlMailServerApi(TestDir.New()));
            poller.FetchRemoteMail();
            Assert.True(poller.IsFetchDue());
            Assert.Contains("[missing]", File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "error.log")));
        }
    }

    public class RelayVariablesManagerTests
    {
        [Fact]
        public void ProcessReplacesEachKnownVariable()
        {
            byte[] raw = Encoding.ASCII.GetBytes("Subject: Hi: there\r\nX-Tag: t1\r\n\r\nbody text\r\n");
            Relay_Session session = new Relay_Session
            {
                ID = "S1", MessageID = "M1", From = "a@x.com", To = "b@y.com",
                RemoteEndPoint = new IPEndPoint(IPAddress.Parse("203.0.113.9"), 25), MessageStream = new MemoryStream(raw)
            };
            RelayServer server = new RelayServer { UndeliveredAfter = 150 };
            RelayVariablesManager m = new RelayVariablesManager(server, session, "550 no", new Mail_Message(new MemoryStream(raw)));
            Assert.Equal("[a@x.com>b@y.com S1 M1 550 no 2 " + Dns.GetHostName() + " " + DateTime.Now.ToString("yyyy") + "] body text|Hi: there|t1|",
                m.Process("[{SENDER}>{RECIPIENT} {SESSION_ID} {MESSAGE_ID} {RELAY_ERROR} {QUEUE_MESSAGE_FOR_DAYS} {COMPUTER_NAME} {COMPUTER_DATETIME:\"yyyy\"}] {MESSAGE_BODY_TEXT}|{MESSAGE_HEADER_ITEM:Subject:}|{MESSAGE_HEADER_ITEM:X-Tag}|{UNKNOWN}").Replace("\r", "").Replace("\n", ""));
            string ip = m.Process("{ORIGINATOR_IP}");
            Assert.False(string.IsNullOrEmpty(ip));
            Assert.Equal("a}{b", m.Process("a}{b"));
        }
    }

    public class EmailGradingTests
    {
        private static string Eml(bool withAttachment)
        {
            MimeMessage msg = new MimeMessage();
            msg.From.Add(MailboxAddress.Parse("ks@exam.com"));
            msg.To.Add(MailboxAddress.Parse("teacher@exam.com"));
            msg.Subject = "作业";
            BodyBuilder body = new BodyBuilder { TextBody = "请查收" };
            if (withAttachment) body.Attachments.Add("答案.txt", Encoding.UTF8.GetBytes("answer"));
            msg.Body = body.ToMessageBody();
            string file = TestDir.New() + "/m.eml";
            msg.WriteTo(file);
            return file;
        }

        private static DataTable Answer(string to, string subject, string content, string attachment)
        {
            DataTable dt = new DataTable();
            foreach (string c in new[] { "to", "subject", "content", "attachment" }) dt.Columns.Add(c);
            dt.Rows.Add(to, subject, content, attachment);
            return dt;
        }

        [Fact]
        public void ReadEmlFileReadsTheMailAndSavesItsAttachment()
        {
            string folder = TestDir.New();
            MailObj mail = new AnalyzeEmlFile().ReadEmlFile(Eml(true), folder)[0];
            Assert.Equal("teacher@exam.com", mail.MailTo);
            Assert.Equal("作业", mail.MailSubject);
            Assert.Equal("请查收", mail.MailContent.Trim());
            Assert.Equal("答案.txt", mail.AttachList[0][0]);
            Assert.Equal("answer", File.ReadAllText(mail.AttachList[0][1]));
        }

        [Fact]
        public void EmailPfScoresEachPoint()
        {
            Dictionary<string, double> right = Common.Panfen.EmailPf(Answer("teacher@exam.com", "作业", "请查收", "答案.txt"), Eml(true));
            Assert.Equal(new double[] { 2, 1, 1, 1 }, new[] { right["发送邮件得分"], right["邮件主题得分"], right["邮件内容得分"], right["附件得分"] });

            Dictionary<string, double> wrong = Common.Panfen.EmailPf(Answer("other@exam.com", "x", "y", "答案.txt"), Eml(false));
            Assert.Equal(new double[] { 0, 0, 0, 0 }, new[] { wrong["发送邮件得分"], wrong["邮件主题得分"], wrong["邮件内容得分"], wrong["附件得分"] });

            Dictionary<string, double> noAttachment = Common.Panfen.EmailPf(Answer("teacher@exam.com", "作业", "请查收", ""), Eml(false));
            Assert.Equal(2, noAttachment["邮件内容得分"]);
            Assert.False(noAttachment.ContainsKey("附件得分"));

            Dictionary<string, double> missing = Common.Panfen.EmailPf(Answer("a", "b", "c", ""), "/no/such.eml");
            Assert.Equal(0, missing["邮件题判分异常"]);
            Assert.StartsWith("Email试题判分异常:", Common.Panfen.ErMesg);
        }
    }
}
