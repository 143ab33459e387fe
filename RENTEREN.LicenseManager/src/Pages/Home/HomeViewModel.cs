/*
 * Backs the home page: it lists the activated licenses as LicenseViewModel items, offers ten UI
 * cultures and shows an About dialog. Choosing a culture applies it to the LocalizationManager,
 * records it as the selection and saves its name in the application settings. The constructor
 * replays the saved name through the same path. CanExecute is computed once at construction from
 * license server availability and the write filter state.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using JaldeMex.BrandIdentity.AboutBox;
using JaldeMex.BrandIdentity.Common.Commands;
using JaldeMex.BrandIdentity.Common.Localization;
using RENTEREN.LicenseManager.Extensions;
using RENTEREN.LicenseManager.License.Models;
using RENTEREN.LicenseManager.License.Primitives;
using RENTEREN.LicenseManager.Models;
using RENTEREN.LicenseManager.Operations;
using RENTEREN.LicenseManager.Properties;
using RENTEREN.LicenseManager.Services;
using RENTEREN.LicenseManager.ViewModels;

namespace RENTEREN.LicenseManager.Pages.Home
{
    /// <summary>
    /// Home のビューモデルを表現するクラス。
    /// </summary>
    internal sealed class HomeViewModel : BindableBase, IDisposable
    {
        #region プロパティ

        public ICommand AboutCommand { get; }

        /// <summary>
        /// アクティベートされたライセンスのコレクションを取得する。
        /// </summary>
        public ObservableCollection<LicenseViewModel> ActivatedLicenses { get; }

        /// <summary>
        /// アプリケーションの使用言語を取得する。
        /// </summary>
        public IEnumerable<CultureInfo> AppLanguages { get; } = new List<CultureInfo>
        {
            new CultureInfo("en-US"), new CultureInfo("pt-BR"), new CultureInfo("ja-JP"), new CultureInfo("fr-FR"),
            new CultureInfo("de-DE"), new CultureInfo("it-IT"), new CultureInfo("es-ES"), new CultureInfo("zh-CN"),
            new CultureInfo("ko-KR"), new CultureInfo("zh-TW")
        };

        /// <summary>
        /// アプリケーションの言語変更コマンドを取得する。
        /// </summary>
        public ICommand AppLanguageChangeCommand { get; }

        /// <summary>
        /// True only when the license server was available and the write filter was off at
        /// construction; it is not recomputed afterwards.
        /// </summary>
        public bool CanExecute { get; }

        public CultureInfo SelectedAppLanguage
        {
            get => _selectedAppLanguage;
            set => SetProperty(ref _selectedAppLanguage, value);
        }

        #endregion

        #region メソッド

        public HomeViewModel(IServiceContainer container)
        {
            _container = container.NotNull();
            AppLanguageChangeCommand = new RelayCommand(OnAppLanguageChanged);
            AboutCommand = new RelayCommand(OnAbout);
            CanExecute = _container.LicenseService.IsLicenseServerAvailable &&
                         !_container.WriteFilterService.IsEnabled;
            // Each license is wrapped once, and the collection is a snapshot. Each item's
            // localized texts are produced at this point, before the saved language is applied on
            // the next line.
            ActivatedLicenses = _container.LicenseService.Licenses.Select(x =>
                new LicenseViewModel(x)).ToObservableCollection();
            // Restores the saved language by looking up the saved culture name among AppLanguages.
            // For example, "ja-JP" matches, so it is applied and saved again. A name not in the
            // list gives null, which OnAppLanguageChanged ignores, leaving the current culture as
            // it was and SelectedAppLanguage unset.
            OnAppLanguageChanged(AppLanguages.FirstOrDefault(x => x.Name == Settings.Default.AppLanguage));
        }

        #endregion

        #region IDisposableメンバ

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion

        #region Private領域

        /// <summary>
        /// サービスコンテナのオブジェクトを取得、または設定する。
        /// </summary>
        private IServiceContainer _container;

        /// <summary>
        /// Dispose() メソッドが呼び出されたかどうかを判断する
        /// </summary>
        private bool _disposedValue;

        /// <summary>
        /// 選択された使用言語を取得、または設定する。
        /// </summary>
        private CultureInfo _selectedAppLanguage;

        /// <summary>
        /// リソースを解放する。
        /// </summary>
        /// <param name="disposing">マネージリソースを解放する場合は true</param>
        private void Dispose(bool disposing)
        {
            // Only the first call does anything; disposing releases the reference to the service
            // container.
            if (!_disposedValue)
            {
                if (disposing)
                {
                    _container = null;
                }

                _disposedValue = true;
            }
        }

        /// <summary>
        /// アプリケーション情報を表示する。
        /// </summary>
        /// <param name="parameter">未使用</param>
        private void OnAbout(object parameter)
        {
            // The product name, company, year and version parts are read from SoftwareAttribute.
            SoftwareAttribute attribute = new SoftwareAttribute();

            CopyrightInfo copyright = new CopyrightInfo(attribute.CompanyName, attribute.Year);
            // The version text joins major, minor and sub-minor with dots, e.g. 2, 1 and 0 become
            // "2.1.0".
            SoftwareInfo info = new SoftwareInfo(attribute.ProductName,
                string.Format("{0}.{1}.{2}", attribute.MajorVersion, attribute.MinorVersion,
                    attribute.SubMinVersion), null, copyright);
            AboutViewModel about = new AboutViewModel(info);
            AboutDialog box = new AboutDialog();
            box.SetModel(about);

            // The dialog sizes itself to its content and is shown modally, so this method returns
            // only after it closes.
            box.SizeToContent = SizeToContent.WidthAndHeight;
            box.ShowDialog();
        }

        /// <summary>
        /// 使用言語を変更する。
        /// </summary>
        /// <param name="cultureInfo">言語情報</param>
        private void OnAppLanguageChanged(object cultureInfo)
        {
            // Anything that is not a CultureInfo, including null, is ignored.
            if (cultureInfo is CultureInfo culture)
            {
                // The culture is applied and mirrored into SelectedAppLanguage. Its name, e.g.
                // "fr-FR", is saved at once, so the constructor restores it on the next start.
                LocalizationManager.Instance.CurrentCulture = culture;
                SelectedAppLanguage = culture;
                Settings.Default.AppLanguage = culture.Name;
                Settings.Default.Save();
            }
        }

        #endregion
    }
}
