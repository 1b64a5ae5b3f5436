/*
 * Tracks download progress, replaces a local file with the single entry of a zip archive, extracts
 * whole archives into a folder, and queues channels for one-time dynamic EPG requests. updateFile2
 * moves the old file aside before extracting and moves it back on failure. ProcessUnZip first
 * opens an archive with one encoding and falls back to the default one, then checks every entry
 * path before extracting anything. EpgInfoDymancDownloader keeps a sorted, lock-guarded list of
 * channel IDs so that each channel's provider request is made only once.
 */
using BaseEngine;
using BaseTypes;
using Ionic.Zip;
using NoPCL;
using Providers;
using Tools;
using System;
using System.Collections.Generic;
namespace JalmeTec
{
    public class StateInfo
    {
        /// <summary>
        /// With the field below at its default of DateTime.MinValue this is false; it is true only
        /// while that field holds DateTime.MaxValue.
        /// </summary>
        public bool bAnyProcessesPresent
        {
            get
            {
                return TimeOfLastFinishOrMax == DateTime.MaxValue;
            }
        }
        public bool bDownloading;
        public int Progress100;
        public int TasksCount;
        public string SafeCurrentUrl;
        public string CurrentCaption;
        public long Size;
        public long DownloadedSize;
        public DateTime TimeOfLastFinishOrMax = DateTime.MinValue;
        public DateTime m_UtcStartTime;
        public List<string> m_Stack = new List<string>();
    }

    internal class FileFunctions
    {
        /// <summary>
        /// Returns true only when exactly one zip entry was written to dest_file; zero or several
        /// entries log "zip not correct" and leave the destination untouched.
        /// </summary>
        internal static bool updateFile2(PclFile tmp_file, PclFile dest_file, DateTime time)
        {
            bool bUpdated = false;
            PclFile old_file = null;
            try
            {
                // The destination folder must exist before the old file is moved or a write stream
                // is opened.
                var destFolder = System.IO.Path.GetDirectoryName(dest_file.GetLongFileName());
                if (!System.IO.Directory.Exists(destFolder))
                {
                    System.IO.Directory.CreateDirectory(destFolder);
                }
                using var currentZipFile = new ZipFile(tmp_file.GetLongFileName());
                currentZipFile.ExtractExistingFile = ExtractExistingFileAction.OverwriteSilently;
                if (currentZipFile.Entries.Count == 1)
                {
                    if (dest_file.IsExists())
                    {
                        dest_file.ClearReadOnlyAttributes();
                        // The existing file is moved aside as "<name>_old" before writing, so it
                        // can be restored if extraction fails or writes nothing.
                        old_file = dest_file.OpenOtherFileInSameFodler(dest_file.GetShortFileName2() + "_old");
                        dest_file.MoveTo(old_file);
                    }
                    bool bExtracted = false;
                    using (var dest_stream = dest_file.OpenOrCreateStreamForWrite())
                    {
                        // Only the first entry is written; the break stops after it even if more
                        // were present.
                        foreach (ZipEntry entry in currentZipFile.Entries)
                        {
                            entry.Extract(dest_stream);
                            bExtracted = true;
                            break;
                        }
                    }
                    // Called only after the using block has closed the write stream.
                    dest_file.AfterCloseLastStream();
                    if (!bExtracted)
                    {
                        if (old_file != null)
                        {
                            old_file.MoveTo(dest_file);
                        }
                        TaskManager._m.m_Log.WriteLine("zip extract error");
                    }
                    else
                    {
                        if ((old_file != null) && old_file.IsExists())
                        {
                            old_file.DeleteFile();
                        }
                        try
                        {
                            // The modification time is set to the given time, and a failure here
                            // is ignored so the update still counts as done.
                            System.IO.File.SetLastWriteTime(dest_file.GetLongFileName(), time);
                        }
                        catch
                        {
                        }
                        TaskManager._m.m_Log.WriteLine("Updated file :" + dest_file.GetLongFileName());
                        // True only when the file was replaced; it is the method's return value.
                        bUpdated = true;
                    }
                }
                else
                {
                    TaskManager._m.m_Log.WriteLine("zip not correct");
                }
            }
            catch
            {
                // If the exception came before the move aside, old_file is null and nothing is
                // restored.
                TaskManager._m.m_Log.WriteLine("Update file error! " + dest_file.GetLongFileName());
                // What a failed extraction wrote is replaced by the file moved aside.
                try
                {
                    if ((old_file != null) && old_file.IsExists())
                    {
                        dest_file.DeleteFile();
                        old_file.MoveTo(dest_file);
                    }
                }
                catch
                {
                }
            }
            return bUpdated;
        }

