using System;
using System.Collections.Generic;
using MySql.Data.MySqlClient;
using System.Data;

namespace Common
{
    /// <summary>
    /// 数据库操作
    /// </summary>
    public class MySqlDBTool
    {
         public MySqlDBTool()
         {

         }
        //连接信息     
         MySqlConnection mySqlConnection = null;
         /// <summary>
         /// 数据库连接异常
         /// </summary>
         public string ErrMsg = "";

         #region 连接数据库
         public enum DbType
         {
             Decimal = 0,
             Byte = 1,
             Int16 = 2,
             Int32 = 3,
             Float = 4,
             Double = 5,
             Timestamp = 7,
             Int64 = 8,
             Int24 = 9,
             Date = 10,
             Time = 11,
             DateTime = 12,
             Year = 13,
             Newdate = 14,
             VarString = 15,
             Bit = 16,
             NewDecimal = 246,
             Enum = 247,
             Set = 248,
             TinyBlob = 249,
             MediumBlob = 250,//文件类型
             LongBlob = 251,
             Blob = 252,
             VarChar = 253,
             String = 254,
             Geometry = 255,        
             UByte = 501,
             UInt16 = 502,
             UInt32 = 503,
             UInt64 = 508,
             UInt24 = 509,
             Binary = 600,
             VarBinary = 601,
             TinyText = 749,
             MediumText = 750,
             LongText = 751,
             Text = 752,   
             Guid = 800,
         }
        #endregion  
         #region 数据执行

         /// <summary>
         /// 连接数据库
         /// </summary>
         /// <param name="ip">IP地址</param>
         /// <param name="port">端口地址</param>
         /// <param name="database">要连接的数据库名</param>
         /// <param name="user">用户名</param>
         /// <param name="password">密码</param>
         /// <returns></returns>
        public bool connect(string ip, string port, string database, string user, string password)
         {
             try
             {
                 if (mySqlConnection != null)
                     closeConnect();
                 //指定连接字符串
                 const string str = "Database={0};Data Source={1};User Id={2};Password={3};pooling=false;CharSet=utf8mb4;port={4}";
                 string constr = string.Format(str, database, ip, user, password, port);
                 //实例化数据库连接对象
                 mySqlConnection = new MySqlConnection(constr);
                 //打开连接
                 mySqlConnection.Open();
                 return true;
             }
             catch (Exception e)
             {
                 this.ErrMsg = e.Message;
                 return false;
             }
         }
         /// <summary>
         /// 关闭连接
         /// </summary>
         /// <returns></returns>
         public bool closeConnect()
         {
             try
             {
                 mySqlConnection.Close();
                 mySqlConnection.Dispose();
                 return true;
             }
             catch (Exception ex)
             {
                 this.ErrMsg = ex.Message;
                 return false;
             }
         }
         /// <summary>
         /// 执行增、删、改数据库
         /// </summary>
         /// <param name="sql">语句</param>
         /// <returns></returns>
         public int updateDB(string sql)
         {

             MySqlCommand mySqlCommand = new MySqlCommand(sql, mySqlConnection);
             int rowAffected = -1; //返回受影响的行数

             try
             {
                 rowAffected = mySqlCommand.ExecuteNonQuery();
             }
             catch (Exception e)
             {
                 this.ErrMsg = e.Message;
                 rowAffected = -1;
             }
                 mySqlCommand.Dispose();
                 return rowAffected;
           
         }
         /// <summary>
         /// 执行查询，返回DataTable
         /// </summary>
         /// <param name="sql">语句</param>
         /// <returns></returns>
         public DataTable getDataTableFromTable(string sql)
         {
             DataTable dataTable = new DataTable();

             MySqlDataAdapter mySqlDataAdapter = new MySqlDataAdapter(sql, mySqlConnection);
             try
             {
                 mySqlDataAdapter.Fill(dataTable);
             }
             catch (Exception e)
             {
                 this.ErrMsg = e.Message;
             }
                 mySqlDataAdapter.Dispose();
                 return dataTable;
             
         }
         /// <summary>
         /// 返回第一行第一列的值
         /// </summary>
         /// <param name="sql"></param>
         /// <returns></returns>
         public object getObjectFromTable(string sql)
         {
             MySqlCommand mySqlCommand = new MySqlCommand(sql, mySqlConnection);
             object theValue;

             try
             {
                 theValue = mySqlCommand.ExecuteScalar();
             }
             catch (Exception e)
             {
                 theValue = null;
                 this.ErrMsg = e.Message;
             }
                 mySqlCommand.Dispose();
                 return theValue;
             
         }

         #region 插入byte[]
         /// <summary>
         /// 插入byte[]
         /// </summary>
         /// <param name="sql"></param>
         /// <param name="file"></param>
         /// <returns></returns>
         public int insertByte(string sql, byte[] file)
         {
             MySqlCommand mySqlCommand = new MySqlCommand(sql, mySqlConnection);
             int rowAffected = -1; //返回受影响的行数   
          
             try
             {
                 MySqlParameter argument = new MySqlParameter("@file", MySqlDbType.Blob);
                 argument.Value = file;
                 mySqlCommand.Parameters.Add(argument);
                     rowAffected = mySqlCommand.ExecuteNonQuery();       
             }
             catch (Exception e)
             {
                 rowAffected = -1;
                 this.ErrMsg = e.Message;
             }
                     mySqlCommand.Dispose();
                 return rowAffected;
          
         }
         #endregion

