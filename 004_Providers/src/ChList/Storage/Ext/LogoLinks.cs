/*
 * Stores each channel's logo URL as a record made of the channel ID followed by the URL string, by
 * supplying load and save hooks to ExtBase. Saving writes only channels that have a URL and
 * returns how many records it wrote. Loading looks each ID up in the channel group.
 */
using System.IO;
using ChList.Storage;
using BaseTypes;

namespace ChList.Storage.Ext
{
    internal class LogoLinks : ExtBase
    {
        internal LogoLinks(DevChannelsGroup list, bool oldMode) : base(list, oldMode) { }

        protected override string GetOldFileName()
        {
            return m_ChannelList.CurrentPath + "ChIconsRelations.dat";
        }
        protected override string GetAdditionFileName()
        {
            return "Logos";
        }
        protected override string GetFileSignature()
        {
            return "ProgLogoLinksB";
        }
        protected override void LoadItem(BinaryReader br, ChannelID id)
        {

            // The URL is read before the lookup so that the stream moves on to the next record
            // even when the channel is missing; such a record is then dropped.
            string url = ReadString(br);
            Channel ch = m_ChannelList.FindChannel(id);
            if (ch != null)
                ch.m_LogoUrl = url;
        }
        protected override int SaveAllItems(BinaryWriter bw)
        {
            int cnt = 0;
            foreach (Channel ch in m_ChannelList.Channels)
            {
                if (string.IsNullOrEmpty(ch.m_LogoUrl))
                    continue;
                cnt++;
                WriteChannelID(bw, ch.m_ID);
                WriteString(bw, ch.m_LogoUrl);

            }
            return cnt;
        }
    }
}
