/*
 * Lets the user pick a response file, keeps its bytes, and hands them to a
 * LoadDeactivateResponseOperation that the message processor runs when the deactivate command
 * fires. A file must be chosen first, because the deactivate command is enabled only once a path
 * is stored. DeactivateStatus goes to Busy and then to Success or Error. Its setter re-evaluates
 * the file-select command, so a new file cannot be chosen while an operation is running.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using AboutBox;
using App.Licensing;
using App.Strings;
using CommunityToolkit.Mvvm.Input;
using JaldeMex.BrandIdentity.Controls.StatusControl;
using RENTEREN.LicenseManager.Desktop.Pages.Common;
using RENTEREN.LicenseManager.Desktop.Properties;
using RENTEREN.LicenseManager.Licensing.Validation;

namespace RENTEREN.LicenseManager.Desktop.Pages.Deactivate.Offline.LoadResponse
{
	internal sealed class LoadDeactivateResponseViewModel : OfflinePageViewModel, IDisposable
	{
		private ControlStatus deactivateStatus;

		private ILicenseService licenseService;

		private IMessageProcessor messageProcessor;

		/// <summary>
		/// Bytes of the last file read successfully. SelectFile sets them together with
		/// selectedFilePath, so a non-empty path means data was loaded.
		/// </summary>
		private byte[] responseData;

		private string selectedFilePath;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly AsyncRelayCommand deactivateCommand;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly RelayCommand fileSelectCommand;

		public AsyncRelayCommand DeactivateCommand => deactivateCommand;

		public ControlStatus DeactivateStatus
		{
			get
			{
				return deactivateStatus;
			}
			set
			{
				// SetProperty returns true only when the value actually changed, so the
				// file-select command is re-evaluated only on real status transitions.
				if (SetProperty(ref deactivateStatus, value, "DeactivateStatus"))
				{
					fileSelectCommand.NotifyCanExecuteChanged();
				}
			}
		}

		public RelayCommand FileSelectCommand => fileSelectCommand;

		public string SelectedFilePath
		{
			get
			{
				return selectedFilePath;
			}
			set
			{
				SetProperty(ref selectedFilePath, value, "SelectedFilePath");
			}
		}

		public LoadDeactivateResponseViewModel(ILicenseService licenseService, IMessageProcessor messageProcessor)
			: base(licenseService, messageProcessor, new FileDialogService())
		{
			this.licenseService = Validator.ThrowIfNull(licenseService, "licenseService");
			this.messageProcessor = Validator.ThrowIfNull(messageProcessor, "messageProcessor");
			fileSelectCommand = new RelayCommand(SelectFile, CanSelectFile);
			deactivateCommand = new AsyncRelayCommand(DeactivateAsync, CanDeactivate);
		}

		public void Dispose()
		{
			licenseService = null;
			messageProcessor = null;
		}

		/// <summary>
		/// Only the path is tested; SelectFile sets the path and the data only after the file's data
		/// was read as non-null.
		/// </summary>
		private bool CanDeactivate()
		{
			return !string.IsNullOrEmpty(selectedFilePath);
		}

		private async Task DeactivateAsync()
		{
			DeactivateStatus = ControlStatus.Busy;
			using (LoadDeactivateResponseOperation operation = new LoadDeactivateResponseOperation(licenseService, responseData))
			{
				// The default token means the operation cannot be cancelled from this page; its
				// result alone decides Success or Error.
				if (await messageProcessor.ProcessMessageAsync(operation, default(CancellationToken)))
				{
					DeactivateStatus = ControlStatus.Success;
				}
				else
				{
					DeactivateStatus = ControlStatus.Error;
				}
			}
		}

		[ExcludeFromCodeCoverage]
		private void SelectFile()
		{
			// The filter uses the dialog's "description|pattern" form. A null or empty result
			// leaves the previous selection and data untouched.
			string path = ChooseFile("Deactivate Answer Information Files|*.DAI");
			if (!string.IsNullOrEmpty(path))
			{
				byte[] data = LoadFile(path);
				// A null result is treated as an invalid file: the error box uses the Hand icon,
				// and the text falls back to a string-table entry when the resource is null.
				if (data != null)
				{
					responseData = data;
					SelectedFilePath = path;
					// Clearing the status drops any Success or Error shown for a previously loaded
					// file.
					DeactivateStatus = ControlStatus.None;
					// CanDeactivate depends on the path, so the command is refreshed after the
					// path is stored.
					DeactivateCommand.NotifyCanExecuteChanged();
				}
				else
				{
					MessageBox.Show(Resources.InvalidInformationFile ?? StringTable.StringEntry9(), null, MessageBoxButton.OK, MessageBoxImage.Hand);
				}
			}
		}

		private bool CanSelectFile()
		{
			return DeactivateStatus != ControlStatus.Busy;
		}
	}
}
