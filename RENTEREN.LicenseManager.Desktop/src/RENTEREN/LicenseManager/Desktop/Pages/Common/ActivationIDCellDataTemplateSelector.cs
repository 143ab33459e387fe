/*
 * Picks the activation ID cell template for a tree row. Parent and Child nodes get their own
 * templates. Any other item, including null, a non-node object or a Create node, gets Blank.
 */
using System.Windows;
using System.Windows.Controls;

namespace RENTEREN.LicenseManager.Desktop.Pages.Common
{
    internal sealed class ActivationIDCellDataTemplateSelector : DataTemplateSelector
    {
        public DataTemplate Blank { get; set; }

        public DataTemplate Child { get; set; }

        public DataTemplate Parent { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // Blank is the starting value, so any node type the switch does not match keeps it
            // without needing a default branch.
            var template = this.Blank;
            if (item is IExternalNode externalNode)
            {
                switch (externalNode.Type)
                {
                    case ExternalNodeType.Parent:
                        {
                            template = this.Parent;
                            break;
                        }

                    case ExternalNodeType.Child:
                        {
                            template = this.Child;
                            break;
                        }
                }
            }

            return template;
        }
    }
}
