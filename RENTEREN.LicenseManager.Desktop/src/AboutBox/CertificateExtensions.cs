/*
 * Builds a short-lived self-signed RSA certificate with BouncyCastle and turns it, together with
 * its private key, into a .NET X509Certificate2. CreateCertificate runs first on a key pair.
 * ExportPkcs12 then packs that certificate and the pair's private key into an in-memory PKCS#12
 * store and reloads the bytes, so the returned certificate carries the key.
 */
using Org.BouncyCastle.Asn1.Pkcs;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Operators;
using Org.BouncyCastle.Pkcs;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.X509;
using System;
using System.IO;
using App.Strings;
namespace AboutBox
{
  internal static class CertificateExtensions
  {
    public static System.Security.Cryptography.X509Certificates.X509Certificate2 ExportPkcs12(
      this X509Certificate certificate,
      AsymmetricKeyParameter privateKey)
    {
      Pkcs12Store pkcs12Store = new Pkcs12StoreBuilder().Build();
      string alias = StringTable.StringEntry9();
      // The chain holds only the certificate itself, so no intermediate certificates travel with
      // the key entry.
      X509CertificateEntry[] chain = new X509CertificateEntry[1]
      {
        new X509CertificateEntry(certificate)
      };
      pkcs12Store.SetKeyEntry(alias, new AsymmetricKeyEntry(privateKey), chain);
      using (MemoryStream memoryStream = new MemoryStream())
      {
        pkcs12Store.Save(memoryStream, null, new SecureRandom());
        return new System.Security.Cryptography.X509Certificates.X509Certificate2(memoryStream.ToArray());
      }
    }

    public static X509Certificate CreateCertificate(this AsymmetricCipherKeyPair keyPair)
    {
      X509V3CertificateGenerator certificateGenerator = new X509V3CertificateGenerator();
      // The serial number is a random BigInteger of at most 128 bits.
      certificateGenerator.SetSerialNumber(Org.BouncyCastle.Math.BigInteger.Arbitrary(128));
      certificateGenerator.SetIssuerDN(new X509Name(StringTable.StringEntry312()));
      certificateGenerator.SetSubjectDN(new X509Name(StringTable.StringEntry312()));
      DateTime utcNow = DateTime.UtcNow;
      // Validity runs from five minutes before to five minutes after the current UTC time. For
      // example, a certificate created at time t is valid from t−5 min to t+5 min, a ten-minute
      // window.
      certificateGenerator.SetNotBefore(utcNow.AddMinutes(-5.0));
      certificateGenerator.SetNotAfter(utcNow.AddMinutes(5.0));
      certificateGenerator.SetPublicKey(keyPair.Public);
      // Issuer and subject are the same name, and the certificate is signed with the pair's own
      // private key using SHA-256 with RSA, which makes it self-signed.
      return certificateGenerator.Generate(new Asn1SignatureFactory(PkcsObjectIdentifiers.Sha256WithRsaEncryption.Id, keyPair.Private));
    }
  }
}
