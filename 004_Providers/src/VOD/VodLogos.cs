using NoPCL;
using System;

namespace VOD
{
    /// <summary>
    /// Looks up the cached image file for a cover URL, queuing a download when needed. Until the
    /// file exists it returns a shared waiting marker.
    /// </summary>
    public class VodLogos
    {
        static bool g_IsSmallDirecotryNotChecked = true;
        static bool g_IsLargeDirecotryNotChecked = true;

        public static PclFile GetOrRequestImage2(string url, bool isSmall, BaseTypes.OttID vid, object tag)
        {
            JalmeTec.LogosDownloader.EType logoType = isSmall ? JalmeTec.LogosDownloader.EType.IconSmall : JalmeTec.LogosDownloader.EType.IconLarge;

            // Each size's directory is checked and created on the first call for that size only. A
            // failure there is logged and not retried.
            if (isSmall ? g_IsSmallDirecotryNotChecked : g_IsLargeDirecotryNotChecked)
            {
                try
                {
                    PclFolder folder = JalmeTec.LogosDownloader.GetLocalStorePathFolder(logoType);
                    if (!folder.DirectoryExists()) folder.CreateDirectory();
                }
                catch
                {
                    Providers.ProvidersManager._m.g_Log.WriteLine("Error! VodLogos Directory");
                }
                if (isSmall) g_IsSmallDirecotryNotChecked = false;
                else g_IsLargeDirecotryNotChecked = false;
            }

            // No derivable local name yields the error result, which is null. Otherwise a download
            // is queued only when TryTakeLocalName reports this as the first claim, using the
            // seven-day TTL passed in.
            PclFile file = JalmeTec.LogosDownloader.GetLocalFileNameForHttp(logoType, url);
            if (file == null) return RESULT_ERROR;
            bool bFirst, bFileExists;
            JalmeTec.LogosDownloader.TryTakeLocalName(file, TTL_VodLogos, out bFirst, out bFileExists);
            if (bFirst) JalmeTec.LogosDownloader._m.AddTask(logoType, url, file, default(BaseTypes.ChannelID), vid, tag);
            if (!bFileExists) return RESULT_WAITING;
            return file;
        }

        /// <summary>
        /// Shared marker file returned while an image is still pending.
        /// </summary>
        public static PclFile RESULT_WAITING = API.Owner.File_FromUri("wait");
        public static PclFile RESULT_ERROR = null;
        public static TimeSpan TTL_VodLogos = TimeSpan.FromDays(7);

    }
}
