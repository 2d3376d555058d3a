// Part of the SQLite stand-ins (ADOX here, and the Jet, ODBC and SQL Server ones compiled into
// Enterprise): reading a connection string and making its Windows paths usable on this machine.
using System.IO;
using System.Text.RegularExpressions;

namespace StandIns.Sqlite
{
    public static class ConnectionStrings
    {
        /// <summary>The value of key in a connection string, quoted or not, any case of the key; null when absent.</summary>
        public static string Value(string connectionString, string key)
        {
            Match m = Regex.Match(connectionString, "(^|;)\\s*" + key.Replace(" ", "\\s+") + "\\s*=\\s*('([^']*)'|\"([^\"]*)\"|([^;]*))", RegexOptions.IgnoreCase);
            if (!m.Success) return null;
            return (m.Groups[3].Success ? m.Groups[3].Value : m.Groups[4].Success ? m.Groups[4].Value : m.Groups[5].Value).Trim();
        }

        /// <summary>A Windows path made usable here.</summary>
        public static string LocalPath(string path) { return path.Replace('\\', Path.DirectorySeparatorChar); }
    }
}
