/*
 * Backs the software deactivation page. MenuItems lists the license service's licenses, OnSelect
 * records the chosen license in _selectedLicense and shows its activation ID, and
 * DeactivateCommand runs a deactivate operation for that license through the operation service.
 * The selection is the shared state that gates the command. Setting ActivationID to null also
 * clears the selection and resets the result display. After a successful deactivation, the
 * returned license's details and the current date are shown, and the menu is rebuilt from the
 * license service.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows.Input;
using JaldeMex.BrandIdentity.Common.Commands;
using RENTEREN.LicenseManager.Extensions;
using RENTEREN.LicenseManager.License.Models;
using RENTEREN.LicenseManager.Operations;
using RENTEREN.LicenseManager.Services;
using RENTEREN.LicenseManager.ViewModels;
using JaldeMex.BrandIdentity.Controls.StatusControl;
using RENTEREN.LicenseManager.License.Primitives;

namespace RENTEREN.LicenseManager.Pages.Deactivate.Software
{
    /// <summary>
    /// DeactivateSoftware のビューモデルを表現するクラス。
    /// </summary>
    internal sealed class DeactivateSoftwareViewModel : BindableBase, IMenuItemViewModel, IDisposable
    {
        #region プロパティ

        /// <summary>
        /// アクティベートされたライセンスのコレクションを取得する。
        /// </summary>
        public ObservableCollection<IMenuItemViewModel> MenuItems { get; } =
            new ObservableCollection<IMenuItemViewModel>();

        #endregion

        #region メソッド

        public DeactivateSoftwareViewModel(IServiceContainer container)
        {
            _container = container.NotNull();

            // Deactivate is enabled only while a license is selected; OnSelect sets the selection,
            // and a null ActivationID clears it.
            DeactivateCommand = new RelayCommand(async x => await OnDeactivateAsync(x),
                _ => _selectedLicense != null);
            SelectCommand = new RelayCommand(OnSelect);


            // The list comes from LicenseService.Licenses rather than from its data storage.
            foreach (IMenuItemViewModel item in _container.LicenseService.Licenses.ToDeactivateMenuItems(this))
            {
                MenuItems.Add(item);
            }
        }

        #endregion

        #region ICommandメンバ

        public string ActivationID
        {
            get => _activationID;
            set
            {
                // The new value is stored and announced before the reset. A null ID therefore both
                // empties the text and drops the selection, which disables DeactivateCommand and
                // clears the previous outcome; a non-null value leaves the selection untouched.
                SetProperty(ref _activationID, value);
                if (value == null)
                {
                    this._selectedLicense = null;
                    DeactivateResult = null;
                    DeactivateStatus = ControlStatus.Base;
                }
            }
        }

        public ICommand DeactivateCommand { get; }

        public string DeactivatedDate
        {
            get => _deactivatedDate;
            set => SetProperty(ref _deactivatedDate, value);
        }

        public bool? DeactivateResult
        {
            get => _deactivateResult;
            set => SetProperty(ref _deactivateResult, value);
        }

        public ControlStatus DeactivateStatus
        {
            get => _deactivateStatus;
            set => SetProperty(ref _deactivateStatus, value);
        }

        public string Header { get; }

        public bool IsEnabled { get; }

        public string Name
        {
            get => _name;
            set => SetProperty(ref _name, value);
        }

        public ICommand SelectCommand { get; }

        public string Tier
        {
            get => _tier;
            set => SetProperty(ref _tier, value);
        }

        public string Version
        {
            get => _version;
            set => SetProperty(ref _version, value);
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
        /// アクティベーションIDを取得、または設定する。
        /// </summary>
        private string _activationID;

        /// <summary>
        /// サービスコンテナのオブジェクトを取得、または設定する。
        /// </summary>
        private IServiceContainer _container;

        /// <summary>
        /// デアクティベート実行日を取得、または設定する。
        /// </summary>
        private string _deactivatedDate;

        /// <summary>
        /// デアクティベートの結果を取得、または設定する。
        /// </summary>
        private bool? _deactivateResult;

        /// <summary>
        /// デアクティベートの状態を取得、または設定する。
        /// </summary>
        private ControlStatus _deactivateStatus;

        /// <summary>
        /// Dispose() メソッドが呼び出されたかどうかを判断する
        /// </summary>
        private bool _disposedValue;

        /// <summary>
        /// ライセンス名を取得、または設定する。
        /// </summary>
        private string _name;

        /// <summary>
        /// 選択されたライセンスを取得、または設定する。
        /// </summary>
        private ILicense _selectedLicense;

        /// <summary>
        /// ティアを取得、または設定する。
        /// </summary>
        private string _tier;

        /// <summary>
        /// バージョンを取得、または設定する。
        /// </summary>
        private string _version;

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
        /// デアクティベートを実行する。
        /// </summary>
        /// <param name="parameter">未使用</param>
        private async Task OnDeactivateAsync(object parameter)
        {
            // The previous outcome is cleared, and the status shows processing while the operation
            // runs.
            DeactivateResult = null;
            DeactivateStatus = ControlStatus.Processing;

            // The command is offered only while a license is selected, and that selected license
            // is what is passed here.
            var operation = new LicenseDeactivateOperation(this._container.LicenseService, this._selectedLicense);
            bool isSuccess = await this._container.OperationService.ExecuteAsync(operation);
            if (isSuccess)
            {
                // Displayed details come from the license returned by the operation, not from the
                // selection.
                ILicense license = operation.License;
                Name = license.Name;
                Version = "V" + license.Version;
                // An empty tier is shown as "-".
                Tier = license.Tier != "" ? license.Tier : "-";
                // The deactivation date is the local current date in yyyy-MM-dd form, taken when
                // the operation returns.
                DeactivatedDate = DateTime.Now.ToString("yyyy-MM-dd");
                // The menu is rebuilt only on success, from whatever the license service lists
                // after the deactivation.
                MenuItems.Clear();

                foreach (var menuItem in this._container.LicenseService.Licenses.ToDeactivateMenuItems(this))
                {
                    MenuItems.Add(menuItem);
                }

                DeactivateStatus = ControlStatus.OK;
            }
            else
            {
                DeactivateStatus = ControlStatus.NG;
            }

            // Set after the status, so the result leaves null only once the outcome is shown.
            DeactivateResult = isSuccess;
        }

        /// <summary>
        /// ライセンス選択が変更された場合に実行される。
        /// </summary>
        /// <param name="selection">ライセンス</param>
        private void OnSelect(object selection)
        {
            // Any selection first clears the outcome and the selection, so a selection that is not
            // an ILicense leaves DeactivateCommand disabled.
            DeactivateResult = null;
            this._selectedLicense = null;
            if (selection is ILicense license)
            {
                _selectedLicense = license;
                // The selection is stored before ActivationID is assigned; the ID text comes from
                // the license's ActivationID.ToString().
                ActivationID = _selectedLicense.ActivationID.ToString();
                DeactivateStatus = ControlStatus.Base;
            }
        }

        #endregion
    }
}
