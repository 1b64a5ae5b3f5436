/*
 * Runs a scheduler as a background service that passes the tuner engine back and forth between
 * itself and a UI client. Start sets up logging and the server connection, then StartScheduler
 * starts SchedulerProcessor with this object as its command callback and launches a single worker
 * thread, RunThread. That loop reads control events from the connection: a take-control request
 * hands the engine to the UI when no engine is running, a forced request always does, and control
 * comes back when the client is gone. While the service holds control, the scheduler calls the
 * ICommandPerformance methods to start the engine, tune and record. Stop2 signals m_EvTerminate,
 * waits for the thread, then shuts everything down.
 */
using System;
using System.Threading;
using System.IO;
using System.Linq;
using System.Windows.Forms;

using BaseTypes;
using BaseEngine;
using ProgDvbEngine;
using ProvidersEngine.Scheduler;
using Tools;
using ChList;

using Win;

namespace NetSchedulerService
{
    class ServiceSchedulerManager : ICommandPerformance
    {
        /// <summary>
        /// Read by ServiceTools.Log to echo log lines to the console, and by RunThread to print a
        /// dot once per second.
        /// </summary>
        public static bool m_bConsoleMode = false;
        /// <summary>
        /// Set by StartScheduler from the DualTunerEnabled option each time the scheduler starts.
        /// </summary>
        public static bool m_bDualTunerMode = false;

        private bool IsEngineStarted { get { return _EngineAndProvidersManager.IsStarted; } }
        /// <summary>
        /// Manual-reset event that Stop2 sets to end RunThread; the loop polls it with and without
        /// a timeout, and it stays set until Start resets it.
        /// </summary>
        ManualResetEvent m_EvTerminate = new ManualResetEvent(false);

        NetServiceCommunication _ServiceCommunication;
        /// <summary>
        /// Tracks open record sessions; its IsEmpty decides whether
        /// ICommandPerformance_EngineControl(false) may stop the engine.
        /// </summary>
        RecordSessionsManager _RecordSessionsManager = new RecordSessionsManager();
        public EngineAndProvidersManager _EngineAndProvidersManager;

        internal ServiceSchedulerManager()
        {
            _EngineAndProvidersManager = new EngineAndProvidersManager();
        }

        Thread m_hThread;
        /// <summary>
        /// True while the UI holds the engine; RunThread then only waits for termination and checks
        /// whether the client is still there.
        /// </summary>
        bool m_bControlOverUI;

        /// <summary>
        /// The order matters: the engine is released before the session status is sent and the
        /// scheduler stopped, and the flag is set before the server is told, so the next loop pass
        /// takes the UI branch.
        /// </summary>
        private void ControlToUI()
        {
            ServiceTools.Log("ControlToUI");
            _EngineAndProvidersManager.StopProgDvbEngine();
            // The stop ended the recordings, so their sessions end too.
            _RecordSessionsManager = new RecordSessionsManager();
            _RecordSessionsManager.SendStatusToUI();
            SchedulerProcessor.Stop();
            m_bControlOverUI = true;
            _ServiceCommunication.Server_ControlToUI();
        }
        /// <summary>
        /// When called from RunThread, m_hThread is already set, so StartScheduler restarts only
        /// the scheduler and not a second loop; the flag is cleared even if that start fails.
        /// </summary>
        private void ControlToService()
        {
            ServiceTools.Log("ControlToService");
            
            if(!IsEngineStarted)
                if (!StartScheduler())
                {
                    ServiceTools.Log("Error in start scheduler");
                }
            m_bControlOverUI = false;
            _ServiceCommunication.Server_ControlToService();
        }


