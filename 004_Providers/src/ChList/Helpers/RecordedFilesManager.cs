/*
 * Collects the playable files stored under the recording directories reported by the back end API.
 * Load2 refreshes the list of those directories that exist. It then walks each one recursively and
 * gathers files whose lowercased extension appears in PlaylistTreeView.SUPPORTED_FILES_EXT.
 * SplitForNameAndFolder uses the same directory list to split a file path into a relative folder
 * and a file name. It therefore depends on Load2 having filled m_RecordDirectories.
 */
using System;
using System.Collections.Generic;
using ProvidersEngine;
using System.IO;

namespace ChList.Helpers
{
    class RecordedFilesManager
    {
        public List<string> m_RecordDirectories;

        /// <summary>
        /// Rebuilt on every call, and configured directories that do not exist on disk are dropped.
        /// </summary>
        void RefteshRecordDirectories()
        {
            m_RecordDirectories = new List<string>();
            foreach (string d in PEMain.st.BackApi.GetRecordDirectores())
            {
                if (Directory.Exists(d))
                    m_RecordDirectories.Add(d);
            }
        }

        /// <summary>
        /// Depth first, so files in subfolders are added before the files of the folder itself.
        /// With stop_after_first it returns as soon as result_list holds any entry; Load2 passes
        /// false, so every match is collected.
        /// </summary>
        static void AddSubFolders(List<string> result_list, string dir, bool stop_after_first)
        {
            foreach (string subdir in Directory.GetDirectories(dir))
            {
                if (subdir == "." || subdir == "..")
                    continue;
                AddSubFolders(result_list, subdir, stop_after_first);
                if (stop_after_first && result_list.Count > 0) return;
            }
            foreach (string file in Directory.GetFiles(dir))
            {
                string ext = Path.GetExtension(file).ToLower();
                if (Array.IndexOf(PlaylistTreeView.SUPPORTED_FILES_EXT, ext) >= 0)
                {
                    result_list.Add(file);
                    if (stop_after_first)
                        return;
                }
            }
        }

        public List<string> Load2()
        {
            RefteshRecordDirectories();
            List<string> resultList = new List<string>();
            foreach (string dir in m_RecordDirectories)
            {
                try
                {
                    // An exception abandons the rest of this directory's walk but keeps the files
                    // already added, and the other directories are still walked.
                    AddSubFolders(resultList, dir, false);
                }
                catch
                {
                }
            }
            return resultList;
        }

        /// <summary>
        /// The match is case-insensitive and needs a separator at the boundary, so "C:\Rec" does
        /// not claim "C:\Recordings\a.ts". For example, dir "C:\Rec" and url "C:\Rec\News\a.ts"
        /// give url "\News\a.ts", then folder "\News\" trimmed to "\News", and the method returns
        /// "a.ts". If no directory matches, the url is returned unchanged with folder "".
        /// </summary>
        public string SplitForNameAndFolder(string url, ref string folder)
        {
            folder = "";

            foreach (string dir in m_RecordDirectories)
            {
                if (url.Length > dir.Length && url.Substring(0, dir.Length).ToLower() == dir.ToLower()
                    && (dir.EndsWith("\\") || dir.EndsWith("/") || url[dir.Length] == '\\' || url[dir.Length] == '/'))
                {
                    url = url.Substring(dir.Length);
                    string name = Path.GetFileName(url);
                    if (name.Length < url.Length)
                    {
                        folder = url.Substring(0, url.Length - name.Length);
                        url = url.Substring(folder.Length);
                        if (folder[folder.Length - 1] == '\\' || folder[folder.Length - 1] == '/')
                            folder = folder.Substring(0, folder.Length - 1);
                    }
                }
            }

            return url;
        }

        public static RecordedFilesManager _m = new RecordedFilesManager();	
    }
}
