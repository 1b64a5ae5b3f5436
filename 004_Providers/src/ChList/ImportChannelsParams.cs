using System.Collections.Generic;
using BaseTypes;

namespace ChList
{
    /// <summary>
    /// The channels a provider brings into the channel list, and how they update it.
    /// </summary>
    public class ImportChannelsParams
    {
        public List<Channel> m_Channels;
        public Providers.Provider m_Provider;
        public EUpdateChannelsMode m_Mode;

        public ImportChannelsParams(List<Channel> channels, Providers.Provider provider, EUpdateChannelsMode mode)
        {
            m_Channels = channels;
            m_Provider = provider;
            m_Mode = mode;
        }
    }
}