        /// <summary>
        /// Steps run in order: NoPCL is initialised before any folder is made from a path, and the
        /// log folder exists before MS_Init and SchedulerProcessor receive it. If the server
        /// connection cannot be set up, the method returns false and the scheduler is never
        /// started.
        /// </summary>
        public bool Start(bool is_console)
        {
            m_bConsoleMode = is_console;

            NoPCLImp.NoPLCImpementation.Init(null);

            var logs_folder = NoPCL.API.Owner.Folder_FromPath(ServiceTools.GetLogsDirectoryPathAndRemeveOld(""));
            bool enable_logs = ServiceTools.IsLogsEnabled();
            SchedulerProcessor.InitLog(logs_folder, enable_logs);
            StartupLog._mWR = new StartupLog(logs_folder, "Startups.log", enable_logs);
            // Logging is passed as 1 or 0 rather than as a bool.
            Win.Scheduler.API.MS_Init(ServiceTools.GetMsSchedulerLogin(), ServiceTools.GetMsSchedulerPassword(), logs_folder.GetPath(), enable_logs ? 1 : 0);
            
            _ServiceCommunication = new NetServiceCommunication();
            if (Win.Scheduler.API.Server_ConnectionInit())
            {
                ServiceTools.Log("CComunication OK");
            }
            else
            {
                ServiceTools.Log("CComunication FAILED. Need admin rights?");
                return false;
            }

            if(!StartScheduler())
                return false;

            m_EvTerminate.Reset();

            ServiceTools.Log("Prog Service mode  started");

            return true;
        }

        /// <summary>
        /// Passing this as m_pCommandPerformance makes the scheduler call back into the
        /// ICommandPerformance methods below. The worker thread is created only while m_hThread is
        /// null, so later calls reuse the running loop.
        /// </summary>
        bool StartScheduler()
        {
            var instance_params = new SCreateInstanceParams2();
            instance_params.m_Mode = ESchedulerMode.Service_Server;
            // The chained assignment stores the option in the static field and in the scheduler
            // parameters at once.
            instance_params.m_PipMode = m_bDualTunerMode = ServiceTools.UI_ini.ReadBool("Options", "DualTunerEnabled", false);
            instance_params.m_DataPath = NoPCL.API.Owner.Folder_FromPath(ServiceTools.GetApplicationDataPath());
            instance_params.m_pCommandPerformance = this;
            if (SchedulerProcessor.Start(instance_params))
            {
                ServiceTools.Log("StartScheduler OK");
            }
            else 
            {
                ServiceTools.Log("StartScheduler Error!");
                return false;
            }

            // If the thread fails to start, this still returns true, and Stop2 then finds no
            // thread to wait for.
            if(m_hThread==null) 
            {
                try
                {
                    m_hThread = new Thread(RunThread);
                    m_hThread.Name = "SchedulerThread";
                    m_hThread.Start();
                }catch(Exception exc)
                {
                    ServiceTools.Log("Start thread Error!: " + exc.ToString());
                }
            }

            return true;
        }
        /// <summary>
        /// The event is set first so the loop can leave; after at most 10 seconds of waiting, the
        /// scheduler, engine and connection are shut down whether or not the thread has finished.
        /// </summary>
        internal void Stop2()
        {
            ServiceTools.Log("Stopping...");
            m_EvTerminate.Set();
            if (m_hThread != null && m_hThread.IsAlive)
            {
                if (!m_hThread.Join(TimeSpan.FromSeconds(10)))
                    ServiceTools.Log("Error! Stop wait too long.");
            }
            m_hThread = null;
            SchedulerProcessor.Stop();
            _EngineAndProvidersManager.StopProgDvbEngine();
            Win.Scheduler.API.Server_ConnectionDone();

            ServiceTools.Log("Stoped");
        }

