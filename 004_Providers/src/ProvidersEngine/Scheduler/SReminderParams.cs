/*
 * Carries a channel, a text, a UTC start time and a duration as unchecked public fields.
 */
using System;
using ProvidersEngine;

namespace ProvidersEngine.Scheduler
{
   public class SReminderParams
    {
         public BaseTypes.ChannelID m_ChannelID;
         public string m_Text;
         public DateTime m_UtcStartTime;
         public TimeSpan m_Duration;
    };
}
