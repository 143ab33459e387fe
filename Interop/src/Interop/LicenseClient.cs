#region Declarations

using System;
using VelriVia;

#endregion

namespace Interop
{
    /// <summary>
    /// This class is used to interface with the native licensing client.
    /// Every native call is passed through the handle tracker of the client.
    /// </summary>
    internal sealed class LicenseClient : ClientBase
    {
        #region Constructors

        public LicenseClient(ILicenseDetails details) : base(details)
        {
            // The handles are created in the constructor, before any method can reach the native
            // client.
            CreateHandles();
        }

        #endregion

        #region Public Methods

        protected override void Dispose(bool disposing)
        {
            SingletonHolder58.Run(this, disposing);
        }

        /// <summary>
        /// Initializes the native licensing client once.
        /// </summary>
        internal void CheckFeatures()
        {
            if (!_isClientInitialized)
            {
                Features.Invoke(new HandleTracker.TrackerCallback(InitializeNative), this);
                // The flag is set only after Invoke returns, so a call that throws leaves the
                // client uninitialized and the next CheckFeatures runs InitializeNative again. Its
                // value comes from a looked-up code, not from what InitializeNative returns.
                _isClientInitialized = MessageCodes.GetValue(4336) != 0;
            }
        }

        /// <summary>
        /// Checks the given license data and returns the time of the last
        /// connection to the license server.
        /// </summary>
        /// <param name="licenseBuffer">
        /// Byte array that holds the license.
        /// </param>
        /// <param name="lastConnectionDate">
        /// The DateTime of last succesful connection to the license server.
        /// </param>
        /// <returns>
        /// A bool determining a success of the check.
        /// </returns>
        internal bool TryReadLicense(byte[] licenseBuffer, out DateTime lastConnectionDate)
        {
            // A null buffer and an empty buffer are both rejected before the native call.
            if (licenseBuffer == null || ByteArrayLength.GetLength(licenseBuffer) == 0)
            {
                throw SingletonHolder73.Create(string.Format(ErrorCodes.ValueFormatter.Decode(IntegerBox.Lookup(7464)), IntegerBox.Lookup(4481)));
            }
            // Both locals are assigned before the lambda because the compiler cannot tell that the
            // callback runs. The native call overwrites them through its out parameters, and if
            // the callback never runs, these starting values are what the method uses.
            bool isValid = MessageCodes.GetValue(4340) != 0;
            uint lastConnection = (uint)MessageCodes.GetValue(4344);
            Features.Invoke(new HandleTracker.TrackerCallback(() => Modules.ReadLicense(
                NativeIntConverter.ToNativeInt(Handle),
                NativeIntConverter.ToNativeInt(Version.Handle),
                licenseBuffer, out isValid, out lastConnection,
                NativeIntConverter.ToNativeInt(Features.NativeHandle))), this);
            lastConnectionDate = DateTime.Now.AddSeconds(lastConnection).ToLocalTime();
            return isValid;
        }

        /// <summary>
        /// Gets the additional feature information for the given feature.
        /// </summary>
        /// <param name="featureName">
        /// Name of the feature for which additional information is fetched.
        /// </param>
        /// <param name="featureVersion">
        /// Version of the feature.
        /// </param>
        /// <returns>
        /// The <see cref="FeatureInfo"/>.
        /// </returns>
        internal IFeatureInformation GetFeatureInfo(string featureName, string featureVersion)
        {
            // This starting value is needed because featureCount is captured by the lambda. It is
            // replaced through the out parameter when the native call runs.
            int featureCount = MessageCodes.GetValue(4348);
            Features.Invoke(new HandleTracker.TrackerCallback(() => Modules.GetFeatureInfo(
                NativeIntConverter.ToNativeInt(Handle),
                NativeIntConverter.ToNativeInt(Tags.Handle),
                featureName, featureVersion, out featureCount,
                NativeIntConverter.ToNativeInt(Features.NativeHandle))), this);
            return new FeatureInfo(featureName, featureVersion, featureCount);
        }

