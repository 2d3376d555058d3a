using System;
using System.IO;
using LumiSoft.MailServer;
using RemoteAccountSync;

namespace MailServer
{
    /// <summary>
    /// 程序入口：定时从用户的远程 POP3 账户收取邮件
    /// </summary>
    internal class Program
    {
        /// <param name="args">数据目录（默认为程序所在目录），存放用户数据、邮件库和日志</param>
        private static void Main(string[] args)
        {
            string dataFolder = args.Length > 0 ? args[0] : AppDomain.CurrentDomain.BaseDirectory;
            VirtualServer server = new VirtualServer("default", Path.Combine(dataFolder, "MailStore"));
            RemoteMailboxPoller poller = new RemoteMailboxPoller(server, new XmlMailServerApi(dataFolder));
            string logPath = Path.Combine(dataFolder, "Logs");
            Directory.CreateDirectory(logPath);
            poller.SetLogPath(logPath);
            poller.Enabled = true;
            Console.WriteLine("Polling remote mailboxes for " + dataFolder + "; press Enter to stop.");
            Console.ReadLine();
            poller.Dispose();
        }
    }
}
