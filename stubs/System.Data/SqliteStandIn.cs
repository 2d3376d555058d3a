// Shared part of the stand-ins for Jet (OleDb), the dBase and FoxPro ODBC drivers and SQL Server,
// none of which these machines have (Mono's System.Data.OleDb is not implemented at all). The data
// lives in SQLite files through Mono.Data.Sqlite; each stand-in only says which file its connection
// string names. Compiled into Enterprise on non-Windows builds, where it takes the framework's place.
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using Mono.Data.Sqlite;

namespace StandIns.Sqlite
{
    public abstract class Connection : IDisposable
    {
        private SqliteConnection m_pInner;
        private bool m_Open;

        protected Connection(string connectionString) { ConnectionString = connectionString; }

        public string ConnectionString { get; set; }

        public ConnectionState State { get { return m_Open ? ConnectionState.Open : ConnectionState.Closed; } }

        internal SqliteTransaction ActiveTransaction { get; set; }

        /// <summary>The SQLite file the connection string names, or null where each command names its own.</summary>
        protected abstract string DatabaseFile();

        /// <summary>Lets a command name its table by a file path; gives the SQL to run and that file, if any.</summary>
        internal virtual string Rewrite(string sql, out string file) { file = null; return sql; }

        public void Open()
        {
            string file = DatabaseFile();
            m_Open = true;
            if (file != null) Inner(file);
        }

        internal SqliteConnection Inner(string file)
        {
            if (m_pInner == null && (file == null || !m_Open)) throw new InvalidOperationException("The connection is not open.");
            if (m_pInner == null)
            {
                m_pInner = new SqliteConnection("Data Source=" + file);
                m_pInner.Open();
            }
            return m_pInner;
        }

        public void Close()
        {
            if (m_pInner != null) m_pInner.Dispose();
            m_pInner = null;
            m_Open = false;
        }

        public void Dispose() { Close(); }

        /// <summary>The one file that holds the tables of a dBASE folder.</summary>
        internal static string FolderFile(string folder)
        {
            folder = ConnectionStrings.LocalPath(folder).TrimEnd(Path.DirectorySeparatorChar);
            if (!Directory.Exists(folder)) throw new DirectoryNotFoundException("Could not find folder " + folder);
            return Path.Combine(folder, "dbase.sqlite");
        }
    }

    public class Parameter
    {
        protected Parameter(string name) { ParameterName = name; }
        public string ParameterName { get; set; }
        public object Value { get; set; }
    }

    public abstract class Command : IDisposable
    {
        private readonly List<Parameter> m_pParameters = new List<Parameter>();

        public string CommandText { get; set; }
        public CommandType CommandType { get; set; }
        public List<Parameter> Parameters { get { return m_pParameters; } }

        internal abstract Connection BaseConnection { get; }

        /// <summary>Throws where the provider refuses to run the command as it stands.</summary>
        internal virtual void Validate() { }

        /// <summary>Parameters named in the SQL bind by name, the others by position ("?").</summary>
        internal SqliteCommand Build()
        {
            Validate();
            string file;
            string sql = BaseConnection.Rewrite(CommandText, out file);
            SqliteConnection conn = BaseConnection.Inner(file);
            SqliteCommand c = new SqliteCommand(sql, conn);
            c.Transaction = BaseConnection.ActiveTransaction;
            foreach (Parameter p in m_pParameters)
            {
                bool named = p.ParameterName != null && sql.Contains(p.ParameterName);
                c.Parameters.Add(new SqliteParameter(named ? p.ParameterName : null, p.Value ?? DBNull.Value));
            }
            return c;
        }

        public int ExecuteNonQuery()
        {
            using (SqliteCommand c = Build()) return c.ExecuteNonQuery();
        }

        public object ExecuteScalar()
        {
            using (SqliteCommand c = Build()) return c.ExecuteScalar();
        }

        public void Dispose() { }
    }

    public abstract class DataAdapter : IDisposable
    {
        internal Command Select { get; set; }

        /// <summary>Opens a closed connection for the query and closes it again.</summary>
        public int Fill(DataTable dataTable)
        {
            Connection conn = Select.BaseConnection;
            bool wasClosed = conn.State == ConnectionState.Closed;
            if (wasClosed) conn.Open();
            try
            {
                using (SqliteCommand c = Select.Build())
                using (SqliteDataAdapter a = new SqliteDataAdapter(c))
                {
                    return a.Fill(dataTable);
                }
            }
            finally
            {
                if (wasClosed) conn.Close();
            }
        }

        public void Dispose() { }
    }
}
