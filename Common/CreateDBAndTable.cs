/*
 * Creates Access .mdb files and tables through the Jet 4.0 OLE DB provider, and checks for or
 * creates MySQL databases and tables through a MySqlDBTool passed in by the caller. Each creating
 * method replaces what is already there: an existing .mdb file is deleted, a same-named Access
 * table is dropped, and a MySQL database of that name is dropped before it is created again. The
 * Access methods catch every exception, keep its message in errMsg and return false, so callers
 * read ErrMsg after a false result. The MySQL methods catch nothing, so whatever dbtool throws
 * reaches the caller.
 */
using System;
using System.Data;
using System.Data.OleDb;
using ADOX;
using System.Runtime.InteropServices;
using System.IO;
using System.Security.Cryptography;

using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.Checksums;
using System.Net.Sockets;

using MySql.Data.MySqlClient;

using System.ServiceProcess;

namespace Common
{
    #region 数据库和数据表操作
    /// <summary>
    /// 描述：数据库和数据表操作
    /// </summary>
    public class CreateDBAndTable
    {
        /// <summary>
        /// Holds the message of the most recent failure of an Access method; a later success does
        /// not clear it, so the text can belong to an earlier call.
        /// </summary>
        private string errMsg = "";
        /// <summary>
        /// 得到错误信息
        /// </summary>
        public string ErrMsg
        {
            set { errMsg = value; }
            get { return errMsg; }
        }
        /// <summary>
        /// 新建mdb数据文件（没有密码访问，没有用户名创建的访问）
        /// </summary>
        /// <param name="dbpath">"DataSource="+System.IO.Directory.GetCurrentDirectory()+"/data.mdb"</param>
        /// <returns></returns>
        public bool CreateDB(string dbpath)
        {
            // dbpath serves both as the file checked and deleted and as the Data Source value, so
            // it is a plain file path such as D:\data.mdb, not a connection string; a file that
            // cannot be deleted, for example because it is open, ends in the catch with false.
            try
            {
                //如果文件夹下面已经存在名称相同的MDB文件，则先删除掉，然后再创建
                if (System.IO.File.Exists(dbpath))
                {
                    File.Delete(dbpath);
                }
                ADOX.Catalog Cat = new ADOX.CatalogClass();
                string valueString = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + dbpath;
                // Create makes the empty database file and leaves the catalog holding a connection
                // to it, which is why ActiveConnection is released along with the catalog.
                Cat.Create(valueString);
                //释放资源，一定要释放下面这两个资源，要不删除不掉Access数据文件，因为那文件一直被进程使用
                Marshal.FinalReleaseComObject(Cat.ActiveConnection);
                Marshal.FinalReleaseComObject(Cat);
                Cat = null;
                return true;
            }
            catch (Exception e)
            {
                errMsg = e.Message;
                return false;
            }
        }
        /// <summary>
        /// 创建mdb数据文件（有密码密码匹配的访问方式）
        /// </summary>
        /// <param name="dbpath">"Data source=" + System.IO.Directory.GetCurrentDirectory() + "/data.mdb"</param>
        /// <param name="password">密码</param>
        /// <param name="userid">用户名</param>
        /// <returns></returns>
        public bool CreateDB(string dbpath, string password, string userid)
        {
            // Same steps as the one-argument overload; here the connection string also carries a
            // database password and user id, with the password and dbpath each wrapped in single
            // quotes and the user id not.
            try
            {
                //如果文件夹下面已经存在名称相同的MDB文件，则先删除掉，然后再创建
                if (File.Exists(dbpath))
                {
                    File.Delete(dbpath);
                }
                ADOX.Catalog Cat = new ADOX.CatalogClass();
                string valueString = "Provider = Microsoft.Jet.OLEDB.4.0;Jet OLEDB:DataBase Password='"+password+"';User Id=" + userid +
                                     ";Data source='"+dbpath+"'";
                Cat.Create(valueString);
                //释放资源，一定要释放下面这两个资源，要不删除不掉Access数据文件，因为那文件一直被进程使用
                Marshal.FinalReleaseComObject(Cat.ActiveConnection);
                Marshal.FinalReleaseComObject(Cat);
                Cat = null;
                return true;
            }
            catch (Exception e)
            {
                errMsg = e.Message;
                return false;
            }
        }
        /// <summary>
        /// OLEDB
        /// 在MDB数据文件中创建数据表,建立好数据文件后，可以通过此方法创建表----只有建表语句
        /// </summary>
        /// <param name="dbpath">String.Format("Provider=Microsoft.Jet.OLEDB.4.0;Data Source={0}", path)</param>
        ///<param name="tablename">AccessHelper.PathToFileName(path, ".mdb")</param>
        ///<param name="createsql">create table tableuser(user_id counter(1,1) primary key,username not null unique,password not null) </param>
        public bool CreateTable_OLEDB(string dbpath, string tablename, string createsql)
        {
            OleDbConnection conn = null;
            try
            {
                // dbpath is the .mdb file path; the provider and Data Source prefix are added
                // here.
                string connString = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + dbpath;
                conn = new OleDbConnection(connString);
                if (conn.State == ConnectionState.Closed)
                {
                    conn.Open();
                }
                // The "TABLE" restriction returns only user tables, not views or system tables;
                // ifexit counts rows whose TABLE_NAME equals tablename by an ordinal,
                // case-sensitive comparison, so "Users" and "users" do not match.
                int ifexit = 0;
                //检查表是否存在
                DataTable schemaTable = conn.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, new object[] { null, null, null, "TABLE" });
                if (schemaTable != null)
                {
                    for (int i = 0; i < schemaTable.Rows.Count; i++)
                    {
                        string tablename1 = schemaTable.Rows[i]["TABLE_NAME"].ToString();
                        if (tablename1.Equals(tablename))
                        {
                            ifexit++;
                        }
                    }
                }
                //不存在对应表则创建
                if (ifexit == 0)
                {
                    // tablename is used only for the lookup and the drop; createsql must itself
                    // create a table of that name, or the drop removes one table while the
                    // statement creates another.
                    OleDbCommand cmdone = new OleDbCommand(createsql, conn);
                    cmdone.ExecuteNonQuery();
                }
                else//存在删除现有表再创建
                {
                    //先删除表
                    string drop = "drop table [" + tablename.Replace("]", "]]") + "]";
                    // The drop text above doubles closing brackets so the name stays inside the
                    // bracket quotes: a]b becomes drop table [a]]b].
                    OleDbCommand cmddrop = new OleDbCommand(drop, conn);
                    cmddrop.ExecuteNonQuery();
                    //再创建表
                    OleDbCommand cmdone = new OleDbCommand(createsql, conn);
                    // The drop and the create run as separate statements with no transaction, so
                    // if createsql fails here the old table is already gone.
                    cmdone.ExecuteNonQuery();
                }
                conn.Close();
                return true;
            }
            catch (Exception ex)
            {
                errMsg = ex.Message;
                return false;
            }
            finally
            {
                // If a command throws, the connection is closed here.
                if (conn != null) conn.Close();
            }
        }
        /// <summary>
        /// OLEDB
        /// 在MDB数据文件中创建数据表,建立好数据文件后，可以通过此方法创建表----只有建表语句
        /// </summary>
        /// <param name="dbpath">String.Format("Provider=Microsoft.Jet.OLEDB.4.0;Data Source={0}", path)</param>
        ///<param name="password">密码</param>
        ///<param name="userid">用户名</param>
        ///<param name="tablename">AccessHelper.PathToFileName(path, ".mdb")</param>
        ///<param name="createsql">create table tableuser(user_id counter(1,1) primary key,username not null unique,password not null) </param>
        public bool CreateTable_OLEDB(string dbpath, string password, string userid, string tablename, string createsql)
        {
            OleDbConnection conn = null;
            try
            {
                // Same steps as the overload above; only the connection string differs, adding the
                // quoted database password and the user id.
                string connString = "Provider = Microsoft.Jet.OLEDB.4.0;Jet OLEDB:DataBase Password='" + password +
                                    "';User Id=" + userid + ";Data source='" + dbpath + "'";
                conn = new OleDbConnection(connString);
                if (conn.State == ConnectionState.Closed)
                {
                    conn.Open();
                }
                int ifexit = 0;
                //检查表是否存在
                DataTable schemaTable = conn.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, new object[] { null, null, null, "TABLE" });
                if (schemaTable != null)
                {
                    for (int i = 0; i < schemaTable.Rows.Count; i++)
                    {
                        string tablename1 = schemaTable.Rows[i]["TABLE_NAME"].ToString();
                        if (tablename1.Equals(tablename))
                        {
                            ifexit++;
                        }
                    }
                }
                //不存在对应表则创建
                if (ifexit == 0)
                {
                    OleDbCommand cmdone = new OleDbCommand(createsql, conn);
                    cmdone.ExecuteNonQuery();
                }
                else//存在删除现有表再创建
                {
                    //先删除表
                    string drop = "drop table [" + tablename.Replace("]", "]]") + "]";
                    OleDbCommand cmddrop = new OleDbCommand(drop, conn);
                    cmddrop.ExecuteNonQuery();
                    //再创建表
                    OleDbCommand cmdone = new OleDbCommand(createsql, conn);
                    cmdone.ExecuteNonQuery();
                }
                conn.Close();
                return true;
            }
            catch (Exception ex)
            {
                errMsg = ex.Message;
                return false;
            }
            finally
            {
                if (conn != null) conn.Close();
            }
        }
        /// <summary>
        /// 转义MYSQL字符串值中的特殊字符
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string EscapeSqlValue(string value)
        {
            // Backslashes are doubled before quotes are escaped, so the backslash added in front
            // of a quote is not doubled again: O'Brien becomes O\'Brien and a\b becomes a\\b. Null
            // becomes an empty string, and only these two characters are changed.
            return value == null ? "" : value.Replace("\\", "\\\\").Replace("'", "\\'");
        }
        /// <summary>
        /// MYSQLDBTool
        /// 检查数据库或数据表是否存在 存在返回true
        /// </summary>
        /// <param name="dbtool"></param>
        /// <param name="dbname"></param>
        /// <param name="tablename"></param>
        /// <param name="flag">0:数据库检查 1:数据表检查</param>
        /// <returns></returns>
        public bool CheckIsExist(MySqlDBTool dbtool, string dbname, string tablename,int flag)
        {
            // flag 0 checks only dbname and ignores tablename; any other flag value checks for
            // table tablename inside schema dbname. The result is true only when the count is
            // exactly 1.
            bool check = false;
            string sql = "";
            int iscount = 0;
            if (flag == 0)//查询数据库
            {
                sql = "SELECT count(*) FROM information_schema.SCHEMATA where SCHEMA_NAME='" + EscapeSqlValue(dbname) + "'";
                iscount = Convert.ToInt32(dbtool.getObjectFromTable(sql));
                if (iscount == 1)//已经存在后台数据库
                {
                    check = true;
                }
                else//不存在
                {
                    check = false;
                }
            }
            else
            {
                sql = "SELECT count(*) FROM information_schema.TABLES where TABLE_SCHEMA='"+EscapeSqlValue(dbname)+"' and TABLE_NAME='"+EscapeSqlValue(tablename)+"'";
                iscount = Convert.ToInt32(dbtool.getObjectFromTable(sql));
                if (iscount == 1)//已经存在后台数据库
                {
                    check = true;
                }
                else//不存在
                {
                    check = false;
                }
            }
            return check;
        }
        /// <summary>
        /// 创建新的MYSQLDB数据文件
        /// </summary>
        /// <param name="dbname">数据库名</param>
        /// <returns></returns>
        public bool CreateMySqlDB(MySqlDBTool dbtool, string dbname)
        {
            // The name is wrapped in backticks with any backtick inside doubled, so my`db becomes
            // `my``db`; a null name is treated as empty.
            bool chenck = false;
            string name = "`" + (dbname ?? "").Replace("`", "``") + "`";
            // Both statements go to updateDB in one string, so an existing database of that name,
            // with all its tables, is dropped before the new one is created.
            string sql = "drop database if exists "+name+";create database "+name;
            int exesql = dbtool.updateDB(sql);//执行
            // Success means updateDB returned 1 or more; 0 or a negative value gives false.
            if (exesql >= 1)//创建正常
            {
                chenck = true;
            }
            else//删除错误
            {
                chenck = false;
            }
            return chenck;
        }
        /// <summary>
        /// 在指定表上创建语句表
        /// </summary>
        /// <param name="dbtool"></param>
        /// <param name="sqlArr"></param>
        /// <returns></returns>
        public bool CreateMySqlTable(MySqlDBTool dbtool,string[] sqlArr)
        {
            // Statements run in array order and the loop stops at the first one whose updateDB
            // result is not 0; true needs every result to be 0. An empty array returns false
            // because reflag starts false, and a null array throws.
            bool reflag = false;
            int exesql = 0;
            for (int i = 0; i < sqlArr.Length; i++)
            {
                // Statements that ran before a failing one are not undone here.
                exesql = dbtool.updateDB(sqlArr[i]);
                if (exesql == 0)
                {
                    reflag = true;
                }
                else
                {
                    reflag = false;
                    break;
                }
            }
            return reflag;
        }
    }
    #endregion
}
