/*
 * Keeps one SQL Server connection and one reusable command per instance, and runs SQL text, binary
 * reads and writes and a manual transaction through them. A connect overload must succeed first,
 * and the query methods reopen the connection if it has been closed. The shared command is what
 * carries a transaction: StartTransaction replaces it with one bound to the new transaction, and
 * getObjectFromTable, getDataTableFromTable, updateDB and insertOLE reuse it. readOLE and
 * getByteFromDB build a fresh command but copy the current transaction onto it. closeConnect drops
 * the command, so a later call builds one again.
 */
using System;
using System.Data.SqlClient;
using System.Data;
using System.IO;

namespace Common
{
    public class SqlServerDBTool
    {
        string ConStr;//数据库连接字符串
        private SqlConnection sqlCnt;//数据库连接对像
        private SqlCommand comm;//SmlCommand命令
        private SqlDataAdapter sqlda;//数据适配器

        /// <summary>
        /// Null until StartTransaction; CommitTransaction and RollbackTransaction clear neither
        /// this field nor the Transaction on the shared command.
        /// </summary>
        private SqlTransaction sqlTransaction = null;
        //当前数据库程序处理出错信息

        string errMsg = "";
        public string ErrMsg
        {
            get
            {
                return this.errMsg;
            }
            set
            {
                this.errMsg = value;
            }
        }

        /********************************************
         * 后台类构造函数
         */
        public SqlServerDBTool()
        {}

        /*********************************************
         * *无用户名和密码方式访问数据库
         * ip:数据库连接字符串 str:数据库名称
         */
        public bool connect(string ip, string str)
        {
            try
            {
                if (sqlCnt != null)
                    closeConnect();
                // Integrated Security=SSPI signs in as the Windows account running the process;
                // Max Pool Size raises the pool limit from the default 100 to 512.
                ConStr = "Data Source=" + ip + ";Initial Catalog=" + str + ";Integrated Security=SSPI;Max Pool Size = 512;";
                sqlCnt = new SqlConnection(ConStr);

                sqlCnt.Open();//打开数据库
                return true;
            }
            catch (Exception e)
            {
                errMsg = e.ToString();
                return false;
            }
        }

        /*********************************************
         * *带用户名和密码方式访问数据库
         * ip:数据库连接字符串
         * str:数据库名称
         * password:密码
         * userid:用户名
         */
        public bool connect(string ip, string str, string password, string userid)
        {
            try
            {
                if (sqlCnt != null)
                    closeConnect();
                // Signs in with a SQL Server login, sending uid and pwd instead of the Windows
                // account.
                ConStr = "Data Source=" + ip + ";Initial " +
                    "Catalog=" + str + ";uid=" + userid + ";pwd=" + password + ";";//创建连接
                sqlCnt = new SqlConnection(ConStr);
                sqlCnt.Open();
                return true;
            }
            catch (Exception e)
            {
                errMsg = e.ToString();
                return false;
            }
        }


        /*********************************************
         * 带用户名和密码方式访问数据库
         */
        public bool connect(string ip, string port, string str, string password, string userid)
        {
            try
            {
                if (sqlCnt != null)
                    closeConnect();
                // A comma after the server name gives the TCP port, e.g. server and 1433 give Data
                // Source=server,1433.
                ConStr = "Data Source=" + ip + "," + port + ";Initial " +
                    "Catalog=" + str + ";uid=" + userid + ";pwd=" + password + ";";//创建连接
                sqlCnt = new SqlConnection(ConStr);
                sqlCnt.Open();
                return true;
            }
            catch (Exception e)
            {
                errMsg = e.ToString();
                return false;
            }
        }

        /*********************************************
         * 断开SqlServer数据库连接
         */
        public bool closeConnect()
        {
            try
            {
                // Dropping the command first means the next query builds one on the new connection
                // instead of reusing one tied to the old connection.
                comm = null;
                if (sqlCnt != null)
                {
                    sqlCnt.Close();
                    sqlCnt.Dispose();
                }
                sqlCnt = null;
                return true;
            }
            catch (Exception e)
            {
                errMsg = e.ToString();
                return false;
            }
        }

