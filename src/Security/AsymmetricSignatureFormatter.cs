/*
 * Abstract contract for signing: choose a hash algorithm and key, then sign raw hash bytes or a
 * finished hash object.
 */
using System.Security.Cryptography;

namespace WOL.Security
{
    public abstract class AsymmetricSignatureFormatter
    {
        public abstract void SetHashAlgorithm(string strName);
        public abstract void SetKey(AsymmetricAlgorithm key);
        public abstract byte[] CreateSignature(byte[] rgbHash);
        public abstract byte[] CreateSignature(HashAlgorithm hash);
    }
}