        /// <summary>
        /// Refreshes the license of the current license source with the given data.
        /// </summary>
        /// <param name="licenseBuffer">
        /// Byte array that holds the license.
        /// </param>
        internal void RefreshLicense(byte[] licenseBuffer)
        {
            // This is the same check as in TryReadLicense, with a different argument in the
            // message.
            if (licenseBuffer == null || ByteArrayLength.GetLength(licenseBuffer) == 0)
            {
                throw SingletonHolder73.Create(string.Format(ErrorCodes.ValueFormatter.Decode(IntegerBox.Lookup(7464)), IntegerBox.Lookup(4508)));
            }
            // Without a matching source there is no source handle to pass, so this throws before
            // any native call.
            LicenseSourceBase source = Tags.FindSource((LicenseSourceOption)MessageCodes.GetValue(4352));
            if (source == null)
            {
                throw LicenseVariant02.Create(ErrorCodes.ValueFormatter.Decode(IntegerBox.Lookup(7537)));
            }
            // Holding the source's SyncRoot keeps native calls that use this source's handle from
            // overlapping. SetLicenseStatus and CheckLicenseSource take the same lock.
            lock (source.SyncRoot)
            {
                Features.Invoke(new HandleTracker.TrackerCallback(() => Modules.RefreshLicense(
                    NativeIntConverter.ToNativeInt(Handle),
                    NativeIntConverter.ToNativeInt(Version.Handle),
                    licenseBuffer,
                    NativeIntConverter.ToNativeInt(source.Handle),
                    NativeIntConverter.ToNativeInt(Features.NativeHandle))), this);
            }
        }

        /// <summary>
        /// Sets the status of the given license source.
        /// </summary>
        internal void SetLicenseStatus(LicenseSourceBase source, int status)
        {
            lock (source.SyncRoot)
            {
                Features.Invoke(new HandleTracker.TrackerCallback(() => Modules.SetLicenseStatus(
                    NativeIntConverter.ToNativeInt(Handle),
                    NativeIntConverter.ToNativeInt(Version.Handle),
                    NativeIntConverter.ToNativeInt(source.Handle),
                    (ushort)status,
                    NativeIntConverter.ToNativeInt(Features.NativeHandle))), this);
            }
        }

        /// <summary>
        /// Checks the license source, if one is present.
        /// </summary>
        internal void CheckLicenseSource()
        {
            LicenseSourceBase source = Tags.FindSource((LicenseSourceOption)MessageCodes.GetValue(4356));
            // Having no source is not an error here, so the native check is simply skipped.
            if (source != null)
            {
                lock (source.SyncRoot)
                {
                    Features.Invoke(new HandleTracker.TrackerCallback(CheckSourceNative), this);
                }
            }
        }

        /// <summary>
        /// Applies the given license file.
        /// </summary>
        internal void ApplyLicenseFile(LicenseFile licenseFile)
        {
            // This locks on the license file's SyncRoot, so calls on different files do not block
            // each other.
            lock (licenseFile.SyncRoot)
            {
                Features.Invoke(new HandleTracker.TrackerCallback(() => Modules.ApplyLicenseFile(
                    NativeIntConverter.ToNativeInt(Handle),
                    NativeIntConverter.ToNativeInt(licenseFile.Handle),
                    NativeIntConverter.ToNativeInt(Features.NativeHandle))), this);
            }
        }

        /// <summary>
        /// Fetches the license data of the given license server instance.
        /// </summary>
        /// <returns>
        /// The license data, or null if there is none.
        /// </returns>
        internal byte[] FetchLicenseData(LicenseServerInstance serverInstance)
        {
            // Empty is the starting value, so data is assigned before the lambda captures it.
            byte[] data = ByteArrays.Empty;
            if (Features.Invoke(new HandleTracker.TrackerCallback(() => Modules.FetchLicenseData(
                NativeIntConverter.ToNativeInt(Handle),
                NativeIntConverter.ToNativeInt(Version.Handle),
                (int)serverInstance, out data,
                NativeIntConverter.ToNativeInt(Features.NativeHandle))), this))
            {
                // Null and zero-length results both come back as null, so callers check only for
                // null.
                if (data != null && ByteArrayLength.GetLength(data) != 0)
                {
                    return data;
                }
                return null;
            }
            // When Invoke reports failure, the result is also null, whatever data holds.
            return null;
        }

        /// <summary>
        /// Gets the current time less the seconds reported for the given license source.
        /// </summary>
        internal DateTime GetBackdatedTime(LicenseSourceBase source)
        {
            DateTime now;
            TimeSpan span;
            uint seconds = (uint)MessageCodes.GetValue(4360);
            Features.Invoke(new HandleTracker.TrackerCallback(() => Modules.GetElapsedSeconds(
                NativeIntConverter.ToNativeInt(Handle),
                NativeIntConverter.ToNativeInt(Version.Handle),
                NativeIntConverter.ToNativeInt(source.Handle),
                out seconds,
                NativeIntConverter.ToNativeInt(Features.NativeHandle))), this);
            now = DateTime.Now;
            // Convert.ToInt32 throws OverflowException when the uint is above int.MaxValue. The
            // TimeSpan constructor carries seconds past 59, so 90 seconds adds 1 minute 30
            // seconds.
            span = new TimeSpan(MessageCodes.GetValue(4364), MessageCodes.GetValue(4368), Convert.ToInt32(seconds));
            return now.Subtract(span);
        }

