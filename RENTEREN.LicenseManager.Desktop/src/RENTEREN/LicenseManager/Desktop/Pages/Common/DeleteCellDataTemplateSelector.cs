/*
 * Picks the delete cell template: only a Create node gets Blank, and every other item, including
 * null or a non-node object, gets Delete.
 */
using System.Windows;
using System.Windows.Controls;

namespace RENTEREN.LicenseManager.Desktop.Pages.Common
{
    internal sealed class DeleteCellDataTemplateSelector : DataTemplateSelector
    {
        public DataTemplate Blank { get; set; }

        public DataTemplate Delete { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container) => item is IExternalNode externalNode && externalNode.Type == ExternalNodeType.Create ? this.Blank : this.Delete;
    }
}
