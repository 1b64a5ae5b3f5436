/*
 * Starts and stops the DVB engine and the providers engine inside the service, and acts as the
 * engine's sync controller and URL-result sink. StartProgDvbEngine runs preinitialization, then
 * Start: the engine starts, the providers engine and task manager are initialized, devices start,
 * and three engine events are hooked. StopProgDvbEngine undoes this in roughly reverse order.
 * BeginInvoke requests go into a locked queue that an outside loop drains one item at a time
 * through TryAsycList. Record-status events update RecordSessionsManager and the scheduler, and
 * may trigger a power command. The static singleton lets the static SetCurrentChannel route
 * dynamic-URL results back to this instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BaseTypes;
using ChList.Storage;
using ChFormat;
using JalmeTec;
using JalmeTec.AppUpdate;
using Providers;
using ProgDvbEngine;
using EPG;
using BaseEngine;

namespace NetSchedulerService
{
    class EngineAndProvidersManager : Providers.OTTBase.IGetUrlBaseCommandResult, ISyncController
    {

        /// <summary>
        /// A delegate and its arguments, captured by SyncController_BeginInvoke and run later on
        /// whatever thread calls TryAsycList.
        /// </summary>
        private class AsyncItem
        {
            internal Delegate Method;
            internal object[] Args;
            internal AsyncItem(Delegate method, object[] args)
            { Method = method; Args = args; }
            internal void Do()
            {
                ServiceTools.Log("BeginInvoke");
                Method.DynamicInvoke(Args);
            }
        }
        /// <summary>
        /// Every access locks the list itself. Items are appended and taken from index 0, so they
        /// run first in, first out.
        /// </summary>
        private List<AsyncItem> _AsyncItemList = new List<AsyncItem>();

        #region singleton
        /// <summary>
        /// Set in StartProgDvbEngine and cleared in StopProgDvbEngine. The static SetCurrentChannel
        /// passes it as the receiver of asynchronous URL results.
        /// </summary>
        static EngineAndProvidersManager g_EngineAndProvidersManager;
        #endregion


        /// <summary>
        /// Becomes true only at the very end of Start, and false at the start of StopProgDvbEngine.
        /// If Start throws earlier, it stays false and a later stop does nothing.
        /// </summary>
        bool _bIsStarted = false;
        public bool IsStarted { get { return _bIsStarted; } }

        /// <summary>
        /// Static so the engine's record-status callback can reach it. It is reassigned on each
        /// start.
        /// </summary>
        static RecordSessionsManager _RecordSessionsManager;

        /// <summary>
        /// The singleton and session manager are assigned before Start, which is where the event
        /// handlers that use them get attached. The return value comes only from Start, which
        /// returns true whenever it completes.
        /// </summary>
        internal bool StartProgDvbEngine(RecordSessionsManager gm)
        {
            ServiceTools.Log("Starting Engine");
            g_EngineAndProvidersManager = this;
            _RecordSessionsManager = gm;
            
            EnginePreinitialization();
            bool b = Start();
            if (b)
                ServiceTools.Log(string.Format("Started. {0} Kb net", System.GC.GetTotalMemory(false) >> 10));
            return b;
        }

        /// <summary>
        /// Returns true on every path. Any exception during teardown is logged, and the rest of
        /// that teardown block is skipped.
        /// </summary>
        internal bool StopProgDvbEngine()
        {
            if(!_bIsStarted)
                return true; //We didn't start the engine and service

            ServiceTools.Log("StopProgDvbEngine");

            // Cleared before teardown so OnTimer stops polling the devices while the engine shuts
            // down.
            _bIsStarted = false;

            try
            {
                Engine.Stop();
                global::ProvidersEngine.ProvidersEngineInterface.Done();

                // Freshly built delegates still detach the handlers, because delegate equality
                // compares the target and the method.
                Engine.OnUpdateDynamicUrl -= new ProgDvbEngine.Engine.COnUpdateDynamicUrl(OnUpdateDynamicUrlProc);
                Engine.OnRequestDownloadClipInPlaceOfRecord -= new ProgDvbEngine.Engine.CRequestDownloadClipInPlaceOfRecord(OnRequestDownloadClipInPlaceOfRecord);
                Engine.OnRecordStatusUpdate -= new Engine.CRecordStatusUpdate(FromEngine_Record_UpdateStatus);

                ChList.ChannelList._m.Unload();
                EpgInstance.MainStorage.Unload();
                g_EngineAndProvidersManager = null;

                ProgDvbEngine.Engine.Finalization();
                // Queued BeginInvoke calls that were never drained are dropped and will not run
                // after the stop.
                lock (_AsyncItemList)
                    _AsyncItemList.Clear();
                GC.Collect();
            }
            catch (Exception ex)
            {
                ServiceTools.Log("Stop engine crash:  " + ex.ToString());
            }
            ServiceTools.Log(string.Format("Stoped. {0} Kb net", System.GC.GetTotalMemory(false) >> 10));
            return true;
        }
        /// <summary>
        /// Called from outside on a timer. Only while the engine is started, it queries the signal
        /// state for an empty DeviceID and discards the result.
        /// </summary>
        internal void OnTimer()
        {
            if (_bIsStarted)
            {
                DeviceFunctions.GetSignalState(DeviceID.Empty());
            }
        }

        /// <summary>
        /// Preinitialization runs in no-graph mode with ServiceTools paths. The log level is 1 when
        /// logs are enabled and 0 otherwise, and the last-good-exit check is off.
        /// </summary>
        bool EnginePreinitialization()
        {
            ServiceTools.Log("EnginePreinitialization");
            CPreinitialization t = new CPreinitialization();
            t.m_bNoGraphMode = true;
            t.m_ConfigFileName = ServiceTools.GetEngineConfigName();
            t.m_ConfigPath2 = ServiceTools.GetApplicationDataPath();
            t.m_LogsPath = ServiceTools.GetLogsDirectoryPathAndRemeveOld("");
            
            t.m_LogLevel = ServiceTools.IsLogsEnabled()? 1:0;
            t.m_bCheckLastGoodExit = false;
            return Engine.Preinitialization(t);
        }


        bool Start()
        {
            ServiceTools.Log("Strating");
            // The parent culture is used, so a UI culture of "de-DE" passes "de".
            HistoryDownloaderTask.SetLocalization(System.Threading.Thread.CurrentThread.CurrentUICulture.Parent.Name);
            
            ISyncController sync_ctrl = this;
            // Fast simple mode is on whenever the enabled-device store is not in the new store
            // mode.
            bool bFastSimpleMode = !Providers.Devices.EnabledOtherDevicesList.IsNewStoreMode(ServiceTools.GetApplicationDataPathFolder());
            // No window handle is passed. Because this instance is the sync controller, engine
            // BeginInvoke requests land in _AsyncItemList.
            Engine.Start2(IntPtr.Zero, sync_ctrl, bFastSimpleMode);
            ServiceTools.Log("after start");
            ProvidersEngine();
            
            TvSourcesManager._m.StartDevicesAndUpdateTuners();

            // These three handlers are the same set that StopProgDvbEngine detaches.
            Engine.OnUpdateDynamicUrl += new ProgDvbEngine.Engine.COnUpdateDynamicUrl(OnUpdateDynamicUrlProc);
            Engine.OnRequestDownloadClipInPlaceOfRecord += new ProgDvbEngine.Engine.CRequestDownloadClipInPlaceOfRecord(OnRequestDownloadClipInPlaceOfRecord);
            Engine.OnRecordStatusUpdate += new Engine.CRecordStatusUpdate(FromEngine_Record_UpdateStatus);

            TvSourcesManager._m.StartupInitSettingsAndUpdateProvidersIfNeed_FromStartApplication(new ProvidersEngine.MyDialogOwner());
            global::ProvidersEngine.ProvidersEngineInterface.AfterInitOfUI();

            _bIsStarted = true;
            ServiceTools.Log("Started");
            return true;
        }
        /// <summary>
        /// Initializes the providers engine with the service's channel list, its no-UI dialogs and
        /// a back API bound to this manager, and makes this instance the sync controller. It then
        /// starts TaskManager with default parameters.
        /// </summary>
        void ProvidersEngine()
        {
            global::ProvidersEngine.ProvidersEngineInterface.Init(new ProvidersEngine.InitParameters()
            {
                ChannelList = new ChannelListService(),
                DialogsApi = new CServiceDialogsInterface(),
                BackApi = new ServiceBackApiImplementation(this),

                SyncController = this,
                bCommandLinePresent = true,
                m_HistoryFileUri = "http://history-host.example/history.txt",

                LogsPath = NoPCL.API.Owner.Folder_FromPath(ServiceTools.GetLogsDirectoryPathAndRemeveOld("")),
                ApplicationDataPath = NoPCL.API.Owner.Folder_FromPath(ServiceTools.GetApplicationDataPath()),
                ApplicationRootPath = NoPCL.API.Owner.Folder_FromPath(ServiceTools.GetMyRootPath()),
                ApplicationName = "ProgScheduler",
                ApplicationVersion = "1.0",
                bIsProVersion = true,
                LastVersionOnSiteCfgPrefix = "service",
            }, null);
            
            TaskManagerStartParams p = new TaskManagerStartParams();
            TaskManager._m.Start(p);
        }
       
        
       
        /// <summary>
        /// Acts only on BeforeRecordUpdate and AfterRecordUpdate. Both remove the session and
        /// inform the scheduler. After the update, the graph is closed once it holds no recording.
        /// If nothing is recording anywhere, scheduler_action is cast to ECommand: PowerOff,
        /// Hibernate and StandBy go to DoSystemCommands, and any other value is ignored.
        /// </summary>
        void FromEngine_Record_UpdateStatus(CGraph graph, ProgDvbEngine.Record.CRecordProcessID id, ProgDvbEngine.Record.EUpdateType updateType, int scheduler_action)
        {
            if (updateType != ProgDvbEngine.Record.EUpdateType.AfterRecordUpdate && updateType != ProgDvbEngine.Record.EUpdateType.BeforeRecordUpdate)
                return;

            ServiceTools.Log("CGraphManager::FromEngine_Record_UpdateStatus- Complited");
            _RecordSessionsManager.OnAfterStopRecord(id);

            global::ProvidersEngine.Scheduler.SchedulerProcessor.AfterStopRecord(id, null);
            
            if (updateType == ProgDvbEngine.Record.EUpdateType.AfterRecordUpdate && graph.IsAnyRecordingInGraph() == null)
            {
                graph.Close();
                if (!ProgDvbEngine.Record.API.IsAnyRecording())
                {
                    switch ((ProvidersEngine.Scheduler.ECommand)scheduler_action)
                    {
                        case global::ProvidersEngine.Scheduler.ECommand.PowerOff:
                        case global::ProvidersEngine.Scheduler.ECommand.Hibernate:
                        case global::ProvidersEngine.Scheduler.ECommand.StandBy:
                            {
                                ServiceSchedulerManager.DoSystemCommands((ProvidersEngine.Scheduler.ECommand)scheduler_action);
                            }
                            break;
                    }
                }
            }
        }

        void OnRequestDownloadClipInPlaceOfRecord(ProgDvbEngine.CGraph gr, bool closeGraph)
        {
        }



        /// <summary>
        /// Engine callback raised when a channel's URL must be refreshed. If no provider owns the
        /// channel's device, it logs and returns. Otherwise it requests the refresh with this
        /// instance as the result receiver, then sets the channel straight away.
        /// </summary>
        void OnUpdateDynamicUrlProc(BaseTypes.Channel ch, CGraph gr)
        {
            Providers.Provider prov = ProvidersManager._m.FindProviderForDeviceID(ch.m_ID.m_DevID);
            if(prov == null)
            {
                ServiceTools.Log("OnUpdateDynamicUrl Error! No provider!");
                return;
            }
            List<ProviderParams> modifId = new List<ProviderParams>();
            modifId = TvSourcesManager._m.FindSameDiseqTreeItems(prov, ch.m_ID, ServiceSchedulerManager.m_bDualTunerMode);
            // The same time is passed to both the provider request and SetChannel.
            DateTime dt = CrossPlatformCpp.ChannelTime.GetTimeForOtt();
            prov.UpdateDynamicUrlBeforeOpenChannel(new Providers.OTTBase.GetUrlBaseParams(ch, dt ), this, true);
            Engine.SetChannel(ch, modifId, dt);
        }

        /// <summary>
        /// Receives the refreshed URL. A null or empty URL is ignored. Otherwise the URL is written
        /// into the channel copy carried by prms, and that copy is set as a child channel using
        /// direct-URL mode and the request's UTC start time.
        /// </summary>
        public void IGetUrlBaseCommandResult_OnFinish(Provider prov, Providers.OTTBase.GetUrlBaseParams prms, string url)
        {
            if (string.IsNullOrEmpty(url))
                return;
            
            prms.CopyOfChannel.m_Url = url;
            
            List<ProviderParams> modifId = new List<ProviderParams>();
            modifId = TvSourcesManager._m.FindSameDiseqTreeItems(prov, prms.CopyOfChannel.m_ID, ServiceSchedulerManager.m_bDualTunerMode);
            Engine.SetChildChannel(prms.CopyOfChannel, modifId, ESetChildChannelMode.SetDirectUrlUseCustomTuningData, prms.UtcStartTime);
        }


        /// <summary>
        /// Runs at most one item, the oldest, per call. It returns true if an item was taken, even
        /// when that item threw, and false when the queue is empty, so a caller can loop until
        /// false. The item runs while the lock is held, so BeginInvoke on other threads waits until
        /// it finishes.
        /// </summary>
        internal bool TryAsycList()
        {
            bool bRet = false;
            lock (_AsyncItemList)
            {
                if (_AsyncItemList.Count > 0)
                {
                    bRet = true;
                    try
                    {
                        _AsyncItemList[0].Do();
                    }
                    catch (Exception ex)
                    {
                        ServiceTools.Log("SyncCall crash: " + ex.ToString());
                    }

                    // The count is checked again because the lock is re-entrant. The delegate,
                    // running on this thread, may have emptied the list, for example through
                    // StopProgDvbEngine.
                    if (_AsyncItemList.Count > 0)
                        _AsyncItemList.RemoveAt(0);
                }
            }
            return bRet;
        }
        
        /// <summary>
        /// Does not run the method; it only queues it. A null method is logged and dropped.
        /// </summary>
        public void SyncController_BeginInvoke(Delegate method, object[] args)
        {
            if (method == null)
            {
                ServiceTools.Log("BeginInvoke. method=0");
                return;
            }
            lock (_AsyncItemList)
                _AsyncItemList.Add(new AsyncItem(method, args));
        }
        /// <summary>
        /// Runs the method at once on the caller's thread, bypassing the queue. Exceptions from the
        /// target propagate wrapped in TargetInvocationException.
        /// </summary>
        public void SyncController_Invoke(Delegate method, object[] args)
        {
            if (method == null)
            {
                ServiceTools.Log("Invoke. method=0");
                return;
            }
            ServiceTools.Log("Invoke");
            method.DynamicInvoke(args);
        }
        /// <summary>
        /// Never runs the method and always returns null.
        /// </summary>
        public object SyncController_Invoke2(Delegate method, object[] args)
        {
            ServiceTools.Log("Error! SyncController_Invoke2");
            return null;
        }


        /// <summary>
        /// Finds the channel and, if found, a provider that supports tunings plus the tuner list
        /// that shares its DiSEqC tree. The provider is asked to refresh the URL of an unpacked
        /// copy. KeepingCurrentTunings uses SetChannel, and any other mode uses SetChildChannel,
        /// both with DateTime.MinValue.
        /// </summary>
        internal static CGraph SetCurrentChannel(BaseTypes.ChannelID channelID, ESetChildChannelMode mode)
        {
            BaseTypes.Channel ch = ChList.ChannelList._m.FindChannel(channelID);

            List<ProviderParams> modifId = new List<ProviderParams>();
            Provider prov = null;
            if (ch != null)
            {
                prov = TvSourcesManager._m.FlexyFindProviderForChannelID(ch.m_ID, ch.m_TunerType, Providers.TvSourceItem.EObjectFindMode.SupportTunings);
                modifId = TvSourcesManager._m.FindSameDiseqTreeItems(prov, ch.m_ID, ServiceSchedulerManager.m_bDualTunerMode);
                // A null tuner list is logged as 0.
                ServiceTools.Log(string.Format("Set channel {0}. {1} prividers", ch.m_Caption, modifId == null ? 0 : modifId.Count));
            }
            else
                ServiceTools.Log("Channel not found!");

            CGraph gr = null;
            Channel chCopy = Tools.PackedUrlInfo.CopyOfChannelWithUnpackedUrl2(ch, modifId);
            if(prov != null)
                prov.UpdateDynamicUrlBeforeOpenChannel(new Providers.OTTBase.GetUrlBaseParams(chCopy), g_EngineAndProvidersManager, false);

            if (mode == ESetChildChannelMode.KeepingCurrentTunings)
                gr = Engine.SetChannel(chCopy, modifId, DateTime.MinValue);
            else
                gr = Engine.SetChildChannel(chCopy, modifId, mode, DateTime.MinValue);

            CrossPlatformCpp.ChannelTime.OnChangeChannel(DateTime.MinValue);
            return gr;
        }
    }
}
