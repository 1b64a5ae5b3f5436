/*
 * Item is a plain menu-tree node holding text, image, tooltip, tag and child nodes;
 * GroupProvidersItemTag is a tag that is itself a list of providers.
 */
using System.Collections.Generic;

namespace Providers.MenuTree
{
    public class Item
    {
        public string Text;
        public EImages ImageIndex = EImages.Empty_Slot;
        public string ToolTipText = "";
        public IItemTag Tag;
        public List<Item> Nodes = new List<Item>();
    }

    public class GroupProvidersItemTag : List<Provider>, IItemTag
    {
        public GroupProvidersItemTag()
            : base()
        {
        }
    }
}
