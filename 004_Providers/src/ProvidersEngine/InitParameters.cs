using BaseTypes;
using NoPCL;

namespace ProvidersEngine
{
    /// <summary>
    /// What the program hands to ProvidersEngineInterface.Init.
    /// </summary>
    public class InitParameters
    {
        public ChList.ChannelList ChannelList;
        public IDialogsInterface DialogsApi;
        public IProviderEngineBackApi BackApi;
        public ISyncController SyncController;
        public bool bCommandLinePresent;
        /// <summary>
        /// Address of the update-history text; the providers' ini [Update] HistoryFileUri overrides it.
        /// </summary>
        public string m_HistoryFileUri;

        public PclFolder LogsPath;
        public PclFolder ApplicationDataPath;
        public PclFolder ApplicationRootPath;
        public string ApplicationName;
        public string ApplicationVersion;
        public bool bIsProVersion;
        /// <summary>
        /// Prefix of the providers' ini keys that keep the versions seen on the site.
        /// </summary>
        public string LastVersionOnSiteCfgPrefix;
    }
}
