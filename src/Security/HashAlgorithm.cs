namespace WOL.Security
{
	/// <summary>
	/// Base class for hashing algorithms.
	/// </summary>
	public abstract class HashAlgorithm
	{
		protected HashAlgorithm()
		{
		}

		/// <summary>
		/// Derived classes report the size, last hash and compute over buffers.
		/// </summary>
		public abstract int HashSize
		{
			get;
		}

		public abstract byte[] Hash
		{
			get;
		}

		public abstract byte[] ComputeHash(byte[] buffer);
	}
}
