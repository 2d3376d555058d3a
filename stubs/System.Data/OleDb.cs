// Stand-in for the Jet OLE DB provider (see SqliteStandIn.cs): an .mdb is a SQLite file at the Data
// Source path; with "Extended Properties=dBASE IV" the Data Source is a folder whose tables live in
// one SQLite file there, shared with the dBase and FoxPro ODBC stand-in.
using System;
using System.Data;
using System.IO;
using Mono.Data.Sqlite;
using StandIns.Sqlite;

namespace System.Data.OleDb
{
    public class OleDbConnection : Connection
    {
        public OleDbConnection(string connectionString) : base(connectionString) { }

        protected override string DatabaseFile()
        {
            string source = ConnectionStrings.Value(ConnectionString, "Data Source");
            string props = ConnectionStrings.Value(ConnectionString, "Extended Properties") ?? "";
            if (props.IndexOf("dBASE", StringComparison.OrdinalIgnoreCase) >= 0) return FolderFile(source);
            string file = ConnectionStrings.LocalPath(source);
            if (!File.Exists(file)) throw new FileNotFoundException("Could not find file '" + source + "'.");
            return file;
        }

        public OleDbCommand CreateCommand() { return new OleDbCommand(null, this); }

        /// <summary>The tables: one row each, with TABLE_NAME and TABLE_TYPE.</summary>
        public DataTable GetOleDbSchemaTable(Guid schema, object[] restrictions)
        {
            DataTable dt = new DataTable();
            using (SqliteCommand c = new SqliteCommand("select name as TABLE_NAME, 'TABLE' as TABLE_TYPE from sqlite_master where type = 'table'", Inner(null)))
            using (SqliteDataAdapter a = new SqliteDataAdapter(c))
            {
                a.Fill(dt);
            }
            return dt;
        }
    }

    public class OleDbCommand : Command
    {
        public OleDbCommand() { }
        public OleDbCommand(string sql, OleDbConnection connection) { CommandText = sql; Connection = connection; }
        public OleDbConnection Connection { get; set; }
        internal override Connection BaseConnection { get { return Connection; } }
    }

    public class OleDbParameter : Parameter
    {
        public OleDbParameter(string name, OleDbType type) : base(name) { }
    }

    public class OleDbDataAdapter : DataAdapter
    {
        public OleDbDataAdapter(string sql, OleDbConnection connection) { Select = new OleDbCommand(sql, connection); }
    }
}
