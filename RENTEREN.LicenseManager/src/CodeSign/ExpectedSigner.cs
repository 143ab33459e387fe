/*
 * Holds CN, preset to a fixed string, plus DN and Thumbprint fields that start null.
 */
using System.Runtime.ConstrainedExecution;
using System.Security.Cryptography.X509Certificates;

namespace RENTEREN.LicenseManager.CodeSign
{
    internal class ExpectedSigner
    {
        internal string CN = "Zallanex Electric";
        internal string DN;
        internal string Thumbprint;
    }
}
