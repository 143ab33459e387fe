/*
 * Represents one USB device in the activation list. Picking a license in MenuItems calls
 * Handle(ILicenseInfo), which stores the license, checks its part number and notifies the node
 * handler. Handle(CancellationToken) then runs a UsbActivation for that license through the
 * message processor. It moves Status to in-progress and then to success or failure, and on success
 * it records a license file name. The delete command steps through request, delete and cancel, and
 * removal goes through the handler.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using AboutBox;
using App.Licensing;
using App.Strings;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using RENTEREN.LicenseManager.Desktop.Pages.Common;
using RENTEREN.LicenseManager.Licensing;
using RENTEREN.LicenseManager.Licensing.DataTypes;
using RENTEREN.LicenseManager.Licensing.Validation;

namespace RENTEREN.LicenseManager.Desktop.Pages.Activate.Hardware.USB;

using System.ComponentModel;
using JaldeMex.BrandIdentity.Controls.StatusControl;

internal sealed class USBExternalNode : ObservableObject, IUSBExternalNode, IHandler<ILicenseInfo>, IDataErrorInfo, IDisposable
{
    /// <summary>
    /// Maps a binding column name to its error text for IDataErrorInfo; HasError stays true while
    /// any entry is left.
    /// </summary>
    private readonly IDictionary<string, string> _errors = new Dictionary<string, string>();

    private readonly ObservableCollection<IMenuItemViewModel> _menuItems = new();

    private readonly RelayCommand<object> _deleteCommand;

    private readonly HostID _deviceID;

    private ILicenseService _licenseService;

    private ILicenseBase _licenseBase;

    private IMessageProcessor _messageProcessor;

    private IUsbNodeHandler _nodeHandler;

    private IEnumerable<PartNumber> _partNumbers;

    private ControlStatus _deleteStatus;

    private ControlStatus _status;

    private IDataSender _dataSender;

    public USBExternalNode(
        ILicenseService licenseService,
        IMessageProcessor messageProcessor,
        IUsbNodeHandler nodeHandler,
        HostID deviceID,
        IEnumerable<PartNumber> partNumbers,
        IDataSender dataSender)
    {
        _licenseService = Validator.ThrowIfNull(licenseService, StringTable.StringEntry9());
        _messageProcessor = Validator.ThrowIfNull(messageProcessor, StringTable.StringEntry9());
        _nodeHandler = Validator.ThrowIfNull(nodeHandler, StringTable.StringEntry9());
        _deviceID = Validator.ThrowIfNull(deviceID, StringTable.StringEntry9());
        _partNumbers = Validator.ThrowIfNull(partNumbers, StringTable.StringEntry9());
        _dataSender = Validator.ThrowIfNull(dataSender, StringTable.StringEntry9());

        _deleteCommand = new RelayCommand<object>(Delete);

        UpdateMenuItems();
        // The node starts out invalid until a license with a matching part number is chosen; the
        // key and the message are the same string-table entry, and Validate removes or restores
        // this key.
        _errors[StringTable.StringEntry71()] = StringTable.StringEntry71();
    }

    public ActivationID ActivationID => _licenseBase?.ActivationID;

    public RelayCommand<object> DeleteCommand => _deleteCommand;

    public ControlStatus DeleteStatus
    {
        get => _deleteStatus;
        set => SetProperty(ref _deleteStatus, value, StringTable.StringEntry401());
    }

    public HostID DeviceID => _deviceID;

    public string Error => string.Empty;

    public bool HasError => _errors.Any();

    public string LicenseFile
    {
        get;
        private set;
    }

    public ObservableCollection<IMenuItemViewModel> MenuItems => _menuItems;

    public ControlStatus Status
    {
        get => _status;
        set => SetProperty(ref _status, value, StringTable.StringEntry48());
    }

    /// <summary>
    /// Unknown column names give an empty string, which WPF binding treats as no error.
    /// </summary>
    public string this[string columnName] => _errors.ContainsKey(columnName)
        ? _errors[columnName]
        : string.Empty;

    public async Task Handle(CancellationToken cancellationToken = default)
    {
        // A license has to be selected first; without one this throws before Status changes.
        Validator.ThrowIfNull(_licenseBase, StringTable.StringEntry9());

        Status = ControlStatus.InProgress;

        using UsbActivation activate = new UsbActivation(
            _licenseService,
            DeviceID,
            new List<ActivationID>
            {
                _licenseBase.ActivationID
            },
            _dataSender);

        // The processor's bool result decides the final status, and the activation object is
        // disposed only after the status and file name are set.
        var result = await _messageProcessor.ProcessMessageAsync(activate, cancellationToken);
        if (result)
        {
            Status = ControlStatus.Success;
            // The file name is built as a string-table prefix, then the device ID, then a
            // string-table suffix.
            LicenseFile = $"{StringTable.StringEntry482()}{DeviceID}{StringTable.StringEntry425()}";
        }
        else
        {
            Status = ControlStatus.Failure;
            LicenseFile = null;
        }

        OnPropertyChanged(StringTable.StringEntry118());
    }

    public void Dispose()
    {
        // Only the selected license is cleared, so ActivationID returns null afterwards.
        _licenseBase = null;
    }

    public void Handle(ILicenseInfo value)
    {
        _licenseBase = Validator.ThrowIfNull(value, StringTable.StringEntry9());
        Validate();
        // The property name raised here is the same key used in _errors, so bindings on that
        // column re-read their error state.
        OnPropertyChanged(StringTable.StringEntry71());
    }

    private void Delete(object parameter)
    {
        // The parameter must be a boxed DeleteRequestType. Any other type throws on the cast.
        switch ((DeleteRequestType)parameter)
        {
            case DeleteRequestType.Request:
                DeleteStatus = ControlStatus.InProgress;
                break;
            // Removal goes through the handler, and DeleteStatus is left unchanged.
            case DeleteRequestType.Delete:
                _nodeHandler.Remove(this);
                break;
            case DeleteRequestType.Cancel:
            default:
                DeleteStatus = ControlStatus.None;
                break;
        }
    }

    private void UpdateMenuItems()
    {
        MenuItems.Clear();
        // The cast hands this node to the menu items, so choosing one calls back into
        // Handle(ILicenseInfo).
        foreach (var item in LicenseMenuBuilder.BuildAvailableMenuItems(_licenseService.LicenseInfos(), (IHandler<ILicenseInfo>)this))
        {
            MenuItems.Add(item);
        }
    }

    private void Validate()
    {
        // The license is valid when its part number starts with any of the allowed values: with an
        // allowed value "AB", part number "AB-100" passes and "XAB" fails. An empty list always
        // fails.
        if (_partNumbers.Any(PartNumberPredicate))
        {
            if (_errors.ContainsKey(StringTable.StringEntry71()))
            {
                _errors.Remove(StringTable.StringEntry71());
            }
        }
        else
        {
            _errors[StringTable.StringEntry71()] = StringTable.StringEntry71();
        }

        // The handler is notified on both outcomes so it can re-evaluate the node.
        _nodeHandler.NodeChanged();
    }

    /// <summary>
    /// Dereferences _licenseBase, so it relies on Validate being called only after a license is
    /// stored.
    /// </summary>
    private bool PartNumberPredicate(PartNumber x) => _licenseBase.PartNumber.Value.StartsWith(x.Value);
}
