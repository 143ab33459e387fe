/*
 * Provides a null guard that hands back its argument, two builders that turn a license sequence
 * into a menu tree, and a copy into an ObservableCollection. The activation and deactivation
 * builders share the same grouping: each keeps a local list of top-level items and reuses one when
 * its Header equals the license name, " V" and the version. Otherwise it starts a new group. Only
 * the ID and status item types differ between the two builders.
 */
using RENTEREN.LicenseManager.License.Models;
using RENTEREN.LicenseManager.ViewModels;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace RENTEREN.LicenseManager.Extensions
{
    internal static class Extensions
    {
        #region Methods

        /// <summary>
        /// Throws ArgumentNullException when value is null and otherwise returns it unchanged, so a
        /// caller can guard and assign in one expression, as in `_container = container.NotNull()`.
        /// </summary>
        public static T NotNull<T>(this T value)
        {
            if (value == null)
            {
                throw new ArgumentNullException(nameof(value));
            }

            return value;
        }

        /// <summary>
        /// Builds one top-level item per distinct name and version, each holding one activation ID
        /// item per matching license, each ID item holding one status item; groups appear in the
        /// order their first license is met. Example: A V1, A V1, B V2 gives two groups, the first
        /// with two ID children.
        /// </summary>
        public static IEnumerable<IMenuItemViewModel> ToActivateMenuItems(this IEnumerable<ILicense> licenses, IMenuItemViewModel context)
        {
            licenses.NotNull();
            context.NotNull();

            var list = new List<IMenuItemViewModel>();

            foreach (var license in licenses)
            {
                // A linear search over the groups built so far, matched on the exact header
                // string.
                var menu = list.FirstOrDefault(x => x.Header == license.Name + " V" + license.Version);
                if (menu == null)
                {
                    var licenseMenu = new LicenseNameMenuItem(license);
                    var idMenu = new ActivationIDMenuItem(context, license);
                    var statusMenu = new ActivationLicenseStatusViewModel(context, license);

                    idMenu.MenuItems.Add(statusMenu);
                    licenseMenu.MenuItems.Add(idMenu);
                    list.Add(licenseMenu);
                }
                else
                {
                    var idMenu = new ActivationIDMenuItem(context, license);
                    var statusMenu = new ActivationLicenseStatusViewModel(context, license);

                    idMenu.MenuItems.Add(statusMenu);
                    menu.MenuItems.Add(idMenu);
                }
            }

            return list;
        }

        /// <summary>
        /// Mirrors ToActivateMenuItems, grouping identically but creating deactivation ID and
        /// status items.
        /// </summary>
        public static IEnumerable<IMenuItemViewModel> ToDeactivateMenuItems(this IEnumerable<ILicense> licenses, IMenuItemViewModel context)
        {
            licenses.NotNull();
            context.NotNull();

            var list = new List<IMenuItemViewModel>();

            foreach (var license in licenses)
            {
                var menu = list.FirstOrDefault(x => x.Header == license.Name + " V" + license.Version);
                if (menu == null)
                {
                    var licenseMenu = new LicenseNameMenuItem(license);
                    var idMenu = new DeactivationIDMenuItem(context, license);
                    var statusMenu = new DeactivationLicenseStatusViewModel(context, license);

                    idMenu.MenuItems.Add(statusMenu);
                    licenseMenu.MenuItems.Add(idMenu);
                    list.Add(licenseMenu);
                }
                else
                {
                    var idMenu = new DeactivationIDMenuItem(context, license);
                    var statusMenu = new DeactivationLicenseStatusViewModel(context, license);

                    idMenu.MenuItems.Add(statusMenu);
                    menu.MenuItems.Add(idMenu);
                }
            }

            return list;
        }

        /// <summary>
        /// Enumerates items once and adds them in their enumeration order; null items throws
        /// ArgumentNullException, an empty sequence gives an empty collection.
        /// </summary>
        public static ObservableCollection<T> ToObservableCollection<T>(this IEnumerable<T> items)
        {
            items.NotNull();

            var collection = new ObservableCollection<T>();

            foreach (var item in items)
            {
                collection.Add(item);
            }

            return collection;
        }

        #endregion Methods
    }
}
