/*
 * Static helpers for the service: logging that also writes to the console in console mode,
 * locating the data folder and its ini files, reading options from ProgDVB.ini, and preparing the
 * log folder with a history of earlier runs. The data path and the ini object are looked up once
 * and cached in static fields, so the first call decides them for the whole process.
 * GetLogsDirectoryPathAndRemeveOld builds the Logs\Service folder and, when it already exists,
 * StepLogsHistory shifts older logs into prev1 to prev3.
 */
using System;
using System.IO;
using System.Reflection;

using Tools;
using Win;
using NoPCL;
using ProvidersEngine.Scheduler;

namespace NetSchedulerService
{
    class ServiceTools
    {
        static string _LogsPath;
        
        /// <summary>
        /// Always writes to the scheduler log; in console mode it also prints the line prefixed
        /// with the local short time.
        /// </summary>
        public static void Log(string text)
        {
            SchedulerProcessor.Log(text);
            if (ServiceSchedulerManager.m_bConsoleMode)
                Console.WriteLine(DateTime.Now.ToShortTimeString() + " " + text);
        }
        /// <summary>
        /// The name is appended with no separator, which works because every path
        /// LookApplicationDataPath returns ends in one.
        /// </summary>
        public static string GetUIConfigName()
        {
            return ServiceTools.GetApplicationDataPath() + "ProgDVB.ini";
        }
        public static string GetEngineConfigName()
        {
            return ServiceTools.GetApplicationDataPath() + "ProgDVBEngine.ini";
        }
        public static string GetEngineModulesConfigName()
        {
            return ServiceTools.GetApplicationDataPath() + "ProgDVBModules.ini";
        }

        
        static NetIniFile m_ini2 = null;
        /// <summary>
        /// An empty string means the path has not been looked up yet.
        /// </summary>
        static string m_ProgDvbDataPath="";

