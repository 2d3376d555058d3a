using System;
using System.Text;
using System.IO;
using System.Security.Cryptography;

namespace Common
{
    /// <summary>
    /// MD5加密算法
    /// </summary>
    public class MD5Help
    {
        public static string Encrypt(byte[] inputdata)
        {
            //计算input中指定的byte数组的哈希值
            MD5 md5 = new MD5CryptoServiceProvider();
            byte[] data1 = md5.ComputeHash(inputdata);
            md5.Clear();
            string _data = "";
            //遍历每1个byte
            for (int i = 0; i < data1.Length; i++) {
            //将byte转为16进制并且追加到_data中
                _data += data1[i].ToString("X").PadLeft(2, '0');
            }
            return _data;
        }

        /// <summary>
        /// 将文件进行MD5加密（返回MD5加密16进制byte）
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public static string GetMD5HashFromFile(string fileName)
        {

            FileStream fs = new FileStream(fileName, FileMode.Open);
            MD5 md5 = new MD5CryptoServiceProvider();
            byte[] retVal = md5.ComputeHash(fs);
            fs.Close();
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < retVal.Length; i++)
            {
                sb.Append(retVal[i].ToString("x2"));
            }
            return sb.ToString();
        }
        
        /// <summary>
        /// MD5加密（转为byte）
        /// </summary>
        /// <param name="inputdata"></param>
        /// <returns></returns>
        public static byte[] GetByteMD5(byte[] inputdata)
        {
            MD5 md5 = new MD5CryptoServiceProvider();
            byte[] byte1 = md5.ComputeHash(inputdata);
            //将返回的字节数组转换为字符串
            System.Text.StringBuilder sb = new StringBuilder();
            for (int i = 0; i < byte1.Length; i++)
                sb.Append(byte1[i].ToString("x2"));

            //将所得值追加到给入文件的md5中
            byte[] newbyte = new byte[inputdata.Length + 256];

            Buffer.BlockCopy(Info.Serialize(sb), 0, newbyte, 0, 256);

            Buffer.BlockCopy(inputdata, 0, newbyte, 256, inputdata.Length);

            return newbyte;

        }

        /// <summary>
        /// 校验文件
        /// </summary>
        /// <param name="inputdata"></param>
        /// <returns></returns>
        public static bool yanzhengMD5(byte[] inputdata)
        {
            MD5 md5 = new MD5CryptoServiceProvider();
            byte[] data1 = new byte[inputdata.Length - 256];
            byte[] data2 = new byte[256];
            //读取在文件前面追加的字符串，用来校验
            Buffer.BlockCopy(inputdata, 0, data2, 0, 256);

            //读取真正加密的文件
            Buffer.BlockCopy(inputdata, 256, data1, 0, data1.Length);

            //得到校验
            String str = Info.Deserialize(data2).ToString();

            //加密
            byte[] byte1 = md5.ComputeHash(data1);
            //将返回的字节数组转换为字符串
            System.Text.StringBuilder sb = new StringBuilder();
            for (int i = 0; i < byte1.Length; i++)
                sb.Append(byte1[i].ToString("x2"));
            if (str == sb.ToString())
            {
                return true;
            }
            else
            {
                return false;
            }
        }
                /// <summary>
        /// 利用MD5加密算法
        /// </summary>
        /// <param name="ConvertString">明文</param>
        /// <returns>MD5加密后的秘文</returns>
        public static string GetMd5Str(string ConvertString)
        {
            MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
            string t2 = BitConverter.ToString(md5.ComputeHash(UTF8Encoding.Default.GetBytes(ConvertString)), 4, 8);
            t2 = t2.Replace("-", "");
            return t2;
        }
        /// <summary>
        /// md5加密数据
        /// </summary>
        /// <param name="str">要加密的数据 String类型</param>
        /// <returns>加密后数据 String类型</returns>
        public static string UserMd5(string str)
        {
            string pwd = "";

            System.Security.Cryptography.MD5 md5 = System.Security.Cryptography.MD5.Create();

            byte[] s = md5.ComputeHash(System.Text.Encoding.UTF8.GetBytes(str));
            for (int i = 0; i < s.Length; i++)
            {
                pwd = pwd + s[i].ToString("X");
            }
            return pwd;
        }
    }
}
