using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using JalmeTec;
using JalmeTec.AppUpdate;
using ProvidersEngine;
using Tests.Service;
using Xunit;

namespace Tests.Core
{
    public class CoreTests
    {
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
                // AppendUtfText adds to the end instead of replacing the text, so the read-back
                // must be "onetwo".
                f.AppendUtfText("two");
                Assert.Equal("onetwo", f.ReadAllText());
                Assert.Equal(new[] { "a.txt" }, sub.GetShortFileNames("*.txt"));
                var g = NoPCL.API.Owner.File_FromUri("file://" + Path.Combine(sub.GetPath(), "a.txt"));
                Assert.True(g.IsExists());
                Assert.Equal("onetwo", g.ReadAllText());
                g.WriteAllTextUtf8("three");
                Assert.Equal("three", f.ReadAllText());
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
            /// <summary>
            /// Shared by every OrderTask and every test, so each test clears it first, and
            /// TryOfflineUpdate locks it before adding.
            /// </summary>
            public static List<string> Done = new List<string>();
            ESortIndex m_Index;
            /// <summary>
            /// The caption and the unique class ID are both set to id, and the duplicate check
            /// depends on two tasks sharing the ID "a".
            /// </summary>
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
                // The manager is stopped before queuing so that all five tasks are queued together
                // before any of them runs.
                TaskManager._m.Stop();
                OrderTask.Done.Clear();
                var last = new OrderTask("save", Task.ESortIndex.Last);
                TaskManager._m.AddTasks(new List<Task> { new OrderTask("a", Task.ESortIndex.Normal), last,
                    new OrderTask("first", Task.ESortIndex.First), new OrderTask("a", Task.ESortIndex.Normal), new OrderTask("b", Task.ESortIndex.Normal) });
                TaskManager._m.Start(new TaskManagerStartParams());
                // Five tasks are queued but "a" appears twice, so only four reach Done. The order
                // is First, then the Normal tasks in queue order, then Last.
                Assert.True(ServiceRun.WaitFor(() => OrderTask.Done.Count == 4));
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
                // The HTTP server is stopped before the task is queued, so the download from url
                // cannot connect. The task was created with ShowError, so it must leave an error
                // report.
                http.Stop();
                // Reports from earlier tests are cleared so that item 0 belongs to this task.
                TaskReportManager._m.m_Items.Clear();
                var t = new HistoryDownloaderTask(Task.EForceMode.ShowError, null);
                t.m_Url = url + "history.txt";
                TaskManager._m.AddTasks(new List<Task> { t });
                Assert.True(ServiceRun.WaitFor(() => TaskReportManager._m.m_Items.Count > 0));
                Assert.True(TaskReportManager._m.m_Items[0].m_bIsError);
                Assert.Equal("Update_ConnectError", TaskReportManager._m.m_Items[0].m_Text);
            }
        }
    }
}
