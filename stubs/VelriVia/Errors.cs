// Stand-in for the licensing SDK, which is not part of this source: the error types that
// ElvavelException and ServerResponseException rest on, and the SDK's own exception.
using System;
using System.Runtime.Serialization;

namespace VelriVia
{
    public enum ErrorCode
    {
        None = 0,
        Ok = None,
        ERR_SERVER_UNAVAILABLE,
        ERR_INVALID_IDENTITY,
        ERR_RESPONSE_NOT_TRUSTED,
    }

    public enum BackOfficeErrorCode
    {
        None = 0,
    }

    public enum ErrorCategory
    {
        None = 0,
    }

    public interface IStatusInformation
    {
    }

    internal sealed class ExceptionSource
    {
        public int Code { get; set; }

        public int SystemCode { get; set; }

        public ErrorCategory Category { get; set; }

        public int Location { get; set; }

        public string Report { get; set; }
    }

    [Serializable]
    public sealed class LicensingException : ElvavelException
    {
        internal LicensingException(ErrorCode code, string message) : base((int)code, message)
        {
        }
    }

    [Serializable]
    public class CommException : Exception
    {
        internal CommException(int code, string message, Exception innerException) : base(message, innerException)
        {
            Code = code;
        }

        internal CommException(string message, Exception innerException) : base(message, innerException)
        {
        }

        internal CommException(int code, string message) : base(message)
        {
            Code = code;
        }

        internal CommException(string message) : base(message)
        {
        }

        protected CommException()
        {
        }

        protected CommException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        public int Code { get; }
    }
}

namespace Utilities
{
    /// <summary>
    /// Stands in for the SDK's string table, which is not part of this source: every entry returns
    /// its own name.
    /// </summary>
    internal static class ResourceStrings
    {
        internal static string GetString(int id) => "String" + id;
    }

    internal static class ResourceFormatter
    {
        internal static string Format(string text) => text;
    }

    /// <summary>
    /// Stands in for the SDK's constant table, which is not part of this source: every entry is 0.
    /// </summary>
    internal static class ConstantLookup
    {
        internal static int GetValue(int id) => 0;
    }

    internal static class SerializationHelper
    {
        internal static void GetObjectData(Exception exception, SerializationInfo info, StreamingContext context)
        {
            new Exception(exception.Message, exception.InnerException).GetObjectData(info, context);
        }
    }
}
