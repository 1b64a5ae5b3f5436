/*
 * Static entry points to the native engine: lifecycle calls, the current channel, the plugin popup
 * menu, module messages and a version formatter, plus delegate fields through which the host
 * receives engine events. An IActionListInfo registered through SetActionListInfo is the sink that
 * command lines are executed against. m_ShowWindowCounter is raised around calls that may show
 * engine windows, and IsEngineWindowsShow reads it before walking window parents to tell the main
 * window and open forms apart from other windows.
 */
using System;
using System.Windows.Forms;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using BaseEngine;
using BaseTypes;
using System.Runtime.InteropServices;
using ChListFormat;
using ProgDvbEngine.Record;

namespace ProgDvbEngine
{

    public partial struct Engine
    {
        internal static IActionListInfo m_pActionListInfo;
        /// <summary>
        /// Above zero while an engine call that can show a window is in progress; each such call
        /// adds one before it and subtracts one after.
        /// </summary>
        internal static int m_ShowWindowCounter;
        internal static IntPtr m_MainWindow;
        internal static ISyncController m_pSyncControl;
        #region Callers
        /// <summary>
        /// Event delegates of the host, all null until assigned; assigning with = replaces an
        /// earlier handler, while += chains another.
        /// </summary>
        public delegate void CAfterChannelOfFileChange(CGraph graph, Channel ch, string fname, [MarshalAs(UnmanagedType.U1)] bool is_file);

        public static CAfterChannelOfFileChange OnAfterChannelChange;


        public delegate void CSimpleGraphEvent(CGraph graph);

        public static CSimpleGraphEvent OnFilePlaybackFinish;

        public static CSimpleGraphEvent OnAfterRenderInit;

        public static CSimpleGraphEvent OnAfterChangeCurrentGraph;

        public static EventHandler OnUpdateMuteAndVolume;

        public delegate void CRecordStatusUpdate(CGraph graph, CRecordProcessID id, EUpdateType updateType, int scheduler_action);

        public static CRecordStatusUpdate OnRecordStatusUpdate;

        public delegate List<Channel> CGetChannelList(BaseTypes.ChannelsTreeFormat.ESubListType listType, Channel chForTransponder, List<string> folders);

        public static CGetChannelList OnGetChannelList;

        [return: MarshalAs(UnmanagedType.U1)]
        public delegate bool COnChannelChange(ChannelID ch);

        public static COnChannelChange OnChannelChange;

        public delegate void COnPlayTimePmtParserChannelUpdate(CGraph graph, Channel channel, [MarshalAs(UnmanagedType.U1)] bool firstScanAfterSid0, ChannelID oldChannelID);

        public static COnPlayTimePmtParserChannelUpdate OnPlayTimePmtParserChannelUpdate;

        public delegate void CPatParserSidListReceive(DeviceID graph, Channel base_channel, Dictionary<int, int> list);

        public static CPatParserSidListReceive OnPatParserSidListReceive;

        public delegate void CReceiveChannelList(List<Channel> p0);

        public static CReceiveChannelList OnPatReceiveScannedChannels;

        public delegate void CNetworkStatusChanged(DeviceID devID, CSignalInfo.ENetworkConnectionStatus netStatus, int buffering, int peers);

        public static CNetworkStatusChanged OnNetworkStatusChanged;

        public delegate void CUpdateSubChannelsUrls(CGraph gr, SubChannelsUrlCollection subChannels);

        public static CUpdateSubChannelsUrls OnUpdateSubChannelsUrls;

        public delegate void CSimpleEvent();

        public static CSimpleEvent OnEngineRestart;

        public static CSimpleEvent OnEngineLostConnection;

        public delegate void CScannerEvent([MarshalAs(UnmanagedType.U1)] bool signal_locked);

        public static CScannerEvent OnAfterScanTransponder;

        public delegate void CRequestPositionerDelay(TimeSpan s);

        public static CRequestPositionerDelay OnRequestPositionerDelay;

        public delegate void CMosaicImageReceive(Mosaic.EResult result, ChannelID ch, Bitmap image);

        public static CMosaicImageReceive OnMosaicImageReceive;

        public static CSimpleGraphEvent OnTimeShiftOverfill;

        public delegate void CSecondScreenChanged(CGraph graph, Rectangle rect);

        public static CSecondScreenChanged OnSecondScreenChanged;

        public delegate void COnChannelInformationFromStream(ChannelTextInfo p0);

        public static COnChannelInformationFromStream OnChannelInformationFromStream;

        public delegate void COnAskAccessAuthentication(DeviceID devID, string s);

        public static COnAskAccessAuthentication OnAskAccessAuthentication;

        public delegate void COnUpdateDynamicUrl(Channel ch, CGraph grID);

        public static COnUpdateDynamicUrl OnUpdateDynamicUrl;

        public delegate void CRequestDownloadClipInPlaceOfRecord(CGraph graph, [MarshalAs(UnmanagedType.U1)] bool closeGraph);

