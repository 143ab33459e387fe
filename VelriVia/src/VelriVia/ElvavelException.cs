using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Text;
using Utilities;

namespace VelriVia
{
    /// <summary>
    /// Thrown when the flexiCAPTURE server sends an error while processing a request from the client.
    /// </summary>
    [Serializable()]
    public abstract class ElvavelException : Exception
    {
        /// <summary>
        /// Stays null unless StatusInformationInternal is assigned, which happens only for errors
        /// reported by the server.
        /// </summary>
        private List<IStatusInformation> statusInformation;

        /// <summary>
        /// Creates a new exception.
        /// </summary>
        protected ElvavelException()
            : base(String.Empty)
        {
        }

        /// <summary>
        /// Creates a new exception.
        /// </summary>
        /// <param name="elvavelNativeCode">The flexiCAPTURE error code.</param>
        internal ElvavelException(int elvavelNativeCode)
            : base(String.Empty)
        {
            Code = elvavelNativeCode;
        }

        /// <summary>
        /// Creates a new exception.
        /// </summary>
        /// <param name="elvavelNativeCode">The flexiCAPTURE error code.</param>
        /// <param name="message">The error message that explains the reason for the exception.</param>
        internal ElvavelException(int elvavelNativeCode, String message)
                : base(message)
        {
            Code = elvavelNativeCode;
        }

        /// <summary>
        /// Creates a new exception.
        /// </summary>
        /// <param name="error">Contains information about an error returned by flexiCAPTURE server.</param>
        internal ElvavelException(ExceptionSource error)
                : base(String.Empty)
        {
            // Copies every field of the server error; the base message stays empty, so ToString
            // relies on Report for the text.
            Code = error.Code;
            SystemCode = error.SystemCode;
            Category = error.Category;
            Location = error.Location;
            Report = error.Report;
        }

        /// <summary>
        /// Creates a new exception.
        /// </summary>
        /// <param name="info">The SerializationInfo that holds the serialized object data about the exception being thrown.</param>
        /// <param name="context">The StreamingContext that contains contextual information about the source or destination.</param>
        /// <exception cref="ArgumentNullException"> info parameter is null.</exception>
        /// <exception cref="SerializationException">The class name is null or System.Exception.HResult is zero (0).</exception>
        protected ElvavelException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            Code = info.GetInt32(nameof(Code));
            SystemCode = info.GetInt32(nameof(SystemCode));
            Category = (ErrorCategory)info.GetValue(nameof(Category), typeof(ErrorCategory));
            Location = info.GetInt32(nameof(Location));
            Report = info.GetString(nameof(Report));
            statusInformation = (List<IStatusInformation>)info.GetValue(nameof(StatusInformation), typeof(List<IStatusInformation>));
        }

        /// <summary>
        /// Gets or sets the flexiCAPTURE error code.
        /// </summary>
        public int Code { get; set; }

        /// <summary>
        /// Gets or sets the system error code.
        /// </summary>
        public int SystemCode { get; set; }

        /// <summary>
        /// Gets the error category.
        /// </summary>
        internal ErrorCategory Category { get; set; }

        /// <summary>
        /// Gets the error location.
        /// </summary>
        internal int Location { get; set; }

        /// <summary>
        /// Gets the error report.
        /// </summary>
        internal string Report { get; set; }

        /// <summary>
        /// Gets the object data.
        /// </summary>
        /// <param name="info">a SerializationInfo</param>
        /// <param name="context">a StreamingContext</param>
        [SecurityPermissionAttribute(SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }

            // Code, SystemCode, Category, Location, Report and status information are written
            // beside the base Exception state and restored by the deserialization constructor.
            base.GetObjectData(info, context);
            info.AddValue(nameof(Code), Code);
            info.AddValue(nameof(SystemCode), SystemCode);
            info.AddValue(nameof(Category), Category);
            info.AddValue(nameof(Location), Location);
            info.AddValue(nameof(Report), Report);
            info.AddValue(nameof(StatusInformation), statusInformation, typeof(List<IStatusInformation>));
        }

        /// <summary>
        /// Exposes information, that we send to the server while making the call.
        /// Information is available only if the exception was returned by flexiCAPTURE server.
        /// </summary>
        internal List<IStatusInformation> StatusInformationInternal
        {
            set
            {
                statusInformation = value;
            }
        }
        
        /// <summary>
        /// Exposes information, that we send to the server while making the call.
        /// Information is available only if the exception was returned by flexiCAPTURE server.
        /// </summary>
        public List<IStatusInformation> StatusInformation
        {
            get
            {
                // Returns a new empty list when none was set, so callers never get null, but
                // changes to that list are not kept.
                return statusInformation ?? new List<IStatusInformation>();
            }
        }

        /// <summary>
        /// Gets the error message and the call stack information.
        /// </summary>
        public override string Message
        {
            // Message wraps ToString, so it carries the code description, report text and status
            // lines with an "Error: " prefix.
            get { return String.Format("Error: {0}", ToString()); }
        }

        /// <summary>
        /// Gets the error message contents.
        /// </summary>
        /// <returns>
        /// The error message and the call stack information. 
        /// Information is available only if the exception was returned by flexiCAPTURE server.
        /// </returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            // Prefers the server's report text; when it is null or empty, falls back to the base
            // message, which here is the one set in the constructor and never this class's
            // overridden Message, so ToString and Message cannot recurse into each other.
            var stringMessage = String.IsNullOrEmpty(Report) ? base.Message ?? String.Empty : Report;
            
            // Codes with no matching ErrorCode member get no prefix, and the text starts directly
            // with the report or message.
            if (Enum.IsDefined(typeof(ErrorCode), Code))
            {
                string appendedString = EnumHelper.GetEnumDescription((ErrorCode)Code);
                // Only for the server-unavailable code, the system code is looked up as a
                // BackOfficeErrorCode; an unknown system code leaves the description followed by
                // an empty ": " suffix.
                if (Code == (int)ErrorCode.ERR_SERVER_UNAVAILABLE)
                {
                    appendedString = appendedString + ": " + (Enum.IsDefined(typeof(BackOfficeErrorCode), SystemCode) ? EnumHelper.GetEnumDescription((BackOfficeErrorCode)SystemCode) : String.Empty);
                }
                sb.Append(appendedString);

                sb.Append(": ");
            }

            sb.Append(stringMessage);

            // Status lines are appended only when the setter supplied a non-empty list, each
            // item's text written back to back after one line break.
            if ((statusInformation != null) && (statusInformation.Count > 0))
            {
                sb.AppendLine();

                foreach (var info in statusInformation)
                {
                    sb.Append(info.ToString());
                }
            }

            return sb.ToString();
        }
    }
}
