/*
 * Runs the recording service as its own process through ServiceRun. ServiceRun gives each test a
 * Data folder, a Win32 folder and a Root folder, plus access to the service logs. Each test writes
 * a channel list and task items, starts the service, then polls with WaitFor on log lines or
 * task-file content. It asserts on the task file, the files under Record and the log order, then
 * stops the service; Stop must return true. Start times come from Soon, so they equal the
 * second-precision strings the task file holds.
 */
using System;
using System.IO;
using System.Linq;
using Tests.Core;
using Xunit;

namespace Tests.Service
{
    /// <summary>
    /// The recording service (003) as it starts itself: install and uninstall through the service
    /// table of the Windows API stand-in, and runs under mono-service.
    /// </summary>
    public class ServiceTests
    {
        /// <summary>
        /// Returns a UTC time the given number of seconds ahead, cut down to a whole second.
        /// </summary>
        static DateTime Soon(int seconds)
        {
            DateTime t = DateTime.UtcNow.AddSeconds(seconds);
            // Subtracts the sub-second ticks. For example, 12:00:05.734 plus 3 s becomes 12:00:08,
            // so the formatted expected times match the file exactly.
            return t.AddTicks(-(t.Ticks % TimeSpan.TicksPerSecond));
        }

        [Fact]
        public void InstallPutsServiceInTableAndStartsItUninstallStopsAndRemovesIt()
        {
            using (var s = new ServiceRun())
            {
                // The install command writes one service entry per line into this file, with
                // fields separated by '|'.
                string table = Path.Combine(s.Win32, "services");
                var install = s.Run("mono", s.Exe + " install");
                Assert.Contains("Installed and started", install.StandardOutput.ReadToEnd());
                // The first three fields are the service name, the display name and the executable
                // path.
                Assert.StartsWith("ProgNetScheduler|Net Scheduler Service|" + s.Exe + "|", File.ReadAllText(table));
                // The fourth field is read as the process id, so the finally block can reap the
                // process the install started.
                int pid = int.Parse(File.ReadAllText(table).Trim().Split('|')[3]);
                try
                {
                    // Uninstalling is only tried once the service loop has logged that it began.
                    Assert.True(ServiceRun.WaitFor(() => s.Log("Scheduler.log").Contains("Begin RunThread")));

                    var uninstall = s.Run("mono", s.Exe + " uninstall");
                    string said = uninstall.StandardOutput.ReadToEnd();
                    Assert.Contains("Stopping", said);
                    Assert.Contains("Uninstalled", said);
                    // Uninstall empties the table, and the service logs its own stop.
                    Assert.Equal("", File.ReadAllText(table));
                    Assert.True(ServiceRun.WaitFor(() => s.Log("Scheduler.log").Contains("Stoped")));
                    // A second uninstall finds no entry.
                    Assert.Contains("Not installed", s.Run("mono", s.Exe + " uninstall").StandardOutput.ReadToEnd());
                }
                finally
                {
                    // Waits up to ten seconds for that process and kills it if it is still
                    // running. GetProcessById throws ArgumentException when the process has
                    // already gone, which ends the cleanup quietly.
                    try
                    {
                        var p = System.Diagnostics.Process.GetProcessById(pid);
                        if (!p.WaitForExit(10000))
                            p.Kill();
                    }
                    catch (ArgumentException) { }
                }
            }
        }

        [Fact]
        public void StartedServiceMakesItsFoldersAndLogsRunsItsLoopAndStopsOnTerm()
        {
            using (var s = new ServiceRun())
            {
                s.Start();
                // The service makes these folders under Data on start-up, with nothing written
                // beforehand.
                foreach (string dir in new[] { "Record", "Channels", "ts", Path.Combine("Logs", "Service") })
                    Assert.True(Directory.Exists(Path.Combine(s.Data, dir)), dir);
                Assert.Contains("Start", s.Log("Startups.log"));
                // The named objects the viewer opens are there while the service runs.
                Assert.True(File.Exists(Path.Combine(s.Win32, "obj-Global_ProgSchedulerTryControl")));

                // Stop ends the service process; the exit code checked next must be 0.
                Assert.True(s.Stop());
                Assert.Equal(0, s.Proc.ExitCode);
                string log = s.Log("Scheduler.log");
                // The run loop must end after the stop request is logged and before the process
                // exits.
                Assert.True(log.IndexOf("End RunThread") > log.IndexOf("Stopping..."));
                Assert.Contains("Stoped", log);
                // The named-object file exists only while the service runs.
                Assert.False(File.Exists(Path.Combine(s.Win32, "obj-Global_ProgSchedulerTryControl")));
            }
        }