        /// <summary>
        /// Starts from the program folder; StoreType "all" in Installation.ini moves it to the
        /// common application data ProgDVB folder and "user" to the local one, compared without
        /// case. Any other value or any error keeps the program folder. The Record, Channels and ts
        /// subfolders are then created, and failures are ignored.
        /// </summary>
        static string LookApplicationDataPath()
        {
            var path = GetMyRootPath();
            try
            {
                // This can run before Start has initialised NoPCL, for example through UI_ini, so
                // it initialises it on demand.
                if (NoPCL.API.Owner == null)
                {
                    NoPCLImp.NoPLCImpementation.Init(null);
                }
                var ini = new NetIniFile(NoPCL.API.Owner.Folder_FromPath(path).OpenFileInfo("Installation.ini"), false, null);
                var adpath_type = ini.ReadString("Main", "StoreType", "");
                if (adpath_type.ToLower() == "all")
                {
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "ProgDVB") + Path.DirectorySeparatorChar;
                }
                if (adpath_type.ToLower() == "user")
                {
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "ProgDVB") + Path.DirectorySeparatorChar;
                }
            }
            catch
            {
                
            }
            try
            {
                Directory.CreateDirectory(path + "Record");
                Directory.CreateDirectory(path + "Channels");
                Directory.CreateDirectory(path + "ts");
            }
            catch
            {
            }
            return path;
        }
        /// <summary>
        /// Opened on first use from the data folder and kept for the life of the process.
        /// </summary>
        public static NetIniFile UI_ini
        {
            get
            {
                if (m_ini2 == null)
                {
                    m_ini2 = new NetIniFile(GetApplicationDataPathFolder().OpenFileInfo("ProgDVB.ini"), true, null);
                }
                return m_ini2;
            }
        }
        public static string GetApplicationDataPath()
        {
            if (m_ProgDvbDataPath == "")
            {
                m_ProgDvbDataPath = LookApplicationDataPath();
            }
            return m_ProgDvbDataPath;
        }
        public static NoPCL.PclFolder GetApplicationDataPathFolder()
        {
            return NoPCL.API.Owner.Folder_FromPath(GetApplicationDataPath());
        }
        public static string GetMyRootPath()
        {
            return Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + Path.DirectorySeparatorChar;
        }
        public static NoPCL.PclFolder GetMyRootPathFolder()
        {
            return NoPCL.API.Owner.Folder_FromPath(GetMyRootPath());
        }

        public static bool IsLogsEnabled()
        {
            return UI_ini.ReadBool("Debug", "EnableLogs", false );
        }

        /// <summary>
        /// The default is the generator's first example, or "%channel%" if it has none; the
        /// RecordFormat option overrides either.
        /// </summary>
        public static string GetRecordFileNameFormat()
        {
            string rf = (RecordFileNameGenerator._m.Examples.Count > 0) ? RecordFileNameGenerator._m.Examples[0] : "%channel%";
            rf = UI_ini.ReadString("AVManager_Record", "RecordFormat", rf);
            return rf;
        }

        /// <summary>
        /// Both credentials default to empty strings when the option is absent.
        /// </summary>
        public static string GetMsSchedulerLogin()
        {
            return UI_ini.ReadString("Options", "SchedulerLogin", "");
        }
        public static string GetMsSchedulerPassword()
        {
            return UI_ini.ReadString("Options", "SchedulerPassword", "");
        }


        /// <summary>
        /// Runs its body only once per process, because _LogsPath is cached. Returns "" if neither
        /// the data Logs folder nor the fallback at the root of the system drive can be created. The fname file is deleted
        /// from the Logs root, and the service logs then live in its "Service" subfolder.
        /// </summary>
        public static string GetLogsDirectoryPathAndRemeveOld(string fname)
        {
            if (string.IsNullOrEmpty(_LogsPath))
            {
                var rootpath = GetApplicationDataPath() + "Logs";
                if (!Directory.Exists(rootpath))
                {
                    try
                    {
                        Directory.CreateDirectory(rootpath);
                    }
                    catch
                    {
                        // Fallback at the root of the temp folder's drive: a temp path on C: gives
                        // C:\ProgDVBEngineLogs.
                        rootpath = Path.Combine(Path.GetPathRoot(Path.GetTempPath()), "ProgDVBEngineLogs");
                        try
                        {
                            Directory.CreateDirectory(rootpath);
                        }
                        catch
                        {
                            // _LogsPath stays empty here, so the next call tries the whole lookup
                            // again.
                            return "";
                        }
                    }
                }
                _LogsPath = rootpath;
                // With fname "" as Start passes it, fn is just the folder plus a separator, which
                // File.Exists reports as false, so nothing is deleted.
                var fn = _LogsPath + Path.DirectorySeparatorChar + fname;
                if (File.Exists(fn))
                {
                    File.Delete(fn);
                }

                // History is rotated only when the Service folder already existed; a freshly
                // created one has nothing to move.
                _LogsPath = _LogsPath + Path.DirectorySeparatorChar + "Service";
                if (!Directory.Exists(_LogsPath))
                {
                    try
                    {
                        Directory.CreateDirectory(_LogsPath);
                    }
                    catch
                    { }
                }
                else
                {
                    StepLogsHistory();
                }
            }
            return _LogsPath;
        }

        /// <summary>
        /// Deletes only the top-level files, so a later Directory.Delete works on a folder without
        /// subfolders; the first error silently ends the loop.
        /// </summary>
        static void DeleteLogs(string path)
        {
            try
            {
                var fs = Directory.GetFiles(path,"*.*");
                foreach (var f in fs)
                {
                    File.Delete(f);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Does nothing when logs are disabled. Otherwise prev3 is removed, prev2 becomes prev3 and
        /// prev1 becomes prev2, then the current files move into an emptied prev1. Each step has
        /// its own try, so one failure does not stop the rest.
        /// </summary>
        static void StepLogsHistory()
        {
            if (!IsLogsEnabled())
                return;

            var path = _LogsPath + Path.DirectorySeparatorChar;
            var cnt = 3;
            try
            {
                var p = path + "prev" + cnt.ToString();
                if (Directory.Exists(p))
                {
                    DeleteLogs(p);
                    Directory.Delete(p);
                }
            }
            catch
            {}

            // With cnt 3, this runs for 2 and then 1, moving the older folder first so it is never
            // overwritten.
            for(var _I=cnt-1; _I>0;_I--)
            {
                try
                {
                    var p = path + "prev" + _I.ToString();
                    var newp = path + "prev" + (_I + 1).ToString();
                    if (Directory.Exists(p))
                    {
                        if (Directory.Exists(newp))
                        {
                            DeleteLogs(newp);
                            Directory.Delete(newp);
                        }
                        Directory.Move(p, newp);
                    }
                }
                catch
                {}
            }

            try
            {
                var newp = path + "prev1";
                if (Directory.Exists(newp))
                {
                    DeleteLogs(newp);
                }
                Directory.CreateDirectory(newp);

                // Only files directly in the folder are listed, so the prev folders themselves
                // stay in place.
                var fs = Directory.GetFiles(path,"*.*");
                foreach (var f in fs)
                {
                    File.Move(f, newp + Path.DirectorySeparatorChar + Path.GetFileName(f));
                }
            }
            catch
            {}
        }
    }
}
