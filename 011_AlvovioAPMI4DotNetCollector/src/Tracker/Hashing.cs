namespace Alvovio.APM.I4DotNet.Collector.Tracker
{
	/// <summary>
	/// 64-bit hash of a class::method or URL string (FNV-1a over the UTF-16 characters), the same
	/// in every process, so the tiers of a transaction and the hash file agree on it.
	/// </summary>
	public sealed class Hashing
	{
		private const ulong OFFSET_BASIS = 14695981039346656037UL;
		private const ulong PRIME = 1099511628211UL;

		private Hashing()
		{
		}

		public static long hashKey(string key)
		{
			ulong hash = OFFSET_BASIS;
			foreach (char c in key)
			{
				hash = (hash ^ (byte) c) * PRIME;
				hash = (hash ^ (byte) (c >> 8)) * PRIME;
			}
			return (long) hash;
		}
	}
}
