/*
 * Expands {NAME} placeholders in a text for relay error responses, taking values from the relay
 * server, the relay session, the error text and the parsed message given to the constructor.
 * Process copies the literal text and hands each brace-delimited token to GetValue. GetValue
 * compares the token with a fixed set of names. An unknown token, or a message variable with no
 * value, becomes an empty string. A token whose lookup throws is left in the output as written.
 */
using System;
using System.IO;
using System.Text;
using System.Net.Mime;
using System.Windows.Forms;

using LumiSoft.Net;
using LumiSoft.Net.Mail;
using LumiSoft.Net.MIME;
using LumiSoft.Net.SMTP;
using LumiSoft.Net.SMTP.Relay;

namespace MailServer.Relay
{
    /// <summary>
    /// This class provides vaialbe information for Relay_Error responses.
    /// </summary>
    public class RelayVariablesManager
    {
       

        private RelayServer            m_pServer        = null;
        private Relay_Session          m_pRelaySession  = null;
        private string                 m_ErrorText      = "";
        private Stream                 m_pMessageStream = null;
        private Mail_Message           m_pMessage       = null;


		#region function RelayVariablesManager

        /// <summary>
        /// Default constructor.
        /// </summary>
        /// <param name="server">RelayServer.</param>
        /// <param name="errorText">Error text.</param>
        public RelayVariablesManager(RelayServer server,Relay_Session relaySession,string errorText,Mail_Message message)
        {
            m_pServer        = server;
            m_pRelaySession  = relaySession;            
            m_ErrorText      = errorText;            
            m_pMessageStream = relaySession.MessageStream;
            m_pMessage       = message;
        }

		#endregion


		#region Internal methods implementation

        public string Process(string text)
        {
            StringBuilder retVal = new StringBuilder();
            int nextPos = 0;
            int openPos = -1;
            int closePos = -1;
            
            openPos  = text.IndexOf('{');
            closePos = text.IndexOf('}');
            while(openPos > -1 && closePos > openPos){
                if(nextPos < openPos){
                    retVal.Append(text.Substring(nextPos,openPos - nextPos));
                }
                // The token passed on keeps its braces. For "Hi {SENDER}!", openPos is 3 and
                // closePos is 10, so "Hi " is copied, then "{SENDER}" is resolved, and nextPos
                // becomes 11.
                retVal.Append(GetValue(text.Substring(openPos,(closePos - openPos) + 1)));
                nextPos = closePos + 1;

                openPos  = text.IndexOf('{',nextPos);
                // Both searches start at nextPos. If a '}' comes before the next '{', closePos <
                // openPos ends the loop and the rest of the text is copied unchanged, so in
                // "a}b{X}" no token is expanded.
                closePos = text.IndexOf('}',nextPos);
            }
            if(nextPos < text.Length){
                retVal.Append(text.Substring(nextPos));
            }

            return retVal.ToString();
        }


        /// <summary>
        /// Gets variable value.
        /// </summary>
        /// <param name="variable">Variable.</param>
        /// <returns></returns>
        private string GetValue(string variable)
        {
            try {
                if(variable.StartsWith("{COMPUTER_DATETIME:")){
                    // The part between the colon and the closing brace is unquoted and used as a
                    // DateTime format string, for example {COMPUTER_DATETIME:"yyyy-MM-dd"}; an
                    // invalid format throws and the token is returned as written.
                    return DateTime.Now.ToString(TextUtils.UnQuoteString(variable.Substring(variable.IndexOf(':') + 1,variable.IndexOf('}') - variable.IndexOf(':') - 1)));
                }
                else if(variable == "{COMPUTER_NAME}"){
                    return System.Net.Dns.GetHostName();
                }
                else if(variable == "{QUEUE_MESSAGE_FOR_DAYS}"){
                    // Integer division, so 2880 gives "48" and any remainder is dropped.
                    return Convert.ToString(m_pServer.UndeliveredAfter / 60);
                }                
                else if(variable == "{RELAY_ERROR}"){
                    return m_ErrorText;
                }
                else if(variable == "{SESSION_ID}"){
                    return m_pRelaySession.ID;
                }
                else if(variable == "{MESSAGE_ID}"){
                    return m_pRelaySession.MessageID;
                }
                else if(variable == "{ORIGINATOR_IP}"){
                    try{
                        // Tries a reverse DNS lookup of the remote address; if the lookup throws,
                        // the numeric address text is used.
                        return System.Net.Dns.GetHostEntry(m_pRelaySession.RemoteEndPoint.Address).HostName;
                    }
                    catch{
                        return m_pRelaySession.RemoteEndPoint.Address.ToString();
                    }
                }
                else if(variable == "{RECIPIENT}"){
                    return m_pRelaySession.To;
                }
                else if(variable == "{SENDER}"){
                    return m_pRelaySession.From;
                }

                    #region message variables

                else if(variable == "{MESSAGE_BODY_TEXT}"){
                    string bodyText = m_pMessage.BodyText;
                    // A null body falls through to the empty-string return at the end.
                    if(bodyText != null){
                        return bodyText;
                    }
                }
                else if(variable.StartsWith("{MESSAGE_HEADER_ITEM:")){
                    string hfield = TextUtils.UnQuoteString(variable.Substring(variable.IndexOf(':') + 1,variable.IndexOf('}') - variable.IndexOf(':') - 1)).Trim();
                    if(hfield.EndsWith(":")){
                        // Accepts the field name with a trailing colon, so "Subject:" and
                        // "Subject" both look up the Subject header.
                        hfield = hfield.Substring(0,hfield.Length - 1);
                    }
                    MIME_h hValue = m_pMessage.Header.GetFirst(hfield);
                    if(hValue != null){
                        // The header's text is split at the first colon only, so "Subject: Re: hi"
                        // gives "Re: hi" after trimming.
                        return hValue.ToString().Split(new char[]{':'},2)[1].Trim();
                    }
                }
                    #endregion
                
            }
            catch {
                // Any exception from the lookups above returns the raw token, braces included, so
                // it appears unchanged in the output.
                return variable;
            }

            return "";
        }

        #endregion

        #region Properties Implementation

        #endregion

    }
}
