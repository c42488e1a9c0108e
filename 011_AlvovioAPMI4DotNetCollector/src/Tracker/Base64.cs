using System.Text;

namespace Alvovio.APM.I4DotNet.Collector.Tracker
{
	/// <summary>
	/// Short text form of a hash in smartlink colorings: the 64 bits, six at a time from the
	/// highest non-zero group, in the base64 alphabet (no padding, at most 11 characters).
	/// </summary>
	public sealed class Base64
	{
		private static readonly char[] ALPHABET =
			"ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789+/".ToCharArray();

		private Base64()
		{
		}

		public static string encodeLong(long value)
		{
			ulong bits = (ulong) value;
			StringBuilder sb = new StringBuilder(11);
			do
			{
				sb.Insert(0, ALPHABET[(int) (bits & 0x3F)]);
				bits >>= 6;
			} while (bits != 0);
			return sb.ToString();
		}
	}
}
