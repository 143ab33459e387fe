/*
 * Immutable license made of validated primitives and a list of features. Its returnable flag,
 * start date, expiration and permanence come from the first feature only; with no features they
 * keep their defaults (false, DateTime.MinValue, null, false). Two licenses are equal when their
 * ActivationIDs are equal, and list lookups such as IndexOf and Remove in the storage and the
 * service use this to replace or drop entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RENTEREN.LicenseManager.License.Extensions;
using RENTEREN.LicenseManager.License.Primitives;

namespace RENTEREN.LicenseManager.License.Models
{
    internal sealed class License : ILicense
    {
        IList<IFeature> _features = new List<IFeature>();

        public License(
            ActivationID id,
            LicenseName name,
            LicenseVersion version,
            LicenseTier tier,
            LicenseAvailable available,
            LicenseVolume volume,
            IEnumerable<IFeature> features)
        {
            ActivationID = id.NotNull();
            Name = name.NotNull().Value;
            Version = version.NotNull().Value;
            Tier = tier.NotNull().Value;
            Available = available.NotNull().Value;
            Volume = volume.NotNull().Value;
            // The features are copied into a private list, so later changes to the passed sequence
            // do not affect this license.
            foreach (var feature in features)
            {
                _features.Add(feature);
            }

            var first = _features.FirstOrDefault();
            if (first != null)
            {
                IsReturnable = first.IsReturnable;
                StartDate = first.StartDate;
                Expiration = first.Expiration;
                IsPermanent = Expiration is null;
            }
        }

        public ActivationID ActivationID { get; }

        public int Available { get; }

        public DateTime? Expiration { get; }

        public bool IsPermanent { get; }

        public bool IsReturnable { get; }

        public string Name { get; }

        public DateTime StartDate { get; }

        public string Tier { get; }

        public string Version { get; }

        public int Volume { get; }
        
        public override bool Equals(object obj)
        {
            bool result = false;

            if (obj == this)
            {
                result = true;
            }
            else
            {
                // Only another License is compared by ActivationID; any other object falls back to
                // reference equality.
                var other = obj as License;
                if (other != null)
                    result = other.ActivationID.Equals(ActivationID);
                else
                    result = base.Equals(obj);
            }

            return result;
        }

        public override int GetHashCode()
        {
            // Matches Equals: equal ActivationIDs give equal hash codes.
            return ActivationID.GetHashCode();
        }

        public bool IsActivated(string feature, string version)
        {
            // Name and version must both match exactly (ordinal, case-sensitive); an unknown pair
            // gives false instead of throwing.
            var selected = _features.FirstOrDefault(x => x.Name == feature && x.Version == version);
            return selected != null && selected.IsActivated;
        }
    }
}
