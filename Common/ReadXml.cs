using System.Collections.Generic;
using System.Xml;

namespace Common
{
    public class ReadXml
    {
        
        /// <summary>
        /// 默认读取的XML文件名
        /// </summary>
        static string fileName = "config.xml";
        /// <summary>
        /// 默认读取的XML文件名       
        /// </summary>
        public static string FileName
        {
            get { return ReadXml.fileName; }
            set { ReadXml.fileName = value; }
        }

        /// <summary>
        /// 读取XML文件的某个value
        /// </summary>
        /// <param name="path">文件路径</param>
        /// <param name="node">父节点</param>
        /// <returns></returns>
        public static string ReadXmlNode(string path, string node)
        {
            XmlDocument doc = new XmlDataDocument();
            doc.XmlResolver = null;
            string p = path + fileName;
            doc.Load(p);
            XmlElement r = doc.DocumentElement;
            return r.SelectSingleNode(node).InnerText;
        }

        public static List<string> ReadXmlSameNode(string path, string node)
        {
            XmlDocument doc = new XmlDataDocument();
            doc.XmlResolver = null;
            string p = path + fileName;
            doc.Load(p);
            List<string> v = new List<string>();
            foreach (XmlElement i in doc.SelectNodes(node))
            {
                v.Add(i.InnerText);
            }
            return v;
        }
        

        /// <summary>
        /// 写XML文件的某个value
        /// </summary>
        /// <param name="path">文件路径</param>
        /// <param name="node">父节点</param>
        /// <param name="str">要修改的节点</param>
        public static void WriteXmlNode(string path, string node, string str)
        {
            XmlDataDocument doc = new XmlDataDocument();
            doc.XmlResolver = null;
            string p = path + fileName;
            doc.Load(p);
            XmlElement r = doc.DocumentElement;
            r.SelectSingleNode(node).InnerText = str;
            doc.Save(p);
        }

    }
}