        internal void RunThread()
        {
            // Each wait lasts at most 100 ms, so a terminate signal is noticed within roughly that
            // time.
            int wait_timeout = 100;
            DateTime oldt = DateTime.UtcNow;
            ServiceTools.Log("Begin RunThread");
            var is_term = false;
            while (!is_term)
            {
                // While this returns true the loop restarts at once, with no waiting and no
                // command handling.
                if (_EngineAndProvidersManager.TryAsycList())
                    continue;

                // While the UI holds control, the loop waits on the terminate event instead of
                // reading control events, then returns control once the client no longer answers.
                if (m_bControlOverUI)
                {
                    if (m_EvTerminate.WaitOne(wait_timeout))
                    {
                        is_term = true;
                        continue;
                    }

                    if (!_ServiceCommunication.Server_CheckClient())
                        ControlToService();
                    continue;
                }

                // In the switch below, 0 is handled as a take-control request, 1 as a forced one
                // and any other value as an idle tick.
                var cmd = Win.Scheduler.API.Wait_TryControlEvent_ForceControlEvent_WinMsgCicle(wait_timeout);
                if (m_EvTerminate.WaitOne(0))
                {
                    is_term = true;
                    continue;
                }

                var nt=DateTime.UtcNow;
                var is_sec = false;
                // Marks roughly one pass per second: with 100 ms waits, about every tenth pass
                // sets is_sec. Setting oldt to the current time, rather than adding one second,
                // means missed seconds are not caught up.
                if((nt-oldt).TotalSeconds >= 1) 
                {
                    oldt = DateTime.UtcNow;
                    is_sec = true;
                }
                switch (cmd)
                {
                    case 0:
                        ServiceTools.Log("Try take control.");
                        // A running engine, for example one that is recording, means the request
                        // is refused: the UI gets the session status and a cancel, and the timers
                        // still run. Otherwise the engine is handed over.
                        if (IsEngineStarted)
                        {
                            _RecordSessionsManager.SendStatusToUI();
                            _ServiceCommunication.Server_CancelTakeControl();
                            SchedulerProcessor.OnTimer();
                            _EngineAndProvidersManager.OnTimer();
                        }
                        else
                            ControlToUI();
                        break;
                    case 1:
                        ServiceTools.Log("Force take control.");
                        ControlToUI();
                        break;
                    default: //others
                        if (m_bConsoleMode)
                        {
                            if (is_sec)
                                Console.Write(".");
                        }
                        if (m_bControlOverUI)
                        {
                            if (_ServiceCommunication.Server_CheckClient())
                                break;
                            ControlToService();
                            break;
                        }

                        // The scheduler timer runs once per second; the engine timer and status
                        // report also need a running engine.
                        if (is_sec)
                            SchedulerProcessor.OnTimer();
                        if (IsEngineStarted && is_sec)
                        {
                            _EngineAndProvidersManager.OnTimer();
                            _RecordSessionsManager.SendStatusToUI();
                        }
                        break;
                }
            }
            // The engine is stopped here as well as in Stop2, so the thread never exits with the
            // engine running.
            _EngineAndProvidersManager.StopProgDvbEngine();
            ServiceTools.Log("End RunThread");
        }

        /// <summary>
        /// Only PowerOff, StandBy and Hibernate have an action; other commands fall through and do
        /// nothing.
        /// </summary>
        internal static void DoSystemCommands(ECommand cmd)
        {
            switch (cmd)
            {
                case ECommand.PowerOff:
                    WinApiFunctions.UnmanagedShutDown();
                    break;
                case ECommand.StandBy:
                    WinApiFunctions.System_Sleep(false);
                    break;
                case ECommand.Hibernate:
                    WinApiFunctions.System_Sleep(true);
                    break;
            }

        }

        public bool ICommandPerformance_Reminder(int ItemID, SReminderParams p)
        {
            return false;
        }

