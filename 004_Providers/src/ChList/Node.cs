using BaseTypes;

namespace ChList
{
  /// <summary>
  /// One node of a channel tree: a channel, or a folder of nodes.
  /// </summary>
  public class Node
  {
    public enum EType { Channel, Folder }

    public EType Type;
    public Channel Channel;
    public string Caption;
    public NodesCollection Nodes;
    public NodesCollection ParentNodes;
    /// <summary>
    /// What the node was made from (a channel of the list, a file...).
    /// </summary>
    public object Source;

    public Node(Channel ch, object src)
    {
      Type = EType.Channel;
      Channel = ch;
      Caption = ch.m_Caption;
      Source = src;
    }

    public Node(string folderCaption)
    {
      Type = EType.Folder;
      Caption = folderCaption;
      Nodes = new NodesCollection();
      Nodes.Parent = this;
    }
  }
}
