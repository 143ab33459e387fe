/*
 * Turns one license into fixed display strings for the home page list. It formats the version,
 * activation ID, start date and expiration with localized texts taken at construction, and the
 * strings do not change afterwards.
 */
using JaldeMex.BrandIdentity.Common.Localization;
using RENTEREN.LicenseManager.Extensions;
using RENTEREN.LicenseManager.License.Models;
using RENTEREN.LicenseManager.Models;
using RENTEREN.LicenseManager.Operations;
using RENTEREN.LicenseManager.Properties;
using RENTEREN.LicenseManager.Services;
using RENTEREN.LicenseManager.ViewModels;

namespace RENTEREN.LicenseManager.Pages.Home
{
    /// <summary>
    /// ライセンスのビューモデルを表現するクラス。
    /// </summary>
    internal sealed class LicenseViewModel : BindableBase
    {
        #region プロパティ

        /// <summary>
        /// アクティベーションIDを取得する。
        /// </summary>
        public string ActivationID { get; }

        /// <summary>
        /// 詳細を取得する。
        /// </summary>
        public string Details { get; }

        /// <summary>
        /// 満期日を取得する。
        /// </summary>
        public string Expiration { get; }

        /// <summary>
        /// 名前を取得する。
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// バージョンを取得する。
        /// </summary>
        public string Version { get; }

        #endregion

        #region メソッド

        /// <summary>
        /// ライセンスのビューモデルを表現するクラスのインスタンスを生成する。
        /// </summary>
        /// <param name="license">ライセンス</param>
        public LicenseViewModel(ILicense license)
        {
            license.NotNull();
            Name = license.Name;
            Version = "V" + license.Version;
            // Shown as the localized String15 label, then " : ", then the activation ID.
            ActivationID = string.Format("{0} : {1}", LocalizationManager.Instance.Localize("String15"),
                license.ActivationID);

            // The localized String42 text serves as a format string whose {0} receives the start
            // date as yyyy-MM-dd.
            string detailsFormat = string.Format("{0}", LocalizationManager.Instance.Localize("String42"));
            Details = string.Format(detailsFormat, string.Format("{0:yyyy-MM-dd}", license.StartDate));

            // Permanent licenses show the localized String43 text. Others read Expiration.Value,
            // converted to local time and shown as yyyy-MM-dd, so a non-permanent license is
            // expected to carry an expiration.
            if (license.IsPermanent)
                Expiration = string.Format("{0}", LocalizationManager.Instance.Localize("String43"));
            else
                Expiration = license.Expiration.Value.ToLocalTime().ToString("yyyy-MM-dd");
        }

        #endregion
    }
}
