/*
 * Checks a byte array against the EMSA-PKCS1-v1_5 signature encoding of PKCS #1 and returns the
 * hash bytes embedded in it, throwing on any mismatch. The hash argument is used only for its
 * length. The layout checked is 0x00 0x01, a run of 0xFF bytes, a 0x00 separator, a DER DigestInfo
 * header, and then the hash.
 */
using System;

namespace RalleLio.WPF.Controls
{
    internal class EMSA_PKCS1_v1_5_Decoder
    {
        public byte[] Decode(byte[] hash, byte[] signature, int keybitsize)
        {
            byte[] newSignature;
            // Input shorter than the key's byte length is copied after one leading zero byte into
            // a buffer of that length.
            if (signature.Length < keybitsize / 8)
            {
                newSignature = new byte[keybitsize / 8];
                newSignature[0] = 0;
                Array.Copy(signature, 0, newSignature, 1, signature.Length);
                signature = newSignature;
            }

            if (signature.Length < hash.Length + 11)
                throw new Exception("Invalid signature.");

            if (signature[0] != 0 || signature[1] != 1)
                throw new Exception("Invalid signature.");

            int separator = 2;

            for (; separator < signature.Length; separator++)
                if (signature[separator] != 255)
                    break;

            // A separator index of at least 10 requires at least eight 0xFF bytes (indices 2 to 9)
            // before the zero byte.
            if (separator < 10 || separator >= signature.Length || signature[separator] != 0)
                throw new Exception("Invalid signature.");

            separator++;

            if (signature.Length - separator < hash.Length)
                throw new Exception("Invalid signature.");

            byte[] ASNHeader = new byte[signature.Length - separator - hash.Length];
            Array.Copy(signature, separator, ASNHeader, 0, ASNHeader.Length);

            if (!IsDigestInfoHeader(ASNHeader, hash.Length))
                throw new Exception("Invalid signature.");

            separator += ASNHeader.Length;

            byte[] messageHash = new byte[signature.Length - separator];
            Array.Copy(signature, separator, messageHash, 0, messageHash.Length);

            if (messageHash.Length != hash.Length)
                throw new Exception("Invalid signature.");

            return messageHash;
        }

        private static bool IsDigestInfoHeader(byte[] header, int hashLength)
        {
            int length = header.Length;
            // The header is the DigestInfo without the hash: SEQUENCE, an inner algorithm SEQUENCE
            // with OID and optional NULL parameters, then the OCTET STRING tag and length. For a
            // 19-byte header and a 32-byte hash, the outer length is 49, the algorithm length is
            // 13, and a 9-byte OID leaves 2 bytes for NULL.
            if (length < 7 || length - 2 + hashLength > 127)
                return false;
            if (header[0] != 0x30 || header[1] != length - 2 + hashLength)
                return false;
            int algorithmLength = length - 6;
            if (header[2] != 0x30 || header[3] != algorithmLength || header[4] != 0x06)
                return false;
            int oidLength = header[5];
            int parametersLength = algorithmLength - 2 - oidLength;
            if (oidLength == 0 || parametersLength < 0 || (header[5 + oidLength] & 0x80) != 0)
                return false;
            if (parametersLength == 2)
            {
                if (header[6 + oidLength] != 0x05 || header[7 + oidLength] != 0x00)
                    return false;
            }
            else if (parametersLength != 0)
                return false;
            // The header must end with the OCTET STRING tag followed by the hash length.
            return header[length - 2] == 0x04 && header[length - 1] == hashLength;
        }
    }
}
