/*
 * Periodically downloads mail from users' remote POP3 accounts into their local Inbox on a virtual
 * server. A System.Timers.Timer ticks every 15 seconds once Enabled is set to true, and each tick
 * calls FetchRemoteMail only when more than m_Seconds (300 by default) have passed since the last
 * completed pass. A pass loads users and remote-account rows from the mail server API and maps
 * each enabled row to a local user name. It then logs into the POP3 account, stores every message
 * through SmtpStoreMessage and marks it for deletion. m_IsbusyGetMail makes FetchRemoteMail return
 * at once while a pass is marked as running.
 */
using System;
using LumiSoft.MailServer;
using LumiSoft.Net.POP3.Client;
using LumiSoft.Net.Log;
using MailServer;

namespace RemoteAccountSync
{
	/// <summary>
	/// 定时从用户的远程 POP3 账户收取邮件
	/// </summary>
	internal class RemoteMailboxPoller : IDisposable
	{
        private VirtualServer      m_pVServer;
        private IMailServerApi     m_pRecConApi;
        private bool               m_Enabled;
		private bool               m_IsbusyGetMail;
		private DateTime           m_LastRetrieveTime;
		private string             m_LogPath;
		private bool               m_IsSync;
		private System.Timers.Timer             m_pTimer;
        private int m_Seconds;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="virtualServer">虚拟服务器</param>
        /// <param name="pApi">邮件服务器 api</param>
        public RemoteMailboxPoller ( VirtualServer virtualServer , IMailServerApi pApi )
		{
			// The constructor creates the timer but does not start it; the timer runs only after
			// the Enabled setter is assigned true.
			m_pVServer	  = null;
			m_pRecConApi  = null;
			m_Enabled     = true;
			m_IsbusyGetMail = false;
			m_LogPath     = "";
			m_IsSync      = false;
			m_pTimer      = null;
			m_pVServer    = virtualServer;
			m_pRecConApi  = pApi;
			// Backdating by five minutes makes the first tick due with the default 300 seconds:
			// the last time plus 300 s equals the construction time, which is already past when
			// the first tick fires.
			m_LastRetrieveTime = DateTime.Now.AddMinutes(-5);
			m_pTimer = new System.Timers.Timer();
			// The timer ticks every 15 s, but the fetch rate comes from m_Seconds. A pass
			// therefore starts on the first tick after the interval passes, up to about 15 s late.
			m_pTimer.Interval = 15000;
			m_pTimer.Elapsed += new System.Timers.ElapsedEventHandler(m_pTimer_Elapsed);
            m_Seconds = 300;
		}

        /// <summary>
        /// 释放定时器资源
        /// </summary>
        public void Dispose()
        {
            if ( m_pTimer != null )
            {
                m_pTimer.Dispose ( );
                m_pTimer = null;
            }
        }

        private void m_pTimer_Elapsed(object sender,System.Timers.ElapsedEventArgs e )
		{
            // Elapsed fires on a thread-pool thread. A tick does nothing while Enabled is false or
            // the interval has not yet passed.
            if (Enabled && IsFetchDue())
			{
                FetchRemoteMail();
			}
		}

        private void m_Logger_WriteLog(object sender,LumiSoft.Net.Log.WriteLogEventArgs e)
		{
			// Writes one log file per day, named by the yyMMdd of today, inside m_LogPath; for
			// example, "logs" gives "logs\GetPopMail(yyMMdd).log".
			R_log.Logger.WriteLog(m_LogPath + @"\GetPopMail(" + System.DateTime.Today.ToString("yyMMdd") + ").log", e.LogEntry);
		}

