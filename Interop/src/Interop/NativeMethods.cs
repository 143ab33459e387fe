/*
 * Declares the native entry point marshall in two libraries, ElvavelCore and ElvavelCore64, each
 * taking a buffer pointer and its byte size with cdecl convention and returning an int.
 */
namespace Interop {
    using System;
    using System.Runtime.InteropServices;

    internal sealed class NativeMethods {
        [DllImport("ElvavelCore", EntryPoint = "marshall", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int Marshall(IntPtr data, int size);

        [DllImport("ElvavelCore64", EntryPoint = "marshall", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int Marshall64(IntPtr data, int size);

        public NativeMethods() {
        }
    }
}
