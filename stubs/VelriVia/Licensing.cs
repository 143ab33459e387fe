// Stand-in for the licensing SDK, which is not part of this source. It holds no vendor keys, so
// it trusts no capability response and no trial: nothing is ever activated through it, and its
// trusted storage holds no feature.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace VelriVia
{
    public enum LicenseSourceOption
    {
        All,
        TrustedStorage,
        Buffer,
    }

    public interface ILicensing : IDisposable
    {
        ILicenseManager LicenseManager { get; }

        IPrivateDataSource PrivateDataSource { get; }
    }

    public interface IPrivateDataSource
    {
        byte[] this[uint slot] { get; set; }
    }

    public interface ICapabilities
    {
        ICapabilityResponse ProcessCapabilityResponse(byte[] response);
    }

    public interface ITrialLicenses
    {
        bool TrialIsLoaded(byte[] trial, ref DateTime expiration);

        void ProcessTrial(byte[] trial);
    }

    public interface ILicenseManager : ICapabilities
    {
        bool ClockWindbackDetected { get; }

        ICapabilityRequestOptions CreateCapabilityRequestOptions();

        byte[] CreateCapabilityRequest(ICapabilityRequestOptions options);

        void EnableClockWindbackDetection(uint tolerance, uint updateInterval);

        IFeatureCollection GetFeatureCollection(LicenseSourceOption source, bool validOnly);
    }

    public interface ICapabilityRequestOptions
    {
        bool ForceResponse { get; set; }

        void AddRightsId(string rightsId, int count);
    }

    public interface ICapabilityResponse
    {
        IEnumerable<IStatusInformation> Status { get; }

        IFeatureCollection FeatureCollection { get; }
    }

    public interface IFeatureCollection : IEnumerable<IFeature>
    {
    }

    public interface IFeature
    {
        string Name { get; }

        string Version { get; }

        DateTime? StartDate { get; }

        DateTime? Expiration { get; }

        DateTime? FinalExpiration { get; }

        string VendorString { get; }

        ErrorCode ValidStatusForAcquisition();
    }

    public interface IExtendedLicensingAttributes
    {
        string VendorString { get; }

        DateTime? Expiration { get; }

        bool IsPerpetual { get; }
    }

    public static class LicensingFactory
    {
        public static ILicensing GetLicensing(byte[] identity, string storagePath) => GetLicensing(identity, storagePath, string.Empty);

        public static ILicensing GetLicensing(byte[] identity, string storagePath, string hostId)
        {
            if (identity == null || identity.Length == 0)
                throw new LicensingException(ErrorCode.ERR_INVALID_IDENTITY, nameof(identity));

            return new Licensing(new TrustedStorage(storagePath), hostId ?? string.Empty);
        }
    }

    internal sealed class Licensing : ILicensing, ILicenseManager, ITrialLicenses
    {
        readonly TrustedStorage _storage;

        readonly string _hostId;

        public Licensing(TrustedStorage storage, string hostId)
        {
            _storage = storage;
            _hostId = hostId;
        }

        public ILicenseManager LicenseManager => this;

        public IPrivateDataSource PrivateDataSource => _storage;

        public bool ClockWindbackDetected { get; private set; }

        public ICapabilityRequestOptions CreateCapabilityRequestOptions() => new CapabilityRequestOptions();

        /// <summary>
        /// Layout: host id, force-response flag, rights count, then each rights id with its count.
        /// </summary>
        public byte[] CreateCapabilityRequest(ICapabilityRequestOptions options)
        {
            var request = (CapabilityRequestOptions)options;
            using var stream = new MemoryStream();
            using (var writer = new BinaryWriter(stream))
            {
                writer.Write(_hostId);
                writer.Write(request.ForceResponse);
                writer.Write(request.Rights.Count);
                foreach (var (rightsId, count) in request.Rights)
                {
                    writer.Write(rightsId);
                    writer.Write(count);
                }
            }

            return stream.ToArray();
        }

        public void EnableClockWindbackDetection(uint tolerance, uint updateInterval)
        {
            var now = DateTime.UtcNow;
            var lastSeen = _storage.LastSeen;
            ClockWindbackDetected = lastSeen.HasValue && now.AddSeconds(tolerance) < lastSeen.Value;
            if (!lastSeen.HasValue || now >= lastSeen.Value.AddSeconds(updateInterval))
                _storage.LastSeen = now;
        }

        public IFeatureCollection GetFeatureCollection(LicenseSourceOption source, bool validOnly) => new FeatureCollection();

        public ICapabilityResponse ProcessCapabilityResponse(byte[] response) =>
            throw new LicensingException(ErrorCode.ERR_RESPONSE_NOT_TRUSTED, nameof(response));

        public bool TrialIsLoaded(byte[] trial, ref DateTime expiration) => false;

        public void ProcessTrial(byte[] trial) => throw new LicensingException(ErrorCode.ERR_RESPONSE_NOT_TRUSTED, nameof(trial));

        public void Dispose()
        {
        }

        sealed class CapabilityRequestOptions : ICapabilityRequestOptions
        {
            public List<(string, int)> Rights { get; } = new List<(string, int)>();

            public bool ForceResponse { get; set; }

            public void AddRightsId(string rightsId, int count) => Rights.Add((rightsId ?? throw new ArgumentNullException(nameof(rightsId)), count));
        }

        sealed class FeatureCollection : IFeatureCollection
        {
            readonly List<IFeature> _features = new List<IFeature>();

            public IEnumerator<IFeature> GetEnumerator() => _features.GetEnumerator();

            IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
        }
    }
}
