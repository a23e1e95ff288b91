namespace WOL.Security
{
	/// <summary>
	/// Base class for Triple DES implementations.
	/// </summary>
	public abstract class TripleDES : SymmetricAlgorithm
	{
		/// <summary>
		/// Adds no members; Triple DES implementations derive from this type.
		/// </summary>
		public TripleDES()
		{
		}
	}
}
