/*
 * Wraps one SqlConnection to a SQL Server database and runs SQL text against it, in the same way
 * as the Access tool. Three connect overloads build the connection string from a server address:
 * one with Windows integrated security, one with a user id and password, and one that also takes a
 * port. Each overload first closes any earlier connection. The query, update and image methods
 * share the connection and reopen it when its State is Closed. Failures are caught inside each
 * method, stored as text in ErrMsg, and reported as false, null, -1 or an empty table.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using MailServer;

namespace MailServer
{
    /// <summary>
    /// SQL Server 数据库操作工具
    /// </summary>
    public class SqlServerDBTool
    {
        /// <summary>
        /// The connection string last built by connect. It holds the password when a user-id
        /// overload is used.
        /// </summary>
        private string                  m_ConnectionStr;
        /// <summary>
        /// The one connection that every method shares. It stays null until the first connect call.
        /// </summary>
        private SqlConnection           m_pSqlConn;
        /// <summary>
        /// Holds the command from the most recent getObjectFromTable, updateDB, insertOLE or
        /// readOLE call; each of these overwrites it.
        /// </summary>
        private SqlCommand              m_pSqlComm;
        /// <summary>
        /// Holds the adapter from the most recent getDataTableFromTable call.
        /// </summary>
        private SqlDataAdapter          m_pSqlSAdap;
        /// <summary>
        /// Text of the last caught exception, or a fixed message. No successful call clears it.
        /// </summary>
        private string                  m_ErrMsg;

        /// <summary>
        /// 默认构造函数
        /// </summary>
        public SqlServerDBTool()
		{
            // Starts empty, so ErrMsg is not null before the first failure.
            m_ErrMsg = "";
		}

        /// <summary>
        /// 连接到数据源
        /// </summary>
        /// <param name="ip">服务器IP地址</param>
        /// <param name="str">数据库名称</param>
        /// <returns>连接成功返回 true；失败返回 false</returns>
        public bool connect ( string ip, string str )
        {
            try
            {
                // SSPI logs in as the Windows account of the running process.
                if (m_pSqlConn != null) closeConnect();
                // For example, ip "dbhost" and str "Mail" give "Data Source=dbhost;Initial
                // Catalog=Mail;Integrated Security=SSPI".
                m_ConnectionStr = "Data Source=" + ip +
                    ";Initial Catalog=" + str +
                    ";Integrated Security=SSPI";

                m_pSqlConn = new SqlConnection ( m_ConnectionStr );
                // If Open throws, the field keeps the unopened connection, and later query methods
                // try Open on it again.
                m_pSqlConn.Open ( );
                return true;
            }
            catch ( Exception e )
            {
                m_ErrMsg = e.ToString ( );
                return false;
            }
        }

        /// <summary>
        /// 连接数据源
        /// </summary>
        /// <param name="ip">服务器IP地址</param>
        /// <param name="str">数据库名称</param>
        /// <param name="password">数据库密码</param>
        /// <param name="userid">数据库用户名</param>
        /// <returns>连接成功返回 true；失败返回 false</returns>
        public bool connect ( string ip, string str, string password, string userid )
        {
            try
            {
                if (m_pSqlConn != null) closeConnect();
                // For example, userid "sa" and password "pw" give "Data Source=dbhost;Initial
                // Catalog=Mail;User ID=sa;password=pw".
                m_ConnectionStr = "Data Source=" + ip +
                    ";Initial Catalog=" + str +
                    ";User ID=" + userid + ";password=" + password;

                m_pSqlConn = new SqlConnection ( m_ConnectionStr );
                m_pSqlConn.Open ( );
                return true;
            }
            catch ( Exception e )
            {
                m_ErrMsg = e.ToString ( );
                return false;
            }
        }
        /// <summary>
        /// 连接数据源
        /// </summary>
        /// <param name="ip">服务器IP地址</param>
        /// <param name="port">服务器端口</param>
        /// <param name="str">数据库名称</param>
        /// <param name="password">数据库密码</param>
        /// <param name="userid">数据库用户名</param>
        /// <returns>连接成功返回 true；失败返回 false</returns>
        public bool connect(string ip, string port, string str, string password, string userid)
        {
            try
            {
                if (m_pSqlConn != null) closeConnect();
                // SqlClient reads "host,port" in Data Source as a TCP port; for example, ip
                // "dbhost" and port "1433" give "Data Source=dbhost,1433".
                m_ConnectionStr = "Data Source=" + ip + "," + port +
                    ";Initial Catalog=" + str +
                    ";User ID=" + userid + ";password=" + password;

                m_pSqlConn = new SqlConnection(m_ConnectionStr);
                m_pSqlConn.Open();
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
        public bool closeConnect ( )
        {
            try
            {
                // If connect never created a connection, the field is null here, and the exception
                // is caught so the method returns false.
                m_pSqlConn.Close ( );
                m_pSqlConn.Dispose ( );
                return true;
            }
            catch ( Exception e )
            {
                m_ErrMsg = e.ToString ( );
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
        public object getObjectFromTable ( string sql)
        {
            try
            {
                if (m_pSqlConn.State == ConnectionState.Closed) m_pSqlConn.Open();
                // CreateCommand returns a command already bound to m_pSqlConn.
                m_pSqlComm = m_pSqlConn.CreateCommand ( );
                m_pSqlComm.CommandType = CommandType.Text;
                m_pSqlComm.CommandText = sql;
                // Returns the first column of the first row. A query with no rows gives null, the
                // same value a failure returns.
                return m_pSqlComm.ExecuteScalar ( );
            }
            catch ( Exception e )
            {
                m_ErrMsg = e.ToString ( );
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

            // Created before the try so a table is returned even on failure. An empty table can
            // mean no rows or an error.
            datatable = new DataTable();
            try
            {
                if (m_pSqlConn.State == ConnectionState.Closed) m_pSqlConn.Open();
                m_pSqlSAdap = new SqlDataAdapter(sql, m_pSqlConn);
                // Fill keeps the connection open, because it was already open when Fill started.
                m_pSqlSAdap.Fill(datatable);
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
        public int updateDB ( string sql )
        {
            try
            {
                if (m_pSqlConn.State == ConnectionState.Closed) m_pSqlConn.Open();
                m_pSqlComm = new SqlCommand ( sql, m_pSqlConn );
                // Returns the affected row count, or -1 for statements that affect no rows. A
                // successful statement can therefore also return -1, the same value as the failure
                // path below.
                return m_pSqlComm.ExecuteNonQuery ( );
            }
            catch ( Exception e )
            {
                m_ErrMsg = e.ToString ( );
                return -1;
            }
        }

        // insert inmage record
        /// <summary>
        /// 插入一个图片
        /// </summary>
        /// <param name="sql">插入的SQL语句</param>
        /// <param name="fileName">图片文件</param>
        /// <returns>成功返回 true；失败返回 false</returns>
        public bool insertOLE(string sql, string fileName)
        {
            try
            {
                // A missing or locked file returns false through the catch.
                FileStream fs = File.OpenRead(fileName);
                // The whole file is loaded into one array of fs.Length bytes.
                byte[] bi = new byte[fs.Length];
                fs.Read(bi, 0, bi.Length);
                fs.Close();
                if (fs == null)
                {
                    m_ErrMsg = "图片不可用";
                    return false;
                }
                if (m_pSqlConn.State == ConnectionState.Closed) m_pSqlConn.Open();
                m_pSqlComm = new SqlCommand(sql, m_pSqlConn);
                // SqlClient binds parameters by name, so the sql text must refer to @IMG. The
                // declared size is the file length, for example 20000 for a 20000-byte file.
                SqlParameter para = new SqlParameter("@IMG", System.Data.SqlDbType.Image,bi.Length);
                para.Value = bi;
                m_pSqlComm.Parameters.Add(para);
                // The affected-row count is ignored; the method returns true whenever no exception
                // occurs.
                m_pSqlComm.ExecuteNonQuery();
            }
            catch (Exception e)
            {
                m_ErrMsg = e.ToString();
                return false;
            }
            return true;
        }

        /// <summary>
        /// 读取一个图片
        /// </summary>
        /// <param name="sql">读取图片的SQL语句</param>
        /// <param name="filename">存储图片文件</param>
        /// <returns>成功返回 true；失败返回 false</returns>
        public bool readOLE(string sql, string filename)
        {
            try
            {
                // Unlike the Access version, this method stores its command in the shared
                // m_pSqlComm field.
                m_pSqlComm = new SqlCommand();
                m_pSqlComm.Connection = m_pSqlConn;
                m_pSqlComm.CommandType = CommandType.Text;
                m_pSqlComm.CommandText = sql;
                if (m_pSqlConn.State == ConnectionState.Closed) m_pSqlConn.Open();
                // A result with no rows gives null and is handled below. A DBNull column value
                // fails the cast and is caught.
                Byte[] b = (byte[])m_pSqlComm.ExecuteScalar();
                if (b == null)
                {
                    m_ErrMsg = "图片不可用";
                    return false;
                }
                FileInfo file1 = new FileInfo(filename);
                // FileMode.Create replaces any existing file, and the using block closes the
                // stream even if Write throws.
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
        /// 获取错误时的错误消息
        /// </summary>
        public string ErrMsg
        {
            get { return m_ErrMsg; }
            set { m_ErrMsg = value; }
        }
        
        
    }
}
