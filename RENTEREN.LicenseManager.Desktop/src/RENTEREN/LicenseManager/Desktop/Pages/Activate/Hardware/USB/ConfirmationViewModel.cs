/*
 * Holds one bindable confirmation flag, and setting it raises a change notification only when the
 * value differs.
 */
using System.Diagnostics.CodeAnalysis;
using App.Strings;
using CommunityToolkit.Mvvm.ComponentModel;

namespace RENTEREN.LicenseManager.Desktop.Pages.Activate.Hardware.USB;

[ExcludeFromCodeCoverage]
internal sealed class ConfirmationViewModel : ObservableObject
{
    private bool _isConfirmed;

    public bool IsConfirmed
    {
        get => _isConfirmed;
        set => SetProperty(ref _isConfirmed, value, StringTable.StringEntry271());
    }
}
