/*
 * Declares read-only access to a license's source, features, settings, key, server and an untyped
 * context object.
 */
using VelriVia;
namespace Interop
{
    internal interface ILicenseContext
    {
        LicenseSourceType LicenseSource { get; }
        IFeatureCollection Features { get; }
        ReadOnlyDictionary Settings { get; }
        string LicenseKey { get; }
        LicenseServerInstance LicenseServer { get; }
        object Context { get; }
    }
}
