/*
 * Wraps one OleDbConnection to an Access database file through the Jet 4.0 provider and runs SQL
 * text against it. A caller first calls a connect overload, which closes any earlier connection
 * and opens a new one. The query, update and binary methods then reuse that connection, reopening
 * it when its State is Closed. Database and file failures are caught inside each method: the
 * exception text goes into ErrMsg, and the return value reports failure (false, null, -1 or an
 * empty table). insertOLE and readOLE move the bytes of a file into and out of a single column.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.IO;
using MailServer;

namespace MailServer
{
    /// <summary>
    /// Access 数据库操作工具
    /// </summary>
	public class AccessDBTool
	{
        /// <summary>
        /// The one connection that every query method shares. It stays null until the first connect
        /// call and is replaced on each later connect.
        /// </summary>
        private OleDbConnection     m_pOleDbConn;
        /// <summary>
        /// Holds the adapter from the most recent getDataTableFromTable call; each call overwrites
        /// it with a new adapter.
        /// </summary>
        private OleDbDataAdapter    m_pOleDbSAdap;
        /// <summary>
        /// Holds the command from the most recent getObjectFromTable, updateDB or insertOLE call;
        /// each of these overwrites it.
        /// </summary>
        private OleDbCommand        m_pOleDbComm;
        /// <summary>
        /// The connection string last built by connect. It holds the password and user id when the
        /// three-argument overload is used.
        /// </summary>
        private string              m_ConnectionStr;
        /// <summary>
        /// Text of the last caught exception, or a fixed message. No successful call clears it, so
        /// it can describe an earlier failure.
        /// </summary>
        private string              m_ErrMsg;


        /// <summary>
        /// 默认构造函数
        /// </summary>
        public AccessDBTool()
		{
            // Starts empty, so ErrMsg reads as an empty string rather than null until something
            // fails or a caller sets it.
            m_ErrMsg = "";
		}

        /// <summary>
        /// 连接数据源
        /// </summary>
        /// <param name="str">数据库文件名</param>
        /// <returns>数据连接成功返回 ture；失败返回 false</returns>
        public bool connect(string str)
        {
            try
            {
                // Jet 4.0 opens .mdb files and is available only to 32-bit processes.
                if (m_pOleDbConn != null) closeConnect();
                // For example, str "mail.mdb" gives "Provider = Microsoft.Jet.OLEDB.4.0;Data
                // Source=mail.mdb"; the path is appended as given.
                m_ConnectionStr = "Provider = Microsoft.Jet.OLEDB.4.0;Data Source=" + str;
                m_pOleDbConn = new OleDbConnection(m_ConnectionStr);
                // If Open throws, m_pOleDbConn still refers to the new but unopened connection.
                // Later query methods will then try Open again.
                m_pOleDbConn.Open();
                return true;
            }
            catch (Exception e)
            {
                m_ErrMsg = e.ToString();
                return false;
            }
        }

        /// <summary>
        /// 连接数据源
        /// </summary>
        /// <param name="str">数据库文件名</param>
        /// <param name="password">数据库密码</param>
        /// <param name="userid">用户名</param>
        /// <returns>数据连接成功返回 ture；失败返回 false</returns>
        public bool connect(string str, string password, string userid)
        {
            try
            {
                if (m_pOleDbConn != null) closeConnect();
                // For example, password "pw", userid "admin" and str "mail.mdb" give "Provider =
                // Microsoft.Jet.OLEDB.4.0;Password=pw;User ID=admin;Data Source=mail.mdb".
                m_ConnectionStr = "Provider = Microsoft.Jet.OLEDB.4.0;Password="+password+ ";User ID="
                                  +userid+";Data Source=" + str;
                m_pOleDbConn = new OleDbConnection(m_ConnectionStr);
                m_pOleDbConn.Open();
                return true;
            }
            catch (Exception e)
            {
                m_ErrMsg = e.ToString();
                return false;
            }
        }
        
        /// <summary>
        /// 关闭数据库连接
        /// </summary>
        /// <returns>关闭成功返回 true；失败返回 false</returns>
        public bool closeConnect()
        {
            try
            {
                // If no connection was ever created, m_pOleDbConn is null here and the resulting
                // NullReferenceException is caught, so the method returns false.
                m_pOleDbConn.Close();
                m_pOleDbConn.Dispose();
                return true;
            }
            catch (Exception e)
            {
                m_ErrMsg = e.ToString();
                return false;
            }
        }

        /*****************************************/
        /*************  sql 语句  ****************/
        /*****************************************/

        /// <summary>
        /// 查询一个字段的值
        /// </summary>
        /// <param name="sql">SQL查询字符串</param>
        /// <returns>成功返回该字段的值，失败返回 null</returns>
        public object getObjectFromTable(string sql)
        {
            try
            {
                // If connect was never called, the field is null, and the exception from reading
                // State is caught like any other failure.
                if (m_pOleDbConn.State == ConnectionState.Closed) m_pOleDbConn.Open();
                m_pOleDbComm = new OleDbCommand(sql, m_pOleDbConn);
                // ExecuteScalar returns the first column of the first row. A query with no rows
                // also gives null, so a null return alone does not tell an empty result from an
                // error.
                return m_pOleDbComm.ExecuteScalar();
            }
            catch (Exception e)
            {
                m_ErrMsg = e.ToString();
                return null;
            }

        }

        /// <summary>
        /// 查询数据源，以返回一个查询到DataTable,查询失败返回空表
        /// </summary>
        /// <param name="sql">SQL查询字符串</param>
        /// <returns>查询到的表DataTable</returns>
        public DataTable getDataTableFromTable(string sql)
        {
            DataTable datatable;
            // The table is created before the try, so it is returned on failure too; an empty
            // table can mean either no rows or an error.
            datatable = new DataTable();
            try
            {
                if (m_pOleDbConn.State == ConnectionState.Closed) m_pOleDbConn.Open();
                m_pOleDbSAdap = new OleDbDataAdapter(sql, m_pOleDbConn);
                // Fill runs on the connection that is already open and leaves it open afterwards.
                m_pOleDbSAdap.Fill(datatable);
            }
            catch (Exception e)
            {
                m_ErrMsg = e.ToString();
            }
            return datatable; 
        }

        /// <summary>
        /// 执行更新语句，返回受影响的行数，失败返回 -1
        /// </summary>
        /// <param name="sql">SQL更新字符串</param>
        /// <returns>受影响的行数</returns>
        public int updateDB(string sql)
        {
            try
            {
                if (m_pOleDbConn.State == ConnectionState.Closed)
                {
                    m_pOleDbConn.Open();
                }
                m_pOleDbComm = new OleDbCommand(sql, m_pOleDbConn);
                // ExecuteNonQuery returns the affected row count for INSERT, UPDATE and DELETE,
                // and -1 for other statements. A successful non-row statement therefore also
                // returns -1.
                return m_pOleDbComm.ExecuteNonQuery();
            }
            catch (Exception e)
            {
                m_ErrMsg = e.ToString();
                return -1;
            }
        }

        // OLE方式操作数据库 

        public bool insertOLE(string sql, string fileName)
        {
            try
            {
                // A missing file returns false through the catch.
                FileStream fs = File.OpenRead(fileName);
                // The whole file is loaded into one array of fs.Length bytes; for example, a
                // 20000-byte image gives a 20000-element array.
                byte[] bi = new byte[fs.Length];
                fs.Read(bi, 0, bi.Length);
                fs.Close();
                if (fs == null)
                {
                    m_ErrMsg = "图片不可用";
                    return false;
                }
                m_pOleDbComm = new OleDbCommand();
                m_pOleDbComm.Connection = m_pOleDbConn;
                m_pOleDbComm.CommandType = CommandType.Text;
                if (m_pOleDbConn.State == ConnectionState.Closed) m_pOleDbConn.Open();
                m_pOleDbComm.CommandText = sql;
                // OleDbCommand binds parameters by position, so the statement's single parameter
                // placeholder receives these bytes whatever the name.
                OleDbParameter lop = new OleDbParameter("@IMG", OleDbType.Binary);
                lop.Value = bi;
                m_pOleDbComm.Parameters.Add(lop);
                // The affected-row count is ignored. The method returns true whenever no exception
                // occurs, even if no row was inserted.
                m_pOleDbComm.ExecuteNonQuery( );
            }
            catch (Exception e)
            {
                m_ErrMsg = e.ToString();
                return false;
            }
            return true;
        }

        public bool readOLE(string sql, string filename)
        {
            string fn = filename;
            // This command is local, so m_pOleDbComm keeps the command left by the previous call.
            OleDbCommand pOleDbComm = new OleDbCommand();
            try
            {
                pOleDbComm.Connection = m_pOleDbConn;
                pOleDbComm.CommandType = CommandType.Text;
                pOleDbComm.CommandText = sql;
                if (m_pOleDbConn.State == ConnectionState.Closed) m_pOleDbConn.Open();
                // A result with no rows gives null, which the check below handles. A DBNull column
                // value fails this cast and goes to the catch.
                Byte[] b = (byte[])pOleDbComm.ExecuteScalar();
                if (b == null)
                {
                    m_ErrMsg = "图片不可用";
                    return false;
                }
                FileInfo file1 = new FileInfo(fn);
                // FileMode.Create overwrites an existing file or creates a new one, and the using
                // block closes the stream even if Write throws.
                using (FileStream fs = file1.Open(FileMode.Create))
                    fs.Write(b, 0, b.Length);
                return true;
            }
            catch (Exception e)
            {
                m_ErrMsg = e.ToString();
                return false;
            }
        }

        /// <summary>
        /// Holds the full exception ToString text (type, message and stack trace) or the fixed
        /// message. A caller can reset it before a call to tell that call's failure apart from
        /// older ones.
        /// </summary>
        public string ErrMsg
        {
            get { return m_ErrMsg; }
            set { m_ErrMsg = value; }
        }
        
    }

}
