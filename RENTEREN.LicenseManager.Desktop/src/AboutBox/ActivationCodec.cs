using RENTEREN.LicenseManager.Licensing.DataTypes;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text;

namespace AboutBox
{
    /// <summary>
    /// Component to get activation ID configuration from binary data.
    /// </summary>
    [ExcludeFromCodeCoverage]
    internal abstract class ActivationCodec
    {
        #region Constants

        /// <summary>
        /// Length of the activation ID at the start of a raw token.
        /// </summary>
        protected const int ActivationIdLength = 23;

        #endregion

        #region Operations

        /// <summary>
        /// Serializes the Activation ID with data block to raw token.
        /// </summary>
        protected byte[] BuildPayload(ActivationID activationId, byte[] data)
        {
            // The ID is written as ASCII, so TryParsePayload can read it back byte for byte. This
            // only round-trips if the ID value is ActivationIdLength characters long.
            var bytes = Encoding.ASCII.GetBytes(activationId.Clone().Value);
            return bytes
                .Concat(data)
                .ToArray();
        }

        /// <summary>
        /// Try to parse the input raw token.
        /// </summary>
        protected bool TryParsePayload(byte[] data, out ActivationID activationId)
        {
            activationId = default;

            string value = string.Empty;
            // Data shorter than ActivationIdLength leaves value empty. For example, 22 bytes are
            // never parsed.
            if (data.Length >= ActivationIdLength)
            {
                var idBytes = data
                    .Take(ActivationIdLength)
                    .ToArray();
                value = Encoding.ASCII.GetString(idBytes);
            }

            // An empty value short-circuits, so ActivationID.Parse only ever sees a full-length
            // string.
            var parsed = !string.IsNullOrEmpty(value) && ActivationID.Parse(value);
            if (parsed)
            {
                // activationId is set only on success; otherwise it stays default and callers must check
                // the return value.
                activationId = new ActivationID(value);
            }

            return parsed;
        }

        #endregion
    }
}
