/*
 * Wraps a license service in two classes: LicenseClient, which activates, deactivates and inquires
 * about licenses for one host and storage directory, and ProxyLicensing, which sends activation or
 * deactivation requests for a host named per call and returns the raw server reply. Each
 * VelriVia-based operation opens a fresh licensing object from the identity data, storage path and
 * host ID, and builds its request bytes through LicenseExtensions. Where a reply is sent or
 * processed, it goes through a comm object bound to the server URI, and an empty Status collection
 * counts as success. Inquiry instead posts text over a shared HttpClient, unwraps XML from an
 * envelope and turns one matching entry into a LicenseRecord. Apart from argument checks, which
 * throw, each public operation catches every exception and reports failure as null or false.
 */
namespace App.Licensing
{
    using RENTEREN.LicenseManager.Licensing;
    using RENTEREN.LicenseManager.Licensing.DataTypes;
    using RENTEREN.LicenseManager.Licensing.Validation;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Net.Http;
    using System.Text;
    using System.Threading.Tasks;
    using System.Xml;
    /// <summary>
    /// Read-only license description built from comma-separated key:value text plus the volume and
    /// available counts; its identity is the activation ID alone.
    /// </summary>
    internal sealed class LicenseRecord : ILicenseInfo, ILicenseBase
    {
        public LicenseRecord(string licenseText, int volume, int available)
        {
            Validator.ThrowIfNull<string>(licenseText, aw.be.aU());
            // Splits on ',' and then ':' into a dictionary, so "a:1,b:2" gives {a→1, b→2}. Only
            // the first two colon parts are kept, so "k:x:y" maps k to x. A part without ':'
            // throws IndexOutOfRangeException, and a repeated key throws ArgumentException from
            // ToDictionary.
            var fields = (from pair in (from entry in licenseText.Split(new char[] { ',' }) select entry.Split(new char[] { ':' }))
                          select new { Key = pair[0], Value = pair[1] }).ToDictionary(item => item.Key, item => item.Value);
            // Each field is read through the indexer, so a missing key throws KeyNotFoundException
            // and construction fails.
            name = new LicenseName(fields[aw.be.aR()]);
            activationId = new ActivationID(fields[aw.be.ap()]);
            partNumber = new PartNumber(fields[aw.be.aQ()]);
            model = new LicenseModel(fields[aw.be.aq()]);
            // String == is ordinal and case-sensitive, so the model text must match exactly for
            // the record to be permanent.
            isPermanent = Model.Value == aw.be.w();
            this.volume = new LicenseVolume(volume);
            this.available = new LicenseAvailable(available);
            // The version field is a number optionally followed by one space and a tier name. "3"
            // gives version 3 with tier None, while "3 X" needs X to parse as a LicenseTier or
            // ArgumentException is thrown. A non-numeric or empty first token makes int.Parse
            // throw. With three or more tokens the extra ones are ignored and the tier stays None.
            string[] versionParts = fields[aw.be.ar()].Split(new char[] { ' ' });
            version = new LicenseVersion(int.Parse(versionParts.ElementAtOrDefault(0)));
            if (versionParts.Length == 2)
            {
                if (Enum.TryParse(versionParts.ElementAtOrDefault(1), out LicenseTier licenseTier))
                {
                    tier = licenseTier;
                }
                else
                {
                    throw new ArgumentException(aw.be.aS() + versionParts.ElementAtOrDefault(1));
                }
            }
            else
            {
                tier = LicenseTier.None;
            }
        }
        public ActivationID ActivationID => activationId;
        public LicenseAvailable Available => available;
        public bool IsPermanent => isPermanent;
        public LicenseModel Model => model;
        public LicenseName Name => name;
        public PartNumber PartNumber => partNumber;
        public LicenseTier Tier => tier;
        public LicenseVersion Version => version;
        public LicenseVolume Volume => volume;
        /// <summary>
        /// Records are equal when their activation IDs compare equal with ==, whatever their name,
        /// counts or tier. GetHashCode hashes the same ID, so hashed collections agree with Equals.
        /// </summary>
        public override bool Equals(object obj)
        {
            bool result = false;
            if (obj is LicenseRecord other)
            {
                result = ActivationID == other.ActivationID;
            }
            return result;
        }
        public override int GetHashCode()
        {
            return ActivationID.GetHashCode();
        }
        private readonly ActivationID activationId;
        private readonly LicenseAvailable available;
        private readonly bool isPermanent;
        private readonly LicenseModel model;
        private readonly LicenseName name;
        private readonly PartNumber partNumber;
        private readonly LicenseTier tier;
        private readonly LicenseVersion version;
        private readonly LicenseVolume volume;
    }
    /// <summary>
    /// Bound at construction to one host, server, storage directory and identity. Each operation
    /// opens and disposes its own licensing object, so no licensing state is kept between calls.
    /// </summary>
    internal sealed class LicenseClient : ILicenseManager
    {
        /// <summary>
        /// inquiryUri is the only argument that may be null, and only InquireAsync needs it. The
        /// storage directory must exist at this point or ArgumentException is thrown; it is not
        /// rechecked later.
        /// </summary>
        public LicenseClient(byte[] identityData, Uri serverUri, Uri inquiryUri, DirectoryInfo storageDirectory, HostID hostId)
        {
            this.identityData = Validator.ThrowIfNull(identityData, aw.be.Q());
            this.serverUri = Validator.ThrowIfNull(serverUri, aw.be.R());
            this.inquiryUri = inquiryUri;
            this.storageDirectory = Validator.ThrowIfNull(storageDirectory, aw.be.ad());
            if (!Directory.Exists(storageDirectory.FullName))
            {
                throw new ArgumentException(aw.be.ad());
            }
            this.hostId = Validator.ThrowIfNull(hostId, aw.be.aE());
        }
        /// <summary>
        /// Online activation in one call: it builds a request for this single ID, sends it and
        /// processes the reply. It returns the license whose ActivationID matches, or null when the
        /// reply is missing or empty, carries any status entry, lacks that ID, or anything throws.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        public ILicense Activate(ActivationID activationID)
        {
            Validator.ThrowIfNull(activationID, aw.be.ae());
            Validator.ThrowIfNull(hostId, aw.be.aj());
            ILicense license = null;
            try
            {
                using (VelriVia.ILicensing licensing = VelriVia.LicensingFactory.GetLicensing(identityData, storageDirectory.FullName, hostId.Value))
                {
                    byte[] request = LicenseExtensions.CreateActivationRequest(licensing.LicenseManager, new List<ActivationID>() { activationID });
                    using (VelriVia.IComm comm = VelriVia.CommFactory.Create(serverUri.AbsoluteUri))
                    {
                        comm.SendBinaryMessage(request, out byte[] response);
                        if (response != null && response.Any())
                        {
                            VelriVia.ICapabilityResponse capabilityResponse = ((VelriVia.ICapabilities)licensing.LicenseManager).ProcessCapabilityResponse(response);
                            if (!capabilityResponse.Status.Any())
                            {
                                license = LicenseExtensions.GetLicensesFromCollection(capabilityResponse.FeatureCollection).FirstOrDefault(item => item.ActivationID == activationID);
                            }
                        }
                    }
                }
            }
            catch
            {
                license = null;
            }
            return license;
        }
        /// <summary>
        /// Builds the activation request bytes without sending them, and returns null on any error.
        /// Passing them to SendActivateRequest and that reply to LoadActivateResponse repeats the
        /// steps of Activate as separate calls.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        public byte[] CreateActivateRequest(ActivationID activationID)
        {
            Validator.ThrowIfNull(activationID, aw.be.ae());
            Validator.ThrowIfNull(hostId, aw.be.aj());
            byte[] request = null;
            try
            {
                using (VelriVia.ILicensing licensing = VelriVia.LicensingFactory.GetLicensing(identityData, storageDirectory.FullName, hostId.Value))
                {
                    request = LicenseExtensions.CreateActivationRequest(licensing.LicenseManager, new List<ActivationID>() { activationID });
                }
            }
            catch
            {
                request = null;
            }
            return request;
        }
        /// <summary>
        /// Deactivation counterpart of CreateActivateRequest, paired with SendDeactivateRequest and
        /// LoadDeactivateResponse.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        public byte[] CreateDeactivateRequest(ActivationID activationID)
        {
            Validator.ThrowIfNull(activationID, aw.be.ae());
            Validator.ThrowIfNull(hostId, aw.be.aj());
            byte[] request = null;
            try
            {
                using (VelriVia.ILicensing licensing = VelriVia.LicensingFactory.GetLicensing(identityData, storageDirectory.FullName, hostId.Value))
                {
                    request = LicenseExtensions.BuildDeactivationRequest(licensing.LicenseManager, new List<ActivationID>() { activationID });
                }
            }
            catch
            {
                request = null;
            }
            return request;
        }
        /// <summary>
        /// Returns true only when the server sent a non-empty reply whose processed Status is
        /// empty. No reply, an empty reply, any status entry or any exception gives false.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        public bool Deactivate(ActivationID activationID)
        {
            Validator.ThrowIfNull(activationID, aw.be.ae());
            Validator.ThrowIfNull(hostId, aw.be.aj());
            bool result = false;
            try
            {
                using (VelriVia.ILicensing licensing = VelriVia.LicensingFactory.GetLicensing(identityData, storageDirectory.FullName, hostId.Value))
                {
                    byte[] request = LicenseExtensions.BuildDeactivationRequest(licensing.LicenseManager, new List<ActivationID>() { activationID });
                    using (VelriVia.IComm comm = VelriVia.CommFactory.Create(serverUri.AbsoluteUri))
                    {
                        // ToArray creates a new array, so the buffer handed to SendBinaryMessage
                        // is separate from the one just built.
                        byte[] message = request.ToArray();
                        comm.SendBinaryMessage(message, out byte[] response);
                        if (response != null && response.Any())
                        {
                            result = !((VelriVia.ICapabilities)licensing.LicenseManager).ProcessCapabilityResponse(response).Status.Any();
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
        /// <summary>
        /// Asks the inquiry endpoint about an activation ID without opening a licensing object. The
        /// body is the ID's value placed between two fixed text parts and encoded as UTF-8. A
        /// non-success status, unparsable XML, no matching entry or a malformed license string all
        /// end in null.
        /// </summary>
        public async Task<ILicenseInfo> InquireAsync(ActivationID activationID)
        {
            Validator.ThrowIfNull(activationID, aw.be.ae());
            Validator.ThrowIfNull(inquiryUri, aw.be.au());
            ILicenseInfo license = null;
            try
            {
                using (StringContent content = new StringContent(aw.be.aV() + activationID.Clone().Value + aw.be.av(), Encoding.UTF8, aw.be.aW()))
                {
                    using (HttpResponseMessage response = await httpClient.PostAsync(inquiryUri, content))
                    {
                        // Turns a non-2xx status into an exception, so the catch below yields
                        // null.
                        response.EnsureSuccessStatusCode();
                        string responseText = await response.Content.ReadAsStringAsync();
                        XmlNode document = CreateXmlNodeFromString(responseText);
                        license = FindLicense(document);
                    }
                }
            }
            catch
            {
                license = null;
            }
            return license;
        }
        /// <summary>
        /// Processes reply bytes obtained separately, such as from SendActivateRequest. An empty
        /// array returns null before any licensing object is opened; otherwise the result follows
        /// the same rules as Activate.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        public ILicense LoadActivateResponse(ActivationID activationID, byte[] responseData)
        {
            Validator.ThrowIfNull(activationID, aw.be.ae());
            Validator.ThrowIfNull(responseData, aw.be.aK());
            ILicense license = null;
            try
            {
                if (responseData.Any())
                {
                    using (VelriVia.ILicensing licensing = VelriVia.LicensingFactory.GetLicensing(identityData, storageDirectory.FullName, hostId.Value))
                    {
                        VelriVia.ICapabilityResponse capabilityResponse = ((VelriVia.ICapabilities)licensing.LicenseManager).ProcessCapabilityResponse(responseData);
                        if (!capabilityResponse.Status.Any())
                        {
                            license = LicenseExtensions.GetLicensesFromCollection(capabilityResponse.FeatureCollection).FirstOrDefault(item => item.ActivationID == activationID);
                        }
                    }
                }
            }
            catch
            {
                license = null;
            }
            return license;
        }
        /// <summary>
        /// Matches the tail of Deactivate: it returns true only for a non-empty reply whose
        /// processed Status is empty, and false for an empty array or any exception.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        public bool LoadDeactivateResponse(ActivationID activationID, byte[] responseData)
        {
            Validator.ThrowIfNull(activationID, aw.be.ae());
            Validator.ThrowIfNull(responseData, aw.be.aK());
            bool result = false;
            try
            {
                if (responseData.Any())
                {
                    using (VelriVia.ILicensing licensing = VelriVia.LicensingFactory.GetLicensing(identityData, storageDirectory.FullName, hostId.Value))
                    {
                        result = !((VelriVia.ICapabilities)licensing.LicenseManager).ProcessCapabilityResponse(responseData).Status.Any();
                    }
                }
            }
            catch
            {
                result = false;
            }
            return result;
        }
        /// <summary>
        /// Sends the given bytes unchanged. SendDeactivateRequest below does exactly the same, so
        /// the two differ only in name.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        public byte[] SendActivateRequest(byte[] requestData)
        {
            Validator.ThrowIfNull(requestData, aw.be.ak());
            return SendMessage(requestData);
        }
        [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        public byte[] SendDeactivateRequest(byte[] requestData)
        {
            Validator.ThrowIfNull(requestData, aw.be.ak());
            return SendMessage(requestData);
        }
        /// <summary>
        /// Opens a comm object for the server URI on each call and returns the reply it produced.
        /// Any exception yields null, so a caller cannot tell a failed send from an absent reply.
        /// </summary>
        private byte[] SendMessage(byte[] message)
        {
            byte[] response = null;
            try
            {
                using (VelriVia.IComm comm = VelriVia.CommFactory.Create(serverUri.AbsoluteUri))
                {
                    comm.SendBinaryMessage(message, out response);
                }
            }
            catch
            {
                response = null;
            }
            return response;
        }
        /// <summary>
        /// Returns null unless both the volume node and the available node exist. A count that
        /// fails to parse becomes 0, because TryParse's result is ignored. Entries are scanned in
        /// document order and the first whose name child matches is used. An entry without that
        /// child throws NullReferenceException, which InquireAsync turns into null.
        /// </summary>
        private static ILicenseInfo FindLicense(XmlNode document)
        {
            ILicenseInfo license = null;
            var volumeNode = document.SelectSingleNode(aw.be.aL());
            var availableNode = document.SelectSingleNode(aw.be.al());
            if (volumeNode != null && availableNode != null)
            {
                int.TryParse(volumeNode.InnerText, out int volume);
                int.TryParse(availableNode.InnerText, out int available);
                var entries = document.SelectNodes(aw.be.aM());
                foreach (XmlNode entry in entries)
                {
                    var entryName = entry.SelectSingleNode(aw.be.am()).InnerText;
                    if (entryName == aw.be.aN())
                    {
                        var licenseText = entry.SelectSingleNode(aw.be.t()).InnerText;
                        license = new LicenseRecord(licenseText, volume, available);
                        break;
                    }
                }
            }
            return license;
        }
        /// <summary>
        /// The reply is an envelope whose selected node holds the real XML as text, so parsing
        /// happens twice. First the envelope is parsed, with a namespace prefix registered for the
        /// XPath query; then the node's inner text is loaded as a second document. If that node is
        /// missing, an empty document is returned, and FindLicense finds nothing in it and returns
        /// null.
        /// </summary>
        private static XmlNode CreateXmlNodeFromString(string xml)
        {
            XmlDocument envelope = new XmlDocument();
            // With no resolver, external DTDs and entities are not fetched while loading.
            envelope.XmlResolver = null;
            envelope.LoadXml(xml);
            XmlNamespaceManager namespaceManager = new XmlNamespaceManager(envelope.NameTable);
            namespaceManager.AddNamespace(aw.be.an(), aw.be.aO());
            XmlDocument result = new XmlDocument();
            result.XmlResolver = null;
            XmlNode payloadNode = envelope.SelectSingleNode(aw.be.ao(), namespaceManager);
            if (payloadNode != null)
            {
                result.LoadXml(payloadNode.InnerText);
            }

            return result;
        }
        private readonly Uri serverUri;
        private readonly HostID hostId;
        private readonly byte[] identityData;
        private readonly Uri inquiryUri;
        private readonly DirectoryInfo storageDirectory;
        /// <summary>
        /// A single HttpClient shared by all instances and reused for every inquiry rather than
        /// created per call.
        /// </summary>
        private static readonly HttpClient httpClient = new HttpClient();
    }
    /// <summary>
    /// Handles requests for any host passed per call and for several activation IDs at once. It
    /// returns the server's reply bytes without processing them and keeps no storage directory.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    internal sealed class ProxyLicensing : IProxyLicensing
    {
        public ProxyLicensing(byte[] identityData, Uri serverUri)
        {
            this.identityData = Validator.ThrowIfNull(identityData, aw.be.Q());
            this.serverUri = Validator.ThrowIfNull(serverUri, aw.be.R());
        }
        public byte[] Activate(HostID hostID, IEnumerable<ActivationID> activationIDs)
        {
            Validator.ThrowIfNull(hostID, aw.be.aE());
            Validator.ThrowIfNull(activationIDs, aw.be.aP());
            byte[] response = null;
            // The licensing object is opened with a null storage path.
            string storagePath = null;
            try
            {
                using (VelriVia.ILicensing licensing = VelriVia.LicensingFactory.GetLicensing(identityData, storagePath, hostID.Value))
                {
                    byte[] request = LicenseExtensions.CreateActivationRequest(licensing.LicenseManager, activationIDs);
                    VelriVia.IComm comm = VelriVia.CommFactory.Create(serverUri.AbsoluteUri);
                    // Any exception below is ignored. If SendBinaryMessage had not returned when
                    // it was raised, response is still null; otherwise it keeps the reply it
                    // received.
                    comm.SendBinaryMessage(request, out response);
                }
            }
            catch
            {
                // ignore
            }
            return response;
        }
        /// <summary>
        /// Mirrors Activate, but builds a deactivation request for the given IDs and returns the
        /// raw reply or null.
        /// </summary>
        public byte[] Deactivate(HostID hostID, IEnumerable<ActivationID> activationIDs)
        {
            Validator.ThrowIfNull(hostID, aw.be.aE());
            Validator.ThrowIfNull(activationIDs, aw.be.aP());
            byte[] response = null;
            string storagePath = null;
            try
            {
                using (VelriVia.ILicensing licensing = VelriVia.LicensingFactory.GetLicensing(identityData, storagePath, hostID.Value))
                {
                    byte[] request = LicenseExtensions.BuildDeactivationRequest(licensing.LicenseManager, activationIDs);
                    VelriVia.IComm comm = VelriVia.CommFactory.Create(serverUri.AbsoluteUri);
                    comm.SendBinaryMessage(request, out response);
                }
            }
            catch
            {
                // ignore
            }
            return response;
        }
        private readonly Uri serverUri;
        private readonly byte[] identityData;
    }
}
