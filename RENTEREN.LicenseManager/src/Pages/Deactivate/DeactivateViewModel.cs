/*
 * Deactivation page view model deriving from BindableBase; it has no members besides a constructor
 * that receives a service container.
 */
using RENTEREN.LicenseManager.Services;
using RENTEREN.LicenseManager.ViewModels;

namespace RENTEREN.LicenseManager.Pages.Deactivate
{
    /// <summary>
    /// Deactivate のビューモデルを表現するクラス。
    /// </summary>
    internal sealed class DeactivateViewModel : BindableBase
    {
        #region メソッド

        public DeactivateViewModel(IServiceContainer container)
        {
        }
        
        #endregion
    }
}
