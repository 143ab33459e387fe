/*
 * Declares a read-only contract exposing a name, version string and 64-bit count.
 */
using System;

namespace VelriVia
{
    public interface ICommonLicensingAttributes
    {
        string Name { get; }
        string Version { get; }
        long Count { get; }
    }
}
