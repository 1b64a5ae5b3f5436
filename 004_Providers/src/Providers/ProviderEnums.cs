using System;

namespace Providers
{
    /// <summary>
    /// What a provider's channels support.
    /// </summary>
    [Flags]
    public enum AvailableFunctions
    {
        None = 0,
        Mosaic = 1 << 0,
        DvbScan = 1 << 1,
        Teletext = 1 << 2,
        Transponders = 1 << 3,
        PossibleChannelNumberFromSID = 1 << 4,
        Plugins = 1 << 5,
        Subtitles = 1 << 6,
        TsDemux = 1 << 7,
        Modules = 1 << 8,
        Guide = 1 << 9,
        SubChannels = 1 << 10,
    }

    public enum EChannelPropertesDlgType { DvbChannel, InternetTV }

    [Flags]
    public enum EGetProvidersType
    {
        Enabled = 1,
        /// <summary>
        /// The providers that are switched off too.
        /// </summary>
        Disabled = 2,
        All = Enabled | Disabled,
    }

    /// <summary>
    /// A provider whose channel list comes from an address the user gave.
    /// </summary>
    public interface IAutoUpdateInterface
    {
        string IAutoUpdateInterface_GetChannelListUrlAsUserEnter();
    }
}
