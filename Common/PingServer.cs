using System;
using System.Text;
using System.Net;
using System.Net.Sockets;
using System.Net.NetworkInformation;
using System.Collections;
namespace Common
{
    public class PingServer
    {
        public static bool bl = false;

        /// <summary>
        /// Ping测试IP
        /// </summary>
        /// <param name="ip">需要测试的IP地址</param>
        /// <returns>True表示可连接,false表示不可连接</returns>
        public static bool PingIP(string ip)
        {
            Ping ping = new Ping();
            PingOptions options = new PingOptions();
            options.DontFragment = true;
            string data = "Test Data!";
            byte[] buffer = Encoding.ASCII.GetBytes(data);
            int timeout = 3000; // Timeout 时间，单位：毫秒
            PingReply reply = ping.Send(ip, timeout, buffer, options);
            if (reply.Status == IPStatus.Success)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// 在ping一个IP后测试目标端口是否开放
        /// </summary>
        /// <param name="ip">需要连接的IP</param>
        /// <param name="sport">需要测试的开放端口</param>
        public static bool PingIP_Sport(string ip,int sport)
        {
            Ping ping = new Ping();
            PingOptions options = new PingOptions();
            options.DontFragment = true;
            string data = "Test Data!";
            byte[] buffer = Encoding.ASCII.GetBytes(data);
            int timeout = 3000; // Timeout 时间，单位：毫秒
            PingReply reply = ping.Send(ip, timeout, buffer, options);
            if (reply.Status == IPStatus.Success)
            {
                Scan(reply.Address, sport);
                if (bl == true)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }   
        }
        /// <summary>
        /// 连接目标端口，等待连接结束后把结果写入bl
        /// </summary>
        /// <param name="ip">IP值</param>
        /// <param name="port">端口值</param>
        private static void Scan(IPAddress ip, int port)
        {
            Random ran = new Random(unchecked((int)DateTime.Now.Ticks));
            Socket sokt = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.IP);
            while (true)
            {
                try
                {
                    sokt.Bind(new IPEndPoint(IPAddress.Any, ran.Next(UInt16.MaxValue)));
                }
                catch
                {
                    continue;
                }
                break;
            }
            try
            {
                IAsyncResult T = sokt.BeginConnect(new IPEndPoint(ip, port),
                    null, new ArrayList { sokt, ip });
                T.AsyncWaitHandle.WaitOne(3000);
                ScanCallBack(T);
            }
            catch
            {
            }
        }
        /// <summary>
        /// 连接回调，记录端口是否开放
        /// </summary>
        /// <param name="result"></param>
        private static void ScanCallBack(IAsyncResult result)
        {
            ArrayList objs = (ArrayList)result.AsyncState;
            Socket sokt = (Socket)(objs[0]);
            if (result.IsCompleted && sokt.Connected)
            {
                bl = true;
            }
            else
            {
                bl = false;
            }
            sokt.Close();
        }

    }
}
