/*
 * Reads a downloaded version-history text, collects the entries newer than the version the
 * notificator calls not interesting, and passes the result to the notificator, the report manager
 * or a new-version event. VersionParams carries one version string and the collected comment
 * lines. The task picks the Russian or default history address when it is constructed, from a
 * static flag, so SetLocalization must run before construction to have any effect.
 * VersionCheckerCreator adds one such task to a caller's task list.
 */
using System;
using System.Collections.Generic;
using System.Text;
using NoPCL;
using ProvidersEngine;


namespace JalmeTec.AppUpdate
{
    public class VersionParams
    {
        public string Version;
        public string InstallerUrl;
        public string Date;
        public List<string> Comments;

        /// <summary>
        /// Reset leaves every field non-null, so later code can test Version with IsNullOrEmpty and
        /// add to Comments without null checks.
        /// </summary>
        public VersionParams()
        {
            Reset();
        }

        public void Reset()
        {
            Comments = new List<string>();
            Version = "";
            InstallerUrl = "";
            Date = "";
        }
    }

    public class HistoryDownloaderTask: HistoryBaseDownloaderTask
    {
        internal static string _remoteHistoryFilePath = "http://updates.example/history.txt";
        internal static string _remoteHistoryFilePathRus = "http://updates.example/rus/history.txt";

        static bool _IsRussian = false;

        /// <summary>
        /// Only "ru", in any letter case, sets the flag, and nothing here clears it again.
        /// </summary>
        public static void SetLocalization(string locName)
        {
            if (Tools.CfgString.ToLower(locName) == "ru")
                _IsRussian = true;
        }


        public HistoryDownloaderTask(Task.EForceMode mode, HistoryBaseDownloaderTask.NewVersionEventHandler ev)
            : base(mode, _IsRussian ? _remoteHistoryFilePathRus : _remoteHistoryFilePath, ev)
        {
            ;
        }


        /// <summary>
        /// The version of a line is the text before its first space, so "2.1.0 fixed menu" gives
        /// "2.1.0", and lines without a space are skipped. The first version met becomes
        /// vparams.Version. Scanning stops at the first version not greater than
        /// lastnotinteresting, which fits a file listed newest first.
        /// </summary>
        protected override void ParseHistoryText(string[] text)
        {

            if (text == null)
                return;
            if (text.Length == 0)
                return;
            string s;
            string Encountered = null;

            try
            {
                VersionInfo lastnotinteresting = TaskManager._m.NewVersionNotificator.GetLastNotInterestingVersion();

                VersionInfo foundver = null;

                VersionParams vparams = new VersionParams();


                int i;
                for (i = 0; i < text.Length; i++)
                {
                    s = text[i];
                    int starter = s.IndexOf(' ');
                    if (starter < 0)
                        continue;

                    Encountered = s.Substring(0, starter);
                    if (String.IsNullOrEmpty(vparams.Version))
                        vparams.Version = Encountered;

                    VersionInfo VIEncountered = new VersionInfo(Encountered);
                    if (!(VIEncountered > lastnotinteresting))
                        break;

                    if (foundver == null || foundver < VIEncountered)
                        foundver = VIEncountered;

                    {
                        vparams.Comments.Add(s);
                        // Lines after the header are collected up to the next blank line; i is
                        // left on that blank line, and the outer i++ then steps past it.
                        for (i++; i < text.Length && text[i].Trim() != ""; i++)
                        {
                            vparams.Comments.Add(text[i]);
                        }
                        vparams.Comments.Add("");
                    }
                }

                // If a later entry is higher than the first one, nothing is offered, and a "no new
                // version" item is reported only when ShowNoResult is set and no event handler
                // exists.
                if (foundver != null && foundver > new VersionInfo(vparams.Version))
                {
                    foundver = null; //no version from this site for offer
                    lock (csOnVersionFromSiteEvent)
                    {
                        if ((GetForceMode() & Task.EForceMode.ShowNoResult) != 0)
                            if (IsNoOnVersionFromSiteEvent())
                                TaskReportManager._m.AddItem(false, "", PEMain.st.GetString(EStrings.Update_NoNewVerion), null, null);
                    }
                }

                lock (csOnVersionFromSiteEvent)
                {
                    if (!String.IsNullOrEmpty(vparams.Version))
                        TaskManager._m.NewVersionNotificator.AfterReceiveNewVersionData(vparams);

                    // With no handler, the report manager gets the data only when a version was
                    // found; with a handler, the event gets it and the report manager gets an
                    // empty VersionParams.
                    if (IsNoOnVersionFromSiteEvent())
                    {
                        if (foundver != null)
                            TaskReportManager._m.OnReceiveNewVersionData(vparams);
                    }
                    else
                    {
                        if (foundver != null)
                        {
                            BeginInvokeNewVersionEvent(vparams);
                        }

                        TaskReportManager._m.OnReceiveNewVersionData(new VersionParams());
                    }
                }
            }
            catch
            {
                // Any exception while parsing is only logged, and nothing is reported or raised.
                TaskManager._m.m_Log.WriteLine("Parse version test error!");
            }
        }


        internal override string MakeErrorText(string err)
        {
            // The err text is not used; a fixed placeholder in the localized message is replaced
            // by the application name.
            return PEMain.st.GetString(EStrings.Update_ConnectError).Replace("MeldaTra", PEMain.st.InitParameters.ApplicationName);
        }


        public override void Destroy()
        {
            SafeDeleteFile(m_FileName);
        }

    }

    public class VersionCheckerCreator
    {
        public static VersionCheckerCreator _m = new VersionCheckerCreator();

        public virtual void Create2(List<Task> list, Task.EForceMode mode, HistoryBaseDownloaderTask.NewVersionEventHandler ev)
        {
            list.Add(new HistoryDownloaderTask(mode, ev));
        }
    }
}
