namespace DownloadByImap
{
    partial class FormDBI
    {
        /// <summary>
        /// 必要なデザイナー変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ リソースが破棄される場合 true、破棄されない場合は false です。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows フォーム デザイナーで生成されたコード

        /// <summary>
        /// デザイナー サポートに必要なメソッドです。このメソッドの内容を
        /// コード エディターで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormDBI));
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.lbFolders = new System.Windows.Forms.ListBox();
            this.label5 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.btnConnect = new System.Windows.Forms.Button();
            this.btnSelectDestination = new System.Windows.Forms.Button();
            this.btnExec = new System.Windows.Forms.Button();
            this.folderBrowserDialog1 = new System.Windows.Forms.FolderBrowserDialog();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.tsStatus = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusLabel2 = new System.Windows.Forms.ToolStripStatusLabel();
            this.tsProgress = new System.Windows.Forms.ToolStripProgressBar();
            this.AboutNamingRules = new System.Windows.Forms.LinkLabel();
            this.About = new System.Windows.Forms.LinkLabel();
            this.Password = new System.Windows.Forms.TextBox();
            this.NamingRules = new System.Windows.Forms.TextBox();
            this.Destination = new System.Windows.Forms.TextBox();
            this.Condition = new System.Windows.Forms.TextBox();
            this.Account = new System.Windows.Forms.TextBox();
            this.ServerAndPort = new System.Windows.Forms.TextBox();
            this.statusStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(19, 15);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(62, 12);
            this.label1.TabIndex = 0;
            this.label1.Text = "IMAPサーバ";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(32, 40);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(49, 12);
            this.label2.TabIndex = 2;
            this.label2.Text = "アカウント";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(29, 65);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(52, 12);
            this.label3.TabIndex = 4;
            this.label3.Text = "パスワード";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(41, 133);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(40, 12);
            this.label4.TabIndex = 7;
            this.label4.Text = "フォルダ";
            // 
            // lbFolders
            // 
            this.lbFolders.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lbFolders.Enabled = false;
            this.lbFolders.FormattingEnabled = true;
            this.lbFolders.ItemHeight = 12;
            this.lbFolders.Location = new System.Drawing.Point(87, 133);
            this.lbFolders.Name = "lbFolders";
            this.lbFolders.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.lbFolders.Size = new System.Drawing.Size(323, 88);
            this.lbFolders.TabIndex = 8;
            this.lbFolders.SelectedIndexChanged += new System.EventHandler(this.lbFolders_SelectedIndexChanged);
            // 
            // label5
            // 
            this.label5.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(28, 230);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(53, 12);
            this.label5.TabIndex = 9;
            this.label5.Text = "抽出条件";
            // 
            // label6
            // 
            this.label6.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(40, 257);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(41, 12);
            this.label6.TabIndex = 11;
            this.label6.Text = "保存先";
            // 
            // label7
            // 
            this.label7.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(12, 284);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(71, 12);
            this.label7.TabIndex = 14;
            this.label7.Text = "保存名ルール";
            // 
            // btnConnect
            // 
            this.btnConnect.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnConnect.Enabled = false;
            this.btnConnect.Location = new System.Drawing.Point(335, 87);
            this.btnConnect.Name = "btnConnect";
            this.btnConnect.Size = new System.Drawing.Size(75, 23);
            this.btnConnect.TabIndex = 6;
            this.btnConnect.Text = "接続(&C)...";
            this.btnConnect.UseVisualStyleBackColor = true;
            this.btnConnect.Click += new System.EventHandler(this.btnConnect_Click);
            // 
            // btnSelectDestination
            // 
            this.btnSelectDestination.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSelectDestination.Enabled = false;
            this.btnSelectDestination.Location = new System.Drawing.Point(335, 252);
            this.btnSelectDestination.Name = "btnSelectDestination";
            this.btnSelectDestination.Size = new System.Drawing.Size(75, 23);
            this.btnSelectDestination.TabIndex = 13;
            this.btnSelectDestination.Text = "参照(&R)...";
            this.btnSelectDestination.UseVisualStyleBackColor = true;
            this.btnSelectDestination.Click += new System.EventHandler(this.btnSelectDestination_Click);
            // 
            // btnExec
            // 
            this.btnExec.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnExec.Enabled = false;
            this.btnExec.Location = new System.Drawing.Point(335, 306);
            this.btnExec.Name = "btnExec";
            this.btnExec.Size = new System.Drawing.Size(75, 23);
            this.btnExec.TabIndex = 16;
            this.btnExec.Text = "実行(&E)...";
            this.btnExec.UseVisualStyleBackColor = true;
            this.btnExec.Click += new System.EventHandler(this.btnExec_Click);
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsStatus,
            this.toolStripStatusLabel2,
            this.tsProgress});
            this.statusStrip1.Location = new System.Drawing.Point(0, 345);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new System.Drawing.Size(429, 22);
            this.statusStrip1.TabIndex = 17;
            this.statusStrip1.Text = "statusStrip1";
            // 
            // tsStatus
            // 
            this.tsStatus.Name = "tsStatus";
            this.tsStatus.Size = new System.Drawing.Size(0, 17);
            // 
            // toolStripStatusLabel2
            // 
            this.toolStripStatusLabel2.Name = "toolStripStatusLabel2";
            this.toolStripStatusLabel2.Size = new System.Drawing.Size(334, 17);
            this.toolStripStatusLabel2.Spring = true;
            // 
            // tsProgress
            // 
            this.tsProgress.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.tsProgress.Name = "tsProgress";
            this.tsProgress.Size = new System.Drawing.Size(78, 16);
            // 
            // AboutNamingRules
            // 
            this.AboutNamingRules.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.AboutNamingRules.AutoSize = true;
            this.AboutNamingRules.Enabled = false;
            this.AboutNamingRules.Location = new System.Drawing.Point(85, 311);
            this.AboutNamingRules.Name = "AboutNamingRules";
            this.AboutNamingRules.Size = new System.Drawing.Size(108, 12);
            this.AboutNamingRules.TabIndex = 18;
            this.AboutNamingRules.TabStop = true;
            this.AboutNamingRules.Text = "保存名ルールについて";
            this.AboutNamingRules.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.AboutNamingRules_LinkClicked);
            // 
            // About
            // 
            this.About.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.About.AutoSize = true;
            this.About.Location = new System.Drawing.Point(244, 311);
            this.About.Name = "About";
            this.About.Size = new System.Drawing.Size(85, 12);
            this.About.TabIndex = 18;
            this.About.TabStop = true;
            this.About.Text = "このソフトについて";
            this.About.TextAlign = System.Drawing.ContentAlignment.TopRight;
            this.About.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.About_LinkClicked);
            // 
            // Password
            // 
            this.Password.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.Password.DataBindings.Add(new System.Windows.Forms.Binding("Text", global::SyvoFen.Application.Properties.Settings.Default, "Password", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.Password.Location = new System.Drawing.Point(87, 62);
            this.Password.Name = "Password";
            this.Password.Size = new System.Drawing.Size(323, 19);
            this.Password.TabIndex = 5;
            this.Password.Text = global::SyvoFen.Application.Properties.Settings.Default.Password;
            this.Password.UseSystemPasswordChar = true;
            this.Password.TextChanged += new System.EventHandler(this.Password_TextChanged);
            // 
            // NamingRules
            // 
            this.NamingRules.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.NamingRules.DataBindings.Add(new System.Windows.Forms.Binding("Text", global::SyvoFen.Application.Properties.Settings.Default, "NamingRules", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.NamingRules.Enabled = false;
            this.NamingRules.Location = new System.Drawing.Point(87, 281);
            this.NamingRules.Name = "NamingRules";
            this.NamingRules.Size = new System.Drawing.Size(323, 19);
            this.NamingRules.TabIndex = 15;
            this.NamingRules.Text = global::SyvoFen.Application.Properties.Settings.Default.NamingRules;
            // 
            // Destination
            // 
            this.Destination.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.Destination.DataBindings.Add(new System.Windows.Forms.Binding("Text", global::SyvoFen.Application.Properties.Settings.Default, "Destination", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.Destination.Enabled = false;
            this.Destination.Location = new System.Drawing.Point(87, 254);
            this.Destination.Name = "Destination";
            this.Destination.Size = new System.Drawing.Size(242, 19);
            this.Destination.TabIndex = 12;
            this.Destination.Text = global::SyvoFen.Application.Properties.Settings.Default.Destination;
            // 
            // Condition
            // 
            this.Condition.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.Condition.DataBindings.Add(new System.Windows.Forms.Binding("Text", global::SyvoFen.Application.Properties.Settings.Default, "Condition", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.Condition.Enabled = false;
            this.Condition.Location = new System.Drawing.Point(87, 227);
            this.Condition.Name = "Condition";
            this.Condition.Size = new System.Drawing.Size(323, 19);
            this.Condition.TabIndex = 10;
            this.Condition.Text = global::SyvoFen.Application.Properties.Settings.Default.Condition;
            // 
            // Account
            // 
            this.Account.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.Account.DataBindings.Add(new System.Windows.Forms.Binding("Text", global::SyvoFen.Application.Properties.Settings.Default, "Account", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.Account.Location = new System.Drawing.Point(87, 37);
            this.Account.Name = "Account";
            this.Account.Size = new System.Drawing.Size(323, 19);
            this.Account.TabIndex = 3;
            this.Account.Text = global::SyvoFen.Application.Properties.Settings.Default.Account;
            this.Account.TextChanged += new System.EventHandler(this.Account_TextChanged);
            // 
            // ServerAndPort
            // 
            this.ServerAndPort.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.ServerAndPort.DataBindings.Add(new System.Windows.Forms.Binding("Text", global::SyvoFen.Application.Properties.Settings.Default, "ServerAndPort", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.ServerAndPort.Location = new System.Drawing.Point(87, 12);
            this.ServerAndPort.Name = "ServerAndPort";
            this.ServerAndPort.Size = new System.Drawing.Size(323, 19);
            this.ServerAndPort.TabIndex = 1;
            this.ServerAndPort.Text = global::SyvoFen.Application.Properties.Settings.Default.ServerAndPort;
            this.ServerAndPort.TextChanged += new System.EventHandler(this.ServerAndPort_TextChanged);
            // 
            // FormDBI
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(429, 367);
            this.Controls.Add(this.About);
            this.Controls.Add(this.AboutNamingRules);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.btnExec);
            this.Controls.Add(this.btnSelectDestination);
            this.Controls.Add(this.btnConnect);
            this.Controls.Add(this.lbFolders);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.Password);
            this.Controls.Add(this.NamingRules);
            this.Controls.Add(this.Destination);
            this.Controls.Add(this.Condition);
            this.Controls.Add(this.Account);
            this.Controls.Add(this.ServerAndPort);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimumSize = new System.Drawing.Size(405, 347);
            this.Name = "FormDBI";
            this.Text = "Gmail 添付ファイル 一括ダウンロード（IMAP対応）";
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.TextBox ServerAndPort;
        private System.Windows.Forms.TextBox Account;
        private System.Windows.Forms.TextBox Password;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.ListBox lbFolders;
        private System.Windows.Forms.TextBox Destination;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.TextBox Condition;
        private System.Windows.Forms.TextBox NamingRules;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Button btnConnect;
        private System.Windows.Forms.Button btnSelectDestination;
        private System.Windows.Forms.Button btnExec;
        private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog1;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolStripStatusLabel tsStatus;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel2;
        private System.Windows.Forms.ToolStripProgressBar tsProgress;
        private System.Windows.Forms.LinkLabel AboutNamingRules;
        private System.Windows.Forms.LinkLabel About;
    }
}