        /// <summary>
        /// 获取邮件
        /// </summary>
        public void FetchRemoteMail()
		{
            if (m_IsbusyGetMail)
            {
                return;
            }
            // The busy flag is set before any work, so a call that arrives during a pass returns
            // at once at the check above.
            m_IsbusyGetMail = true;
			try
			{
				// The user view is loaded once per pass and then reused for every account by
				// changing its RowFilter.
				System.Data.DataView dvAllUsers = m_pRecConApi.GetUsers("");
				using ( System.Data.DataView dv = m_pRecConApi.GetUserRemoteServers("") )
				{
					foreach ( System.Data.DataRowView drv in dv )
					{
                        try
                        {
                            if (!ConvertEx.ToBoolean(drv["Enabled"]))
                            {
                                continue;
                            }

                            string saveUser = "";
                            // For example, a User_Id of 7 gives the filter "user_Id=7". An account
                            // whose user is not found is skipped.
                            dvAllUsers.RowFilter = "user_Id=" + drv["User_Id"] + "";
                            if (dvAllUsers.Count > 0)
                            {
                                saveUser = dvAllUsers[0]["UserName"].ToString();
                            }
                            else
                            {
                                continue;
                            }

                            string host = drv.Row["Server"].ToString();
                            int port = System.Convert.ToInt32(drv.Row["Port"]);
                            string userName = drv.Row["UserName"].ToString();
                            string password = drv.Row["Password"].ToString();
                            bool useSSL = ConvertEx.ToBoolean(drv["SSL"]);

                            POP3_Client popClient = new POP3_Client();
                            try
                            {
                                popClient.Logger  = new LumiSoft.Net.Log.Logger();
                                popClient.Logger.WriteLog += new EventHandler<WriteLogEventArgs>(m_Logger_WriteLog);
                                popClient.Connect(host, port, useSSL);
                                popClient.Authenticate(userName, password, false);
                                foreach (POP3_ClientMessage message in popClient.Messages)
                                {
                                    // Each message is stored in the local user's Inbox before it
                                    // is marked. If the store throws, this account's loop ends and
                                    // that message stays unmarked.
                                    m_pVServer.SmtpStoreMessage("", "", saveUser, "Inbox", new System.IO.MemoryStream(message.MessageToByte()), null);

                                    message.MarkForDeletion();
                                }
                            }
                            finally
                            {
                                // The POP3 client is disposed on success and on failure, before
                                // the per-account catch logs any error.
                                if (popClient != null)
                                    popClient.Dispose();
                            }
                        }
                        catch (Exception x)
                        {
                            // Errors for one account are logged and the loop moves on to the next
                            // account.
                            MailServer.Log.AddLog.Write(m_pVServer.Name, x);
                        }
					}

				}
				// Reached even when some accounts failed, because per-account errors are logged
				// above and the loop goes on. If loading users or accounts throws, the time is not
				// moved, so the next tick retries.
				m_LastRetrieveTime = DateTime.Now;
			}
			catch ( Exception x)
			{
                // Catches failures while loading the user or account views. The last retrieve time
                // is left unchanged, so the next tick tries again.
                MailServer.Log.AddLog.Write(m_pVServer.Name, x);
			}
			// The flag is cleared after both the normal path and the outer catch, so a failed pass
			// does not block later ticks.
			m_IsbusyGetMail = false;
		}

        /// <summary>
        /// 服务是否启动
        /// </summary>
        public bool Enabled {
            get { return m_Enabled; }
            // Setting the flag also starts or stops the timer.
            set { m_Enabled = value; m_pTimer.Enabled = value; }
        }

        /// <summary>
        /// 是否忙于收取邮件
        /// </summary>
        public bool GetIsProcessing()
        {
            return m_IsbusyGetMail;
        }

        /// <summary>
        ///  是否可以尝试获取邮件
        /// </summary>
		public bool IsFetchDue()
		{
			// If the last pass finished at time T, a fetch is due once the current time passes T
			// plus m_Seconds, for example T plus 300 s.
			if (m_LastRetrieveTime.AddSeconds(m_Seconds) < DateTime.Now)
				return true;
			else
				return false;
		}

        /// <summary>
        /// 获取服务运行日志存储路径
        /// </summary>
        public string GetLogPath()
        {
            return m_LogPath;
        }

        /// <summary>
        /// 设置服务运行日志存储路径
        /// </summary>
        public void SetLogPath(string value)
        {
            m_LogPath = value;
        }

        /// <summary>
        /// 获取是否启用详细日志
        /// </summary>
        public bool GetVerboseLogging()
        {
            return m_IsSync;
        }

        /// <summary>
        /// 设置是否启用详细日志
        /// </summary>
        public void SetVerboseLogging(bool value)
        {
            m_IsSync = value;
        }

        /// <summary>
        /// 获取收取邮件的间隔秒数
        /// </summary>
        public int GetIntervalSeconds()
        {
            return m_Seconds;
        }

        /// <summary>
        /// 设置收取邮件的间隔秒数
        /// </summary>
        public void SetIntervalSeconds(int value)
        {
            // IsFetchDue reads this value on every tick, so a change applies at the next tick. Any
            // value is accepted; 0 or a negative value makes every tick due.
            m_Seconds = value;
        }
	}
}
