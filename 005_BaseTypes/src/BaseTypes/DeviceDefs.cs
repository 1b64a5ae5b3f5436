/*
 * Packs tuner, channel and EPG identifiers into small value types built on one integer or string
 * field, with bit-field properties that read and replace single parts of that field. Each setter
 * masks out only its own bits before ORing the new value in, so setting several properties on the
 * same instance is order-independent. Some packs use masks from the referenced engine constants,
 * while others use literal shifts. The EPG alias type instead normalises a file path into a
 * lowercase name with its known extensions removed.
 */
using System;

using System.Linq;
using ProgDVBEngineConstans;

namespace BaseTypes
{
	/// <summary>
	/// High 16 bits of All hold DllID and low 16 bits hold SubID, for example DllID 3 with SubID 7
	/// gives All 0x00030007.
	/// </summary>
	public struct DeviceID
	{
		public UInt32 All;
		/// <summary>
		/// A net device has bit 31 clear. That bit is also the top bit of DllID, so setting this
		/// property changes DllID.
		/// </summary>
		public bool IsNetDevice {
			get
			{
				return (All & 0xFFFFFFFF80000000) == 0;
			}
			set
			{
				All &= 0x7FFFFFFF;
				All |= (value ? 0x00000000 : 0x80000000);
			}
		}

		public UInt16 SubID {
			get
			{
				return (UInt16)(All & 0x0000FFFF);
			}
			set
			{
				All &= 0xFFFF0000;
				All |= value;
			}
		}

		public UInt16 DllID {
			get
			{
				return (UInt16)(All >> 16);
			}
			set
			{
				All &= 0x0000FFFF;
				All |= ((UInt32)(value)) << 16;
			}
		}

		public int Compare(DeviceID dev)
		{
			return All.CompareTo(dev.All);
		}

		/// <summary>
		/// Compares only the low 16 bits (SubID), so IDs that differ just in DllID or the net flag
		/// match.
		/// </summary>
		public bool IsSameNetBase(DeviceID dev)
		{
			return ((All & 0x0000FFFF) == (dev.All & 0x0000FFFF));
		}

		public static DeviceID Empty()
		{
			return new DeviceID(0);
		}

		public bool IsEmpty()
		{
			return All == 0;
		}

		public DeviceID(UInt32 v)
		{
			All = v;
		}

		public DeviceID(UInt16 dllid, UInt16 subid)
		{
			All = ((UInt32)(dllid) << 16) | subid;
		}

		/// <summary>
		/// Keeps only SubID, which yields the value IsSameNetBase compares.
		/// </summary>
		public DeviceID GetNetBaseDeviceID()
		{
			return new DeviceID(All & 0x0000FFFF);
		}
	}

	public struct DeviceIDWT
	{
		public DeviceID m_ID; 
		public ETunerTypes m_TunerType;

		public UInt16 SubID {
			get
			{
				return m_ID.SubID;
			}
		}

		public UInt16 DllID {
			get
			{
				return m_ID.DllID;
			}
		}

		public DeviceIDWT(UInt16 h, UInt16 l, ETunerTypes type)
		{
			m_ID = new DeviceID(h,l);
			m_TunerType = type;
		}


		public static DeviceIDWT Empty()
		{
			return new DeviceIDWT() { m_ID = DeviceID.Empty(), m_TunerType = ETunerTypes.UNKNOW  };
		}
	}

	/// <summary>
	/// Byte 0 holds modulation, byte 1 FEC, byte 2 pilot and byte 3 roll-off. Each setter clears
	/// its byte before ORing in the new one.
	/// </summary>
	public struct DvbModulationPack
	{
		public UInt32 Value;

		public EModulationValues Modulation
		{
			get
			{
				return (EModulationValues)(Value & 0xFF);
			}
			set
			{
				Value = (UInt32)((Value & 0xFFFFFFFFFFFFFF00) | (UInt32)value);
			}
		}

		public EFecValues FEC
		{
			get
			{
				return (EFecValues)((Value >> 8) & 0xFF);
			}
			set
			{
				Value = (UInt32)((Value & 0xFFFFFFFFFFFF00FF) | ((UInt32)value << 8));
			}
		}

		public EPilotValues Pilot
		{
			get
			{
				return (EPilotValues)((Value >> 16) & 0xFF);
			}
			set
			{
				Value = (UInt32)((Value & 0xFFFFFFFFFF00FFFF) | ((UInt32)value << 16));
			}
		}

		public ERollOffValues RollOff
		{
			get
			{
				return (ERollOffValues)((Value >> 24) & 0xFF);
			}
			set
			{
				Value = (Value & 0x00FFFFFF) | (UInt32)value << 24;
			}
		}
	}

	/// <summary>
	/// Bit positions come from the S2Ext masks and shifts, and each setter clears its mask first so
	/// earlier bits survive.
	/// </summary>
	public struct S2ExtParams
	{
		public UInt32 Value;

