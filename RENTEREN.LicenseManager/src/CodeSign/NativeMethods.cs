/*
 * Declares the Win32 interop for checking Authenticode signatures: WinVerifyTrust and
 * WTGetSignatureInfo from wintrust.dll, CertFreeCertificateContext from crypt32.dll, and the enums
 * and structs these calls marshal. WTGetSignatureInfo fills a SIGNATURE_INFO and returns a
 * certificate context and a verification state handle through its ref parameters. The context is
 * released with CertFreeCertificateContext. The state handle is released with FreeWVTStateData,
 * which sends WinVerifyTrust a close request for it. The marshaler copies structs by position, so
 * every layout must match the native definition field for field.
 */
using System;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;

namespace RENTEREN.LicenseManager.CodeSign
{
    internal static class NativeMethods
    {
        /// <summary>
        /// Each value is one whole choice for dwStateAction. VERIFY opens state that a later CLOSE
        /// call releases.
        /// </summary>
        [Flags]
        internal enum WintrustAction
        {
            WTD_STATEACTION_IGNORE = 0x00000000,
            WTD_STATEACTION_VERIFY = 0x00000001,
            WTD_STATEACTION_CLOSE = 0x00000002,
            WTD_STATEACTION_AUTO_CACHE = 0x00000003,
            WTD_STATEACTION_AUTO_CACHE_FLUSH = 0x00000004
        }

        [Flags]
        internal enum WintrustUIChoice
        {
            WTD_UI_ALL = 1,
            WTD_UI_NONE = 2,
            WTD_UI_NOBAD = 3,
            WTD_UI_NOGOOD = 4
        }

        /// <summary>
        /// Tells the native side which WinTrust_Choice pointer to read. FreeWVTStateData uses BLOB
        /// and leaves the pointer zero.
        /// </summary>
        [Flags]
        internal enum WintrustUnionChoice
        {
            WTD_CHOICE_FILE = 1,
            WTD_CHOICE_BLOB = 3
        }

        /// <summary>
        /// Passed as sigInfoFlags to WTGetSignatureInfo. The values are distinct bits, so they can
        /// be combined with |.
        /// </summary>
        internal enum SIGNATURE_INFO_FLAGS
        {
            SIF_NONE = 0,
            SIF_AUTHENTICODE_SIGNED = 0x00000001,
            SIF_CATALOG_SIGNED = 0x00000002,
            SIF_VERSION_INFO = 0x00000004,
            SIF_CHECK_OS_BINARY = 0x00000800,
            SIF_BASE_VERIFICATION = 0x00001000,
            SIF_CATALOG_FIRST = 0x00002000,
            SIF_MOTW = 0x00004000,
        }

        internal enum SIGNATURE_INFO_TYPE
        {
            SIT_UNKNOWN = 0,
            SIT_AUTHENTICODE = 1,
            SIT_CATALOG = 2,
        }

        /// <summary>
        /// Reported back in SIGNATURE_INFO.nSignatureState. Values match the native enum by number,
        /// so none may be renumbered.
        /// </summary>
        internal enum SIGNATURE_STATE
        {
            SIGNATURE_STATE_UNSIGNED_MISSING = 0,
            SIGNATURE_STATE_UNSIGNED_UNSUPPORTED = 1,
            SIGNATURE_STATE_UNSIGNED_POLICY = 2,
            SIGNATURE_STATE_INVALID_CORRUPT = 3,
            SIGNATURE_STATE_INVALID_POLICY = 4,
            SIGNATURE_STATE_VALID = 5,
            SIGNATURE_STATE_TRUSTED = 6,
            SIGNATURE_STATE_UNTRUSTED = 7,
        }

        /// <summary>
        /// http://msdn.microsoft.com/en-us/library/windows/desktop/aa380821(v=vs.85).aspx
        ///
        /// Contains all the parameters necessary for the signature check.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        internal struct WINTRUST_DATA
        {
            /// <summary>
            /// Fields are marshaled in declaration order to mirror the native struct. cbStruct must
            /// hold Marshal.SizeOf of this struct before the call, as FreeWVTStateData sets it.
            /// </summary>
            internal uint cbStruct;
            internal IntPtr pPolicyCallbackData;
            internal IntPtr pSIPClientData;
            internal uint dwUIChoice;
            internal uint fdwRevocationChecks;
            internal uint dwUnionChoice;
            /// <summary>
            /// A union of pointers; dwUnionChoice above says which member is meant.
            /// </summary>
            internal WinTrust_Choice Choice;
            internal uint dwStateAction;
            /// <summary>
            /// Holds the state handle from a VERIFY action or WTGetSignatureInfo; passing it back
            /// with a CLOSE action releases it.
            /// </summary>
            internal IntPtr hWVTStateData;
            [MarshalAs(UnmanagedType.LPWStr)]
            internal string pwszURLReference;
            internal uint dwProvFlags;
            internal uint dwUIContext;
        }

