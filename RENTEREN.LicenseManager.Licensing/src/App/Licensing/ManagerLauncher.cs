/*
 * Locates an executable under the 32-bit Program Files folder from three aw.be path segments and
 * checks its signature against a default CertificateRule before anything starts, so a failed check
 * throws and nothing runs. It then launches the file through the shell with the aw.be.aD() verb
 * and waits for it to exit.
 */
using RENTEREN.LicenseManager.Licensing;
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;

namespace App.Licensing
{
    [ExcludeFromCodeCoverage]
    internal sealed class ManagerLauncher : ILicenseManagerLauncher
    {
        public void Launch()
        {
            string executablePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86), aw.be.D(), aw.be.aC(), aw.be.ac());

            SignatureVerifier.VerifyExistingFile(executablePath, new CertificateRule());

            using Process process = new();
            // Shell execute is required for the Verb to take effect.
            process.StartInfo.UseShellExecute = true;
            process.StartInfo.FileName = executablePath;
            process.StartInfo.CreateNoWindow = true;
            process.StartInfo.WorkingDirectory = Path.GetDirectoryName(executablePath);
            process.StartInfo.Verb = aw.be.aD();
            process.Start();
            process.WaitForExit();
        }
    }
}
