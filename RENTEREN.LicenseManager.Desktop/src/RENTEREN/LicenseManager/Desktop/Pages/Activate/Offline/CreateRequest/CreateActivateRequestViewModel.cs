/*
 * Builds offline activation requests and manages the list of activation IDs still pending on the
 * license service. Five text parts are joined as A-B-C-D-E into an activation ID, and
 * CreateCommand stays disabled until that string parses and fewer than 32 IDs are pending.
 * Creating sends an ActivateRequest through the message processor, adds the ID to the list and
 * asks the base class to save the request data. If the save fails for an ID that was not already
 * pending, the pending activation is removed again. Each list item gets this view model as its
 * handler, and HandleAsync cancels that item's pending activation.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;

using AboutBox;

using App.Licensing;

using CommunityToolkit.Mvvm.Input;

using JaldeMex.BrandIdentity.Controls.StatusControl;

using RENTEREN.LicenseManager.Desktop.Pages.Common;
using RENTEREN.LicenseManager.Licensing.DataTypes;
using RENTEREN.LicenseManager.Licensing.Validation;

namespace RENTEREN.LicenseManager.Desktop.Pages.Activate.Offline.CreateRequest
{
    internal sealed class CreateActivateRequestViewModel :
        OfflinePageViewModel,
        IDisposable,
        IAsyncHandler<ActivatingActivationIDItemViewModel>
    {
        #region Constructors

        /// <summary>
        /// The list is filled once from the service's pending IDs. After that it changes only
        /// through the create and cancel paths in this class.
        /// </summary>
        public CreateActivateRequestViewModel(ILicenseService licenseService, IMessageProcessor messageProcessor) :
            base(licenseService, messageProcessor, new FileDialogService())
        {
            this.licenseService = Validator.ThrowIfNull(licenseService, nameof(licenseService));
            this.messageProcessor = Validator.ThrowIfNull(messageProcessor, nameof(messageProcessor));

            this.createCommand = new AsyncRelayCommand(this.OnCreateAsync, this.CanCreate);
            this.activatingActivationIDs = new ObservableCollection<ActivatingActivationIDItemViewModel>(
                this.licenseService.ActivatingActivationIds().Select(this.Create));
        }

        #endregion Constructors

        #region Properties

        public ObservableCollection<ActivatingActivationIDItemViewModel> ActivatingActivationIDs
        {
            get { return this.activatingActivationIDs; }
        }

        public AsyncRelayCommand CreateCommand
        {
            get { return this.createCommand; }
        }

        public ControlStatus CreateStatus
        {
            get { return this.createStatus; }
            set { this.SetProperty(ref this.createStatus, value); }
        }

        public Boolean IsBusy
        {
            get { return this.isBusy; }
            set { this.SetProperty(ref this.isBusy, value); }
        }

        /// <summary>
        /// Each text part re-evaluates CreateCommand on change through SetTextsProperty.
        /// </summary>
        public String Text1
        {
            get { return this.text1; }
            set { this.SetTextsProperty(ref this.text1, value); }
        }

        public String Text2
        {
            get { return this.text2; }
            set { this.SetTextsProperty(ref this.text2, value); }
        }

        public String Text3
        {
            get { return this.text3; }
            set { this.SetTextsProperty(ref this.text3, value); }
        }

        public String Text4
        {
            get { return this.text4; }
            set { this.SetTextsProperty(ref this.text4, value); }
        }

        public String Text5
        {
            get { return this.text5; }
            set { this.SetTextsProperty(ref this.text5, value); }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Only drops the service references; it disposes neither the list items nor the services.
        /// </summary>
        public void Dispose()
        {
            this.licenseService = null;
            this.messageProcessor = null;
        }

        /// <summary>
        /// Called by a list item to cancel its pending activation. The item is removed only when
        /// the processor reports success, and the Contains check skips an item that is already gone
        /// from the list.
        /// </summary>
        public async Task HandleAsync(ActivatingActivationIDItemViewModel item)
        {
            Validator.ThrowIfNull(item, nameof(item));

            // Cleared when the cancel ends, whether it completes or throws.
            this.IsBusy = true;

            try
            {
                using (var command = new RemoveActivatingOperation(this.licenseService, item.ActivationID))
                {
                    if (await this.messageProcessor.ProcessMessageAsync(command, CancellationToken.None) && this.ActivatingActivationIDs.Contains(item))
                    {
                        this.ActivatingActivationIDs.Remove(item);
                    }
                }
            }
            finally
            {
                this.IsBusy = false;
            }
        }

        private ActivatingActivationIDItemViewModel Create(ActivationID activationID)
        {
            return new ActivatingActivationIDItemViewModel(activationID, this);
        }

        private Boolean CanCreate()
        {
            // Null parts format as empty, so with nothing typed the string is four hyphens. With
            // parts AB, CD, EF, GH and IJ it is AB-CD-EF-GH-IJ, and Parse decides whether it is
            // valid. The pending count is read from the service on every check, not from the list.
            return ActivationID.Parse(String.Format(CreateActivateRequestViewModel.ActivationFormat, this.Text1, this.Text2, this.Text3, this.Text4, this.Text5)) &&
                this.licenseService.ActivatingActivationIds().Count() < CreateActivateRequestViewModel.MaximumRowCount;
        }

        private async Task OnCreateAsync()
        {
            this.CreateStatus = ControlStatus.Loading;

            var activationID = new ActivationID(String.Format(CreateActivateRequestViewModel.ActivationFormat, this.Text1, this.Text2, this.Text3, this.Text4, this.Text5));
            // Read before the request, so the rollback below cancels only an ID this call made
            // pending and leaves one the user already had.
            var alreadyActivated = this.licenseService.ActivatingActivationIds().Contains(activationID);

            using (var command = new ActivateRequest(this.licenseService, activationID))
            {
                var result = await this.messageProcessor.ProcessMessageAsync(command, CancellationToken.None);
                // On failure nothing is added to the list and no file is saved.
                if (result is false)
                {
                    this.CreateStatus = ControlStatus.Error;
                    return;
                }

                this.CreateStatus = ControlStatus.Success;

                var item = new ActivatingActivationIDItemViewModel(activationID, this);

                // Requesting an ID that is already listed keeps the existing row instead of adding
                // a duplicate.
                if (!this.ActivatingActivationIDs.Any(x => x.ActivationID == activationID))
                {
                    this.ActivatingActivationIDs.Add(item);
                }

                // SaveFile comes from the base class and receives the request data as a delegate,
                // the ID and host ID strings, and the ARI filter. A false result for a newly
                // pending ID sends RemoveActivatingOperation, so no new pending row is left behind
                // without a saved file.
                if (this.SaveFile(command.GetRequestData, activationID.ToString(), this.licenseService.HostId.ToString(), CreateActivateRequestViewModel.FileFilter) is false && alreadyActivated is false)
                {
                    using (var cancelCommand = new RemoveActivatingOperation(this.licenseService, item.ActivationID))
                    {
                        if (await this.messageProcessor.ProcessMessageAsync(cancelCommand, CancellationToken.None) is true)
                        {
                            if (this.ActivatingActivationIDs.Contains(item))
                            {
                                this.ActivatingActivationIDs.Remove(item);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Raises the property change, and re-evaluates CreateCommand only when the value really
        /// changed.
        /// </summary>
        private void SetTextsProperty(ref String field, String newValue, [CallerMemberName] String propertyName = null)
        {
            if (this.SetProperty(ref field, newValue, propertyName))
            {
                this.CreateCommand.NotifyCanExecuteChanged();
            }
        }

        #endregion Methods

        #region Fields

        private const String FileFilter = "Activate Request Information Files|*.ARI";
        /// <summary>
        /// Create is disabled once the service reports this many pending IDs.
        /// </summary>
        private const Int32 MaximumRowCount = 32;
        private const String ActivationFormat = "{0}-{1}-{2}-{3}-{4}";


        private readonly ObservableCollection<ActivatingActivationIDItemViewModel> activatingActivationIDs;
        private readonly AsyncRelayCommand createCommand;

        private ControlStatus createStatus;
        private Boolean isBusy;
        private ILicenseService licenseService;
        private IMessageProcessor messageProcessor;
        private String text1;
        private String text2;
        private String text3;
        private String text4;
        private String text5;

        #endregion Fields
    }
}