        /// <summary>
        /// http://msdn.microsoft.com/en-us/library/windows/desktop/aa380826(v=vs.85).aspx
        /// http://msdn.microsoft.com/en-us/library/windows/desktop/aa380803(v=vs.85).aspx
        /// </summary>
        [StructLayout(LayoutKind.Explicit)]
        internal struct WinTrust_Choice
        {
            /// <summary>
            /// Every field sits at offset 0, so the struct is a C union one pointer wide: 8 bytes
            /// in a 64-bit process, 4 in a 32-bit one. Writing any member overwrites the others.
            /// </summary>
            [FieldOffset(0)]
            internal IntPtr pFile;
            [FieldOffset(0)]
            internal IntPtr pCatalog;
            [FieldOffset(0)]
            internal IntPtr pBlob;
            [FieldOffset(0)]
            internal IntPtr pSgnr;
            [FieldOffset(0)]
            internal IntPtr pCert;
        }

        /// <summary>
        /// C# structs are sequential by default, so fields marshal in this order without a
        /// StructLayout attribute. cbSize carries the struct's own size, like cbStruct above.
        /// </summary>
        internal struct SIGNATURE_INFO
        {
            internal uint cbSize;
            internal SIGNATURE_STATE nSignatureState;
            internal SIGNATURE_INFO_TYPE nSignatureType;
            internal uint dwSignatureInfoAvailability;
            internal uint dwInfoAvailability;
            [MarshalAs(UnmanagedType.LPWStr)]
            internal string pszDisplayName;
            internal uint cchDisplayName;
            [MarshalAs(UnmanagedType.LPWStr)]
            internal string pszPublisherName;
            internal uint cchPublisherName;
            [MarshalAs(UnmanagedType.LPWStr)]
            internal string pszMoreInfoURL;
            internal uint cchMoreInfoURL;
            internal IntPtr prgbHash;
            internal uint cbHash;
            internal int fOSBinary;
        }
        /// <summary>
        /// http://msdn.microsoft.com/en-us/library/windows/desktop/aa382384(v=vs.85).aspx
        /// Frees the memory allocated for the WVTStateData.
        /// </summary>
        /// <param name="phWVTStateData"></param>
        internal static void FreeWVTStateData(IntPtr phWVTStateData)
        {
            // Every field not set below stays zero, so pPolicyCallbackData, pSIPClientData and the
            // union pointer are null for the close call.
            WINTRUST_DATA data = new WINTRUST_DATA();
	        IntPtr stateAction = IntPtr.Zero;
            IntPtr pGuidActionId = IntPtr.Zero;
			// The action GUID is passed by pointer, so it is copied into unmanaged memory first.
			Guid guidAction = new Guid("00AAC56B-CD44-11d0-8CC2-00C04FC295EE");
			try
            {
                pGuidActionId = Marshal.AllocCoTaskMem(Marshal.SizeOf(guidAction));
                // fDeleteOld is false because freshly allocated memory holds no earlier marshaled
                // data to free.
                Marshal.StructureToPtr(guidAction, pGuidActionId, false);
                // The size depends on the process bitness because of the IntPtr fields.
                data.cbStruct = (uint)Marshal.SizeOf(data);
                data.dwUIChoice = (uint)WintrustUIChoice.WTD_UI_NONE;
                data.fdwRevocationChecks = 0; // do not do revocation checks
                data.dwUnionChoice = (uint)WintrustUnionChoice.WTD_CHOICE_BLOB;
                // CLOSE makes WinVerifyTrust release the state named by hWVTStateData instead of
                // verifying anything.
                data.dwStateAction = (uint)WintrustAction.WTD_STATEACTION_CLOSE;
                data.hWVTStateData = phWVTStateData;
                stateAction = Marshal.AllocCoTaskMem(Marshal.SizeOf(data));
                Marshal.StructureToPtr(data, stateAction, false);
                // The return code is ignored. The finally block frees both buffers whether this
                // call fails or throws.
                NativeMethods.WinVerifyTrust(IntPtr.Zero, pGuidActionId, stateAction);
            }
			finally
            {
                // DestroyStructure frees marshaled members, such as a pwszURLReference string
                // copy, before the block itself is freed; in the reverse order it would read freed
                // memory.
                Marshal.DestroyStructure(stateAction, typeof(WINTRUST_DATA));
                Marshal.FreeCoTaskMem(stateAction);
                Marshal.DestroyStructure(pGuidActionId, typeof(Guid));
                Marshal.FreeCoTaskMem(pGuidActionId);
            }
        }
        /// <summary>
        /// SetLastError keeps the Win32 error so Marshal.GetLastWin32Error can read it right after
        /// the call.
        /// </summary>
        [DllImport("wintrust.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        internal static extern uint WinVerifyTrust(IntPtr hWndNotUsed, IntPtr pgActionID, IntPtr pWinTrustData);

        /// <summary>
        /// The ReliabilityContract lets this be called inside constrained execution regions, such
        /// as a SafeHandle release.
        /// </summary>
        [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
        [DllImport("crypt32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        internal static extern bool CertFreeCertificateContext(IntPtr certContext);

        //http://msdn.microsoft.com/en-us/library/windows/desktop/bb736443(v=vs.85).aspx
        [DllImport("wintrust.dll", CallingConvention = CallingConvention.StdCall)]
        internal static extern int WTGetSignatureInfo([In][MarshalAs(UnmanagedType.LPWStr)] string pszFile, [In] IntPtr hFile, SIGNATURE_INFO_FLAGS sigInfoFlags, ref SIGNATURE_INFO psiginfo, ref IntPtr ppCertContext, ref IntPtr phWVTStateData);
    }
}