        /// <summary>
        /// Gets the expiry time of the given license source.
        /// </summary>
        internal DateTime GetExpiryTime(LicenseSourceBase source)
        {
            DateTime now;
            TimeSpan span;
            int seconds = MessageCodes.GetValue(4372);
            Features.Invoke(new HandleTracker.TrackerCallback(() => Modules.GetRemainingSeconds(
                NativeIntConverter.ToNativeInt(Handle),
                NativeIntConverter.ToNativeInt(Version.Handle),
                NativeIntConverter.ToNativeInt(source.Handle),
                out seconds,
                NativeIntConverter.ToNativeInt(Features.NativeHandle))), this);
            now = DateTime.Now;
            // At or above the looked-up threshold, the result lies after now. Below it, Math.Abs
            // turns the count into a span subtracted from now. Math.Abs throws OverflowException
            // for int.MinValue.
            if (seconds >= MessageCodes.GetValue(4376))
            {
                return now.AddSeconds(seconds);
            }
            span = new TimeSpan(MessageCodes.GetValue(4380), MessageCodes.GetValue(4384), Math.Abs(seconds));
            return now.Subtract(span);
        }

        #endregion

        #region Properties

        internal LicenseCache Cache
        {
            get
            {
                return _cache;
            }
        }

        /// <summary>
        /// The license data of the client, or null if there is none.
        /// </summary>
        internal byte[] LicenseData
        {
            get
            {
                byte[] data = ByteArrays.Empty;
                if (Features.Invoke(new HandleTracker.TrackerCallback(() => Modules.GetLicenseData(
                    NativeIntConverter.ToNativeInt(Handle),
                    NativeIntConverter.ToNativeInt(Version.Handle),
                    out data,
                    NativeIntConverter.ToNativeInt(Features.NativeHandle))), this))
                {
                    // This follows the same rule as FetchLicenseData: a null or empty result and a
                    // failed call all give null.
                    if (data != null)
                    {
                        if (ByteArrayLength.GetLength(data) != 0)
                        {
                            return data;
                        }
                    }
                    return null;
                }
                return null;
            }
        }

        internal string LicenseKey
        {
            get
            {
                // The Getter form of Invoke returns the string read by the native call, so the
                // value comes back through the tracker.
                return Features.Invoke(new HandleTracker.Getter(ReadLicenseKey), this);
            }
            set
            {
                Features.Invoke(new HandleTracker.TrackerCallback(() => Modules.SetLicenseKey(
                    NativeIntConverter.ToNativeInt(Handle),
                    value,
                    NativeIntConverter.ToNativeInt(Features.NativeHandle))), this);
            }
        }

        internal string ProductName
        {
            get
            {
                return Features.Invoke(new HandleTracker.Getter(ReadProductName), this);
            }
            set
            {
                Features.Invoke(new HandleTracker.TrackerCallback(() => Modules.SetProductName(
                    NativeIntConverter.ToNativeInt(Handle),
                    value,
                    NativeIntConverter.ToNativeInt(Features.NativeHandle))), this);
            }
        }

        #endregion

        #region Private Methods

        private void CreateHandles()
        {
            // Every native call passes Handle, so it must be set here before any other member
            // runs.
            Handle = new ClientState(Details);
            _cache = new LicenseCache(Details);
        }

        private bool InitializeNative()
        {
            return Modules.InitializeClient(
                NativeIntConverter.ToNativeInt(Handle),
                NativeIntConverter.ToNativeInt(Version.Handle),
                NativeIntConverter.ToNativeInt(Features.NativeHandle));
        }

        private bool CheckSourceNative()
        {
            return Modules.CheckSource(
                NativeIntConverter.ToNativeInt(Handle),
                NativeIntConverter.ToNativeInt(Details.Tags.Handle),
                NativeIntConverter.ToNativeInt(Features.NativeHandle));
        }

        private string ReadLicenseKey()
        {
            return Modules.GetLicenseKey(NativeIntConverter.ToNativeInt(Handle));
        }

        private string ReadProductName()
        {
            return Modules.GetProductName(NativeIntConverter.ToNativeInt(Handle));
        }

        #endregion

        #region Fields

        private LicenseCache _cache;

        // Licensing client attributes.

        private bool _isClientInitialized;

        #endregion
    }
}
