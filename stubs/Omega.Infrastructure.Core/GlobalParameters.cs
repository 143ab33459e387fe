// Stand-in for Omega.Infrastructure.Core.GlobalParameters, the gateway's settings, which are not
// part of this source. It reads the two values that OEGWeb uses from the running program's
// application settings (appSettings in OEGWeb's App.config).
using System.Configuration;

namespace Omega.Infrastructure.Core
{
    public sealed class GlobalParameters
    {
        public static GlobalParameters Instance { get; } = new GlobalParameters();

        private GlobalParameters()
        {
            EnableHTTPS = bool.Parse(ConfigurationManager.AppSettings["EnableHTTPS"] ?? "false");
            WebServerPort = int.Parse(ConfigurationManager.AppSettings["WebServerPort"] ?? "80");
        }

        public bool EnableHTTPS { get; }

        public int WebServerPort { get; }
    }
}
