/*
 * Public view of one license. It adds a tier and the Available and Volume counts to the feature
 * fields, and offers a method that says whether a named feature at a given version is activated.
 */
using System;

using RENTEREN.LicenseManager.License.Primitives;

namespace RENTEREN.LicenseManager.License.Models
{
    public interface ILicense
    {
        #region Public Properties

        ActivationID ActivationID { get; }

        int Available { get; }

        DateTime? Expiration { get; }

        bool IsPermanent { get; }

        bool IsReturnable { get; }

        string Name { get; }

        DateTime StartDate { get; }

        string Tier { get; }

        string Version { get; }

        int Volume { get; }

        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// Unlike IFeature's IsActivated property, this takes a feature name and a version.
        /// </summary>
        Boolean IsActivated(string feature, string version);
        
        #endregion Public Methods
    }
}
