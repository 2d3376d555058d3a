using System;
using System.IO;

namespace MailServer
{
    /// <summary>
    /// 读取 ini 配置文件（"[section]" 与 "key=value" 行）
    /// </summary>
    public class IniFile
    {
        /// <summary>
        /// 读取指定节下某个键的值
        /// </summary>
        /// <param name="section">节名</param>
        /// <param name="key">键名</param>
        /// <param name="filePath">ini 文件路径</param>
        /// <returns>键的值；文件或键不存在时返回 ""</returns>
        public static string IniReadValue(string section, string key, string filePath)
        {
            if (!File.Exists(filePath))
            {
                return "";
            }
            string current = "";
            foreach (string raw in File.ReadAllLines(filePath))
            {
                string line = raw.Trim();
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    current = line.Substring(1, line.Length - 2).Trim();
                }
                else if (line.IndexOf('=') > 0 && string.Equals(current, section, StringComparison.OrdinalIgnoreCase))
                {
                    string name = line.Substring(0, line.IndexOf('=')).Trim();
                    if (string.Equals(name, key, StringComparison.OrdinalIgnoreCase))
                    {
                        return line.Substring(line.IndexOf('=') + 1).Trim();
                    }
                }
            }
            return "";
        }
    }
}
