/*
 * Exposes the framework's DSACryptoServiceProvider as a DSA subclass of the same name in
 * WOL.Security. Every override forwards its arguments unchanged to one private instance, created
 * together with this object, and returns that instance's result.
 */
using System.Security.Cryptography;

namespace WOL.Security
{
    /// <summary>
    /// A DSA key whose work is done by the framework's DSACryptoServiceProvider.
    /// </summary>
    public class DSACryptoServiceProvider : DSA
    {
        /// <summary>
        /// Fully qualified because, inside this class, the unqualified name would mean this class
        /// itself.
        /// </summary>
        private readonly System.Security.Cryptography.DSACryptoServiceProvider dsa = new System.Security.Cryptography.DSACryptoServiceProvider();

        public override int KeySize
        {
            get { return dsa.KeySize; }
            // Setting the size goes to the inner provider, so every later forwarded call sees that
            // size.
            set { dsa.KeySize = value; }
        }

        public override void FromXmlString(string xmlString)
        {
            dsa.FromXmlString(xmlString);
        }

        public override string ToXmlString(bool includePrivateParameters)
        {
            return dsa.ToXmlString(includePrivateParameters);
        }

        public override byte[] SignHash(byte[] rgbHash, string str)
        {
            return dsa.SignHash(rgbHash, str);
        }

        public override bool VerifyHash(byte[] rgbHash, string str, byte[] rgbSignature)
        {
            return dsa.VerifyHash(rgbHash, str, rgbSignature);
        }

        public override DSAParameters ExportParameters(bool includePrivateParameters)
        {
            return dsa.ExportParameters(includePrivateParameters);
        }

        public override void ImportParameters(DSAParameters parameters)
        {
            dsa.ImportParameters(parameters);
        }
    }
}
