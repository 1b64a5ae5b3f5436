/*
 * Takes a snapshot of the graphs the engine has open: which one is current, the main display
 * rectangle, the maximum graph count, and for each graph its ID and the channel it shows.
 */
using System.Drawing;
using BaseTypes;

namespace ProgDvbEngine
{
    public class CGraphDescriptionList
    {
        public CGraph m_CurrentGraph;
        public Rectangle m_MainDisplay;
        public CGraphDescription[] m_List;
        public int m_MaxGraphsCount;

        /// <summary>
        /// Null when the engine gives no list.
        /// </summary>
        public static CGraphDescriptionList Get()
        {
            unsafe
            {
                // More graphs than any engine opens at once.
                TGraphDescription* list = stackalloc TGraphDescription[64];
                // The native call gets the buffer and its capacity through this struct and reports
                // back in m_Count how many entries it filled.
                TEnumGraphDesctiptions e = new TEnumGraphDesctiptions();
                e.m_ListSize = 64;
                e.m_pList = list;
                if (!NativeMethods.VideoWindow_EnumGraphs(&e))
                {
                    return null;
                }
                CGraphDescriptionList r = new CGraphDescriptionList();
                r.m_CurrentGraph = new CGraph(e.m_CurrentGraph);
                // Converts native edges to location and size: left 10, top 20, right 730, bottom
                // 596 gives a 720×576 rectangle at (10, 20).
                r.m_MainDisplay = Rectangle.FromLTRB(e.m_MainDisplay.left, e.m_MainDisplay.top, e.m_MainDisplay.right, e.m_MainDisplay.bottom);
                r.m_MaxGraphsCount = e.m_MaxGraphsCount;
                r.m_List = new CGraphDescription[e.m_Count];
                for (int i = 0; i < e.m_Count; i++)
                {
                    // Each ChannelID is rebuilt from three separate native fields: device ID, SID
                    // and transponder ID.
                    r.m_List[i] = new CGraphDescription();
                    r.m_List[i].m_ID = new CGraph(list[i].m_GraphID);
                    r.m_List[i].m_ChannelID = new ChannelID();
                    r.m_List[i].m_ChannelID.m_DevID.All = list[i].m_ChannelDevID;
                    r.m_List[i].m_ChannelID.m_SID = list[i].m_ChannelSID;
                    r.m_List[i].m_ChannelID.m_TransponderID = list[i].m_ChannelTransponderID;
                }
                return r;
            }
        }
    }
}
