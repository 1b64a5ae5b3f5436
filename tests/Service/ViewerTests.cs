/*
 * Runs a second viewer process beside the service through ServiceRun.Viewer. Its standard output
 * and exit code report whether control was handed over or refused, followed by the record list.
 * Each test first waits for a service log line, so the viewer's request always reaches the service
 * in the intended state, idle or recording. The task file and the logs then show what the service
 * did afterwards.
 */
using System;
using System.IO;
using System.Threading;
using Xunit;

namespace Tests.Service
{
    /// <summary>
    /// The desktop viewer's stand-in (a separate process) beside the service under mono-service:
    /// control asked for, handed over or refused, the record status, control taken back.
    /// </summary>
    public class ViewerTests
    {
        /// <summary>
        /// Returns a UTC time some seconds ahead, cut down to a whole second, so it matches the
        /// start time the viewer prints. For example, 12:00:05.734 plus 3 s gives 12:00:08.
        /// </summary>
        static DateTime Soon(int seconds)
        {
            DateTime t = DateTime.UtcNow.AddSeconds(seconds);
            return t.AddTicks(-(t.Ticks % TimeSpan.TicksPerSecond));
        }

        [Fact]
        public void PoliteRequestWhileRecordingIsRefusedAndViewerReadsTheRecordStatus()
        {
            using (var s = new ServiceRun())
            {
                DateTime start = Soon(3);
                s.WriteChannelList();
                // An eight-second task with finish command 5, long enough for the viewer to ask
                // while it records.
                s.WriteTasks("1", ServiceRun.Task(1, start, 8, 5));
                s.Start();
                // The request is only sent once recording has started.
                Assert.True(ServiceRun.WaitFor(() => s.Log("Scheduler.log").Contains("Start record")));
                var viewer = s.Viewer("polite", 1);
                string said = viewer.StandardOutput.ReadToEnd();
                Assert.True(viewer.WaitForExit(10000));
                // Exit code 1 goes with the refusal and 0 with a handover.
                Assert.Equal(1, viewer.ExitCode);
                Assert.Contains("refused: the service is busy (its engine runs)\nrecords 1\n", said);
                // The record line echoes the task's name, channel, start time and duration. The
                // recording end below is the start plus eight seconds.
                Assert.Contains("record id=1 name=\"Film 1\" channel=\"News\" start=" + start.ToString("yyyy-MM-dd HH:mm:ss") + " duration=8s status=recording", said);
                Assert.Contains("recend=" + start.AddSeconds(8).ToString("yyyy-MM-dd HH:mm:ss") + " size=", said);
                Assert.Contains("finish=5 file=\"" + Path.Combine(s.Data, "Record", "News") + "\"", said);
                // A refused request never hands control to the viewer.
                Assert.DoesNotContain("ControlToUI", s.Log("Scheduler.log"));
                Assert.True(s.Stop());
            }
        }

        [Fact]
        public void PoliteRequestWhileIdleHandsControlOver()
        {
            using (var s = new ServiceRun())
            {
                s.Start();
                var viewer = s.Viewer("polite", 1);
                Assert.Contains("control handed over\nrecords 0\n", viewer.StandardOutput.ReadToEnd());
                Assert.True(viewer.WaitForExit(10000));
                Assert.Equal(0, viewer.ExitCode);
                string log = s.Log("Scheduler.log");
                // Control goes to the viewer first, and the scheduler stops afterwards.
                Assert.True(log.IndexOf("Scheduler stopped") > log.IndexOf("ControlToUI"));
                // The engine never started, because no task was due.
                Assert.DoesNotContain("Start engine", log);
                Assert.True(s.Stop());
            }
        }

        [Fact]
        public void ForcedRequestWhileRecordingHandsControlOverAndEndsTheRecording()
        {
            using (var s = new ServiceRun())
            {
                s.WriteChannelList();
                s.WriteTasks("1", ServiceRun.Task(1, Soon(3), 8));
                s.Start();
                Assert.True(ServiceRun.WaitFor(() => s.Log("Scheduler.log").Contains("Start record")));
                var viewer = s.Viewer("force", 2);
                // ReadTo reads the viewer's output up to "records". The viewer is kept running so
                // the recording file can be checked in the meantime.
                Assert.EndsWith("control handed over\nrecords 0\n", ServiceRun.ReadTo(viewer, "records"));
                string rec = Path.Combine(s.Data, "Record", "News");
                long size = new FileInfo(rec).Length;
                Thread.Sleep(1500);
                // An unchanged size after 1.5 seconds shows that the forced handover stopped the
                // writing.
                Assert.Equal(size, new FileInfo(rec).Length);
                string log = s.Log("Scheduler.log");
                // The engine stop is logged after the forced take-over.
                Assert.True(log.IndexOf("StopProgDvbEngine") > log.IndexOf("Force take control."));
                Assert.True(viewer.WaitForExit(10000));

                // Back with the service, the task records the rest of its time, and the engine
                // stops after it.
                Assert.True(ServiceRun.WaitFor(() => s.Log("Scheduler.log").Contains("Stop engine")));
                Assert.Contains("Record done #1", s.Log("Scheduler.log"));
                Assert.True(s.Stop());
            }
        }

        [Fact]
        public void ServiceTakesControlBackWhenViewerEndsAndRunsTheTaskFileAgain()
        {
            using (var s = new ServiceRun())
            {
                s.WriteChannelList();
                s.Start();
                var viewer = s.Viewer("polite", 3);
                // The task below is only written once the viewer holds control.
                ServiceRun.ReadTo(viewer, "control handed over");
                // The viewer writes a task while it holds control; it falls due after the viewer ends.
                s.WriteTasks("1", ServiceRun.Task(1, Soon(4), 2));
                Assert.True(viewer.WaitForExit(10000));
                Assert.True(ServiceRun.WaitFor(() => s.Tasks().Contains("Stage=5")));
                Assert.Contains("LastResult=1", s.Tasks());
                string log = s.Log("Scheduler.log");
                // The task runs only after control returns to the service.
                Assert.True(log.IndexOf("Execute #1") > log.IndexOf("ControlToService"));
                Assert.True(s.Stop());
            }
        }
    }
}
