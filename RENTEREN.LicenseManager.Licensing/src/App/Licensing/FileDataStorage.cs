/*
 * Keeps lists of activation IDs in three numbered slots of the licensing private data source: one
 * slot for active IDs, one for activating IDs and one for deactivating IDs. Every read, save or
 * remove opens a fresh licensing instance from the stored password, working directory path and
 * host ID value. It then calls a LicenseExtensions slot method on that instance's
 * PrivateDataSource and disposes the instance before returning. The public members catch every
 * exception, so callers get false or an empty sequence instead of an error.
 */
using System;
using System.Collections.Generic;
using System.IO;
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
    /// Defines a representation of a data storage (e.g. a license).
    /// </summary>
    /// <seealso cref="IDataStorage"/>
    internal sealed class FileDataStorage : IDataStorage
    {
        public const uint ActivatingStorageKey = 1u;
        /// <summary>
        /// GetAllLicenses in LicenseExtensions reads slot 2u directly and skips feature activation
        /// data whenever that slot holds more than one byte. Removing the last deactivating ID
        /// leaves only the single count byte 0, which does not trigger this.
        /// </summary>
        public const uint DeactivatingStorageKey = 2u;
        public const uint ActiveStorageKey = 0u;

        private readonly HostID hostID;
        /// <summary>
        /// Passed unchanged, together with the directory path and host ID value, to every
        /// LicensingFactory.GetLicensing call below.
        /// </summary>
        private readonly byte[] password;
        private readonly DirectoryInfo workingDirectory;

        /// <summary>
        /// Initializes a new instance of the <see cref="FileDataStorage"/> class.
        /// </summary>
        /// <param name="password">
        /// The password to use for accessing the license.
        /// </param>
        /// <param name="workingDirectory">
        /// The working directory for the license.
        /// </param>
        /// <param name="hostID">
        /// The host ID.
        /// </param>
        public FileDataStorage(byte[] password, DirectoryInfo workingDirectory, HostID hostID)
        {
            this.password = Validator.ThrowIfNull(password, nameof(password));
            this.workingDirectory = Validator.ThrowIfNull(workingDirectory, nameof(workingDirectory));

            // The directory must exist when the object is built and is not rechecked before later
            // calls. The exception's message is only the parameter name.
            if (!Directory.Exists(workingDirectory.FullName))
            {
                throw new ArgumentException(nameof(workingDirectory));
            }

            this.hostID = Validator.ThrowIfNull(hostID, nameof(hostID));
        }

        /// <inheritdoc />
        public IEnumerable<ActivationID> ActivatingActivationIDs => this.ActivationIDsFromSlot(ActivatingStorageKey);

        /// <inheritdoc />
        public IEnumerable<ActivationID> ActivationIDs => this.ActivationIDsFromSlot(ActiveStorageKey);

        /// <inheritdoc />
        public IEnumerable<ActivationID> DeactivatingActivationIDs => this.ActivationIDsFromSlot(DeactivatingStorageKey);

        /// <inheritdoc />
        public bool Remove(ActivationID activationID)
        {
            Validator.ThrowIfNull(activationID, nameof(activationID));

            var result = false;

            try
            {
                // AddActivationId and RemoveActivationId return true whether or not the ID was
                // present. A false result therefore means only that opening the licensing instance
                // or reading or writing the slot threw.
                result = this.RemoveActivationIDFromSlot(activationID, ActiveStorageKey);
            }
#pragma warning disable CA1031 // Do not catch general exception types
            catch
            {
                result = false;
            }
#pragma warning restore CA1031 // Do not catch general exception types

            return result;
        }

        /// <inheritdoc />
        public bool RemoveActivatingActivationID(ActivationID activationID)
        {
            Validator.ThrowIfNull(activationID, nameof(activationID));

            var result = false;

            try
            {
                result = this.RemoveActivationIDFromSlot(activationID, ActivatingStorageKey);
            }
#pragma warning disable CA1031 // Do not catch general exception types
            catch
            {
                result = false;
            }
#pragma warning restore CA1031 // Do not catch general exception types

            return result;
        }

        /// <inheritdoc />
        public bool RemoveDeactivatingActivationID(ActivationID activationID)
        {
            Validator.ThrowIfNull(activationID, nameof(activationID));

            var result = false;

            try
            {
                result = this.RemoveActivationIDFromSlot(activationID, DeactivatingStorageKey);
            }
#pragma warning disable CA1031 // Do not catch general exception types
            catch
            {
                result = false;
            }
#pragma warning restore CA1031 // Do not catch general exception types

            return result;
        }

        /// <inheritdoc />
        public bool Save(ActivationID activationID)
        {
            Validator.ThrowIfNull(activationID, nameof(activationID));

            var result = false;

            try
            {
                // An ID already in the slot is not added twice. Equality goes through
                // ActivationID.Equals, which compares the hash codes of the raw ID strings.
                result = this.SaveActivationIDToSlot(activationID, ActiveStorageKey);
            }
#pragma warning disable CA1031 // Do not catch general exception types
            catch
            {
                result = false;
            }
#pragma warning restore CA1031 // Do not catch general exception types

            return result;
        }

        /// <inheritdoc />
        public bool SaveActivatingActivationID(ActivationID activationID)
        {
            Validator.ThrowIfNull(activationID, nameof(activationID));

            var result = false;

            try
            {
                result = this.SaveActivationIDToSlot(activationID, ActivatingStorageKey);
            }
#pragma warning disable CA1031 // Do not catch general exception types
            catch
            {
                result = false;
            }
#pragma warning restore CA1031 // Do not catch general exception types

            return result;
        }

        /// <inheritdoc />
        public bool SaveDeactivatingActivationID(ActivationID activationID)
        {
            Validator.ThrowIfNull(activationID, nameof(activationID));

            var result = false;

            try
            {
                result = this.SaveActivationIDToSlot(activationID, DeactivatingStorageKey);
            }
#pragma warning disable CA1031 // Do not catch general exception types
            catch
            {
                result = false;
            }
#pragma warning restore CA1031 // Do not catch general exception types

            return result;
        }

        private bool SaveActivationIDToSlot(ActivationID activationID, uint slot)
        {
            var value = false;

            // Each call opens and disposes its own instance, so nothing is cached between calls.
            // Every save reads the slot and then rewrites the whole slot.
            using (var licensing = LicensingFactory.GetLicensing(this.password, this.workingDirectory.FullName, this.hostID.Value))
            {
                // The slot is stored as one count byte followed by 23-byte ASCII IDs, so two IDs
                // take 1 + 2 × 23 = 47 bytes.
                value = licensing.PrivateDataSource.AddActivationId(activationID, slot);
            }

            return value;
        }

        private IEnumerable<ActivationID> ActivationIDsFromSlot(uint slot)
        {
            IEnumerable<ActivationID> value;

            try
            {
                using (var licensing = LicensingFactory.GetLicensing(this.password, this.workingDirectory.FullName, this.hostID.Value))
                {
                    // ReadActivationIds builds a complete List before returning, so the result
                    // stays usable after the licensing instance is disposed. It yields nothing
                    // when the slot is null or empty, or when its length minus one is not a
                    // multiple of 23.
                    value = licensing.PrivateDataSource.ReadActivationIds(slot);
                }
            }
#pragma warning disable CA1031 // Do not catch general exception types
            catch
            {
                // Any failure here, such as an unreadable store, reads as an empty slot rather
                // than an error.
                value = new List<ActivationID>();
            }
#pragma warning restore CA1031 // Do not catch general exception types

            return value;
        }

        private bool RemoveActivationIDFromSlot(ActivationID activationID, uint slot)
        {
            var value = false;

            using (var licensing = LicensingFactory.GetLicensing(this.password, this.workingDirectory.FullName, this.hostID.Value))
            {
                value = licensing.PrivateDataSource.RemoveActivationId(activationID, slot);
            }

            return value;
        }
    }
}
