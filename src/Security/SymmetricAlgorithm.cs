namespace WOL.Security
{
	/// <summary>
	/// Base class for symmetric encryption algorithms.
	/// </summary>
	public abstract class SymmetricAlgorithm
	{
		/// <summary>
		/// Derived classes supply the key, IV and whole-buffer encrypt and decrypt.
		/// </summary>
		protected SymmetricAlgorithm()
		{
		}

		public abstract byte[] IV
		{
			get;
			set;
		}

		public abstract byte[] Key
		{
			get;
			set;
		}

		public abstract byte[] EncryptValue(byte[] pBuff);

		public abstract byte[] DecryptValue(byte[] cBuff);
	}
}
