/*
 * Holds a feature's name, version and count as read-only values exposed through
 * VelriVia.IFeatureInformation, along with an uncounted flag fixed at construction.
 */
using System;

namespace Interop
{
    internal sealed class FeatureInfo : VelriVia.IFeatureInformation
    {
        private readonly string name;
        private readonly string version;
        private readonly long count;
        private readonly bool isUncounted;

        public FeatureInfo(string name, string version, long count)
        {
            this.name = name;
            this.version = version;
            this.count = count;
            // The flag is computed once here from count, and it cannot drift from Count because
            // both fields are readonly.
            isUncounted = FeatureCountRules.IsUncounted(count);
        }

        public string Name { get { return name; } }
        public string Version { get { return version; } }
        public long Count { get { return count; } }
        public bool IsUncounted { get { return isUncounted; } }
    }
}