        /*********************************************
         * 取出数据库对象中的一个单值
         * sql: 要执行的SQL 语句
         */
        public object getObjectFromTable(string sql)
        {
            try
            {
                if (sqlCnt.State == ConnectionState.Closed)//如果数据库连接关闭则打开MsSqlServer数据库连接
                    sqlCnt.Open();
                // The command is created once and reused, so any transaction that StartTransaction
                // attached stays on it for this query.
                if (comm == null)
                {
                    comm = sqlCnt.CreateCommand();
                }
                comm.CommandType = CommandType.Text;
                comm.CommandText = sql;
                return comm.ExecuteScalar();
            }
            catch (Exception e)
            {
                errMsg = e.ToString();
                return null;
            }
        }

        /*******************************************
        * 取出数据库中的数据到DataTable 中
        * sql：要执行的SQL 语句
        */
        public DataTable getDataTableFromTable(string sql)//从数据库中读取一张表的数据，返回DataTable
        {
            DataTable dt = null;
            dt = new DataTable();
            try
            {

                if (sqlCnt.State == ConnectionState.Closed) sqlCnt.Open();
                // Reusing the shared command as SelectCommand keeps its connection and
                // transaction; with no command yet, the adapter builds its own from the text.
                if (comm != null)
                {
                    comm.CommandText = sql;
                    sqlda = new SqlDataAdapter();
                    sqlda.SelectCommand = comm;
                }
                else
                {
                    sqlda = new SqlDataAdapter(sql, sqlCnt);//适配器中填充SELECT语句，且与MsSqlServer连接
                }
                sqlda.Fill(dt);
            }
            catch (Exception e)
            {
                errMsg = e.ToString();
            }
            // Returns an empty table, not null, when the query fails.
            return dt;
        }

        /*******************************************
         * 更改数据库中的内容 # DML 操作
         * sql: 要执行的Insert-DML 语句，可插入多条
         */
        public int updateDB(string sql)
        {
            try
            {
                if (sqlCnt.State == ConnectionState.Closed) sqlCnt.Open();
                if (comm == null)
                {
                    comm = new SqlCommand(sql, sqlCnt);
                }
                else
                {
                    comm.CommandText = sql;
                }
                // Returns the rows affected; -1 here stands for an error.
                return comm.ExecuteNonQuery();
            }
            catch (Exception e)
            {
                errMsg = e.ToString();
                return -1;
            }
        }
        /*******************************************
         * 保存OLE文件到数据库,使用View IMAGE 的条件要使用Text、Image 或Varbinary 数据类型列，
         * 并且text in row 必须设置为关闭
         * sql: 要执行的SQL 语句
         * fileName: 要写进数据库的文件名及其路径
         */
        public bool insertOLE(string sql, string fileName)
        {
            int flag = 0;//标记
            try
            {
                //把文件读进流
                FileStream fs = File.OpenRead(fileName);
                //初始化一个流大小的byte数组
                byte[] content = new byte[fs.Length];
                //把流读入byte数组中
                fs.Read(content, 0, content.Length);
                fs.Close();
                if (fs == null)
                {
                    errMsg = "要打开的文件为空";
                    return false;
                }

                if (sqlCnt.State == ConnectionState.Closed)
                    sqlCnt.Open();
                if (comm == null)
                {
                    comm = new SqlCommand(sql, sqlCnt);
                }
                else
                {
                    comm.CommandText = sql;
                }

                // Clearing removes parameters left on the reused command by an earlier call, so
                // only @file is sent.
                comm.Parameters.Clear();
                //建立参数
                SqlParameter paraWorksheet = new SqlParameter("@file", SqlDbType.Image, content.Length);
                //赋值
                paraWorksheet.Value = content;
                // @file must appear in sql, e.g. insert into Docs(body) values(@file); the Image
                // parameter is sized to the file length.
                comm.Parameters.Add(paraWorksheet);
                flag = comm.ExecuteNonQuery();

            }
            catch (Exception ex)
            {
                errMsg = ex.ToString();
                return false;
            }
            // Success needs at least one row changed; a statement that runs but changes nothing
            // returns false with ErrMsg untouched.
            if (flag > 0)
            {
                return true;
            }
            else
            {
                return false;
            }

        }

