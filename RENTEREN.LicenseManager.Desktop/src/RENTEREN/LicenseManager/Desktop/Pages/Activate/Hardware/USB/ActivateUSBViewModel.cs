/*
 * Drives USB activation in three steps. The user picks a folder, and each top-level file whose
 * name parses as a host ID is read as a JSON header; the file becomes a node only if its SHA-256
 * checksum matches, and at most 50 nodes are loaded. Activation then runs every node's Handle at
 * once under one shared cancellation source and sets the page status from their results. Nodes
 * call back through IUsbNodeHandler to remove themselves or to report changes, which re-evaluates
 * whether activation may start. The private items list and the bound ExternalNodes collection are
 * kept in step, and ClearItems disposes the nodes before dropping them.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;

using AboutBox;

using App.Licensing;

using CommunityToolkit.Mvvm.Input;

using JaldeMex.BrandIdentity.Controls.StatusControl;

using RENTEREN.LicenseManager.Desktop.Pages.Common;
using RENTEREN.LicenseManager.Licensing.DataTypes;
using RENTEREN.LicenseManager.Licensing.Validation;

namespace RENTEREN.LicenseManager.Desktop.Pages.Activate.Hardware.USB
{
    internal sealed class ActivateUSBViewModel :
        PageViewModel,
        IUsbNodeHandler,
        IDisposable
    {
        #region Constructors

        /// <summary>
        /// Both the folder and activate commands take a can-execute check that reads other state.
        /// For that reason the setters and node callbacks below call NotifyCanExecuteChanged, so
        /// the buttons follow that state.
        /// </summary>
        public ActivateUSBViewModel(ILicenseService licenseService, IMessageProcessor messageProcessor) :
            base(licenseService, messageProcessor)
        {
            this.licenseService = Validator.ThrowIfNull(licenseService, nameof(licenseService));
            this.messageProcessor = Validator.ThrowIfNull(messageProcessor, nameof(messageProcessor));
            this.folderSelectCommand = new RelayCommand(this.OnFolderSelect, this.CanSelectFolder);
            this.activateCommand = new AsyncRelayCommand(this.OnActivateAsync, this.CanActivate);
            this.activateCancelCommand = new RelayCommand(this.OnCancelActivate);
        }

        #endregion Constructors

        #region Properties

        public RelayCommand ActivateCancelCommand
        {
            get
            {
                return this.activateCancelCommand;
            }
        }

        public AsyncRelayCommand ActivateCommand
        {
            get
            {
                return this.activateCommand;
            }
        }

        public ObservableCollection<IUSBExternalNode> ExternalNodes
        {
            get
            {
                return this.externalNodes;
            }
        }

        public RelayCommand FolderSelectCommand
        {
            get
            {
                return this.folderSelectCommand;
            }
        }

        public Boolean IsOverwrite
        {
            get
            {
                return this.isOverwrite;
            }
            set
            {
                // Activation also requires this flag, so a change re-evaluates the activate
                // command.
                if (this.SetProperty(ref this.isOverwrite, value))
                {
                    this.ActivateCommand.NotifyCanExecuteChanged();
                }
            }
        }

        public ControlStatus Status
        {
            get
            {
                return this.status;
            }
            set
            {
                // Folder selection is blocked while Status is Loading, so each status change
                // re-evaluates the folder command.
                if (this.SetProperty(ref this.status, value))
                {
                    this.FolderSelectCommand.NotifyCanExecuteChanged();
                }
            }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Disposes every node and empties both collections.
        /// </summary>
        public void Dispose()
        {
            this.ClearItems();
        }

        /// <summary>
        /// Called by a node through IUsbNodeHandler. Removing the last node disables activation,
        /// because CanActivate needs at least one item.
        /// </summary>
        public void Remove(IUSBExternalNode item)
        {
            this.items.Remove(item);
            this.ExternalNodes.Remove(item);
            this.ActivateCommand.NotifyCanExecuteChanged();
        }

        /// <summary>
        /// Called by a node when its state changes, so a change in a node's HasError flag reaches
        /// the activate button.
        /// </summary>
        public void NodeChanged()
        {
            this.ActivateCommand.NotifyCanExecuteChanged();
        }

        /// <summary>
        /// Every add and remove goes to both the private list and the bound collection, which keeps
        /// them in step.
        /// </summary>
        private void AddItem(IUSBExternalNode item)
        {
            this.items.Add(item);
            this.ExternalNodes.Add(item);
        }

        private async Task OnActivateAsync()
        {
            // Setting Loading disables folder selection until the run ends.
            this.Status = ControlStatus.Loading;

            // The source is stored in the field before any node starts, so the cancel command can
            // reach it; the field is cleared once the nodes have finished and the source is
            // disposed when this method returns.
            using var source = this.cancellationTokenSource = new CancellationTokenSource();

            // All nodes run concurrently, and the await ends once every one has finished.
            await Task.WhenAll(this.ExternalNodes.Select(this.ActivateAsync));
            this.cancellationTokenSource = null;

            // A single node that is not Success, whether Error or any other state, turns the page
            // status to Error.
            if (this.ExternalNodes.All(x => x.Status is ControlStatus.Success))
            {
                this.Status = ControlStatus.Success;
            }
            else
            {
                this.Status = ControlStatus.Error;
            }
        }

        private void OnCancelActivate()
        {
            // Outside an activation run the source is null, so the cancel does nothing.
            this.cancellationTokenSource?.Cancel();
        }

        /// <summary>
        /// A confirmed selection disposes the previous nodes before loading the new folder.
        /// Cancelling the dialog leaves the current nodes in place.
        /// </summary>
        private void OnFolderSelect()
        {
            var dialog = new System.Windows.Forms.FolderBrowserDialog()
            {
                ShowNewFolderButton = false,
            };

            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                this.ClearItems();
                this.AddItems(new DirectoryInfo(dialog.SelectedPath));
                this.ActivateCommand.NotifyCanExecuteChanged();
            }
        }

        private void ClearItems()
        {
            foreach (var item in this.items)
            {
                item.Dispose();
            }

            this.items.Clear();
            this.ExternalNodes.Clear();
        }

        /// <summary>
        /// Returns null instead of throwing for any unusable file. Invalid JSON, a missing key, a
        /// part number value that is not an array, or an I/O error all end in the catch.
        /// </summary>
        private IUSBExternalNode CreateItem(ILicenseService licenseService, IMessageProcessor messageProcessor, FileInfo fileInfo)
        {
            IUSBExternalNode item = null;

            try
            {
                using var stream = new FileStream(fileInfo.FullName, FileMode.Open, FileAccess.Read);
                var header = JsonNode.Parse(stream);

                var hostID = new HostID(header[Constants.HostID].GetValue<String>());
                var partNumbers = (header[Constants.PartNumber] as JsonArray).Select(x => new PartNumber(x.GetValue<String>()));
                var createdAt = header[Constants.CreatedAt].GetValue<String>();
                var checksum = header[Constants.Checksum].GetValue<String>();

                // The host ID inside the header must equal the file name without its extension;
                // otherwise item stays null and null is returned.
                if (hostID.Value == Path.GetFileNameWithoutExtension(fileInfo.FullName))
                {
                    using var sha256 = SHA256.Create();
                    // The hashed text joins the host ID, every part number and createdAt with
                    // DelimiterV2. With host H, parts P1 and P2 and time T, the order is H, P1,
                    // P2, T, with the delimiter between each pair. An empty part list makes
                    // Aggregate throw, which the catch turns into null.
                    var source = hostID.Value + Constants.DelimiterV2 + partNumbers.Select(x => x.Value).Aggregate((a, b) => a + Constants.DelimiterV2 + b) + Constants.DelimiterV2 + createdAt;

                    var sourceBinary = Encoding.UTF8.GetBytes(source);
                    var hashBytes = sha256.ComputeHash(sourceBinary);
                    // Each byte becomes two lowercase hex digits, giving 64 characters. The
                    // compare ignores case, so an uppercase checksum in the file still matches.
                    var hashString = hashBytes.Select(x => x.ToString("x2")).Aggregate((a, b) => a + b);

                    if (String.Compare(checksum, hashString, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        // The node writes to a file named after the host ID with
                        // ActivateUsbFileExtension in the same folder, and it gets this view model
                        // as its handler.
                        item = new USBExternalNode(licenseService, messageProcessor, this, hostID,
                            partNumbers, new FileWriter(Path.Combine(fileInfo.DirectoryName, hostID.Value + Constants.ActivateUsbFileExtension)));
                    }
                }

                return item;
            }
            catch
            {
                return null;
            }
        }

        private void AddItems(DirectoryInfo directoryInfo)
        {
            // Only top-level files matching FileSearchPattern whose base name passes HostID.Parse
            // are considered. The query is lazy, so CreateItem runs for a file only when the loop
            // pulls it, and files after the 50th accepted node are never opened.
            var items = from file in directoryInfo.GetFiles(Constants.FileSearchPattern, SearchOption.TopDirectoryOnly)
                        where HostID.Parse(Path.GetFileNameWithoutExtension(file.Name))
                        select this.CreateItem(this.licenseService, this.messageProcessor, file);

            foreach (var item in items)
            {
                // Rejected files yield null and do not count toward the limit.
                if (item is null) continue;

                this.AddItem(item);

                // The cap counts the items list, which ClearItems emptied just before, so each
                // folder loads at most 50 nodes.
                if (this.items.Count >= 50)
                {
                    break;
                }
            }
        }

        private Boolean CanActivate()
        {
            // Activation needs the overwrite flag set, at least one node, and no node reporting
            // HasError.
            return this.IsOverwrite && this.items.Any() && this.items.All(x => x.HasError is false);
        }

        private Boolean CanSelectFolder()
        {
            return this.Status is not ControlStatus.Loading;
        }

        /// <summary>
        /// Relies on the source created in OnActivateAsync; called before that, the field is null.
        /// </summary>
        private Task ActivateAsync(IUSBExternalNode item) => item.Handle(this.cancellationTokenSource.Token);

        #endregion Methods

        #region Fields

        /// <summary>
        /// Private copy of the nodes, used by the can-activate check and by disposal; ExternalNodes
        /// is the copy the view binds to.
        /// </summary>
        private readonly IList<IUSBExternalNode> items = new List<IUSBExternalNode>();
        private readonly RelayCommand activateCancelCommand;
        private readonly AsyncRelayCommand activateCommand;
        private readonly ObservableCollection<IUSBExternalNode> externalNodes = new ObservableCollection<IUSBExternalNode>();
        private readonly RelayCommand folderSelectCommand;

        /// <summary>
        /// Non-null only while OnActivateAsync is awaiting the nodes.
        /// </summary>
        private CancellationTokenSource cancellationTokenSource;
        private Boolean isOverwrite;
        private ILicenseService licenseService;
        private IMessageProcessor messageProcessor;
        private ControlStatus status;

        #endregion Fields
    }
}
