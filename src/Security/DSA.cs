/*
 * Abstract DSA base that adds key-parameter import and export using the platform's DSAParameters
 * structure.
 */
using System.Security.Cryptography;

namespace WOL.Security
{
    public abstract class DSA : AsymmetricAlgorithm
    {
        public DSA () { }

        // methods necessary for creation and formatting of keys
        public abstract DSAParameters ExportParameters (bool includePrivateParameters);

        public abstract void ImportParameters (DSAParameters parameters);
    }
}
