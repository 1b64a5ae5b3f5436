/*
 * Holds a channel's descriptive text, stream presence flags, content size and duration, and its
 * graph and channel references. IsClip derives a clip/live classification from the size and
 * duration fields alone.
 */
using System;
using System.Runtime.InteropServices;
using BaseTypes;

namespace ProgDvbEngine
{
    public class ChannelTextInfo
    {
        public string m_Name;
        public string m_Genre;
        public string m_WebSite;
        public string m_Description;
        public int m_BitrateBPS;
        public bool m_bAudioPresent;
        public bool m_bVideoPresent;
        public bool m_bFirstMarkOnChannel;
        public bool m_bTimeShiftOverNetModule;
        public long m_ContectSize;
        public TimeSpan m_ContectDuration;
        public bool m_bIsHtmlLink;
        public bool m_bNotHttpRedirect;
        public bool m_bIsTsTransport;
        public CGraph m_GraphID;
        public BaseTypes.Channel m_Channel;

        [return: MarshalAs(UnmanagedType.U1)]
        public bool IsClip()
        {
            // A nonzero size or a non-zero duration marks a clip: size 0 with a zero duration
            // gives false, while size 0 with a 90-second duration gives true.
            return 0 != m_ContectSize || TimeSpan.Zero != m_ContectDuration;
        }
    }
}
