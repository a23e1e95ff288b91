namespace galneTix.Sec
{
    using System.Security.Cryptography;

    /// <summary>
    /// Methods for generating random data.
    /// </summary>
    public class Rand
    {
        #region Methods

        /// <summary>
        /// Creates a byte[] filled with unpredictable data, such as Machine specific Hardware Keys, Machine bound Cypto Keys etc.
        /// This is not guaranteed to be cryptographically secure on all platforms except certain Windows versions.
        /// Please check documentation on the underlying CryptGenRandom() API.
        /// </summary>
        /// <param name="length">An int value with number of bytes to be returned.</param>
        /// <returns>A byte[] of random data.</returns>
        public static byte[] CeGenRandom(int length)
        {
            // A negative length throws when the array is created, and zero gives an empty array.
            byte[] randBytes = new byte[length];
            bool result = Crypto.CeGenRandom(randBytes.Length, randBytes);
            ErrCode err = Error.HandleRetVal(result);
            return randBytes;
        }

        /// <summary>
        /// Creates a byte[] filled with unpredictable data, such as Machine specific Hardware Keys, Machine bound Cypto Keys etc.
        /// </summary>
        /// <param name="length">An int value with number of bytes to be returned.</param>
        /// <returns>A byte[] of random data.</returns>
        public static byte[] GetRandomBytes(int length)
        {
            byte[] randBytes = new byte[length];

            return GetRandomBytes(randBytes);
        }

        /// <summary>
        /// Fills a supplied byte[] with unpredictable data, such as Machine specific Hardware Keys, Machine bound Cypto Keys etc.
        /// </summary>
        /// <param name="seed">A byte[] providing a length and optionally a starting pseudo-random value.</param>
        /// <returns>A byte[] of random data.</returns>
        public static byte[] GetRandomBytes(byte[] seed)
        {
            // A provider context is acquired on every call and released after the bytes are
            // generated.
            System.IntPtr context = Context.AcquireContext(ProvType.RSA_FULL);
            // The supplied array is filled in place, and its length sets how many bytes are
            // produced.
            bool result = Crypto.CryptGenRandom(context, seed.Length, seed);
            ErrCode err = Error.HandleRetVal(result);
            Context.ReleaseContext(context);
            return seed;
        }

        /// <summary>
        /// Fills a supplied byte[] with unpredictable data, such as Machine specific Hardware Keys, Machine bound Cypto Keys etc.  Output will have no 0-valued bytes.
        /// </summary>
        /// <param name="seed">A byte[] providing a length and optionally a starting pseudo-random value.</param>
        /// <returns>A byte[] of random data.</returns>
        public static byte[] GetNonZeroBytes(byte[] seed)
        {
            // This works on the caller's array, because GetRandomBytes returns the same array it
            // received.
            byte[] rndBytes = GetRandomBytes(seed);

            for (int i = 0; i < rndBytes.Length; i++)
            {
                // Each zero is replaced by 1 rather than drawn again, so {0, 7, 0} becomes {1, 7,
                // 1}.
                if (rndBytes[i] == 0) rndBytes[i] = 1;
            }

            return rndBytes;
        }

        #endregion Methods
    }
}
