namespace WOL.Security
{
    //
    // Summary:
    // Computes the MD5 hash for the input data.
    public abstract class MD5 : HashAlgorithm
    {
        //
        // Summary:
        // Initializes a new instance of the MD5 class.
        public MD5()
        {
        }
    }
}
