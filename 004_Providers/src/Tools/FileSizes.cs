/*
 * Tallies disk usage in bytes for each storage category and returns the totals as one object with
 * public fields. Collect walks the default channel folder itself and splits its files between
 * guide data and channel data by file name. It hands the logo, log, recording and timeshift
 * folders to GetFolderSize, which sums the files that match a mask. Listing and read errors are
 * swallowed, so a failing folder adds only what was summed before the error.
 */
using System;
using NoPCL;

namespace Tools
{
    public class FileSizes
    {
        static long 
        GetFolderSize(PclFolder folder, string mask)
        {
            long size = 0;
            // Any exception ends the loop but keeps the bytes already added, so the result is a
            // partial sum rather than an error, and a folder that can't be listed gives 0.
            try
            {
                var files = folder.GetShortFileNames(mask);
                foreach (string f in files)
                {
                    var fi = folder.OpenFileInfo(f);
                    size += fi.GetFileSize();
                }
            }
            catch {}
            return size;
        }

        public static FileSizes
        Collect(PclFolder logsFolder, PclFolder recFolder, PclFolder tsFolder)
        {
            FileSizes RetSz = new FileSizes();

            PclFolder folder  = ChList.ChannelList.GetDefaultChannelsPath();
            try
            {
                var files = folder.GetShortFileNames("*.*");
                foreach (string f in files)
                {
                    var fi = folder.OpenFileInfo(f);
                    long flen = fi.GetFileSize();
                    // Names longer than three characters that start with "epg" in any case count
                    // as guide data; "epg" alone or any other name counts as channel data, so
                    // "EPG_1.dat" adds to GuideBase.
                    if (f.Length > 3 &&
                        f.Substring(0, 3).ToLower() == "epg")
                        RetSz.GuideBase += flen;
                    else
                        RetSz.ChannelsBase += flen;
                }
            }
            catch {}

            PclFolder[] logos = JalmeTec.LogosDownloader.GetLogoFolders();
            foreach (PclFolder l in logos)
                RetSz.Logos += GetFolderSize(l, "*.*");

            if (logsFolder != null)
            {
                RetSz.Logs += GetFolderSize(logsFolder, "*.*");                

                // The three rotated subfolders prev1 to prev3 add to the same Logs total; any that
                // comes back null is skipped.
                PclFolder prev1 = logsFolder.OpenDirInfo("prev1");
                PclFolder prev2 = logsFolder.OpenDirInfo("prev2");
                PclFolder prev3 = logsFolder.OpenDirInfo("prev3");

                if (prev1 != null)
                    RetSz.Logs += GetFolderSize(prev1, "*.*");
                if (prev2 != null)
                    RetSz.Logs += GetFolderSize(prev2, "*.*");
                if (prev3 != null)
                    RetSz.Logs += GetFolderSize(prev3, "*.*");
            }

            if (recFolder != null)
                RetSz.RecordedFiles += GetFolderSize(recFolder, "*.*");

            // Only files matching timeshift*.ts are counted, so other files in the timeshift
            // folder are ignored.
            if (tsFolder != null)
                RetSz.TimeshiftFiles += GetFolderSize(tsFolder, "timeshift*.ts");
            
            return RetSz;
        }

	    /// <summary>
	    /// Byte totals per category; each starts at 0 and stays 0 when its folder is absent or
	    /// unreadable.
	    /// </summary>
	    public long ChannelsBase;
        public long GuideBase;
        public long Logos;
        public long TimeshiftFiles;
        public long Logs;
        public long RecordedFiles;
    }
}
