using System;

namespace MailServer.Log
{
    /// <summary>
    /// 记录虚拟服务器运行错误
    /// </summary>
    public class AddLog
    {
        /// <summary>
        /// 在程序目录下的 error.log 末尾追加一行错误信息
        /// </summary>
        /// <param name="serverName">虚拟服务器名称</param>
        /// <param name="x">异常</param>
        public static void Write(string serverName, Exception x)
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory.TrimEnd('\\', '/') + System.IO.Path.DirectorySeparatorChar;
            Common.ReadTxt.WriteTxt(dir, "error.log", serverName, x.ToString());
        }
    }
}
