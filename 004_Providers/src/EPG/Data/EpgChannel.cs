using BaseTypes;

namespace EPG.Data
{
    /// <summary>
    /// The guide events of one channel, ordered by start time.
    /// </summary>
    public class EpgChannel
    {
        /// <summary>
        /// The channel of the list the events belong to; null until an import matches the alias.
        /// </summary>
        public ChannelID m_ChannelID;
        /// <summary>
        /// The channel's name in its guide source (an XMLTV channel id or display name).
        /// </summary>
        public string m_Alias;
        public EpgEventList EpgEvents = new EpgEventList();

        public EpgChannel(ChannelID id, string alias)
        {
            m_ChannelID = id;
            m_Alias = alias;
        }
    }

    public class EpgDataChangedEventArgs
    {
        public int m_ChannelsCount;
    }

    public class EpgChannelChangedEventArgs
    {
        public EpgChannel m_Channel;
    }
}
