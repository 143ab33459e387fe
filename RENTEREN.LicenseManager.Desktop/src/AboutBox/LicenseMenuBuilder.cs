/*
 * Turns a flat license collection into a menu tree grouped by license display name. Each builder
 * reads the source once and creates the per-license child items. It then attaches them under an
 * existing group whose header matches, or starts a new LicenseNameMenuItem group. Grouping
 * compares the formatted header text, not license identity. The result is the group list sorted by
 * header, and the handler is passed down to the leaf items, whose select command calls it with
 * their license.
 */
namespace AboutBox
{
    using System.Collections.Generic;
    using System.Linq;

    using App.Strings;

    using RENTEREN.LicenseManager.Desktop.Pages.Common;
    using RENTEREN.LicenseManager.Licensing;
    using RENTEREN.LicenseManager.Licensing.Validation;

    internal static class LicenseMenuBuilder
    {
        /// <summary>
        /// Builds three levels: name group, then activation ID, then seat item. Example: entries
        /// with headers A, B, A give group A with two activation items and group B with one,
        /// returned as A, B. A permanent license that is not Tier4 also has its version in the
        /// header, so two such entries with the same name but different versions land in separate
        /// groups.
        /// </summary>
        public static IEnumerable<IMenuItemViewModel> BuildAvailableMenuItems(this IEnumerable<ILicenseInfo> source,
            IHandler<ILicenseInfo> then)
        {
            // Both arguments are checked before the source is enumerated, so a null throws before
            // any item is created.
            Validator.ThrowIfNull(source, StringTable.StringEntry258());
            Validator.ThrowIfNull(then, StringTable.StringEntry259());

            List<IMenuItemViewModel> l_Results = new List<IMenuItemViewModel>();
            foreach (ILicenseInfo licenseInfo in source)
            {
                AvailableActivationIDMenuItem l_ActivationIDMenuItem =
                    new AvailableActivationIDMenuItem(licenseInfo, then);

                AvailableSeatMenuItem l_SeatMenuItem = new AvailableSeatMenuItem(licenseInfo, then);

                l_ActivationIDMenuItem.MenuItems.Add(l_SeatMenuItem);

                LicenseNameMenuItem l_LicenseNameMenuItem = new LicenseNameMenuItem(licenseInfo);

                // Linear search by exact string equality on the header; a LicenseNameMenuItem is
                // built for every entry just to obtain that header, even when it is then
                // discarded.
                IMenuItemViewModel l_ParentMenuItem = l_Results.FirstOrDefault(item =>
                    item.Header == l_LicenseNameMenuItem.Header);

                if (l_ParentMenuItem != null)
                {
                    l_ParentMenuItem.MenuItems.Add(l_ActivationIDMenuItem);
                    // Skipping the group creation keeps every header unique in l_Results, which
                    // the next lookup relies on.
                    continue;
                }

                l_LicenseNameMenuItem.MenuItems.Add(l_ActivationIDMenuItem);

                l_Results.Add(l_LicenseNameMenuItem);
            }

            // l_Results is already filled, so the source has been read exactly once; the deferred
            // OrderBy re-sorts each time the result is enumerated, using the default culture-aware
            // string comparer.
            return l_Results.OrderBy(keySelector: item => item.Header);
        }

        /// <summary>
        /// Two levels only: name group, then a returnable activation item, which is the selectable
        /// leaf itself.
        /// </summary>
        public static IEnumerable<IMenuItemViewModel> BuildAvailableMenuItems(this IEnumerable<ILicense> source, IHandler<ILicense> then)
        {
            Validator.ThrowIfNull(source, StringTable.StringEntry258());
            Validator.ThrowIfNull(then, StringTable.StringEntry259());

            List<IMenuItemViewModel> l_Results = new List<IMenuItemViewModel>();
            foreach (ILicense license in source)
            {
                LicenseNameMenuItem l_LicenseNameMenuItem = new LicenseNameMenuItem(license);

                ReturnableActivationMenuItem l_ActivationIDMenuItem =
                    new ReturnableActivationMenuItem(license, then);

                IMenuItemViewModel l_ParentMenuItem = l_Results.FirstOrDefault(item =>
                    item.Header == l_LicenseNameMenuItem.Header);

                if (l_ParentMenuItem != null)
                {
                    l_ParentMenuItem.MenuItems.Add(l_ActivationIDMenuItem);
                    continue;
                }

                l_LicenseNameMenuItem.MenuItems.Add(l_ActivationIDMenuItem);

                l_Results.Add(l_LicenseNameMenuItem);
            }

            return l_Results.OrderBy(keySelector: item => item.Header);
        }

        /// <summary>
        /// Same grouping and sorting as the first overload, but builds the All* activation and seat
        /// items instead of the Available* ones.
        /// </summary>
        public static IEnumerable<IMenuItemViewModel> BuildAllMenuItems(this IEnumerable<ILicenseInfo> source,
            IHandler<ILicenseInfo> then)
        {
            Validator.ThrowIfNull(source, StringTable.StringEntry258());
            Validator.ThrowIfNull(then, StringTable.StringEntry259());

            List<IMenuItemViewModel> l_Results = new List<IMenuItemViewModel>();
            foreach (ILicenseInfo licenseInfo in source)
            {
                AllActivationIDMenuItem l_ActivationIDMenuItem =
                    new AllActivationIDMenuItem(licenseInfo, then);

                AllSeatMenuItem l_SeatMenuItem = new AllSeatMenuItem(licenseInfo, then);

                l_ActivationIDMenuItem.MenuItems.Add(l_SeatMenuItem);

                LicenseNameMenuItem l_LicenseNameMenuItem = new LicenseNameMenuItem(licenseInfo);

                IMenuItemViewModel l_ParentMenuItem = l_Results.FirstOrDefault(item =>
                    item.Header == l_LicenseNameMenuItem.Header);

                if (l_ParentMenuItem != null)
                {
                    l_ParentMenuItem.MenuItems.Add(l_ActivationIDMenuItem);
                    continue;
                }

                l_LicenseNameMenuItem.MenuItems.Add(l_ActivationIDMenuItem);

                l_Results.Add(l_LicenseNameMenuItem);
            }

            return l_Results.OrderBy(keySelector: item => item.Header);
        }
    }
}
