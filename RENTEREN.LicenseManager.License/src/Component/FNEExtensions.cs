/*
 * Turns licensing data into tuples of typed wrappers. ParsePublicServiceResponse reads an XML
 * service response. ParseVendorString reads a feature's comma-separated vendor string, and
 * ToActivationID is built on it. Both parsers split the version text at a space into a version and
 * a tier, and the tier becomes "" when there is none. Some parse exceptions are caught and turned
 * into a fallback result instead of being rethrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

using VelriVia;

using RENTEREN.LicenseManager.License.Primitives;

namespace RENTEREN.LicenseManager.License.Component
{
    internal static class FNEExtensions
    {
        #region Public Methods

        public static (ActivationID, LicenseName, LicenseVersion, LicenseTier, LicenseAvailable, LicenseVolume) ParsePublicServiceResponse(this XDocument document, string actId)
        {
            try
            {
                string activationId = "";
                string productName = "";
                string productVersion = "";
                string productTier = "";
                int numberOfRemainingCopies = -1;
                int numberOfCopies = -1;

                // Renaming every element to its local name removes namespaces, so the plain XName
                // lookups below match whatever namespace the response uses.
                foreach (var elem in document.Descendants())
                { elem.Name = elem.Name.LocalName; }

                var xmlResponse = document.Element(XName.Get("Response"));
                var statusInfo = xmlResponse.Element(XName.Get("StatusInfo"));
                var status = statusInfo.Element(XName.Get("StatusCode")).Value;

                // Any status other than "200" skips parsing and returns wrapped empty strings with
                // counts of -1, not the all-null tuple.
                if (status == "200")
                {
                    // The text of ResponseData is itself an XML document, so it is parsed a second
                    // time. If that text is malformed, the XmlException is caught below.
                    var responseData = XDocument.Parse(xmlResponse.Element(XName.Get("ResponseData")).Value);
                    var mainBody = responseData.Element(XName.Get("ActivationIdDetails"));

                    activationId = mainBody.Element(XName.Get("ActivationId")).Value;
                    // If the returned ID differs from actId, that ID is still returned, but the
                    // other fields stay empty and both counts stay -1.
                    if (actId == activationId)
                    {
                        numberOfCopies = int.Parse(mainBody.Element(XName.Get("NumberOfCopies")).Value);
                        numberOfRemainingCopies = int.Parse(mainBody.Element(XName.Get("NumberOfRemainingCopies")).Value);
                        productName = mainBody.Element(XName.Get("ProductName")).Value;
                        // For example, "2.1 Pro" gives version "2.1" and tier "Pro". For "2.1",
                        // ElementAtOrDefault(1) gives null, so the tier becomes "".
                        string[] version = mainBody.Element(XName.Get("ProductVersion")).Value.Split(' ');
                        productVersion = version.ElementAtOrDefault(0);
                        productTier = version.ElementAtOrDefault(1);
                        if (productTier == null)
                        {
                            productTier = "";
                        }
                    }
                }

                return (new ActivationID(activationId),
                        new LicenseName(productName),
                        new LicenseVersion(productVersion),
                        new LicenseTier(productTier),
                        new LicenseAvailable(numberOfRemainingCopies),
                        new LicenseVolume(numberOfCopies));
            }
            catch (XmlException)
            {
                // Each caught exception type yields an all-null tuple, so callers can tell a parse
                // error apart from a non-200 status.
                return (null, null, null, null, null, null);
            }
            catch (InvalidOperationException)
            {
                return (null, null, null, null, null, null);
            }
            catch (ArgumentNullException)
            {
                return (null, null, null, null, null, null);
            }
            catch (ArgumentOutOfRangeException)
            {
                return (null, null, null, null, null, null);
            }
            catch (FormatException)
            {
                return (null, null, null, null, null, null);
            }
        }

        public static (ActivationID, LicenseName, LicenseVersion, LicenseTier, Boolean, Boolean) ParseVendorString(this IFeature feature)
        {
            // This default, with isParsed false and every reference null, is returned when one of
            // the caught exceptions stops parsing.
            var result = (activationId: (ActivationID)null,
                            productName: (LicenseName)null,
                            productVersion: (LicenseVersion)null,
                            productTier: (LicenseTier)null,
                            isReturnable: false,
                            isParsed: false);

            try
            {
                // A string such as ACTID="a1",NAME="X",VER="1.0 Pro",DEACT="1" becomes a
                // dictionary with quotes trimmed from the values. Keys are not trimmed, so a space
                // after a comma changes the key and leads to KeyNotFoundException.
                var activation = feature.VendorString.Split(',').Select(x => x.Split('=')).ToDictionary(k => k[0], v => v[1].Trim('"'));

                var actId = activation["ACTID"];
                var name = activation["NAME"];

                string[] version = activation["VER"].Split(' ');

                var ver = version.ElementAtOrDefault(0);
                var tier = version.ElementAtOrDefault(1);

                if (tier == null)
                {
                    tier = "";
                }

                // Only the exact text "1" counts as returnable.
                var isReturnable = activation["DEACT"] == "1";
                // isParsed reaches the result only after all four keys ACTID, NAME, VER and DEACT
                // have been found.
                var isParsed = true;

                result = (new ActivationID(actId),
                            new LicenseName(name),
                            new LicenseVersion(ver),
                            new LicenseTier(tier),
                            isReturnable,
                            isParsed);
            }
            catch (KeyNotFoundException)
            {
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

            return result;
        }

        /// <summary>
        /// Returns null whenever ParseVendorString falls back to its default.
        /// </summary>
        public static ActivationID ToActivationID(this IFeature feature)
        {
            return feature.ParseVendorString().Item1;
        }

        #endregion Public Methods
    }
}
