/*
 * Declares the shared vocabulary that device, channel and tuning code pass between each other.
 * Most of it is enums, several marked [Flags] so their bit values can be OR-ed into one field, and
 * many with explicit or out-of-order values that must stay fixed wherever the numbers are stored
 * or exchanged. The NoPCL interfaces route timer, thread, web client, stream, hashing and
 * file/folder work through handles that the implementer creates and the caller hands back to the
 * matching Start, Stop, Destroy or query method. TreeNode pairs a caption with channel IDs for
 * tree views.
 */
using System;
using System.Text; //Encoding
using System.IO;
using System.Collections.Generic;
using BaseEngine.DeviceInfo;
using NoPCL;

namespace BaseEngine.DeviceInfo
{
	/// <summary>
	/// Each member is a single bit, so a device can report several capabilities at once; for
	/// example DiseqCommands | c22Khz is 4 + 0x800000.
	/// </summary>
	[Flags]
	public enum ECaps
	{
		None = 0,
		DiseqCommands = (1 << 2),
		RemoteControl = (1 << 4),
		OptionsDlg = (0x100),
		LnbPowerControl = (0x200),
		CI = (0x800),
		BlindScan = 0x1000,
		RFScan = 0x2000,
		MISControl = 0x4000,
		PLS = 0x8000,
		Network = 0x80000,
		MultiDevice = 0x100000,
		FullTs = (1 << 21),
		c22Khz = (1 << 23),      // device with 22 Khz support (required for diseqc usage)
		NoTuner = (1 << 25),     // virtual device without tuner
		MAC = (1 << 26),  //has To GetMacAddress (not use network adapter mac) 
	}

	/// <summary>
	/// None is 0, so an unset EState field reads as None rather than as any of the error or running
	/// states.
	/// </summary>
	public enum EState	// State of device (from 1.5)
	{
		None = 0,
		ImpossibleForStart = 1,  // IDevice non can run
		EnabledButError = 2,   // error
		Started = 3,           // device fine worked 
	}
}
namespace NoPCL
{
	/// <summary>
	/// Parameterless callback that Timer_Create and Thread_Create take as the code to run.
	/// </summary>
	public delegate void SimpleEventHandler();

	public interface INoPCL
	{
		/// <summary>
		/// The returned Timer is the handle that the other Timer_ methods take; delayAfterMS
		/// defaults to 0 when omitted.
		/// </summary>
		Timer Timer_Create(int intervalMS, SimpleEventHandler proc, int delayAfterMS = 0);
		void Timer_Destroy(Timer timer);
		void Timer_ChangeInterval(Timer timer, int intervalMS);
		void Timer_Start(Timer timer);
		void Timer_Stop(Timer timer);

		/// <summary>
		/// The returned Thread is the handle passed to Thread_Start, Thread_WaitForFinish,
		/// Thread_IsAlive and Thread_Destroy.
		/// </summary>
		Thread Thread_Create(SimpleEventHandler proc, string name, bool lowPriority);
		void Thread_WaitForFinish(Thread thread, TimeSpan delay);
		void Thread_Start(Thread thread);
		bool Thread_IsAlive(Thread thread);
		void Thread_Destroy(Thread thread);

		MyWebClient WebClient_Create();
		void WebClient_Destroy(MyWebClient client);

		MyFileStream FileStream_Create(string filename, bool openForRead);

		/// <summary>
		/// Crypt_EncodeString2Bytes and Crypt_DecodeStringFromBytes are the byte-array pair, and
		/// Crypt_EncodeString and Crypt_DecodeString are the string pair.
		/// </summary>
		byte[] Crypt_ComputeMD5(string s);
		byte[] Crypt_EncodeString2Bytes(string s);
		string Crypt_EncodeString(string s);
		string Crypt_DecodeStringFromBytes(byte[] buffer);
		string Crypt_DecodeString(string s);

		PclFolder Folder_Empty();
		PclFolder Folder_FromPath(string path);
		PclFolder Folder_FromPath4Imp(string path);

