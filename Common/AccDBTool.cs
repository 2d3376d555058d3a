/*
 * Wraps one Access database file opened through the Jet OLE DB 4.0 provider and runs SQL text
 * against it. A connect overload must succeed first, because every other method works on the
 * single connection it stores, reopening it whenever it finds it closed. The methods wrap their
 * database work in try blocks that put the exception text into ErrMsg. They signal failure through
 * the return value: false, null, -1 or an empty DataTable. The binary helpers move whole files,
 * strings or byte arrays into and out of OLE Object columns through one positional parameter.
 */
using System;
using System.Text;
using System.Data.OleDb;
using System.Data;
using System.IO;


namespace Common
{
    public class AccDBTool
    {
        /// <summary>
        /// The one connection every method shares; it is null until connect succeeds and null again
        /// after closeConnect.
        /// </summary>
        OleDbConnection oleCon;//连接
        OleDbDataAdapter oleDap;//数据适配器
        OleDbCommand comm;//operation命令
        /// <summary>
        /// Only written by the connect overloads, from the last path and credentials given.
        /// </summary>
        string ConStr;//连接字符串

        /// <summary>
        /// Holds the full exception text (type, message and stack trace from ToString) of the
        /// latest failure. A later success does not clear it, so check the return value before
        /// reading it.
        /// </summary>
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
        /************************************************
         * 构造函数
         */
        public AccDBTool()
        { }
        /************************************************
         * 连接数据库
         * str: 数据库文件路径
         */
        public bool connect(string str)
        {
            try
            {
                // Closing an earlier connection first lets one instance be pointed at another file
                // without leaving the old connection open.
                if (oleCon!=null)
                closeConnect();
                // The path is wrapped in single quotes so it stays one value even with spaces,
                // e.g. D:\data\a.mdb gives Data source='D:\data\a.mdb'.
                ConStr = "Provider = Microsoft.Jet.OLEDB.4.0;Data source='"
                    + str + "'";
                oleCon = new OleDbConnection(ConStr);
                // Opening here makes a bad path or a locked file show up as a false return at
                // once, not at the first query.
                oleCon.Open();
                return true;
            }
            catch (Exception e)
            {
                errMsg = e.ToString();
                return false;
            }
        }
        /************************************************
         * 带密码连接数据库
         * str: 数据库文件路径
         */
        public bool connect(string str, string password, string userid)
        {
            try
            {
                if (oleCon!=null)
                closeConnect();
                // The database password travels in the Jet OLEDB:DataBase Password property,
                // separate from User Id.
                ConStr = "Provider = Microsoft.Jet.OLEDB.4.0;Jet OLEDB:DataBase Password='" + password + "';User Id=" + userid + ";Data source='"
                    + str + "'";
                oleCon = new OleDbConnection(ConStr);
                oleCon.Open();
                return true;
            }
            catch (Exception e)
            {
                errMsg = e.ToString();
                return false;
            }
        }
        /************************************************
         * 关闭数据库连接
         */
        public bool closeConnect()
        {
            try
            {
                // With no connection, oleCon is null, so this throws, the catch records it and
                // false comes back; connect avoids that by checking for null first.
                oleCon.Close();
                oleCon.Dispose();
                // Clearing the field is what the null check in connect relies on.
                oleCon = null;
                return true;
            }
            catch (Exception e)
            {
                errMsg = e.ToString();
                return false;
            }
        }
        /************************************************
         * 得到所有表名，返回Datatable
         */
        public DataTable getAllTableName()
        {
            DataTable dt = new DataTable();
            try
            {
                // A closed connection is reopened so callers need not track its state; a null
                // oleCon, from connect never being called, lands in the catch instead.
                if (oleCon.State == ConnectionState.Closed)
                {//打开数据库连接
                    oleCon.Open();
                }
                // The restriction array filters on catalog, schema, table name and table type in
                // that order. Only the type is set, so each user table gives one row, with its
                // name in TABLE_NAME.
                dt = oleCon.GetOleDbSchemaTable(OleDbSchemaGuid.Tables,
                    new object[] { null, null, null, "TABLE" });
            }
            catch (Exception e)
            {
                errMsg = e.ToString();
            }
            // On failure the caller gets an empty table with no columns, not null.
            return dt;
        }
        /************************************************
         * 判断表名是否已经存在
         */
        public bool getTableName(string tablename)
        {
            try
            {
                if (oleCon.State == ConnectionState.Closed)
                {//打开数据库连接
                    oleCon.Open();
                }
                // Counts matching rows rather than stopping at the first; any count above zero
                // means the table exists.
                int i = 0;
                DataTable dt = oleCon.GetOleDbSchemaTable(OleDbSchemaGuid.Tables,
                    new object[] { null, null, null, "TABLE" });
                if (dt != null)
                {
                    for (int j = 0; j < dt.Rows.Count; j++)
                    {
                        string name = dt.Rows[j]["TABLE_NAME"].ToString();
                        // string.Equals is an ordinal, case-sensitive compare, so asking for users
                        // does not find a table named Users.
                        if (name.Equals(tablename))
                        {
                            i++;
                        }
                    }
                }
                if (i == 0)
                {
                    return false;
                }
                return true;
            }
            catch (Exception e)
            {
                errMsg = e.ToString();
                // A failed lookup also returns false, with ErrMsg set.
                return false;
            }

        }
        /************************************************
         * 读取ACCESS中单个值
         * sql: 要执行的sql语句
         */
        public object getObjectFromTable(string sql)
        {
            try
            {
                if (oleCon.State == ConnectionState.Closed)//连接关闭则打开数据库连接
                    oleCon.Open();
                comm = new OleDbCommand(sql, oleCon);
                // ExecuteScalar gives the first column of the first row. It gives null when no row
                // comes back and DBNull.Value when that cell is empty, and this method also
                // returns null on error.
                return comm.ExecuteScalar();
            }
            catch (Exception e)
            {
                errMsg = e.ToString();
                return null;
            }
        }
        /************************************************
         * 读取表中数据
         * sql: 要执行的sql语句   在查询OLE中的内容时，不能执行 ScalarQuery方法
         */
        public DataTable getDataTableFromTable(string sql)//从数据库中读取一张表的数据，返回DataTable
        {
            DataTable dt = new DataTable();
            try
            {
                if (oleCon.State == ConnectionState.Closed) oleCon.Open();
                oleDap = new OleDbDataAdapter(sql, oleCon);//适配器中填充Select语句，连接
                // Fill builds the columns from the result set; on an error the table built so far
                // is still returned and ErrMsg is set.
                oleDap.Fill(dt);
            }
            catch (Exception e)
            {
                errMsg = e.ToString();
            }
            return dt;
        }
        /************************************************
         * 更改数据库
         * sql: 要执行的sql语句
         */
        public int updateDB(string sql)
        {
            try
            {
                if (oleCon.State == ConnectionState.Closed)
                {//连接关闭则打开数据库连接
                    oleCon.Open();
                }
                comm = new OleDbCommand(sql, oleCon);
                // Returns the number of rows the statement changed; -1 here stands for an error.
                return comm.ExecuteNonQuery();
            }
            catch (Exception e)
            {
                errMsg = e.ToString();
                return -1;
            }
        }
        /************************************************
         * 文件保存到数据库中,以Access的OLE类型为例：
         * sql: 要执行的sql语句
         * fileName: 要写进数据库的文件名及其路径
         */
        public bool insertOLE(string sql, string fileName)
        {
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
                // The OLE DB provider binds parameters by position, not by name. The sql needs one
                // ? marker where the file bytes go, e.g. insert into Docs(body) values(?), and the
                // @file name is never matched against the text.
                comm = new OleDbCommand();
                comm.Connection = oleCon;
                comm.CommandType = CommandType.Text;
                // The file is read before the connection is touched, so a missing file fails
                // first.
                if (oleCon.State == ConnectionState.Closed) oleCon.Open();
                //sql是要执行的ＳＱＬ语句
                comm.CommandText = sql;
                //建立参数
                OleDbParameter paraWorksheet = new OleDbParameter("@file", OleDbType.Binary);
                //赋值
                paraWorksheet.Value = content;
                comm.Parameters.Add(paraWorksheet);
                // Rows affected are not checked: any statement that runs without an exception
                // counts as success.
                comm.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                errMsg = ex.ToString();
                return false;
            }
            return true;
        }
        /************************************************
         * 读取OLE对象到文件
         * sql: 要执行的sql语句
         * filename: 要返回的文件名
         */
        public bool readOLE(string sql, string filename)
        {
            string ExportFile = filename;
            OleDbCommand cmd = new OleDbCommand();
            try
            {
                cmd.Connection = oleCon;
                cmd.CommandType = CommandType.Text;
                cmd.CommandText = sql;
                if (oleCon.State == ConnectionState.Closed) oleCon.Open();
                // The first column of the first row must hold binary data. A DBNull cell fails the
                // cast and lands in the catch, while no row at all gives null.
                byte[] blob = (byte[])cmd.ExecuteScalar();
                if (blob == null)
                {//当数据库中没有对应的记录时
                    errMsg = "数据库中不存在该文件";
                    return false;
                }
                // 指定一个路径和文件名
                // 保存文件
                FileInfo f = new FileInfo(ExportFile);
                // FileMode.Create overwrites an existing file of that name, and the using block
                // closes it even if Write throws.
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
        /******************************************
         * 把字符串插入到数据库的OLE类型中
         * sql: 要执行的SQL语句
         * str: 要插入的字符串
         */
        public bool insertStrOLE(string sql, string str)
        {
            // Unicode here is UTF-16 little-endian with two bytes per character, e.g. ab becomes 4
            // bytes. readStrOLE decodes with the same encoding, so text stored any other way will
            // not read back as written.
            byte[] strbyte = Encoding.Unicode.GetBytes(str);
            if (strbyte == null)
            {
                errMsg = "要存入的内容为空";
                return false;
            }
            try
            {
                comm = new OleDbCommand();
                comm.Connection = oleCon;
                comm.CommandType = CommandType.Text;
                if (oleCon.State == ConnectionState.Closed) oleCon.Open();
                comm.CommandText = sql;
                //建立参数
                OleDbParameter paraWorksheet = new OleDbParameter("@id", OleDbType.Binary);
                //赋值
                paraWorksheet.Value = strbyte;
                // As in insertOLE the parameter name is not used by OLE DB; the bytes fill the
                // single ? in sql.
                comm.Parameters.Add(paraWorksheet);
                comm.ExecuteNonQuery();
            }
            catch (Exception e)
            {
                errMsg = e.ToString();
                return false;
            }
            return true;
        }
        /**************************************
         * 从数据库的OLE类型中读取字符串
         *sql:需要执行的SQL语句 
         */
        public string readStrOLE(string sql)
        {
            OleDbCommand cmd = new OleDbCommand();
            try
            {
                cmd.Connection = oleCon;
                cmd.CommandType = CommandType.Text;
                cmd.CommandText = sql;
                if (oleCon.State == ConnectionState.Closed) oleCon.Open();
                byte[] blob = (byte[])cmd.ExecuteScalar();
                if (blob == null)
                {//当数据库中没有对应的记录时
                    errMsg = "数据库中不存在该内容";
                    return null;
                }
                // Decoding pairs with the encoding insertStrOLE uses, so the round trip returns
                // the original string.
                return Encoding.Unicode.GetString(blob);

            }
            catch (Exception e)
            {
                errMsg = e.ToString();
                return null;
            }
        }

        /// <summary>
        /// 插入byte[]类型到数据库Access 中的OLE类型
        /// </summary>
        /// <param name="imageb">要插入的值：类型：byte[]</param>
        /// <param name="sql">要执行的语句</param>
        public bool insertByte(byte[] imageb, string sql)
        {
            try
            {

                // Same single ? parameter scheme as insertOLE, but the caller supplies the bytes
                // directly instead of a file path.
                comm = new OleDbCommand();
                comm.Connection = oleCon;
                comm.CommandType = CommandType.Text;
                if (oleCon.State == ConnectionState.Closed) oleCon.Open();
                //sql是要执行的ＳＱＬ语句
                comm.CommandText = sql;
                //建立参数
                OleDbParameter paraWorksheet = new OleDbParameter("@file", OleDbType.Binary);
                //赋值
                paraWorksheet.Value = imageb;
                comm.Parameters.Add(paraWorksheet);
                //执行
                comm.ExecuteNonQuery();
                comm.Dispose();
            }
            catch (Exception ex)
            {
                errMsg = ex.ToString();
                return false;
            }
            return true;
        }


    }
}
