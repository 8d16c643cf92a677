using System;
using System.Numerics;
using System.Security.Cryptography;
using System.Xml;

namespace RalleLio.WPF.Controls
{
    /// <summary>
    /// RSA signature verification (PKCS#1 v1.5) for <see cref="License"/>, in managed code only.
    /// The public key comes from RSAKeyValue XML (Modulus and Exponent, base64). A signature is
    /// accepted only when s^e mod n is a well-formed PKCS#1 v1.5 block
    /// (<see cref="EMSA_PKCS1_v1_5_Decoder"/>) whose DigestInfo names the algorithm of the given
    /// hash and carries exactly the hash of the data. Every other case gives false, and a missing
    /// or malformed key makes <see cref="FromXmlString"/> throw.
    /// </summary>
    internal class RsaManaged
    {
        private RSAParameters parameters;
        private BigInteger modulus;
        private BigInteger exponent;
        private int modulusBytes;

        /// <summary>Loads the public key from RSAKeyValue XML.</summary>
        public void FromXmlString(string xml)
        {
            if (string.IsNullOrEmpty(xml))
                throw new CryptographicException("No RSA key.");
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.LoadXml(xml);
            XmlElement root = doc.DocumentElement;
            if (root == null || root.Name != "RSAKeyValue")
                throw new CryptographicException("Not an RSAKeyValue key.");
            RSAParameters p = new RSAParameters();
            p.Modulus = ReadBase64(root, "Modulus");
            p.Exponent = ReadBase64(root, "Exponent");
            if (p.Modulus == null || p.Exponent == null)
                throw new CryptographicException("The key lacks Modulus or Exponent.");
            BigInteger n = FromBigEndian(p.Modulus);
            BigInteger e = FromBigEndian(p.Exponent);
            if (n.Sign <= 0 || n.IsEven || e <= 1)
                throw new CryptographicException("Invalid RSA key.");
            parameters = p;
            modulus = n;
            exponent = e;
            modulusBytes = n.ToByteArray().Length;
            // ToByteArray adds a sign byte when the top bit is set.
            if (n.ToByteArray()[modulusBytes - 1] == 0) modulusBytes--;
        }

        /// <summary>Verifies a PKCS#1 v1.5 signature of data made with the given hash.</summary>
        public bool ValidateSignature(byte[] data, HashAlgorithm hash, byte[] signature)
        {
            if (data == null || hash == null || signature == null || modulusBytes == 0)
                return false;
            byte[] oid = DigestOid(hash);
            if (oid == null || signature.Length == 0 || signature.Length > modulusBytes)
                return false;

            BigInteger s = FromBigEndian(signature);
            if (s >= modulus) return false;
            byte[] block = ToBigEndian(BigInteger.ModPow(s, exponent, modulus), modulusBytes);

            byte[] expected = hash.ComputeHash(data);
            byte[] carried;
            try
            {
                carried = new EMSA_PKCS1_v1_5_Decoder().Decode(expected, block, modulusBytes * 8);
            }
            catch (Exception)
            {
                return false;
            }

            // The decoder has checked the DigestInfo layout; the algorithm must be the one asked for.
            int headerStart = block.Length - expected.Length;
            int separator = Array.IndexOf(block, (byte)0, 2);
            int oidStart = separator + 1 + 6;
            if (separator < 0 || block[separator + 6] != oid.Length || oidStart + oid.Length > headerStart)
                return false;
            int diff = 0;
            for (int i = 0; i < oid.Length; i++) diff |= block[oidStart + i] ^ oid[i];
            for (int i = 0; i < expected.Length; i++) diff |= carried[i] ^ expected[i];
            return diff == 0 && carried.Length == expected.Length;
        }

        private static byte[] DigestOid(HashAlgorithm hash)
        {
            if (hash is SHA1) return new byte[] { 0x2B, 0x0E, 0x03, 0x02, 0x1A };
            if (hash is SHA256) return new byte[] { 0x60, 0x86, 0x48, 0x01, 0x65, 0x03, 0x04, 0x02, 0x01 };
            if (hash is SHA384) return new byte[] { 0x60, 0x86, 0x48, 0x01, 0x65, 0x03, 0x04, 0x02, 0x02 };
            if (hash is SHA512) return new byte[] { 0x60, 0x86, 0x48, 0x01, 0x65, 0x03, 0x04, 0x02, 0x03 };
            return null;
        }

        private static byte[] ReadBase64(XmlElement root, string name)
        {
            XmlNode node = root[name];
            if (node == null || string.IsNullOrWhiteSpace(node.InnerText)) return null;
            return Convert.FromBase64String(node.InnerText.Trim());
        }

        private static BigInteger FromBigEndian(byte[] bytes)
        {
            byte[] little = new byte[bytes.Length + 1];
            for (int i = 0; i < bytes.Length; i++) little[i] = bytes[bytes.Length - 1 - i];
            return new BigInteger(little);
        }

        private static byte[] ToBigEndian(BigInteger value, int length)
        {
            byte[] little = value.ToByteArray();
            byte[] result = new byte[length];
            for (int i = 0; i < little.Length && i < length; i++) result[length - 1 - i] = little[i];
            return result;
        }
    }
}