        public bool ICommandPerformance_DoCommand(int ItemID, ECommand cmd, string param)
        {
            return false;
        }
        /// <summary>
        /// Linear search of the graph description list; CompareIDes returning 0 counts as a match,
        /// and the first match's graph is returned. Returns null when there is no list or no match.
        /// </summary>
        private BaseEngine.Graph GetChaphByChannelID(BaseTypes.ChannelID chID)
        {
            var list = CGraphDescriptionList.Get();
            if (list == null) return null;
            foreach (var item in list.m_List)
            {
                if (item.m_ChannelID.CompareIDes(chID) == 0)
                {
                    return item.m_ID;
                }
            }
            return null;
        }
        /// <summary>
        /// isError starts true so the early return reports failure. A graph already showing the
        /// channel is reused, otherwise the channel is tuned; a record session is opened only when
        /// a graph was obtained.
        /// </summary>
        public Graph ICommandPerformance_SetChannel(SchedulerItem item, DateTime utcStartTime, SSetChannelParams p, out bool isError)
        { 
            isError = true;
            if (!IsEngineStarted)
            {
                ServiceTools.Log("Error!! Set channel without start of Engine");
                return null;
            }

            Graph graph = GetChaphByChannelID(p.m_ChannelID);
            if (graph == null)
            {
                ServiceTools.Log("Set channel");
                graph = EngineAndProvidersManager.SetCurrentChannel(p.m_ChannelID, BaseEngine.ESetChildChannelMode.None);
            }
            else
            {
                ServiceTools.Log("Use old channel in place of Set channel");
            }
            if (graph!=null)
            {
                _RecordSessionsManager.OpenSession(item, utcStartTime, ChannelList._m.FindChannel(p.m_ChannelID), graph);
            }

            isError = (graph == null);
            return graph;
        }
        /// <summary>
        /// rrid stays null when the graph is invalid, the record directory is missing, no channel
        /// is open or the engine refuses. OnAfterStartRecord is told the result in every case, and
        /// on failure the engine is asked to stop, which ICommandPerformance_EngineControl does
        /// only when no session is left.
        /// </summary>
        public RecordProcessID ICommandPerformance_StartRecord(SchedulerItem item, ChannelID chID, SRecordStartParams p)
        {
            RecordProcessID rrid = null;

            if (p.m_GraphID == null || p.m_GraphID.IsInvalid())
            {
                ServiceTools.Log("StartRecord Error! Invalid graph!");
            }
            else if (GetRecordDirectory() != null)
            {
                var current = p.m_GraphID.GetCurrentChannel();
                var fn = p.m_FileName;
                // With no file name given, one is built from the format option; EPG data is loaded
                // only if the store is empty and is looked up only when a channel is open,
                // otherwise epg_params stays null.
                if (string.IsNullOrEmpty(fn))
                {
                    RecordFileNameGenerator.EpgParams epg_params = null;
                    if (current != null)
                    {
                        if (EPG.EpgInstance.MainStorage.GetTotalEventsCount() == 0)
                        {
                            EPG.EpgInstance.MainStorage.InitAndLoad(ChannelList.GetDefaultChannelsPath2(ServiceTools.GetApplicationDataPathFolder()));
                        }
                        epg_params = EPG.EpgInstance.GetEpgItemForRecord(current.m_ID, DateTime.UtcNow);
                    }
                    // The name uses local time, while the EPG lookup above uses UTC.
                    fn = RecordFileNameGenerator._m.Make(ServiceTools.GetRecordFileNameFormat(), current, epg_params, DateTime.Now);
                }

                if (current != null)
                {
                    ERecordResult reason = ERecordResult.Ok;
                    // The finish action enum is passed to the engine as its integer value.
                    rrid = p.m_GraphID.StartRecord(fn, p.m_UtcEndOfClip, ((int)p.m_FinishAction), ref reason);
                    if (rrid == null)
                    {
                        ServiceTools.Log("Start record error! (in engine): " + fn);
                    }
                    else
                    {
                        ServiceTools.Log("Start record: " + fn);
                    }
                }
                else
                {
                    ServiceTools.Log("Error! channel not opened!");
                }
            }
            _RecordSessionsManager.OnAfterStartRecord(item, rrid);
            if (rrid == null)
            {
                ICommandPerformance_EngineControl(false);
            }

            return rrid;
        }
        /// <summary>
        /// Does not create the folder; a missing path is logged and null is returned, which makes
        /// ICommandPerformance_StartRecord skip the recording.
        /// </summary>
        public static string GetRecordDirectory()
        {
            string rec_path = ProgDvbEngine.Record.API.GetCurrentRecDirectory();
            if (!Directory.Exists(rec_path))
            {
                ServiceTools.Log("Path for record not exists! " + rec_path);
                return null;
            }
            return rec_path;
        }

        public void ICommandPerformance_OnError(int ItemID, EErrors err)
        {
        }
        /// <summary>
        /// Starting does nothing if the engine already runs; a failed start is followed by a stop,
        /// and false is returned. Stopping happens only when no record sessions are open, so a
        /// running recording keeps the engine alive; the stop branch returns true either way.
        /// </summary>
        public bool ICommandPerformance_EngineControl(bool start) 
        {
            if (start)
            {
                ServiceTools.Log("Start engine ------");
                if (!IsEngineStarted)
                    if (!_EngineAndProvidersManager.StartProgDvbEngine(_RecordSessionsManager))
                    {
                        _EngineAndProvidersManager.StopProgDvbEngine();
                        return false;
                    }
            }
            else
            {
                if (_RecordSessionsManager.IsEmpty)
                {
                    ServiceTools.Log("Stop engine ------");
                    _EngineAndProvidersManager.StopProgDvbEngine();
                }
            }

            return true;
        }

        public bool AddMsSchedulerJob(SchedulerItem item) 
        {
            return true;
        }
        public bool DeleteMsSchedulerJob(SchedulerItem item) 
        {
            return true;
        }
        public void ResetAllProgSchedulerItems() 
        {
        }
    }
}
