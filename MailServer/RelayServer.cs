namespace MailServer
{
    /// <summary>
    /// 邮件中继服务器设置
    /// </summary>
    public class RelayServer
    {
        private int m_UndeliveredAfter = 0;

        /// <summary>
        /// 邮件无法投递多少分钟后退回
        /// </summary>
        public int UndeliveredAfter
        {
            get { return m_UndeliveredAfter; }
            set { m_UndeliveredAfter = value; }
        }
    }
}
