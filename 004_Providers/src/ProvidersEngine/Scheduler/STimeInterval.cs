/*
 * Public fields for a channel, UTC start and end, type and item ID; end isn't checked against
 * start.
 */
using System;
using ProvidersEngine;

namespace ProvidersEngine.Scheduler
{
    public class STimeInterval
    {
        public BaseTypes.ChannelID m_ChannelID; 
        public DateTime m_UtcStart;
        public DateTime m_UtcEnd;
        public EType m_Type;
        public int m_ItemID;
    };
}
