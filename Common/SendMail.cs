/*
 * Sends one plain-text mail through an SMTP server on the local machine, optionally with one file
 * attached. The single static method reports success by its return value. It leaves the failure
 * message in the static ErrMsg, which every caller shares and each failed call overwrites.
 */
#region using

using System;
using System.Text;
using System.Net.Mail;
using System.Net;
using System.Data.SqlClient;
using System.IO;

#endregion


namespace Common
{
    /// <summary>
    /// 发送邮件类
    /// </summary>
    public class SendMail
    {
        /// <summary>
        /// Shared by all callers; only a failed send sets it, and a success leaves the previous
        /// text in place.
        /// </summary>
        public static string ErrMsg="";
        /// <summary>
        /// 发送邮件类
        /// </summary>
        /// <param name="from">发送的（邮箱形式）</param>
        /// <param name="to">发送到的（邮箱形式）</param> // To 只能有一个
        /// <param name="subject">邮件标题</param>
        /// <param name="body">邮件内容</param>
        /// <param name="filepath">备份后的文件绝对路径（String 类型，不需要备份则可以填null)</param>
        /// <returns>如果发送邮箱出现错误返回false,正常发送返回true</returns>
        public static bool sendMail(string from, string to, string subject, string body, string filepath)
        {
            MailMessage mm = new MailMessage();
            Attachment attachment = null;

            try
            {
                SmtpClient smtpClient = new SmtpClient();
                smtpClient.Host = "127.0.0.1";//邮箱服务器为本机类型的  适用与2008的内部邮箱
                smtpClient.Port = 25; //邮箱发送消息端口，固定为25
                smtpClient.EnableSsl = false;
                // Setting UseDefaultCredentials to false clears any credentials, so it has to come
                // before Credentials is assigned, or the login would be wiped.
                smtpClient.UseDefaultCredentials = false;
                //邮箱服务器是本机
                smtpClient.Credentials = new System.Net.NetworkCredential("sender@mail.example", "YOUR_PASSWORD");//邮箱的名字和密码，2008添加的
                smtpClient.DeliveryMethod = SmtpDeliveryMethod.Network;
                mm.From = new MailAddress(from);
                // MailAddressCollection.Add accepts a comma-separated list, so one string can name
                // several recipients.
                mm.To.Add(to);
                mm.Subject = subject;
                // Encoding.Default is this machine's ANSI code page, so how the subject and body
                // are encoded depends on the machine's settings.
                mm.SubjectEncoding = System.Text.Encoding.Default; //邮件标题编码
                mm.Body = body; //邮件内容
                mm.BodyEncoding = System.Text.Encoding.Default; //邮件内容编码
                mm.IsBodyHtml = false;//是否HTML形式发送
                mm.Priority = MailPriority.Normal;//邮件优先级
                mm.ReplyTo = new MailAddress(from);  //指定回复邮件地址。
                // A null filepath sends without an attachment; a path that does not exist makes
                // the Attachment constructor throw, and nothing is sent.
                if (filepath != null)
                {
                    attachment = new Attachment(filepath);
                    System.Net.Mime.ContentDisposition disposition = attachment.ContentDisposition;
                    // The file's own creation, write and access times go into the
                    // Content-Disposition header of the attachment.
                    disposition.CreationDate = System.IO.File.GetCreationTime(filepath);   //创建时间
                    disposition.ModificationDate = System.IO.File.GetLastWriteTime(filepath);//修改时间
                    disposition.ReadDate = System.IO.File.GetLastAccessTime(filepath);  //访问时间
                    mm.Attachments.Add(attachment);
                }
                smtpClient.Send(mm);
                return true;
            }
            catch (Exception e)
            {
                ErrMsg = e.Message;
                return false;
            }
            finally
            {
                // Disposing the message also disposes the attachments it holds; the extra Dispose
                // covers an attachment created before an exception kept it from being added.
                mm.Dispose();
                if (attachment !=null)
                    attachment.Dispose();
            }
        }
    }
}
