/*
 * Decrypts key-exchange data with an RSA key by passing it to the key's DecryptValue. A key must
 * be set first, through SetKey or the key constructor; otherwise decryption throws
 * CryptographicException.
 */
namespace WOL.Security
{
    public class RSAPKCS1KeyExchangeDeformatter : AsymmetricKeyExchangeDeformatter
    {
        private RSA rsa;
        private string param;
        private RandomNumberGenerator random;

        public RSAPKCS1KeyExchangeDeformatter () { rsa = null; }

        public RSAPKCS1KeyExchangeDeformatter (AsymmetricAlgorithm key) 
        {
            SetKey (key);
        }

        public override string Parameters 
        { 
            get { return param; }
            set { param = value; }
        }
 
        public RandomNumberGenerator RNG
        {
            get { return random; }
            set { random = value; }
        }

        public override byte[] DecryptKeyExchange (byte[] rgbData)
        {
            if (rsa == null)
                throw new CryptographicException();

            return rsa.DecryptValue (rgbData);
        }

        public override void SetKey (AsymmetricAlgorithm key)
        {
            // Only RSA keys are accepted; any other algorithm, and null, throws
            // CryptographicException.
            if (key is RSA) 
                rsa = (RSA)key;
            else 
                throw new CryptographicException();
        }
    }
}
