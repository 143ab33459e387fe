using System;
using System.Collections.Generic;

/// <summary> Interop </summary>
namespace Interop
{
    /// <summary> ILicenseHandle </summary>
    internal interface ILicenseHandle : VelriVia.ILicense, VelriVia.IExtendedLicensingAttributes, IDisposable
    {
        /// <summary> IsValid2 </summary>
        bool IsValid2 { get; }
    }

    /// <summary> IHostInfo </summary>
    internal interface IHostInfo
    {
        /// <summary> HostIdentity </summary>
        KeyValuePair<VelriVia.HostIdEnum, string> HostIdentity { get; }

        /// <summary> ExpiresOn </summary>
        Nullable<DateTime> ExpiresOn { get; }
    }

    /// <summary> ILicenseDetails </summary>
    internal interface ILicenseDetails
    {
        /// <summary> Product </summary>
        ProductInfo Product { get; }

        /// <summary> Edition </summary>
        EditionInfo Edition { get; }

        /// <summary> Version </summary>
        VersionInfo Version { get; }

        /// <summary> Seats </summary>
        SeatInfo Seats { get; }

        /// <summary> Features </summary>
        HandleTracker Features { get; }

        /// <summary> Modules </summary>
        NativeApi Modules { get; }

        /// <summary> Tags </summary>
        TagCollection Tags { get; }
    }
}
