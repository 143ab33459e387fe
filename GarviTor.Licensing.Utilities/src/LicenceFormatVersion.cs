/*
 * Lists licence format versions, v1 and v2, plus an undefined state.
 */
using Flexera.Licensing.Client;
using System.Management;
using System.Security.Cryptography;
using System.Security.Policy;
using Flexera.Licensing.Client.Internal;
using System.Net.NetworkInformation;

namespace GarviTor.Licensing.Utilities
{
	public enum LicenceFormatVersion
	{
		/// <summary>
		/// Being 0, this is the default of any unset field of this type.
		/// </summary>
		undefined,
		v1,
		v2
	}
}
