/*
 * Commits pending license changes through an injected service and records the outcome as a message
 * ID and formatted text, which callers read afterwards through the message-source properties.
 */
using AboutBox;
using App.Strings;
using RENTEREN.LicenseManager.Licensing.Validation;
using System;
using System.Threading;
using System.Threading.Tasks;
namespace App.Licensing
{
  internal sealed class LicenseSynchronizer : IMessageSource, IDisposable
  {
    private ILicenseService licenseService;

    public LicenseSynchronizer(ILicenseService licenseService) => this.licenseService = Validator.ThrowIfNull<ILicenseService>(licenseService, StringTable.StringEntry3());

    public OperationMessages.MessageID MessageId { get; private set; }

    public string Text { get; private set; }

    public void Dispose() => this.licenseService = (ILicenseService) null;

    /// <summary>
    /// MessageId and Text are set only after CommitChanges returns. An exception from it propagates
    /// and leaves both unchanged, and once Dispose has nulled the service this call fails.
    /// </summary>
    public async Task<bool> ConfirmAsync(CancellationToken cancellationToken = default (CancellationToken))
    {
      bool flag = await this.licenseService.CommitChanges();
      if (flag)
        this.MessageId = OperationMessages.MessageID.SynchronizeOperationSuccess;
      else
        this.MessageId = OperationMessages.MessageID.SynchronizeOperationFailed;
      this.Text = string.Format(OperationMessages.MessageTexts[this.MessageId], (object) this.licenseService.HostId);
      return flag;
    }
  }
}