        /*****************************************
         * 读取文件，用于将数据库中的OLE对象读取出文件
         * sql: 要执行的sql语句
         * filename: 要读取的文件名( String 类型)
         */
        public bool readOLE(string sql, string filename)
        {
            try
            {
                comm = new SqlCommand();
                comm.Connection = sqlCnt;
                comm.Transaction = sqlTransaction;
                comm.CommandType = CommandType.Text;
                comm.CommandText = sql;
                if (sqlCnt.State == ConnectionState.Closed) sqlCnt.Open();
                // ExecuteScalar returns null when no row matches; a DBNull cell fails the cast and
                // is reported through the catch.
                byte[] blob = (byte[])comm.ExecuteScalar();
                if (blob == null)
                {//当数据库中没有对应的记录时
                    errMsg = "数据库中不存在该文件";
                    return false;
                }

                // 指定一个路径和文件名
                // 保存文件
                FileInfo f = new FileInfo(filename);
                // FileMode.Create overwrites an existing file, and the using block closes it even
                // if Write throws.
                using (FileStream stmBlobWriter = f.Open(FileMode.Create))
                    stmBlobWriter.Write(blob, 0, blob.Length);


                return true;
            }
            catch (Exception e)
            {
                errMsg = e.ToString();
                return false;
            }

        }
        /*********************************************
         * 取出数据库对象中的一个单值
         * sql: 要执行的SQL 语句
         */
        public byte[] getByteFromDB(string sql)
        {
            try
            {
                comm = new SqlCommand();
                comm.Connection = sqlCnt;
                comm.Transaction = sqlTransaction;
                comm.CommandType = CommandType.Text;
                comm.CommandText = sql;
                if (sqlCnt.State == ConnectionState.Closed)//如果数据库连接关闭则打开MsSqlServer数据库连接
                    sqlCnt.Open();
                 // Same read as readOLE, but the bytes are returned to the caller instead of
                 // written to disk.
                 byte[] bye = (byte[])comm.ExecuteScalar();
                if (bye == null)
                {
                    //当数据库中没有对应的记录时                  
                    errMsg = "数据库中不存在该文件";
                    return null;
                }

                return bye;
            }
            catch (Exception e)
            {
                errMsg = e.ToString();
                return null;
            }
        }

        /*********************************************
         * 数据库链接状态判断
         */
        public bool connState()
        {
            bool state = false;
            try
            {
                if (sqlCnt == null)
                {
                    state = false;
                }
                else
                {
                    // Only Open gives true; Closed, and any other state such as Connecting or
                    // Broken, leave state false.
                    if (sqlCnt.State == ConnectionState.Open)
                    {
                        state = true;
                    }
                    if (sqlCnt.State == ConnectionState.Closed)
                    {
                        state = false;
                    }
                }
                return state;
            }
            catch (Exception e)
            {
                errMsg = e.ToString();
                return false;
            }
        }


        /// <summary>
        /// Opens the connection if needed, begins a transaction and replaces the shared command
        /// with one enlisted in it. While that transaction is open SqlClient rejects commands on
        /// the connection that lack it, which is why readOLE and getByteFromDB copy it too.
        /// </summary>
        public void StartTransaction()
        {
            if (sqlCnt.State == ConnectionState.Closed) sqlCnt.Open();
            sqlTransaction = sqlCnt.BeginTransaction();
            comm = new SqlCommand();
            comm.Connection = sqlCnt;
            comm.Transaction = sqlTransaction;
        }

        /// <summary>
        /// Commits the work done since StartTransaction; called before StartTransaction it throws
        /// NullReferenceException, and nothing here catches it.
        /// </summary>
        public void CommitTransaction()
        {
            sqlTransaction.Commit();
        }

        /// <summary>
        /// Undoes everything run through the transaction since StartTransaction; like
        /// CommitTransaction it lets exceptions reach the caller.
        /// </summary>
        public void RollbackTransaction()
        {
            sqlTransaction.Rollback();
        }
    }
}
