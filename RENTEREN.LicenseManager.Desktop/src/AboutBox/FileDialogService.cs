/*
 * Passes a caller-built save or open dialog to ShowDialog and returns its nullable result
 * unchanged.
 */
using Microsoft.Win32;

namespace AboutBox
{
	internal class FileDialogService : IFileDialogService
	{
		public bool? ShowSaveDialog(SaveFileDialog dialog)
		{
			return dialog.ShowDialog();
		}

		public bool? ShowOpenDialog(OpenFileDialog dialog)
		{
			return dialog.ShowDialog();
		}
	}
}
