using System.Security.Cryptography;

namespace WOL.Security
{
	/// <summary>
	/// Base class for keyed hash algorithms.
	/// </summary>
	public abstract class KeyedHashAlgorithm : HashAlgorithm
	{
		/// <summary>
		/// Derived classes own how Key is stored and validated.
		/// </summary>
		public abstract byte[] Key { get; set; }
		/// <summary>
		/// Protected so only subclasses can construct it.
		/// </summary>
		protected KeyedHashAlgorithm()
		{
		}
	}
}
