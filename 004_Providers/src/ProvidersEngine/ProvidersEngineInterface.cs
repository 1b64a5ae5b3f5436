using System.Collections.Generic;
using JalmeTec;
using JalmeTec.AppUpdate;

namespace ProvidersEngine
{
    /// <summary>
    /// The front of the providers engine: the program calls Init on every engine start and Done
    /// when the engine stops.
    /// </summary>
    public static class ProvidersEngineInterface
    {
        public static IProviderEngineBackApi BackApi
        {
            get { return PEMain.st.BackApi; }
        }

        public static void Init(InitParameters p, IInitProgress progress)
        {
            PEMain.st.InitParameters = p;
            PEMain.st.BackApi = p.BackApi;
            PEMain.st.Dialogs = p.DialogsApi;
            PEMain.st.peConfig = new Providers.ProvidersConfigFile(p.ApplicationDataPath.OpenFileInfo("ProvidersEngine.ini"));

            TaskManager._m.m_Log = new Tools.LogFile(p.LogsPath, "TaskManager.log", true);
            ChList.ChannelList.g_Log = new Tools.LogFile(p.LogsPath, "ChannelList.log", true);
            Providers.ProvidersManager._m.g_Log = new Tools.LogFile(p.LogsPath, "Providers.log", true);
            ChList.ChannelList._m = p.ChannelList;
            if (p.ChannelList != null)
            {
                p.ChannelList.Load();
                // The guide base lives beside the channels; a task reads it.
                EPG.EpgInstance.MainStorage.SetPath(p.ChannelList.CurrentPath);
                TaskManager._m.AddTasks(new List<Task>() { new AsyncEpgBaseLoader() });
            }

            // The history addresses of the settings win over the one the program gives.
            string historyUri = PEMain.st.peConfig.ReadString("Update", "HistoryFileUri", p.m_HistoryFileUri);
            if (!string.IsNullOrEmpty(historyUri))
                HistoryDownloaderTask._remoteHistoryFilePath = historyUri;
            HistoryDownloaderTask._remoteHistoryFilePathRus = PEMain.st.peConfig.ReadString("Update", "HistoryFileUriRus", HistoryDownloaderTask._remoteHistoryFilePathRus);
            if (progress != null)
                progress.InitProgress_AfterStep();
        }

        /// <summary>
        /// Called once the program's start-up is done: asks the site for a new version.
        /// </summary>
        public static void AfterInitOfUI()
        {
            List<Task> list = new List<Task>();
            VersionCheckerCreator._m.Create2(list, Task.EForceMode.None, null);
            TaskManager._m.AddTasks(list);
        }

        /// <summary>
        /// Stops the background tasks and saves the guide base and the providers' settings. The
        /// channel list and the guide stay loaded; the program unloads them.
        /// </summary>
        public static void Done()
        {
            TaskManager._m.Stop();
            if (EPG.EpgInstance.MainStorage.IsChanged)
                EPG.EpgInstance.MainStorage.SaveAll("Done");
            if (PEMain.st.peConfig != null)
                Providers.TvSourcesManager._m.Done();
        }
    }
}
