namespace MailServer
{
    /// <summary>
    /// Wrapper to return messages from bussines logic layer.
    /// </summary>
    public class ServerReturnMessage
    {
        private string m_Subject  = "";
        private string m_BodyText = "";

        /// <summary>
        /// Default constructor.
        /// </summary>
        /// <param name="subject">Returned messages subject.</param>
        /// <param name="bodyTextRft">Returned messages body text,if message is rtf then must be rtf.</param>
        public ServerReturnMessage(string subject,string bodyTextRft)
        {
            // Both values are stored as given with no null check, so null here makes the matching
            // property return null.
            m_Subject  = subject;
            m_BodyText = bodyTextRft;
        }

        #region Properties Implementation

        /// <summary>
        /// Gets returned messages subject.
        /// </summary>
        public string Subject
        {
            get{ return m_Subject; }
        }

        /// <summary>
        /// Gets returned messages body text or rtf text.
        /// </summary>
        public string BodyTextRtf
        {
            // Returns exactly the string passed as bodyTextRft; nothing here tells rtf from plain
            // text.
            get{ return m_BodyText; }
        }

        #endregion
    }
}
