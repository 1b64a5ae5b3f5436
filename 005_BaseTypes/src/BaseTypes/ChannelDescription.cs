/*
 * Holds six string fields describing a channel. The parameterless constructor sets every field to
 * an empty string, and the copy constructor copies each field from another instance.
 */
namespace BaseTypes
{
	public class ChannelDescription
	{
		public string m_Description;
		public string m_WebSite;
		public string m_FormatString;

		public string m_IptvUserAgent;
		public string m_IptvReferer;
		public string m_CatchupSource;

		public ChannelDescription()
		{
			m_Description = string.Empty;
			m_WebSite = string.Empty;
			m_FormatString = string.Empty;

			m_IptvUserAgent = string.Empty;
			m_IptvReferer = string.Empty;
			m_CatchupSource = string.Empty;
		}

		/// <summary>
		/// Strings are immutable, so later edits to either instance do not affect the other.
		/// </summary>
		public ChannelDescription(ChannelDescription s)
		{
			m_Description = s.m_Description;
			m_WebSite = s.m_WebSite;
			m_FormatString = s.m_FormatString;

			m_IptvUserAgent = s.m_IptvUserAgent;
			m_IptvReferer = s.m_IptvReferer;
			m_CatchupSource = s.m_CatchupSource;
		}
	}
}
