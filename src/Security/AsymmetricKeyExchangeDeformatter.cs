/*
 * Base contract for recovering a key-exchange secret: a deformatter is given an asymmetric key,
 * then decrypts exchange data with it.
 */
namespace WOL.Security
{
    /// <summary> 
    ///		AsymmetricKeyExchangeDeformatter provides the interface for the different 
    ///		smart device implementations. 
    /// </summary> 
    public abstract class AsymmetricKeyExchangeDeformatter
    {
        public AsymmetricKeyExchangeDeformatter() { }
        public abstract byte[] DecryptKeyExchange (byte[] rgb);
        public abstract string Parameters { get; set; }
        public abstract void SetKey (AsymmetricAlgorithm key);
    }
}
