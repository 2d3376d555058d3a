using System.Collections.Generic;

namespace MailServer
{
    /// <summary>
    /// 一封解析后的邮件
    /// </summary>
    public class MailObj
    {
        private string m_MailTo = "";
        private string m_MailSubject = "";
        private string m_MailContent = "";
        private List<string[]> m_AttachList = new List<string[]>();

        /// <summary>
        /// 收件人地址，多个以 "," 隔开
        /// </summary>
        public string MailTo
        {
            get { return m_MailTo; }
            set { m_MailTo = value; }
        }

        /// <summary>
        /// 邮件主题
        /// </summary>
        public string MailSubject
        {
            get { return m_MailSubject; }
            set { m_MailSubject = value; }
        }

        /// <summary>
        /// 纯文本正文
        /// </summary>
        public string MailContent
        {
            get { return m_MailContent; }
            set { m_MailContent = value; }
        }

        /// <summary>
        /// 附件，每个附件为 {文件名, 保存路径}；未保存时只有文件名
        /// </summary>
        public List<string[]> AttachList
        {
            get { return m_AttachList; }
            set { m_AttachList = value; }
        }
    }
}
