/*
 * Models a tree of sub-channel links. Each SubChannelUrl carries display, capability and media
 * fields plus a depth level, and the collection holds the top-level list and a current selection.
 * MakeTree turns a flat list in display order into nested child lists by m_Level, moving deeper
 * nodes under the node before them and setting their m_Owner. IsMoreOneItemPressent answers
 * whether more than one choice exists at the top or anywhere along a chain of single children.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

using BaseTypes;

namespace ProgDvbEngine
{
    //----------------------------------------------------------------------
    public class SubChannelUrl
    {
        public Byte m_ID;
        public int m_GuiTag;
       
        public string m_Caption;
        public string m_Url;
        public BaseTypes.AdditionLink m_AdditionLink;

        public bool m_IsSupportedForPlayback;
        public bool m_IsRecordPossible;
        public bool m_IsDownloadPossible;
        
        
        public bool m_Is3D;
        public bool m_IsRadio;
        
        public int m_BitrateBPS;
        public int m_VideoWidth;
        public int m_VideoHeight;
		
		

        public EBandwidthAlias m_BandwidthAlias;
      
		
        public string m_TransportFormat;
       
		
        public string m_RecordExt;

        /// <summary>
        /// Depth read by MakeTree; only the comparison with neighbours matters, so a jump from 0 to
        /// 2 still nests the deeper node directly under the one before it.
        /// </summary>
        public int m_Level;
        
        public ESubChannelUrlLinkType m_LinkType;
        /// <summary>
        /// Null for leaves, because MakeTree creates the list only when the next node is deeper.
        /// </summary>
        public List<SubChannelUrl> m_Childs;
        /// <summary>
        /// Set by MakeTree to the node whose child list holds this one; top-level nodes keep null.
        /// </summary>
        public SubChannelUrl m_Owner;
    }
    //----------------------------------------------------------------------
    public class SubChannelsUrlCollection
    {
        /// <summary>
        /// m_M3uUrl is left null.
        /// </summary>
        public SubChannelsUrlCollection()
        {
            m_Current = null;
            m_SubChannels = new List<SubChannelUrl>();
        }
        //-------------------------------------------
        public List<SubChannelUrl> m_SubChannels;
        public SubChannelUrl m_Current;
        public string m_M3uUrl;
        //-------------------------------------------
        [return: MarshalAs(UnmanagedType.U1)]
        public bool IsMoreOneItemPressent()
        {
            // Two or more top-level nodes already give more than one choice.
            if (m_SubChannels.Count > 1)
                return true;
            if (m_SubChannels.Count == 0)
                return false;
           // Example: a single top node A with A→[B]→[C, D] returns true; A→[B]→[] or a chain
           // ending in a null child list returns false.
           return IsMoreOneItemPressent(m_SubChannels[0]);
        }
        [return: MarshalAs(UnmanagedType.U1)]
        private bool IsMoreOneItemPressent(SubChannelUrl c)
        {
            if (c.m_Childs != null)
            {
                for (; ; )
                {
                    if (c.m_Childs.Count == 0)
                        break;
                    if (c.m_Childs.Count > 1)
                        return true;
                    c = c.m_Childs[0];

                    if (c.m_Childs == null)
                        break;
                };
            }
            return false;
        }
        //-------------------------------------------
        static void MakeTree(List<SubChannelUrl> nodes)
        {
            // Stops at Count-1 because each pass compares a node with the one after it; the bound
            // is read again each pass since removals shorten the list.
            for (int i = 0; i < nodes.Count - 1; ++i)
            {
                int level = nodes[i].m_Level;
                if (level < nodes[i + 1].m_Level)
                {
                    nodes[i].m_Childs = new List<SubChannelUrl>();
                    // j never advances: RemoveAt shifts the next node into slot j, so the loop
                    // keeps taking the node right after i until it meets one at the same or a
                    // shallower level, or the list runs out.
                    for (int j = i + 1; (i + 1 < nodes.Count) && (nodes[j].m_Level > level); )
                    {
                        nodes[i].m_Childs.Add(nodes[j]);
                        nodes[j].m_Owner = nodes[i];
                        nodes.RemoveAt(j);
                        if (j >= nodes.Count)
                            break;
                    };
                    // Recursion nests the moved run the same way. Example with levels A0 B1 C2 D1
                    // E0: B, C and D move under A, leaving [A, E]; then C moves under B, giving
                    // A{B{C}, D}, E.
                    MakeTree(nodes[i].m_Childs);
                }
            }
        }
    }

};
