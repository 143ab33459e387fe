/*
 * Backs the home page: on construction it picks the app language from saved settings, lists
 * activated licenses sorted by name, and records license validity and whether any deactivation is
 * pending. Its commands open a language-specific help file through the shell, show a modal about
 * dialog, or switch the language. Every language change passes through the SelectedAppLanguage
 * setter, which applies the culture to LocalizationManager and saves it in Settings.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Input;

using AboutBox;

using App.Strings;

using CommunityToolkit.Mvvm.Input;

using JaldeMex.BrandIdentity.AboutBox;
using JaldeMex.BrandIdentity.Common.Localization;

using RENTEREN.LicenseManager.Desktop.Pages.Common;
using RENTEREN.LicenseManager.Desktop.Properties;
using RENTEREN.LicenseManager.Licensing;
using RENTEREN.LicenseManager.Licensing.Validation;

#pragma warning disable CA1031
#pragma warning disable S108
namespace RENTEREN.LicenseManager.Desktop.Pages.Home
{
    internal sealed class HomeViewModel : PageViewModel, IDisposable
    {
        /// <summary>
        /// Keyed by culture name; the values are help subfolder names.
        /// </summary>
        private readonly Dictionary<string, string> _learnMoreResourceLocalization;

        private ILicenseService? _licenseService;

        private bool _isDeactivating;

        private System.Globalization.CultureInfo? _selectedAppLanguage;

        public HomeViewModel(ILicenseService licenseService, IMessageProcessor messageProcessor)
            : base(licenseService, messageProcessor)
        {
            _licenseService = Validator.ThrowIfNull(licenseService);
            _ = Validator.ThrowIfNull(messageProcessor);

            // The initializer calls Add for each entry, so a repeated key throws ArgumentException
            // here. The fallback folder in LearnMoreCommandHandler is the value paired with the
            // key that also names the default culture below.
            _learnMoreResourceLocalization = new Dictionary<string, string>
            {
                { StringTable.StringEntry234(), StringTable.StringEntry378() },
                { StringTable.StringEntry236(), StringTable.StringEntry379() },
                { StringTable.StringEntry238(), StringTable.StringEntry380() },
                { StringTable.StringEntry237(), StringTable.StringEntry381() },
                { StringTable.StringEntry239(), StringTable.StringEntry382() },
                { StringTable.StringEntry240(), StringTable.StringEntry383() },
                { StringTable.StringEntry235(), StringTable.StringEntry384() },
                { StringTable.StringEntry242(), StringTable.StringEntry385() },
                { StringTable.StringEntry241(), StringTable.StringEntry241() },
                { StringTable.StringEntry243(), StringTable.StringEntry243() }
            };

            LearnMoreCommand = new RelayCommand(LearnMoreCommandHandler);
            OpenAboutCommand = new RelayCommand(OpenAboutCommandHandler);

            AppLanguageChangeCommand = new RelayCommand<System.Globalization.CultureInfo?>(ExecuteAppLanguageChangeCommand);
            // AppLanguages is filled by its property initializer before this body runs. The field
            // starts null, so this first assignment counts as a change. Constructing the view
            // model therefore already sets the current culture and saves the setting.
            SelectedAppLanguage = AppLanguages.FirstOrDefault(n => n.Name == Settings.Default.AppLanguage)
                ?? new System.Globalization.CultureInfo(StringTable.StringEntry234());

            Licenses = [.. from license in _licenseService.Licenses()
                          orderby license.Name.Value
                          select new ActivatedLicenseViewModel(license)];

            // Read once here; unlike IsDeactivating it has no setter and is never refreshed.
            IsInitialized = StartupController.IsLicenseValid();
            IsDeactivating = _licenseService.DeactivatingActivationIds().Any();
        }

        public ICommand AppLanguageChangeCommand { get; }

        public IEnumerable<System.Globalization.CultureInfo> AppLanguages { get; } = SupportedCultures.GetSupportedCultures();

        public bool IsDeactivating
        {
            get => _isDeactivating;
            set => SetProperty(ref _isDeactivating, value);
        }

        public bool IsInitialized { get; }

        public ICommand LearnMoreCommand { get; }

        public ObservableCollection<IActivatedLicenseViewModel> Licenses { get; }

        public ICommand OpenAboutCommand { get; }

        public System.Globalization.CultureInfo? SelectedAppLanguage
        {
            get => _selectedAppLanguage;
            set
            {
                // The culture switch and the save happen only when SetProperty reports a change,
                // so reselecting the current language writes nothing.
                if (SetProperty(ref _selectedAppLanguage, value))
                {
                    LocalizationManager.Instance.CurrentCulture = value;

                    SelectedAppLanguage = value;
                    Settings.Default.AppLanguage = value!.Name;
                    Settings.Default.Save();
                }
            }
        }

        public void Dispose()
        {
            _licenseService = null;
        }

        [ExcludeFromCodeCoverage]
        private void LearnMoreCommandHandler()
        {
            // Any exception while building the path or starting the process is swallowed, so a
            // failed launch leaves the page unchanged.
            try
            {
                // An unknown culture name falls back to the default culture's folder.
                if (!_learnMoreResourceLocalization.TryGetValue(_selectedAppLanguage!.Name, out var languageFolder))
                {
                    languageFolder = StringTable.StringEntry378();
                }

                // The path is anchored to the running assembly's directory, so the working
                // directory does not matter.
                string helpFolderPath = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location)!, StringTable.StringEntry389());
                string fileName = StringTable.StringEntry390();
                string helpFilePath = Path.Combine(helpFolderPath, languageFolder, fileName);

                // Disposing releases only the Process handle; the program started through the
                // shell keeps running.
                using var process = new Process();
                process.StartInfo = new ProcessStartInfo
                {
                    FileName = StringTable.StringEntry391(),
                    Arguments = helpFilePath,
                    UseShellExecute = true,
                    Verb = StringTable.StringEntry392(),
                    WindowStyle = ProcessWindowStyle.Hidden,
                };
                _ = process.Start();
            }
            catch
            {
            }
        }

        [ExcludeFromCodeCoverage]
        private void OpenAboutCommandHandler()
        {
            AboutInfo aboutInfo = new AboutInfo();
            SoftwareInfo softwareInfo = new SoftwareInfo(aboutInfo.ProductName(), aboutInfo.VersionText(), null, aboutInfo.Copyright());
            AboutViewModel aboutViewModel = new AboutViewModel(softwareInfo) { SiteUrl = StringTable.StringEntry388() };
            AboutDialog aboutDialog = new AboutDialog();
            aboutDialog.SetModel(aboutViewModel);
            aboutDialog.SizeToContent = SizeToContent.WidthAndHeight;
            // Blocks until the dialog closes; the result is ignored.
            _ = aboutDialog.ShowDialog();
        }

        private void ExecuteAppLanguageChangeCommand(System.Globalization.CultureInfo? culture)
        {
            // The command parameter goes through the property so that notification and persistence
            // stay in one place.
            SelectedAppLanguage = culture;
        }

#pragma warning restore CA1031
#pragma warning restore S108
    }
}
