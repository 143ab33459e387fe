using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using JaldeMex.BrandIdentity.AboutBox;
using JaldeMex.BrandIdentity.Common.Localization;
using JaldeMex.BrandIdentity.Controls.StatusControl;
using RENTEREN.LicenseManager.License;
using RENTEREN.LicenseManager.License.Component;
using RENTEREN.LicenseManager.License.DataStorage;
using RENTEREN.LicenseManager.License.Messages;
using RENTEREN.LicenseManager.License.Models;
using RENTEREN.LicenseManager.License.Primitives;
using RENTEREN.LicenseManager.License.Services;
using RENTEREN.LicenseManager.Models;
using RENTEREN.LicenseManager.Operations;
using RENTEREN.LicenseManager.Pages.Activate.Software;
using RENTEREN.LicenseManager.Pages.Check;
using RENTEREN.LicenseManager.Pages.Deactivate.Software;
using RENTEREN.LicenseManager.Pages.Home;
using RENTEREN.LicenseManager.Pages.Save;
using RENTEREN.LicenseManager.Primitives;
using RENTEREN.LicenseManager.Properties;
using RENTEREN.LicenseManager.Services;

// NLog's configuration, identity.bin beside the tests and the UI culture are shared by the whole process.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests.LicenseManager
{
    public class LicenseManagerTests
    {
        static ActivationID Id(int n) => new ActivationID($"AB1-CD23-EF45-GH67-{n:D4}");

        static ILicense License(ActivationID id) => new License(id, new LicenseName("Runtime"), new LicenseVersion("2"), new LicenseTier(""),
            new LicenseAvailable(1), new LicenseVolume(5),
            new[] { new Feature(id, new FeatureName("Runtime"), new FeatureVersion("2"), true, new DateTime(2024, 1, 2), null, true) });

        static string TempFolder() => Directory.CreateTempSubdirectory().FullName;

        static async Task<ILicenseService> StandInServiceAsync()
        {
            var service = LicenseServiceProvider.CreateService();
            Assert.True(await service.InitializeAsync(TempFolder(), new byte[] { 1, 2, 3, 4 }));
            return service;
        }

        static ILicenseService TestService(TestComponent component) => new LicenseService(component, new DataStorage(component));

        static IServiceContainer Container(ILicenseService service, bool writeFilter = false) =>
            new ServiceContainer(service, new OperationService(new LoggingService()), new WriteFilter { IsEnabled = writeFilter });

        static async Task Until(Func<bool> done)
        {
            for (var i = 0; i < 600 && !done(); i++)
                await Task.Delay(50);
            Assert.True(done());
        }

        sealed class WriteFilter : IWriteFilterService
        {
            public bool IsEnabled { get; set; }
        }

        // Stands behind the licence check: every looked-up ID is a known licence.
        sealed class TestComponent : ILicenseComponent
        {
            public readonly List<ILicense> Activated = new List<ILicense>();
            public readonly List<ILicense> Saved = new List<ILicense>();

            public event NotifyCollectionChangedEventHandler DataStoreCollectionChanged;
            public event NotifyCollectionChangedEventHandler LicenseCollectionChanged { add { } remove { } }

            public bool IsLicenseServerAvailable { get; set; }

            public void Delete(ILicense license) => Change(NotifyCollectionChangedAction.Remove, x => Saved.Remove(x), license);
            public void Save(ILicense license) => Change(NotifyCollectionChangedAction.Add, Saved.Add, license);
            public void Dispose() { }
            public Task<IEnumerable<ILicense>> GetActivatedLicensesAsync() => Task.FromResult<IEnumerable<ILicense>>(Activated);
            public Task<IEnumerable<ILicense>> GetSavedLicensesAsync() => Task.FromResult<IEnumerable<ILicense>>(Saved.ToList());
            public Task<bool> InitializeAsync(TrustedStoragePath storage, IdentityData identity) => Task.FromResult(true);
            public Task<bool> RequestTSActivateLicenseAsync() => Task.FromResult(true);
            public Task<ILicenseResponse> RequestLicenseInfoAsync(ActivationID activationID) =>
                Task.FromResult<ILicenseResponse>(new ValidLicenseResponse(License(activationID.Clone())));
            public Task<ILicenseResponse> RequestActivateLicenseAsync(ActivationID activationID) => throw new NotSupportedException();
            public Task<ILicenseResponse> RequestDeactivateLicenseAsync(ActivationID activationID) => throw new NotSupportedException();

            void Change(NotifyCollectionChangedAction action, Action<ILicense> change, ILicense license)
            {
                change(license);
                DataStoreCollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(action, new List<ILicense> { license }));
            }
        }

        [Fact]
        public async Task StartBuildsTheContainerAfterTheStartUpOperations()
        {
            var identity = Path.Combine(AppContext.BaseDirectory, "identity.bin");
            var logs = TempFolder();
            File.Delete(identity);
            Assert.False(await new BootstrapService().InitializeAsync(TempFolder(), logs));

            File.WriteAllBytes(identity, new byte[] { 1, 2, 3, 4 });
            var bootstrap = new BootstrapService();
            try
            {
                Assert.True(await bootstrap.InitializeAsync(TempFolder(), logs));
            }
            finally
            {
                File.Delete(identity);
            }

            Assert.False(bootstrap.Container.WriteFilterService.IsEnabled);
            Assert.Empty(bootstrap.Container.LicenseService.Licenses);
            var log = File.ReadAllLines(Path.Combine(logs, "licensemanager.log"));
            Assert.Collection(log,
                x => Assert.EndsWith(" 13 - Write filter is disabled", x),
                x => Assert.EndsWith(" 11 - Fail to connect with license server", x),
                x => Assert.StartsWith("<84>", x));
        }

        [Fact]
        public async Task HomeListsActivatedLicences()
        {
            var component = new TestComponent { Activated = { License(Id(1)), License(Id(2)) } };
            var service = TestService(component);
            await service.RefreshTSAsync();

            var home = new HomeViewModel(Container(service));

            Assert.Equal(new[] { "Runtime V2", "Runtime V2" }, home.ActivatedLicenses.Select(x => $"{x.Name} {x.Version}"));
            Assert.EndsWith("XXX-XXXX-XXXX-GH67-0002", home.ActivatedLicenses[1].ActivationID);
        }

        [Theory]
        [InlineData(true, false, true)]
        [InlineData(false, false, false)]
        [InlineData(true, true, false)]
        public void HomeButtonsNeedTheServerAndNoWriteFilter(bool server, bool writeFilter, bool canExecute)
        {
            var service = TestService(new TestComponent { IsLicenseServerAvailable = server });

            Assert.Equal(canExecute, new HomeViewModel(Container(service, writeFilter)).CanExecute);
        }

        [Fact]
        public void HomeLanguageSwitchIsSavedAndRestored()
        {
            var container = Container(TestService(new TestComponent()));
            try
            {
                new HomeViewModel(container).AppLanguageChangeCommand.Execute(new CultureInfo("ja-JP"));
                Settings.Default.Reload();

                Assert.Equal("ja-JP", Settings.Default.AppLanguage);
                Assert.Equal("ja-JP", new HomeViewModel(container).SelectedAppLanguage.Name);
                Assert.Equal("ja-JP", LocalizationManager.Instance.CurrentCulture.Name);
            }
            finally
            {
                new HomeViewModel(container).AppLanguageChangeCommand.Execute(new CultureInfo("en-US"));
            }
        }

        [Fact]
        public void AboutShowsTheAssemblyCompanyProductAndVersion()
        {
            // The About dialog is a Window; this runs what comes before it. WPF registers the pack scheme.
            if (!UriParser.IsKnownScheme("pack"))
                UriParser.Register(new GenericUriParser(GenericUriParserOptions.GenericAuthority), "pack", -1);

            var attribute = new SoftwareAttribute();

            Assert.Equal("HMI License Manager", attribute.ProductName);
            Assert.Equal("1.0.0", $"{attribute.MajorVersion}.{attribute.MinorVersion}.{attribute.SubMinVersion}");
            Assert.Equal("© 2023 Zallanex Electric", new CopyrightInfo(attribute.CompanyName, attribute.Year).ToString());
        }

        [Fact]
        public async Task CheckWithoutTheServerEndsInFailure()
        {
            using var service = await StandInServiceAsync();
            var check = new CheckViewModel(Container(service)) { Text1 = "AB1", Text2 = "CD23", Text3 = "EF45", Text4 = "GH67", Text5 = "0001" };

            Assert.True(check.CheckCommand.CanExecute(null));
            check.CheckCommand.Execute(null);
            await Until(() => check.CheckResult != null);

            Assert.False(check.CheckResult);
            Assert.Equal(ControlStatus.NG, check.CheckStatus);
        }

        [Theory]
        [InlineData("AB1", "CD23", "EF45", "GH67", null)]
        [InlineData("AB1", "CD23", "EF45", "GH67", "IJ8")]
        [InlineData("AB1", "CD23", "EF45", "GH67", "IJ8!")]
        public void CheckNeedsAWholeActivationID(string text1, string text2, string text3, string text4, string text5)
        {
            var check = new CheckViewModel(Container(TestService(new TestComponent())))
            {
                Text1 = text1, Text2 = text2, Text3 = text3, Text4 = text4, Text5 = text5, CheckStatus = ControlStatus.NG, CheckResult = false
            };

            Assert.False(check.CheckCommand.CanExecute(null));
            Assert.Null(check.CheckResult);
            Assert.Equal(ControlStatus.Base, check.CheckStatus);
        }

        [Fact]
        public async Task SaveKeepsACheckedIDUpTo32()
        {
            var service = TestService(new TestComponent());
            var check = new CheckViewModel(Container(service)) { Text1 = "AB1", Text2 = "CD23", Text3 = "EF45", Text4 = "GH67", Text5 = "0000" };
            check.CheckCommand.Execute(null);
            await Until(() => check.CheckResult == true);

            check.SaveCommand.Execute(null);

            Assert.Equal(ControlStatus.OK, check.SaveStatus);
            Assert.Equal("Runtime V2", Assert.Single(check.MenuItems).Header);
            Assert.Equal(Id(0), Assert.Single(service.DataStorage.Licenses).ActivationID);
            foreach (var n in Enumerable.Range(1, 30))
                service.DataStorage.Save(License(Id(n)));
            Assert.True(check.SaveCommand.CanExecute(null));
            service.DataStorage.Save(License(Id(31)));
            Assert.False(check.SaveCommand.CanExecute(null));
        }

        [Fact]
        public async Task SavedIDsPageRemovesOneAfterTheWarning()
        {
            var service = TestService(new TestComponent { Saved = { License(Id(1)), License(Id(2)) } });
            await service.RefreshTSAsync();
            var page = new SaveViewModel(Container(service));
            var first = page.SavedLicenses[0];
            var second = page.SavedLicenses[1];

            second.RequestCommand.Execute(null);
            second.CancelCommand.Execute(null);
            first.RequestCommand.Execute(null);
            Assert.Equal(ControlStatus.Warning, first.DestroyStatus);
            first.DestroyCommand.Execute(null);

            Assert.Equal(ControlStatus.Deleting, first.DestroyStatus);
            Assert.Equal(ControlStatus.None, second.DestroyStatus);
            Assert.Same(second, Assert.Single(page.SavedLicenses));
            Assert.Equal(Id(2), Assert.Single(service.DataStorage.Licenses).ActivationID);
        }

        [Fact]
        public async Task ActivateIsRefused()
        {
            using var service = await StandInServiceAsync();
            var activate = new ActivateSoftwareViewModel(Container(service));
            Assert.False(activate.ActivateCommand.CanExecute(null));

            activate.SelectCommand.Execute(License(Id(1)));
            activate.ActivateCommand.Execute(null);
            await Until(() => activate.ActivateResult != null);

            Assert.False(activate.ActivateResult);
            Assert.Equal(ControlStatus.Failed, activate.ActivateStatus);
            Assert.Null(activate.Name);
        }

        [Fact]
        public async Task DeactivateIsRefused()
        {
            using var service = await StandInServiceAsync();
            var deactivate = new DeactivateSoftwareViewModel(Container(service));
            Assert.False(deactivate.DeactivateCommand.CanExecute(null));

            deactivate.SelectCommand.Execute(License(Id(1)));
            Assert.Equal("XXX-XXXX-XXXX-GH67-0001", deactivate.ActivationID);
            deactivate.DeactivateCommand.Execute(null);
            await Until(() => deactivate.DeactivateResult != null);

            Assert.False(deactivate.DeactivateResult);
            Assert.Equal(ControlStatus.NG, deactivate.DeactivateStatus);
        }

        [Fact]
        public async Task EachOperationWritesItsLine()
        {
            var logs = TempFolder();
            var operations = new OperationService(new LoggingService());
            operations.Initialize(new LoggingPath(logs));
            var service = TestService(new TestComponent());

            await operations.ExecuteAsync(new LicenseSaveOperation(service, License(Id(1))));
            await operations.ExecuteAsync(new LicenseDeleteOperation(service, License(Id(1))));
            await operations.ExecuteAsync(new OnlineCheckOperation(service));

            Assert.Collection(File.ReadAllLines(Path.Combine(logs, "licensemanager.log")),
                x => Assert.Matches(@"^<85> 1 \S+ \S*@\S+ \S+ \d+ 2 - Success to Save Activation ID : XXX-XXXX-XXXX-GH67-0001$", x),
                x => Assert.Matches(@"^<85> 1 .* 4 - Success to Remove Activation ID : XXX-XXXX-XXXX-GH67-0001$", x),
                x => Assert.Matches(@"^<84> 1 .* 11 - Fail to connect with license server$", x));
        }
    }
}
