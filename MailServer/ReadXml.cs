/*
 * Static helpers that read, change, add and delete nodes in XML files, using XPath to find them.
 * Every call loads the file again and, when it writes, saves the whole document back to the same
 * path, so no parsed state is kept between calls. The read and single-node write methods build the
 * file name from the path argument plus the shared static FileName, so FileName must be set first.
 * The add and delete methods use the path argument as the full file path.
 */
using System;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Windows.Forms;    


namespace MailServer
{
    public class ReadXml
    {
        
        /// <summary>
        /// Shared by every caller in the process; the last value set applies to all later path +
        /// FileName calls.
        /// </summary>
        private static string _filename;

        public static string FileName
        {
            get { return _filename; }
            set { _filename = value; }
        }
        /// <summary>
        /// 读xml节点信息
        /// </summary>
        /// <param name="path">xml文件路径,C:\\students.xml</param>
        /// <param name="node">节点ID</param>
        public static string ReadXmlNode(string path, string node)
        {

            XmlDocument xmlDoc = new XmlDataDocument();
            // With no resolver, external resources such as a referenced DTD are not fetched while
            // the file loads.
            xmlDoc.XmlResolver = null;
            // Plain string concatenation, so the separator must be on one side: path "C:\\data\\"
            // and FileName "mail.xml" give "C:\\data\\mail.xml".
            string xmls = path + _filename;                                
            xmlDoc.Load(xmls);      
            XmlElement root = xmlDoc.DocumentElement;                      
            // The XPath is evaluated relative to the root element; if nothing matches,
            // SelectSingleNode returns null and the InnerText access throws.
            return root.SelectSingleNode(node).InnerText;
        }

        /// <summary>
        /// 读取xml中相同节点信息
        /// </summary>
        /// <param name="path">xml文件路径,C:\\students.xml</param>
        /// <param name="node">节点ID</param>
        /// <returns></returns>
        public static List<string> ReadXmlSameNode(string path,string node)
        {

            XmlDocument xmlDoc = new XmlDataDocument();
            xmlDoc.XmlResolver = null;
            string xmls = path + _filename;
            xmlDoc.Load(xmls);
            List<string> listStr = new List<string>();
            // Evaluated from the document node, so the XPath must start at the root. A match that
            // is not an element makes the foreach cast throw, and no match returns an empty list.
            foreach (XmlElement element in xmlDoc.SelectNodes(node))
            {
                listStr.Add(element.InnerText);
            }      
            return listStr;
        }

        /// <summary>
        /// 修改节点信息
        /// </summary>
        /// <param name="path">xml文件路径,C:\\students.xml</param>
        /// <param name="node">节点ID</param>
        /// <param name="str">所要修改信息</param>
        public static void WriteXmlNode(string path,string node,string str) {
            XmlDataDocument xmlDoc = new XmlDataDocument();
            xmlDoc.XmlResolver = null;
            string xmls = path + _filename;
            xmlDoc.Load(xmls);

            XmlElement root = xmlDoc.DocumentElement;
                        
            // Replaces all children of the matched node with a single text node holding str.
            root.SelectSingleNode(node).InnerText = str;
            xmlDoc.Save(xmls);
        }

        /// <summary>
        /// 增加节点信息
        /// </summary>
        /// <param name="path">XML文件路径</param>
        /// <param name="parentnode">父节点id</param>
        /// <param name="childnode">子节点name</param>
        /// <param name="str">子节点的子节点id集合</param>
        public static void CreateXmlNode(string path, string parentnode, string childnode, string[,] str)
        {
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;

            // Here path is the whole file path; FileName is not appended.
            doc.Load(path);

            XmlNode parent = doc.SelectSingleNode(parentnode);

            // If the parent is not found, nothing is changed and the file is not saved.
            if (parent != null)
            {
                XmlElement son = doc.CreateElement(childnode);
                // Each row of str is one grandchild, with column 0 as the element name and column
                // 1 as its text; {{"name","a"},{"age","3"}} yields
                // <childnode><name>a</name><age>3</age></childnode>.
                for (int i = 0; i < str.GetLength(0); i++)
                {
                    XmlElement sonson = doc.CreateElement(str[i, 0]);
                    sonson.InnerText = str[i, 1];
                    son.AppendChild(sonson);
                }
                parent.AppendChild(son);
                //保存XML文件
                doc.Save(path);
            }


        }
        /// <summary>
        /// 删除节点信息
        /// </summary>
        /// <param name="path">xml文件路径,C:\\students.xml</param>
        /// <param name="node">节点ID</param>
        /// <param name="deletenode">所要删除的节点</param>
        public static void DeleteNode(string path, string node, string deletenode)
        {
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            xmlDoc.Load(path);

            XmlNode xn = xmlDoc.SelectSingleNode(node);

            //得到根节点的所有子节点
            XmlNodeList xnl = xmlDoc.SelectSingleNode(node).ChildNodes;
        
            // ChildNodes is live, so a removal shifts later nodes down; i and j are both
            // decremented so the same index is checked again. With children A,B,B and deletenode
            // B, j=1 removes the first B, and index 1 is checked again and removes the second B.
            for (int i = xnl.Count, j = 0; j < i; ++j)
            {
                // Every child is cast to XmlElement, so a text or comment child under the node
                // makes the cast throw.
                XmlElement xe = (XmlElement)xnl.Item(j);
                if (xe.Name.Equals(deletenode))
                {
                    xn.RemoveChild(xe);
                    --i;
                    --j;
                }
            }
            // Saved even when no child matched.
            xmlDoc.Save(path);
            
        }

        /// <summary>
        /// 删除节点所有的子节点
        /// </summary>
        /// <param name="path">xml文件路径,C:\\students.xml</param>
        /// <param name="node">节点ID</param>
        public static void DeleteAllNode(string path, string node)
        {
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            xmlDoc.Load(path);

            XmlNode xn = xmlDoc.SelectSingleNode(node);

            //得到根节点的所有子节点
            xn.RemoveAll();
            xmlDoc.Save(path);

        }

    }


}
