// Stand-in for LumiSoft.Net, the mail-server's network library, which no package registry serves.
// Only the members this program calls; the POP3 conversation and MIME parsing are handed on to
// MailKit and MimeKit.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using MailKit;
using MailKit.Net.Pop3;
using MailKit.Security;
using MimeKit;

namespace LumiSoft.Net
{
    public class TextUtils
    {
        /// <summary>Removes one pair of surrounding double quotes, if present.</summary>
        public static string UnQuoteString(string text)
        {
            string s = text.Trim();
            if (s.Length > 1 && s.StartsWith("\"") && s.EndsWith("\""))
            {
                s = s.Substring(1, s.Length - 2);
            }
            return s;
        }
    }
}

namespace LumiSoft.Net.Log
{
    public class WriteLogEventArgs : EventArgs
    {
        public WriteLogEventArgs(string logEntry) { LogEntry = logEntry; }
        public string LogEntry { get; private set; }
    }

    /// <summary>Raises WriteLog for each line of a protocol conversation.</summary>
    public class Logger : IProtocolLogger
    {
        public event EventHandler<WriteLogEventArgs> WriteLog;

        private void AddText(string text)
        {
            if (WriteLog != null) WriteLog(this, new WriteLogEventArgs(text));
        }

        IAuthenticationSecretDetector IProtocolLogger.AuthenticationSecretDetector { get; set; }
        void IProtocolLogger.LogConnect(Uri uri) { AddText("Connected to " + uri); }
        void IProtocolLogger.LogClient(byte[] buffer, int offset, int count) { AddText("C: " + Encoding.UTF8.GetString(buffer, offset, count).TrimEnd()); }
        void IProtocolLogger.LogServer(byte[] buffer, int offset, int count) { AddText("S: " + Encoding.UTF8.GetString(buffer, offset, count).TrimEnd()); }
        void IDisposable.Dispose() { }
    }
}

namespace LumiSoft.Net.POP3.Client
{
    public class POP3_Client : IDisposable
    {
        private Pop3Client m_pClient;
        private POP3_ClientMessage[] m_pMessages;

        public LumiSoft.Net.Log.Logger Logger { get; set; }

        public void Connect(string host, int port, bool ssl)
        {
            m_pClient = Logger == null ? new Pop3Client() : new Pop3Client(Logger);
            m_pClient.Connect(host, port, ssl ? SecureSocketOptions.SslOnConnect : SecureSocketOptions.None);
        }

        /// <summary>Logs in with USER/PASS or SASL as the server offers; tryApop is not used.</summary>
        public void Authenticate(string userName, string password, bool tryApop)
        {
            m_pClient.Authenticate(userName, password);
        }

        public POP3_ClientMessage[] Messages
        {
            get
            {
                if (m_pMessages == null)
                {
                    m_pMessages = new POP3_ClientMessage[m_pClient.Count];
                    for (int i = 0; i < m_pMessages.Length; i++) m_pMessages[i] = new POP3_ClientMessage(m_pClient, i);
                }
                return m_pMessages;
            }
        }

        /// <summary>Ends the session with QUIT, which commits the messages marked for deletion.</summary>
        public void Dispose()
        {
            if (m_pClient == null) return;
            if (m_pClient.IsConnected) m_pClient.Disconnect(true);
            m_pClient.Dispose();
            m_pClient = null;
        }
    }

    public class POP3_ClientMessage
    {
        private readonly Pop3Client m_pClient;
        private readonly int m_Index;

        internal POP3_ClientMessage(Pop3Client client, int index) { m_pClient = client; m_Index = index; }

        public byte[] MessageToByte()
        {
            using (Stream stream = m_pClient.GetStream(m_Index))
            using (MemoryStream ms = new MemoryStream())
            {
                stream.CopyTo(ms);
                return ms.ToArray();
            }
        }

        public void MarkForDeletion() { m_pClient.DeleteMessage(m_Index); }
    }
}

namespace LumiSoft.Net.MIME
{
    /// <summary>One header field; ToString gives "Name: value".</summary>
    public class MIME_h
    {
        private readonly Header m_pHeader;
        internal MIME_h(Header header) { m_pHeader = header; }
        public override string ToString() { return m_pHeader.Field + ": " + m_pHeader.Value; }
    }

    public class MIME_h_Collection
    {
        private readonly HeaderList m_pHeaders;
        internal MIME_h_Collection(HeaderList headers) { m_pHeaders = headers; }

        /// <summary>The first field of that name, or null.</summary>
        public MIME_h GetFirst(string name)
        {
            foreach (Header h in m_pHeaders)
            {
                if (string.Equals(h.Field, name, StringComparison.OrdinalIgnoreCase)) return new MIME_h(h);
            }
            return null;
        }
    }
}

namespace LumiSoft.Net.Mail
{
    public class Mail_Message
    {
        private readonly MimeMessage m_pMessage;

        /// <summary>Parses a message from its raw bytes.</summary>
        public Mail_Message(Stream stream) { m_pMessage = MimeMessage.Load(stream); }

        public string BodyText { get { return m_pMessage.TextBody; } }

        public LumiSoft.Net.MIME.MIME_h_Collection Header { get { return new LumiSoft.Net.MIME.MIME_h_Collection(m_pMessage.Headers); } }
    }
}

namespace LumiSoft.Net.SMTP
{
}

namespace LumiSoft.Net.SMTP.Relay
{
    /// <summary>The relay session whose failure is being reported.</summary>
    public class Relay_Session
    {
        public string ID { get; set; }
        public string MessageID { get; set; }
        public IPEndPoint RemoteEndPoint { get; set; }
        public string From { get; set; }
        public string To { get; set; }
        public Stream MessageStream { get; set; }
    }
}
