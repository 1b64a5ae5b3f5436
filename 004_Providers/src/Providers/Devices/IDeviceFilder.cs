/*
 * Declares a device filter that judges single device IDs and may supply its own device list or
 * null.
 */
using System.Collections.Generic;

namespace Providers.Devices
{
    /// <summary>
    /// Interface for devices filter.
    /// </summary>
    public interface IDeviceFilder
    {
        bool IDeviceFilder_IsGood(BaseTypes.DeviceID devID);

        List<BaseTypes.DeviceIDWT> IDeviceFilder_GetCustomDeviceListOrNull();
        
    }
}
