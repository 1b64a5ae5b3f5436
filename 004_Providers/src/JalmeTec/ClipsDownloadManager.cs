/*
 * Turns a record request for a stream that can only be downloaded into a background clip download,
 * and starts downloads of sub-channel clips. Each path first asks TaskManager._m whether the same
 * channel and URL are already downloading. If so, it beeps and reopens the download dialog instead
 * of queueing again. OnFinish refreshes the recorded list on success and deletes the partial file
 * otherwise.
 */
using BaseEngine;
using BaseTypes;
using NoPCL;
using Providers;
using Tools;
using System;
using System.Collections.Generic;
namespace JalmeTec
{
    public class ClipsDownloadManager
    {
        public static ClipsDownloadManager _m = new ClipsDownloadManager();
        /// <summary>
        /// Returns true when the request was handled as a download, started or already running, and
        /// false when it was not. possibleRecord turns false only when the graph reports that
        /// recording isn't possible.
        /// </summary>
        public static bool TryRecordOverClipDownload(Graph gr, Channel ch, out bool possibleRecord)
        {
            possibleRecord = true;
            if (ch != null)
            {
                string defaultExt;
                if (VOD.VodManager.IsVodRecordOverDownloadClip(ch.m_ID, out defaultExt))
                {
                    // A VOD clip download is keyed by channel with an empty URL, matching the
                    // empty URL passed to DownloadClip below.
                    if (_m.IsClipAleadyInProcess(ch, ""))
                    {
                        return true;
                    }
                    ClipsDownloadManager.DownloadClip(ch, "", defaultExt);
                    return true;
                }
            }
            if (gr != null)
            {
                var rd = gr.GetRecordPossibility();
                possibleRecord = rd == null ? true : rd.m_bPossibleRecord;
                // Only a stream that can be downloaded but not recorded takes this path. A null
                // result leaves recording possible and returns false.
                if ((rd != null) && rd.m_bPossibleDownload && !rd.m_bPossibleRecord)
                {
                    // Without a clip URL from the graph, the current channel's sub-channel list
                    // supplies the link and its extension. If none is found, nothing starts.
                    if (string.IsNullOrEmpty(rd.m_ClipUrl))
                    {
                        var list = SubChannelsManager.GetSubChannelUrlCollecttion(gr.GetCurrentChannel());
                        if (!SubChannelsManager._m.TryFindRecordOrDownloadLink(list))
                        {
                            return false;
                        }
                        rd.m_ClipUrl = list.m_Current.m_Url;
                        rd.m_ClipExt = list.m_Current.m_RecordExt;
                    }
                    // The duplicate check here uses the URL alone, with no channel.
                    if (_m.IsClipAleadyInProcess(null, rd.m_ClipUrl))
                    {
                        return true;
                    }
                    ClipsDownloadManager.DownloadClip(ch, rd.m_ClipUrl, rd.m_ClipExt);
                    return true;
                }
            }
            return false;
        }
        public static bool DownloadSubChannelClip(BaseTypes.Channel ch, SubChannelUrl sub)
        {
            if (_m.IsClipAleadyInProcess(null, sub.m_Url))
            {
                return true;
            }
            return ClipsDownloadManager.DownloadClip(ch, sub.m_Url, sub.m_RecordExt);
        }
        private static bool DownloadClip(Channel ch, string url, string ext)
        {
            // A null directory from the back API makes the instance DownloadClip return false
            // without queueing a task.
            var dir = ProvidersEngine.ProvidersEngineInterface.BackApi.GetRecordDirectoryAndAsk();
            return _m.DownloadClip(ch, url, ext, dir);
        }
        public bool IsClipAleadyInProcess(BaseTypes.Channel ch, string url)
        {
            if (TaskManager._m.IsVodClipDownloadTaskPresent((ch == null) ? OttID.Empty() : ch.m_ID.OttID, url))
            {
                PEMain.st.BackApi.ErrorBeep();
                PEMain.st.BackApi.ActionList_ClipDownloadDialog(url);
                return true;
            }
            return false;
        }
        public bool DownloadClip(BaseTypes.Channel ch, string url, string ext, NoPCL.PclFolder dir)
        {
            if (dir != null)
            {
                var ct = new ClipDownloadingTask(ch, url, dir);
                ct.m_FileExt = ext;
                var list = new List<Task>();
                list.Add(ct);
                TaskManager._m.AddTasks(list);
                PEMain.st.BackApi.ActionList_ClipDownloadDialog(url);
                return true;
            }
            return false;
        }
        internal void OnFinish(ClipDownloadingTask c, Task.EResult result)
        {
            // Any result other than OK deletes what was written, and errors from the delete are
            // ignored.
            if (result == Task.EResult.OK)
            {
                ChList.RecordedTreeView.CreatelistOrRefreshIfNeed();
            }
            else
            {
                try
                {
                    if (c.m_FileName.IsExists())
                    {
                        c.m_FileName.DeleteFile();
                    }
                }
                catch
                {
                }
            }
        }
    }
}
