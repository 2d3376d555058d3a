/*
 * Creates dBASE tables, inserts DataTable rows into them and reads them back, through either the
 * Jet OLE DB provider in dBASE IV mode or ODBC drivers. The Jet paths split a full file path into
 * its folder, which becomes the data source, and its file name without extension, which becomes
 * the table name. The Visual FoxPro ODBC paths hand the whole path to the driver as a bracketed
 * table name. Failures are caught, the exception message goes into ErrInfo and the method returns
 * false or null.
 */
using System;
using System.Collections.Generic;
using System.Data.OleDb;
using System.Data.Odbc;
using System.Data;
using System.Text.RegularExpressions;

namespace Common
{
    public class DbfFile
    {
        /// <summary>
        /// Message of the last failure. Save and SaveOdbc reset it to empty before they start; the
        /// other methods only write it on error.
        /// </summary>
        private string _ErrInfo = "";
        private string filePath = "";
        private string _path = "";

        /// <summary>
        /// Last table name worked out by AnalyticFilePath or TableName.
        /// </summary>
        private string _tableName;


        public string ErrInfo
        {
            get
            {
                return _ErrInfo;
            }
        }

        private string Path
        {
            get
            {
                if (!string.IsNullOrEmpty(filePath))
                {
                    _path = filePath.Remove(filePath.LastIndexOf('\\'));
                }
                return _path;

            }
        }

        /// <summary>
        /// 分析数据表格路径，将文件夹和表名分开返回，方便操作
        /// </summary>
        /// <param name="filePath">文件路径</param>
        /// <returns>数组[0]表所在文件夹；数组[1]表名</returns>
        public string[] AnalyticFilePath(string filePath)
        {
            if (!string.IsNullOrEmpty(filePath))
            {
                // Splits at the last backslash and drops the last extension, e.g. D:\data\emp.dbf
                // gives D:\data and emp. A path without a backslash, or a name without a dot,
                // makes Remove throw.
                string paths = filePath.Remove(filePath.LastIndexOf('\\'));
                string tableName = filePath.Substring(filePath.LastIndexOf('\\') + 1);
                // Also stores the name in _tableName, so the last call leaves its result there.
                _tableName = tableName.Remove(tableName.LastIndexOf('.'));
                return new string[2] { paths, _tableName };
            }
            return null;

        }


        private string TableName
        {
            get
            {
                if (!string.IsNullOrEmpty(filePath))
                {
                    string tableName = filePath.Substring(filePath.LastIndexOf('\\') + 1);
                    _tableName = tableName.Remove(tableName.LastIndexOf('.'));
                }
                return _tableName;
            }
        }

        /// <summary>
        /// 创建数据库文件
        /// </summary>
        /// <param name="filename">完整路径名</param>
        /// <param name="geShi">(字段1（字段类型（长度，小数位数）），字段2（字段类型（长度，小数位数）))---举例（(name C(20),age int);）</param>
        public bool Create(string filename, string geShi)
        {
            //分析filename
            string[] path = AnalyticFilePath(filename);
            bool relust = false;
            //创建数据库
            string connectionStrin = string.Format("Provider = Microsoft.Jet.OLEDB.4.0 ;Data Source ={0};Extended Properties=dBASE IV;", path[0]);
            using (OleDbConnection con = new OleDbConnection(connectionStrin))
            {
                OleDbCommand cmd = con.CreateCommand();
                try
                {
                    con.Open();
                    cmd.CommandType = CommandType.Text;
                    // geShi is appended directly, so it must start with the column list, e.g. emp
                    // plus (name C(20),age int) gives CREATE TABLE emp(name C(20),age int).
                    cmd.CommandText = ("CREATE TABLE " + path[1] + geShi);
                    cmd.ExecuteNonQuery();
                    relust = true;
                }
                catch (Exception e)
                {
                    _ErrInfo = e.Message;
                }
                finally
                {
                    cmd.Dispose();
                    if (con.State == ConnectionState.Open)
                        con.Close();
                    con.Dispose();
                }
            }
            return relust;
        }
        /// <summary>
        /// 使用Odbc创建数据库表
        /// </summary>
        /// <param name="filename">文件路径加名称</param>
        /// <param name="geShi">"(name C(20),age int)"</param>
        public bool CreateOdbc(string filename, string geShi)
        {
            string[] path = AnalyticFilePath(filename);
            bool relust = false;
            // CREATE TABLE below gets the full path in brackets as the table name, so the location
            // comes from filename.
            string conStr = @"Driver={Microsoft Visual FoxPro Driver};SourceType=DBF;SourceDB=c:\;Exclusive=Yes;";
            using (OdbcConnection con = new OdbcConnection(conStr))
            {
                OdbcCommand cmd = con.CreateCommand();

                try
                {
                    con.Open();
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = ("CREATE TABLE [" + filename + "]" + geShi);
                    cmd.ExecuteNonQuery();
                    relust = true;
                }
                catch (Exception e)
                {
                    _ErrInfo = e.Message;
                }
                finally
                {
                    cmd.Dispose();
                    if (con.State == ConnectionState.Open)
                        con.Close();
                    con.Dispose();
                }
            }
            return relust;
        }

