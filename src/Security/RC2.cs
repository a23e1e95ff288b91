/*
 * Marker base for RC2 implementations, adding nothing to SymmetricAlgorithm.
 */
namespace WOL.Security
{
    public abstract class RC2 : SymmetricAlgorithm
    {
        public RC2 () { }
    }
 }
