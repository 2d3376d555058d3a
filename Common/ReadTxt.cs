/*
 * Appends one line, "[yyyy/MM/dd  HH:mm:ss] [type] content" ending in CRLF, to a text file,
 * creating the file when it is missing.
 */
using System;

using System.IO;

namespace Common
{
   public  class ReadTxt
   {

       /// <summary>
       /// 在文件末尾追加一行带时间和类型的文本
       /// </summary>
       /// <para name="path">目录</para>
       /// <para name="filename">文件名</para>
       /// <para name="content">文件内容</para>
       public static void WriteTxt(string path,string filename,string type,string content)
       {
           // path and filename are joined with no separator, so path must end in one.
           FileStream ws = new FileStream(path+filename, FileMode.Append, FileAccess.Write, FileShare.ReadWrite);
           StreamWriter sw = new StreamWriter(ws);
           string s = DateTime.Now.ToString("yyyy/MM/dd  HH:mm:ss");
           string Str;
           Str = "[" + s + "] [" + type + "] " + content + "\r\n";

           sw.Write(Str);
           sw.Flush();
           sw.Close();
           ws.Close();
           
       }
   }



}
