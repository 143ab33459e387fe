/*
 * Supplies a read-only window title for binding, computed once per instance from
 * RuntimeLocations.Identifier.
 */
using AboutBox;
using CommunityToolkit.Mvvm.ComponentModel;
using JetBrains.Annotations;

namespace RENTEREN.LicenseManager.Desktop.Windows
{
    internal sealed class MainWindowViewModel : ObservableObject
    {
        [UsedImplicitly]
        public string Title { get; } = $"Þ License Manager {RuntimeLocations.Identifier}";
    }
}
