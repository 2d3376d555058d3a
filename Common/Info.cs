/*
 * Static helpers used across the program: a two-byte message header as text, BinaryFormatter
 * serialization to and from byte arrays, a dotted IPv4 format check and six distinct random
 * digits. There are also two static string settings for a config file name and a path. Those two
 * settings are the only state kept, and any caller can read or overwrite them.
 */
using System;
using System.IO;
using System.Text;
using System.Collections;
using System.Text.RegularExpressions;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography;

namespace Common
{
    public class Info
    {
        private static string configFileName;
        private static string path;

        /// <summary>
        /// 测试传过来的header
        /// </summary>
        public static string getMsgHead(byte[] by)
        {
            // Each byte is written in decimal and the two are joined with no separator, e.g. {1,
            // 23} gives 123; an array shorter than two throws IndexOutOfRangeException.
            return by[0] + "" + by[1];
        }

        /// <summary>
        /// 序列化
        /// </summary>
        public static byte[] Serialize(object data)
        {
            BinaryFormatter serializer = new BinaryFormatter();
            MemoryStream memStream = new MemoryStream();
            serializer.Serialize(memStream, data);
            return memStream.GetBuffer();
        }

        /// <summary>
        /// 反序列化
        /// </summary>
        public static object Deserialize(byte[] data)
        {
            BinaryFormatter serializer = new BinaryFormatter();
            MemoryStream memStream = new MemoryStream(data);
            memStream.Position = 0;
            memStream.Seek(0, SeekOrigin.Begin);
            data = null;

            // The bytes must be a BinaryFormatter stream, such as one made by Serialize, and the
            // types in it must be loadable in this process.
            return serializer.Deserialize(memStream);
        }
        /// <summary>
        /// 判断是否为合法的IP格式
        /// </summary>
        /// <param name="str">IP字符串</param>
        /// <returns>bool</returns>
        public static bool ValidateIP(string str)
        {
            string strRegex = @"^((2[0-4]\d|25[0-5]|[01]?\d\d?)\.){3}(2[0-4]\d|25[0-5]|[01]?\d\d?)$";
            Regex re = new Regex(strRegex);
            if (re.IsMatch(str))
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        public static string ConfigFileName
        {
            get
            {
                return configFileName;
            }
            set
            {
                configFileName = value;
            }
        }

        public static string Path
        {
            get
            {
                return path;
            }
            set
            {
                path = value;
            }
        }


        /// <summary>
        /// 产生6位不重复的随机数 在范围0到9之间
        /// </summary>
        public static string CreateNum()
        {
            ArrayList arl = new ArrayList();
            string strNum = null;
            int a = 6; //需要产生的个数为6位
            using (RandomNumberGenerator rd = RandomNumberGenerator.Create())//使用加密随机数生成器
            {
                byte[] buffer = new byte[1];
                while (a > 0)
                {
                    int i;
                    do
                    {
                        rd.GetBytes(buffer);
                    } while (buffer[0] >= 252);
                    i = buffer[0] % 9; //从0到9里产生随机数

                    // A repeated value is dropped without counting, so a only goes down on a new
                    // value and the loop ends after six different ones.
                    if (!arl.Contains(i))//arl中不含有这个随机数时
                    {
                        if (arl.Count < 6)//判断数组中已添加的个数
                        {
                            arl.Add(i);//添加这个随机数到数组中

                        }
                        a--;
                    }

                }
            }
            for (int j = 0; j < arl.Count; j++)
            {
                // strNum starts null, and adding a value to null gives just that value, e.g. 3, 0,
                // 7, 1, 5, 8 give 307158.
                strNum += arl[j]; //循环一遍arl数组，赋值给strNum

            }
            return strNum;
        }

    }
}
