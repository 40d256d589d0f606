/*
 * Drives FormDBI through its private controls and handlers against the local IMAP test server.
 * Each test first resets the account with Server.Fill, then sets fields and calls handlers by
 * reflection, and MessageBoxes answers each dialog with OK and records its text. The tests cover
 * start-up with shipped settings, connecting and folder listing, control enabling, downloads with
 * and without naming rules, stopping, help links and saving settings. All of them share
 * Settings.Default and one server account, which is why parallel test runs are turned off.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

using SyvoFen.Application.Properties;
using Xunit;

namespace DownloadByImap.Tests
{
    public class FormDBITests
    {
        /// <summary>
        /// The fixed offset is +9 hours, and every expectation converts through LocalDateTime, so
        /// the expected file names and times hold in whatever time zone the tests run.
        /// </summary>
        private static readonly DateTimeOffset date = new DateTimeOffset(2024, 3, 5, 10, 20, 30, TimeSpan.FromHours(9));

        /// <summary>
        /// The GUID in "N" form gives a new empty folder on every call, so files left by earlier
        /// runs cannot clash with the expected names or file counts.
        /// </summary>
        private static string NewFolder()
        {
            string path = Path.Combine(Path.GetTempPath(), "dbi-test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(path);
            return path;
        }

        [Fact]
        public void StartWithShippedSettingsShowsLicenceMessageAndConnectsNothing()
        {
            // The connection settings point at the working test server, so an empty folder list
            // and empty status afterwards come from the start-up check behind the message box, not
            // from a bad address.
            Settings.Default.ServerAndPort = Server.Address;
            Settings.Default.Account = Server.Account;
            Settings.Default.Password = Server.Password;
            FormDBI form = null;
            MessageBoxes boxes = null;
            // Main runs Application.Run, which blocks until the form closes, so it gets its own
            // STA thread, and the Windows Forms timers must be created there to tick on that
            // thread's message loop.
            Thread ui = new Thread(() =>
            {
                using (boxes = new MessageBoxes())
                using (var find = new System.Windows.Forms.Timer { Interval = 10, Enabled = true })
                {
                    // Only the first FormDBI seen is kept, because Application.OpenForms stops
                    // listing it once it closes and the asserts below still need it.
                    find.Tick += (sender, e) => form = form ?? Application.OpenForms.OfType<FormDBI>().FirstOrDefault();
                    // Main takes no parameters, so the entry point is invoked with a null argument
                    // array; this runs the real start-up path, settings loading included.
                    typeof(FormDBI).Assembly.EntryPoint.Invoke(null, null);
                }
            });
            ui.SetApartmentState(ApartmentState.STA);
            ui.Start();
            // Join returns true only after Main has returned, that is after the form closed on its
            // own; the 60-second bound turns a hang into a failure.
            Assert.True(ui.Join(TimeSpan.FromSeconds(60)));

            Assert.Equal(new[] { "ファイルが破損しています。お手数ですが再インストールしてください。" }, boxes.Texts);
            Assert.Empty(form.Get<ListBox>("lbFolders").Items);
            Assert.Equal("", form.Status());
        }

        [Fact]
        public void ConnectListsInboxFirstThenSelectableFoldersAndFailsOnWrongPassword()
        {
            // Fill creates "Work" only as the parent of "Work/2024" and then deletes it, which
            // leaves a \Noselect entry on the server for the next assert.
            Server.Fill(("Work/2024", Server.Mail(date, "Plan")));
            using (FormDBI form = new FormDBI())
            using (MessageBoxes boxes = new MessageBoxes())
            {
                ListBox folders = form.Connect();
                // INBOX is listed first under the name 受信箱 rather than its server name.
                Assert.Equal("受信箱", folders.Items[0]);
                Assert.Contains("Work/2024", folders.Items.Cast<string>());
                // "Work" exists only as the parent of "Work/2024": the server lists it as \Noselect.
                Assert.DoesNotContain("Work", folders.Items.Cast<string>());
                Assert.True(folders.Enabled);

                // A failed login must show exactly one message box, empty the list left from the
                // earlier connection, and set the failure status.
                folders = form.Connect("wrong");
                Assert.Single(boxes.Texts);
                Assert.Empty(folders.Items);
                Assert.Equal("IMAPサーバへの接続に失敗しました", form.Status());
            }
        }

        [Fact]
        public void EditingConnectionClearsFoldersAndSelectingEnablesTheRest()
        {
            // With no mails, Fill only resets the account.
            Server.Fill();
            using (FormDBI form = new FormDBI())
            {
                Button connect = form.Get<Button>("btnConnect");
                ListBox folders = form.Connect();
                // Any edit of a connection field drops the listed folders and disables the list,
                // while Connect stays usable as long as the field is not empty.
                form.Set("Account", "other");
                Assert.Empty(folders.Items);
                Assert.False(folders.Enabled);
                Assert.True(connect.Enabled);
                form.Set("Account", "");
                Assert.False(connect.Enabled);

                folders = form.Connect();
                // Selecting two folders puts the count into the status and enables every download
                // control checked below; clearing the selection reverses both.
                folders.SetSelected(0, true);
                folders.SetSelected(1, true);
                Assert.Equal("2フォルダを選択しています", form.Status());
                foreach (string name in new[] { "Condition", "Destination", "btnSelectDestination", "NamingRules", "AboutNamingRules", "btnExec" })
                {
                    Assert.True(form.Get<Control>(name).Enabled, name);
                }
                folders.ClearSelected();
                Assert.Equal("フォルダを選択してください", form.Status());
                Assert.False(form.Get<Button>("btnExec").Enabled);
                Assert.False(form.Get<TextBox>("Destination").Enabled);
            }
        }

        [Fact]
        public void DownloadWithFolderRuleSavesByTheRuleIntoNestedFolders()
        {
            // The INBOX mail carries two attachments with the same name and a subject containing
            // "/". The Work/2024 mail is dated one day later, so its file name differs.
            Server.Fill(("INBOX", Server.Mail(date, "報告/月次", ("a.pdf", "first"), ("a.pdf", "second"))),
                        ("Work/2024", Server.Mail(date.AddDays(1), "Plan", ("b.txt", "plan"))));
            string destination = NewFolder();
            using (FormDBI form = new FormDBI())
            using (MessageBoxes boxes = new MessageBoxes())
            {
                ListBox folders = form.Connect();
                folders.SelectedItems.Add("受信箱");
                folders.SelectedItems.Add("Work/2024");
                form.Set("Condition", "");
                form.Set("Destination", destination);
                // Traced from the expected paths: #folder# gives the folder name with "/" turned
                // into nested folders, the date and time tokens give yyyyMMdd_HHmmss, #a# gives
                // the sender's address, #S# the subject, and #f#.#e# the attachment name and
                // extension.
                form.Set("NamingRules", @"#folder#\#y##M##d#_#h##min##s#_#a#_#S#_#f#.#e#");
                form.Call("btnExec_Click", null, EventArgs.Empty);

                Assert.Equal(new[] { "ダウンロードが完了しました。" }, boxes.Texts);
                Assert.Equal("実行(&E)...", form.Get<Button>("btnExec").Text);
                Assert.True(form.Get<TextBox>("ServerAndPort").Enabled);
            }
            // The "/" in the subject 報告/月次 becomes "_" in the file name, while the "/" in
            // Work/2024 makes the folders Work and 2024.
            string inbox = Path.Combine(destination, "受信箱", date.LocalDateTime.ToString("yyyyMMdd_HHmmss") + "_taro@example.com_報告_月次_a");
            Assert.Equal("first", File.ReadAllText(inbox + ".pdf"));
            // The second a.pdf finds the first name taken and gets "[1]" before the extension
            // instead of overwriting.
            Assert.Equal("second", File.ReadAllText(inbox + "[1].pdf"));
            // The saved file takes the mail's date as its last write time.
            Assert.Equal(date.LocalDateTime, File.GetLastWriteTime(inbox + ".pdf"));
            string work = Path.Combine(destination, "Work", "2024", date.AddDays(1).LocalDateTime.ToString("yyyyMMdd_HHmmss") + "_taro@example.com_Plan_b.txt");
            Assert.Equal("plan", File.ReadAllText(work));
            // Exactly three files means nothing besides the three attachments was written, such as
            // a body or an extra copy.
            Assert.Equal(3, Directory.GetFiles(destination, "*", SearchOption.AllDirectories).Length);
        }

        [Fact]
        public void DownloadWithEmptyRuleKeepsOwnNamesOfMailsThatMatchTheConditionAndOverwritesNothing()
        {
            Server.Fill(("INBOX", Server.Mail(date, "Invoice 1", ("invoice.pdf", "x"))),
                        ("INBOX", Server.Mail(date, "Other", ("other.pdf", "y"))));
            string destination = NewFolder();
            // Two files before: the count of "invoice*" gives [2], which is taken.
            File.WriteAllText(Path.Combine(destination, "invoice.pdf"), "old");
            File.WriteAllText(Path.Combine(destination, "invoice[2].pdf"), "old 2");
            using (FormDBI form = new FormDBI())
            using (MessageBoxes boxes = new MessageBoxes())
            {
                form.Connect().SelectedItems.Add("受信箱");
                // The condition goes to the server as a raw IMAP search, so only the "Invoice 1"
                // mail matches and other.pdf is never saved.
                form.Set("Condition", "SUBJECT \"Invoice\"");
                form.Set("Destination", destination);
                // An empty rule keeps the attachment's own file name.
                form.Set("NamingRules", "");
                form.Call("btnExec_Click", null, EventArgs.Empty);

                Assert.Equal(new[] { "ダウンロードが完了しました。" }, boxes.Texts);
            }
            string[] names = { "invoice.pdf", "invoice[2].pdf", "invoice[3].pdf" };
            // The older files keep their contents, and the new attachment lands in the first free
            // numbered name.
            Assert.Equal(new[] { "old", "old 2", "x" }, names.Select(name => File.ReadAllText(Path.Combine(destination, name))));
            Assert.Equal(3, Directory.GetFiles(destination, "*", SearchOption.AllDirectories).Length);
        }

        [Fact]
        public void CloseIsRefusedAndStopEndsTheDownloadAfterTheAttachmentInHand()
        {
            // Three mails with one attachment each let the stop land between attachments.
            Server.Fill(("INBOX", Server.Mail(date, "1", ("c1.txt", "1"))),
                        ("INBOX", Server.Mail(date, "2", ("c2.txt", "2"))),
                        ("INBOX", Server.Mail(date, "3", ("c3.txt", "3"))));
            string destination = NewFolder();
            using (FormDBI form = new FormDBI())
            using (MessageBoxes boxes = new MessageBoxes())
            {
                Button exec = form.Get<Button>("btnExec");
                // Reading Handle creates the window handle, which BeginInvoke needs before it can
                // post to the form.
                IntPtr handle = form.Handle;
                // A close of the window, then a click on the button, as soon as it reads 中止; the
                // stop is confirmed by OK.
                exec.TextChanged += (sender, e) =>
                {
                    if (exec.Text == "中止(&S)...")
                    {
                        // Close is posted first, so it runs while the download is still going; the
                        // form must refuse it, which the IsDisposed check below confirms.
                        form.BeginInvoke(new Action(form.Close));
                        form.BeginInvoke(new Action(() => form.Call("btnExec_Click", null, EventArgs.Empty)));
                    }
                };
                form.Connect().SelectedItems.Add("受信箱");
                form.Set("Condition", "");
                form.Set("Destination", destination);
                form.Set("NamingRules", "");
                // The asserts below run after this call returns, so the click handler comes back
                // only once the download has ended or been stopped.
                form.Call("btnExec_Click", null, EventArgs.Empty);

                // The first box asks for confirmation and MessageBoxes answers OK; the second
                // reports the stop.
                Assert.Equal(new[] { "ダウンロードを中止してもよろしいですか？", "ダウンロードを中止しました。" }, boxes.Texts);
                Assert.Equal("実行(&E)...", exec.Text);
                Assert.False(form.IsDisposed);
            }
            // Only the attachment being saved when the stop came was written.
            Assert.Single(Directory.GetFiles(destination));
        }

        [Fact]
        public void HelpLinksOpenThePagesBesideTheProgram()
        {
            // The fake xdg-open script appends its first argument to a log. It must be executable,
            // which is what chmod is for, and it goes first on PATH, so opening a page runs it
            // instead of a browser.
            string bin = NewFolder();
            string log = Path.Combine(bin, "opened");
            File.WriteAllText(Path.Combine(bin, "xdg-open"), "#!/bin/sh\necho \"$1\" >> " + log + "\n");
            System.Diagnostics.Process.Start("chmod", "+x " + Path.Combine(bin, "xdg-open")).WaitForExit();
            string path = Environment.GetEnvironmentVariable("PATH");
            Environment.SetEnvironmentVariable("PATH", bin + ":" + path);
            try
            {
                using (FormDBI form = new FormDBI())
                {
                    form.Call("AboutNamingRules_LinkClicked", null, null);
                    form.Call("About_LinkClicked", null, null);
                }
                // The opener runs as a separate process, so the log is polled up to 100 times at
                // 100 ms (10 seconds) until both pages are written.
                for (int i = 0; i < 100 && (!File.Exists(log) || File.ReadAllLines(log).Length < 2); i++)
                {
                    Thread.Sleep(100);
                }
            }
            finally
            {
                // PATH is restored in finally so a failure cannot leave the script in front of
                // later tests.
                Environment.SetEnvironmentVariable("PATH", path);
            }
            // The two processes may write in either order, so the log is sorted before comparing;
            // each page must also exist beside the test binaries.
            Assert.Equal(new[] { "About.html", "NamingRules.html" }, File.ReadAllLines(log).OrderBy(page => page));
            Assert.All(File.ReadAllLines(log), page => Assert.True(File.Exists(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, page)), page));
        }

        [Fact]
        public void SettingsAreSavedOnCloseAndShownAtTheNextStart()
        {
            string[] names = { "ServerAndPort", "Account", "Password", "Condition", "Destination", "NamingRules" };
            using (FormDBI form = new FormDBI())
            {
                // Showing the form gives its controls a binding context and handles, which start the
                // bindings to the settings.
                form.BindingContext = new BindingContext();
                foreach (string name in names)
                {
                    // Reading Handle creates each control's handle, which the binding needs before
                    // a changed Text reaches the setting.
                    IntPtr handle = form.Get<Control>(name).Handle;
                    form.Set(name, "saved " + name);
                }
                // The closing handler is called directly with nulls, and it is what saves the
                // settings to user.config.
                form.Call("FormDBI_FormClosing", null, null);
            }
            // The password is not written to the settings file as it was typed.
            string file = File.ReadAllText(Directory.GetFiles(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "user.config", SearchOption.AllDirectories).OrderBy(File.GetLastWriteTimeUtc).Last());
            Assert.Contains("saved Account", file);
            // The Password setter stores protected Base64, so the typed text must not appear.
            Assert.DoesNotContain("saved Password", file);
            // Reload discards the in-memory values and reads the file again, so the second form
            // shows what was actually saved.
            Settings.Default.Reload();
            using (FormDBI form = new FormDBI())
            {
                // Every field shows its saved text, the password decrypted back to what was typed.
                Assert.Equal(names.Select(name => "saved " + name), names.Select(name => form.Get<TextBox>(name).Text));
            }
        }
    }
}
