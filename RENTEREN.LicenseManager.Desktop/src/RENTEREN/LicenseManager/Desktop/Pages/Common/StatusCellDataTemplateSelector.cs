/*
 * Only nodes of type Parent get the Status template. Every other item, including non-node objects
 * and null, falls back to Blank.
 */
using System.Windows;
using System.Windows.Controls;

namespace RENTEREN.LicenseManager.Desktop.Pages.Common
{
	internal sealed class StatusCellDataTemplateSelector : DataTemplateSelector
	{
		public override DataTemplate SelectTemplate(object item, DependencyObject container)
		{
			return item is IExternalNode externalNode && externalNode.Type == ExternalNodeType.Parent ? Status : Blank;
		}

		public DataTemplate Blank { get; set; }

		public DataTemplate Status { get; set; }
	}
}
