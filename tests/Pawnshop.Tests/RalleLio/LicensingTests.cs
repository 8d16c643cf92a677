/*
 * Checks that licence validation refuses licences whose signature does not verify, and that
 * RsaManaged accepts an RSA signature only for the exact data, key and hash it was made with. Each
 * test creates its own RSACryptoServiceProvider keys and passes the public half in XML form.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using RalleLio.WPF.Controls;
using Xunit;

namespace RalleLio.WPF.Controls.Tests
{
    public class LicensingTests
    {
        [Fact]
        public void LicenceCheckRefusesMadeUpLicence()
        {
            // Product 2, package 0: the form a licence takes, with a signature nobody made.
            Licensing.LicenseContent = "2g0g635000000000000000gKEY-123|" + Convert.ToBase64String(new byte[128]);
            // ValidateLicense reads the static LicenseContent; text that does not have the licence
            // form is refused as well.
            Assert.False(Licensing.ValidateLicense(typeof(string)));
            Licensing.LicenseContent = "not a licence";
            Assert.False(Licensing.ValidateLicense(typeof(string)));
        }

        [Fact]
        public void LicenceSignedWithAnotherKeyIsInvalid()
        {
            using (RSACryptoServiceProvider trusted = new RSACryptoServiceProvider(1024))
            using (RSACryptoServiceProvider other = new RSACryptoServiceProvider(1024))
            {
                string signature = "2g0g635000000000000000gKEY-123";
                // The signature is made with a key other than the one handed to Load, so it cannot
                // verify.
                byte[] forged = other.SignData(Encoding.UTF8.GetBytes("1234"), new SHA1CryptoServiceProvider());
                License license = new License();
                // Load takes the licence text and a public key in XML form; ToXmlString(false)
                // exports only the public parameters.
                license.Load(signature + "|" + Convert.ToBase64String(forged), trusted.ToXmlString(false));
                Assert.False(license.IsValid);
                // An empty key string also leaves the licence invalid.
                license.Load(signature + "|" + Convert.ToBase64String(forged), "");
                Assert.False(license.IsValid);
            }
        }

        [Fact]
        public void RsaVerificationAcceptsOnlyTheSignatureOfTheData()
        {
            using (RSACryptoServiceProvider key = new RSACryptoServiceProvider(1024))
            using (RSACryptoServiceProvider otherKey = new RSACryptoServiceProvider(1024))
            {
                byte[] data = Encoding.UTF8.GetBytes("some data");
                byte[] signature = key.SignData(data, new SHA1CryptoServiceProvider());
                RsaManaged rsa = new RsaManaged();
                // Only the public key is loaded into RsaManaged.
                rsa.FromXmlString(key.ToXmlString(false));

                // The signature verifies against the unchanged data with SHA-1.
                Assert.True(rsa.ValidateSignature(data, new SHA1Managed(), signature));
                // Changing one character of the data makes verification fail.
                Assert.False(rsa.ValidateSignature(Encoding.UTF8.GetBytes("some datA"), new SHA1Managed(), signature));
                byte[] flipped = (byte[])signature.Clone();
                // Flipping one bit in the middle of the signature makes verification fail.
                flipped[flipped.Length / 2] ^= 1;
                Assert.False(rsa.ValidateSignature(data, new SHA1Managed(), flipped));
                Assert.False(rsa.ValidateSignature(data, new SHA1Managed(), otherKey.SignData(data, new SHA1CryptoServiceProvider())));
                // A signature made over a SHA-256 hash fails when checked as SHA-1, so the hash
                // algorithms must match.
                Assert.False(rsa.ValidateSignature(data, new SHA1Managed(), key.SignData(data, new SHA256Managed())));
                // An empty signature returns false.
                Assert.False(rsa.ValidateSignature(data, new SHA1Managed(), new byte[0]));
            }
        }

        [Fact]
        public void RsaKeyMustBeGiven()
        {
            // An empty key string makes FromXmlString throw, while verifying with no key loaded
            // returns false.
            Assert.ThrowsAny<Exception>(() => new RsaManaged().FromXmlString(""));
            Assert.False(new RsaManaged().ValidateSignature(new byte[1], new SHA1Managed(), new byte[128]));
        }
    }
}
