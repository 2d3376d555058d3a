using System;
using System.Text;
using System.Security.Cryptography;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;

namespace Common
{
    public class Encryption
    {
        static string key;

        #region 基于Des的方式，通过创建加密流（读取加密的文件）
        /// <summary>
        /// 对文件myFile进行Des加密，结果将原文件替换为一个加密后的文件
        /// </summary>
        public bool FileJiaMi(string myFile, string myPassword)
        {
            try
            {
                string EnFile = myFile + "_jm";
                byte[] Keys = { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };

                byte[] PasswordBytes = System.Text.Encoding.UTF8.GetBytes(myPassword);

                FileStream SourceFileStream = new FileStream(myFile, FileMode.Open, FileAccess.Read);
                FileStream EncryptFileStream = new FileStream(EnFile, FileMode.OpenOrCreate, FileAccess.Write);
                //现清空目标文件的字节。
                EncryptFileStream.SetLength(0);


                byte[] buffer = new byte[100];
                long offset = 0, totalCount = SourceFileStream.Length;

                DES des = new DESCryptoServiceProvider();

                //利用CryptoStream对流进行加密
                CryptoStream encStream = new CryptoStream(EncryptFileStream, des.CreateEncryptor(PasswordBytes, Keys), CryptoStreamMode.Write);

                while (offset < totalCount)
                {
                    int bytesRead = SourceFileStream.Read(buffer, 0, buffer.Length);
                    encStream.Write(buffer, 0, bytesRead);
                    offset += bytesRead;
                }

                encStream.Close();
                SourceFileStream.Close();
                EncryptFileStream.Close();    //关闭流。

                File.Delete(myFile);
                File.Move(EnFile, myFile);

                return true;
            }
            catch 
            {
                return false;
            }
        }

        /// <summary>
        /// 对文件myFile进行Des解密，结果将解密后的文件赋予myEnFile
        /// </summary>
        public bool FileJieMi(string myFile, string myEnFile, string myPassword)
        {
            try
            {
                byte[] Keys = { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };

                byte[] PasswordBytes = System.Text.Encoding.UTF8.GetBytes(myPassword);

                FileStream SourceFileStream = new FileStream(myFile, FileMode.Open, FileAccess.Read);
                FileStream EncryptFileStream = new FileStream(myEnFile, FileMode.OpenOrCreate, FileAccess.Write);
                //现清空目标文件的字节。
                EncryptFileStream.SetLength(0);


                byte[] buffer = new byte[100];
                long offset = 0, totalCount = SourceFileStream.Length;

                DES des = new DESCryptoServiceProvider();

                //利用CryptoStream对流进行解密
                CryptoStream encStream = new CryptoStream(EncryptFileStream, des.CreateDecryptor(PasswordBytes, Keys), CryptoStreamMode.Write);

                while (offset < totalCount)
                {
                    int bytesRead = SourceFileStream.Read(buffer, 0, buffer.Length);
                    encStream.Write(buffer, 0, bytesRead);
                    offset += bytesRead;
                }

                encStream.Close();
                SourceFileStream.Close();
                EncryptFileStream.Close();    //关闭流。

                return true;
            }
            catch 
            {
                return false;
            }
        }
        #endregion
        /// <summary>
        /// 加密文本
        /// </summary>
        /// <param name="encryptString"></param>
        /// <param name="encryptKey"></param>
        /// <returns></returns>
        public string JiamiText(string encryptString, string encryptKey)
        {
            try
            {
                byte[] Keys = { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };

                byte[] rgbKey = Encoding.UTF8.GetBytes(encryptKey.Substring(0, 8));
                byte[] rgbIV = Keys;
                byte[] inputByteArray = Encoding.UTF8.GetBytes(encryptString);

                DESCryptoServiceProvider dCSP = new DESCryptoServiceProvider();
                MemoryStream mStream = new MemoryStream();

                //利用CryptoStream对流进行加密
                CryptoStream encStream = new CryptoStream(mStream, dCSP.CreateEncryptor(rgbKey, rgbIV), CryptoStreamMode.Write);

                encStream.Write(inputByteArray, 0, inputByteArray.Length);
                encStream.FlushFinalBlock();

                return Convert.ToBase64String(mStream.ToArray());
            }
            catch
            {

                return encryptString;
            }
        }

        public string JiemiText(string decryptString, string decryptKey)
        {
            try
            {
                byte[] Keys = { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };

                byte[] rgbKey = Encoding.UTF8.GetBytes(decryptKey);
                byte[] rgbIV = Keys;
                byte[] inputByteArray = Convert.FromBase64String(decryptString);

                DESCryptoServiceProvider dCSP = new DESCryptoServiceProvider();
                MemoryStream mStream = new MemoryStream();

                //利用CryptoStream对流进行解密
                CryptoStream encStream = new CryptoStream(mStream, dCSP.CreateDecryptor(rgbKey, rgbIV), CryptoStreamMode.Write);

                encStream.Write(inputByteArray, 0, inputByteArray.Length);
                encStream.FlushFinalBlock();

                return Encoding.UTF8.GetString(mStream.ToArray());
            }
            catch
            {

                return decryptString;
            }
        }

        #region 内存加密

