// Stand-in for ADOX (Microsoft ADO Extensions), the COM catalog that creates Jet .mdb files: there
// is no Jet or COM here, so Create makes an empty SQLite database at the connection string's Data
// Source, the same file the OleDb stand-in opens.
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace ADOX
{
    public interface Catalog
    {
        object Create(string connectString);
        object ActiveConnection { get; set; }
    }

    public class CatalogClass : Catalog
    {
        public object ActiveConnection { get; set; }

        public object Create(string connectString)
        {
            Match m = Regex.Match(connectString, @"data\s+source\s*=\s*('([^']*)'|""([^""]*)""|([^;]*))", RegexOptions.IgnoreCase);
            string path = (m.Groups[2].Success ? m.Groups[2].Value : m.Groups[3].Success ? m.Groups[3].Value : m.Groups[4].Value).Trim().Replace('\\', System.IO.Path.DirectorySeparatorChar);
            SqliteConnection.CreateFile(path);
            SqliteConnection conn = new SqliteConnection("Data Source=" + path);
            conn.Open();
            ActiveConnection = conn;
            return conn;
        }
    }
}
