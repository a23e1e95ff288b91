/*
 * Signs hashes with a DSA key. SetKey and SetHashAlgorithm (or the key constructor) must run
 * before CreateSignature, which checks the key, then the hash name, then the hash bytes.
 */
using System;
using System.Security.Cryptography;

namespace WOL.Security
{
    public class DSASignatureFormatter : AsymmetricSignatureFormatter
    {
        private DSACryptoServiceProvider dsa;
        private string hashName;

        public DSASignatureFormatter()
        {
        }

        public DSASignatureFormatter(AsymmetricAlgorithm key)
        {
            SetKey(key);
        }

        public override byte[] CreateSignature(byte[] rgbHash)
        {
            if (dsa == null) throw new CryptographicUnexpectedOperationException("missing key");
            if (hashName == null) throw new CryptographicUnexpectedOperationException("missing hash algorithm");
            if (rgbHash == null) throw new ArgumentNullException("rgbHash");

            return dsa.SignHash(rgbHash, hashName);
        }

        public override void SetHashAlgorithm(string strName)
        {
            if (strName == null) throw new ArgumentNullException("strName");
            hashName = strName;
        }

        public override void SetKey(AsymmetricAlgorithm key)
        {
            // A null key is ignored and any earlier key stays. A key that is not a
            // DSACryptoServiceProvider fails the cast with InvalidCastException.
            if (key != null) dsa = (DSACryptoServiceProvider)key;
        }

        public override byte[] CreateSignature(HashAlgorithm hash)
        {
            if (hash == null) throw new ArgumentNullException();
            // Replaces any name set earlier with the hash object's ToString text, then signs its
            // Hash, so the hash must already be computed.
            SetHashAlgorithm(hash.ToString());
            return CreateSignature(hash.Hash);
        }
    }
}
