/*
 * Maps a ControlStatus to an enabled flag for WPF bindings. Busy gives false; any other status,
 * null, or a value of another type gives true.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using JaldeMex.BrandIdentity.Controls.StatusControl;

namespace RENTEREN.LicenseManager.Converters
{
	internal sealed class BusyStatusToBooleanConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			bool isEnabled = true;

			if (value is ControlStatus)
			{
				ControlStatus status = (ControlStatus)value;
				isEnabled = status != ControlStatus.Busy;
			}

			return isEnabled;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// Binding back throws, so targets must bind one-way.
			throw new InvalidOperationException("ConvertBack");
		}
	}
}
