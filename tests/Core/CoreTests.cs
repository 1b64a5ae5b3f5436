using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using JalmeTec;
using JalmeTec.AppUpdate;
using ProvidersEngine;
using Xunit;

namespace Tests.Core
{
    public class CoreTests
    {
        class ProbeTask : Task
        {
            public int m_ThreadId;
            public Task.EResult m_Result = (Task.EResult)(-1);
            public ManualResetEvent m_Done = new ManualResetEvent(false);
            public ProbeTask(string id) : base("") { m_UniqClassID = id; }
            public override bool TryOfflineUpdate(List<Task> newTasks, ref string ErrorOrNull)
            {
                m_ThreadId = Thread.CurrentThread.ManagedThreadId;
                return true;
            }
            public override void OnFinish(EResult result, List<Task> newTasks)
            {
                m_Result = result;
                base.OnFinish(result, newTasks);
                m_Done.Set();
            }
        }

        [Fact]
        public void TaskManagerRunsQueuedTaskOnItsThreadAndReportsItsEnd()
        {
            using (new TestEnv())
            {
                var t = new ProbeTask("probe");
                TaskManager._m.AddTasks(new List<Task> { t });
                Assert.True(t.m_Done.WaitOne(TimeSpan.FromSeconds(10)));
                Assert.Equal(Task.EResult.OK, t.m_Result);
                Assert.NotEqual(Thread.CurrentThread.ManagedThreadId, t.m_ThreadId);
                Assert.True(t.WaitForFinish(TimeSpan.Zero));
            }
        }

        [Fact]
        public void HistoryTaskDownloadsFromItsSettingAndReadsNewestVersion()
        {
            string history = "1.3b Fixes\r\n - faster lists\r\n\r\n1.2 Guide\r\n - xmltv\r\n\r\n1.0 First\r\n";
            string url;
            using (var http = TestEnv.Serve(path => path == "/history.txt" ? history : "", out url))
            using (var env = new TestEnv())
            {
                // The providers' ini points the history address at this machine.
                PEMain.st.peConfig.WriteString("Update", "HistoryFileUri", url + "history.txt");
                PEMain.st.peConfig.Save();
                env.Restart();
                TaskReportManager._m.m_NewVersion = null;

                ProvidersEngineInterface.AfterInitOfUI();

                for (int i = 0; i < 100 && TaskReportManager._m.m_NewVersion == null; i++)
                    Thread.Sleep(100);
                VersionParams v = TaskReportManager._m.m_NewVersion;
                Assert.NotNull(v);
                Assert.Equal("1.3b", v.Version);
                // Only versions newer than the running 1.0 bring their notes.
                Assert.Contains(" - xmltv", v.Comments);
                Assert.DoesNotContain("1.0 First", v.Comments);
                Assert.Equal("1.3b", PEMain.st.peConfig.ReadString("Update", "testLastVersionOnSite", ""));
            }
        }

        [Fact]
        public void NoPclFilesAndFoldersWorkWithLinuxPaths()
        {
            using (var env = new TestEnv())
            {
                var root = NoPCL.API.Owner.Folder_FromPath(env.Root);
                var sub = root.OpenOrCreateFolder("Channels");
                Assert.Equal(Path.Combine(env.Root, "Channels"), sub.GetPath());
                var f = sub.OpenFileInfo("a.txt");
                f.WriteAllTextUtf8("one");
                f.AppendUtfText("two");
                Assert.Equal("onetwo", f.ReadAllText());
                Assert.Equal(new[] { "a.txt" }, sub.GetShortFileNames("*.txt"));
                var g = NoPCL.API.Owner.File_FromUri("file://" + Path.Combine(sub.GetPath(), "a.txt"));
                Assert.True(g.IsExists());
                Assert.Equal("onetwo", g.ReadAllText());
            }
        }

        [Fact]
        public void LogsAreWrittenWhereLogsPathSays()
        {
            using (var env = new TestEnv())
            {
                TaskManager._m.m_Log.WriteLine("hello log");
                Tools.StartupLog._mWR = new Tools.StartupLog(NoPCL.API.Owner.Folder_FromPath(env.Logs), "Startups.log", true);
                Assert.Contains("hello log", File.ReadAllText(Path.Combine(env.Logs, "TaskManager.log")));
                Assert.Contains("Start", File.ReadAllText(Path.Combine(env.Logs, "Startups.log")));
                // A log that is not enabled writes nothing.
                new Tools.StartupLog(NoPCL.API.Owner.Folder_FromPath(env.Logs), "Off.log", false).WriteLine("x");
                Assert.False(File.Exists(Path.Combine(env.Logs, "Off.log")));
            }
        }
    }
}

namespace Tests.Core
{
    public class TaskManagerRulesTests
    {
        class OrderTask : Task
        {
            public static List<string> Done = new List<string>();
            ESortIndex m_Index;
            public OrderTask(string id, ESortIndex index) : base("") { m_UniqClassID = id; m_Caption = id; m_Index = index; }
            public override ESortIndex GetSortIndex() { return m_Index; }
            public override bool TryOfflineUpdate(List<Task> newTasks, ref string ErrorOrNull)
            {
                lock (Done) Done.Add(m_UniqClassID);
                return true;
            }
        }

        [Fact]
        public void QueuedTasksRunBySortIndexAndDuplicatesAreDropped()
        {
            using (new TestEnv())
            {
                TaskManager._m.Stop();
                OrderTask.Done.Clear();
                var last = new OrderTask("save", Task.ESortIndex.Last);
                TaskManager._m.AddTasks(new List<Task> { new OrderTask("a", Task.ESortIndex.Normal), last,
                    new OrderTask("first", Task.ESortIndex.First), new OrderTask("a", Task.ESortIndex.Normal), new OrderTask("b", Task.ESortIndex.Normal) });
                TaskManager._m.Start(new TaskManagerStartParams());
                Assert.True(last.WaitForFinish(TimeSpan.FromSeconds(10)));
                Assert.Equal(new[] { "first", "a", "b", "save" }, OrderTask.Done.ToArray());
            }
        }

        [Fact]
        public void FailedDownloadReportsErrorWhenAsked()
        {
            string url;
            using (var http = TestEnv.Serve(path => "", out url))
            using (new TestEnv())
            {
                http.Stop();
                TaskReportManager._m.m_Items.Clear();
                var t = new HistoryDownloaderTask(Task.EForceMode.ShowError, null);
                t.m_Url = url + "history.txt";
                TaskManager._m.AddTasks(new List<Task> { t });
                Assert.True(t.WaitForFinish(TimeSpan.FromSeconds(10)));
                Assert.True(TaskReportManager._m.m_Items[0].m_bIsError);
                Assert.Equal("Update_ConnectError", TaskReportManager._m.m_Items[0].m_Text);
            }
        }
    }
}
