/*
 * Wraps wintrust.dll so managed code can get an Authenticode verdict for a file and the
 * certificate that signed it. VerifyFileSignature builds a WinTrustData describing the file with
 * no UI and whole-chain revocation checking, calls WinVerifyTrust once to verify and keep state,
 * and reads the first signer's certificate out of that state. It then calls WinVerifyTrust again
 * with the Close action to release the state. The structs and enums mirror native layouts and
 * constants, so field order and sizes matter.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using System.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

#pragma warning disable CA1050 // Declare types in namespaces

namespace App.Licensing
{
    internal static class WinTrustNative
    {
        /// <summary>
        /// pgActionID is marshalled as a pointer to the GUID. The native HRESULT comes back
        /// directly as TrustResult, so codes outside the enum appear as raw values. pWinTrustData
        /// is In/Out, so the StateHandle filled in by the call is copied back into the managed
        /// object.
        /// </summary>
        [DllImport("wintrust.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        internal static extern TrustResult WinVerifyTrust(
            [In] IntPtr hwnd,
            [In, MarshalAs(UnmanagedType.LPStruct)] Guid pgActionID,
            [In, Out] WinTrustData pWinTrustData);

        /// <summary>
        /// Turns the StateHandle kept by a Verify call into provider data; callers test the result
        /// against zero before using it.
        /// </summary>
        [DllImport("wintrust.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        internal static extern IntPtr WTHelperProvDataFromStateData(
            [In] IntPtr hStateData);

        /// <summary>
        /// Indices select the signer and the counter-signer; VerifyFileSignature passes zeros to
        /// take the first primary signer.
        /// </summary>
        [DllImport("wintrust.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        internal static extern IntPtr WTHelperGetProvSignerFromChain(
            [In] IntPtr pProvData,
            [In] uint idxSigner,
            [In] uint fCounterSigner,
            [In] uint idxCounterSigner);

        /// <summary>
        /// idxCert 0 selects the first certificate in that signer's chain.
        /// </summary>
        [DllImport("wintrust.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        internal static extern IntPtr WTHelperGetProvCertFromChain(
            [In] IntPtr pSgnr,
            [In] uint idxCert);

        /// <summary>
        /// Native file descriptor that WinTrustData.FileInfo points to; only the path is set, with
        /// no open handle and no known subject type.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct WinTrustFileInfo
        {
            public UInt32 CbStruct;
            [MarshalAs(UnmanagedType.LPWStr)] public string? FilePath;
            public IntPtr FileHandle;
            public IntPtr KnownSubject;

            public WinTrustFileInfo(string fileName)
            {
                // Size of the marshalled struct, which the native side reads as the structure
                // size.
                CbStruct = (uint)Marshal.SizeOf(typeof(WinTrustFileInfo));
                FilePath = fileName;
                FileHandle = IntPtr.Zero;
                KnownSubject = IntPtr.Zero;
            }
        }

        /// <summary>
        /// A sequential class rather than a struct, so it is passed by reference and can carry a
        /// finalizer; field order must match the native layout exactly.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        internal class WinTrustData : IDisposable
        {
            internal UInt32 CbStruct;
            internal IntPtr PolicyCallbackData;
            internal IntPtr SipClientData;
            internal UiChoice UiOption;
            internal RevocationCheck RevocationOption;
            /// <summary>
            /// Selects which union member FileInfo represents; File means it points to a
            /// WinTrustFileInfo.
            /// </summary>
            internal UnionChoice UnionOption;
            internal IntPtr FileInfo;
            internal TrustStateAction StateAction;
            /// <summary>
            /// Zero on the Verify call and filled in by the native side; needed for the provider
            /// helpers and for the closing call.
            /// </summary>
            internal IntPtr StateHandle;
            [MarshalAs(UnmanagedType.LPWStr)] internal string? UrlReference;
            public ProviderFlags ProviderOptions;
            internal UiContext UiContextMode;

            internal WinTrustData(string fileName)
            {
                CbStruct = (uint)Marshal.SizeOf(typeof(WinTrustData));
                PolicyCallbackData = IntPtr.Zero;
                SipClientData = IntPtr.Zero;
                UiOption = UiChoice.NoUi;
                // Revocation is checked for the whole chain, with the CacheOnly provider flag
                // limiting retrieval to cached data, and NoUi keeps the call from showing dialogs.
                RevocationOption = RevocationCheck.WholeChain;
                StateAction = TrustStateAction.Verify;
                StateHandle = IntPtr.Zero;
                UrlReference = null;
                ProviderOptions = ProviderFlags.CacheOnly;
                UiContextMode = UiContext.Execute;
                UnionOption = UnionChoice.File;

                WinTrustFileInfo fileInfo = new WinTrustFileInfo(fileName);

                // The file descriptor is copied into unmanaged CoTaskMem owned by this object and
                // released in Dispose; false is passed because the block is new and holds nothing
                // to free.
                FileInfo = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(WinTrustFileInfo)));
                Marshal.StructureToPtr(fileInfo, FileInfo, false);
            }

            /// <summary>
            /// Only switches the action; the state is released by the next WinVerifyTrust call made
            /// with this same object.
            /// </summary>
            internal void CloseState()
            {
                StateAction = TrustStateAction.Close;
            }

            /// <summary>
            /// Frees the unmanaged block if Dispose was never called.
            /// </summary>
            ~WinTrustData()
            {
                Dispose();
            }

            /// <summary>
            /// SuppressFinalize stops the finalizer from running again after an explicit Dispose.
            /// </summary>
            public void Dispose()
            {
                if (FileInfo != IntPtr.Zero)
                {
                    Marshal.FreeCoTaskMem(FileInfo);
                }

                GC.SuppressFinalize(this);
            }
        }

        /// <summary>
        /// View of the per-certificate record returned by WTHelperGetProvCertFromChain; only
        /// CertContext is read, to build the X509Certificate2.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct CertContextInfo
        {
            public UInt32 CbStruct;
            public IntPtr CertContext;
            [MarshalAs(UnmanagedType.Bool)] public bool IsSignatureValid;
            [MarshalAs(UnmanagedType.Bool)] public bool IsCertOk;
            [MarshalAs(UnmanagedType.Bool)] public bool IsChainValid;
            [MarshalAs(UnmanagedType.Bool)] public bool IsPolicyOk;
            public UInt32 ChainCount;
            public TrustFlags Flags;
            public UInt32 ChainIndex;
            public IntPtr ChainHandle;
            [MarshalAs(UnmanagedType.Bool)] public bool IsRootCert;
            public IntPtr SignerHandle;
            public UInt32 SignerIndex;
            [MarshalAs(UnmanagedType.Bool)] public bool IsEndEntity;
            public IntPtr Reserved;
        }

        /// <summary>
        /// The result and the certificate are independent: a certificate may be returned even with
        /// a failure result, and it stays null when no provider data or certificate pointer is
        /// found.
        /// </summary>
        internal static TrustResult VerifyFileSignature(string filename, out X509Certificate2? certificate)
        {
            WinTrustData data = new WinTrustData(filename);
            // The action GUID comes from aw.be.c() and is reused for both calls so that Close
            // releases the state created by Verify.
            Guid guidAction = new Guid(aw.be.c());

            TrustResult result = WinTrustNative.WinVerifyTrust(IntPtr.Zero, guidAction, data);

            // Reading StateHandle here depends on the In/Out marshalling of the first call.
            IntPtr providerDataHandle = WinTrustNative.WTHelperProvDataFromStateData(data.StateHandle);
            certificate = null;
            if (providerDataHandle != IntPtr.Zero)
            {
                var providerSigner = WinTrustNative.WTHelperGetProvSignerFromChain(providerDataHandle, 0, 0, 0);

                IntPtr pCert = WinTrustNative.WTHelperGetProvCertFromChain(providerSigner, 0);
                if (pCert != IntPtr.Zero)
                {
                    // Copies the native record to read CertContext, the pointer to the signer's
                    // certificate context.
                    CertContextInfo cert = Marshal.PtrToStructure<CertContextInfo>(pCert);
                    certificate = new X509Certificate2(cert.CertContext);
                }
            }

            // Close must come after the certificate is read, because the second call releases the
            // state it came from; that call's return value is ignored and the first result is
            // returned.
            data.CloseState();
            WinTrustNative.WinVerifyTrust(IntPtr.Zero, guidAction, data);

            return result;
        }

        /// <summary>
        /// HRESULT values returned by WinVerifyTrust; Success is zero and every listed failure has
        /// the high bit set.
        /// </summary>
        internal enum TrustResult : uint
        {
            Success = 0x00000000,
            CertificateExpired = 0x80096001,
            ChainDepthExceeded = 0x80096002,
            InvalidRole = 0x80096003,
            PathLengthExceeded = 0x80096004,
            ChainError = 0x80096100,
            UntrustedChain = 0x80096111,
            ProviderError = 0x80092750,
            UntrustedRoot = 0x80096101,
            NotTrusted = 0x8009610C,
            Revoked = 0x80096109
        }

        public enum UiChoice : uint
        {
            ShowAll = 1,
            NoUi = 2,
            NoBad = 3,
            NoGood = 4
        }

        public enum RevocationCheck : uint
        {
            NoCheck = 0,
            WholeChain = 1
        }

        /// <summary>
        /// Bits of CertContextInfo.Flags; AllCheckFlags is the union of the five named bits.
        /// </summary>
        [Flags]
        public enum TrustFlags
        {
            NoPolicyUsage = 0x10000000,
            UseDefaultOsVersion = 0x01000000,
            DisableMd2Md4 = 0x00100000,
            SaferFlag = 0x00010000,
            CacheOnlyUrlRetrieval = 0x00001000,
            AllCheckFlags = NoPolicyUsage | UseDefaultOsVersion | DisableMd2Md4 | SaferFlag | CacheOnlyUrlRetrieval,
        }

        public enum UnionChoice : uint
        {
            File = 1,
            Catalog = 2,
            Blob = 3,
            Signer = 4,
            Certificate = 5
        }

        public enum TrustStateAction : uint
        {
            Ignore = 0,
            Verify = 1,
            Close = 2,
            AutoCache = 3,
            AutoCacheFlush = 4,
        }

        /// <summary>
        /// Values are powers of two so they can be combined in ProviderOptions; 8 is not defined.
        /// </summary>
        [Flags]
        public enum ProviderFlags : uint
        {
            UseIe4Trust = 1,
            NoIe4Chain = 2,
            NoPolicyCheck = 4,
            NoRevocationUi = 16, // 0x00000010
            ForceHashing = 32, // 0x00000020
            TrustPublisherOnly = 64, // 0x00000040
            CacheOnly = 128, // 0x00000080
            NoCertChainCheck = 256, // 0x00000100
            RequireSignedOnly = 512, // 0x00000200
            LightweightVerify = 1024, // 0x00000400
            RecordSignatures = 2048, // 0x00000800
            DisableAutoCache = 4096, // 0x00001000
            PreferLocalStore = 8192, // 0x00002000
            AllowPartialChain = 16384, // 0x00004000
        }

        /// <summary>
        /// Execute is the context WinTrustData uses.
        /// </summary>
        public enum UiContext : uint
        {
            Execute = 0,
            Install = 1
        }
    }
#pragma warning restore CA1050 // Declare types in namespaces
}
