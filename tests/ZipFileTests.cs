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
            Directory.CreateDirectory(dir + "\\src\\sub");
            Directory.CreateDirectory(dir + "\\src\\empty");
            File.WriteAllText(dir + "\\src\\a.txt", "alpha");
            File.WriteAllText(dir + "\\src\\sub\\b.txt", "beta");
            ZipFile zip = new ZipFile();
            Assert.True(zip.CreateZipFile(dir + "\\out.zip"));
            Assert.True(zip.Zip_Directory(dir + "\\src"));
            Assert.True(zip.CloseZipStream());

            Directory.CreateDirectory(dir + "\\x");
            Assert.True(zip.unZipFile(dir + "\\out.zip", dir + "\\x"));
            Assert.Equal("alpha", File.ReadAllText(dir + "\\x\\src\\a.txt"));
            Assert.Equal("beta", File.ReadAllText(dir + "\\x\\src\\sub\\b.txt"));
            Assert.True(Directory.Exists(dir + "\\x\\src\\empty"));
        }
    }
}
