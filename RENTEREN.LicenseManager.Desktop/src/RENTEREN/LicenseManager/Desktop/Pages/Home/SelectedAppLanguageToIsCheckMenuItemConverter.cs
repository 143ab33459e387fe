/*
 * Produces a checked flag by comparing an entry's culture (the first value) with the app's
 * selected culture (the second value).
 */
using System;
using System.Globalization;
using System.Windows.Data;

using App.Strings;

namespace RENTEREN.LicenseManager.Desktop.Pages.Home
{
    internal sealed class SelectedAppLanguageToIsCheckMenuItemConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            var isChecked = false;

            // A null array, any count other than two, or a value that is not a CultureInfo yields
            // false. Names compare exactly, so de and de-DE do not match.
            if (values is not null && values.Length == 2)
            {
                isChecked = values[0] is CultureInfo resourceCulture
                    && values[1] is CultureInfo appCulture
                    && resourceCulture.Name == appCulture.Name;
            }

            return isChecked;
        }

        /// <inheritdoc />
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new InvalidOperationException(StringTable.StringEntry249());
        }
    }
}
