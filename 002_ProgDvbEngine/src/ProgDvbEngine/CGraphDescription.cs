using BaseTypes;

namespace ProgDvbEngine
{
    /// <summary>
    /// One open graph and the channel playing in it.
    /// </summary>
    public class CGraphDescription
    {
        public CGraph m_ID;
        public ChannelID m_ChannelID;
    }
}
