/*
 * Runs scheduled reminders, commands and recordings kept in an ini file, with all of its state in
 * static fields guarded by one lock. Start must come first: it reads the Items list and each
 * item's section, and in MsScheduler mode it registers the enabled, pending tasks with the host.
 * OnTimer then checks every task against the UTC clock, finishes those that are too late and hands
 * due ones to Execute, which drives the host's ICommandPerformance. A started recording stays in
 * g_Recording until AfterStopRecord reports that it has ended. Every result passes through Finish,
 * which computes the next run and saves the run state back to the file.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using BaseEngine;
using BaseTypes;
using NoPCL;
using Tools;

namespace ProvidersEngine.Scheduler
{
    /// <summary>
    /// The scheduler: keeps the tasks of Scheduler.ini in the data folder and, on OnTimer (about
    /// once a second), runs the due ones through the program's ICommandPerformance.
    /// </summary>
    public static class SchedulerProcessor
    {
        public const string FILE_NAME = "Scheduler.ini";
        const string MAIN_SECTION = "Scheduler";
        /// <summary>
        /// Times are stored in this pattern with the invariant culture and read as UTC; an empty
        /// value stands for DateTime.MinValue, meaning no time set.
        /// </summary>
        const string TIME_FORMAT = "yyyy-MM-dd HH:mm:ss";
        /// <summary>
        /// A command or reminder that is late by more than this is skipped.
        /// </summary>
        static readonly TimeSpan g_MaxDelay = TimeSpan.FromMinutes(1);

        /// <summary>
        /// Guards every field below; the public entry points take it, and the private helpers are
        /// only called with it already held.
        /// </summary>
        static object g_cs = new object();
        static LogFile g_Log;
        /// <summary>
        /// Null before Start and after Stop; OnTimer and Stop do nothing while it is null.
        /// </summary>
        static SCreateInstanceParams2 g_Params;
        static NetIniFile g_File;
        static List<SchedulerItem> g_Items = new List<SchedulerItem>();
        /// <summary>
        /// The recordings in progress, with the id the host returned for each; OnTimer never starts
        /// a task that is in here.
        /// </summary>
        static Dictionary<SchedulerItem, RecordProcessID> g_Recording = new Dictionary<SchedulerItem, RecordProcessID>();
        /// <summary>
        /// Set only when this scheduler switched the engine on, so OnTimer switches it off only in
        /// that case.
        /// </summary>
        static bool g_bEngineStarted;

        public static void InitLog(PclFolder logsFolder, bool enabled)
        {
            lock (g_cs)
                g_Log = new LogFile(logsFolder, "Scheduler.log", enabled);
        }

        /// <summary>
        /// Writes nothing before InitLog.
        /// </summary>
        public static void Log(string text)
        {
            // The field is read once, so the null check and the write use the same object; no lock
            // is taken, so this can be called while g_cs is held or not.
            LogFile log = g_Log;
            if (log != null)
                log.WriteLine(text);
        }

        /// <summary>
        /// Loads the tasks (none when the file is missing) and keeps the command sink.
        /// </summary>
        public static bool Start(SCreateInstanceParams2 p)
        {
            lock (g_cs)
            {
                g_Params = p;
                // Clearing first means that a second Start reloads from the file instead of adding
                // duplicates.
                g_Items.Clear();
                g_Recording.Clear();
                g_bEngineStarted = false;
                try
                {
                    g_File = new NetIniFile(p.m_DataPath.OpenFileInfo(FILE_NAME), false, null);
                    // Items holds section numbers separated by commas, so "3,7" loads the sections
                    // Item3 and Item7; empty entries are dropped.
                    foreach (string id in g_File.ReadString(MAIN_SECTION, "Items", "").Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                        g_Items.Add(LoadItem(MyStrings.SafeToInt(id)));
                }
                catch (Exception ex)
                {
                    Log("Scheduler load error: " + ex.Message);
                    return false;
                }
                // The host's own jobs are cleared first, then each enabled task that has a next
                // run is added again; one that cannot be added is reported as EErrors.MsScheduler.
                if (p.m_Mode == ESchedulerMode.MsScheduler)
                {
                    p.m_pCommandPerformance.ResetAllProgSchedulerItems();
                    foreach (SchedulerItem it in g_Items)
                    {
                        if (!it.m_bDisabled && it.m_UtcNextExecute != DateTime.MinValue && !p.m_pCommandPerformance.AddMsSchedulerJob(it))
                            p.m_pCommandPerformance.ICommandPerformance_OnError(it.m_ID, EErrors.MsScheduler);
                    }
                }
                Log(string.Format("Scheduler started: {0} tasks, mode {1}", g_Items.Count, p.m_Mode));
                return true;
            }
        }

        public static void Stop()
        {
            lock (g_cs)
            {
                // Returns early when the scheduler is not running, so a second Stop does nothing
                // and logs nothing.
                if (g_Params == null)
                    return;
                g_Params = null;
                g_Items.Clear();
                g_Recording.Clear();
                Log("Scheduler stopped");
            }
        }

        public static void OnTimer()
        {
            lock (g_cs)
            {
                if (g_Params == null)
                    return;
                // One UTC time is taken for the whole pass, so every task is judged against the
                // same moment.
                DateTime now = DateTime.UtcNow;
                foreach (SchedulerItem it in g_Items.ToArray())
                {
                    // Skipped: disabled tasks, tasks with no next run, tasks not yet due and tasks
                    // already recording.
                    if (it.m_bDisabled || it.m_UtcNextExecute == DateTime.MinValue || now < it.m_UtcNextExecute || g_Recording.ContainsKey(it))
                        continue;
                    TimeSpan late = now - it.m_UtcNextExecute;
                    // A recording counts as missed only once its whole duration has passed, any
                    // other task after g_MaxDelay: a 30-minute recording due at 20:00 still starts
                    // at 20:29:59, while a reminder due at 20:00 is missed from 20:01:00 on.
                    if (late >= (it.m_Type == EType.Record ? it.m_Duration : g_MaxDelay))
                    {
                        Log("Missed " + it.GetIDAsString() + " " + it.m_Name);
                        // Passing now instead of the due time makes the next run be sought after
                        // the current moment.
                        Finish(it, EErrors.Error, now);
                        continue;
                    }
                    Execute(it);
                }
                // The engine goes down once nothing records and nothing is due soon.
                if (g_bEngineStarted && g_Recording.Count == 0 && !g_Items.Exists(it => !it.m_bDisabled && it.m_Type == EType.Record
                        && it.m_UtcNextExecute != DateTime.MinValue && it.m_UtcNextExecute - now < g_MaxDelay))
                {
                    // The look-ahead keeps the engine running when another recording is due soon,
                    // for example one due in 40 seconds.
                    g_bEngineStarted = false;
                    g_Params.m_pCommandPerformance.ICommandPerformance_EngineControl(false);
                }
            }
        }

        /// <summary>
        /// Runs one due task while the caller holds g_cs. Reminders and commands are finished at
        /// once with OK or Error, depending on the host's answer; any other type is treated as a
        /// recording: the engine is switched on, the channel is set and the recording is started.
        /// </summary>
        static void Execute(SchedulerItem it)
        {
            ICommandPerformance cp = g_Params.m_pCommandPerformance;
            Log("Execute " + it.GetIDAsString() + " " + it.m_Type + " " + it.m_Name);
            // Stamped before calling the host, so the time of the last run is saved even when the
            // task fails.
            it.m_UtcLastExecute = DateTime.UtcNow;
            switch (it.m_Type)
            {
                case EType.Reminder:
                    bool shown = cp.ICommandPerformance_Reminder(it.m_ID, new SReminderParams() { m_ChannelID = it.m_ChannelID, m_Text = it.m_Name, m_UtcStartTime = it.m_UtcNextExecute, m_Duration = it.m_Duration });
                    Finish(it, shown ? EErrors.OK : EErrors.Error);
                    return;
                case EType.Command:
                    bool done = cp.ICommandPerformance_DoCommand(it.m_ID, it.m_FinishCommand, it.m_FileName);
                    Finish(it, done ? EErrors.OK : EErrors.Error);
                    return;
            }

            // Every failure from here on goes through Fail, which reports the error to the host as
            // well as finishing the task.
            if (!cp.ICommandPerformance_EngineControl(true))
            {
                Fail(it, EErrors.Error);
                return;
            }
            // Set as soon as the host has accepted the start, so that OnTimer can switch the
            // engine off again even if tuning or recording then fails.
            g_bEngineStarted = true;
            bool isError;
            Graph graph = cp.ICommandPerformance_SetChannel(it, it.m_UtcNextExecute,
                new SSetChannelParams() { m_ChannelID = it.m_ChannelID, m_Mode = it.m_SetChannelType, m_DiseqTreeItems = it.m_DiseqTreeItems }, out isError);
            if (graph == null || isError)
            {
                Fail(it, EErrors.SetChannelError);
                return;
            }
            // The clip ends at the scheduled start plus the duration, so a late start records
            // less: a 30-minute recording due at 20:00 that starts at 20:05 still ends at 20:30.
            RecordProcessID id = cp.ICommandPerformance_StartRecord(it, it.m_ChannelID, new SRecordStartParams()
            {
                m_GraphID = graph,
                m_FileName = it.m_FileName,
                m_UtcEndOfClip = it.m_UtcNextExecute + it.m_Duration,
                m_FinishAction = it.m_FinishCommand,
            });
            if (id == null)
            {
                Fail(it, EErrors.StartRecordError);
                return;
            }
            // The task is not finished here; it waits in g_Recording until AfterStopRecord matches
            // its id.
            it.m_Stage = EStage.ChannelChanged2;
            g_Recording.Add(it, id);
            Save();
        }

        /// <summary>
        /// Logs the error, reports it through ICommandPerformance_OnError, then finishes the task
        /// with the same code as its result.
        /// </summary>
        static void Fail(SchedulerItem it, EErrors err)
        {
            Log("Error " + err + " in " + it.GetIDAsString());
            g_Params.m_pCommandPerformance.ICommandPerformance_OnError(it.m_ID, err);
            Finish(it, err);
        }

        /// <summary>
        /// Notes the result and sets the next run after the one that was due (none for a one-time
        /// task).
        /// </summary>
        static void Finish(SchedulerItem it, EErrors result)
        {
            Finish(it, result, it.m_UtcNextExecute);
        }

        /// <summary>
        /// Notes the result and sets the next run after the time given.
        /// </summary>
        static void Finish(SchedulerItem it, EErrors result, DateTime after)
        {
            it.m_LastExecuteResult = result;
            it.m_UtcNextExecute = it.GetNextExecute(after);
            // With no next run the task becomes Completed; otherwise it waits again as
            // NotYetStarted.
            it.m_Stage = it.m_UtcNextExecute == DateTime.MinValue ? EStage.Completed : EStage.NotYetStarted;
            // Host jobs are removed only in MsScheduler mode, the only mode in which Start adds
            // them.
            if (it.m_UtcNextExecute == DateTime.MinValue && g_Params.m_Mode == ESchedulerMode.MsScheduler)
                g_Params.m_pCommandPerformance.DeleteMsSchedulerJob(it);
            // Every result is written to the file straight away.
            Save();
        }

        /// <summary>
        /// The engine ended a recording: its task is done.
        /// </summary>
        public static void AfterStopRecord(RecordProcessID id, object extra)
        {
            // Ids are matched with IsSame, not by reference; an id that matches no recording is
            // ignored.
            lock (g_cs)
            {
                foreach (KeyValuePair<SchedulerItem, RecordProcessID> kv in g_Recording)
                {
                    if (kv.Value.IsSame(id))
                    {
                        // Removing during the foreach works here only because the method returns
                        // before the loop moves on.
                        g_Recording.Remove(kv.Key);
                        Log("Record done " + kv.Key.GetIDAsString());
                        Finish(kv.Key, EErrors.OK);
                        return;
                    }
                }
            }
        }

        static string Section(int id)
        {
            // Each task has its own section, so task 7 lives in Item7.
            return "Item" + id;
        }

        static DateTime ReadTime(string section, string name)
        {
            DateTime t;
            // An empty, missing or malformed value gives DateTime.MinValue.
            if (DateTime.TryParseExact(g_File.ReadString(section, name, ""), TIME_FORMAT, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal, out t))
                return t;
            return DateTime.MinValue;
        }

        static void WriteTime(string section, string name, DateTime t)
        {
            // MinValue is written as an empty string, which ReadTime turns back into MinValue.
            g_File.WriteString(section, name, t == DateTime.MinValue ? "" : t.ToString(TIME_FORMAT, CultureInfo.InvariantCulture));
        }

        static SchedulerItem LoadItem(int id)
        {
            string s = Section(id);
            SchedulerItem it = new SchedulerItem();
            it.m_ID = id;
            // Missing keys fall back to defaults, so a section with no Type loads as a recording
            // that runs once.
            it.m_Type = (EType)g_File.ReadInt(s, "Type", (int)EType.Record);
            it.m_Name = g_File.ReadString(s, "Name", "");
            it.m_FileName = g_File.ReadString(s, "FileName", "");
            it.m_UtcStartTime = ReadTime(s, "Start");
            // Stored in whole seconds, so 1800 gives 30 minutes.
            it.m_Duration = TimeSpan.FromSeconds(g_File.ReadInt(s, "Duration", 0));
            // The channel is three hex fields separated by dots, such as "1A.2B.3C", for
            // m_DevID.All, m_SID and m_TransponderID. With any other number of parts the id keeps
            // its default, and a field that does not parse becomes zero.
            string[] ch = g_File.ReadString(s, "Channel", "").Split('.');
            if (ch.Length == 3)
            {
                uint.TryParse(ch[0], NumberStyles.HexNumber, null, out it.m_ChannelID.m_DevID.All);
                ushort.TryParse(ch[1], NumberStyles.HexNumber, null, out it.m_ChannelID.m_SID);
                ulong.TryParse(ch[2], NumberStyles.HexNumber, null, out it.m_ChannelID.m_TransponderID);
            }
            it.m_SetChannelType = (ESchedulerSetChannelMode)g_File.ReadInt(s, "SetChannelType", (int)ESchedulerSetChannelMode.Normal);
            it.m_FinishCommand = (ECommand)g_File.ReadInt(s, "FinishCommand", (int)ECommand.None);
            it.m_MsSchedulerID = g_File.ReadString(s, "MsSchedulerID", "");
            it.m_Period = (EPeriod)g_File.ReadInt(s, "Period", (int)EPeriod.Once);
            List<int> days = new List<int>();
            // A comma list of integers; empty entries are dropped.
            foreach (string d in g_File.ReadString(s, "PeriodDays", "").Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                days.Add(MyStrings.SafeToInt(d));
            it.m_PeriodDays = days.ToArray();
            it.m_UtcEndPeriodDateTime = ReadTime(s, "EndPeriod");
            it.m_Stage = (EStage)g_File.ReadInt(s, "Stage", (int)EStage.NotYetStarted);
            it.m_LastExecuteResult = (EErrors)g_File.ReadInt(s, "LastResult", (int)EErrors.None);
            it.m_UtcLastExecute = ReadTime(s, "LastExecute");
            it.m_bDisabled = g_File.ReadBool(s, "Disabled", false);
            it.m_UtcNextExecute = ReadTime(s, "NextExecute");
            // A new task (written without a next run) first runs at its start.
            if (it.m_UtcNextExecute == DateTime.MinValue && it.m_Stage != EStage.Completed)
                it.m_UtcNextExecute = it.m_UtcStartTime;
            return it;
        }

        static void Save()
        {
            // Only the run state (stage, last result, last and next run) and the Items list are
            // written; names, times and other settings stay as they were loaded. The writes are
            // bracketed by BeginTransaction and EndTransaction before Save is called.
            g_File.BeginTransaction();
            List<string> ids = new List<string>();
            foreach (SchedulerItem it in g_Items)
            {
                string s = Section(it.m_ID);
                ids.Add(it.m_ID.ToString());
                g_File.WriteInt(s, "Stage", (int)it.m_Stage);
                g_File.WriteInt(s, "LastResult", (int)it.m_LastExecuteResult);
                WriteTime(s, "LastExecute", it.m_UtcLastExecute);
                WriteTime(s, "NextExecute", it.m_UtcNextExecute);
            }
            // Items is rebuilt from g_Items, so the list in the file follows the one in memory.
            g_File.WriteString(MAIN_SECTION, "Items", string.Join(",", ids.ToArray()));
            g_File.EndTransaction();
            g_File.Save();
        }
    }
}