		public bool MultiInputStreamAutoMode
		{
			get
			{ 
				return (Value & S2Ext.S2EXT_MultiInputStreamAutoMode_MASK) != 0;
			}
			set
			{
				Value &= ~S2Ext.S2EXT_MultiInputStreamAutoMode_MASK;
				if (value)
					Value |= S2Ext.S2EXT_MultiInputStreamAutoMode_MASK;
			}
		}

		public bool MultiInputStreamIDCtl
		{
			get
			{
				return (Value & S2Ext.S2EXT_MultiInputStreamIDCtl_MASK) != 0;
			}
			set
			{
				Value &= ~S2Ext.S2EXT_MultiInputStreamIDCtl_MASK;
				if (value)
					Value |= S2Ext.S2EXT_MultiInputStreamIDCtl_MASK;
			}
		}
		
		public Byte MultiInputStreamID
		{
			get
			{
				return (Byte)((Value & S2Ext.S2EXT_MultiInputStreamID_MASK) >> S2Ext.S2EXT_MultiInputStreamID_SHIFT);
			}
			set
			{
				Value &= ~S2Ext.S2EXT_MultiInputStreamID_MASK;
				Value |= (UInt32)value << S2Ext.S2EXT_MultiInputStreamID_SHIFT;
			}
		}

		public UInt32 PLSCode
		{
			get 
			{
				return Value & S2Ext.S2EXT_PLSCode_MASK;
			}
			set
			{
				Value &= ~S2Ext.S2EXT_PLSCode_MASK;
				Value |= value;
			}
		}

		public EPhysycalLayerScramblingType PLSType 
		{
			get
			{
				return (EPhysycalLayerScramblingType)((Value & S2Ext.S2EXT_PLSType_MASK) >> S2Ext.S2EXT_PLSType_SHIFT);
			}
			set 
			{
				Value &= ~S2Ext.S2EXT_PLSType_MASK;
				Value |= (UInt32)value << S2Ext.S2EXT_PLSType_SHIFT;
			}
		}

		public bool PLSCtl
		{
			get 
			{
				return 0 != (Value & S2Ext.S2EXT_PLSCtl_MASK);
			}
			set 
			{
				Value &= ~S2Ext.S2EXT_PLSCtl_MASK;
				if (value)
					Value |= S2Ext.S2EXT_PLSCtl_MASK;
			}
		}

		/// <summary>
		/// Starts from zero and then sets auto multi-stream mode and Gold scrambling, leaving
		/// stream ID, PLS code and PLS control at zero.
		/// </summary>
		public static S2ExtParams GetAutoPlpValue()
		{
			return new S2ExtParams()
			{
				Value = 0X0,
				MultiInputStreamAutoMode = true,
				PLSType = EPhysycalLayerScramblingType.Gold
			};
		}
	}


	public struct EpgAliasFileID
	{
		public string ID;

		/// <summary>
		/// Strips trailing known EPG extensions repeatedly, and stops at the first unknown or
		/// missing one. The comparisons are case-sensitive, so callers pass lowercase text.
		/// </summary>
		static string CutAllExtensions(string s)
		{
			for (;;)
			{
				var ext = System.IO.Path.GetExtension(s);
				if (string.IsNullOrEmpty(ext) || ext != ".zip" && ext != ".xml" && ext != ".xmltv" && ext != ".gz"
					&& ext != ".ndx" && ext != ".pdt" && ext != ".html" && ext != ".htm")
					break;

				s = System.IO.Path.GetFileNameWithoutExtension(s);
			}

			return s;
		}

		public bool IsSame(EpgAliasFileID s)
		{
			return ID == s.ID;
		}
		
		public bool IsEmpty()
		{
			return string.IsNullOrEmpty(ID);
		}

		public EpgAliasFileID(string alias)
		{
			ID = alias;
		}


		/// <summary>
		/// Null or empty input returns a default ID whose string is null.
		/// </summary>
		public static EpgAliasFileID FromFileName(string s)
		{
			var id = new EpgAliasFileID();

			if (!string.IsNullOrEmpty(s)) 
			{
				var ext = System.IO.Path.GetExtension(s).ToLower();
				// Index-style files are named after their folder, so "C:\data\sat1\index.pdt"
				// reduces to "C:\data\sat1" and later to "sat1".
				if (ext == ".pdt" || ext == ".ndx") 
				{
					s = System.IO.Path.GetDirectoryName(s);
				}

				// Finds the last '/', '\\' or ':' so that only the final path segment remains.
				int i = -1;
				for (int j = s.Length - 1; j >= 0; --j) 
				{
					char ch = s[j];
					if (ch == '/' || ch == '\\' || ch == ':') 
					{
						i = j;
						break;
					}
				}

				// For example, "C:\EPG\Guide.XML.GZ" becomes "guide.xml.gz", and the cut then
				// gives "guide".
				id.ID = (i >= 0 ? s.Substring(i + 1) : s).ToLower();
				id.ID = CutAllExtensions(id.ID);
			}

			return id;
		}

