/*
 * Defines the scheduler's data model and its static hook points. Item is one scheduled task
 * (command, recording or reminder) with start, duration, channel, repetition and last-run fields.
 * It can be built with defaults, as a recording, or from an SItem pointer, and Assing copies
 * scheduling settings from another Item while keeping its ID, stage and run results. List exposes
 * public static delegate fields for callers to assign; Done calls IProgScheduler_DestroyInstance
 * on hd at most once, and LeaveControl forwards a single call. The ProgScheduler namespace holds
 * fixed-size opaque structs, two of which share names with public types here.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

using BaseTypes;

namespace Win.Scheduler
{
    /// <summary>
    /// Numbers are explicit with gaps, so a cast from 2 or 3 gives an unnamed value; this is also
    /// the type of Item.m_FinishCommand and CStartRecordParameters.m_ActionAfterFinish.
    /// </summary>
    public enum ECommand
    {
        None = 0,
        ChangeChannel = 1,
        PowerOff = 4,
        StandBy = 5,
        Hibernate = 6,
        Exit = 7
    };
    /// <summary>
    /// None (0) and OK (1) are distinct, and every failure value is negative, so a sign test
    /// separates failures from both.
    /// </summary>
    public enum EError
    {
        None = 0,
        OK = 1,
        Error = -2,
        MsScheduler = -3,
        SetChannelError = -100,
        StartRecordError = -101,
        StopRecordError = -102
    };
    public enum EPeriod
    {
        Once = 0,
        EveryDay = 1,
        EveryWeek = 2
    };
    /// <summary>
    /// Chosen through SInitParams.m_Mode.
    /// </summary>
    public enum ESchedulerMode
    {
        Simple = 0,
        MsScheduler = 1,
        Service_Client = 2
    };
    /// <summary>
    /// Used by Item.m_SetChannelType and passed to CSetChannelEvent; the explicit numbers skip 1,
    /// 4, 5 and 7 to 99.
    /// </summary>
    public enum ESetChannelMode
    {
        Normal = 0,
        Child = 2,
        BackgroundRecord = 3,
        Background2 = 6,
        NormalAndMute = 100
    };
    /// <summary>
    /// Both public Item constructors start at NotYetStarted, and Assing leaves the stage untouched.
    /// </summary>
    public enum EStage
    {
        NotYetStarted = 0,
        ChannelChanged2 = 2,
        Completed = 5
    };
    public enum EType
    {
        Command = 1,
        Record = 2,
        Reminder = 3
    };
    /// <summary>
    /// Value type, so each copy carries its own channel and times; m_Type uses the same EType as
    /// Item.
    /// </summary>
    public struct STimeInterval
    {
        public ChannelID m_ChannelID;
        public DateTime m_UtcStart;
        public DateTime m_UtcEnd;
        public EType m_Type;
        public int m_ItemID;
    }

    /// <summary>
    /// Opaque 8-byte block whose size comes from the attribute alone.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    internal struct CBackApiHalpper
    {
        private Int64 m_Data;
    };

    /// <summary>
    /// No constructor, so the strings start null, the flags false, and m_Mode at Simple (0).
    /// </summary>
    public class SInitParams
    {
        public string m_DataPath;
        public bool m_PipMode;
        public ESchedulerMode m_Mode;
        public string m_Login;
        public string m_Password;
        public bool m_bIsAccessProblem;
    }
    /// <summary>
    /// Public class named like the opaque ProgScheduler.SReminderParams; CDoRemainderEvent receives
    /// this one.
    /// </summary>
    public class SReminderParams
    {
        public ChannelID m_ChannelID;
        public string m_Text;
        public DateTime m_UtcStartTime;
        public TimeSpan m_Duration;
    };

    public partial class Item
    {
        public EType m_Type;
        /// <summary>
        /// 0 means no ID: both public constructors start here, and GetIDAsString returns
        /// string.Empty for it.
        /// </summary>
        public int m_ID;
        public EStage m_Stage;
        public DateTime m_UtcStartTime;
        public TimeSpan m_Duration;
        public string m_Name;
        public string m_FileName;
        public ECommand m_FinishCommand;
        public ChannelID m_ChannelID;
        public List<ProviderParams> m_DiseqTreeItems;
        public ESetChannelMode m_SetChannelType;
        public string m_MsSchedulerID;

        public EPeriod m_Period;
        public int[] m_PeriodDays;
        public DateTime m_UtcEndPeriodDateTime;

        /// <summary>
        /// Neither public constructor sets it, so it starts at DateTime.MinValue, as does
        /// m_UtcLastExecute, and m_LastExecuteResult starts at EError.None.
        /// </summary>
        public DateTime m_UtcNextExecute;
        public DateTime m_UtcLastExecute;
        public EError m_LastExecuteResult;

        /// <summary>
        /// Left false by both public constructors; Assing copies it.
        /// </summary>
        public bool m_bDisabled;
        //------------------------------------
        internal unsafe Item(ProgScheduler.SItem* it, bool* ok)
        {
            m_DiseqTreeItems = new List<ProviderParams>();
            FromUnmanaged(it, ok);
        }

        //------------------------------------
        public Item(EType type, DateTime start)
        {
            // Builds a blank item of any type: zero duration, SID 0, no finish command, an empty
            // file name but a null caption, run once with no end date.
            m_ID = 0;
            m_Type = type;
            m_Stage = EStage.NotYetStarted;
            m_UtcStartTime = start;
            
            m_Duration = TimeSpan.FromTicks(0);
            
            m_ChannelID.m_SID = 0;
            m_DiseqTreeItems = new List<ProviderParams>();
            
            m_FinishCommand = ECommand.None; m_FileName = "";
            m_Name = null;


            m_MsSchedulerID = null;
            m_SetChannelType = ESetChannelMode.Normal;

            // Once, with a MinValue end and a null day array; Assing can later replace all three.
            m_Period = EPeriod.Once; m_UtcEndPeriodDateTime = DateTime.MinValue; m_PeriodDays = null;
           
        }
        /// <summary>
        /// Always makes a Record item; the other fields start as in the blank constructor, with
        /// channel, caption and file name taken from the arguments.
        /// </summary>
        public Item(DateTime start, TimeSpan duration, ChannelID channel,
						string caption, string file_name)
        {
            m_ID = 0;
            m_Type = EType.Record;
            m_Stage = EStage.NotYetStarted;
            m_UtcStartTime = start;
            m_Duration = duration;
            m_ChannelID = channel;
            m_DiseqTreeItems = new List<ProviderParams>();
            m_FinishCommand = ECommand.None; m_FileName = file_name;
            m_Name = caption;
           

            m_MsSchedulerID = null;
            m_SetChannelType = ESetChannelMode.Normal;

            m_Period = EPeriod.Once; m_UtcEndPeriodDateTime = DateTime.MinValue; m_PeriodDays = null;
            
        }

        //------------------------------------
        public void Assing(Item sr)
        {
            // sr must not be null. Copies scheduling settings but not m_ID, m_Type, m_Stage,
            // m_MsSchedulerID or the execute times and result. m_DiseqTreeItems and m_PeriodDays
            // are copied as references, so both items then share one list and one array.
            m_UtcStartTime = sr.m_UtcStartTime;
            m_Duration = sr.m_Duration;
            m_ChannelID = sr.m_ChannelID;
            m_DiseqTreeItems = sr.m_DiseqTreeItems;
            m_FinishCommand = sr.m_FinishCommand;
            m_FileName = sr.m_FileName;
            m_Name = sr.m_Name;
            
            m_SetChannelType = sr.m_SetChannelType;

            m_Period = sr.m_Period; m_UtcEndPeriodDateTime = sr.m_UtcEndPeriodDateTime;
            m_PeriodDays = sr.m_PeriodDays;
            m_bDisabled = sr.m_bDisabled;
        }

        public string GetIDAsString()
        {
            // Example: m_ID 12 gives "#12"; 0 gives string.Empty.
            return (m_ID != 0) ? string.Format("#{0}", m_ID) : string.Empty;
        }
    }
    public partial class List
    {
        /// <summary>
        /// Returns its bool as one byte when marshaled.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public delegate bool CDoRemainderEvent(int sched_id, SReminderParams reminder);
        public delegate object CDoCommandEvent(int sched_id, ECommand cmd, string param);
        public delegate void CSimpleEvent();
        /// <summary>
        /// Bundles the arguments of CStartRecordEvent: scheduler ID, graph, channel, file name, UTC
        /// clip end and follow-up command.
        /// </summary>
        public class CStartRecordParameters
        {
            public int m_SchedulerID;
            public ProgDvbEngine.CGraph m_Graph;

            public ChannelID m_ChannelID;
            public string m_FileName;
            public DateTime m_UtcEndOfClip;
            public ECommand m_ActionAfterFinish;
        }

        public delegate ProgDvbEngine.CGraph CSetChannelEvent(int sched_id, ESetChannelMode mode, ChannelID id, List <ProviderParams>diseqItems);
        public delegate object CStartRecordEvent(CStartRecordParameters p0);
        public delegate void COnError(EError er);
        //-------------
        public static EventHandler OnUpdateSchedulerList = null;
        /// <summary>
        /// Every hook starts null and is a public static field, so assigning one with = replaces
        /// any earlier handler for the whole process.
        /// </summary>
        public static CDoCommandEvent OnDoCommand = null;
        public static CSetChannelEvent OnSetChannel = null;
        public static CStartRecordEvent OnStartRecord = null;
        public static COnError OnError = null;
        public static CDoRemainderEvent OnDoRemainder = null;
        //--------------------------------------------------------

        public unsafe static void Done()
        {
            
            // The null check plus the reset to null make a repeated Done call do nothing instead
            // of destroying twice.
            if (hd != null)
            {
                IProgScheduler_DestroyInstance(hd);  hd = null;
            }
        }
        //--------------------------------------------------------

        public static void LeaveControl()
        {
            IProgScheduler_LeaveControl();
        }

    }
}

namespace ProgScheduler
{
    /// <summary>
    /// Opaque blocks sized by StructLayout alone; each single private field exposes nothing.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    internal struct IProgScheduler
    {
        private Int64 m_Data;
    };

    [StructLayout(LayoutKind.Sequential, Size = 2824)]
    internal struct SCreateInstanceParams
    {
        private Int64 m_Data;
    };

    [StructLayout(LayoutKind.Sequential, Size = 6976)]
    internal struct SItem
    {
        private Int64 m_Data;
    };

    [StructLayout(LayoutKind.Sequential, Size = 6008)]
    internal struct SRecordServiceStatus
    {
        private Int64 m_Data;
    };

    /// <summary>
    /// Shares its name with the public Win.Scheduler.SReminderParams class; inside Win.Scheduler
    /// the short name means the public class, so this one needs its namespace prefix there.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 4048)]
    internal struct SReminderParams
    {
        private Int16 m_Data;
    };

    /// <summary>
    /// Same name clash as above, with the public Win.Scheduler.STimeInterval struct.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 56)]
    internal struct STimeInterval
    {
        private int m_Data;
    };

    [StructLayout(LayoutKind.Sequential, Size = 620)]
    internal struct TSetChannelParams
    {
        private int m_Data;
    };
}
