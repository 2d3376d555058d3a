using System;
using System.IO;

namespace Tests
{
    /// <summary>A fresh folder under the temp folder, its path ending in a backslash as the code expects.</summary>
    internal static class TestDir
    {
        public static string New()
        {
            string dir = Path.Combine(Path.GetTempPath(), "ent_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }
    }
}
