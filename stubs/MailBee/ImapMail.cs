// Stand-in for the MailBee.NET library (not served by any registry): only the members that
// FormDBI calls, handing the IMAP work to MailKit.
using System;
using System.Collections.Generic;
using System.Linq;

using MailKit;
using MailKit.Net.Imap;
using MailKit.Security;

namespace MailBee.ImapMail
{
    /// <summary>
    /// フォルダの属性
    /// </summary>
    [Flags]
    public enum FoldersFlags
    {
        None = 0,
        NoSelect = 1,
        NonExistent = 2,
    }

    /// <summary>
    /// サーバ上のフォルダ
    /// </summary>
    public class Folder
    {
        /// <summary>
        /// 区切り文字を含むフォルダのフルネーム
        /// </summary>
        public string Name { get; internal set; }

        /// <summary>
        /// フォルダの属性
        /// </summary>
        public FoldersFlags Flags { get; internal set; }
    }

    /// <summary>
    /// 検索で見つかったメールのUID一覧
    /// </summary>
    public class UidCollection : List<long>
    {
    }

    /// <summary>
    /// IMAP関連のユーティリティ
    /// </summary>
    public static class ImapUtils
    {
        /// <summary>
        /// Gmailの検索構文をX-GM-RAW検索キーに変換する。空の文字列は空のまま返す。
        /// </summary>
        public static string GmailSearch(string condition)
        {
            if (String.IsNullOrEmpty(condition))
            {
                return "";
            }

            return "X-GM-RAW \"" + condition.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"";
        }
    }

    /// <summary>
    /// IMAPクライアント
    /// </summary>
    public class Imap : IDisposable
    {
        private readonly ImapClient client = new ImapClient();
        private ImapFolder selected;

        /// <summary>
        /// 接続しているか
        /// </summary>
        public bool IsConnected
        {
            get { return this.client.IsConnected; }
        }

        /// <summary>
        /// ログインしているか
        /// </summary>
        public bool IsLoggedIn
        {
            get { return this.client.IsAuthenticated; }
        }

        /// <summary>
        /// ポート143で接続する
        /// </summary>
        public bool Connect(string host)
        {
            return this.Connect(host, 143);
        }

        /// <summary>
        /// 指定のポートで接続する。993は接続時にTLS、他はサーバが提供すればSTARTTLS。
        /// </summary>
        public bool Connect(string host, int port)
        {
            this.client.Connect(host, port, SecureSocketOptions.Auto);
            return this.client.IsConnected;
        }

        /// <summary>
        /// ログインする
        /// </summary>
        public bool Login(string account, string password)
        {
            this.client.Authenticate(account, password);
            return this.client.IsAuthenticated;
        }

        /// <summary>
        /// すべてのフォルダ（LIST "" "*"）を取得する
        /// </summary>
        public List<Folder> DownloadFolders()
        {
            return this.client.GetFolders(this.client.PersonalNamespaces[0], false).Select(folder => new Folder
            {
                Name = folder.FullName,
                Flags = (folder.Attributes.HasFlag(FolderAttributes.NoSelect) ? FoldersFlags.NoSelect : FoldersFlags.None) |
                        (folder.Attributes.HasFlag(FolderAttributes.NonExistent) ? FoldersFlags.NonExistent : FoldersFlags.None),
            }).ToList();
        }

        /// <summary>
        /// フォルダを選択する
        /// </summary>
        public bool SelectFolder(string name)
        {
            this.selected = (ImapFolder)this.client.GetFolder(name);
            this.selected.Open(FolderAccess.ReadWrite);
            return true;
        }

        /// <summary>
        /// 選択中のフォルダを検索する。条件はIMAPの検索文字列のまま送り、空ならすべてのメール。
        /// この代替品はFormDBIの呼び方どおり、常にUIDを返す。
        /// </summary>
        public UidCollection Search(bool returnUids, string condition, string charset)
        {
            string query = String.IsNullOrEmpty(condition) ? "ALL" : condition;
            if (!String.IsNullOrEmpty(charset))
            {
                query = "CHARSET " + charset + " " + query;
            }

            UidCollection result = new UidCollection();
            // The returnUids argument is ignored here, whereas MailBee returns message sequence
            // numbers when it is false; this always collects UIDs.
            result.AddRange(this.selected.Search(query).UniqueIds.Select(uid => (long)uid.Id));
            return result;
        }

        /// <summary>
        /// メール全体をダウンロードする
        /// </summary>
        public MailBee.Mime.MailMessage DownloadEntireMessage(long index, bool indexIsUid)
        {
            return new MailBee.Mime.MailMessage(indexIsUid ? this.selected.GetMessage(new UniqueId((uint)index)) : this.selected.GetMessage((int)index - 1));
        }

        /// <summary>
        /// 切断する
        /// </summary>
        public bool Disconnect()
        {
            this.client.Disconnect(true);
            return true;
        }

        /// <summary>
        /// 接続を破棄する
        /// </summary>
        public void Dispose()
        {
            this.client.Dispose();
        }
    }
}
