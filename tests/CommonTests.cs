using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Common;
using Xunit;

namespace Tests
{
    public class EncryptionTests
    {
        [Fact]
        public void FileJiaMiEncryptsInPlaceAndFileJieMiGivesTheOriginalBack()
        {
            string dir = TestDir.New();
            byte[] original = Encoding.UTF8.GetBytes("plain file text, longer than one hundred bytes so that the copy loop runs more than once over the buffer......");
            File.WriteAllBytes(dir + "\\a.bin", original);
            Encryption enc = new Encryption();
            Assert.True(enc.FileJiaMi(dir + "\\a.bin", "12345678"));
            Assert.NotEqual(original, File.ReadAllBytes(dir + "\\a.bin"));
            Assert.True(enc.FileJieMi(dir + "\\a.bin", dir + "\\b.bin", "12345678"));
            Assert.Equal(original, File.ReadAllBytes(dir + "\\b.bin"));
        }

        [Fact]
        public void TextRoundTripsWithAnEightCharacterKey()
        {
            Encryption enc = new Encryption();
            string secret = enc.JiamiText("考试 answer", "abcdefgh");
            Assert.NotEqual("考试 answer", secret);
            Assert.Equal("考试 answer", enc.JiemiText(secret, "abcdefgh"));
        }

        [Fact]
        public void NeicunJiamiRoundTripsAnObjectAndRefusesAChangedFile()
        {
            string file = TestDir.New() + "\\obj.dat";
            Encryption enc = new Encryption();
            Assert.True(enc.NeicunJiami(new List<string> { "one", "two" }, "12345678", file));
            Assert.Equal(new List<string> { "one", "two" }, enc.NeicunJiemi(file, "12345678"));

            byte[] bytes = File.ReadAllBytes(file);
            bytes[bytes.Length - 1] ^= 0xFF;
            File.WriteAllBytes(file, bytes);
            Assert.Equal(false, enc.NeicunJiemi(file, "12345678"));
        }

        [Fact]
        public void ShiftCipherRoundTrips()
        {
            Encryption enc = new Encryption();
            Assert.Equal("ijk", enc.encode("abc"));
            Assert.Equal("Hello, 世界", enc.decode(enc.encode("Hello, 世界")));
        }
    }

    public class InfoAndMd5Tests
    {
        [Fact]
        public void SerializeRoundTrips()
        {
            Assert.Equal("value", Info.Deserialize(Info.Serialize("value")));
        }

        [Theory]
        [InlineData("192.168.0.1", true)]
        [InlineData("255.255.255.255", true)]
        [InlineData("256.1.1.1", false)]
        [InlineData("1.2.3", false)]
        public void ValidateIPChecksEachOctet(string ip, bool valid)
        {
            Assert.Equal(valid, Info.ValidateIP(ip));
            Assert.Equal(valid, Services.ValidateIP(ip));
        }

        [Fact]
        public void CreateNumGivesSixDistinctDigits()
        {
            string num = Info.CreateNum();
            Assert.Equal(6, num.Length);
            Assert.Equal(6, new HashSet<char>(num).Count);
        }

        [Fact]
        public void GetMsgHeadJoinsTheFirstTwoBytes()
        {
            Assert.Equal("712", Info.getMsgHead(new byte[] { 7, 12, 99 }));
        }

        [Fact]
        public void DigestsOfKnownInput()
        {
            byte[] hello = Encoding.ASCII.GetBytes("hello world");
            Assert.Equal("5EB63BBBE01EEED093CB22BB8F5ACDC3", MD5Help.Encrypt(hello));
            string file = TestDir.New() + "\\h.txt";
            File.WriteAllBytes(file, hello);
            Assert.Equal("5eb63bbbe01eeed093cb22bb8f5acdc3", MD5Help.GetMD5HashFromFile(file));
            Assert.Equal("5EB63BBBE01EEED093CB22BB8F5ACDC3", MD5Help.UserMd5("hello world"));
            Assert.Equal("E01EEED093CB22BB", MD5Help.GetMd5Str("hello world"));
        }

        [Fact]
        public void YanzhengMD5AcceptsTheHeaderAndRefusesAChangedByte()
        {
            byte[] data = Encoding.ASCII.GetBytes("payload bytes");
            byte[] signed = MD5Help.GetByteMD5(data);
            Assert.True(MD5Help.yanzhengMD5(signed));
            signed[signed.Length - 1] ^= 1;
            Assert.False(MD5Help.yanzhengMD5(signed));
        }
    }

    public class TextAndXmlFileTests
    {
        [Fact]
        public void WriteTxtAppendsOneTypedLinePerCall()
        {
            string dir = TestDir.New() + "\\";
            ReadTxt.WriteTxt(dir, "t.log", "db", "first");
            ReadTxt.WriteTxt(dir, "t.log", "ftp", "second");
            string[] lines = File.ReadAllLines(dir + "t.log");
            Assert.Equal(2, lines.Length);
            Assert.Matches(@"^\[\d{4}/\d{2}/\d{2}  \d{2}:\d{2}:\d{2}\] \[db\] first$", lines[0]);
            Assert.EndsWith("] [ftp] second", lines[1]);
        }

        [Fact]
        public void CommonReadXmlReadsAndWritesTheConfigFile()
        {
            string dir = TestDir.New() + "\\";
            File.WriteAllText(dir + "config.xml", "<config><server>a</server><port>1</port><port>2</port></config>");
            Common.ReadXml.FileName = "config.xml";
            Assert.Equal("a", Common.ReadXml.ReadXmlNode(dir, "server"));
            Assert.Equal(new List<string> { "1", "2" }, Common.ReadXml.ReadXmlSameNode(dir, "config/port"));
            Common.ReadXml.WriteXmlNode(dir, "server", "b");
            Assert.Equal("b", Common.ReadXml.ReadXmlNode(dir, "server"));
        }
    }

    public class PingAndServicesTests
    {
        [Fact]
        public void PingsLoopback()
        {
            Assert.True(PingServer.PingIP("127.0.0.1"));
        }

        [Fact]
        public void PingIP_SportTellsAnOpenPortFromAClosedOne()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            try
            {
                Assert.True(PingServer.PingIP_Sport("127.0.0.1", port));
            }
            finally
            {
                listener.Stop();
            }
            Assert.False(PingServer.PingIP_Sport("127.0.0.1", port));
        }

        [Fact]
        public void CreateFileAndIsFileExist()
        {
            string dir = TestDir.New() + "\\";
            Assert.False(Services.IsFileExist(dir, "n.txt"));
            Services.CreateFile(dir, "n.txt");
            Assert.True(Services.IsFileExist(dir, "n.txt"));
            Assert.Equal(0, new FileInfo(dir + "n.txt").Length);
        }

        [Fact]
        public void ServiceIsExistedFindsAnInstalledService()
        {
            string installed = Path.GetFileName(Directory.GetFiles("/etc/init.d")[0]);
            Assert.True(new Services().ServiceIsExisted(installed));
            Assert.False(new Services().ServiceIsExisted("no-such-service-" + Guid.NewGuid()));
        }
    }
}
