/*
 * Shows a caller-built save or open file dialog and returns its nullable result.
 */
using Microsoft.Win32;
using System;

namespace AboutBox {
	internal interface IFileDialogService {
		Nullable<bool> ShowSaveDialog( SaveFileDialog dialog );
		Nullable<bool> ShowOpenDialog( OpenFileDialog dialog );
	}
}
