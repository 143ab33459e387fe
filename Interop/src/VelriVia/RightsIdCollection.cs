using System.Collections.Generic;

namespace VelriVia {
    /// <summary>
    /// Represents a strongly typed list of <see cref="VelriVia.RightsIdData"/>.
    /// </summary>
    public sealed class RightsIdCollection : List<RightsIdData> {
        /// <summary>
        /// Creates a new instance of RightsIdCollection class.
        /// </summary>
        public RightsIdCollection() {}
    }
}
