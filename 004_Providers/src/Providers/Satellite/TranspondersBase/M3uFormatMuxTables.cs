/*
 * Builds the list of IPTV m3u transponder lists by scanning the installed-data folder and, when
 * TransponderList.NeedCheckAppFolder allows it, the app-data folder as well. Each matching file
 * becomes one ListInfo whose id is the file name without its extension.
 */
using System;
using BaseTypes;
using Tools;


namespace Providers.Satellite.TranspondersBase
{
    internal class M3uFormatMuxTables
    {
        static void ScanM3uFromDirectory(System.Collections.Generic.List<ListInfo> list, NoPCL.PclFolder dir)
        {
            // Any exception ends the scan silently, and the items added before it stay in the
            // list.
            try
            {
                string[] result = dir.GetShortFileNames("*.m3u*");

                foreach (string fname in result)
                {
                    if (IPTV.M3uLocalCopes.IsLocalCopy(fname))
                        continue;

                    var item = new ListInfo();
                    string fileName = System.IO.Path.GetFileNameWithoutExtension(fname);
                    // A name such as "A - B" splits into region "A" and city "B"; a name with no
                    // separator, or one that starts with it, becomes the caption instead.
                    int ind = fileName.IndexOf(" - ");
                    if (ind > 0)
                    {
                        item.m_Region = fileName.Substring(0, ind).Trim();
                        item.m_City = fileName.Substring(ind + 2).Trim();
                    }
                    else
                        item.Caption = fileName;

                    item.m_ID = new CTransponderListID(ETunerTypes.eStreamIPTV, fileName);
                    list.Add(item);
                }
            }
            catch
            {}
        }

        public static void LoadTranspondersListInfoLists(System.Collections.Generic.List<ListInfo> list)
        {
            // The list is cleared first, so the result holds only what this call finds.
            list.Clear();

            ///-- add m3u to list
            ///
            NoPCL.PclFolder pathAppData = MuxTablesManager._m.GetTranspondersPath2(ETunerTypes.eStreamIPTV, false);
            NoPCL.PclFolder pathLastData = MuxTablesManager._m.GetTranspondersPath2(ETunerTypes.eStreamIPTV, true);
            //
            ScanM3uFromDirectory(list, pathLastData);       //intalled to install_dir

            if (TransponderList.NeedCheckAppFolder(0, pathLastData, pathAppData))
                ScanM3uFromDirectory(list, pathAppData);   //exist only in the AppData
        }
    }
}
