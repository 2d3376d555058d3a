// Stand-in for SQL Server's client (see SqliteStandIn.cs): each Initial Catalog is one SQLite file,
// CATALOG.sqlite in the program's folder, which must exist as a database must on a server; any
// server, port and login are taken as given.
using System;
using System.Data;
using System.IO;
using Mono.Data.Sqlite;
using StandIns.Sqlite;

namespace System.Data.SqlClient
{
    public class SqlConnection : Connection
    {
        public SqlConnection(string connectionString) : base(connectionString) { }

        protected override string DatabaseFile()
        {
            string catalog = ConnectionStrings.Value(ConnectionString, "Initial Catalog");
            string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, catalog + ".sqlite");
            if (!File.Exists(file)) throw new InvalidOperationException("Cannot open database \"" + catalog + "\" requested by the login.");
            return file;
        }

        public SqlCommand CreateCommand() { return new SqlCommand(null, this); }

        public SqlTransaction BeginTransaction()
        {
            ActiveTransaction = Inner(null).BeginTransaction();
            return new SqlTransaction(this);
        }
    }

    public class SqlTransaction
    {
        private readonly SqlConnection m_pConnection;
        private readonly SqliteTransaction m_pInner;
        internal SqlTransaction(SqlConnection connection) { m_pConnection = connection; m_pInner = connection.ActiveTransaction; }

        /// <summary>Neither committed nor rolled back yet.</summary>
        internal bool Pending { get { return m_pInner != null && m_pConnection.ActiveTransaction == m_pInner; } }

        public void Commit() { m_pConnection.ActiveTransaction.Commit(); m_pConnection.ActiveTransaction = null; }
        public void Rollback() { m_pConnection.ActiveTransaction.Rollback(); m_pConnection.ActiveTransaction = null; }
    }

    public class SqlCommand : Command
    {
        public SqlCommand() { }
        public SqlCommand(string sql, SqlConnection connection) { CommandText = sql; Connection = connection; }
        public SqlConnection Connection { get; set; }
        public SqlTransaction Transaction { get; set; }
        internal override Connection BaseConnection { get { return Connection; } }

        /// <summary>As on SQL Server, a connection with a pending transaction runs only commands that carry it.</summary>
        internal override void Validate()
        {
            if (Connection != null && Connection.ActiveTransaction != null && (Transaction == null || !Transaction.Pending))
                throw new InvalidOperationException("The command requires a transaction when its connection is in a pending local transaction.");
        }
    }

    public class SqlParameter : Parameter
    {
        public SqlParameter(string name, SqlDbType type, int size) : base(name) { }
    }

    public class SqlDataAdapter : DataAdapter
    {
        public SqlDataAdapter() { }
        public SqlDataAdapter(string sql, SqlConnection connection) { Select = new SqlCommand(sql, connection); }
        public SqlCommand SelectCommand { get { return (SqlCommand)Select; } set { Select = value; } }
    }
}