		PclFile File_GetTempFile();
		PclFile File_FromUri(string fname);

		System.Collections.IComparer GetCaseInsensitiveComparer();
	}
	//
	public interface PclFile
	{
		string GetLongFileName();
		string onlyWin32GetFileName();
		string GetShortFileName2();

		/// <summary>
		/// Every encoding parameter on this interface defaults to null, so callers may omit it.
		/// </summary>
		string[] ReadAllLines(Encoding encoding = null);
		String ReadAllText(Encoding encoding = null);
		void WriteAllTextUtf8(string text);
		void WriteAllLinesDef(string[] lines);
		void WriteAllLinesEnc(string[] lines, Encoding encoding = null);
		void WriteAllTextEnc(string lines, Encoding encoding = null);
		void WriteAllBytes(byte[] data);
		byte[] ReadAllBytes();
		void AppendUtfText(string text);

		bool IsExists();
		void DeleteFile();

		Stream OpenExistsStreamForRead();
		Stream OpenOrCreateStreamForWrite();

		void AfterCloseLastStream();

		void CopyTo(PclFile dest);
		void MoveTo(PclFile dest);
		long GetFileSize();
		DateTime GetWriteDateTime();

		PclFile OpenOtherFileInSameFodler(string name);
		void ClearReadOnlyAttributes();
	}
	//
	public interface PclFolder
	{
		string GetPath();
		bool IsEmpty();
		PclFolder OpenOrCreateFolder(string folder);

		PclFile OpenFileInfo(string f);
		PclFolder OpenDirInfo(string f);

		bool FileExists(string fn);
		bool DirectoryExists();

		string[] GetShortFileNames(string mask);
		string[] GetDirectoriesShortNames();

		void DeleteFile(string fn);
		void DeleteDirectory();
		void CreateDirectory();

		void MoveTo(PclFolder dest);
	}
}
namespace BaseTypes
{
	/// <summary>
	/// Members after TUNER_ERROR take implicit values, so UNKNOW is 1, DVB_S is 2 and ISDB_T is 10;
	/// inserting a member shifts all that follow.
	/// </summary>
	public enum ETunerTypes
	{
		TUNER_ERROR = 0,
		UNKNOW,
		DVB_S,
		DVB_C,
		DVB_T,
		IPTV,
		MPEG2,
		ATSC,
		AnalogTV,
		OnlineTV,
		ISDB_T,
	};

	/// <summary>
	/// None is 255, outside the 0 to 2 range of the real formats.
	/// </summary>
	public enum E3DFormat
	{
		None = 255,

		m2D = 0,
		m3D_LR = 1,
		m3D_RL = 2,
	}


	public enum EDiseqTypes
	{
		DT_NONE = 0,
		DT_TONE_BUST = 1,// ToneBurst 
		DT_10 = 2,// DiSEqC 1.0 
		DT_22KHZ = 3,// 22KHZ
		DT_11 = 4,  // DiSEqC 1.1 
		DT_MutltiSwitch = 5,
		/// <summary>
		/// Positioner is 16, leaving a gap after MutltiSwitch at 5.
		/// </summary>
		DT_Positioner = 16,   // USALS
	};

	public enum ELnbTypes
	{
		LNB_UNIVERSAL = 0,
		LNB_CIRCULAR = 1,
		LNB_CBandFixed = 2,
		LNB_CBandStacked = 3,
	};
	public enum EBandwidthAlias
	{
		Unknown = 0,
		Small = 1,
		Medium = 5,
		HD720 = 10,
		HD1080 = 11
	}
	public enum ELetterBox
	{
		LBM_NONE = 0,
		LBM_4_3 = 1,
		LBM_16_9 = 2,
		LBM_16_10 = 3,
		LBM_SuperZoom = 4,
		LBM_AutoCut = 5,
	}

	public enum EDvbEpgParseMode
	{
		Disabled = 0,
		Enabled,
		Auto,
	}


	public enum EOttIdType
	{
		Channel,
		Film,
		File,
	}

