using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using VelriVia;
using RENTEREN.LicenseManager.Licensing;
using RENTEREN.LicenseManager.Licensing.DataTypes;
using RENTEREN.LicenseManager.Licensing.Validation;

/// <summary>
/// The local namespace.
/// </summary>
namespace App.Licensing
{
    /// <summary>
    /// Defines extensions to strongly typed interfaces.
    /// </summary>
    internal static class LicenseExtensions
    {
        /// <summary>
        /// Adds into the list of activating activation IDs stored in a private data source the specifiedactivation ID.
        /// </summary>
        /// <param name="source">
        /// The private data source.
        /// </param>
        /// <param name="activationID">
        /// The activation ID to add.
        /// </param>
        /// <param name="slot">
        /// The number of the slot where the activation ID should be added to.
        /// </param>
        /// <returns>
        /// Whether or not the method was sucessful. <see langword="true"/> if the method was successful, otherwise, <see langword="false"/>.
        /// </returns>
        public static bool AddActivationId(this IPrivateDataSource source, ActivationID activationID, uint slot)
        {
            Validator.ThrowIfNull(source, nameof(source));

            // Reads the slot, changes it in memory and writes back the whole list; nothing here
            // serialises concurrent writers to the same slot.
            var activationIDs = source.ReadActivationIds(slot).ToList();

            // Contains uses ActivationID equality, which compares hashes of the plain text, so
            // duplicates are not added.
            if (!activationIDs.Contains(activationID))
            {
                activationIDs.Add(activationID);

                // The slot is rewritten only when something changed; the method returns true
                // either way.
                source.SaveActivationIDsToSlot(activationIDs, slot);
            }

            return true;
        }

        /// <summary>
        /// Creates a request to add the given list of activation IDs for this client.
        /// </summary>
        /// <param name="licensing">
        /// The client licensing instance.
        /// </param>
        /// <param name="activationIDs">
        /// The list of activation IDs for which to request capability/entitlement.
        /// </param>
        /// <returns>
        /// The capability request.
        /// </returns>
        public static byte[] CreateActivationRequest(this VelriVia.ILicenseManager licensing, IEnumerable<ActivationID> activationIDs)
        {
            Validator.ThrowIfNull(licensing, nameof(licensing));

            // A count of 1 per rights ID requests activation; BuildDeactivationRequest uses 0.
            return licensing.CreateCapabilityRequest(activationIDs, 1);
        }

        /// <summary>
        /// Creates a request to remove the given list of activation IDs for this client.
        /// </summary>
        /// <param name="licensing">
        /// The client licensing instance.
        /// </param>
        /// <param name="activationIDs">
        /// The list of activation IDs for which to request capability/entitlement.
        /// </param>
        /// <returns>
        /// The capability request.
        /// </returns>
        public static byte[] BuildDeactivationRequest(this VelriVia.ILicenseManager licensing, IEnumerable<ActivationID> activationIDs)
        {
            Validator.ThrowIfNull(licensing, nameof(licensing));

            // A count of 0 per rights ID requests removal of the entitlement.
            return licensing.CreateCapabilityRequest(activationIDs, 0);
        }

        /// <summary>
        /// Creates a request to ready the licensing configuration for this client.
        /// </summary>
        /// <param name="licensing">
        /// The client licensing instance.
        /// </param>
        /// <returns>
        /// The capability request.
        /// </returns>
        public static byte[] BuildDefaultRequest(this VelriVia.ILicenseManager licensing)
        {
            Validator.ThrowIfNull(licensing, nameof(licensing));

            return licensing.CreateReadyRequest();
        }

        /// <summary>
        /// Gets all features stored in a feature collection as <see cref="ILicense"/>.
        /// </summary>
        /// <param name="featureCollection">
        /// The feature collection.
        /// </param>
        /// <returns>
        /// The collection of <see cref="ILicense"/>.
        /// </returns>
        public static IEnumerable<ILicense> GetLicensesFromCollection(this IFeatureCollection featureCollection)
        {
            Validator.ThrowIfNull(featureCollection, nameof(featureCollection));

            // Always includes data, unlike GetAllLicenses, which can turn it off.
            return featureCollection.GetLicensesFromCollection(true);
        }

