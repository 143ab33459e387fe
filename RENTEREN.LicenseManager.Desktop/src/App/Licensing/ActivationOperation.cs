/*
 * Wraps one license activation so a message processor can run it and report the outcome.
 * ConfirmAsync asks the license service to activate the stored activation ID and keeps the
 * returned license. It then chooses a success or failure message ID depending on whether a license
 * came back, and builds the message text from that ID. Dispose drops both references, so
 * ConfirmAsync has to run before Dispose.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using AboutBox;
using App.Strings;
using RENTEREN.LicenseManager.Licensing;
using RENTEREN.LicenseManager.Licensing.DataTypes;
using RENTEREN.LicenseManager.Licensing.Validation;

namespace App.Licensing;

internal sealed class ActivationOperation : IMessageSource, IDisposable
{
    private ActivationID _activationID;

    private ILicenseService _licenseService;

    public ActivationOperation(ILicenseService licenseService, ActivationID activationID)
    {
        _licenseService = Validator.ThrowIfNull(licenseService, StringTable.StringEntry3());
        _activationID = Validator.ThrowIfNull(activationID, StringTable.StringEntry427());
    }

    public OperationMessages.MessageID MessageId { get; private set; }

    public ILicense GetLicense { get; private set; }

    public string Text { get; private set; }

    public void Dispose()
    {
        _licenseService = null;
        _activationID = null;
    }

    public async Task<bool> ConfirmAsync(CancellationToken cancellationToken = default)
    {
        GetLicense = await _licenseService.Activate(_activationID);

        if (GetLicense is not null)
        {
            MessageId = OperationMessages.MessageID.ActivateOperationSuccess;
        }
        else
        {
            MessageId = OperationMessages.MessageID.ActivateOperationFailed;
        }

        // The message template gets the activation ID as argument 0 and the service's host ID as
        // argument 1; a null license picks the failure text and does not throw.
        Text = string.Format(OperationMessages.MessageTexts[MessageId], _activationID.ToString(), _licenseService.HostId);
        return GetLicense is not null;
    }
}
