/*
 * A list of license sources that adds no members to List.
 */
namespace Interop
{
    using System.Collections.Generic;

    internal sealed class SourceList : List<LicenseSourceBase>
    {
        public SourceList()
        {
        }
    }
}
