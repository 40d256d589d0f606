// Stand-in for the MailBee.NET library (not served by any registry): only the members that
// FormDBI calls.
namespace MailBee
{
    /// <summary>
    /// ライブラリ全体の設定
    /// </summary>
    public static class Global
    {
        /// <summary>
        /// ライセンスキー。この代替品は値を保持するだけで、判定はしない。
        /// </summary>
        public static string LicenseKey { get; set; }
    }
}
