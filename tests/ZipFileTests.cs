using System.IO;
using Common;
using Xunit;

namespace Tests
{
    public class ZipFileTests
    {
        [Fact]
        public void ZipsAFolderAndUnzipsIt()
        {
            string dir = TestDir.New();
            Directory.CreateDirectory(dir + "\\src\\sub\\deep");
            Directory.CreateDirectory(dir + "\\src\\empty");
            File.WriteAllText(dir + "\\src\\a.txt", "alpha");
            File.WriteAllText(dir + "\\src\\sub\\b.txt", "beta");
            File.WriteAllText(dir + "\\src\\sub\\deep\\c.txt", "gamma");
            ZipFile zip = new ZipFile();
            Assert.True(zip.CreateZipFile(dir + "\\out.zip"));
            Assert.True(zip.Zip_Directory(dir + "\\src"));
            Assert.True(zip.CloseZipStream());

            Directory.CreateDirectory(dir + "\\x");
            Assert.True(zip.unZipFile(dir + "\\out.zip", dir + "\\x"));
            Assert.Equal("alpha", File.ReadAllText(dir + "\\x\\src\\a.txt"));
            Assert.Equal("beta", File.ReadAllText(dir + "\\x\\src\\sub\\b.txt"));
            Assert.True(Directory.Exists(dir + "\\x\\src\\empty"));

            // The same folder under a password: sub's own file comes after the folder below it.
            Assert.True(zip.CreateZipFile(dir + "\\p.zip", "pw"));
            Assert.True(zip.Zip_Directory(dir + "\\src"));
            Assert.True(zip.CloseZipStream());
            Assert.True(zip.unZipFile(dir + "\\p.zip", dir + "\\y", "pw"));
            Assert.Equal("beta", File.ReadAllText(dir + "\\y\\src\\sub\\b.txt"));
        }
    }
}

namespace Tests
{
    using System.Collections.Generic;
    using ICSharpCode.SharpZipLib.Zip;
    using Xunit;

    public class ZipFileRulesTests
    {
        [Fact]
        public void ZipFileMovesTheFileIntoAPasswordArchive()
        {
            string dir = TestDir.New();
            File.WriteAllText(dir + "\\secret.txt", "hidden");
            Common.ZipFile zip = new Common.ZipFile();
            Assert.True(zip.CreateZipFile(dir + "\\p.zip", "pw"));
            Assert.True(zip.Zip_File(dir + "\\secret.txt"));
            Assert.True(zip.CloseZipStream());
            Assert.False(File.Exists(dir + "\\secret.txt"));

            Assert.Equal(new List<string> { "secret.txt" }, zip.getZipFileNameList(dir + "\\p.zip", dir + "\\list", "pw"));
            Directory.CreateDirectory(dir + "\\bad");
            Assert.False(zip.unZipFile(dir + "\\p.zip", dir + "\\bad", "wrong"));
            Directory.CreateDirectory(dir + "\\out");
            Assert.True(zip.unZipFile(dir + "\\p.zip", dir + "\\out", "pw"));
            Assert.Equal("hidden", File.ReadAllText(dir + "\\out\\secret.txt"));
        }

        [Fact]
        public void CloseZipStreamWithoutAnArchiveFails()
        {
            Assert.False(new Common.ZipFile().CloseZipStream());
        }

        [Fact]
        public void UnZipFileSkipsAnEntryThatWouldLandOutsideTheTarget()
        {
            string dir = TestDir.New();
            using (ZipOutputStream z = new ZipOutputStream(File.Create(dir + "\\evil.zip")))
            {
                z.PutNextEntry(new ZipEntry("../evil.txt"));
                z.Write(new byte[] { 65 }, 0, 1);
                z.PutNextEntry(new ZipEntry("ok.txt"));
                z.Write(new byte[] { 66 }, 0, 1);
            }
            Directory.CreateDirectory(dir + "\\out");
            Assert.True(new Common.ZipFile().unZipFile(dir + "\\evil.zip", dir + "\\out"));
            Assert.True(File.Exists(dir + "\\out\\ok.txt"));
            Assert.False(File.Exists(dir + "\\evil.txt"));
        }
    }
}
