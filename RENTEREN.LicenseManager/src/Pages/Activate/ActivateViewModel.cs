/*
 * Activation page view model deriving from BindableBase; it declares no members beyond a
 * constructor that receives a service container.
 */
using RENTEREN.LicenseManager.Services;
using RENTEREN.LicenseManager.ViewModels;

namespace RENTEREN.LicenseManager.Pages.Activate
{
    /// <summary>
    /// Activate のビューモデルを表現するクラス。
    /// </summary>
    internal sealed class ActivateViewModel : BindableBase
    {
        #region メソッド

        public ActivateViewModel(IServiceContainer container)
        {
        }
        
        #endregion
    }
}
