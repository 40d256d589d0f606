/*
 * Holds the user-scoped connection, search, destination and naming settings and one read-only
 * application-scoped value, all through one synchronized shared instance. Every property except
 * Password passes its value to and from the settings store unchanged. Password encrypts on write
 * and decrypts on read, so the saved file never holds the typed text.
 */
using System;
using System.Configuration;
using System.Security.Cryptography;
using System.Text;

namespace SyvoFen.Application.Properties
{
    /// <summary>
    /// アプリケーション設定（ユーザー設定は終了時に保存される）
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        /// <summary>
        /// Synchronized wraps the instance so property access from several threads is serialized,
        /// and Default hands out this same object every time.
        /// </summary>
        private static Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        /// <summary>
        /// IMAPサーバ（"ホスト" または "ホスト:ポート"）
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string ServerAndPort
        {
            // The indexer reads through the settings providers; before anything is saved, the
            // DefaultSettingValue attribute makes the value an empty string.
            get { return (string)this["ServerAndPort"]; }
            set { this["ServerAndPort"] = value; }
        }

        /// <summary>
        /// アカウント
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string Account
        {
            get { return (string)this["Account"]; }
            set { this["Account"] = value; }
        }

        /// <summary>
        /// パスワード（ユーザーごとに暗号化して保存する）
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string Password
        {
            get
            {
                // The stored form is the Base64 text of the current Windows user's DPAPI
                // ciphertext of the UTF-8 bytes, so only that user can turn it back into the
                // password.
                string stored = (string)this["Password"];
                // Any failure (Base64 that does not parse, or ciphertext from another user or
                // machine) makes Unprotect or FromBase64String throw, and the raw stored string is
                // returned instead.
                try
                {
                    return Encoding.UTF8.GetString(ProtectedData.Unprotect(Convert.FromBase64String(stored), null, DataProtectionScope.CurrentUser));
                }
                catch
                {
                    // 空の値と、暗号化せずに保存された値はそのまま読む
                    return stored;
                }
            }
            // An empty password still becomes a non-empty Base64 string, which the getter decrypts
            // back to empty; a null value makes GetBytes throw ArgumentNullException.
            set { this["Password"] = Convert.ToBase64String(ProtectedData.Protect(Encoding.UTF8.GetBytes(value), null, DataProtectionScope.CurrentUser)); }
        }

        /// <summary>
        /// 抽出条件
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string Condition
        {
            get { return (string)this["Condition"]; }
            set { this["Condition"] = value; }
        }

        /// <summary>
        /// 保存先
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string Destination
        {
            get { return (string)this["Destination"]; }
            set { this["Destination"] = value; }
        }

        /// <summary>
        /// 保存名ルール
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string NamingRules
        {
            get { return (string)this["NamingRules"]; }
            set { this["NamingRules"] = value; }
        }

        /// <summary>
        /// 暗号化されたライセンスキー（出荷時は空）
        /// </summary>
        [ApplicationScopedSetting]
        [DefaultSettingValue("")]
        public string Option
        {
            // There is no setter: application-scoped settings are read-only at run time and Save
            // does not write them, so this keeps whatever value the application's configuration
            // carries.
            get { return (string)this["Option"]; }
        }
    }
}
