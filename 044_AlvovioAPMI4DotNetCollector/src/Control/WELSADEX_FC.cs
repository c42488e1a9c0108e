namespace Alvovio.APM.I4DotNet.Collector.Control
{
	/// <summary>
	/// Exit codes of welsadex_detect_framework.exe, one per .NET Framework version it detects
	/// (0 means no framework was found).
	/// </summary>
	internal sealed class WELSADEX_FC
	{
		internal const int VER_1_1_X = 11;
		internal const int VER_2_0_X = 20;
		internal const int VER_3_0_X = 30;
		internal const int VER_3_5_X = 35;
		internal const int VER_4_0_X = 40;
		internal const int VER_4_5_X = 45;
		internal const int VER_4_5_1 = 451;
	}
}
