/*
 * Checks that files and loaded assemblies carry a valid Windows Authenticode signature and,
 * optionally, that the signing certificate matches a CertificateRule. Every signature entry point
 * funnels into AssemblyFileWithSignature, which asks WinTrustNative for a trust verdict and the
 * signer certificate, then applies the rule only when the verdict is Success.
 * VerifyLoadedAssemblies walks the entry assembly's reference graph recursively, using the static
 * AssembliesVerified list to skip assemblies already checked. VerifyFileHash is a separate SHA-256
 * comparison that needs no signature.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.Versioning;
using System.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Runtime.InteropServices;
using System.Text;

#pragma warning disable CA1050 // Declare types in namespaces

namespace App.Licensing
{
    internal static class SignatureVerifier
    {
        /// <summary>
        /// Process-wide record of assembly full names already checked; entries are added before
        /// references are visited, so shared or cyclic references are verified once. Nothing shown
        /// removes entries.
        /// </summary>
        private static readonly List<string> AssembliesVerified = new List<string>();

        internal static List<string> GetVerifiedAssemblies()
        {
            return AssembliesVerified;
        }

        /// <summary>
        /// Applies at most one test, by precedence: Thumbprint if set, else exact Subject, else
        /// SubjectContains. A null rule accepts any certificate, but a non-null rule with no signer
        /// certificate is rejected.
        /// </summary>
        private static void AssemblyFileSignatureIsExpected(string path, X509Certificate2? certificate, CertificateRule? expectedSignature)
        {
            if (expectedSignature == null)
                return;
            if (certificate == null)
                throw new SecurityException(aw.be.d() + path + aw.be.E());
            if (expectedSignature.Thumbprint != null)
            {
                // Thumbprints compare ignoring case, so a rule written in lower-case hex still
                // matches.
                if (!certificate.Thumbprint.Equals(expectedSignature.Thumbprint, StringComparison.OrdinalIgnoreCase))
                    throw new SecurityException(aw.be.d() + path + aw.be.e() + certificate.Thumbprint + aw.be.F());
            }
            else if (expectedSignature.Subject != null)
            {
                // Unlike the thumbprint, the full subject must match exactly, case included, with
                // ordinal comparison.
                if (!certificate.Subject.Equals(expectedSignature.Subject))
                    throw new SecurityException(aw.be.d() + path + aw.be.f() + certificate.Subject + aw.be.F());
            }
            else if (expectedSignature.SubjectContains != null && certificate.Subject.IndexOf(expectedSignature.SubjectContains, StringComparison.OrdinalIgnoreCase) == -1)
                throw new SecurityException(aw.be.d() + path + aw.be.f() + certificate.Subject + aw.be.F());
        }

        private static void AssemblyFileWithSignature(string path, CertificateRule? expectedSignature)
        {
            // The path is normalised before the existence check and the native call; the original
            // path is kept for messages.
            string fullPath = Path.GetFullPath(path);
            if (!File.Exists(fullPath))
                throw new DllNotFoundException(aw.be.d() + path + aw.be.G());

            var untrusted = WinTrustNative.VerifyFileSignature(fullPath, out var certificate);
            switch (untrusted)
            {
                case WinTrustNative.TrustResult.Success:
                    // The certificate is judged against the rule only after the OS reports the
                    // signature as trusted; the trace line is written only if that check also
                    // passes.
                    AssemblyFileSignatureIsExpected(path, certificate, expectedSignature);
                    Trace.WriteLine(aw.be.g() + path + aw.be.H());
                    break;
                case WinTrustNative.TrustResult.ChainError:
                    throw new SecurityException(aw.be.d() + path + aw.be.h());
                case WinTrustNative.TrustResult.ProviderError:
                    throw new SecurityException(aw.be.d() + path + aw.be.I());
                case WinTrustNative.TrustResult.PathLengthExceeded:
                    throw new SecurityException(aw.be.d() + path + aw.be.i());
                case WinTrustNative.TrustResult.UntrustedRoot:
                    throw new SecurityException(aw.be.d() + path + aw.be.J());
                case WinTrustNative.TrustResult.NotTrusted:
                    throw new SecurityException(aw.be.d() + path + aw.be.j());
                case WinTrustNative.TrustResult.Revoked:
                    throw new SecurityException(aw.be.d() + path + aw.be.K());
                // Any code not listed, including CertificateExpired, UntrustedChain and values
                // outside the enum, is rejected here with a distinct message prefix.
                default:
                    throw new SecurityException(aw.be.k() + path + aw.be.L());
            }
        }

        /// <summary>
        /// Returns without checking anything on non-Windows platforms, since the check depends on
        /// wintrust.dll. Both dictionaries are keyed by simple assembly name.
        /// </summary>
        internal static void VerifyLoadedAssemblies(
            Dictionary<string, CertificateRule>? expectedSignatures = null,
            Dictionary<string, Version>? expectedMinimumVersion = null)
        {
            if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
                return;
            
            AssemblyVerification(Assembly.GetEntryAssembly(), expectedSignatures, expectedMinimumVersion);
        }

        private static void AssemblyVerification(
            Assembly assembly,
            Dictionary<string, CertificateRule>? expectedSignatures,
            Dictionary<string, Version>? expectedMinimumVersions)
        {
            // Assemblies without a rule entry still need a trusted signature, just with no
            // certificate test.
            if (expectedSignatures != null && expectedSignatures.TryGetValue(assembly.GetName().Name, out var expectedSignature))
                AssemblyFileWithSignature(assembly.ManifestModule.FullyQualifiedName, expectedSignature);
            else
                AssemblyFileWithSignature(assembly.ManifestModule.FullyQualifiedName, (CertificateRule?)null);
            // A minimum version is enforced only after the signature passes; a required 2.0
            // against a loaded 1.5 throws.
            if (expectedMinimumVersions != null && expectedMinimumVersions.TryGetValue(assembly.GetName().Name, out var version) && assembly.GetName().Version < version)
                throw new SecurityException(aw.be.l() + assembly.GetName().Name + aw.be.M() + assembly.GetName().Version);
            // Recorded before recursing so that a reference cycle such as A to B to A stops when
            // it returns to A.
            SignatureVerifier.GetVerifiedAssemblies().Add(assembly.FullName);
            foreach (var referencedAssembly in assembly.GetReferencedAssemblies())
            {
                // Each reference is loaded into the process by name so its file and full name can
                // be inspected; its signature is checked after loading.
                var alreadyVerifiedAssembly = Assembly.Load(referencedAssembly);
                if (!SignatureVerifier.GetVerifiedAssemblies().Contains(alreadyVerifiedAssembly.FullName))
                {
                    // Trace indentation follows recursion depth, so nested output shows the
                    // reference tree.
                    Trace.Indent();
                    AssemblyVerification(alreadyVerifiedAssembly, expectedSignatures, expectedMinimumVersions);
                    Trace.Unindent();
                }
            }
        }

        /// <summary>
        /// Hashes the file with SHA-256 and formats it byte by byte with the aw.be.m() format. The
        /// expected value is upper-cased before comparison while the computed text is used as
        /// formatted, so both must agree in that case.
        /// </summary>
        internal static void VerifyFileHash(string path, string expectedHash)
        {
            if (!File.Exists(path))
            {
                throw new DllNotFoundException(path);
            }

            HashAlgorithm hashAlgorithm = HashAlgorithm.Create(HashAlgorithmName.SHA256.Name);
            using (FileStream inputStream = File.OpenRead(path))
            {
                byte[] hash = hashAlgorithm.ComputeHash(inputStream);
                
                StringBuilder hexStringBuilder = new StringBuilder();
                foreach (byte b in hash)
                {
                    hexStringBuilder.Append(string.Format(aw.be.m(), b));
                }

                if (!expectedHash.ToUpper().Equals(hexStringBuilder.ToString()))
                {
                    throw new SecurityException(aw.be.N() + path + aw.be.n() + hexStringBuilder + aw.be.F());
                }
                Trace.WriteLine(aw.be.g() + path + aw.be.O());
            }
        }

        internal static void VerifyExistingFile(
            string path,
            CertificateRule? expectedSignature = null)
        {
            // Checks the raw path and throws with it as the message before the fuller signature
            // check runs.
            if (!File.Exists(path))
            {
                throw new DllNotFoundException(path);
            }

            AssemblyFileWithSignature(path, expectedSignature);
        }

        /// <summary>
        /// Probes directories in order: application base directory, system directory, the fixed
        /// entry from aw.be.P(), then each entry of the environment variable named by aw.be.o(),
        /// split on the platform path separator. The first existing file is verified and ends the
        /// search, so later copies are ignored; if none exists, DllNotFoundException is thrown.
        /// </summary>
        internal static void VerifyFileOnSearchPath(string dllName, CertificateRule? expectedSignature = null)
        {
            var envPathVariable = Environment.GetEnvironmentVariable(aw.be.o());
            List<string> pathList = new List<string>();
            pathList.Add(AppDomain.CurrentDomain.BaseDirectory);
            pathList.Add(Environment.SystemDirectory);
            pathList.Add(aw.be.P());
            pathList.AddRange(envPathVariable.Split(new[] { Path.PathSeparator }));
            foreach (string pathelement in pathList)
            {
                // Entries may contain environment variable references, which are expanded before
                // the file name is joined.
                var envvarsExpanded = Environment.ExpandEnvironmentVariables(pathelement);
                var fileName = $"{envvarsExpanded}{Path.DirectorySeparatorChar}{dllName}";
                if (File.Exists(fileName))
                {
                    AssemblyFileWithSignature(fileName, expectedSignature);
                    return;
                }
            }

            throw new DllNotFoundException(aw.be.p() + dllName + aw.be.G());
        }
    }

    /// <summary>
    /// A fresh rule has SubjectContains filled from aw.be.D() and no Subject or Thumbprint, so by
    /// default it performs the substring test; setting Thumbprint or Subject takes precedence over
    /// it.
    /// </summary>
    internal class CertificateRule
    {
        internal string SubjectContains = aw.be.D();
        internal string? Subject = null;
        internal string? Thumbprint = null;
    }
#pragma warning restore CA1050 // Declare types in namespaces
}
