/*
 * Chooses an IP address cell template by node type. Create nodes get Add and Parent nodes get
 * IPAddress. Every other type, and any non-node item or null, gets Blank.
 */
using System.Windows;
using System.Windows.Controls;

namespace RENTEREN.LicenseManager.Desktop.Pages.Common
{
	internal sealed class IPAddressCellDataTemplateSelector : DataTemplateSelector
	{
		public override DataTemplate SelectTemplate(object item, DependencyObject container)
		{
			DataTemplate template = Blank;

			if (item is IExternalNode node)
			{
				switch (node.Type)
				{
					case ExternalNodeType.Create:
						{
							template = Add;
							break;
						}
					case ExternalNodeType.Parent:
						{
							template = IPAddress;
							break;
						}
				}
			}

			return template;
		}

		public DataTemplate Add { get; set; }

		public DataTemplate Blank { get; set; }

		public DataTemplate IPAddress { get; set; }
	}
}
