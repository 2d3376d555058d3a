// Stand-in for the dBase and FoxPro ODBC drivers (see SqliteStandIn.cs): DefaultDir names the
// folder of dBASE tables; a bracketed table path such as [C:\data\t.dbf] names both the folder and
// the table t. The tables of a folder live in its one SQLite file, shared with the Jet stand-in.
using System.Text.RegularExpressions;
using StandIns.Sqlite;

namespace System.Data.Odbc
{
    public class OdbcConnection : Connection
    {
        public OdbcConnection(string connectionString) : base(connectionString) { }

        protected override string DatabaseFile()
        {
            string dir = ConnectionStrings.Value(ConnectionString, "DefaultDir");
            return string.IsNullOrEmpty(dir) ? null : FolderFile(dir);
        }

        internal override string Rewrite(string sql, out string file)
        {
            string folder = null;
            string result = Regex.Replace(sql, @"\[([^\]]*[\\/][^\]]*)\]", m =>
            {
                string path = m.Groups[1].Value.Replace('/', '\\');
                folder = path.Substring(0, path.LastIndexOf('\\'));
                string name = path.Substring(path.LastIndexOf('\\') + 1);
                return "[" + (name.IndexOf('.') >= 0 ? name.Substring(0, name.LastIndexOf('.')) : name) + "]";
            });
            file = folder == null ? null : FolderFile(folder);
            return result;
        }

        public OdbcCommand CreateCommand() { return new OdbcCommand { Connection = this }; }
    }

    public class OdbcCommand : Command
    {
        public OdbcConnection Connection { get; set; }
        internal override Connection BaseConnection { get { return Connection; } }
    }

    public class OdbcParameter : Parameter
    {
        public OdbcParameter(string name, object value) : base(name) { Value = value; }
    }

    public class OdbcDataAdapter : DataAdapter
    {
        public OdbcDataAdapter(string sql, string connectionString)
        {
            Select = new OdbcCommand { CommandText = sql, Connection = new OdbcConnection(connectionString) };
        }
    }
}
