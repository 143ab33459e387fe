/*
 * Backs the license check page. The user either types an activation ID as five text parts or picks
 * a stored license from MenuItems. CheckCommand verifies the joined ID through the operation
 * service, and SaveCommand stores the license found by the last successful check. The five Text
 * properties are the shared input: CanCheck and OnCheckAsync read them, and OnSelect writes them.
 * The _license field is the hand-off between check and save, so a save uses whatever the most
 * recent check produced. CheckStatus and CheckResult drive the check display, while SaveStatus
 * reports the outcome of saving.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using JaldeMex.BrandIdentity.Common.Commands;
using JaldeMex.BrandIdentity.Common.Localization;
using JaldeMex.BrandIdentity.Controls.StatusControl;
using RENTEREN.LicenseManager.Extensions;
using RENTEREN.LicenseManager.License.Models;
using RENTEREN.LicenseManager.License.Primitives;
using RENTEREN.LicenseManager.Operations;
using RENTEREN.LicenseManager.Services;
using RENTEREN.LicenseManager.ViewModels;
using ActivationID = RENTEREN.LicenseManager.License.Primitives.ActivationID;

namespace RENTEREN.LicenseManager.Pages.Check
{
    /// <summary>
    /// Check のビューモデルを表現するクラス。
    /// </summary>
    internal sealed class CheckViewModel : BindableBase, IMenuItemViewModel, IDisposable
    {
        #region プロパティ

        /// <summary>
        /// アクティベートされたライセンスのコレクションを取得する。
        /// </summary>
        public ObservableCollection<IMenuItemViewModel> MenuItems { get; } =
            new ObservableCollection<IMenuItemViewModel>();

        #endregion

        #region メソッド

        /// <summary>
        /// Wires the three commands and fills MenuItems from the licenses in data storage, passing
        /// this view model to the menu item conversion.
        /// </summary>
        public CheckViewModel(IServiceContainer container)
        {
            _container = container.NotNull();
            // Save is offered only while fewer than 32 licenses are stored: with 31 stored the
            // command is enabled, with 32 it is disabled. The count is read again on each
            // CanExecute query.
            SaveCommand = new RelayCommand(async x => await OnSaveAsync(x),
                _ => _container.LicenseService.DataStorage.Licenses.Count() < 32);
            // CheckCommand is enabled only when the five text parts form an activation ID that the
            // ActivationID constructor accepts; see CanCheck.
            CheckCommand = new RelayCommand(async x => await OnCheckAsync(x), CanCheck);
            SelectCommand = new RelayCommand(OnSelect);

            // The menu is a snapshot of data storage taken here; OnSaveAsync rebuilds it the same
            // way after each save.
            foreach (IMenuItemViewModel item in _container.LicenseService.DataStorage.Licenses.ToActivateMenuItems(this))
            {
                MenuItems.Add(item);
            }
        }

        #endregion

        #region ICommandメンバ

        public ICommand CheckCommand { get; }

        /// <summary>
        /// Null means there is no outcome to show. OnCheckAsync sets it to true or false only after
        /// the status and license details are filled in.
        /// </summary>
        public bool? CheckResult
        {
            get => _checkResult;
            set => SetProperty(ref _checkResult, value);
        }

        public ControlStatus CheckStatus
        {
            get => _checkStatus;
            set => SetProperty(ref _checkStatus, value);
        }

        public string Header { get; }

        public bool IsEnabled { get; }

        public string Name
        {
            get => _name;
            set => SetProperty(ref _name, value);
        }

        public ICommand SaveCommand { get; }

        public ControlStatus SaveStatus
        {
            get => _saveStatus;
            set => SetProperty(ref _saveStatus, value);
        }

        public ICommand SelectCommand { get; }

        public string Status
        {
            get => _status;
            set => SetProperty(ref _status, value);
        }

        /// <summary>
        /// Text1 to Text5 hold the five hyphen-separated parts of the activation ID. CanCheck and
        /// OnCheckAsync join them with '-', and OnSelect fills them by splitting a stored ID.
        /// </summary>
        public string Text1
        {
            get => _text1;
            set => SetProperty(ref _text1, value);
        }

        public string Text2
        {
            get => _text2;
            set => SetProperty(ref _text2, value);
        }

        public string Text3
        {
            get => _text3;
            set => SetProperty(ref _text3, value);
        }

        public string Text4
        {
            get => _text4;
            set => SetProperty(ref _text4, value);
        }

        public string Text5
        {
            get => _text5;
            set => SetProperty(ref _text5, value);
        }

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

        public string Volume
        {
            get => _volume;
            set => SetProperty(ref _volume, value);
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
        /// アクティベーションIDチェックの結果を取得、または設定する。
        /// </summary>
        private bool? _checkResult;

        /// <summary>
        /// アクティベーションIDチェックの状態を取得、または設定する。
        /// </summary>
        private ControlStatus _checkStatus;

        /// <summary>
        /// サービスコンテナのオブジェクトを取得、または設定する。
        /// </summary>
        private IServiceContainer _container;

        /// <summary>
        /// Dispose() メソッドが呼び出されたかどうかを判断する
        /// </summary>
        private bool _disposedValue;

        /// <summary>
        /// ライセンスを取得、または設定する。
        /// </summary>
        private ILicense _license;

        /// <summary>
        /// ライセンス名を取得、または設定する。
        /// </summary>
        private string _name;

        /// <summary>
        /// 保存の状態を取得、または設定する。
        /// </summary>
        private ControlStatus _saveStatus;

        /// <summary>
        /// 状態を取得、または設定する。
        /// </summary>
        private string _status;

        /// <summary>
        /// アクティベーションIDテキスト１を取得、または設定する。
        /// </summary>
        private string _text1;

        /// <summary>
        /// アクティベーションIDテキスト２を取得、または設定する。
        /// </summary>
        private string _text2;

        /// <summary>
        /// アクティベーションIDテキスト３を取得、または設定する。
        /// </summary>
        private string _text3;

        /// <summary>
        /// アクティベーションIDテキスト４を取得、または設定する。
        /// </summary>
        private string _text4;

        /// <summary>
        /// アクティベーションIDテキスト５を取得、または設定する。
        /// </summary>
        private string _text5;

        /// <summary>
        /// ティアを取得、または設定する。
        /// </summary>
        private string _tier;

        /// <summary>
        /// バージョンを取得、または設定する。
        /// </summary>
        private string _version;

        /// <summary>
        /// ボリュームを取得、または設定する。
        /// </summary>
        private string _volume;

        /// <summary>
        /// アクティベーションIDチェックボタンCanExecuteの実行を行う。
        /// </summary>
        /// <param name="parameter">未使用</param>
        /// <returns>　true : 実行可能</returns>
        private bool CanCheck(object parameter)
        {
            // Validity is decided by whether the ActivationID constructor accepts the joined text.
            // For example, Text1 "ABCD" with the rest empty gives "ABCD----". A null, out-of-range
            // or format exception counts as invalid; any other exception type propagates out of
            // CanExecute.
            bool can = false;
            try
            {
                _ = new ActivationID(Text1 + "-" + Text2 + "-" + Text3 + "-" + Text4 + "-" + Text5);
                can = true;
            }
            catch (ArgumentNullException)
            {
            }
            catch (ArgumentOutOfRangeException)
            {
            }
            catch (FormatException)
            {
            }

            // Each time CanExecute is evaluated with invalid input, this side effect clears a
            // previous check result and returns the status display to Base, so an earlier result
            // is not shown next to an ID that no longer parses.
            if (can == false)
            {
                CheckResult = null;
                CheckStatus = ControlStatus.Base;
            }

            return can;
        }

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
        /// アクティベーションIDチェックを実行する。
        /// </summary>
        /// <param name="parameter">未使用</param>
        private async Task OnCheckAsync(object parameter)
        {
            // Clearing _license before the operation means a failed check leaves nothing from an
            // earlier success for a later save to pick up.
            CheckStatus = ControlStatus.Processing;
            CheckResult = null;
            _license = null;

           // The ID is built from the five parts in the same way that CanCheck validates them.
           var operation = new LicenseCheckOperation(this._container.LicenseService,
                new ActivationID(Text1 + "-" + Text2 + "-" + Text3 + "-" + Text4 + "-" + Text5));
            bool isSuccess = await this._container.OperationService.ExecuteAsync(operation);
            if (isSuccess)
            {
                // On success the checked license is kept for SaveCommand, and its fields are
                // copied to the display properties.
                _license = operation.License;
                Name = _license.Name;
                Version = "V" + _license.Version;
                // An empty tier is shown as "-"; a non-empty tier is shown as is.
                Tier = _license.Tier != "" ? _license.Tier : "-";
                Volume = string.Format("{0}", _license.Volume);

                // Status reads available over total followed by a localized label, e.g. Available
                // 3 and Volume 10 give "3 / 10 " plus the String36 text.
                Status = string.Format("{0} / {1} {2}", _license.Available, _license.Volume,
                    LocalizationManager.Instance.Localize("String36"));
                CheckStatus = ControlStatus.OK;
            }
            else
            {
                CheckStatus = ControlStatus.NG;
            }

            // Set last, after CheckStatus, so the result leaves null only once the outcome and
            // details are in place.
            CheckResult = isSuccess;
        }

        /// <summary>
        /// 保存を実行する。
        /// </summary>
        /// <param name="parameter">未使用</param>
        private async Task OnSaveAsync(object parameter)
        {
           // Saves the license captured by the most recent successful check, not one derived from
           // the current text fields.
           var operation = new LicenseSaveOperation(this._container.LicenseService, this._license);
            bool isSuccess = await this._container.OperationService.ExecuteAsync(operation);
            // The menu is rebuilt from data storage whether or not the save succeeded, so it
            // mirrors what storage holds after the attempt.
            MenuItems.Clear();
            foreach (IMenuItemViewModel item in _container.LicenseService.DataStorage.Licenses.ToActivateMenuItems(
                this))
            {
                MenuItems.Add(item);
            }

            SaveStatus = isSuccess
                ? ControlStatus.OK
                : ControlStatus.NG;
        }

        /// <summary>
        /// ライセンス選択が変更された場合に実行される。
        /// </summary>
        /// <param name="selection">ライセンス</param>
        private void OnSelect(object selection)
        {
            // Any selection first clears the previous check outcome, since the displayed ID may
            // change.
            CheckResult = null;
            CheckStatus = ControlStatus.Base;
            // A selection that is not an ILicense leaves the text parts as they were.
            if (selection is ILicense license)
            {
                // The stored ID string is split on '-'. ElementAtOrDefault yields null for missing
                // parts, so an ID with three parts leaves Text4 and Text5 null, and any parts
                // beyond the fifth are dropped.
                var parts = license.ActivationID.Clone().Value.Split('-');
                this.Text1 = parts.ElementAtOrDefault(0);
                this.Text2 = parts.ElementAtOrDefault(1);
                this.Text3 = parts.ElementAtOrDefault(2);
                this.Text4 = parts.ElementAtOrDefault(3);
                this.Text5 = parts.ElementAtOrDefault(4);
            }
        }

        #endregion
    }
}
