/*
 * Wraps the VelriVia licensing library to activate, deactivate, list and locally save licenses
 * identified by activation IDs. InitializeAsync must succeed first: it creates the licensing
 * object and its private data source, then probes the public services URL once to set
 * IsLicenseServerAvailable. Saved IDs live as one packed byte array in slot 0 of the data source;
 * Save and Delete rewrite it and raise DataStoreCollectionChanged. Activation and deactivation
 * send a binary capability request to the license server, then POST an XML status query for the
 * license details, raising LicenseCollectionChanged on success.
 */
using RENTEREN.LicenseManager.License.Extensions;
using RENTEREN.LicenseManager.License.Messages;
using RENTEREN.LicenseManager.License.Models;
using RENTEREN.LicenseManager.License.Primitives;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using System.Net;
using System.Xml.Linq;
using System.Xml;

namespace RENTEREN.LicenseManager.License.Component
{
    internal sealed class FlexNetEmbedded : ILicenseComponent, IDisposable
    {
        /// <summary>
        /// One static client is shared by every instance and used both for the availability GET and
        /// for the XML status POSTs.
        /// </summary>
        private static readonly HttpClient _http = new HttpClient();
        /// <summary>
        /// Target of the binary capability exchanges in RequestTSLicenseAsync and
        /// RequestLicenseAsync.
        /// </summary>
        private static string _licenseServerUri = "https://licensing-vendor.compliance.example:443/deviceservices";
        /// <summary>
        /// Serves twice: a GET here must return 200 for the server to count as available, and
        /// RequestStatusAsync POSTs its XML query to the same address.
        /// </summary>
        private static string _publicServicesUrl = "https://licensing-vendor-fno.example/flexnet/pubservices/lineitemdetails";


        //
        // internal references
        //
        private bool _disposedValue;
        /// <summary>
        /// Assigned only by a successful InitializeAsync; most members dereference it without a
        /// check, so calling them earlier throws.
        /// </summary>
        private VelriVia.ILicensing _licensing;
        /// <summary>
        /// Slot 0 holds the saved activation IDs in the format written by Serialize.
        /// </summary>
        private VelriVia.IPrivateDataSource _source;

        //
        // events
        //
        public event NotifyCollectionChangedEventHandler DataStoreCollectionChanged;
        /// <summary>
        /// Raised only when an activation or deactivation ends with an OK response;
        /// DataStoreCollectionChanged instead tracks changes to the saved ID list.
        /// </summary>
        public event NotifyCollectionChangedEventHandler LicenseCollectionChanged;

        //
        // api
        //
        public bool IsLicenseServerAvailable { get; private set; }

        /// <summary>
        /// Reads the saved list, removes the ID and writes the list back; if the ID was not saved,
        /// nothing is written and no event fires.
        /// </summary>
        public void Delete(ILicense license)  
		{
            var id = license.NotNull().ActivationID.Clone();
            var old = Deserialize(_source[0]);
            if (old.Contains(id))
            {
                old.Remove(id);
                _source[0] = Serialize(old);

                DataStoreCollectionChanged?.Invoke(
                     this,
                     new NotifyCollectionChangedEventArgs(
                         NotifyCollectionChangedAction.Remove,
                         new List<ILicense>() { license }));
            }
        }

