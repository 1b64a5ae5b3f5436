namespace ChList.Storage
{
    /// <summary>
    /// The loaded channels, sorted for lookups by ID.
    /// </summary>
    public class ChannelsStorage : SortedChannelList
    {
        /// <summary>
        /// Drops the loaded channels.
        /// </summary>
        public virtual void Unload()
        {
            _Channels.Clear();
            ResetSorted();
        }
    }
}
