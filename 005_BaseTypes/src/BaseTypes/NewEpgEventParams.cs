/*
 * Mutable argument bag whose fields default to null, zero or false.
 */
namespace BaseTypes
{

	public class NewEpgEventParams
	{
		public ChannelID ChannelID = null;
		public int TID = 0;
		public int NID_SourceID = 0;
		public bool FromEIT = false;
	};
}
