/*
 * Chooses how a language entry is drawn by where it sits. Inside a ComboBoxItem, which is the open
 * drop-down list, it gets ItemsSourceTemplate; anywhere else, such as the closed box's selection
 * area, it gets SelectedItemTemplate.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace RENTEREN.LicenseManager.Desktop.Pages.Home
{
    internal sealed class LanguageDataTemplateSelector : DataTemplateSelector
    {
        public DataTemplate ItemsSourceTemplate { get; set; } = default!;

        public DataTemplate SelectedItemTemplate { get; set; } = default!;

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            var dataTemplate = SelectedItemTemplate;
            var objOfInterest = container;
            // The walk starts at the container itself; a null container returns
            // SelectedItemTemplate.
            while (objOfInterest is not null)
            {
                if (objOfInterest is ComboBoxItem)
                {
                    dataTemplate = ItemsSourceTemplate;
                    break;
                }

                objOfInterest = VisualTreeHelper.GetParent(objOfInterest);
            }

            return dataTemplate;
        }
    }
}
