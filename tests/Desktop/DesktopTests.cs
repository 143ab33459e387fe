extern alias desktop;
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using desktop::AboutBox;
using desktop::App.Licensing;
using desktop::RENTEREN.LicenseManager.Desktop.Pages.Activate.Hardware.Ethernet;
using desktop::RENTEREN.LicenseManager.Desktop.Pages.Activate.Hardware.USB;
using desktop::RENTEREN.LicenseManager.Desktop.Pages.Common;
using desktop::RENTEREN.LicenseManager.Desktop.Pages.Deactivate.Online;
using desktop::RENTEREN.LicenseManager.Desktop.Pages.Deactivate.SendRequest;
using desktop::RENTEREN.LicenseManager.Desktop.Pages.Save;
using JaldeMex.BrandIdentity.Controls.StatusControl;
using NLog;
using NLog.Targets;
using RENTEREN.LicenseManager.Licensing;
using LicenseClient = desktop::LicensingClient.LicenseClient;

namespace Tests.Desktop
{
    public class DesktopTests
    {
        static readonly IMessageProcessor Processor = new OperationDispatcher(new FileLogger(Directory.CreateTempSubdirectory()));

        static ILicenseService Service() => new LicenseClient(LicenseProvider.CreateComponent(
            new byte[] { 1, 2, 3, 4 }, Directory.CreateTempSubdirectory(), new Uri("http://127.0.0.1:9/"), new Uri("http://127.0.0.1:9/")));

        static ExternalNode[] Devices(ExternalNodeContext page) => page.ExternalNodes.Where(n => n.Type == ExternalNodeType.Parent).Cast<ExternalNode>().ToArray();

        [Fact]
        public void EthernetPageProposesTheNextFreeAddress()
        {
            using var page = new ActivateEthernetViewModel(Service(), Processor);
            var create = page.ExternalNodes.Single();

            for (var i = 0; i < 3; i++)
                create.CreateCommand.Execute(null);

            Assert.Equal(new[] { "0.0.0.0", "0.0.0.1", "0.0.0.2" }, Devices(page).Select(n => n.IPAddress.ToString()));
            Assert.Same(create, page.ExternalNodes.Last());
        }

        [Fact]
        public void EthernetPageTakesAtMostFiftyDevices()
        {
            using var page = new ActivateEthernetViewModel(Service(), Processor);
            var create = page.ExternalNodes.Single();

            while (create.CreateCommand.CanExecute(null))
                create.CreateCommand.Execute(null);

            Assert.Equal(50, Devices(page).Length);
        }

        [Theory]
        [InlineData("0", false)]
        [InlineData("9", true)]
        public void EthernetDeviceWithATakenAddressCannotBeFetched(string octet4, bool fetchable)
        {
            using var page = new ActivateEthernetViewModel(Service(), Processor);
            var create = page.ExternalNodes.Single();
            create.CreateCommand.Execute(null);
            create.CreateCommand.Execute(null);
            var devices = Devices(page);

            devices[1].Octet4 = octet4;

            Assert.All(devices, n => Assert.Equal(fetchable, n.FetchCommand.CanExecute(null)));
        }

        [Fact]
        public async Task LicencePickedOnAnEthernetRowRequeriesTheExecuteCommand()
        {
            var service = new LicenseClient(new TestComponent());
            await Processor.ProcessMessageAsync(new SaveOperation(service, new TestLicense(TestLicense.NewId())));
            using var page = new ActivateEthernetViewModel(service, Processor);
            page.ExternalNodes.Single().CreateCommand.Execute(null);
            var requeried = false;
            page.DoExecuteCommand.CanExecuteChanged += (_, _) => requeried = true;

            Devices(page).Single().MenuItems.Single().MenuItems.Single().MenuItems.Single().SelectCommand.Execute(null);

            Assert.True(requeried);
            Assert.NotEmpty(Devices(page).Single().Version);
        }

        [Fact]
        public async Task SavedLicenceIsListedAndRemoved()
        {
            var component = new TestComponent();
            var service = new LicenseClient(component);
            var license = new TestLicense(TestLicense.NewId());

            Assert.True(await Processor.ProcessMessageAsync(new SaveOperation(service, license)));
            using var page = new SaveViewModel(service, Processor);
            var row = Assert.IsType<LicenseStatusItemViewModel>(page.Licenses.Single());
            await row.RemoveCommand.ExecuteAsync(null);

            Assert.Empty(page.Licenses);
            Assert.Empty(service.LicenseInfos());
            Assert.Empty(component.Saved);
        }

        [Fact]
        public async Task RowStaysWhenStorageDoesNotHoldTheLicence()
        {
            var component = new TestComponent();
            var service = new LicenseClient(component);
            await Processor.ProcessMessageAsync(new SaveOperation(service, new TestLicense(TestLicense.NewId())));
            component.Saved.Clear();

            using var page = new SaveViewModel(service, Processor);
            await ((LicenseStatusItemViewModel)page.Licenses.Single()).RemoveCommand.ExecuteAsync(null);

            Assert.Single(page.Licenses);
        }

