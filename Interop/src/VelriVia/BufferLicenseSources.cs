/*
 * Maps string keys to byte array buffers, adding nothing beyond ordinary dictionary behavior.
 */
using VelriVia;
using System.Collections.Generic;

namespace VelriVia
{
    public sealed class BufferLicenseSources : Dictionary<string, byte[]>
    {
        /// <summary>
        /// Class constructor.
        /// </summary>
        public BufferLicenseSources() : base() { }
    }
}
