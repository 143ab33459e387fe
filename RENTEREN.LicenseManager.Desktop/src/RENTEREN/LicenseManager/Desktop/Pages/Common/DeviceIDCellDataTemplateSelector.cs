/*
 * Gives nodes of type Parent the Parent template. Every other item, including non-node objects and
 * null, gets the Blank template.
 */
using System.Windows;
using System.Windows.Controls;

namespace RENTEREN.LicenseManager.Desktop.Pages.Common
{
	internal sealed class DeviceIDCellDataTemplateSelector : DataTemplateSelector
	{
		public override DataTemplate SelectTemplate(object item, DependencyObject container)
		{
			return item is IExternalNode externalNode && externalNode.Type == ExternalNodeType.Parent ? Parent : Blank;
		}

		public DataTemplate Blank { get; set; }

		public DataTemplate Parent { get; set; }
	}
}
