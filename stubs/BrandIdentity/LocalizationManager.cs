// Stand-in for the brand UI library's localisation manager, which is not part of this source.
// It looks keys up in the running program's Properties.Resources, found in the entry assembly.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Resources;

namespace JaldeMex.BrandIdentity.Common.Localization
{
    public sealed class LocalizationManager
    {
        private readonly ResourceManager _resources = FindResources(Assembly.GetEntryAssembly());
        private CultureInfo _currentCulture = CultureInfo.CurrentUICulture;

        public static LocalizationManager Instance { get; } = new LocalizationManager();

        public CultureInfo CurrentCulture
        {
            get => _currentCulture;
            set
            {
                _currentCulture = value;
                if (value != null)
                {
                    CultureInfo.CurrentUICulture = value;
                }
            }
        }

        /// <summary>Returns null for a key the program's resources lack.</summary>
        public string Localize(string key) => _resources?.GetString(key, _currentCulture);

        private static ResourceManager FindResources(Assembly assembly) =>
            assembly?.GetTypes()
                .Where(t => t.FullName.EndsWith(".Properties.Resources", StringComparison.Ordinal))
                .Select(t => t.GetProperty("ResourceManager", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)?.GetValue(null) as ResourceManager)
                .FirstOrDefault(m => m != null);
    }
}
