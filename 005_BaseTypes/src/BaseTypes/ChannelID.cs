using System;
using ProgDVBEngineConstans;

namespace BaseTypes
{
	/// <summary>
	/// Identity of a channel: device, service ID and the packed 64-bit transponder key. For OTT
	/// channels the transponder key holds the OttID. Sorted by CompareIDes.
	/// </summary>
	public class ChannelID
	{
		public DeviceID m_DevID;
		public UInt16 m_SID;
		public UInt64 m_TransponderID;

		public ChannelID()
		{
		}

		public ChannelID(OttID id, DeviceID devID)
		{
			m_DevID = devID;
			m_TransponderID = id.m_Value;
		}

		/// <summary>
		/// Satellite position, bits 48-63 of the transponder key.
		/// </summary>
		public UInt16 Position {
			get { return (UInt16)(m_TransponderID >> TransponderID.TRID_DVB_SAT_POSITION_SHIFT); }
			set { m_TransponderID = (m_TransponderID & ~TransponderID.TRID_DVB_SAT_POSITION_MASK) | ((UInt64)value << TransponderID.TRID_DVB_SAT_POSITION_SHIFT); }
		}

		/// <summary>
		/// LNB port, bits 32-39 of the transponder key.
		/// </summary>
		public Byte LnbPort {
			get { return (Byte)(m_TransponderID >> TransponderID.TRID_DVB_LNB_PORT_SHIFT); }
			set { m_TransponderID = (m_TransponderID & ~TransponderID.TRID_DVB_LNB_PORT_MASK) | ((UInt64)value << TransponderID.TRID_DVB_LNB_PORT_SHIFT); }
		}

		public OttID OttID {
			get { return new OttID(m_TransponderID); }
			set { m_TransponderID = value.m_Value; }
		}

		/// <summary>
		/// Total order: device, then transponder key, then service ID.
		/// </summary>
		public int CompareIDes(ChannelID id)
		{
			int r = m_DevID.All.CompareTo(id.m_DevID.All);
			if (r != 0)
				return r;
			r = m_TransponderID.CompareTo(id.m_TransponderID);
			if (r != 0)
				return r;
			return m_SID.CompareTo(id.m_SID);
		}

		/// <summary>
		/// A stable ID for an IPTV channel: the strings are hashed (FNV-1a, 64 bit) into the
		/// transponder key, and the salt is kept as the service ID.
		/// </summary>
		public void SetIptvID(UInt32 devID, string caption, string url, string folder, int salt)
		{
			UInt64 h = 14695981039346656037;
			foreach (string s in new string[] { caption, url, folder })
			{
				foreach (char c in (s ?? string.Empty) + "\n")
				{
					h ^= c;
					h *= 1099511628211;
				}
			}
			m_DevID.All = devID;
			m_TransponderID = h;
			m_SID = (UInt16)salt;
		}

		public bool IsEmpty()
		{
			return m_DevID.All == 0 && m_SID == 0 && m_TransponderID == 0;
		}

		public void SetEmpty()
		{
			m_DevID.All = 0;
			m_SID = 0;
			m_TransponderID = 0;
		}
	}
}
