using System.Collections.Generic;
using System.IO;
using MimeKit;

namespace MailServer
{
    /// <summary>
    /// 解析 eml 邮件文件
    /// </summary>
    public class AnalyzeEmlFile
    {
        /// <summary>
        /// 读取一个 eml 文件
        /// </summary>
        /// <param name="emlPath">eml 文件路径</param>
        /// <param name="attachmentFolder">附件保存目录，为 null 时不保存附件</param>
        /// <returns>含一封邮件的列表</returns>
        public List<MailObj> ReadEmlFile(string emlPath, string attachmentFolder)
        {
            MimeMessage message = MimeMessage.Load(emlPath);
            MailObj mail = new MailObj();
            List<string> to = new List<string>();
            foreach (MailboxAddress address in message.To.Mailboxes)
            {
                to.Add(address.Address);
            }
            mail.MailTo = string.Join(",", to.ToArray());
            mail.MailSubject = message.Subject ?? "";
            mail.MailContent = message.TextBody ?? "";
            foreach (MimeEntity attachment in message.Attachments)
            {
                MimePart part = attachment as MimePart;
                if (part == null)
                {
                    continue;
                }
                string fileName = part.FileName ?? "";
                if (attachmentFolder == null)
                {
                    mail.AttachList.Add(new string[] { fileName });
                    continue;
                }
                string savePath = Path.Combine(attachmentFolder, Path.GetFileName(fileName));
                using (FileStream fs = File.Create(savePath))
                {
                    part.Content.DecodeTo(fs);
                }
                mail.AttachList.Add(new string[] { fileName, savePath });
            }
            List<MailObj> list = new List<MailObj>();
            list.Add(mail);
            return list;
        }
    }
}