        public void Dispose()  
		{
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Builds licenses from the locally held features. Online, each distinct activation ID is
        /// looked up on the server and failed lookups are dropped; offline, license data comes from
        /// each feature's vendor string with zero available, zero volume and no features. Either
        /// way, a license is returned only if its ID also has at least one usable feature. Example:
        /// features for A, A and B where only A's lookup succeeds give one license A carrying two
        /// features.
        /// </summary>
        public async Task<IEnumerable<ILicense>> GetActivatedLicensesAsync()
        {
            IEnumerable<ILicense> result;

            if (IsLicenseServerAvailable)
            {
                result =
                    // needs to remove duplicate processes as a license id can have many processes
                    // and the response for license id does not contain the expired, suspended, and other processes
                    (await Task.WhenAll(_licensing.LicenseManager
                                .GetFeatureCollection(
                                    VelriVia.LicenseSourceOption.All, true)
                                .Select(x => x.ToActivationID())
                                .Distinct()
                                .Select(x => RequestLicenseInfoAsync(x))))
                            .Where(x => x.OK)
                            .Select(x => x.License);
            }
            else
            {
                result =
                    _licensing
                        .LicenseManager
                        .GetFeatureCollection(VelriVia.LicenseSourceOption.All, true)
                        .Select(x => x.ParseVendorString())
                        .Where(x => x.Item1 != null)
                        .Select(x => new Models.License(
                                        x.Item1,
                                        x.Item2,
                                        x.Item3,
                                        x.Item4,
                                        new LicenseAvailable(0),
                                        new LicenseVolume(0),
                                        new List<IFeature>()))
                        .Distinct();
            }

            // CreateFeature returns null for features it cannot parse or that fail its checks;
            // these are dropped before grouping by activation ID.
            var featuresByActivationID =
                _licensing
                    .LicenseManager
                    .GetFeatureCollection(VelriVia.LicenseSourceOption.All, true)
                    .Select(x => CreateFeature(x))
                    .Where(x => x != null)
                    .GroupBy(x => x.ActivationID);

            List<ILicense> licenses = new List<ILicense>();

            foreach (var features in featuresByActivationID)
            {
                // The result sequence is lazy and is scanned once per group; in the offline branch
                // each scan queries the feature collection again.
                var license = result.FirstOrDefault(x => x.ActivationID.Equals(features.Key));

                if (license != null)
                {
                    // The license is rebuilt so that it carries this group's features instead of
                    // the empty list it was created with.
                    licenses.Add(new Models.License(
                                        license.ActivationID,
                                        new LicenseName(license.Name),
                                        new LicenseVersion(license.Version),
                                        new LicenseTier(license.Tier),
                                        new LicenseAvailable(license.Available),
                                        new LicenseVolume(license.Volume),
                                        features));
                }
            }


            return licenses;
        }

        /// <summary>
        /// Any status other than 200, and any exception, yields false.
        /// </summary>
        public async Task<bool> GetIsLicenseServerAvailableAsync()
        {
            const bool failure = false;

            try
            {
                return
                    (await _http.GetAsync(_publicServicesUrl))
                        .StatusCode == HttpStatusCode.OK;
            }
            catch (HttpRequestException)
            {
                return failure;
            }
            catch (Exception)
            {
                return failure;
            }
        }

        /// <summary>
        /// Each saved ID is looked up on the server in parallel. When the server cannot be reached,
        /// every lookup returns the default tuple and fails, so the result is empty rather than an
        /// exception.
        /// </summary>
        public async Task<IEnumerable<ILicense>> GetSavedLicensesAsync()
        {
            return (await Task.WhenAll(Deserialize(_source[0]).Select(x => RequestLicenseInfoAsync(x))))
                    .Where(x => x.OK)
                    .Select(x => x.License);
        }

        /// <summary>
        /// Library setup runs on the thread pool and every exception turns into false. The
        /// availability probe runs afterwards, whether or not setup succeeded.
        /// </summary>
        public async Task<bool> InitializeAsync(TrustedStoragePath storage, IdentityData identity)
        {
            bool status = false;

            await Task.Run(() =>
            {
                try
                {
                    storage.NotNull();
                    identity.NotNull();

                    _licensing = VelriVia.LicensingFactory.GetLicensing(identity.Value, storage.Value);
                    // Both arguments are 86,400, the number of seconds in 24 hours; CreateFeature
                    // later reads ClockWindbackDetected to mark features as not usable.
                    _licensing.LicenseManager.EnableClockWindbackDetection(24 * 60 * 60, 24 * 60 * 60);
                    _source = _licensing.PrivateDataSource;
                    status = true;
                }
                catch (VelriVia.ElvavelException)
                {
                    status = false;
                }
                catch (ArgumentNullException)
                {
                    status = false;
                }
                catch (HttpRequestException)
                {
                    status = false;
                }
                catch (WebException)
                {
                    status = false;
                }
                catch (VelriVia.ServerResponseException)
                {
                    status = false;
                }
                catch (Exception)
                {
                    status = false;
                }
            });

            // Set only here, so GetActivatedLicensesAsync keeps choosing its online or offline
            // branch from this one probe until InitializeAsync runs again.
            IsLicenseServerAvailable = await GetIsLicenseServerAvailableAsync();

            return status;
        }

        public async Task<bool> RequestTSActivateLicenseAsync()
        {
            return await RequestTSLicenseAsync();
        }

        /// <summary>
        /// A null or empty feature list, meaning the exchange failed or granted nothing for this
        /// ID, gives InValidLicenseResponse without any status lookup.
        /// </summary>
        public async Task<ILicenseResponse> RequestActivateLicenseAsync(ActivationID activationID)
        {
            activationID.NotNull();
            ILicenseResponse response;

            var features = await RequestLicenseAsync(activationID, true);

            if (features != null && features.Any())
            {
                response = await RequestLicenseInfoInternalAsync(activationID, features);

                if (response.OK)
                {
                    LicenseCollectionChanged?.Invoke(
                         this,
                         new NotifyCollectionChangedEventArgs(
                             NotifyCollectionChangedAction.Add,
                             new List<ILicense>() { response.License }));
                }
            }
            else
            {
                response = new InValidLicenseResponse();
            }

            return response;
        }

        public async Task<ILicenseResponse> RequestDeactivateLicenseAsync(ActivationID activationID)
        {
            activationID.NotNull();
            ILicenseResponse response;

            var features = await RequestLicenseAsync(activationID, false);

            // Unlike activation, an empty feature list still goes on to the status lookup; only
            // null, a failed exchange, yields InValidLicenseResponse.
            if (features != null)
            {
                response = await RequestLicenseInfoInternalAsync(activationID, features);

                if (response.OK)
                {
                    LicenseCollectionChanged?.Invoke(
                         this,
                         new NotifyCollectionChangedEventArgs(
                             NotifyCollectionChangedAction.Remove,
                             new List<ILicense>() { response.License }));
                }
            }
            else
            {
                response = new InValidLicenseResponse();
            }

            return response;
        }

        /// <summary>
        /// Looks up server status only; the resulting license carries no features.
        /// </summary>
        public Task<ILicenseResponse> RequestLicenseInfoAsync(ActivationID activationID)
        {
            return RequestLicenseInfoInternalAsync(activationID, new List<IFeature>());
        }

        /// <summary>
        /// Mirrors Delete: the ID is appended and the event fires only when it was not already
        /// saved.
        /// </summary>
        public void Save(ILicense license)
        {
            var id = license.NotNull().ActivationID.Clone();
            var old = Deserialize(_source[0]);
            if (!old.Contains(id))
            {
                old.Add(id);
                _source[0] = Serialize(old);

                DataStoreCollectionChanged?.Invoke(
                     this,
                     new NotifyCollectionChangedEventArgs(
                         NotifyCollectionChangedAction.Add,
                         new List<ILicense>() { license }));
            }
        }



        //
        // helpers - static
        //
        private static IList<ActivationID> Deserialize(byte[] data)
        {
            // Each ID takes a fixed 23 ASCII bytes, the length of this template string.
            int size = "XXX-XXXX-XXXX-XXXX-XXXX".Length;

            List<ActivationID> result = new List<ActivationID>();

            // Expected layout is one count byte followed by 23-byte IDs, e.g. two IDs give 1 + 46
            // = 47 bytes and (47 - 1) % 23 == 0. A null, empty or misaligned array reads as no
            // saved IDs.
            if (data != null && data.Length > 0 && (data.Length - 1) % size == 0)
            {
                // The loop trusts this header for how many IDs to read.
                byte count = data[0];

                for (int i = 0; i < count; ++i)
                {
                    var id = Encoding.ASCII.GetString(data.Skip(1).Skip(i * size).Take(size).ToArray());
                    result.Add(new ActivationID(id));
                }
            }

            return result;
        }

        /// <summary>
        /// On failure returns the default tuple with every element null;
        /// RequestLicenseInfoInternalAsync treats a null activation ID as invalid.
        /// </summary>
        private static async Task<(ActivationID, LicenseName, LicenseVersion, LicenseTier, LicenseAvailable, LicenseVolume)> RequestStatusAsync(ActivationID activationID)
        {
            (ActivationID, LicenseName, LicenseVersion, LicenseTier, LicenseAvailable, LicenseVolume) result = default;

            try
            {
                string actID = activationID.Clone().Value;
                string xmlContent = $"<?xml version=\"1.0\" encoding=\"UTF-8\"?>" +
                                    $"<Request xmlns=\"urn:com.macrovision:flexnet/operations/publicservices\"><ActivationId>{actID}</ActivationId></Request>";
                StringContent requestBody = new StringContent(xmlContent, Encoding.UTF8, "text/xml");
                var response = await _http.PostAsync(_publicServicesUrl, requestBody);
                
                string responseContent = "";
                // For a status other than 200 the content stays empty, so XDocument.Parse throws
                // XmlException, which is caught below and leaves the default result.
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    responseContent = await response.Content.ReadAsStringAsync();
                }
                var xDoc = XDocument.Parse(responseContent);

                result = xDoc.ParsePublicServiceResponse(actID);
            }
            catch (HttpRequestException)
            {
            }
            catch (TaskCanceledException)
            {
            }
            catch (XmlException)
            {

            }
            return result;
        }

