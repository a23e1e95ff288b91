namespace WOL.Security
{
    //
    // Summary:
    // Represents the abstract class from which all implementations of cryptographic
    // random number generators derive.
    public abstract class RandomNumberGenerator
    {
        //
        // Summary:
        // Fills an array of bytes with a cryptographically strong random sequence of
        // values.
        //
        // Parameters:
        // data:
        // The array to fill with cryptographically strong random bytes.
        public abstract void GetBytes(byte[] data);
        //
        // Summary:
        // Fills an array of bytes with a cryptographically strong random sequence of
        // nonzero values.
        //
        // Parameters:
        // data:
        // The array to fill with cryptographically strong random nonzero bytes.
        public abstract void GetNonZeroBytes(byte[] data);

        /// <summary>
        /// Because the class is abstract, this runs only through derived classes. It sets up no
        /// state of its own.
        /// </summary>
        public RandomNumberGenerator()
        {
        }

        //
        // Summary:
        // Creates an instance of the default cryptographic random number generator that
        // can be used to generate random data.
        //
        // Returns:
        // A new instance of the default cryptographic random number generator.
        public static RandomNumberGenerator Create()
        {
            // Each call returns a new RNGCryptoServiceProvider, which is the only concrete type
            // Create hands out.
            return new RNGCryptoServiceProvider();
        }
    }
}