	/// <summary>
	/// Disabled is 0, so a default EIptvRtpMode value is Disabled even though it is listed last.
	/// </summary>
	public enum EIptvRtpMode
	{
		Auto = 1,
		Enabled = 2,
		Disabled = 0,
	}


	/// <summary>
	/// Numeric order does not follow the listed order: m16QAM is 5 while m32QAM to m256QAM run 1 to
	/// 4, and the later modes start at 20.
	/// </summary>
	public enum EModulationValues
	{
		NotDefined = 0,
		m16QAM = 5,
		m32QAM = 1,
		m64QAM = 2,
		m128QAM = 3,
		m256QAM = 4,
		mQPSK = 20,
		mBPSK = 21,
		mOQPSK = 22,
		m8VSB = 23,
		m16VSB = 24,
		m16APSK = 29,
		m32APSK = 30,
		mNBC_QPSK = 31,
		mNBC_8PSK = 32,
	};

	/// <summary>
	/// Values are implicit from 0, so FEC_1_2 is 1 and FEC_2_5 is 13; the numbers follow list
	/// position, not code rate.
	/// </summary>
	public enum EFecValues
	{
		FEC_AUTO = 0,
		FEC_1_2,
		FEC_2_3,
		FEC_3_4,
		FEC_3_5,
		FEC_4_5,
		FEC_5_6,
		FEC_5_11,
		FEC_7_8,
		FEC_8_9,
		FEC_9_10,
		FEC_1_4,
		FEC_1_3,
		FEC_2_5,
	};


	public enum ERollOffValues
	{
		NotDefined,
		r20,
		r25,
		r35,
	};

	public enum EPilotValues
	{
		NotDefined,
		Off,
		On,
	};

	public enum EPhysycalLayerScramblingType
	{
		Root = 0,
		Gold,
		Combo,
	};

	public enum EVideoFormatType
	{
		None = 0,
		MPEG = 1,
		H_264 = 2,
		H265 = 10,
		H263 = 8,
		MPEG4 = 5,
		MPEG43 = 4,
		MPEG4s = 6,
		VP6 = 9,
		VP8 = 13,
		VP9 = 12,
		WMV = 3,
		WMV9 = 7,
		AVC = 11,
	};

	public enum EStreamTypes
	{
		Audio = 1,
		Subtitle = 2,
		CaSystem = 5,
		Teletext = 7,
		HlsAudio = 64,
		HlsSubtitles = 65,
	};

	public enum EAudioSubTypes
	{
		Unknown = 0,
		MPEG = 1,
		AC3_Unknow = 2,   //DVB
		AC3_Plus = 12,    //DVB
		AAC_ADTS = 9,
		AAC_Plus = 17,    //DVB
		AAC_LATM = 10,
		AAC_Unknow = 3,
		AAC_RAW = 13,
		WMA = 4,
		Vorbis = 5,
		AES3 = 11,
		FLV = 8,
		MP3 = 6,
		WMA9Voice = 7,
		ADPCM = 15,
		NELLParameterRate = 16,
		PCM = 14,
	};

	public enum ESubtitleSubTypes
	{
		Unknown = 0,
		Teletext = 1,
		Bitmap = 2,
		ClosedCaptioning = 3,
	}

	public enum EChannelType
	{
		Tv = 0,
		Radio = 1,
		Other = 2,
	}

	
	/// <summary>
	/// Bits 0, 1, 2, 4, 5, 6 and 7 are used and bit 3 is skipped.
	/// </summary>
	[Flags]
	public enum EChFlags
	{
		NoFlags = 0,
		Scrambled = (1 << 0),
		LostedExtFieldsInEngine = (1 << 1),
		IsDynamicEpg = (1 << 2),
		AdultChannel = (1 << 4),
		LoginPassword = (1 << 5),
		Favorite0 = (1 << 6),
		WebChannel = (1 << 7),
		/// <summary>
		/// Equals 16 + 64 = 80.
		/// </summary>
		ManualFlagsMask = (AdultChannel | Favorite0),
	}

