using System;
using System.Collections.Generic;
using System.IO;
using BaseEngine;
using BaseTypes;
using ProvidersEngine.Scheduler;
using Tools;
using Xunit;

namespace Tests.SchedulerTests
{
    /// <summary>
    /// Records the calls the scheduler makes, as the service's ServiceSchedulerManager receives them.
    /// </summary>
    class Sink : ICommandPerformance
    {
        public List<string> Calls = new List<string>();
        public bool FailSetChannel;
        public SRecordStartParams LastRecord;
        public RecordProcessID Id = new Rid();

        public class Rid : RecordProcessID
        {
            public override bool IsSame(RecordProcessID id) { return ReferenceEquals(this, id); }
        }

        class G : Graph
        {
            public override RecordProcessID IsAnyRecordingInGraph() { return null; }
            public override bool IsSame(Graph obj) { return ReferenceEquals(this, obj); }
            public override bool IsInvalid() { return false; }
            public override bool Close() { return true; }
            public override Channel GetCurrentChannel() { return null; }
            public override RecordPossibility GetRecordPossibility() { return null; }
            public override RecordProcessID StartRecord(string fileName, DateTime utcEnd, int finishAction, ref ERecordResult reason) { return null; }
        }

        public bool ICommandPerformance_Reminder(int ItemID, SReminderParams p) { Calls.Add("Reminder " + ItemID); return true; }
        public bool ICommandPerformance_DoCommand(int ItemID, ECommand cmd, string param) { Calls.Add("Command " + cmd); return true; }
        public Graph ICommandPerformance_SetChannel(SchedulerItem item, DateTime utcStartTime, SSetChannelParams p, out bool isError)
        {
            Calls.Add("SetChannel " + p.m_ChannelID.m_SID);
            isError = FailSetChannel;
            return FailSetChannel ? null : new G();
        }
        public RecordProcessID ICommandPerformance_StartRecord(SchedulerItem item, ChannelID chID, SRecordStartParams p)
        {
            Calls.Add("StartRecord " + item.m_ID);
            LastRecord = p;
            return Id;
        }
        public void ICommandPerformance_OnError(int ItemID, EErrors err) { Calls.Add("OnError " + err); }
        public bool ICommandPerformance_EngineControl(bool start) { Calls.Add("Engine " + start); return true; }
        public bool AddMsSchedulerJob(SchedulerItem item) { return true; }
        public bool DeleteMsSchedulerJob(SchedulerItem item) { return true; }
        public void ResetAllProgSchedulerItems() { }
    }

    public class SchedulerTests : IDisposable
    {
        string m_Root = Path.Combine(Path.GetTempPath(), "tvsched-" + Guid.NewGuid().ToString("N"));
        Sink m_Sink = new Sink();

        public SchedulerTests()
        {
            Directory.CreateDirectory(m_Root);
            NoPCLImp.NoPLCImpementation.Init(null);
        }

        public void Dispose()
        {
            SchedulerProcessor.Stop();
            Directory.Delete(m_Root, true);
        }

        static string T(DateTime utc) { return utc.ToString("yyyy-MM-dd HH:mm:ss"); }

        /// <summary>
        /// Writes the task file as the desktop viewer does.
        /// </summary>
        NetIniFile WriteTask(int id, EType type, DateTime utcStart, int seconds, EPeriod period = EPeriod.Once, string days = "")
        {
            var ini = new NetIniFile(NoPCL.API.Owner.Folder_FromPath(m_Root).OpenFileInfo(SchedulerProcessor.FILE_NAME), false, null);
            string ids = ini.ReadString("Scheduler", "Items", "");
            ini.WriteString("Scheduler", "Items", ids.Length > 0 ? ids + "," + id : id.ToString());
            string s = "Item" + id;
            ini.WriteInt(s, "Type", (int)type);
            ini.WriteString(s, "Name", "Film " + id);
            ini.WriteString(s, "Start", T(utcStart));
            ini.WriteInt(s, "Duration", seconds);
            ini.WriteString(s, "Channel", "00020001.0011.0000000000002DCF");
            ini.WriteInt(s, "FinishCommand", (int)ECommand.StandBy);
            ini.WriteInt(s, "Period", (int)period);
            ini.WriteString(s, "PeriodDays", days);
            ini.Save();
            return ini;
        }

        void Start()
        {
            Assert.True(SchedulerProcessor.Start(new SCreateInstanceParams2()
            {
                m_pCommandPerformance = m_Sink,
                m_Mode = ESchedulerMode.Service_Server,
                m_DataPath = NoPCL.API.Owner.Folder_FromPath(m_Root),
            }));
        }

        [Fact]
        public void DueOneTimeRecordRunsInOrderAndIsMarkedDone()
        {
            DateTime start = DateTime.UtcNow.AddSeconds(-1);
            start = start.AddTicks(-(start.Ticks % TimeSpan.TicksPerSecond));
            WriteTask(1, EType.Record, start, 600);
            Start();
            SchedulerProcessor.OnTimer();
            Assert.Equal(new[] { "Engine True", "SetChannel 17", "StartRecord 1" }, m_Sink.Calls.ToArray());
            Assert.Equal(start.AddSeconds(600), m_Sink.LastRecord.m_UtcEndOfClip);
            Assert.Equal(ECommand.StandBy, m_Sink.LastRecord.m_FinishAction);

            // While it records, the engine stays and nothing starts again.
            SchedulerProcessor.OnTimer();
            Assert.Equal(3, m_Sink.Calls.Count);

            SchedulerProcessor.AfterStopRecord(m_Sink.Id, null);
            SchedulerProcessor.OnTimer();
            Assert.Equal("Engine False", m_Sink.Calls[3]);
            Assert.Equal(4, m_Sink.Calls.Count);
            string text = File.ReadAllText(Path.Combine(m_Root, SchedulerProcessor.FILE_NAME));
            Assert.Contains("Stage=5", text);
            Assert.Contains("LastResult=1", text);
        }

