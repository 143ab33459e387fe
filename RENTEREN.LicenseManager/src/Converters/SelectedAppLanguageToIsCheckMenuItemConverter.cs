using System;
using System.Globalization;
using System.Windows.Data;

namespace RENTEREN.LicenseManager.Converters
{
	/// <summary>
	/// Takes the <see cref="CultureInfo"/> of the current UI and check against the passed in culture from the command parameter.
	/// </summary>
	internal sealed class SelectedAppLanguageToIsCheckMenuItemConverter : IMultiValueConverter
	{
		/// <summary>
		/// Expects two values: the current UI culture and the culture of the menu item; any other
		/// count leaves the item unchecked.
		/// </summary>
		public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
		{
			bool isChecked = false;
			if(values != null && values.Length == 2)
			{
				CultureInfo currentUiCulture = values[0] as CultureInfo;
				// Names are compared ordinally, so "en-US" and "en-us" do not match; a null second
				// value never matches.
				isChecked = currentUiCulture != null && string.Equals(currentUiCulture.Name, (values[1] as CultureInfo)?.Name, StringComparison.Ordinal);
			}
			return isChecked;
		}

		public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
		{
			throw new InvalidOperationException("ConvertBack");
		}
	}
}