        sealed class Notes : IMessageNotifier
        {
            public readonly List<string> Calls = new();
            public void Info(OperationMessages.MessageID id, string text) => Calls.Add("Info");
            public void Error(OperationMessages.MessageID id, string text) => Calls.Add("Error");
        }

        static bool Requeried(ICommand command, Action change)
        {
            var raised = false;
            command.CanExecuteChanged += (_, _) => raised = true;
            change();
            return raised;
        }

        [Fact]
        public async Task SuccessIsLoggedAsInfoAndFailureAsError()
        {
            var notes = new Notes();
            var dispatcher = new OperationDispatcher(notes);
            var license = new TestLicense(TestLicense.NewId());
            await dispatcher.ProcessMessageAsync(new SaveOperation(new LicenseClient(new TestComponent()), license));
            await dispatcher.ProcessMessageAsync(new RemoveOperation(new LicenseClient(new TestComponent()), license));
            Assert.Equal(new[] { "Info", "Error" }, notes.Calls);

            var logger = new FileLogger(Directory.CreateTempSubdirectory());
            var memory = new MemoryTarget { Layout = "${level}" };
            LogManager.Configuration.AddRuleForAllLevels(memory);
            LogManager.ReconfigExistingLoggers();
            logger.Info(OperationMessages.MessageID.SaveOperationSuccess, "saved");
            logger.Error(OperationMessages.MessageID.SaveOperationFailed, "not saved");
            Assert.Equal(new[] { "Info", "Error" }, memory.Logs);
        }

        [Fact]
        public async Task CancelAfterARunHasEndedDoesNothing()
        {
            using var usb = new ActivateUSBViewModel(Service(), Processor);
            await usb.ActivateCommand.ExecuteAsync(null);
            usb.ActivateCancelCommand.Execute(null);

            using var ethernet = new ActivateEthernetViewModel(Service(), Processor);
            await ethernet.DoExecuteCommand.ExecuteAsync(null);
            ethernet.DoExecuteCancelCommand.Execute(null);
        }

        [Fact]
        public void StatusChangesRequeryTheCommandsThatReadThem()
        {
            using var usb = new ActivateUSBViewModel(Service(), Processor);
            Assert.True(Requeried(usb.FolderSelectCommand, () => usb.Status = ControlStatus.Loading));
            Assert.False(usb.FolderSelectCommand.CanExecute(null));

            using var send = new SendDeactivateRequestViewModel(Service(), Processor);
            Assert.True(Requeried(send.FileSelectCommand, () => send.DeactivateStatus = ControlStatus.Busy));
            Assert.False(send.FileSelectCommand.CanExecute(null));

            using var online = new OnlineDeactivateViewModel(Service(), Processor);
            online.Handle(new TestLicense(TestLicense.NewId()));
            Assert.True(online.CheckCommand.CanExecute(null));
            Assert.True(Requeried(online.CheckCommand, () => online.ActivationID = ""));
            Assert.False(online.CheckCommand.CanExecute(null));
        }

        [WindowsFact]
        public async Task OfflineRequestFileRoundTrips()
        {
            var service = new LicenseClient(new TestComponent());
            using var request = new ActivateRequest(service, TestLicense.NewId());
            Assert.True(await Processor.ProcessMessageAsync(request));

            using var response = new LoadActivateResponseOperation(service, request.GetRequestData);

            Assert.True(await Processor.ProcessMessageAsync(response));
            Assert.Contains(response.License, service.Licenses());
        }

        [Fact]
        public async Task ResponseShorterThanAnActivationIDIsRefused()
        {
            using var response = new LoadActivateResponseOperation(new LicenseClient(new TestComponent()), new byte[22]);

            Assert.False(await Processor.ProcessMessageAsync(response));
            Assert.Equal(OperationMessages.MessageID.LoadActivateResponseOperationFailed, response.MessageId);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public async Task ResponseIsLoadedOnlyWhileNoDeactivationIsPending(bool deactivationPending)
        {
            var component = new TestComponent();
            var id = TestLicense.NewId();
            component.Activating.Add(id);
            if (deactivationPending)
                component.Deactivating.Add(id);

            var license = await new LicenseClient(component).LoadActivateResponse(id, TestComponent.Request);

            Assert.Equal(deactivationPending, license == null);
            Assert.Equal(deactivationPending, component.Activating.Any());
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public async Task StartOperationsFollowTheComponent(bool succeeds)
        {
            var component = new TestComponent { Initialized = succeeds, Synchronized = succeeds };
            component.Saved.Add(TestLicense.NewId());
            var service = new LicenseClient(component);

            Assert.Equal(succeeds, await Processor.ProcessMessageAsync(new ServiceInitializer(service)));
            Assert.Equal(succeeds, await Processor.ProcessMessageAsync(new LicenseSynchronizer(service)));
            Assert.Equal(succeeds ? 1 : 0, service.LicenseInfos().Count());
            Assert.Equal(succeeds, service.IsConnected);
        }

        [Fact]
        public async Task StartFailsWithoutTheIdentityFile()
        {
            Assert.False(File.Exists(Path.Combine(AppContext.BaseDirectory, "identity.bin")));

            Assert.False(await new StartupController().StartAsync());
            Assert.False(StartupController.IsLicenseValid());
        }
    }
}
