/*
 * Enumerates three channel-update modes; the enum carries no behavior or explicit numeric values.
 */
namespace ChList
{
    public enum EUpdateChannelsMode { UpdateDialog, UpdateWithoutDialog, OnlyAddNew }
}
