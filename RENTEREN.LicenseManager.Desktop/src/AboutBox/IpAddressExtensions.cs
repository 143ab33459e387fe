/*
 * Extension checks on an address: whether a node already holds it, whether the local host resolves
 * to it, or whether it is the loopback address.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;

using RENTEREN.LicenseManager.Desktop.Pages.Common;

namespace AboutBox
{
   internal static class IpAddressExtensions
   {
      public static bool IsAssignedToAnyNode (this IPAddress ipAddress, IEnumerable<IExternalNode> nodes) => nodes.Select (each => each.IPAddress).Any (each => ipAddress.Equals (each));

      /// <summary>
      /// Only the IPv4 addresses of the local host name are compared, so an IPv6 local address
      /// never matches.
      /// </summary>
      public static bool IsLocalMachineAddress (this IPAddress ipAddress) => Dns.GetHostAddresses (Dns.GetHostName()).Where (each => each.AddressFamily == AddressFamily.InterNetwork).Any (each => each.Equals (ipAddress));

      public static bool IsLoopbackAddress (this IPAddress ipAddress) => IPAddress.Loopback.Equals (ipAddress);
   }
}
