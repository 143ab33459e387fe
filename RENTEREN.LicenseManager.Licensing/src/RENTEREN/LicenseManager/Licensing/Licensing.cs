using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using System.Management;
using System.Security.Cryptography;
using System.Net.Http;
using System.Xml.Serialization;

using RENTEREN.LicenseManager.Licensing.DataTypes;

namespace RENTEREN.LicenseManager.Licensing
{
    public enum LicenseTier
    {
        /// <summary>
        /// None is declared first, so it is the default value (0) of an unset LicenseTier. The
        /// numeric values follow declaration order, so inserting or reordering members changes the
        /// value of every later tier.
        /// </summary>
        None,       // No license
        Trial,
        Basic,
        Professional,
        Enterprise,
        Complete,
        Stock,
        Opex,
        Labs,
        Tier4,
        BuiltIn,
        Undefined,
        Unknown,
    }

    /// <summary>
    /// License type definitions.
    /// </summary>
    public interface ILicenseBase
    {
        ActivationID ActivationID { get; }
        PartNumber PartNumber { get; }
        LicenseName Name { get; }
        LicenseModel Model { get; }
        LicenseVersion Version { get; }
        bool IsPermanent { get; }

        LicenseTier Tier { get; }
    }

    /// <summary>
    /// License information definition.
    /// </summary>
    public interface ILicenseInfo : ILicenseBase
    {
        LicenseAvailable Available { get; }
        LicenseVolume Volume { get; }
    }

    /// <summary>
    /// Setup and provision a license.
    /// </summary>
    public interface ILicense : ILicenseBase
    {
        /// <summary>
        /// Both dates can be null, so callers must handle a license with no expiry date.
        /// </summary>
        DateTime? Expiry { get; }
        DateTime? FinalExpiry { get; }

        bool IsValid(string name);
    }

    /// <summary>
    /// Setup and provision a feature.
    /// </summary>
    public interface IFeature
    {
        FeatureName Name { get; }
        bool IsActivated { get; }
    }

    /// <summary>
    /// License manager interface.
    /// </summary>
    public interface ILicenseManager
    {
        /// <summary>
        /// Activate and Deactivate work in one call. The byte-array methods below split the same
        /// work into steps: the output of each Create call is the input of the Send call, whose
        /// output is the response given to the Load call.
        /// </summary>
        ILicense Activate(ActivationID activationID);

        bool Deactivate(ActivationID activationID);

        /// <summary>
        /// This is the only asynchronous member; every other call blocks until it completes.
        /// </summary>
        Task<ILicenseInfo> InquireAsync(ActivationID activationID);

        /// <summary>
        /// Creates an activation request data from the specified activation ID.
        /// </summary>
        byte[] CreateActivateRequest(ActivationID activationID);

        /// <summary>
        /// Creates a deactivation request data from the specified activation ID.
        /// </summary>
        byte[] CreateDeactivateRequest(ActivationID activationID);

        /// <summary>
        /// Loads an activation response from the specified one.
        /// </summary>
        ILicense LoadActivateResponse(ActivationID activationID, byte[] responseData);

        /// <summary>
        /// Loads an deactivation response from the specified one.
        /// </summary>
        bool LoadDeactivateResponse(ActivationID activationID, byte[] responseData);

        /// <summary>
        /// Sends the specified end-user request to the license server to consent for activation.
        /// </summary>
        byte[] SendActivateRequest(byte[] requestData);

        /// <summary>
        /// Sends the specified end-user request to the license server to consent for deactivation.
        /// </summary>
        byte[] SendDeactivateRequest(byte[] requestData);
    }

    /// <summary>
    /// License manager launcher interface.
    /// </summary>
    public interface ILicenseManagerLauncher
    {
        void Launch();
    }

    /// <summary>
    /// Proxy to commnunicate with a proxy server.
    /// </summary>
    public interface IProxyLicensing
    {
        /// <summary>
        /// One call covers several activation IDs for a single host and returns raw response data.
        /// </summary>
        byte[] Activate(HostID hostID, IEnumerable<ActivationID> activationIDs);

        byte[] Deactivate(HostID hostID, IEnumerable<ActivationID> activationIDs);
    }

    /// <summary>
    /// Implement the licensing engine component.
    /// </summary>
    public interface ILicenseComponent
    {
        /// <summary>
        /// Host ID
        /// </summary>
        HostID HostID { get; }

        /// <summary>
        /// License manager
        /// </summary>
        ILicenseManager LicenseManager { get; }

        IDataStorage PrivateDataStorage { get; }

        IProxyLicensing Proxy { get; }

        bool Initialize();

        bool Synchronize();

        void ActivateTrialLicense(byte[] trialBuffer);

        /// <summary>
        /// Return the license list.
        /// </summary>
        IEnumerable<ILicense> Licenses();
    }

    /// <summary>
    /// Data stroage interface.
    /// </summary>
    public interface IDataStorage
    {
        /// <summary>
        /// Each list has its own Save and Remove pair, so moving an ID from one list to another
        /// takes two calls.
        /// </summary>
        IEnumerable<ActivationID> ActivationIDs { get; }
        IEnumerable<ActivationID> ActivatingActivationIDs { get; }
        IEnumerable<ActivationID> DeactivatingActivationIDs { get; }

        bool Save(ActivationID activationID);
        bool Remove(ActivationID activationID);

        bool SaveActivatingActivationID(ActivationID activationID);
        bool RemoveActivatingActivationID(ActivationID activationID);

        bool SaveDeactivatingActivationID(ActivationID activationID);
        bool RemoveDeactivatingActivationID(ActivationID activationID);
    }
}
