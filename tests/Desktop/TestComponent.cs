using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using RENTEREN.LicenseManager.Licensing;
using RENTEREN.LicenseManager.Licensing.DataTypes;

namespace Tests.Desktop
{
    /// <summary>
    /// The tests' own licence component: it keeps its lists in memory, and its manager accepts a
    /// response only when it equals the request it made.
    /// </summary>
    internal sealed class TestComponent : ILicenseComponent, ILicenseManager, IDataStorage
    {
        public static readonly byte[] Request = { 7, 8, 9 };

        public bool Initialized = true;
        public bool Synchronized = true;
        public readonly List<ActivationID> Saved = new(), Activating = new(), Deactivating = new();
        public readonly List<ILicense> Installed = new();

        public HostID HostID { get; } = new HostID("0123456789ABCDEF");
        public ILicenseManager LicenseManager => this;
        public IDataStorage PrivateDataStorage => this;
        public IProxyLicensing Proxy => null;
        public bool Initialize() => Initialized;
        public bool Synchronize() => Synchronized;
        public void ActivateTrialLicense(byte[] trialBuffer) => throw new NotSupportedException();
        public IEnumerable<ILicense> Licenses() => Installed;

        public ILicense Activate(ActivationID activationID) => null;
        public bool Deactivate(ActivationID activationID) => false;
        public Task<ILicenseInfo> InquireAsync(ActivationID activationID) => Task.FromResult<ILicenseInfo>(new TestLicense(activationID));
        public byte[] CreateActivateRequest(ActivationID activationID) => Request;
        public byte[] CreateDeactivateRequest(ActivationID activationID) => Request;
        public ILicense LoadActivateResponse(ActivationID activationID, byte[] responseData) => responseData.SequenceEqual(Request) ? new TestLicense(activationID) : null;
        public bool LoadDeactivateResponse(ActivationID activationID, byte[] responseData) => responseData.SequenceEqual(Request);
        public byte[] SendActivateRequest(byte[] requestData) => null;
        public byte[] SendDeactivateRequest(byte[] requestData) => null;

        public IEnumerable<ActivationID> ActivationIDs => Saved;
        public IEnumerable<ActivationID> ActivatingActivationIDs => Activating;
        public IEnumerable<ActivationID> DeactivatingActivationIDs => Deactivating;
        public bool Save(ActivationID activationID) { Saved.Add(activationID); return true; }
        public bool Remove(ActivationID activationID) => Saved.Remove(activationID);
        public bool SaveActivatingActivationID(ActivationID activationID) { Activating.Add(activationID); return true; }
        public bool RemoveActivatingActivationID(ActivationID activationID) => Activating.Remove(activationID);
        public bool SaveDeactivatingActivationID(ActivationID activationID) { Deactivating.Add(activationID); return true; }
        public bool RemoveDeactivatingActivationID(ActivationID activationID) => Deactivating.Remove(activationID);
    }

    internal sealed class TestLicense : ILicense, ILicenseInfo
    {
        public TestLicense(ActivationID id) => ActivationID = id;

        /// <summary>
        /// ActivationID keeps its value under DPAPI, which only Windows has; elsewhere the tests
        /// use an ID without a value, which is all the code under test reads of it.
        /// </summary>
        public static ActivationID NewId() => OperatingSystem.IsWindows()
            ? new ActivationID("AB1-CD23-EF45-GH67-IJ89")
            : (ActivationID)RuntimeHelpers.GetUninitializedObject(typeof(ActivationID));

        public ActivationID ActivationID { get; }
        public PartNumber PartNumber { get; } = new PartNumber("PN-1");
        public LicenseName Name { get; } = new LicenseName("Runtime");
        public LicenseModel Model { get; } = new LicenseModel("Perpetual");
        public LicenseVersion Version { get; } = new LicenseVersion(6);
        public bool IsPermanent => true;
        public LicenseTier Tier => LicenseTier.Basic;
        public LicenseAvailable Available { get; } = new LicenseAvailable(1);
        public LicenseVolume Volume { get; } = new LicenseVolume(1);
        public DateTime? Expiry => null;
        public DateTime? FinalExpiry => null;
        public bool IsValid(string name) => false;
    }

    public sealed class WindowsFactAttribute : FactAttribute
    {
        public WindowsFactAttribute()
        {
            if (!OperatingSystem.IsWindows())
                Skip = "ActivationID needs DPAPI, which only Windows has";
        }
    }
}
