/*
 * Sealed exception for a server response, carrying the code and message that CommException holds
 * plus a settable Retryable flag. Every constructor passes straight to the matching base
 * constructor, and serialization is routed through SerializationHelper.
 */
using System;

namespace VelriVia
{
    [Serializable]
    public sealed class ServerResponseException : CommException
    {
        private bool retryable;

        internal ServerResponseException(int code, string message, Exception innerException) : base(code, message, innerException)
        {
        }

        internal ServerResponseException(string message, Exception innerException) : base(message, innerException)
        {
        }

        internal ServerResponseException(int code, string message) : base(code, message)
        {
        }

        internal ServerResponseException(string message) : base(message)
        {
        }

        private ServerResponseException()
        {
        }

        /// <summary>
        /// Used when deserializing; it reads nothing for retryable itself and leaves all restoring
        /// to the base constructor.
        /// </summary>
        private ServerResponseException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
        {
        }

        #region Serialization

        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException(Utilities.ResourceStrings.GetString(46378));
            }
            // Delegates to SerializationHelper instead of calling base.GetObjectData, so what gets
            // stored is decided there.
            Utilities.SerializationHelper.GetObjectData(this, info, context);
        }

        #endregion

        public bool Retryable
        {
            get
            {
                // No constructor sets this, so it stays false until a caller assigns it after
                // construction.
                return retryable;
            }
            set
            {
                retryable = value;
            }
        }
    }
}