        /// <summary>
        /// Inverse of Deserialize: it concatenates the ASCII bytes of every ID and then puts the
        /// count at index 0. It reads back correctly only when each ID is exactly 23 ASCII
        /// characters.
        /// </summary>
        private static byte[] Serialize(IList<ActivationID> ids)
        {
            var result =
                ids
                 .Select(x => x.Clone())
                 .Select(x => x.Value)
                 .Select(x => Encoding.ASCII.GetBytes(x))
                 .SelectMany(x => x)
                 .ToList();

            // file must encode count of ids
            result.Insert(0, (byte)ids.Count);

            return result.ToArray();
        }


        //
        // helpers
        //
        private IFeature CreateFeature(VelriVia.IFeature feature)
        {
            // Null signals the caller to skip this feature; each caught exception leaves it null.
            IFeature result = null;
            try
            {
                (ActivationID activationID, _, _, _, bool isValid, bool isValidProject) = feature.ParseVendorString();

                // Thrown only to reach the ArgumentException handler below, so features that fail
                // the project check are skipped.
                if (!isValidProject)
                {
                    throw new ArgumentException(nameof(isValidProject));
                }

                string name = feature.Name;
                string version = feature.Version;
                // `.Value` throws InvalidOperationException when StartDate is null; it is caught
                // below, so a feature with no start date is skipped.
                DateTime startDate = feature.StartDate.Value;
                DateTime? endDate = feature.Expiration;
                // Usable only when the library reports no acquisition error and no clock windback
                // has been detected.
                bool status =
                    feature.ValidStatusForAcquisition() == VelriVia.ErrorCode.None
                    && !_licensing.LicenseManager.ClockWindbackDetected;

                result = new Feature(activationID, new FeatureName(name), new FeatureVersion(version), isValid, startDate, endDate, status);
            }
            catch (ArgumentNullException)
            {
            }
            catch (ArgumentOutOfRangeException)
            {
            }
            catch (FormatException)
            {
            }
            catch (ArgumentException)
            {
            }
            catch (InvalidOperationException)
            {
            }

            return result;
        }

