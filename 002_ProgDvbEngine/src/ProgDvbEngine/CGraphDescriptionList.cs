using System.Drawing;

namespace ProgDvbEngine
{
    /// <summary>
    /// Graphs currently open, together with the main display rectangle and the graph limit.
    /// </summary>
    public class CGraphDescriptionList
    {
        public CGraph m_CurrentGraph;
        public Rectangle m_MainDisplay;
        public CGraphDescription[] m_List;
        public int m_MaxGraphsCount;
    }
}
