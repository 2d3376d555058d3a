// Stand-in for ADOX (Microsoft ADO Extensions), the COM catalog that creates Jet .mdb files: there
// is no Jet or COM here, so Create makes an empty SQLite database at the connection string's Data
// Source, the same file the OleDb stand-in opens.
using Mono.Data.Sqlite;
using StandIns.Sqlite;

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
            string path = ConnectionStrings.LocalPath(ConnectionStrings.Value(connectString, "Data Source"));
            SqliteConnection.CreateFile(path);
            SqliteConnection conn = new SqliteConnection("Data Source=" + path);
            conn.Open();
            ActiveConnection = conn;
            return conn;
        }
    }
}