        /// <summary>
        /// The _disposedValue flag makes repeated calls no-ops.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (!_disposedValue)
            {
                if (disposing)
                {
                    // Nulling the source makes later Save, Delete or GetSavedLicensesAsync calls
                    // throw instead of touching a disposed library.
                    _source = null;
                    // _licensing is null if InitializeAsync never assigned it.
                    _licensing?.Dispose();
                    _licensing = null;
                }
                _disposedValue = true;
            }
        }


        /// <summary>
        /// Sends a capability request that names no rights IDs and passes the response to the
        /// library; returns true only when no exception occurs.
        /// </summary>
        private Task<bool> RequestTSLicenseAsync()
        {
            return Task.Run(() =>
            {
                try
                {
                    VelriVia.ICapabilityRequestOptions options = _licensing.LicenseManager.CreateCapabilityRequestOptions();
                    options.ForceResponse = true;

                    //Activate TS floating token
                    byte[] capabilityRequest = _licensing.LicenseManager.CreateCapabilityRequest(options).ToArray();

                    byte[] capabilityResponse;
                    VelriVia.ICommunication clientComm = VelriVia.CommFactory.Create(_licenseServerUri);
                    clientComm.SendBinaryMessage(capabilityRequest, out capabilityResponse);

                    _licensing.LicenseManager.ProcessCapabilityResponse(capabilityResponse);

                    return true;
                }
                catch (HttpRequestException)
                {
                    return false;
                }
                catch (WebException)
                {
                    return false;
                }
                catch (VelriVia.ServerResponseException)
                {
                    return false;
                }
                catch (VelriVia.ElvavelException)
                {
                    return false;
                }
                catch (Exception)
                {
                    return false;
                }
            });
        }

