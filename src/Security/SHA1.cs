namespace WOL.Security
{
	/// <summary>
	/// Base class for SHA1 implementations.
	/// </summary>
	public abstract class SHA1 : HashAlgorithm
	{
		/// <summary>
		/// Adds no members; SHA1 implementations derive from this type.
		/// </summary>
		public SHA1()
		{
		}
	}
}
