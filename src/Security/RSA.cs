/*
 * Abstract RSA base that adds raw value encryption and decryption, and parameter import and export
 * using the platform's RSAParameters.
 */
using System.Security.Cryptography;

namespace WOL.Security
{
    public abstract class RSA : AsymmetricAlgorithm 
    { 
        public RSA () { }

        public abstract byte[] DecryptValue(byte[] rgb); 

        public abstract byte[] EncryptValue(byte[] rgb);

        public abstract RSAParameters ExportParameters(bool includePrivateParameters);

        public abstract void ImportParameters(RSAParameters parameters);
    }
}