        /// <summary>
        /// Returns false without extracting anything if the archive cannot be read or any entry
        /// would land outside unzipFolder; existing files are overwritten.
        /// </summary>
        internal static bool ProcessUnZip(string zipFileName, string unzipFolder)
        {
            ZipFile zip = null;
            try
            {
                try
                {
                    // The archive is first read with the encoding that Tools.Encodings returns for
                    // 866, and that reading is kept only if it shows at least one ".ndx" and one
                    // ".pdt" entry.
                    zip = new ZipFile(Tools.Encodings.GetEncoding(866));
                    zip.Initialize(zipFileName);
                    int cntNdx = 0;
                    int cntPdt = 0;
                    foreach (ZipEntry e in zip.Entries)
                    {
                        string ext = Tools.CfgString.ToLower(System.IO.Path.GetExtension(e.FileName));
                        if (ext == ".ndx")
                        {
                            cntNdx++;
                        }
                        if (ext == ".pdt")
                        {
                            cntPdt++;
                        }
                    }
                    // If either count is zero, for example 2 ".ndx" and 0 ".pdt", the archive is
                    // reopened with the library's default encoding.
                    if (!((cntNdx > 0) && (cntPdt > 0)))
                    {
                        zip.Dispose();
                        zip = new ZipFile(zipFileName);
                    }
                }
                catch
                {
                    // Any failure while reading with the 866 encoding also falls back to the
                    // default encoding.
                    if (zip != null)
                        zip.Dispose();
                    zip = new ZipFile(zipFileName);
                }
                // All entries are checked before ExtractAll, so a single bad entry stops
                // extraction completely.
                foreach (ZipEntry e in zip.Entries)
                {
                    if (!IsEntryInsideFolder(unzipFolder, e.FileName))
                    {
                        zip.Dispose();
                        return false;
                    }
                }
                zip.ExtractAll(unzipFolder, ExtractExistingFileAction.OverwriteSilently);
                zip.Dispose();
            }
            catch (Exception)
            {
                if (zip != null)
                    zip.Dispose();
                return false;
            }
            return true;
        }

        /// <summary>
        /// Resolves the entry against the folder's full path and accepts it only if the result
        /// still starts with that path, ignoring case.
        /// </summary>
        private static bool IsEntryInsideFolder(string folder, string entryName)
        {
            string baseFolder = System.IO.Path.GetFullPath(string.IsNullOrEmpty(folder) ? "." : folder);
            // The trailing separator stops a sibling folder from matching by prefix: "/data/x"
            // would otherwise accept "/data/xy/f".
            if (!baseFolder.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString()))
            {
                baseFolder += System.IO.Path.DirectorySeparatorChar;
            }
            // Example: folder "/data/x" and entry "../y.txt" resolve to "/data/y.txt", which does
            // not start with "/data/x/", so the method returns false.
            string target = System.IO.Path.GetFullPath(System.IO.Path.Combine(baseFolder, entryName.Replace('/', System.IO.Path.DirectorySeparatorChar)));
            return target.StartsWith(baseFolder, StringComparison.OrdinalIgnoreCase);
        }
    }

    /// <summary>
    /// Used through the static _m instance; calls to Request share its list under a lock on that
    /// instance.
    /// </summary>
    public class EpgInfoDymancDownloader
    {
        public static EpgInfoDymancDownloader _m = new EpgInfoDymancDownloader();
        /// <summary>
        /// Kept sorted by EPG.EpgInstance.MainStorage acting as the comparer, so BinarySearch can
        /// find IDs and give insertion points.
        /// </summary>
        private List<ChannelID> _DynamicRequestEpgListID = new List<ChannelID>();
        /// <summary>
        /// For VOD a request is made when the description is missing or empty; otherwise it is made
        /// when the main storage does not hold the channel ID.
        /// </summary>
        public bool RequestIdNeed(BaseTypes.Channel channel, bool isVOD)
        {
            if (isVOD)
            {
                if ((channel.m_TextDescription == null) || string.IsNullOrEmpty(channel.m_TextDescription.m_Description))
                {
                    return Request(channel);
                }
            }
            else
            {
                if (!EPG.EpgInstance.MainStorage.CheckInBase(channel.m_ID))
                {
                    return Request(channel);
                }
            }
            return false;
        }
        /// <summary>
        /// Returns true for a dynamic-EPG channel whose ID is already listed, without asking the
        /// provider again.
        /// </summary>
        public bool Request(Channel channel)
        {
            if (!channel.IsFlag(EChFlags.IsDynamicEpg))
            {
                return false;
            }
            ChannelID epgid = channel.m_ID;
            bool bFirstRequest = false;
            lock (this)
            {
                int ind = this._DynamicRequestEpgListID.BinarySearch(epgid, EPG.EpgInstance.MainStorage);
                if (ind < 0)
                {
                    // A negative result is the complement of the insertion point: searching B in
                    // [A, C] gives ~1, so B goes in at index 1.
                    this._DynamicRequestEpgListID.Insert(~ind, epgid);
                    bFirstRequest = true;
                }
            }
            // The provider is called outside the lock, and only by the caller that added the ID.
            if (bFirstRequest)
            {
                Provider provider = ProvidersManager._m.StrictFindProviderForDeviceID(epgid.m_DevID);
                if (provider == null)
                {
                    // The ID stays in the list here, so later calls for this channel return true
                    // without reaching a provider.
                    return false;
                }
                provider.DynamicRequestEpg(channel);
            }
            return true;
        }
    }
}
