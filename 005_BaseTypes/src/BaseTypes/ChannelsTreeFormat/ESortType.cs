namespace BaseTypes.ChannelsTreeFormat
{
	/// <summary>
	/// Stored as Int32 in .tree files: the values must not change.
	/// </summary>
	public enum ESortType
	{
		raw = 0,
		BY_CHANNEL_NAME = 1,
		ByPosition = 2,
		MostPopular = 3,
	}
}
