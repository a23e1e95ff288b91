/*
 * Marker base for DES implementations, adding nothing to SymmetricAlgorithm.
 */
namespace WOL.Security
{
    public abstract class DES : SymmetricAlgorithm
    {
        public DES () { }
    }
}
