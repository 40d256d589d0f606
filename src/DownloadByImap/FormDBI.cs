/*
 * Lets the user log in to an IMAP server, pick mail folders, and save every attachment of the
 * mails that match a search condition into a local folder, under names built from a template. The
 * input boxes are bound to application settings, so their values are restored at startup and saved
 * on close. The text-changed handlers clear the folder list and decide whether the connect button
 * is enabled. Connect logs in on a short-lived Imap object and fills the list, and btnExec_Click
 * then runs DownloadFiles on a second connection. The long loops call Application.DoEvents, so the
 * same button, relabelled, can raise the abort flag that DownloadFiles checks after each
 * attachment and each mail.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;

using SyvoFen.Data;

using MailBee.ImapMail;
using MailBee.Mime;

namespace DownloadByImap
{
    /// <summary>
    /// Gmail用添付ファイル一括ダウンロードクラス（IMAP対応版）
    /// </summary>
    public partial class FormDBI : Form
    {
        /// <summary>
        /// The execute button's caption doubles as the run state. btnExec_Click and
        /// FormDBI_FormClosing compare btnExec.Text with these strings, so exec must stay identical
        /// to the caption set in the designer, or the first click would be taken as a stop request.
        /// </summary>
        private static string exec = "実行(&E)...";
        /// <summary>
        /// Caption shown while DownloadFiles runs; while it is on the button, the form refuses to
        /// close.
        /// </summary>
        private static string stop = "中止(&S)...";
        /// <summary>
        /// Raised by a stop click that is handled during one of DownloadFiles' DoEvents calls, and
        /// read back by that same running loop; it is reset to false at the start of each run.
        /// </summary>
        private bool abort = false;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public FormDBI()
        {
            InitializeComponent();

            // The designer creates btnConnect disabled. This enables it only when the server,
            // account and password restored from settings are all non-empty, and that in turn
            // makes the Shown handler connect automatically.
            this.SetEnabledConnect(!String.IsNullOrEmpty(ServerAndPort.Text) && !String.IsNullOrEmpty(Account.Text) && !String.IsNullOrEmpty(Password.Text));

            // Hooked here rather than in the designer, so the license key is set and any automatic
            // connection starts only after the window is shown.
            this.Shown += FormDBI_Shown;
            this.FormClosing += FormDBI_FormClosing;
        }

        /// <summary>
        /// フォームShownイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void FormDBI_Shown(object sender, EventArgs e)
        {
            // Lets the window finish painting before the decryption and the possibly slow
            // connection below run on the UI thread.
            Application.DoEvents();

            // ここでライセンスキー
#pragma warning disable 612, 618
            try
            {
                // The stored Option setting is decrypted with the form's title passed as an
                // argument, so the Text set in the designer is an input to this call. Any
                // exception ends the application before a connection is tried.
                MailBee.Global.LicenseKey = Crypt.DecryptString(SyvoFen.Application.Properties.Settings.Default.Option, this.Text, Encoding.UTF8, true);
            }
            catch
            {
                MessageBox.Show(this, "ファイルが破損しています。お手数ですが再インストールしてください。", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                // Application.Exit asks the message loop to end; the return keeps the auto-connect
                // below from running in the meantime.
                Application.Exit();
                return;
            }
#pragma warning restore 612, 618
            // Connects automatically only when all three login fields were filled from settings,
            // as decided in the constructor.
            if (btnConnect.Enabled)
            {
                Connect();
            }
        }

        /// <summary>
        /// フォームCloseingイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void FormDBI_FormClosing(object sender, FormClosingEventArgs e)
        {
            // ダウンロード中は閉じない（中止してから閉じる）
            if (this.btnExec.Text == stop)
            {
                // During a download the DoEvents calls let a close request through; cancelling it
                // keeps the form and its controls alive under the running loop. The user must stop
                // first, and the settings are saved on the next close.
                e.Cancel = true;
                return;
            }

            // The text boxes are bound with OnPropertyChanged, so the settings object already
            // holds the current entries, including the password as typed; this writes them out.
            SyvoFen.Application.Properties.Settings.Default.Save();
        }

        /// <summary>
        /// IMAPサーバのTextChangedイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ServerAndPort_TextChanged(object sender, EventArgs e)
        {
            // Any change to a login field invalidates the folder list fetched with the old values,
            // so the list is emptied and disabled and the connect button is re-evaluated. The
            // account and password handlers below do the same three steps.
            this.SetStatusText("");
            this.ClearFolders();
            this.SetEnabledConnect();
        }

        /// <summary>
        /// アカウントのTextChangedイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Account_TextChanged(object sender, EventArgs e)
        {
            this.SetStatusText("");
            this.ClearFolders();
            this.SetEnabledConnect();
        }

        /// <summary>
        /// パスワードのTextChangedイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Password_TextChanged(object sender, EventArgs e)
        {
            this.SetStatusText("");
            this.ClearFolders();
            this.SetEnabledConnect();
        }

        /// <summary>
        /// 接続ボタンのClickイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnConnect_Click(object sender, EventArgs e)
        {
            this.Connect();
        }

        /// <summary>
        /// リストボックスのSelectedIndexChangedイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void lbFolders_SelectedIndexChanged(object sender, EventArgs e)
        {
            // With MultiExtended selection the count can be any number. Zero disables every later
            // input and the execute button, so a run always has at least one folder.
            if (0 < lbFolders.SelectedItems.Count)
            {
                this.SetStatusText(String.Format("{0}フォルダを選択しています", lbFolders.SelectedItems.Count));
            }
            else
            {
                this.SetStatusText("フォルダを選択してください");
            }

            this.SetEnabledFromCondtionToNamingRules(0 < lbFolders.SelectedItems.Count);

            this.btnExec.Enabled = 0 < lbFolders.SelectedItems.Count;
        }

        /// <summary>
        /// 保存先選択ボタンのClickイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSelectDestination_Click(object sender, EventArgs e)
        {
            // The chosen path goes into the bound Destination box, so it is also stored in
            // settings; cancelling the dialog keeps the existing value.
            if (this.folderBrowserDialog1.ShowDialog(this) == DialogResult.OK)
            {
                this.Destination.Text = this.folderBrowserDialog1.SelectedPath;
            }
        }

        /// <summary>
        /// 実行ボタンのClickイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnExec_Click(object sender, EventArgs e)
        {
            // One button both starts and stops. With caption exec it runs the download
            // synchronously inside this handler. With caption stop, this handler has been
            // re-entered through DoEvents while the download is still running.
            if (this.btnExec.Text == exec)
            {
                this.abort = false;
                this.btnExec.Text = stop;
                // Disables every input except btnExec itself, which must stay clickable as the
                // stop button.
                this.SetEnabled(false);
                // Repaints the disabled controls and the new caption before DownloadFiles blocks
                // the thread.
                Application.DoEvents();

                // Returns only after the run ends, whether by completion, abort or error;
                // DownloadFiles reports each outcome in its own message box.
                this.DownloadFiles();

                // Restores the idle state. SetEnabled(true) also enables the connect button
                // without re-checking the login fields.
                this.SetStatusText();
                this.tsProgress.Value = 0;
                this.SetEnabled(true);
                this.btnExec.Text = exec;
            }
            else
            {
                if (MessageBox.Show(this, "ダウンロードを中止してもよろしいですか？", this.Text, MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) == DialogResult.OK)
                {
                    // Only raises the flag; the running loop notices it after the current
                    // attachment or mail and then throws.
                    this.abort = true;
                }
            }
        }

        /// <summary>
        /// 保存名ルールLinkのClickイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AboutNamingRules_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            this.OpenHelp("NamingRules.html");
        }

        /// <summary>
        /// ヘルプボタンのClickイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void About_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            this.OpenHelp("About.html");
        }

        /// <summary>
        /// ヘルプファイルを開く
        /// </summary>
        /// <param name="file">ファイル名</param>
        private void OpenHelp(string file)
        {
            // Mono's shell execute on Linux no longer hands a document to the desktop's opener, so
            // xdg-open is named there.
            if (Environment.OSVersion.Platform == PlatformID.Unix)
            {
                Process.Start("xdg-open", file);
            }
            else
            {
                // On other platforms the relative file name is started through the shell, which
                // opens it with the program associated with its extension.
                Process.Start(file);
            }
        }

        /// <summary>
        /// ステータス文字列セット
        /// </summary>
        /// <param name="message">メッセージ</param>
        private void SetStatusText(string message = "")
        {
            this.tsStatus.Text = message;
        }

        /// <summary>
        /// フォルダーをクリア
        /// </summary>
        private void ClearFolders()
        {
            // The guard skips the clearing work when the list is already empty, but the list is
            // disabled in every case.
            if (0 < lbFolders.Items.Count)
            {
                this.lbFolders.ClearSelected();
                this.lbFolders.BeginUpdate();
                this.lbFolders.Items.Clear();
                this.lbFolders.EndUpdate();
                this.lbFolders.Refresh();
            }

            this.SetEnabledFolders(false);
        }

        /// <summary>
        /// 入力ボタンの状態を一括設定
        /// </summary>
        /// <param name="Enabled">活性状態</param>
        private void SetEnabled(bool Enabled = true)
        {
            // Covers every input control except btnExec, whose state is managed by
            // lbFolders_SelectedIndexChanged and btnExec_Click.
            this.SetEnabledFromServerToPassword(Enabled);
            this.SetEnabledConnect(Enabled);
            this.SetEnabledFolders(Enabled);
            this.SetEnabledFromCondtionToNamingRules(Enabled);
        }

        /// <summary>
        /// 入力ボタンの状態をIMAPサーバーからパスワードのみ設定
        /// </summary>
        /// <param name="Enabled">活性状態</param>
        private void SetEnabledFromServerToPassword(bool Enabled = true)
        {
            this.ServerAndPort.Enabled = Enabled;
            this.Account.Enabled = Enabled;
            this.Password.Enabled = Enabled;
        }

        /// <summary>
        /// 接続ボタンの活性状態を入力により設定
        /// </summary>
        private void SetEnabledConnect()
        {
            // Connecting is possible only when server, account and password are all non-empty; the
            // constructor and Connect(Imap) repeat the same test.
            this.SetEnabledConnect(!String.IsNullOrEmpty(ServerAndPort.Text) && !String.IsNullOrEmpty(Account.Text) && !String.IsNullOrEmpty(Password.Text));
        }

        /// <summary>
        /// 接続ボタンの活性状態を設定
        /// </summary>
        /// <param name="Enabled">活性状態</param>
        private void SetEnabledConnect(bool Enabled)
        {
            this.btnConnect.Enabled = Enabled;
        }

        /// <summary>
        /// フォルダリストの活性状態を設定
        /// </summary>
        /// <param name="Enabled">活性状態</param>
        private void SetEnabledFolders(bool Enabled = true)
        {
            this.lbFolders.Enabled = Enabled;
        }

        /// <summary>
        /// 抽出条件から保存名ルールの活性状態を設定
        /// </summary>
        /// <param name="Enabled">活性状態</param>
        private void SetEnabledFromCondtionToNamingRules(bool Enabled = true)
        {
            // These five controls matter only once at least one folder is chosen, so they are
            // toggled together with the selection.
            this.Condition.Enabled = Enabled;
            this.Destination.Enabled = Enabled;
            this.btnSelectDestination.Enabled = Enabled;
            this.NamingRules.Enabled = Enabled;
            this.AboutNamingRules.Enabled = Enabled;
        }

        /// <summary>
        /// IMAPサーバ接続
        /// </summary>
        private void Connect()
        {
            // Exceptions from connecting, logging in or listing folders are caught below and
            // shown, which leaves the folder list empty and disabled by ClearFolders.
            try
            {
                this.ClearFolders();

                // This connection lives only for the folder listing. DownloadFiles opens its own,
                // so nothing stays open between clicks.
                using (Imap imap = new Imap())
                {
                    this.SetStatusText("IMAPサーバに接続中...");
                    Application.DoEvents();

                    // False covers empty fields, or a server that connected but did not accept the
                    // login; errors that are thrown go to the catch instead.
                    if (this.Connect(imap))
                    {
                        this.UpdateFolders(imap);

                        // 切断
                        imap.Disconnect();

                        this.SetStatusText();
                    }
                    else
                    {
                        this.SetStatusText("IMAPサーバへの接続に失敗しました");
                    }
                }
            }
            catch (Exception e)
            {
                MessageBox.Show(this, e.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                this.SetStatusText("IMAPサーバへの接続に失敗しました");
            }

        }

        /// <summary>
        /// IMAPサーバ接続
        /// </summary>
        /// <param name="imap">IMAPクラス</param>
        /// <returns>ログイン状態</returns>
        private bool Connect(Imap imap)
        {
            // Stays false when any field is empty, and in that case no connection is attempted.
            bool bolLogin = false;

            if (!String.IsNullOrEmpty(this.ServerAndPort.Text) && !String.IsNullOrEmpty(this.Account.Text) && !String.IsNullOrEmpty(this.Password.Text))
            {
                // サーバとポート
                string strServer;
                int intPort;
                // A colon after at least one character splits host from port; for example,
                // "mail:993" gives host "mail" and port 993. A colon at index 0, or no colon,
                // leaves the whole text as the host.
                if (0 < this.ServerAndPort.Text.IndexOf(":"))
                {
                    strServer = this.ServerAndPort.Text.Substring(0, this.ServerAndPort.Text.IndexOf(":"));
                    // If the text after the colon is not a number, no connection is made here, and
                    // the fallback below connects to the host part through the one-argument
                    // overload.
                    if (Int32.TryParse(this.ServerAndPort.Text.Substring(this.ServerAndPort.Text.IndexOf(":") + 1), out intPort))
                    {
                        imap.Connect(strServer, intPort);
                    }
                }
                else
                {
                    strServer = this.ServerAndPort.Text;
                }

                // 接続していなければ
                if (!imap.IsConnected)
                {
                    // Also reached when the connection with a port did not leave the object
                    // connected.
                    imap.Connect(strServer);
                }

                // 接続したら
                if (imap.IsConnected)
                {
                    // ログイン
                    imap.Login(this.Account.Text, this.Password.Text);
                }

                // ログイン状態
                bolLogin = imap.IsLoggedIn;
            }

            return bolLogin;
        }

        /// <summary>
        /// フォルダー更新
        /// </summary>
        /// <param name="imap">IMAPクラス</param>
        private void UpdateFolders(Imap imap)
        {
            // フォルダ
            this.lbFolders.BeginUpdate();

            //   受信箱を入れて
            this.lbFolders.Items.Clear();
            // The inbox is listed first, under a fixed display name that DownloadFiles maps back
            // to "Inbox".
            this.lbFolders.Items.Add("受信箱");

            //   取得したものを入れる
            foreach (Folder folder in imap.DownloadFolders())
            {
                // Keeps the UI responsive while a long folder list is read.
                Application.DoEvents();

                // Folders flagged NoSelect or NonExistent cannot be opened with SelectFolder, so
                // they are left out of the list.
                if (((folder.Flags & FoldersFlags.NoSelect) == FoldersFlags.NoSelect) ||
                    ((folder.Flags & FoldersFlags.NonExistent) == FoldersFlags.NonExistent))
                {
                    continue;
                }

                // The raw server name is what SelectFolder later receives, so the displayed text
                // must stay unchanged.
                this.lbFolders.Items.Add(folder.Name);
            }

            this.lbFolders.EndUpdate();

            // The list is enabled only after a successful listing; on any failure, Connect leaves
            // it disabled.
            this.SetEnabledFolders();
            this.lbFolders.Refresh();
        }

        /// <summary>
        /// ファイル一括 ダウンロード処理
        /// </summary>
        private void DownloadFiles()
        {
            // Any exception, including the ApplicationException thrown on abort, ends the whole
            // run and is shown by the catch at the end. Files saved before that stay on disk.
            try
            {
                using (Imap imap = new Imap())
                {
                    this.SetStatusText("IMAPサーバに接続中...");
                    Application.DoEvents();

                    // If login fails without an exception, the loops are skipped and the
                    // completion message below still appears.
                    if (this.Connect(imap))
                    {
                        // 選択フォルダ順ループ
                        int intFolderCount = lbFolders.SelectedItems.Count;
                        int intFolderNow = 0;
                        // Iterates the selected folders in the order SelectedItems returns them.
                        foreach (string strSelectedFolder in this.lbFolders.SelectedItems)
                        {
                            intFolderNow++;

                            this.SetStatusText(String.Format("フォルダ {0}/{1} 接続中...", intFolderNow, intFolderCount));
                            Application.DoEvents();

                            // フォルダ選択
                            if (strSelectedFolder == "受信箱")
                            {
                                // The inbox's display name is mapped back to the IMAP name here.
                                imap.SelectFolder("Inbox");
                            }
                            else
                            {
                                imap.SelectFolder(strSelectedFolder);
                            }

                            // 抽出条件
                            string strCondition = this.Condition.Text;
                            // Gmail is detected by finding "gmail" after the first character of
                            // the server field; on a match, the condition first passes through
                            // ImapUtils.GmailSearch.
                            if (0 < this.ServerAndPort.Text.IndexOf("gmail"))
                            {
                                strCondition = ImapUtils.GmailSearch(strCondition);
                            }

                            // 条件に合うメール取得
                            UidCollection uids = imap.Search(true, strCondition, "UTF-8");

                            // 条件に合うメールループ
                            int intCount = uids.Count;
                            // Inside the loop intCount is at least 1, so the progress division
                            // below cannot divide by zero.
                            int intNow = 0;
                            foreach (long uid in uids)
                            {
                                intNow++;

                                this.SetStatusText(String.Format("フォルダ {0}/{1} - メール {2}/{3} 取得中...", intFolderNow, intFolderCount, intNow, intCount));
                                // Integer percentage; for example, mail 3 of 8 gives 300 / 8 = 37.
                                this.tsProgress.Value = intNow * 100 / intCount;
                                Application.DoEvents();

                                // メール取得
                                MailMessage message = imap.DownloadEntireMessage(uid, true);

                                // 差込用変数
                                string strYear = message.Date.Year.ToString();
                                // Zero-padded to two digits, so month 7 becomes "07"; the year is
                                // not padded.
                                string strMonth = message.Date.Month.ToString("00");
                                string strDay = message.Date.Day.ToString("00");
                                string strHour = message.Date.Hour.ToString("00");
                                string strMinute = message.Date.Minute.ToString("00");
                                string strSecond = message.Date.Second.ToString("00");
                                // Sender address, display name and subject are made safe once per
                                // mail, so slashes and other invalid characters in them become
                                // '_'. Replace is called on each value, so none of them may be
                                // null.
                                string strEmail = this.ReplaceInvalidChar(message.From.Email, '_');
                                string strFrom = this.ReplaceInvalidChar(message.From.DisplayName, '_');
                                string strSubject = this.ReplaceInvalidChar(message.Subject, '_');

                                // フォルダで分割するか
                                bool bolIsFolderSeparate = false;

                                // 添付ファイルループ
                                for (int intAttach = 0; intAttach < message.Attachments.Count; intAttach++)
                                {
                                    string strFilename = this.ReplaceInvalidChar(message.Attachments[intAttach].FilenameOriginal, '_');
                                    // For "report.pdf" these give "report" and, once the dot is
                                    // removed, "pdf".
                                    string strFilename2 = Path.GetFileNameWithoutExtension(strFilename);
                                    string strExtention = Path.GetExtension(strFilename).Replace(".", "");
                                    string strSize = message.Attachments[intAttach].Size.ToString();

                                    string strNamingRules;
                                    // With no rule, the sanitized original attachment name is used
                                    // and no per-folder directory is made.
                                    if (String.IsNullOrEmpty(NamingRules.Text))
                                    {
                                        strNamingRules = strFilename;
                                    }
                                    else
                                    {
                                        strNamingRules = NamingRules.Text;
                                        // Per-folder saving needs the rule to start with
                                        // "#folder#", an optional backslash and at least one more
                                        // character; the prefix is then removed, so it only
                                        // chooses the directory. For example, "#folder#\#f#.#e#"
                                        // for "report.pdf" in folder "Work" saves "report.pdf"
                                        // under Destination\Work. A bare "#folder#" does not
                                        // match, becomes empty, and falls back to the original
                                        // name.
                                        bolIsFolderSeparate = Regex.IsMatch(strNamingRules, @"^#folder#\\?.+");
                                        strNamingRules = Regex.Replace(strNamingRules, @"^#folder#\\?", "", RegexOptions.None);
                                        // Any later #folder# is replaced with the folder name made
                                        // file-name-safe, so "a/b" becomes "a_b".
                                        strNamingRules = Regex.Replace(strNamingRules, "#folder#", this.ReplaceInvalidChar(strSelectedFolder), RegexOptions.None);
                                        // Tags are matched case-sensitively, which keeps #M#
                                        // (month) apart from #m# (minute) and #S# (subject) apart
                                        // from #s# (second).
                                        strNamingRules = Regex.Replace(strNamingRules, "#(year|y)#", strYear, RegexOptions.None);
                                        strNamingRules = Regex.Replace(strNamingRules, "#month#", strMonth, RegexOptions.None);
                                        strNamingRules = Regex.Replace(strNamingRules, "#M#", strMonth, RegexOptions.Compiled);
                                        strNamingRules = Regex.Replace(strNamingRules, "#(day|d)#", strDay, RegexOptions.None);
                                        strNamingRules = Regex.Replace(strNamingRules, "#(hour|h)#", strHour, RegexOptions.None);
                                        strNamingRules = Regex.Replace(strNamingRules, "#(minute|min)#", strMinute, RegexOptions.None);
                                        strNamingRules = Regex.Replace(strNamingRules, "#m#", strMinute, RegexOptions.Compiled);
                                        strNamingRules = Regex.Replace(strNamingRules, "#(second|sec|s)#", strSecond, RegexOptions.None);
                                        strNamingRules = Regex.Replace(strNamingRules, "#(address|a)#", strEmail, RegexOptions.None);
                                        strNamingRules = Regex.Replace(strNamingRules, "#(name|n)#", strFrom, RegexOptions.None);
                                        strNamingRules = Regex.Replace(strNamingRules, "#(subject|sub)#", strSubject, RegexOptions.None);
                                        strNamingRules = Regex.Replace(strNamingRules, "#S#", strSubject, RegexOptions.Compiled);
                                        strNamingRules = Regex.Replace(strNamingRules, "#(filename|file|f)#", strFilename2, RegexOptions.None);
                                        strNamingRules = Regex.Replace(strNamingRules, "#(extention|ext|e)#", strExtention, RegexOptions.None);
                                        // For example, "#f#_#size#.#e#" on a 1234-byte
                                        // "report.pdf" yields "report_1234.pdf".
                                        strNamingRules = Regex.Replace(strNamingRules, "#size#", strSize, RegexOptions.None);
                                        // The rule resolves to empty only when it held nothing but
                                        // tags whose values were empty; the sanitized original
                                        // name is used then.
                                        if (String.IsNullOrEmpty(strNamingRules))
                                        {
                                            strNamingRules = strFilename;
                                        }
                                    }

                                    // ファイル名取り込み
                                    string strDestination = this.Destination.Text;
                                    // The whole name is sanitized again, so any separator typed in
                                    // the rule becomes '_' and the file always lands directly in
                                    // strDestination.
                                    strNamingRules = this.ReplaceInvalidChar(strNamingRules);

                                    // 保存先がフォルダ別かどうかで処理分け
                                    if (bolIsFolderSeparate)
                                    {
                                        // Here the folder name keeps its nesting. "/" becomes "\"
                                        // and only invalid path characters are replaced, so a
                                        // label "a/b" gives Destination\a\b.
                                        strDestination = Path.Combine(strDestination, this.ReplaceInvalidChar(strSelectedFolder.Replace("/", "\\"), '_', false));
                                    }

                                    // 存在しなければフォルダ作る
                                    if (!Directory.Exists(strDestination))
                                    {
                                        // CreateDirectory also creates missing parent directories,
                                        // so nested folder paths need no extra step.
                                        Directory.CreateDirectory(strDestination);
                                    }

                                    // 保存名と同じファイル名が存在したらリネームして保存する
                                    if (File.Exists(Path.Combine(strDestination, strNamingRules)))
                                    {
                                        // If the name is taken, the count of files in the folder
                                        // whose names start with the same base name is put in
                                        // brackets before the extension. For example, with "a.pdf"
                                        // and "a[1].pdf" present, the count is 2 and the new name
                                        // is "a[2].pdf". The count also includes unrelated files
                                        // that share the prefix, so the numbers are not always
                                        // consecutive. A number already taken, as "a[2].pdf" after
                                        // "a[1].pdf" was deleted, is passed over.
                                        string strRuleName = Path.GetFileNameWithoutExtension(strNamingRules);
                                        string strRuleExtension = Path.GetExtension(strNamingRules);
                                        int intNumber = Directory.GetFiles(strDestination, strRuleName + "*").Count();
                                        do
                                        {
                                            strNamingRules = String.Format("{0}[{1}]{2}", strRuleName, intNumber++, strRuleExtension);
                                        }
                                        while (File.Exists(Path.Combine(strDestination, strNamingRules)));
                                    }
                                    Console.WriteLine(Path.Combine(strDestination, strNamingRules));

                                    message.Attachments[intAttach].Save(Path.Combine(strDestination, strNamingRules), true);

                                    try
                                    {
                                        // Sets the file's time to the mail's Date. An exception
                                        // here is swallowed, so it does not end the run.
                                        File.SetLastWriteTime(Path.Combine(strDestination, strNamingRules), message.Date);
                                    }
                                    catch
                                    {
                                    }

                                    // 中断
                                    if (this.abort)
                                    {
                                        // The stop request is checked after each attachment and
                                        // after each mail, so the file in progress is always
                                        // finished first. The exception is caught at the end of
                                        // DownloadFiles, which shows the message, and the using
                                        // block disposes the connection.
                                        throw new ApplicationException("ダウンロードを中止しました。");
                                    }
                                }

                                // 中断（添付ファイルのないメールの後も）
                                if (this.abort)
                                {
                                    // Without this second check, a long stretch of mails with no
                                    // attachments, which never enter the loop above, would keep
                                    // running until one with an attachment arrived.
                                    throw new ApplicationException("ダウンロードを中止しました。");
                                }
                            }
                        }

                        // 切断
                        imap.Disconnect();
                    }
                }

                // Reached after a normal end, and also when login failed without an exception.
                MessageBox.Show(this, "ダウンロードが完了しました。", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception e)
            {
                // Shows the abort message or any library or file error, then returns to
                // btnExec_Click, which restores the idle state.
                MessageBox.Show(this, e.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }

        /// <summary>
        /// Replaces every character that is invalid in a file name, including both path separators,
        /// so the result is a single path segment. With IsFile false, only the characters that are
        /// invalid in a path are replaced, so the separators and the nesting stay.
        /// </summary>
        public string ReplaceInvalidChar(string strOrg, char chrReplace = '_', bool IsFile = true)
        {
            // The character set is chosen per call. On Windows, for example, "a:b?.txt" becomes
            // "a_b_.txt" with IsFile true. strOrg must not be null, since Replace is called on it.
            foreach (char chr in IsFile ? Path.GetInvalidFileNameChars() : Path.GetInvalidPathChars())
            {
                strOrg = strOrg.Replace(chr, chrReplace);
            }

            return strOrg;
        }
    }
}
