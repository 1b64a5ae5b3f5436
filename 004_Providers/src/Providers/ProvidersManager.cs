using System.Collections.Generic;
using BaseTypes;

namespace Providers
{
    /// <summary>
    /// The providers of all the running sources.
    /// </summary>
    public class ProvidersManager
    {
        public static ProvidersManager _m = new ProvidersManager();

        public Tools.LogFile g_Log = new Tools.LogFile(null, null, false);

        List<Provider> m_Providers = new List<Provider>();

        internal void SetProviders(List<Provider> list)
        {
            lock (this)
                m_Providers = list;
        }

        public List<Provider> GetProviders()
        {
            lock (this)
                return new List<Provider>(m_Providers);
        }

        /// <summary>
        /// The provider of exactly this device.
        /// </summary>
        public Provider StrictFindProviderForDeviceID(DeviceID id)
        {
            foreach (Provider p in GetProviders())
            {
                if (p.GetDeviceID().All == id.All)
                    return p;
            }
            return null;
        }

        /// <summary>
        /// The provider of this device, or for a network device one of the same kind.
        /// </summary>
        public Provider FindProviderForDeviceID(DeviceID id)
        {
            Provider res = StrictFindProviderForDeviceID(id);
            if (res != null || !id.IsNetDevice)
                return res;
            foreach (Provider p in GetProviders())
            {
                if (p.GetDeviceID().IsNetDevice && p.GetDeviceID().IsSameNetBase(id))
                    return p;
            }
            return null;
        }
    }
}
