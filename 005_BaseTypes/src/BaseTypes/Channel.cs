using System;
using System.Collections.Generic;

namespace BaseTypes
{
	/// <summary>
	/// The channel record. The field types follow the 1926-byte record of Channel2File.
	/// </summary>
	public class Channel
	{
		public ChannelID m_ID;
		public string m_Caption;
		public string m_Url;
		public string m_ProviderName;
		public string m_NetworkName;
		public string m_LogoUrl;
		public string m_Description;

		public ETunerTypes m_TunerType;
		public UInt16 m_TID;
		public UInt16 m_NID;
		/// <summary>
		/// Archive depth in hours; see ArchiveRecordTime.
		/// </summary>
		public UInt16 m_rawArchiveRecordTime;
		public int m_Frequency;
		public int m_SymbolRate;
		public int m_ChannelNumber;

		public UInt16 m_VideoPID;
		public UInt16 m_ItvCodePage;
		public UInt16 m_PCR_PID;
		public UInt16 m_PMT_PID;
		public UInt16 m_ECM_PID;
		public UInt16 m_SubChannelID;
		public UInt16 m_OrigenalChannelNumber;
		public UInt16 m_Zoom;
		public UInt16 m_ChCounter;
		public UInt16 m_IndexInSourceList;

		public EChFlags m_Flags;
		public ChannelLngStream[] m_LngStreams;
		public SByte m_rawCurrentAudio;
		public SByte m_rawCurrentSubtitle;
		public Byte m_ChannelMask;
		public Byte m_PlaybackTag;
		public Byte m_Favorites1_9;

		public DvbModulationPack m_DvbModulationPack;
		public S2ExtParams m_S2Ext;
		public Ratio m_Ratio;

		public bool m_IsVertPol;
		public E3DFormat m_3DFormat;
		public TimeSpan m_EpgShift;
		public ELetterBox m_LetterBox;
		public ECatchupType m_CatchupType;
		public EVideoFormatType m_VideoFormat;
		public EUserChangedFlags m_UserChangedFlags;

		public List<AdditionLink> m_AdditionLinks;
		public ChannelDescription m_TextDescription;

		const string DELAYED_URL = "delayed://";
		const string NO_ACCESS_URL = "noaccess://";

		public Channel()
		{
			m_ID = new ChannelID();
		}

		/// <summary>
		/// The URL of a channel whose stream link is asked from its provider when it is opened.
		/// </summary>
		public static string GetDelayedUrl()
		{
			return DELAYED_URL;
		}

		/// <summary>
		/// The URL given when the provider refuses access to the stream.
		/// </summary>
		public static string GetNoAccessUrl()
		{
			return NO_ACCESS_URL;
		}

		public bool IsFlag(EChFlags f)
		{
			return (m_Flags & f) != 0;
		}

		/// <summary>
		/// Stored in whole hours, at most 65535.
		/// </summary>
		public TimeSpan ArchiveRecordTime {
			get { return TimeSpan.FromHours(m_rawArchiveRecordTime); }
			set { m_rawArchiveRecordTime = (UInt16)Math.Max(0, Math.Min(UInt16.MaxValue, value.TotalHours)); }
		}

		/// <summary>
		/// A copy that shares nothing mutable with this channel.
		/// </summary>
		public Channel CloneMe()
		{
			Channel ch = (Channel)MemberwiseClone();
			ch.m_ID = new ChannelID() { m_DevID = m_ID.m_DevID, m_SID = m_ID.m_SID, m_TransponderID = m_ID.m_TransponderID };
			if (m_LngStreams != null)
				ch.m_LngStreams = (ChannelLngStream[])m_LngStreams.Clone();
			if (m_AdditionLinks != null)
				ch.m_AdditionLinks = new List<AdditionLink>(m_AdditionLinks);
			if (m_TextDescription != null)
				ch.m_TextDescription = new ChannelDescription(m_TextDescription);
			return ch;
		}

		public EChannelType GetChannelType()
		{
			if (m_VideoPID != 0)
				return EChannelType.Tv;
			if (m_LngStreams != null)
			{
				foreach (ChannelLngStream s in m_LngStreams)
				{
					if (s.m_StreamType == EStreamTypes.Audio)
						return EChannelType.Radio;
				}
			}
			return EChannelType.Other;
		}
	}
}
