  /*
   * Builds the licensing objects for one machine and wraps calls into the VelriVia licensing
   * library. Initialize must run first: it derives a host ID from a network card's MAC address,
   * keeping the chosen address in the 32-bit view of the local-machine registry, then creates the
   * license client, file storage and proxy, which share the capability buffer, server address and
   * serialisation folder. Licenses, ActivateTrialLicense and Synchronize each open a fresh
   * licensing session keyed by the host ID and dispose it before returning. Apart from the host ID
   * checks, failures inside these operations are caught and reported as false, an empty list or
   * nothing.
   */
  namespace App.Licensing
  {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Management;
    using System.Net.NetworkInformation;

    using Microsoft.Win32;

    using RENTEREN.LicenseManager.Licensing;
    using RENTEREN.LicenseManager.Licensing.DataTypes;
    using RENTEREN.LicenseManager.Licensing.Validation;

    /// <summary>
    /// Licensing Wrapper Class
    /// </summary>
    internal sealed class LicenseComponent : ILicenseComponent
    {
      #region Private Member(s)

      /// <summary>
      /// Passed unchanged to every licensing session and to each component that Initialize creates.
      /// </summary>
      private readonly byte[] capabilityRequestBuffer;

      [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
      private HostID hostID;

      [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
      private ILicenseManager licenseManager;

      private readonly Uri licensingServer;

      [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
      private IDataStorage privateDataStorage;

      [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
      private IProxyLicensing proxy;
      /// <summary>
      /// Registry subkey and value name under which the chosen MAC address is kept between runs;
      /// both the read and the write go through the 32-bit registry view.
      /// </summary>
      private static string key = Resources.HMILicensing_RegKey;
      private static readonly string regValue = Resources.HIMLicensing_RegValue;

      private readonly System.IO.DirectoryInfo serialisationFolder;

      private readonly Uri webURL;

      #endregion
      #region Constructor(s)

      public LicenseComponent(byte[] capabilityRequestBuffer, System.IO.DirectoryInfo serialisationFolder, Uri licensingServer)
        : this(capabilityRequestBuffer, serialisationFolder, licensingServer, null)
      {
      }

      public LicenseComponent(
        byte[] capabilityRequestBuffer,
        System.IO.DirectoryInfo serialisationFolder,
        Uri licensingServer,
        Uri webURL)
      {
        this.capabilityRequestBuffer = Validator.ThrowIfNull(capabilityRequestBuffer, Resources.HMILicensing_TrialBufferCannotBeNull);
        this.licensingServer = Validator.ThrowIfNull(licensingServer, Resources.HMILicensing_LicensingServerAddressCannotBeNull);
        // May be null; the three-argument constructor passes null, and it is handed on unchecked
        // to LicenseClient.
        this.webURL = webURL;

        // Validation of path for serialisation
        if (!System.IO.Directory.Exists(serialisationFolder.FullName))
          throw new ArgumentException(Resources.HMILicensing_FolderPathMustBeValid);

        this.serialisationFolder = Validator.ThrowIfNull(serialisationFolder, Resources.HMILicensing_FolderPathMustBeValid);
      }

      #endregion
      #region ILicenseComponent

      /// <summary>
      /// Stays null until Initialize sets it, and Licenses and Synchronize throw on a null host ID
      /// before doing any work.
      /// </summary>
      public HostID HostID
      {
        get => this.hostID;

        private set => this.hostID = value;
      }

      public ILicenseManager LicenseManager
      {
        get => this.licenseManager;

        private set => this.licenseManager = value;
      }

      public IDataStorage PrivateDataStorage
      {
        get => this.privateDataStorage;

        private set => this.privateDataStorage = value;
      }

      public IProxyLicensing Proxy
      {
        get => this.proxy;

        private set => this.proxy = value;
      }

      [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
      public void ActivateTrialLicense(byte[] trialBuffer)
      {
        DateTime expiry = default;

        try
        {
          // The expiry argument is passed by ref and not read afterwards; ProcessTrial runs only
          // when TrialIsLoaded reports false. Any failure, including a host ID that was never set,
          // is swallowed.
          using (var licensing = VelriVia.LicensingFactory.GetLicensing(this.capabilityRequestBuffer, this.serialisationFolder.FullName, this.HostID.Value))
          {
            if (!((VelriVia.ITrialLicenses)licensing.LicenseManager).TrialIsLoaded(trialBuffer, ref expiry))
              ((VelriVia.ITrialLicenses)licensing.LicenseManager).ProcessTrial(trialBuffer);
          }
        }
        catch { }
      }

      public bool Initialize()
      {
        var result = true;

        try
        {
          // The host ID is the AnyMACAddress prefix followed by the kept or first-ranked MAC
          // address. If a later step throws, the properties already set keep their values and the
          // method returns false.
          this.HostID = new HostID(Resources.AnyMACAddress + FindHostIDFromSystem());

          this.LicenseManager = new LicenseClient(
            this.capabilityRequestBuffer,
            this.licensingServer,
            this.webURL,
            this.serialisationFolder,
            this.HostID);

          this.PrivateDataStorage = new FileDataStorage(this.capabilityRequestBuffer, this.serialisationFolder, this.HostID);
          this.Proxy = new ProxyLicensing(this.capabilityRequestBuffer, this.licensingServer);
        }
        catch
        {
          result = false;
        }

        return result;
      }

      /// <inheritdoc/>
      public IEnumerable<ILicense> Licenses()
      {
        // Validation
        Validator.ThrowIfNull(this.HostID, Resources.HMILicensing_TheHostIDHasNotBeenSetYet);

        var result = new List<ILicense>();

        try
        {
          using (var licensing = VelriVia.LicensingFactory.GetLicensing(this.capabilityRequestBuffer, this.serialisationFolder.FullName, this.HostID.Value))
            result.AddRange(LicenseExtensions.GetAllLicenses(licensing));
        }
        catch
        {
          // A failure part-way through clears what was gathered, so callers get every license or
          // none.
          result.Clear();
        }

        return result;
      }

      [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
      public bool Synchronize()
      {
        // Validation
        Validator.ThrowIfNull(this.HostID, Resources.HMILicensing_TheHostIDHasNotBeenSetYet);

        var result = false;

        try
        {
          // The server is contacted only when private storage holds no pending activation or
          // deactivation IDs; otherwise the method returns false without sending anything.
          var hasActivated = this.PrivateDataStorage.ActivatingActivationIDs.Any();
          var hasDeactivated = this.PrivateDataStorage.DeactivatingActivationIDs.Any();

          // Only update when no changes has been detected in the activation IDs.
          if (!hasActivated && !hasDeactivated)
          {
            using (var licensing = VelriVia.LicensingFactory.GetLicensing(this.capabilityRequestBuffer, this.serialisationFolder.FullName, this.HostID.Value))
            {
              // The request is built from the session's current license state and sent as one
              // binary message.
              var requestBuffer = LicenseExtensions.BuildDefaultRequest(licensing.LicenseManager);

              using (var comm = VelriVia.CommFactory.Create(this.licensingServer.AbsoluteUri))
              {
                comm.SendBinaryMessage(requestBuffer, out var responseBuffer);

                // A null or zero-length reply counts as a failed sync and leaves the local
                // capabilities untouched.
                result = responseBuffer != null && responseBuffer.Any();

                if (result)
                  ((VelriVia.ICapabilities)licensing.LicenseManager).ProcessCapabilityResponse(responseBuffer);
              }
            }
          }
        }
        catch
        {
          result = false;
        }

        return result;
      }

      #endregion
      #region Private method(s)
      /// <summary>
      /// The registry value is reused only if, with the prefix, it parses as a host ID and still
      /// equals the address string of a present adapter. Otherwise the lowest-ranked adapter
      /// replaces it and is written back; for example, a value left from a removed card is not in
      /// the list, so the card with the smallest index takes its place. Each call to
      /// GetMACAddresses runs the WMI searches again.
      /// </summary>
      private static string FindHostIDFromSystem()
      {
        var regHostID = GetHostIDFromRegistry();

        // Check whether the setting in the registry still is a valid one
        if (!HostID.Parse(Resources.AnyMACAddress + regHostID) || !GetMACAddresses().Select(x => x.Item2.ToString()).Contains(regHostID))
        {
          // Update registry
          var hostID = GetMACAddresses().Select(x => x.Item2).FirstOrDefault();

          // With no adapter found, an empty string is stored and returned.
          regHostID = hostID != null ? hostID.ToString() : string.Empty;

          SetHostIDInRegistry(regHostID);
        }

        return regHostID;
      }

      /// <summary>
      /// Left-joins adapter MAC addresses with card index records by element name, then sorts by
      /// index. An adapter with no matching record gets 255; for adapters A with index 2, B with
      /// index 0 and C unmatched, the order is B, A, C, because OrderBy keeps ties in source order.
      /// A failure while setting up the query leaves the empty result.
      /// </summary>
      private static IEnumerable<(int, PhysicalAddress, string)> GetMACAddresses()
      {
        var result = Enumerable.Empty<(int, PhysicalAddress, string)>();

        try
        {
          var scope = new ManagementScope(Resources.HMILicensing_CimV);

          var cardGapItem =
            from card in new ManagementObjectSearcher(scope, new ObjectQuery(Resources.HMILicensing_NetDev_Gap)).Get().OfType<ManagementObject>()

            select new
              {
                // An index that does not parse also becomes 255, ranking like an adapter with no
                // record.
                CardIndex = int.TryParse(card[Resources.HMILicensing_NetDev_Index].ToString(), out var index) ? index : 255,
                Name = card[Resources.HMILicensing_NetDev_ElementName].ToString()
              };

          var cardAddressItem =
            from adapter in new ManagementObjectSearcher(scope, new ObjectQuery(Resources.HMILicensing_Net_DevMacNativeEthAdapr)).Get().OfType<ManagementObject>()

            select new
              {
                // PhysicalAddress.ToString gives the hex digits with no separators, so that is the
                // form compared with and stored in the registry.
                Address = PhysicalAddress.Parse(adapter[Resources.HMILicensing_Net_DevMacMacAddressAdapr].ToString()), 
                Name = adapter[Resources.HMILicensing_NetDev_ElementName].ToString()
              };

          result = from cAI in cardAddressItem
                   join cGI in cardGapItem on cAI.Name equals cGI.Name into gaps

                   from gap in gaps.DefaultIfEmpty()

                   let cardIndex = gap?.CardIndex ?? 255
                   orderby cardIndex
                   select (cardIndex, cAI.Address, cAI.Name);
        }
        catch { }

        return result;
      }

      /// <summary>
      /// Returns an empty string when the subkey or value is missing or reading fails.
      /// </summary>
      private static string GetHostIDFromRegistry()
      {
        var result = string.Empty;

        try
        {
          using (var baseKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32))
          using (var subKey = baseKey.OpenSubKey(key))
            result = subKey == null ? string.Empty : subKey.GetValue(regValue)?.ToString() ?? string.Empty;
        }
        catch { }

        return result;
      }

      /// <summary>
      /// Creates the subkey if absent. Write failures are ignored, so the chosen address is still
      /// returned for this run even when it could not be stored.
      /// </summary>
      private static void SetHostIDInRegistry(string val)
      {
        try
        {
          using (var baseKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32))
          using (var subKey = baseKey.CreateSubKey(key))
            subKey?.SetValue(regValue, val, RegistryValueKind.String);
        }
        catch { }
      }

      #endregion
    }
  }
