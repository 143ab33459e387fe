/*
 * A menu entry with header, enabled and stays-open flags and a select command; its own MenuItems
 * collection nests further entries.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace RENTEREN.LicenseManager.Desktop.Pages.Common {
	internal interface IMenuItemViewModel {
		String Header { get; }
		Boolean IsEnabled { get; }
		Boolean IsStaysOpen { get; }
		ObservableCollection<IMenuItemViewModel> MenuItems { get; }
		ICommand SelectCommand { get; }
	}
}