        [Fact]
        public void DueTaskRecordsFromChannelListUntilItsEndAndStopsEngine()
        {
            using (var s = new ServiceRun())
            {
                s.WriteChannelList();
                // Task 1 is due three seconds ahead and lasts two seconds, on a channel that the
                // written channel list holds.
                s.WriteTasks("1", ServiceRun.Task(1, Soon(3), 2));
                s.Start();
                // "Stoped. " with its trailing space marks the engine stop after the recording.
                Assert.True(ServiceRun.WaitFor(() => s.Log("Scheduler.log").Contains("Stoped. ")));
                string tasks = s.Tasks();
                Assert.Contains("Stage=5", tasks);
                Assert.Contains("LastResult=1", tasks);
                // A once-only task is left with an empty NextExecute. The regex allows either line
                // ending.
                Assert.Matches(@"NextExecute=\r?\n", tasks);
                // Exactly one recording, named after the channel.
                string rec = Assert.Single(Directory.GetFiles(Path.Combine(s.Data, "Record")));
                Assert.Equal("News", Path.GetFileName(rec));
                string[] lines = File.ReadAllLines(rec);
                // The first line of the recording names the tuned device, and every later line
                // ends with the channel name. A two-second task leaves two to four lines in all.
                Assert.StartsWith("tuning device=05480010 ", lines[0]);
                Assert.InRange(lines.Length, 2, 4);
                Assert.All(lines.Skip(1), l => Assert.EndsWith(" News", l));
                string log = s.Log("Scheduler.log");
                Assert.Contains("Set channel News", log);
                // The engine is stopped only after the recording is reported done.
                Assert.True(log.IndexOf("Stop engine") > log.IndexOf("Record done #1"));
                Assert.True(s.Stop());
            }
        }

        [Fact]
        public void WeeklyTaskIsSetToItsNextDay()
        {
            using (var s = new ServiceRun())
            {
                // The weekday is taken in local time, because the expected next run below is also
                // computed from local time.
                DateTime start = Soon(3), local = start.ToLocalTime();
                // Lists the start day and the day two later as DayOfWeek numbers. For example, a
                // Monday start gives "1,3".
                string days = (int)local.DayOfWeek + "," + (int)local.AddDays(2).DayOfWeek;
                s.WriteChannelList();
                // The two extra arguments after the two-second duration are set here alongside the
                // days list, which gives the weekdays.
                s.WriteTasks("1", ServiceRun.Task(1, start, 2, 0, 2, days));
                s.Start();
                Assert.True(ServiceRun.WaitFor(() => s.Tasks().Contains("LastResult=1")));
                // Expects the next run exactly two local days later, converted back to UTC. Going
                // through local time keeps the hour right across a daylight-saving change, where
                // adding 48 hours would not.
                Assert.Contains("NextExecute=" + local.AddDays(2).ToUniversalTime().ToString("yyyy-MM-dd HH:mm:ss"), s.Tasks());
                // Expects Stage=0 after the run, unlike the Stage=5 a finished once-only task
                // shows.
                Assert.Contains("Stage=0", s.Tasks());
                Assert.True(s.Stop());
            }
        }

        [Fact]
        public void TaskOnChannelMissingFromListEndsWithSetChannelErrorAndEngineStops()
        {
            using (var s = new ServiceRun())
            {
                // No channel list is written, so the task's channel cannot be found.
                s.WriteTasks("1", ServiceRun.Task(1, Soon(3), 2));
                s.Start();
                Assert.True(ServiceRun.WaitFor(() => s.Log("Scheduler.log").Contains("Stoped. ")));
                // Expects LastResult=-100 for this case. The log order then shows that the engine
                // is still stopped after the error, and no recording file is made.
                Assert.Contains("LastResult=-100", s.Tasks());
                string log = s.Log("Scheduler.log");
                Assert.True(log.IndexOf("Stop engine") > log.IndexOf("Error SetChannelError in #1"));
                Assert.Empty(Directory.GetFiles(Path.Combine(s.Data, "Record")));
                Assert.True(s.Stop());
            }
        }

        [Fact]
        public void FinishCommandOfLastRecordingReachesPowerStandIn()
        {
            using (var s = new ServiceRun())
            {
                s.WriteChannelList();
                // The fourth argument, 5, is the finish command, which the viewer tests also read
                // back as "finish=5".
                s.WriteTasks("1", ServiceRun.Task(1, Soon(3), 2, 5));
                s.Start();
                string power = Path.Combine(s.Win32, "power");
                // The service writes this file in the Win32 folder when the finish command runs.
                // The test polls for it before reading it.
                Assert.True(ServiceRun.WaitFor(() => File.Exists(power)));
                Assert.Contains(" standby flags=0x0", File.ReadAllText(power));
                Assert.True(s.Stop());
            }
        }

