/*
 * Blank nodes get the Blank template. All other items, including non-node objects and null, get
 * the Version template.
 */
using System.Windows;
using System.Windows.Controls;

namespace RENTEREN.LicenseManager.Desktop.Pages.Common
{
	internal sealed class VersionCellDataTemplateSelector : DataTemplateSelector
	{
		public override DataTemplate SelectTemplate(object item, DependencyObject container)
		{
			return item is IExternalNode externalNode && externalNode.Type == ExternalNodeType.Blank ? Blank : Version;
		}

		public DataTemplate Blank { get; set; }

		public DataTemplate Version { get; set; }
	}
}
