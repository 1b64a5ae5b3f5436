/*
 * Declares image identifiers for menu tree entries and a Menu or Tree mode.
 */
namespace Providers.MenuTree
{
    public enum EImages { Div, Device_Disabled, Device_Started, Device_ImpossibleForStart, Device_EnabledButError, LNB, Switch, Positioner, AdditionPositionfForLnb,Empty_Slot }
    public enum EMode { Menu, Tree };
}