        [Fact]
        public void EngineStartCreatesIptvSourceWhoseListAndGuideNameTheRecording()
        {
            using (var s = new ServiceRun())
            {
                // The programme runs from ten minutes ago to fifty minutes ahead in UTC, so it
                // covers both tasks.
                string from = DateTime.UtcNow.AddMinutes(-10).ToString("yyyyMMddHHmmss"), to = DateTime.UtcNow.AddMinutes(50).ToString("yyyyMMddHHmmss");
                File.WriteAllText(Path.Combine(s.Root, "epg.xml"), "<tv><channel id=\"n\"><display-name>News</display-name></channel><programme start=\""
                    + from + " +0000\" stop=\"" + to + " +0000\" channel=\"n\"><title>Evening news</title></programme></tv>");
                // The list's url-tvg attribute points at the guide file, and its one entry is a
                // channel named News.
                File.WriteAllText(Path.Combine(s.Root, "list.m3u"), "#EXTM3U url-tvg=\"" + Path.Combine(s.Root, "epg.xml") + "\"\n#EXTINF:-1,News\nhttp://127.0.0.1:1/news.ts\n");
                // Registers one network source whose ListUrl is the list file above.
                File.WriteAllText(Path.Combine(s.Data, "ProvidersEngine.ini"), "[NetSources]\nCount=1\nsrc0=05480010.05\n[Source_05480010]\nListUrl=" + Path.Combine(s.Root, "list.m3u") + "\n");
                // A name format with a subfolder, written with a backslash as on every target.
                File.WriteAllText(Path.Combine(s.Data, "ProgDVB.ini"), "[Debug]\nEnableLogs=1\n[AVManager_Record]\nRecordFormat=%channel%\\%epg%\n");
                // The first task starts the engine while the channel list is still empty; the
                // second finds the channel the list brought.
                s.WriteTasks("1,2", ServiceRun.Task(1, Soon(3), 2), ServiceRun.Task(2, Soon(8), 2));
                s.Start();
                // Waits up to 30 seconds for the second recording, since the first task has to
                // bring the list in first.
                Assert.True(ServiceRun.WaitFor(() => s.Log("Scheduler.log").Contains("Record done #2"), 30));
                Assert.Contains("Import IPTV list: 1 channels", s.Log("ChannelList.log"));
                string rec = Assert.Single(Directory.GetFiles(Path.Combine(s.Data, "Record"), "*", SearchOption.AllDirectories));
                // The name format gives a subfolder named after the channel, holding a file named
                // by the guide title. The backslash in the format becomes a real folder here.
                Assert.Equal(Path.Combine(s.Data, "Record", "News", "Evening news"), rec);
                Assert.True(s.Stop());
            }
        }

        [Fact]
        public void EachRecordingOfAnOnlineChannelAsksForALinkAndNamesIt()
        {
            string url;
            // OnlineTests.Serve gives a local server whose base address comes out in url. The
            // server is disposed after the service.
            using (Tests.Online.OnlineTests.Serve(3600, out url))
            using (var s = new ServiceRun())
            {
                // Points the source's API address at that server.
                File.WriteAllText(Path.Combine(s.Data, "ProvidersEngine.ini"), "[NetSources]\nCount=1\nsrc0=00010004.05\n[Source_00010004]\nLogin=demo\nPassword=demo\nApiServerUrl=" + url + "cydanor/api/xml\n");
                string ch = "00010004.0000.0000000000000001";
                // The first task starts the engine, which brings the channel list; two recordings
                // follow back to back, the engine running between them.
                s.WriteTasks("1,2,3", ServiceRun.Task(1, Soon(3), 2, channel: ch), ServiceRun.Task(2, Soon(8), 3, channel: ch) + "FileName=a\n",
                    ServiceRun.Task(3, Soon(13), 3, channel: ch) + "FileName=b\n");
                s.Start();
                Assert.True(ServiceRun.WaitFor(() => s.Log("Scheduler.log").Contains("Record done #3"), 40));
                foreach (string rec in new[] { "a", "b" })
                    Assert.Contains(url + "stream/cydanor/1.ts?server=1", File.ReadAllText(Path.Combine(s.Data, "Record", rec)));
                // Counts the occurrences of "stream url: " in the log. Split yields one more part
                // than there are separators, so the count is the number of parts minus 1, and it
                // must be 2, one per recording.
                Assert.Equal(2, s.Log("CydanorTvProviderType.log").Split(new[] { "stream url: " }, StringSplitOptions.None).Length - 1);
                Assert.True(s.Stop());
            }
        }

        [Fact]
        public void UpdateHistoryIsDownloadedFromTheAddressOfTheSettings()
        {
            string url;
            int asked = 0;
            // The local server answers every path with a two-entry history whose first heading is
            // 1.3b. It counts only requests for /history.txt.
            using (TestEnv.Serve(path => { if (path == "/history.txt") asked++; return "1.3b Fixes\r\n - faster lists\r\n\r\n1.0 First\r\n"; }, out url))
            using (var s = new ServiceRun())
            {
                string ini = Path.Combine(s.Data, "ProvidersEngine.ini");
                // The history address comes only from the settings file, under [Update].
                File.WriteAllText(ini, "[Update]\nHistoryFileUri=" + url + "history.txt\n");
                s.WriteChannelList();
                s.WriteTasks("1", ServiceRun.Task(1, Soon(3), 4));
                s.Start();
                // The service writes the first version heading of the downloaded history back into
                // the same settings file.
                Assert.True(ServiceRun.WaitFor(() => File.ReadAllText(ini).Contains("serviceLastVersionOnSite=1.3b")));
                // The history is fetched exactly once.
                Assert.Equal(1, asked);
                Assert.True(s.Stop());
            }
        }
    }
}