         #region 插入dictionary
         /// <summary>
         /// 插入dictionary
         /// </summary>
         /// <param name="sql"></param>
         /// <param name="dic"></param>
         /// <returns></returns>
         public int insertDB(string sql, Dictionary<string, byte[]> dic)
         {
             MySqlCommand mySqlCommand = new MySqlCommand(sql, mySqlConnection);
             int rowAffected = -1; //返回受影响的行数   
           
             try
             {
                 foreach (KeyValuePair<string, byte[]> kv in dic)
                 {
                     MySqlParameter argument;
                     if (kv.Value != null)
                     {
                         argument = new MySqlParameter(kv.Key, MySqlDbType.LongBlob, kv.Value.Length);
                         argument.Value = kv.Value;                        
                     }
                     else
                     {
                         argument = new MySqlParameter(kv.Key, MySqlDbType.LongBlob);
                         argument.Value = kv.Value;
                     }

                     mySqlCommand.Parameters.Add(argument);
                 }
                 rowAffected = mySqlCommand.ExecuteNonQuery();
             }
             catch (Exception e)
             {
                 rowAffected = -1;
                 this.ErrMsg = e.Message;
             }
                 mySqlCommand.Dispose();
                 return rowAffected;
          
         }
         #endregion

         /// <summary>
         /// 在一个事务中执行多条SQL语句
         /// </summary>
         /// <param name="SQLStringList">SQL语句的集合</param>
         /// <returns></returns>
         public bool ExecuteSqlTran(List<string> SQLStringList)
         {
             try
             {
                 if (mySqlConnection.State == ConnectionState.Closed)
                     mySqlConnection.Open();
             }
             catch (Exception E)
             {
                 this.ErrMsg = E.Message;
                 return false;
             }
             MySqlCommand cmd = new MySqlCommand();
             cmd.Connection = mySqlConnection;
    MySqlTransaction tx = mySqlConnection.BeginTransaction();
                 cmd.Transaction = tx;

                 try
                 {
                     for (int n = 0; n < SQLStringList.Count; n++)
                     {
                         string strsql = SQLStringList[n];
                         if (strsql.Trim().Length > 1)
                         {
                             cmd.CommandText = strsql;                            
                                 cmd.ExecuteNonQuery();
                         }
                     }
                     tx.Commit();
                     return true;
                 }
                 catch (Exception E)
                 {
                     tx.Rollback();
                     this.ErrMsg = E.Message;
                     return false;
                 }
                 finally //使用using可以减此释放资源的代码
                 {
                     tx.Dispose();
                     cmd.Dispose();
                 }
         }
         /// <summary>
         /// 在一个事务中执行多条带文件参数的SQL语句
         /// </summary>
         /// <param name="poList">带有<ByteFileInsertPO>[sql , 插入文件]的集合</param>
         /// <returns></returns>
         public bool ExecuteSqlTranForByteArr(List<ByteFileInsertPO> poList)
         {
             try
             {
                 if (mySqlConnection.State == ConnectionState.Closed)
                     mySqlConnection.Open();
             }
             catch(Exception E)
             {
                 this.ErrMsg = E.Message;
                 return false;
             }          
             MySqlCommand cmd = new MySqlCommand();
             cmd.Connection = mySqlConnection;
       
             MySqlTransaction tx = mySqlConnection.BeginTransaction();
             cmd.Transaction = tx;
             int intResult = -1; //当rollback时为-1
             try
             {
                 for (int n = 0; n < poList.Count; n++)
                 {
                     string strsql = poList[n].Sql;
                     Dictionary<string, byte[]> Dic = poList[n].Dic;
                     if (strsql.Trim().Length > 1)
                     {
                         cmd.CommandText = strsql;
                         cmd.Parameters.Clear();

                         if (Dic != null)
                         {
                             foreach (KeyValuePair<string, byte[]> kv in Dic)
                             {
                                 MySqlParameter argument;
                                 if (kv.Value != null)
                                 {
                                     argument = new MySqlParameter(kv.Key, MySqlDbType.LongBlob, kv.Value.Length);
                                     argument.Value = kv.Value;
                                 }
                                 else
                                 {
                                     argument = new MySqlParameter(kv.Key, MySqlDbType.LongBlob);
                                     argument.Value = kv.Value;
                                 }

                                 cmd.Parameters.Add(argument);
                             }
                         }
                         intResult = cmd.ExecuteNonQuery();  
                         
                     }
                 }
                 tx.Commit();
                 return true;
             }
             catch (Exception E)
             {
                 tx.Rollback();
                 intResult = -1;
                 this.ErrMsg = E.Message;
                 return false;
             }
               finally //使用using可以减此释放资源的代码
                 {
                     tx.Dispose();
                     cmd.Dispose();
                 }
         }
         #endregion
    }
  }