        public static CRequestDownloadClipInPlaceOfRecord OnRequestDownloadClipInPlaceOfRecord;

        public delegate string CRequestXmltvGuide();

        public static CRequestXmltvGuide OnRequestXmltvGuide;

        #endregion

        #region ActionList

        public delegate ArrayList CGetActionListItems();

        public delegate int CExecActionListItem(string s);

        /// <summary>
        /// Stores the sink in a static field; null unregisters it, and ParseCommandLine then runs
        /// nothing.
        /// </summary>
        public static void SetActionListInfo(IActionListInfo al)
        {
            m_pActionListInfo = al;
        }

        public static IActionListInfo GetActionListInfo()
        {
            return m_pActionListInfo;
        }
        #endregion ActionList

        public static void Stop()
        {
            NativeMethods.Engine_Stop();
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public static bool ChangingApplicationState(EApplicationState2 state, [MarshalAs(UnmanagedType.U1)] bool bStoreDeviceListInEngine)
        {
            // The two arguments are passed in the opposite order from this method's, and the state
            // is cast by integer value to the native enum.
            return NativeMethods.Engine_ChangingApplicationState(bStoreDeviceListInEngine, (EApplicationState.EEnum)state);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public static bool SetSubChannel(CGraph graph, string url)
        {
            return false;
        }

        public static unsafe Channel GetCurrentChannel()
        {
            // A null native pointer means there is no current channel and yields null; otherwise
            // the native struct is converted to a Channel.
            TChannelInfoStruct* c = (TChannelInfoStruct*)NativeMethods.Engine_GetCurrentChannel(0);
            if (c == null)
            {
                return null;
            }
            return BaseTypes2Engine.Channel_FromEngine(c);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public static bool Finalization()
        {
            return NativeMethods.Engine_Finalization();
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public static bool IsStarted()
        {
            return NativeMethods.Engine_IsStarted();
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public static unsafe bool TrackPopupMenu(IntPtr wnd, int x, int y)
        {
            HMENU__* m = NativeMethods.Engine_GetPluginsMenu();
            if (m == null)
            {
                return false;
            }
            // Returns false only when the engine has no plugin menu and true otherwise, whatever
            // the popup call returns. The counter marks the popup as an engine window for
            // IsEngineWindowsShow.
            m_ShowWindowCounter++;
            NativeMethods.TrackPopupMenu(m, 64u, x, y, 0, (HWND__*)wnd.ToPointer(), null);
            m_ShowWindowCounter--;
            return true;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public static unsafe bool IsEngineWindowsShow(IntPtr wnd)
        {
            // While an engine call is showing a window, every handle counts as an engine window.
            if (m_ShowWindowCounter > 0)
            {
                return true;
            }
            HWND__* h = (HWND__*)wnd.ToPointer();
            if (h != null)
            {
                // Climbs the parent chain and gives false on reaching the main window or a
                // top-level window that is one of Application.OpenForms; if the chain ends first,
                // it gives true. A button inside an open form climbs to that form and gives false,
                // while a top-level native dialog that is not a form gives true, as does a null
                // handle.
                do
                {
                    if (h == (HWND__*)m_MainWindow.ToPointer())
                    {
                        return false;
                    }
                    if (NativeMethods.GetParent(h) == null)
                    {
                        int i = 0;
                        if (0 < Application.OpenForms.Count)
                        {
                            do
                            {
                                // Reading Handle creates the form's window if it has none yet.
                                IntPtr formHandle = Application.OpenForms[i].Handle;
                                if (formHandle.ToPointer() == h)
                                {
                                    return false;
                                }
                                i++;
                            }
                            while (i < Application.OpenForms.Count);
                        }
                    }
                    h = NativeMethods.GetParent(h);
                }
                while (h != null);
            }
            return true;
        }

        public static unsafe IntPtr SendWmUser(IntPtr wParam, IntPtr lParam)
        {
            // Both pointer-sized values go to the engine unchanged as 64-bit integers under a
            // fixed message number, and the engine's reply comes back as an IntPtr.
            return (IntPtr)(long)NativeMethods.Engine_SendModuleMessage(1024u, (ulong)wParam.ToInt64(), (ulong)lParam.ToInt64());
        }

        public static string VersionAsString(int v, int div)
        {
            // A div of 100 gives two decimal places: 123 becomes "1.23" and 12345 becomes
            // "123.45". Each v - v / 10 * 10 is the last digit.
            if (div == 100)
            {
                int hundreds = v / 100;
                return string.Format("{0}.{1}{2}", hundreds, (v - hundreds * 100) / 10, v - v / 10 * 10);
            }
            // Any other div gives three places: 1234 becomes "1.234" and 1005 becomes "1.005".
            int thousands = v / 1000;
            return string.Format("{0}.{1}{2}{3}", thousands, (v - thousands * 1000) / 100, (v - v / 100 * 100) / 10, v - v / 10 * 10);
        }
    }
}