        [Fact]
        public void WeeklyItemGetsItsNextDate()
        {
            DateTime start = DateTime.UtcNow.AddSeconds(-1);
            start = start.AddTicks(-(start.Ticks % TimeSpan.TicksPerSecond));
            DateTime local = start.ToLocalTime();
            string days = (int)local.DayOfWeek + "," + (int)local.AddDays(3).DayOfWeek;
            WriteTask(5, EType.Record, start, 600, EPeriod.EveryWeek, days);
            Start();
            SchedulerProcessor.OnTimer();
            SchedulerProcessor.AfterStopRecord(m_Sink.Id, null);

            var ini = new NetIniFile(NoPCL.API.Owner.Folder_FromPath(m_Root).OpenFileInfo(SchedulerProcessor.FILE_NAME), false, null);
            DateTime next = DateTime.SpecifyKind(DateTime.Parse(ini.ReadString("Item5", "NextExecute", "")), DateTimeKind.Utc);
            Assert.Equal(local.AddDays(3), next.ToLocalTime());
            Assert.Equal("0", ini.ReadString("Item5", "Stage", ""));
        }

        [Fact]
        public void FailedSetChannelReportsErrorAndStopsEngine()
        {
            WriteTask(2, EType.Record, DateTime.UtcNow.AddSeconds(-1), 600);
            m_Sink.FailSetChannel = true;
            Start();
            SchedulerProcessor.OnTimer();
            Assert.Equal(new[] { "Engine True", "SetChannel 17", "OnError SetChannelError", "Engine False" }, m_Sink.Calls.ToArray());
        }

        [Fact]
        public void TaskFileIsLoadedAndRunAfterRestart()
        {
            WriteTask(3, EType.Command, DateTime.UtcNow.AddSeconds(-1), 0);
            WriteTask(4, EType.Reminder, DateTime.UtcNow.AddDays(-1).AddHours(-1), 0, EPeriod.EveryDay);
            Start();
            SchedulerProcessor.OnTimer();
            // The reminder of yesterday was missed; it waits for tomorrow.
            Assert.Equal(new[] { "Command StandBy" }, m_Sink.Calls.ToArray());

            SchedulerProcessor.Stop();
            Start();
            SchedulerProcessor.OnTimer();
            Assert.Single(m_Sink.Calls);
            var ini = new NetIniFile(NoPCL.API.Owner.Folder_FromPath(m_Root).OpenFileInfo(SchedulerProcessor.FILE_NAME), false, null);
            Assert.Equal("5", ini.ReadString("Item3", "Stage", ""));
            Assert.True(DateTime.Parse(ini.ReadString("Item4", "NextExecute", "")) > DateTime.UtcNow);
        }
    }
}

namespace Tests.SchedulerTests
{
    public class SchedulerRulesTests : IDisposable
    {
        string m_Root = Path.Combine(Path.GetTempPath(), "tvsched-" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            SchedulerProcessor.Stop();
            Directory.Delete(m_Root, true);
        }

        [Fact]
        public void DisabledAndFutureTasksDoNotRunAndLogStartsBeforeInit()
        {
            Directory.CreateDirectory(m_Root);
            NoPCLImp.NoPLCImpementation.Init(null);
            SchedulerProcessor.Log("before the log is set up");
            var ini = new NetIniFile(NoPCL.API.Owner.Folder_FromPath(m_Root).OpenFileInfo(SchedulerProcessor.FILE_NAME), false, null);
            ini.WriteString("Scheduler", "Items", "1,2");
            ini.WriteString("Item1", "Start", DateTime.UtcNow.AddSeconds(-1).ToString("yyyy-MM-dd HH:mm:ss"));
            ini.WriteInt("Item1", "Duration", 600);
            ini.WriteBool("Item1", "Disabled", true);
            ini.WriteString("Item2", "Start", DateTime.UtcNow.AddHours(1).ToString("yyyy-MM-dd HH:mm:ss"));
            ini.WriteInt("Item2", "Duration", 600);
            ini.Save();
            var sink = new Sink();
            SchedulerProcessor.InitLog(NoPCL.API.Owner.Folder_FromPath(m_Root), true);
            Assert.True(SchedulerProcessor.Start(new SCreateInstanceParams2 { m_pCommandPerformance = sink, m_Mode = ESchedulerMode.Service_Server, m_DataPath = NoPCL.API.Owner.Folder_FromPath(m_Root) }));
            SchedulerProcessor.OnTimer();
            Assert.Empty(sink.Calls);
            Assert.Contains("2 tasks", File.ReadAllText(Path.Combine(m_Root, "Scheduler.log")));
        }
    }
}
