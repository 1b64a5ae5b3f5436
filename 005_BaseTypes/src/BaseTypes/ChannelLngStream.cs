/*
 * Describes one elementary stream of a channel. The three ushort fields carry different meanings
 * depending on the caller: the two page fields encode a teletext channel number, and the same
 * fields are also read as CA type and EMM, with the pid read as ECM. IsSameID uses the teletext
 * number or the pid to decide whether two entries are the same stream.
 */
namespace BaseTypes
{
    public struct ChannelLngStream
    {
		public EStreamTypes m_StreamType;
        public sbyte m_SubType;
		public LanguageID m_LanguageID;
		public ushort m_composition_page_id_PageNumber;
		public ushort m_ancillary_page_id_MagazineNumber;
        public ushort m_Pid;

        public int GetChannelNumber()
        {
            // A magazine value of 0 stands for 8; e.g. magazine 0 and page 0x88 give 800 + 80 + 8
            // = 888.
            var mag = m_ancillary_page_id_MagazineNumber != 0 ? m_ancillary_page_id_MagazineNumber : 8;
            return mag*100 + (m_composition_page_id_PageNumber >> 4)*10 + (m_composition_page_id_PageNumber & 0xF);
        }

        public void SetByNumber(int v)
        {
            // Inverse of GetChannelNumber: for v = 888, page = 8 + (8 << 4) = 0x88, then v / 100 =
            // 8 is stored as magazine 0.
            m_composition_page_id_PageNumber = (ushort)((v % 10) + ((v % 100 / 10) << 4));
            v /= 100;
            m_ancillary_page_id_MagazineNumber = (ushort)(v == 8 ? 0 : v);
        }

        public ushort GetCaType()
        {
            return m_ancillary_page_id_MagazineNumber;
        }

        public ushort GetEMM()
        {
            return m_composition_page_id_PageNumber;
        }

        public ushort GetECM()
        {
            return m_Pid;
        }

        public uint GetProviderID()
        {
            return m_LanguageID.UIntValue;
        }

        public bool IsSameID(ChannelLngStream p)
        {
            if (this.m_StreamType != p.m_StreamType)
                return false;
            // Teletext subtitles are matched by channel number, and all other streams by pid.
            if (this.m_StreamType == EStreamTypes.Subtitle && (ESubtitleSubTypes)this.m_SubType == ESubtitleSubTypes.Teletext)
                return this.GetChannelNumber() == p.GetChannelNumber();
            else
                return this.m_Pid == p.m_Pid;
        }
    }
}
