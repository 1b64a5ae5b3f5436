namespace Providers.MenuTree
{
    /// <summary>
    /// Marks what a menu or tree node stands for: a provider, a sources-tree item or a group.
    /// </summary>
    public interface IItemTag
    {
    }
}
