/*
 * Guide command limited to one channel: FirstStep replaces the inherited channel work list with a
 * single entry for the given channel, paired with its record in global EPG storage.
 */
namespace Providers.XtreamCodes
{
    class ChannelGuideCommand : GuideCommand
    {
        BaseTypes.Channel m_CopyChannel;
        internal ChannelGuideCommand(OTTBase.OTTBaseProvider p, BaseTypes.Channel ch) : base(p)
        {
            m_CopyChannel = ch;
        }
        internal override bool IsForFastStack()
        {
            return true;
        }

        protected override void FirstStep()
        {
            OldEpgChannels.Clear();

            // The lookup goes by ID in the current channel list. A channel that is no longer in
            // the list leaves the work list empty.
            var ch = ChList.ChannelList._m.FindChannel(m_CopyChannel.m_ID);
            if (ch != null)
            {
                var realCh = EPG.EpgInstance.MainStorage.FindGlobal(ch.m_ID);
                var rec = new OTTBase.GuideBaseCommand.EpgChannelItem(ch.m_ID.OttID.AsString(), realCh);
                rec.Channel = ch;
                OldEpgChannels.Add(rec);
            }
        }
    }
}