	/// <summary>
	/// Guide is an alias with Automatic's value 1, so ChannelList continues from it as 2 and Manual
	/// becomes 3.
	/// </summary>
	public enum EChangesSourceType
	{
		None,
		Automatic,
		Guide = Automatic,
		ChannelList,
		Manual,
	}

	/// <summary>
	/// Each single flag is one bit; the two Mask members each span two bits.
	/// </summary>
	[Flags]
	public enum EUserChangedFlags
	{
		NoFlags = 0,
		Audio = (1 << 0),
		Subtitles = (1 << 1),
		Caption = (1 << 2),
		Number = (1 << 3),
		Video3D = (1 << 4),
		/// <summary>
		/// Bits 5 and 6, 32 + 64 = 96.
		/// </summary>
		LogoSourceMask = (1 << 5) + (1 << 6),
		/// <summary>
		/// Bits 7 and 8, 128 + 256 = 384.
		/// </summary>
		EpgAliasSourceMask = (1 << 7) + (1 << 8),
		EpgShift = (1 << 9), //use ExtEpg
		/// <summary>
		/// 0xFFFF sets bits 0 through 15, which covers every member defined here.
		/// </summary>
		All = 0xFFFF,
		Default = NoFlags,
	}


	public enum EChannelPlaybackModeTag
	{
		None = 0,
		MediaPlayer = 1,
		OpenMAX = 2,
		FFmpeg = 3,
		MediaCodec = 4,
		AMCodec = 6,
		MediaPlayerPlus = 7,
		ChromecastPlus = 8,
		ExternalPlayer = 9,
		ExternalPlayerPlus = 10,
		UiExoPlayer = 11,
	}

	public interface ISyncController
	{
		/// <summary>
		/// Only this variant takes args as params; SyncController_Invoke2 is the one that returns a
		/// result.
		/// </summary>
		void SyncController_BeginInvoke(Delegate method, params object[] args);
		void SyncController_Invoke(Delegate method, object[] args);
		object SyncController_Invoke2(Delegate method, object[] args);
	}

	public enum EImageIndex
	{
		Node,
		VideoFree,
		VideoScrambled,
		RadioFree,
		RadioScrambled,
		OtherFree,
		OtherScrambled,
	};
}
namespace BaseTypes.ChannelsTreeFormat
{
	/// <summary>
	/// Modes combine, for example Numbers | Bitrates gives 5.
	/// </summary>
	[Flags]
	public enum EChannelNumberMode
	{
		None = 0,
		Numbers = 1,
		SatPositions = 2,
		Bitrates = 4,
		NoEpgStateAndNumbersField = 8,
	}
	/// <summary>
	/// type of list
	/// </summary>
	public enum ESubListType
	{
		/// <summary>
		/// all clannels from the Pools.EngineArchive.List
		/// </summary>
		All,
		/// <summary>
		/// only TV and Radio channels
		/// </summary>
		RadioAndTV,
		/// <summary>
		/// only channels of same transponder
		/// </summary>
		Transponder,
		/// <summary>
		/// Same as Pools.EngineArchive.CurChList
		/// </summary>
		CurrentChannelList,
		/// <summary>
		/// all channels from device ID
		/// </summary>
		ForDeviceID,
	}

	public enum EGroupType
	{
		/// <summary>
		/// SatName
		/// </summary>
		SatName,
		/// <summary>
		/// Network Name
		/// </summary>
		NetworkName,
		/// <summary>
		/// Provider Name
		/// </summary>
		ProviderName,
		/// <summary>
		/// transponder name
		/// </summary>
		Tramsponder,
		/// <summary>
		/// none grouping
		/// </summary>
		None,
	}

	/// <summary>
	/// As a struct, a default TreeNode has both fields null, matching the unset state described on
	/// its fields.
	/// </summary>
	public struct TreeNode
	{
		/// <summary>
		/// short form of string - maybe null is not set
		/// </summary>
		public string m_Caption;
		/// <summary>
		/// array of IDs - maybe null is not set, or count = 1 for channel
		/// </summary>
		public ChannelID[] m_IDs;
	}
}
