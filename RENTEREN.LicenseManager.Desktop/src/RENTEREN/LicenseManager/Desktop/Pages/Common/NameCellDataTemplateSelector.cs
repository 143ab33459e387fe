/*
 * Only nodes of type Blank get the Blank template. Every other item, including non-node objects
 * and null, gets the Name template.
 */
using System.Windows;
using System.Windows.Controls;

namespace RENTEREN.LicenseManager.Desktop.Pages.Common
{
	internal sealed class NameCellDataTemplateSelector : DataTemplateSelector
	{
		public override DataTemplate SelectTemplate(object item, DependencyObject container)
		{
			return item is IExternalNode externalNode && externalNode.Type == ExternalNodeType.Blank ? Blank : Name;
		}

		public DataTemplate Blank { get; set; }

		public DataTemplate Name { get; set; }
	}
}
