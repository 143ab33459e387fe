/*
 * Internal view of one licensed feature: its activation ID, name and version, start date, nullable
 * expiration, and flags for activation, permanence and returnability.
 */
using System;

using RENTEREN.LicenseManager.License.Primitives;

namespace RENTEREN.LicenseManager.License.Models
{
    internal interface IFeature
    {
        #region Public Properties

        ActivationID ActivationID { get; }

        DateTime? Expiration { get; }

        bool IsActivated { get; }

        bool IsPermanent { get; }

        bool IsReturnable { get; }

        string Name { get; }

        DateTime StartDate { get; }

        string Version { get; }

        #endregion Public Properties
    }
}
