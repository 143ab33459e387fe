using System;

namespace Interop
{
    /// <summary>
    /// Contains information about the status of an operation.
    /// </summary>
    sealed class CapabilityResponseStatus : Protocol.ResponseStatusBase, VelriVia.IResponseStatus, VelriVia.IStatusInformation
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CapabilityResponseStatus"/> class with the given parameters.
        /// </summary>
        /// <param name="message">Additional information about the status. Can be <c>null</c>.</param>
        /// <param name="code">Defines what happened.</param>
        /// <param name="type">Defines how severe the status is.</param>
        internal CapabilityResponseStatus(string message, VelriVia.MessageStatusCode code, VelriVia.MessageStatusType type)
            : base(message, code, type)
        {
        }

        /// <summary>
        /// Converts the specified <see cref="IStatusInformation"/> object to an equivalent <see cref="IResponseStatus"/> object.
        /// </summary>
        /// <param name="statusInformation">A <see cref="IStatusInformation"/> object to be converted to a <see cref="IResponseStatus"/> object.</param>
        internal CapabilityResponseStatus(VelriVia.IStatusInformation statusInformation)
            : base(SingletonHolder31.Convert(statusInformation), SingletonHolder13.Convert(statusInformation), StatusDescriptionConverter.Convert(statusInformation))
        {
        }

        /// <summary>
        /// Returns a string that describes the <see cref="CapabilityResponseStatusType"/>.
        /// </summary>
        /// <returns>A string that describes the <see cref="CapabilityResponseStatusType"/>.</returns>
        [Obsolete("CapabilityResponseStatusTypeDescription is deprecated, please use TypeDescription instead.")]
        public string CapabilityResponseStatusTypeDescription
        {
            get
            {
                // Kept for existing callers. The text is computed again on every read by passing
                // this status to StatusTypeDescriber, and nothing is cached on the instance.
                return StatusTypeDescriber.Apply(this);
            }
        }

        /// <summary>
        /// Returns a string that describes the <see cref="CapabilityResponseStatusCode"/>.
        /// </summary>
        /// <returns>A string that describes the <see cref="CapabilityResponseStatusCode"/>.</returns>
        [Obsolete("CapabilityResponseStatusCodeDescription is deprecated, please use CodeDescription instead.")]
        public string CapabilityResponseStatusCodeDescription
        {
            get
            {
                // Kept for existing callers. As with the type description, the text is produced on
                // each read by LicenseVariant19 from this status, so it always reflects the
                // current code.
                return LicenseVariant19.Apply(this);
            }
        }
    }
}
