using BaseTypes;

namespace Tools
{
    public class ItvFunctions
    {
        const ushort FAKE_VIDEO_PID = 0x100;
        const ushort FAKE_AUDIO_PID = 0x101;

        /// <summary>
        /// An IPTV channel has no PIDs until it plays; fake ones make it show as a TV (or radio)
        /// channel.
        /// </summary>
        public static void SetChannelFakeAudioVideoPids(Channel ch, bool isVideo)
        {
            ch.m_VideoPID = isVideo ? FAKE_VIDEO_PID : (ushort)0;
            ch.m_LngStreams = new ChannelLngStream[] { new ChannelLngStream() { m_StreamType = EStreamTypes.Audio, m_Pid = FAKE_AUDIO_PID } };
        }
    }
}