        /// <summary>
        /// 内存加密
        /// </summary>
        public bool NeicunJiami(object data, string key, string path)
        {
            try
            {
                byte[] fileByte = Info.Serialize(data);

                MemoryStream sourceMemoryStream = new MemoryStream(fileByte, 0, fileByte.Length);

                MemoryStream zipMemoryStream = new MemoryStream(0);


                ZipOutputStream zipOutStream = new ZipOutputStream(zipMemoryStream);

                ZipEntry entry = new ZipEntry("yasuo");

                zipOutStream.PutNextEntry(entry);

                byte[] buffer = new byte[1024];

                int offset = 0;

                while (offset < sourceMemoryStream.Length)
                {
                    int bytesRead = sourceMemoryStream.Read(buffer, 0, buffer.Length);

                    zipOutStream.Write(buffer, 0, bytesRead);

                    offset += bytesRead;
                }

                zipOutStream.Finish();

                zipOutStream = null;

                sourceMemoryStream.Close();

                MemoryStream enMemoryStream = new MemoryStream(0);

                byte[] Keys = { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };

                byte[] PasswordBytes = System.Text.Encoding.UTF8.GetBytes(key);

                byte[] enbuffer = new byte[1024];
                long enOffset = 0, totalCount = zipMemoryStream.Length;

                zipMemoryStream.Seek(0, SeekOrigin.Begin);

                DES des = new DESCryptoServiceProvider();

                //利用CryptoStream对流进行加密
                CryptoStream encStream = new CryptoStream(enMemoryStream, des.CreateEncryptor(PasswordBytes, Keys), CryptoStreamMode.Write);

                while (enOffset < totalCount)
                {
                    var bytesRead = zipMemoryStream.Read(enbuffer, 0, enbuffer.Length);
                    encStream.Write(enbuffer, 0, bytesRead);
                    enOffset += bytesRead;
                }

                byte[] enbyte = new byte[enMemoryStream.Length];
                enMemoryStream.Seek(0, SeekOrigin.Begin);
                enMemoryStream.Read(enbyte, 0, enbyte.Length);

                encStream.Close();
                zipMemoryStream.Close();
                enMemoryStream.Close();

                FileStream fstream0 = File.Create(path);

                byte[] md = MD5Help.GetByteMD5(enbyte);

                fstream0.Write(md, 0, md.Length);

                fstream0.Close();
                return true;

            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 内存解密
        /// </summary>
        /// <returns>解密后的结果</returns>
        public object NeicunJiemi(string path, string key)
        {
            try
            {
                FileStream fstream = new FileStream(path, FileMode.Open);

                byte[] zipByt = new byte[fstream.Length];

                fstream.Read(zipByt, 0, zipByt.Length);

                fstream.Close();

                if (!MD5Help.yanzhengMD5(zipByt))
                {
                    return false;
                }
                MemoryStream sourceMemoryStream = new MemoryStream();

                sourceMemoryStream.Write(zipByt, 256, zipByt.Length - 256);

                sourceMemoryStream.Seek(0, SeekOrigin.Begin);

                MemoryStream zipMemoryStream = new MemoryStream(0);

                byte[] Keys = { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };

                byte[] PasswordBytes = System.Text.Encoding.UTF8.GetBytes(key);

                byte[] buffer = new byte[1024];
                long offset = 0, totalCount = sourceMemoryStream.Length;

                DES des = new DESCryptoServiceProvider();

                //利用CryptoStream对流进行解密
                CryptoStream encStream = new CryptoStream(zipMemoryStream, des.CreateDecryptor(PasswordBytes, Keys), CryptoStreamMode.Write);

                while (offset < totalCount)
                {
                    var bytesRead = sourceMemoryStream.Read(buffer, 0, buffer.Length);
                    encStream.Write(buffer, 0, bytesRead);
                    offset += bytesRead;
                }

                encStream = null;
                sourceMemoryStream.Close();

                MemoryStream deMemoryStream = new MemoryStream(0);
                zipMemoryStream.Seek(0, SeekOrigin.Begin);

                ZipInputStream zipInputStream = new ZipInputStream(zipMemoryStream);

                ZipEntry entry = zipInputStream.GetNextEntry();

                byte[] decompressedData = new byte[1024];
                int size;
                while (true)
                {
                    size = zipInputStream.Read(decompressedData, 0, decompressedData.Length);
                    if (size > 0)
                    {
                        deMemoryStream.Write(decompressedData, 0, size);
                    }
                    else
                    {
                        break;
                    }
                }

                zipInputStream = null;

                byte[] returnbyte = new byte[deMemoryStream.Length];

                deMemoryStream.Seek(0, SeekOrigin.Begin);
                deMemoryStream.Read(returnbyte, 0, returnbyte.Length);

                deMemoryStream.Close();

                return Info.Deserialize(returnbyte);
            }
            catch
            {
                return false;
            }
        }

        #endregion

        #region 凯撒算法
        //凯撒加密
        public string encode(string str)
        {
            string encodedStr = "";
            for (int i = 0; i < str.Length; i++)
            {
                encodedStr += (Char)(str[i] + 10 - 2);
            }
            return encodedStr;
        }
        //凯撒解密
        public string decode(string str)
        {
            string decodedStr = "";
            for (int i = 0; i < str.Length; i++)
            {
                decodedStr += (Char)(str[i] - 10 + 2);
            }
            return decodedStr;
        }
        #endregion
        public static string Key
        {
            get { return Encryption.key; }
            set { Encryption.key = value; }
        }
    }
}