        private Task<IEnumerable<IFeature>> RequestLicenseAsync(ActivationID activationID, bool isActivate)
        {
            return Task.Run(() =>
            {
                IEnumerable<IFeature> features = null;

                try
                {
                    VelriVia.ICapabilityRequestOptions capabilityReqOptions =
                        _licensing.LicenseManager.CreateCapabilityRequestOptions();

                    // Requests a count of 1 of this ID when activating and 0 when deactivating.
                    capabilityReqOptions.AddRightsId(
                        activationID.Clone().Value,
                        isActivate ? 1 : 0);

                    capabilityReqOptions.ForceResponse = true;

                    byte[] capReq = _licensing.LicenseManager.CreateCapabilityRequest(capabilityReqOptions).ToArray();

                    byte[] capResp;
                    VelriVia.ICommunication clientComm = VelriVia.CommFactory.Create(_licenseServerUri);
                    // The response is processed by the library and its features are kept only when
                    // CreateFeature accepts them and they belong to the requested ID.
                    clientComm.SendBinaryMessage(capReq, out capResp);

                    // return license information
                    features =
                        _licensing
                            .LicenseManager
                            .ProcessCapabilityResponse(capResp)
                            .FeatureCollection
                            .Select(x => CreateFeature(x))
                            .Where(x => x != null && x.ActivationID.Equals(activationID))
                            .ToList();
                }
                catch (HttpRequestException)
                {
                    // Every failure returns null, which callers tell apart from an empty list to
                    // decide whether the exchange failed.
                    return default;
                }
                catch (WebException)
                {
                    return default;
                }
                catch (VelriVia.ServerResponseException)
                {
                    return default;
                }
                catch (VelriVia.ElvavelException)
                {
                    return default;
                }
                catch (Exception)
                {
                    return default;
                }

                return features;
            });
        }

        /// <summary>
        /// Combines the server status with the caller's features; a null ID from RequestStatusAsync
        /// means the lookup failed and gives InValidLicenseResponse.
        /// </summary>
        private async Task<ILicenseResponse> RequestLicenseInfoInternalAsync(ActivationID activationID, IEnumerable<IFeature> features)
        {
            var (actID, name, version, tier, avail, vol) = await RequestStatusAsync(activationID.NotNull());

            ILicenseResponse result;

            if (actID != null)
            {
                result = new ValidLicenseResponse(new Models.License(actID, name, version, tier, avail, vol, features));
            }
            else
            {
                result = new InValidLicenseResponse();
            }

            return result;
        }
    }
}