        public bool SaveOdbc(string filename, DataTable dt, string shuju)
        {
            string[] path = AnalyticFilePath(filename);
            bool relust = false;
            string conStr = @"Driver={Microsoft Visual FoxPro Driver};SourceType=DBF;SourceDB=c:\;Exclusive=Yes;";
            using (OdbcConnection cn = new OdbcConnection(conStr))
            {
                OdbcCommand cmd = cn.CreateCommand();
                // Each {n} of shuju, quoted or not, becomes a parameter that takes column n of the row.
                Regex placeholder = new Regex(@"'?\{(\d+)\}'?");
                MatchCollection marks = placeholder.Matches(shuju);
                // Example: shuju values('{0}',{2}) becomes insert into [filename] values(?,?), and
                // each row then binds column 0 and column 2 in that order. A number used twice
                // binds twice.
                string sql = "insert into [" + filename + "]" + placeholder.Replace(shuju, "?");
                _ErrInfo = "";
                try
                {
                    cn.Open();
                    cmd.CommandText = sql;
                    foreach (DataRow dr in dt.Rows)
                    {
                        // The same command serves every row, so clearing is needed; without it the
                        // parameters of earlier rows would pile up ahead of the new ones.
                        cmd.Parameters.Clear();
                        foreach (Match mark in marks)
                            cmd.Parameters.Add(new OdbcParameter("@" + mark.Groups[1].Value, dr[int.Parse(mark.Groups[1].Value)]));
                        // Rows go in one at a time with no transaction, so a failure on a later
                        // row leaves the earlier rows inserted while the method returns false.
                        cmd.ExecuteNonQuery();
                    }
                    relust = true;
                }
                catch (Exception e)
                {
                    _ErrInfo = e.Message;
                }
                finally
                {
                    if (cn != null)
                        cn.Close();
                    cmd.Dispose();
                    cn.Dispose();
                }
            }
            return relust;

        }

        public bool Save(string filename, DataTable dt, string shuju)
        {
            string[] path = AnalyticFilePath(filename);
            bool relust = false;
            string connectionStrin = string.Format("Provider = Microsoft.Jet.OLEDB.4.0 ;Data Source ={0};Extended Properties=\"dBASE IV\";",
                             path[0]);
            using (OleDbConnection cn = new OleDbConnection(connectionStrin))
            {
                OleDbCommand cmd = cn.CreateCommand();
                // shuju is a format string with {0}, {1} and {2} for the first three columns, e.g.
                // values('{0}','{1}',{2}). The row needs at least three columns, and any further
                // columns are not used.
                string sql = "insert into " + path[1] + shuju;
                _ErrInfo = "";
                try
                {
                    cn.Open();
                    foreach (DataRow dr in dt.Rows)
                    {
                        // Values are written into the SQL text itself, so each passes through
                        // EscapeValue, e.g. O'Brien becomes O''Brien inside the quotes.
                        cmd.CommandText = string.Format(sql, EscapeValue(dr[0]), EscapeValue(dr[1]), EscapeValue(dr[2]));
                        cmd.ExecuteNonQuery();
                    }
                    relust = true;
                }
                catch (Exception e)
                {
                    _ErrInfo = e.Message;
                }
                finally
                {
                    if (cn != null)
                        cn.Close();
                    cmd.Dispose();
                    cn.Dispose();
                }
            }
            return relust;

        }

        /// <summary>
        /// 转义字段值中的单引号
        /// </summary>
        private static string EscapeValue(object value)
        {
            // Convert.ToString turns null and DBNull into an empty string, so a missing value is
            // written as empty text.
            return Convert.ToString(value).Replace("'", "''");
        }

        /// <summary>
        /// 利用dBase驱动读取Dbf数据表
        /// </summary>
        /// <param name="tableName">表名</param>
        /// <param name="path">文件夹路径</param>
        public DataTable ImportDataByDbaseDriver(string tableName, string path)
        {
            // DefaultDir is the folder, and tableName is the file name inside it.
            string strConn = "Driver={Microsoft dBase Driver (*.dbf)};DefaultDir=" + path + "\\;";
            using (OdbcConnection odbcConn = new OdbcConnection(strConn))
            {
                try
                {
                    odbcConn.Open();
                    // The adapter receives the connection string, not odbcConn, so Fill opens and
                    // closes a separate connection of its own.
                    OdbcDataAdapter adapter = new OdbcDataAdapter("select * from " + tableName, odbcConn.ConnectionString);
                    DataTable dt = new DataTable();
                    adapter.Fill(dt);
                    return dt;
                }
                catch (Exception ex)
                {
                    _ErrInfo = ex.Message;
                }
            }
            // Null signals failure, with the reason in ErrInfo.
            return null;
        }
    }
}
