using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Common;
using MimeKit;
using Xunit;

namespace Tests
{
    public class SendMailTests
    {
        private static MimeMessage Received(string subject)
        {
            string dir = Path.Combine(Environment.GetEnvironmentVariable("SMTP_MAILDIR"), "new");
            foreach (string f in Directory.GetFiles(dir))
            {
                MimeMessage m = MimeMessage.Load(f);
                if (m.Subject == subject) return m;
            }
            return null;
        }

        [Fact]
        public void SendsWithAndWithoutAnAttachment()
        {
            string file = TestDir.New() + "/report.txt";
            File.WriteAllText(file, "attached text");
            string subject = "with " + Guid.NewGuid();
            Assert.True(SendMail.sendMail("from@exam.com", "to@exam.com", subject, "the body", file));
            MimeMessage m = Received(subject);
            Assert.Equal("from@exam.com", ((MailboxAddress)m.From[0]).Address);
            Assert.Equal("to@exam.com", ((MailboxAddress)m.To[0]).Address);
            Assert.Equal("the body", m.TextBody.Trim().TrimStart('\uFEFF'));
            MimePart part = (MimePart)System.Linq.Enumerable.First(m.Attachments);
            Assert.Equal("report.txt", part.FileName);
            MemoryStream ms = new MemoryStream();
            part.Content.DecodeTo(ms);
            Assert.Equal("attached text", Encoding.UTF8.GetString(ms.ToArray()));

            string plain = "plain " + Guid.NewGuid();
            Assert.True(SendMail.sendMail("from@exam.com", "to@exam.com", plain, "no file", null));
            Assert.Empty(Received(plain).Attachments);
        }

        [Fact]
        public void AMalformedAddressGivesFalse()
        {
            Assert.False(SendMail.sendMail("not an address", "to@exam.com", "s", "b", null));
            Assert.False(string.IsNullOrEmpty(SendMail.ErrMsg));
        }
    }

    public class FtpOperationTests
    {
        private static readonly string Port = Environment.GetEnvironmentVariable("FTP_PORT");
        private static readonly string User = Environment.GetEnvironmentVariable("FTP_USER");
        private static readonly string Password = Environment.GetEnvironmentVariable("FTP_PASSWORD");

        [Fact]
        public void UploadsAndDownloadsTheSameBytes()
        {
            FtpOperation ftp = new FtpOperation();
            Assert.True(ftp.ConnectFtp("127.0.0.1", Port, User, Password));
            string dir = TestDir.New();
            byte[] bytes = new byte[70000];
            new Random(1).NextBytes(bytes);
            string name = "up" + Guid.NewGuid().ToString("N") + ".bin";
            File.WriteAllBytes(dir + "\\" + name, bytes);
            Assert.True(ftp.UploadFile(dir + "\\" + name));
            Directory.CreateDirectory(dir + "\\down");
            Assert.True(ftp.DownloadFile(dir + "\\down", name));
            Assert.Equal(bytes, File.ReadAllBytes(dir + "\\down\\" + name));

            Directory.CreateDirectory(Path.Combine(Environment.GetEnvironmentVariable("FTP_DIR"), "sub"));
            Assert.True(ftp.UploadFile(dir + "\\" + name, "sub"));
            Assert.Equal(bytes, File.ReadAllBytes(Path.Combine(Environment.GetEnvironmentVariable("FTP_DIR"), "sub", name)));
            Directory.CreateDirectory(dir + "\\down2");
            Assert.True(ftp.DownloadFile(dir + "\\down2", name, "sub"));
            Assert.Equal(bytes, File.ReadAllBytes(dir + "\\down2\\" + name));
        }

        [Fact]
        public void ConnectFormsAndWrongCredentials()
        {
            FtpOperation ftp = new FtpOperation();
            Assert.True(ftp.ConFtp("127.0.0.1", Port, User, Password));

            // ConFtp hangs up once it has the greeting: the server then reads the end of the stream.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            Task<int> server = Task.Run(() =>
            {
                using (TcpClient c = listener.AcceptTcpClient())
                {
                    NetworkStream ns = c.GetStream();
                    ns.Write(Encoding.ASCII.GetBytes("220 ready\r\n"), 0, 11);
                    ns.ReadTimeout = 1000;
                    return ns.Read(new byte[16], 0, 16);
                }
            });
            Assert.True(ftp.ConFtp("127.0.0.1", ((IPEndPoint)listener.LocalEndpoint).Port.ToString(), User, Password));
            Assert.Equal(0, server.Result);
            listener.Stop();
            Assert.True(ftp.SetFtpConnect("127.0.0.1", Port, User, Password));
            Assert.Equal("ftp://127.0.0.1:" + Port, ftp.ftpUriString);
            Assert.False(ftp.ConnectFtp("127.0.0.1", Port, User, "wrong"));
            Assert.False(ftp.DownloadFile(TestDir.New(), "missing.bin"));
        }
    }
}
