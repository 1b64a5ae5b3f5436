using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using BaseTypes;

namespace Tests.Service
{
    /// <summary>
    /// The recording service in a data folder of its own, run as its users run it: the exe copied
    /// into the folder (the data folder is the exe's), started by mono-service, stopped by SIGTERM.
    /// The Windows API stand-in keeps its state in a folder of the test too.
    /// </summary>
    class ServiceRun : IDisposable
    {
        public static readonly string Bin = Path.GetDirectoryName(typeof(ServiceRun).Assembly.Location);
        public string Root = Path.Combine(Path.GetTempPath(), "tvsvc-" + Guid.NewGuid().ToString("N"));
        public string Data, Win32, Exe;
        public Process Proc;

        public ServiceRun()
        {
            Data = Path.Combine(Root, "data");
            Win32 = Path.Combine(Root, "win32");
            Directory.CreateDirectory(Data);
            Directory.CreateDirectory(Win32);
            Exe = Path.Combine(Data, "NetSchedulerService.exe");
            File.Copy(Path.Combine(Bin, "NetSchedulerService.exe"), Exe);
            File.WriteAllText(Path.Combine(Data, "ProgDVB.ini"), "[Debug]\nEnableLogs=1\n[AVManager_Record]\nRecordFormat=%channel% - %epg%\n");
        }

        public Process Run(string file, string args)
        {
            var psi = new ProcessStartInfo(file, args) { UseShellExecute = false, RedirectStandardOutput = true, WorkingDirectory = Data };
            psi.EnvironmentVariables["WIN32STUB_DIR"] = Win32;
            psi.EnvironmentVariables["MONO_PATH"] = Bin;
            return Process.Start(psi);
        }

        public void Start()
        {
            Proc = Run("mono-service", "--no-daemon -l:" + Path.Combine(Root, "lock") + " -d:" + Data + " " + Exe);
            Assert(WaitFor(() => Log("Scheduler.log").Contains("Begin RunThread")), "service started");
        }

        /// <summary>
        /// The viewer's stand-in (stubs/viewer), asking for control and holding it for some seconds.
        /// </summary>
        public Process Viewer(string mode, int hold)
        {
            string dir = Bin;
            while (!File.Exists(Path.Combine(dir, "stubs", "viewer", "viewer")))
                dir = Path.GetDirectoryName(dir.TrimEnd(Path.DirectorySeparatorChar));
            return Run(Path.Combine(dir, "stubs", "viewer", "viewer"), mode + " " + hold);
        }

        /// <summary>
        /// Reads the viewer's output up to the line that starts so.
        /// </summary>
        public static string ReadTo(Process p, string start)
        {
            string all = "", line;
            while ((line = p.StandardOutput.ReadLine()) != null)
            {
                all += line + "\n";
                if (line.StartsWith(start))
                    break;
            }
            return all;
        }

        /// <summary>
        /// SIGTERM, as mono-service is told to end; true when the service ended by itself.
        /// </summary>
        public bool Stop()
        {
            Process.Start("kill", "-TERM " + Proc.Id).WaitForExit();
            return Proc.WaitForExit(20000);
        }

        public string Log(string name)
        {
            try
            {
                using (var s = new FileStream(Path.Combine(Data, "Logs", "Service", name), FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))
                    return new StreamReader(s).ReadToEnd();
            }
            catch (IOException)
            {
                return "";
            }
        }

        public static bool WaitFor(Func<bool> cond, int seconds = 20)
        {
            for (int i = 0; i < seconds * 10 && !cond(); i++)
                Thread.Sleep(100);
            return cond();
        }

        static void Assert(bool ok, string what)
        {
            if (!ok)
                throw new Exception("timed out: " + what);
        }

        /// <summary>
        /// The IPTV channel "News" of list.m3u (device 05480010), as the list import names it.
        /// </summary>
        public static string NewsID()
        {
            var id = new BaseTypes.ChannelID();
            id.SetIptvID(0x05480010, "News", "http://127.0.0.1:1/news.ts", "", 0xABCD);
            return string.Format("{0:X8}.{1:X4}.{2:X16}", id.m_DevID.All, id.m_SID, id.m_TransponderID);
        }

        /// <summary>
        /// The channel list holds "News", as after an earlier download of the IPTV list.
        /// </summary>
        public void WriteChannelList()
        {
            var ch = new Channel { m_Caption = "News", m_Url = "http://127.0.0.1:1/news.ts", m_TunerType = ETunerTypes.IPTV };
            ch.m_ID.SetIptvID(0x05480010, "News", "http://127.0.0.1:1/news.ts", "", 0xABCD);
            Directory.CreateDirectory(Path.Combine(Data, "Channels"));
            NoPCLImp.NoPLCImpementation.Init(null);
            ChFormat.ChListFile.SaveChannelList2(Path.Combine(Data, "Channels", "Channels.dat"), new List<Channel> { ch }, null);
        }

        /// <summary>
        /// A recording (of "News" unless another channel is given) as the desktop viewer writes it
        /// into Scheduler.ini.
        /// </summary>
        public static string Task(int id, DateTime utcStart, int seconds, int finish = 0, int period = 0, string days = "", string channel = null)
        {
            return string.Format("[Item{0}]\nType=2\nName=Film {0}\nStart={1:yyyy-MM-dd HH:mm:ss}\nDuration={2}\nChannel={3}\nFinishCommand={4}\nPeriod={5}\nPeriodDays={6}\n",
                id, utcStart, seconds, channel ?? NewsID(), finish, period, days);
        }

        public void WriteTasks(string ids, params string[] tasks)
        {
            File.WriteAllText(Path.Combine(Data, "Scheduler.ini"), "[Scheduler]\nItems=" + ids + "\n" + string.Join("", tasks));
        }

        public string Tasks()
        {
            return File.ReadAllText(Path.Combine(Data, "Scheduler.ini"));
        }

        public void Dispose()
        {
            if (Proc != null && !Proc.HasExited)
            {
                Proc.Kill();
                Proc.WaitForExit(5000);
            }
            // A service that just ended may still be removing its files.
            for (int i = 0; i < 5 && Directory.Exists(Root); i++)
            {
                try { Directory.Delete(Root, true); } catch (IOException) { Thread.Sleep(300); }
            }
        }
    }
}
