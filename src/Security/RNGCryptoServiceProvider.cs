/*
 * Supplies a RandomNumberGenerator whose methods fill the caller's array in place through Rand,
 * which draws from CryptGenRandom.
 */
using System.Security.Cryptography;
using galneTix.Sec;

namespace WOL.Security
{
    public class RNGCryptoServiceProvider : RandomNumberGenerator
    {
        public RNGCryptoServiceProvider()
        {
        }

        public override void GetBytes(byte[] seed)
        {
            seed = Rand.GetRandomBytes(seed);
        }

        public override void GetNonZeroBytes(byte[] seed)
        {
            // Rand turns each zero byte into 1.
            seed = Rand.GetNonZeroBytes(seed);
        }
    }
}