        /// <summary>
        /// Gets the activation IDs stored in a specified private data source slot.
        /// </summary>
        /// <param name="source">
        /// The private data source.
        /// </param>
        /// <param name="slot">
        /// The number of the slot where the activation IDs are stored.
        /// </param>
        /// <returns>
        /// The collection of <see cref="ActivationID"/>.
        /// </returns>
        public static IEnumerable<ActivationID> ReadActivationIds(this IPrivateDataSource source, uint slot)
        {
            Validator.ThrowIfNull(source, nameof(source));

            var returnValue = new List<ActivationID>();
            // Slot layout: one count byte, then count ASCII IDs of 23 bytes each, with no
            // separators. Two IDs take 1 + 46 = 47 bytes.
            var data = source[slot];

            // Data that is not 1 plus a multiple of 23 bytes long is treated as empty rather than
            // as an error.
            if ((data != null) && (data.Length > 0) && ((data.Length - 1) % ActivationID.ActivationIDLength == 0))
            {
                // The loop trusts this count byte; if it exceeds the number of stored IDs, Take
                // returns a short string and the ActivationID constructor throws.
                var quantity = data[0];

                for (var i = 0; i < quantity; i++)
                {
                    // Each stored ID is parsed again, so one invalid entry throws and no IDs from
                    // the slot are returned.
                    returnValue.Add(new ActivationID(Encoding.ASCII.GetString(data.Skip(1).Skip(i * ActivationID.ActivationIDLength).Take(ActivationID.ActivationIDLength).ToArray())));
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Removes from the list of activating activation IDs stored in a private data source the specified activation ID.
        /// </summary>
        /// <param name="source">
        /// The private data source.
        /// </param>
        /// <param name="activationID">
        /// The activation ID to remove.
        /// </param>
        /// <param name="slot">
        /// The number of the slot where the activation ID should be removed from.
        /// </param>
        /// <returns>
        /// Whether or not the method was sucessful. <see langword="true"/> if the method was successful, otherwise, <see langword="false"/>.
        /// </returns>
        public static bool RemoveActivationId(this IPrivateDataSource source, ActivationID activationID, uint slot)
        {
            Validator.ThrowIfNull(source, nameof(source));

            var activationIDs = source.ReadActivationIds(slot).ToList();

            // Remove deletes only the first entry that compares equal by hash.
            if (activationIDs.Contains(activationID))
            {
                activationIDs.Remove(activationID);

                source.SaveActivationIDsToSlot(activationIDs, slot);
            }

            return true;
        }

        /// <summary>
        /// Gets all licensed features from a client's feature collections.
        /// </summary>
        /// <param name="licensingConfiguration">
        /// The licensing configuration for a client.
        /// </param>
        /// <returns>
        /// The collection of <see cref="ILicense"/>.
        /// </returns>
        public static IEnumerable<ILicense> GetAllLicenses(this ILicensing licensingConfiguration)
        {
            Validator.ThrowIfNull(licensingConfiguration, nameof(licensingConfiguration));

            // The clock check runs first because it also enables clock windback detection on the
            // license manager.
            var clockWindback = licensingConfiguration.HasClockWindback();
            // Slot 2 is DeactivatingStorageKey; more than one byte there means at least one ID is
            // waiting to be deactivated.
            var encodedLicense = licensingConfiguration.PrivateDataSource[2u]?.Length > 1;
            // Features are reported as not activated while the clock has been wound back or a
            // deactivation is pending.
            var getData = !clockWindback && !encodedLicense;

            var localFeatures = licensingConfiguration.LicenseManager.GetFeatureCollection(LicenseSourceOption.TrustedStorage, true).GetLicensesFromCollection(getData);
            var borrowedFeatures = licensingConfiguration.LicenseManager.GetFeatureCollection(LicenseSourceOption.Buffer, true).GetLicensesFromCollection(getData);

            // Trusted-storage features come before buffer features; the same activation ID can
            // appear in both parts.
            return localFeatures.Concat(borrowedFeatures);
        }

        /// <summary>
        /// Creates a request to ready.
        /// </summary>
        /// <param name="licensing">
        /// The client licensing instance.
        /// </param>
        /// <returns>
        /// The capability request.
        /// </returns>
        private static byte[] CreateReadyRequest(this VelriVia.ILicenseManager licensing)
        {
            var request = licensing.CreateCapabilityRequestOptions();

            // Asks the server to send a response even when nothing has changed.
            request.ForceResponse = true;

            return licensing.CreateCapabilityRequest(request).ToArray();
        }

        /// <summary>
        /// Creates the capability request for the list of given activation IDs and count.
        /// </summary>
        /// <param name="licensing">
        /// The client licensing instance.
        /// </param>
        /// <param name="activationIDs">
        /// The list of activation IDs for which to request capability/entitlement.
        /// </param>
        /// <param name="count">
        /// The count requested for each activation ID.
        /// </param>
        /// <returns>
        /// The capability request.
        /// </returns>
        private static byte[] CreateCapabilityRequest(this VelriVia.ILicenseManager licensing, IEnumerable<ActivationID> activationIDs, int count)
        {
            var request = licensing.CreateCapabilityRequestOptions();

            foreach (var value in activationIDs)
            {
                // Clones each ID before reading its value, so the caller's instances can still be
                // read afterwards.
                request.AddRightsId(value.Clone().Value, count);
            }

            request.ForceResponse = true;

            return licensing.CreateCapabilityRequest(request).ToArray();
        }

        /// <summary>
        /// Gets the licenses stored in a feature collection.
        /// </summary>
        /// <param name="featureCollection">
        /// The feature collection.
        /// </param>
        /// <param name="includeData">
        /// Whether or not to include the data.
        /// </param>
        /// <returns>
        /// The collection of <see cref="ILicense"/>.
        /// </returns>
        private static IEnumerable<ILicense> GetLicensesFromCollection(this IFeatureCollection featureCollection, bool includeData)
        {
            Validator.ThrowIfNull(featureCollection, nameof(featureCollection));

            var licenses = new List<FeatureLicense>();

            foreach (var feature in featureCollection)
            {
#pragma warning disable CA1031 // Do not catch general exception types
                try
                {
                    var licenseFeature = new LicenseFeature(feature, includeData);
                    var license = new FeatureLicense(feature);
                    // Features that share an activation ID are grouped under one FeatureLicense,
                    // in the order they were first seen.
                    var existingLicense = licenses.FirstOrDefault(l => l.ActivationID == license.ActivationID);

                    if (existingLicense != null)
                    {
                        existingLicense.AddFeature(licenseFeature);
                    }
                    else
                    {
                        license.AddFeature(licenseFeature);

                        licenses.Add(license);
                    }
                }
                catch
                {
                }
#pragma warning restore CA1031 // Do not catch general exception types
            }

            return licenses;
        }

        /// <summary>
        /// Whether the client has clock winkback.
        /// </summary>
        /// <param name="licensing">
        /// The licensing instance.
        /// </param>
        /// <returns>
        /// Whether the client has clock windback.
        /// </returns>
        private static bool HasClockWindback(this ILicensing licensing)
        {
            var returnValue = false;

            try
            {
                // Both arguments are 24 hours expressed in seconds, which is 86400.
                licensing.LicenseManager.EnableClockWindbackDetection((uint)TimeSpan.FromHours(24).TotalSeconds, (uint)TimeSpan.FromHours(24).TotalSeconds);
                returnValue = licensing.LicenseManager.ClockWindbackDetected;
            }
            catch
            {
                // Any failure while checking is treated as windback detected, so feature data is
                // withheld.
                returnValue = true;
            }

            return returnValue;
        }

        /// <summary>
        /// Saves the list of activation IDs into a private data source slot.
        /// </summary>
        /// <param name="source">
        /// The private data source.
        /// </param>
        /// <param name="activationIDs">
        /// The list of activation IDs to save.
        /// </param>
        /// <param name="slot">
        /// The number of the slot where the activation IDs should be saved to.
        /// </param>
        /// <returns>
        /// Whether or not the method was sucessful. <see langword="true"/> if the method was successful, otherwise, <see langword="false"/>.
        /// </returns>
        private static bool SaveActivationIDsToSlot(this IPrivateDataSource source, IEnumerable<ActivationID> activationIDs, uint slot)
        {
            // Clones each ID before reading its value, so the list's own instances can still be
            // read afterwards.
            var data = new List<byte>(activationIDs.Select(item => item.Clone().Value).Select(item => Encoding.ASCII.GetBytes(item)).SelectMany(item => item));

            // The count is stored in one byte and wraps above 255; ReadActivationIds then reads
            // back a wrong count.
            data.Insert(0, (byte)activationIDs.Count());
            source[slot] = data.ToArray();

            return true;
        }
    }
}
