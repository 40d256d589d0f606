// Stand-in for the MailBee.NET library (not served by any registry): only the members that
// FormDBI calls, handing the MIME work to MimeKit.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using MimeKit;

namespace MailBee.Mime
{
    /// <summary>
    /// メールアドレス
    /// </summary>
    public class EmailAddress
    {
        /// <summary>
        /// アドレス（無ければ空文字列）
        /// </summary>
        public string Email { get; internal set; }

        /// <summary>
        /// 表示名（無ければ空文字列）
        /// </summary>
        public string DisplayName { get; internal set; }
    }

    /// <summary>
    /// 添付ファイル
    /// </summary>
    public class Attachment
    {
        private readonly byte[] content;

        internal Attachment(MimeEntity entity)
        {
            this.FilenameOriginal = entity.ContentDisposition?.FileName ?? entity.ContentType.Name ?? "";
            using (MemoryStream stream = new MemoryStream())
            {
                if (entity is MimePart part)
                {
                    part.Content.DecodeTo(stream);
                }
                else
                {
                    ((MessagePart)entity).Message.WriteTo(stream);
                }
                this.content = stream.ToArray();
            }
        }

        /// <summary>
        /// 元のファイル名（無ければ空文字列）
        /// </summary>
        public string FilenameOriginal { get; private set; }

        /// <summary>
        /// デコード後のバイト数
        /// </summary>
        public int Size
        {
            get { return this.content.Length; }
        }

        /// <summary>
        /// デコードした内容をファイルに保存する
        /// </summary>
        public bool Save(string filename, bool overwrite)
        {
            using (FileStream file = new FileStream(filename, overwrite ? FileMode.Create : FileMode.CreateNew))
            {
                file.Write(this.content, 0, this.content.Length);
            }
            return true;
        }
    }

    /// <summary>
    /// 添付ファイルの一覧
    /// </summary>
    public class AttachmentCollection : List<Attachment>
    {
    }

    /// <summary>
    /// メール
    /// </summary>
    public class MailMessage
    {
        internal MailMessage(MimeMessage message)
        {
            MailboxAddress from = message.From.Mailboxes.FirstOrDefault();
            this.Date = message.Date.LocalDateTime;
            this.From = new EmailAddress { Email = from?.Address ?? "", DisplayName = from?.Name ?? "" };
            this.Subject = message.Subject ?? "";
            this.Attachments = new AttachmentCollection();
            this.Attachments.AddRange(message.Attachments.Select(entity => new Attachment(entity)));
        }

        /// <summary>
        /// 日付（ローカル時刻）
        /// </summary>
        public DateTime Date { get; private set; }

        /// <summary>
        /// 差出人
        /// </summary>
        public EmailAddress From { get; private set; }

        /// <summary>
        /// 件名（無ければ空文字列）
        /// </summary>
        public string Subject { get; private set; }

        /// <summary>
        /// 添付ファイル
        /// </summary>
        public AttachmentCollection Attachments { get; private set; }
    }
}
