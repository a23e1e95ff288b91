/*
 * Abstract base for public-key algorithms: subclasses supply key size, XML key import and export,
 * and hash signing and verification with an extra string argument.
 */
namespace WOL.Security
{
    public abstract class AsymmetricAlgorithm
    {
        protected AsymmetricAlgorithm () { }

        public abstract int KeySize { get; set; }

        public abstract void FromXmlString (string xmlString);

        public abstract string ToXmlString (bool includePrivateParameters);

        // signing and verification methods
        public abstract byte[] SignHash(byte[] rgbHash, string str);

        public abstract bool VerifyHash(byte[] rgbHash, string str, byte[] 
                                              rgbSignature);	
    }
}
