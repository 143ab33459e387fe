using System;

namespace VelriVia {
    /// <summary>
    /// Represents a RightsId, copies and RightsIdOptions.
    /// </summary>
    public sealed class RightsIdData {
        private String m_RightsId;
        private Int64 m_Copies;
        private Object m_RightsIdOptions;


        /// <summary>
        /// Creates a new instance of RightsIdData class.
        /// </summary>
        /// <param name="rightsId">The RightsId.</param>
        /// <param name="copies">The number of copies</param>
        /// <param name="rightsIdOptions">The RightsIdOptions</param>
        /// <exception cref="System.ArgumentNullException">rightsId is null or an empty string.</exception>
        public RightsIdData(String rightsId, Int64 copies, IRightsIdOptions rightsIdOptions) {
            Init(rightsId, copies, rightsIdOptions);
        }

        /// <summary>
        /// Creates a new instance of RightsIdData class.
        /// </summary>
        /// <param name="rightsId">The RightsId.</param>
        /// <param name="copies">The number of copies.</param>
        /// <exception cref="System.ArgumentNullException">rightsId is null or an empty string.</exception>
        public RightsIdData(String rightsId, Int64 copies) {
            Init(rightsId, copies, null);
        }

        private void Init(String rightsId, Int64 copies, IRightsIdOptions rightsIdOptions) {
            if (string.IsNullOrEmpty(rightsId)) {
                // ArgumentNullException is thrown for an empty string too, so callers catching
                // ArgumentException still see it.
                throw new ArgumentNullException("rightsId");
            }

            m_RightsId = rightsId;
            m_Copies = copies;
            // The options are cloned, so later changes to the caller's instance do not reach this
            // object; null stays null.
            m_RightsIdOptions = (rightsIdOptions == null) ? null : rightsIdOptions.Clone();
        }

        /// <summary>
        /// This is the same rule as in Init, applied to the setter so RightsId is never null or
        /// empty after construction.
        /// </summary>
        private static void CheckRightsId(String value) {
            if (string.IsNullOrEmpty(value)) {
                throw new ArgumentNullException("value");
            }
        }

        /// <summary>
        /// Gets or sets the RightsId. (Required.)
        /// </summary>
        /// <exception cref="System.ArgumentNullException">
        /// RightsId is null or an empty string. This exception is only thrown when calling the setter.
        /// </exception>
        public String RightsId {
            get { return m_RightsId; }
            set {
                CheckRightsId(value);
                m_RightsId = value;
            }
        }
        
        /// <summary>
        /// Gets or sets the number of copies. (Required.)
        /// </summary>
        public Int64 Copies {
            get { return m_Copies; }
            // No range check is made here or in the constructors; zero and negative counts are
            // stored as given.
            set { m_Copies = value; }
        }
        
        /// <summary>
        /// Gets or sets RightsId options. (Optional and may be null.)
        /// </summary>
        public IRightsIdOptions RightsIdOptions {
            // The field is typed Object, so a stored value that is not an IRightsIdOptions reads
            // back as null rather than throwing.
            get {return m_RightsIdOptions as IRightsIdOptions;}
            set {m_RightsIdOptions = value;}
        }
        
        
        /// <summary>
        /// Returns a string of the current.
        /// </summary>
        /// <returns>A string of the current.</returns>
        public override string ToString () {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.Append(String.Format("{0}",this.GetType().FullName));
            sb.Append(" :");
            // Without an override of GetHashCode this is a per-instance value, so two objects with
            // equal contents still print differently.
            sb.Append(this.GetHashCode().ToString());
            
            String optionsSummary;
            if(m_RightsIdOptions != null)
            {
                optionsSummary =  m_RightsIdOptions.ToString();
               
                // A null or empty options summary adds nothing, leaving the output as just the
                // type name and hash code.
                if(!String.IsNullOrEmpty(optionsSummary))
                {
                    sb.Append(" :");
                    sb.Append(optionsSummary);
                }
            }
            
            return sb.ToString();
        }        
        
    }
}
