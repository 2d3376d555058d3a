using System;
using System.IO;

// The code keeps state in static fields (one zip stream per process, Panfen.ErMesg), so test classes run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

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