		public static EpgAliasFileID Empty()
		{ return new EpgAliasFileID(); }
	}

	/// <summary>
	/// The top 2 bits of m_Value hold the EOttIdType and the low 62 bits hold the numeric ID.
	/// </summary>
	public struct OttID
	{
		internal ulong m_Value;

		internal OttID(ulong v)
		{
			m_Value = v;
		}

		/// <summary>
		/// True only when both the type bits and the ID are zero.
		/// </summary>
		public bool IsEmpty { get { return m_Value == 0; } }

		public static OttID Empty() 
		{
			return new OttID(0);
		}

		public int Compare(OttID v)
		{
			return m_Value.CompareTo(v.m_Value);
		}

		public OttID(EOttIdType type, ulong v)
		{
			m_Value = v;
			m_Value |= ((UInt64)type) << 62;
		}

		public OttID(EOttIdType type, string id)
		{
			// Unparseable text leaves ID 0, but the type bits are still set.
			if (!ulong.TryParse(id, out m_Value)) m_Value = 0;
			m_Value |= ((UInt64)type) << 62;
		}

		public EOttIdType Type { get { return (EOttIdType)(m_Value >> 62);  } }

		public string AsString()
		{
			// Shifting left then right by 2 clears the type bits, leaving just the numeric ID.
			return (((m_Value << 2) >> 2).ToString());
		}
	}


	public struct ShortProviderID
	{
		public bool IsSameProviderID(ShortProviderID v)
		{
			if (m_DeviceID.All != v.m_DeviceID.All)
				return false;

			return m_Lnb == v.m_Lnb && m_Position == v.m_Position;
		}

		public UInt16 m_Position;
		public Byte m_Lnb;
		public DeviceID m_DeviceID;
		public ETunerTypes m_TunerType;

		/// <summary>
		/// LNB port and position are kept only for DVB_S channels. Other tuner types store zeros so
		/// they compare on device alone.
		/// </summary>
		public ShortProviderID(Channel ch)
		{
			m_DeviceID = ch.m_ID.m_DevID;
			m_TunerType = ch.m_TunerType;

			if (m_TunerType == ETunerTypes.DVB_S)
			{
				m_Lnb = ch.m_ID.LnbPort;
				m_Position = ch.m_ID.Position;
			}
			else
			{
				m_Lnb = 0;
				m_Position = 0;
			}
		}

		/// <summary>
		/// LNB and position are checked only when the given channel is DVB_S.
		/// </summary>
		public bool IsSameProviderID(Channel ch)
		{
			if (m_DeviceID.All != ch.m_ID.m_DevID.All)
				return false;

			if (ch.m_TunerType == ETunerTypes.DVB_S)
			{
				if (m_Lnb != ch.m_ID.LnbPort)
					return false;

				if (m_Position != ch.m_ID.Position)
					return false;
			}

			return true;
		}
	}

	/// <summary>
	/// Low byte is X and high byte is Y. Value 0 means auto or unknown, and 0xFFFF means free.
	/// </summary>
	public struct Ratio
	{
		public UInt16 Value;

		public byte X
		{
			get
			{ 
				return (byte)(Value & 0xFF);
			}
			set
			{ 
				Value = (UInt16)((Value & 0xFF00) | value);
			}
		}

		public byte Y
		{
			get
			{ 
				return (byte)(Value >> 8); 
			}
			set
			{ 
				Value = (UInt16)((Value & 0xFF) | (value << 8));
			}
		}

		public float FloatValue
		{
			get
			{
				// Y of zero returns 0 instead of dividing by zero.
				if (Value >> 8 <= 0)
					return 0;
				return ((float)(Value & 0xFF) / (float)(Value >> 8));
			}
		}

		public bool IsAutoOrUnknow
		{
			get { return Value == 0; }
		}

		public bool IsFree
		{
			get { return Value == 0xFFFF; }
		}

		public Ratio(byte x, byte y)
		{
			Value = (UInt16)((y << 8) + x);
		}

		public Ratio(UInt16 v)
		{
			Value = v;
		}

		/// <summary>
		/// Values up to 1 scale X against Y = 255, so 0.5 gives (127, 255). Larger values fix X at
		/// 255, so 16/9 gives (255, 143), about 1.783.
		/// </summary>
		public static Ratio FromFloat(float f)
		{
			return (!(f > 1) ? new Ratio((byte)(int)(255f * f), 255) : new Ratio(255, (byte)(int)(255f / f)));
		}

		public static Ratio Unknow()
		{
			return new Ratio(0);
		}

		public static Ratio FreeRatio()
		{
			return new Ratio(0xFFFF);
		}
	}
}
