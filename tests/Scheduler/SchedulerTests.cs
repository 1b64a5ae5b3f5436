/*
 * Checks the scheduler against its task file on disk. Each test gets its own temporary folder and
 * writes task items into the scheduler's ini file. It then starts the static SchedulerProcessor in
 * service-server mode on that folder, drives timer ticks with OnTimer, and reads the results back
 * from the same file. Because SchedulerProcessor is static and outlives a test instance, Dispose
 * must stop it before the folder is deleted. The platform layer is initialised before any folder
 * is opened through it.
 */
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
    public class SchedulerTests : IDisposable
    {
        /// <summary>
        /// The folder name carries a fresh GUID. xUnit builds a new instance for every test, so no
        /// two tests share a task file.
        /// </summary>
        string m_Root = Path.Combine(Path.GetTempPath(), "tvsched-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Passed as the command performer. The first test expects the command item to end with
        /// LastResult -2 when it runs in this mode.
        /// </summary>
        NetSchedulerService.ServiceSchedulerManager m_Service = new NetSchedulerService.ServiceSchedulerManager();

        public SchedulerTests()
        {
            Directory.CreateDirectory(m_Root);
            // Must run before NoPCL.API.Owner.Folder_FromPath is used by WriteTask or Start.
            NoPCLImp.NoPLCImpementation.Init(null);
        }

        public void Dispose()
        {
            // Stops the static processor first so nothing still uses the folder when
            // Directory.Delete removes it recursively.
            SchedulerProcessor.Stop();
            Directory.Delete(m_Root, true);
        }

        /// <summary>
        /// Formats times to whole seconds in the form the task file stores. For example,
        /// 12:00:05.734 becomes "… 12:00:05".
        /// </summary>
        static string T(DateTime utc) { return utc.ToString("yyyy-MM-dd HH:mm:ss"); }

        /// <summary>
        /// Writes the task file as the desktop viewer does.
        /// </summary>
        NetIniFile WriteTask(int id, EType type, DateTime utcStart, int seconds, EPeriod period = EPeriod.Once, string days = "")
        {
            // Opens the file from disk on every call, so items saved by earlier calls are read
            // back and kept.
            var ini = new NetIniFile(NoPCL.API.Owner.Folder_FromPath(m_Root).OpenFileInfo(SchedulerProcessor.FILE_NAME), false, null);
            string ids = ini.ReadString("Scheduler", "Items", "");
            // Items is a comma list of ids. The first call writes "3" and the second "3,4".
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
                m_pCommandPerformance = m_Service,
                m_Mode = ESchedulerMode.Service_Server,
                m_DataPath = NoPCL.API.Owner.Folder_FromPath(m_Root),
            }));
        }

        [Fact]
        public void TaskFileIsLoadedAndRunAfterRestart()
        {
            // Starts one second ago with zero duration, so the first tick finds it due.
            WriteTask(3, EType.Command, DateTime.UtcNow.AddSeconds(-1), 0);
            // A daily reminder set 25 hours back, so yesterday's run time has already passed when
            // the scheduler starts.
            WriteTask(4, EType.Reminder, DateTime.UtcNow.AddDays(-1).AddHours(-1), 0, EPeriod.EveryDay);
            Start();
            SchedulerProcessor.OnTimer();
            // The service carries out no command; the reminder of yesterday was missed and waits
            // for tomorrow.
            var ini = new NetIniFile(NoPCL.API.Owner.Folder_FromPath(m_Root).OpenFileInfo(SchedulerProcessor.FILE_NAME), false, null);
            // The file is reopened because the processor wrote it, not this object.
            Assert.Equal("-2", ini.ReadString("Item3", "LastResult", ""));
            string ran = ini.ReadString("Item3", "LastExecute", "");

            // A stop and a new start reload the task file, standing for a restart of the service.
            SchedulerProcessor.Stop();
            Start();
            SchedulerProcessor.OnTimer();
            ini = new NetIniFile(NoPCL.API.Owner.Folder_FromPath(m_Root).OpenFileInfo(SchedulerProcessor.FILE_NAME), false, null);
            // The expected values come from after the restart; the stage and LastExecute left by
            // the first run must still be there.
            Assert.Equal("5", ini.ReadString("Item3", "Stage", ""));
            // An unchanged LastExecute shows that a finished once-only item is not run a second
            // time after a restart.
            Assert.Equal(ran, ini.ReadString("Item3", "LastExecute", ""));
            Assert.Equal("", ini.ReadString("Item4", "LastExecute", ""));
            // The missed daily item gets a NextExecute later than now and no LastExecute.
            Assert.True(DateTime.Parse(ini.ReadString("Item4", "NextExecute", "")) > DateTime.UtcNow);
        }
    }
}

namespace Tests.SchedulerTests
{
    public class SchedulerRulesTests : IDisposable
    {
        /// <summary>
        /// Created inside the test rather than in a constructor, so Dispose relies on the test
        /// having reached that step.
        /// </summary>
        string m_Root = Path.Combine(Path.GetTempPath(), "tvsched-" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            SchedulerProcessor.Stop();
            Directory.Delete(m_Root, true);
        }

        [Fact]
        public void DisabledAndFutureTasksDoNotRun()
        {
            Directory.CreateDirectory(m_Root);
            NoPCLImp.NoPLCImpementation.Init(null);
            var ini = new NetIniFile(NoPCL.API.Owner.Folder_FromPath(m_Root).OpenFileInfo(SchedulerProcessor.FILE_NAME), false, null);
            ini.WriteString("Scheduler", "Items", "1,2");
            // Already due, but marked Disabled below.
            ini.WriteString("Item1", "Start", DateTime.UtcNow.AddSeconds(-1).ToString("yyyy-MM-dd HH:mm:ss"));
            ini.WriteInt("Item1", "Duration", 600);
            ini.WriteBool("Item1", "Disabled", true);
            // Due only in an hour, so one tick now must leave it alone.
            ini.WriteString("Item2", "Start", DateTime.UtcNow.AddHours(1).ToString("yyyy-MM-dd HH:mm:ss"));
            ini.WriteInt("Item2", "Duration", 600);
            ini.Save();
            Assert.True(SchedulerProcessor.Start(new SCreateInstanceParams2 { m_pCommandPerformance = new NetSchedulerService.ServiceSchedulerManager(), m_Mode = ESchedulerMode.Service_Server, m_DataPath = NoPCL.API.Owner.Folder_FromPath(m_Root) }));
            SchedulerProcessor.OnTimer();
            // Reads the raw file, so no item at all may have gained a LastExecute key.
            Assert.DoesNotContain("LastExecute", File.ReadAllText(Path.Combine(m_Root, SchedulerProcessor.FILE_NAME)));
        }
    }
}
