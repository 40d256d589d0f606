using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

using MailKit;
using MailKit.Net.Imap;
using MimeKit;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace DownloadByImap.Tests
{
    /// <summary>
    /// The IMAP server of stubs/imap (started by .ci/run or the README's command) and its account.
    /// </summary>
    static class Server
    {
        public const string Host = "127.0.0.1";
        public const int Port = 10143;
        public static readonly string Address = Host + ":" + Port;
        public const string Account = "dbi";
        public const string Password = "dbi-pass";

        /// <summary>
        /// Empties the account, then appends the mails, given as folder and message. A parent made
        /// only to nest a folder is deleted again, so the server lists it as \Noselect.
        /// </summary>
        public static void Fill(params (string Folder, MimeMessage Message)[] mails)
        {
            using (ImapClient client = new ImapClient())
            {
                client.Connect(Host, Port, MailKit.Security.SecureSocketOptions.None);
                client.Authenticate(Account, Password);
                IMailFolder root = client.GetFolder(client.PersonalNamespaces[0]);
                foreach (IMailFolder old in client.GetFolders(client.PersonalNamespaces[0]).Where(f => f != client.Inbox).OrderByDescending(f => f.FullName.Length))
                {
                    old.Delete();
                }
                client.Inbox.Open(FolderAccess.ReadWrite);
                client.Inbox.AddFlags(client.Inbox.Search(MailKit.Search.SearchQuery.All), MessageFlags.Deleted, true);
                client.Inbox.Expunge();

                foreach (var mail in mails)
                {
                    IMailFolder folder = mail.Folder == "INBOX" ? client.Inbox : mail.Folder.Split('/').Aggregate(root, (parent, name) => parent.GetSubfolders().FirstOrDefault(f => f.Name == name) ?? parent.Create(name, true));
                    folder.Append(mail.Message);
                }
                foreach (IMailFolder parent in root.GetSubfolders().Where(f => f != client.Inbox && mails.All(m => m.Folder != f.FullName)))
                {
                    parent.Delete();
                }
                client.Disconnect(true);
            }
        }

        /// <summary>
        /// A mail with the given date, subject and attachments (name and content).
        /// </summary>
        public static MimeMessage Mail(DateTimeOffset date, string subject, params (string Name, string Content)[] attachments)
        {
            BodyBuilder body = new BodyBuilder { TextBody = "本文" };
            foreach (var attachment in attachments)
            {
                body.Attachments.Add(attachment.Name, System.Text.Encoding.UTF8.GetBytes(attachment.Content));
            }
            MimeMessage message = new MimeMessage { Date = date, Subject = subject, Body = body.ToMessageBody() };
            message.From.Add(new MailboxAddress("山田 太郎", "taro@example.com"));
            message.To.Add(new MailboxAddress("", "dbi@example.com"));
            return message;
        }
    }

    /// <summary>
    /// Answers the message boxes of this thread with OK from a Windows Forms timer, keeping what
    /// they said.
    /// </summary>
    sealed class MessageBoxes : IDisposable
    {
        public readonly List<string> Texts = new List<string>();
        private readonly Timer timer = new Timer { Interval = 50 };

        public MessageBoxes()
        {
            this.timer.Tick += (sender, e) =>
            {
                foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToArray())
                {
                    this.Texts.Add((string)box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box));
                    box.DialogResult = DialogResult.OK;
                }
            };
            this.timer.Start();
        }

        public void Dispose()
        {
            this.timer.Dispose();
        }
    }

    /// <summary>
    /// Reaches FormDBI's private controls and methods.
    /// </summary>
    static class FormExtensions
    {
        public static T Get<T>(this FormDBI form, string name)
        {
            return (T)typeof(FormDBI).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
        }

        public static void Set(this FormDBI form, string name, string text)
        {
            form.Get<Control>(name).Text = text;
        }

        public static void Call(this FormDBI form, string name, params object[] args)
        {
            typeof(FormDBI).GetMethods(BindingFlags.NonPublic | BindingFlags.Instance).Single(m => m.Name == name && m.GetParameters().Length == args.Length).Invoke(form, args);
        }

        public static string Status(this FormDBI form)
        {
            return form.Get<ToolStripStatusLabel>("tsStatus").Text;
        }

        /// <summary>
        /// Fills the connection fields with the test account and connects through the form.
        /// </summary>
        public static ListBox Connect(this FormDBI form, string password = Server.Password)
        {
            form.Set("ServerAndPort", Server.Address);
            form.Set("Account", Server.Account);
            form.Set("Password", password);
            form.Call("Connect");
            return form.Get<ListBox>("lbFolders");
        }
    }
}
