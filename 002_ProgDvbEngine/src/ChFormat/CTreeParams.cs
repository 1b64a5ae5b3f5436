/*
 * Pairs a tree-parameter object, created on construction, with a node array left null until
 * assigned.
 */
using BaseTypes;

namespace ChFormat
{
    public class CTreeParams
    {
        public BaseTypes.ChannelsTreeFormat.TreeParams m_Tree;
        public BaseTypes.ChannelsTreeFormat.TreeNode[] m_Nodes;
        public CTreeParams() 
        {
            m_Tree = new BaseTypes.ChannelsTreeFormat.TreeParams();
        }
    }
}
