using System;
using System.IO;

namespace R_log
{
    /// <summary>
    /// 收取远程邮件的会话日志
    /// </summary>
    public class Logger
    {
        /// <summary>
        /// 在日志文件末尾追加一条记录，文件不存在时新建
        /// </summary>
        /// <param name="file">日志文件路径</param>
        /// <param name="entry">日志内容</param>
        public static void WriteLog(string file, string entry)
        {
            File.AppendAllText(file, DateTime.Now.ToString("HH:mm:ss") + " " + entry + "\r\n");
        }
    }
}
