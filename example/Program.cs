using System;
using System.IO;

// Zips a folder and lists the archive, grades a typed answer and makes an e-mail status code.
class Example
{
    static void Main()
    {
        string dir = Path.Combine(Path.GetTempPath(), "example_" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir + "\\docs");
        File.WriteAllText(dir + "\\docs\\note.txt", "hello");

        Common.ZipFile zip = new Common.ZipFile();
        zip.CreateZipFile(dir + "\\docs.zip");
        zip.Zip_Directory(dir + "\\docs");
        zip.CloseZipStream();
        Console.WriteLine("archive holds: " + string.Join(", ", zip.getZipFileNameList(dir + "\\docs.zip", dir + "\\list", null)));

        var typed = Common.Panfen.DzPf("The quick brown fox jumps", "The quick brown fox jumps over");
        Console.WriteLine("typing score: " + typed["cj"] + ", answer: " + typed["answer"]);

        Obvilin.EmailStatus status = new Obvilin.EmailStatus { has_ca = true, QuestionNum = 12345 };
        Console.WriteLine("status code: " + status.GeneratePassword());
    }
}
