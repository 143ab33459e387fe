/*
 * Abstract exception with an integer code and a message that lists the inner-exception chain,
 * built the same way as TaskException's. Message yields ToString, which joins base.Message with
 * each inner message. Code travels through serialization under the key "Code", written by
 * GetObjectData and read back by the protected constructor.
 */
using System;

namespace VelriVia
{
    [Serializable]
    public abstract class TaskManagerException : Exception
    {
        private int code;

        protected TaskManagerException()
        {
        }

        internal TaskManagerException(int code)
        {
            // Only the code is set here, so the message is whatever Exception supplies by default.
            this.code = code;
        }

        internal TaskManagerException(string message) : base(message)
        {
        }

        internal TaskManagerException(int code, string message) : base(message)
        {
            this.code = code;
        }

        internal TaskManagerException(string message, Exception innerException) : base(message, innerException)
        {
        }

        internal TaskManagerException(int code, string message, Exception innerException) : base(message, innerException)
        {
            this.code = code;
        }

        /// <summary>
        /// The code field is restored here from what GetObjectData stored, so Code survives a
        /// serialization round trip.
        /// </summary>
        protected TaskManagerException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
        {
            // Throws a SerializationException when the data carries no "Code" value.
            code = info.GetInt32(nameof(Code));
        }

        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException(Utilities.ResourceStrings.GetString(46378));
            }
            base.GetObjectData(info, context);
            // This key must match the one the protected constructor above reads.
            info.AddValue(nameof(Code), code);
        }

        public int Code
        {
            get
            {
                return code;
            }
            set
            {
                code = value;
            }
        }

        public override string Message
        {
            get
            {
                // Message and ToString share one text, so logging either shows the chain but no
                // stack trace.
                return ToString();
            }
        }

        public override string ToString()
        {
            var builder = new System.Text.StringBuilder();
            // The call reads base.Message, not Message, because Message calls this method and
            // would recurse.
            builder.AppendLine(base.Message);
            for (Exception inner = InnerException; inner != null; inner = inner.InnerException)
            {
                // Stopping at the first TaskException or TaskManagerException keeps its inner
                // exceptions from being listed twice.
                if (inner is TaskException || inner is TaskManagerException)
                {
                    // Its Message already holds the rest of the chain, one line apiece.
                    builder.Append(inner.Message);
                    break;
                }
                // AppendLine puts each plain inner message on its own line.
                builder.AppendLine(inner.Message);
            }
            return builder.ToString();
        }
    }
}
