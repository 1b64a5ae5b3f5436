/*
 * Lists the catch-up types as byte values, with None as zero.
 */
namespace BaseTypes
{
	public enum ECatchupType : byte
	{
		None = 0,
		Default = 1,
		Shift = 2,
		Flussonic = 3,
		Flussonic_TS = 4,
		Planeta_tc = 5,
		Siptv_TvClub = 6,
	}
}
