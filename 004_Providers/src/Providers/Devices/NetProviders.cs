/*
 * Registers the kinds of network source the program can create, each as a MetaProvider that pairs
 * a base device ID and caption with a factory for its ProviderType. GetAllList gathers the
 * built-in entries plus any the host's BackApi adds. CreateMetaProvider matches a saved device ID
 * against such a list and returns a copy that carries the saved ID, so the factory builds the type
 * for that instance. IsMultiInstanceDevice asks whether an ID belongs to a multi-instance kind.
 */
using System.Collections.Generic;
using BaseTypes;

namespace Providers.Devices
{
    /// <summary>
    /// The registry of the network sources the program can create. A multi-instance source (a
    /// list) is added under a new device ID each time (VirtualDevID.GetUniqDeviceID): the SubID
    /// keeps the kind, so an instance finds its entry by IsSameNetBase.
    /// </summary>
    public static class NetProviders
    {
        public delegate ProviderType CreateProviderTypeHandler(DeviceIDWT id);

        public class MetaProvider
        {
            public DeviceIDWT m_BaseDeviceID;
            public string Caption;
            public bool m_bEnabled;
            /// <summary>
            /// A multi-instance entry is matched by net base rather than by exact ID in
            /// CreateMetaProvider and IsMultiInstanceDevice.
            /// </summary>
            bool m_bMultiInstance;
            /// <summary>
            /// Called with m_BaseDeviceID; the single-instance creators below ignore the argument.
            /// </summary>
            CreateProviderTypeHandler m_Creator;

            public MetaProvider(DeviceIDWT id, string caption, bool multiInstance, CreateProviderTypeHandler creator)
            {
                m_BaseDeviceID = id;
                Caption = caption;
                m_bMultiInstance = multiInstance;
                m_Creator = creator;
            }

            /// <summary>
            /// Copies every field, m_bEnabled included, so a copy behaves like its source until the
            /// caller changes it.
            /// </summary>
            public MetaProvider(MetaProvider sr)
            {
                m_BaseDeviceID = sr.m_BaseDeviceID;
                Caption = sr.Caption;
                m_bEnabled = sr.m_bEnabled;
                m_bMultiInstance = sr.m_bMultiInstance;
                m_Creator = sr.m_Creator;
            }

            public bool IsMultiInstance()
            {
                return m_bMultiInstance;
            }

            public ProviderType CreateProviderType()
            {
                // In a copy from CreateMetaProvider, m_BaseDeviceID is the saved instance ID, so
                // the new type gets that ID.
                return m_Creator(m_BaseDeviceID);
            }
        }

        /// <summary>
        /// Builds a base ID from a kind number and a tuner type with 0 as the first part; the
        /// distinct kinds 0x10 to 0x1C keep the entries apart.
        /// </summary>
        static DeviceIDWT NetID(ushort kind, ETunerTypes type)
        {
            return new DeviceIDWT(0, kind, type);
        }

        /// <summary>
        /// Entries marked true are multi-instance, and their creator passes the instance's own ID
        /// to the type; the entries marked false further down create their type without it.
        /// </summary>
        public static MetaProvider g_Iptv = new MetaProvider(NetID(0x10, ETunerTypes.IPTV), "IPTV list", true, id => new IptvProviderType(id));
        public static MetaProvider g_CustomList = new MetaProvider(NetID(0x11, ETunerTypes.IPTV), "Channel list", true, id => new CustomListProviderType(id));
        public static MetaProvider g_DvbOverIP = new MetaProvider(NetID(0x12, ETunerTypes.IPTV), "DVB over IP", true, id => new DvbOverIPProviderType(id));
        public static MetaProvider g_BlindSearch = new MetaProvider(NetID(0x13, ETunerTypes.IPTV), "IPTV blind search", true, id => new BlindSearchIPTVProviderType(id));
        public static MetaProvider g_EdemTv = new MetaProvider(NetID(0x14, ETunerTypes.IPTV), "Edem TV", true, id => new EdemTvProviderType(id));
        public static MetaProvider g_GenUrlPT = new MetaProvider(NetID(0x15, ETunerTypes.IPTV), "Portugal IPTV", true, id => new GenUrlIptvProviderTypePT(id));
        public static MetaProvider g_GenUrlSmash = new MetaProvider(NetID(0x16, ETunerTypes.IPTV), "Smash IPTV", true, id => new GenUrlIptvProviderTypeSmash(id));
        public static MetaProvider g_SatIp = new MetaProvider(NetID(0x17, ETunerTypes.DVB_S), "SAT>IP", true, id => new SatIpProviderType(id));
        /// <summary>
        /// These two take fixed IDs from VirtualDevID rather than from NetID.
        /// </summary>
        public static MetaProvider g_CydanorTv = new MetaProvider(VirtualDevID.g_CydanorTvDeviceID, "Cydanor TV", false, id => new CydanorTvProviderType());
        public static MetaProvider g_RodinaTv = new MetaProvider(VirtualDevID.g_RodinaTvDeviceID, "Rodina TV", false, id => new RodinaTvProviderType());
        public static MetaProvider g_SyneNia = new MetaProvider(NetID(0x18, ETunerTypes.IPTV), "SyneNia", false, id => new SyneNiaProviderType());
        public static MetaProvider g_RodnoeTV = new MetaProvider(NetID(0x19, ETunerTypes.IPTV), "Rodnoe TV", false, id => new RodnoeTVProviderType());
        public static MetaProvider g_NascheTV = new MetaProvider(NetID(0x1A, ETunerTypes.IPTV), "Nasche TV", false, id => new NascheTVProviderType());
        public static MetaProvider g_OttClub = new MetaProvider(NetID(0x1B, ETunerTypes.IPTV), "OttClub", false, id => new OttClubProviderType());
        public static MetaProvider g_ShuraTV = new MetaProvider(NetID(0x1C, ETunerTypes.IPTV), "ShuraTV", false, id => new ShuraTVProviderType());

        /// <summary>
        /// Every registered source, and those the program adds.
        /// </summary>
        public static List<MetaProvider> GetAllList()
        {
            // A new list is built on every call, so entries added by BackApi do not pile up across
            // calls.
            List<MetaProvider> list = new List<MetaProvider>()
            {
                g_Iptv, g_CustomList, g_DvbOverIP, g_BlindSearch, g_EdemTv, g_GenUrlPT, g_GenUrlSmash, g_SatIp,
                g_CydanorTv, g_RodinaTv, g_SyneNia, g_RodnoeTV, g_NascheTV, g_OttClub, g_ShuraTV,
            };
            if (PEMain.st.BackApi != null)
                PEMain.st.BackApi.AddCustomMetaProviders(list);
            return list;
        }

        /// <summary>
        /// The entry of a saved source, under the saved ID; null for an unknown one.
        /// </summary>
        public static MetaProvider CreateMetaProvider(DeviceIDWT saved, List<MetaProvider> all)
        {
            foreach (MetaProvider m in all)
            {
                // A multi-instance entry matches any ID with the same net base, and a
                // single-instance entry needs Compare to return 0; in both cases the tuner type
                // must match as well.
                bool same = m.IsMultiInstance() ? saved.m_ID.IsSameNetBase(m.m_BaseDeviceID.m_ID) : saved.m_ID.Compare(m.m_BaseDeviceID.m_ID) == 0;
                if (same && saved.m_TunerType == m.m_BaseDeviceID.m_TunerType)
                {
                    // The shared static entry is copied before the saved ID is set, so the
                    // registry keeps its base ID.
                    MetaProvider res = new MetaProvider(m);
                    res.m_BaseDeviceID = saved;
                    return res;
                }
            }
            // The first match in list order wins; an ID that no entry matches gives null.
            return null;
        }

        public static bool IsMultiInstanceDevice(DeviceID id)
        {
            // Builds the full list, BackApi entries included, on every call.
            return GetAllList().Exists(m => m.IsMultiInstance() && id.IsSameNetBase(m.m_BaseDeviceID.m_ID));
        }
    }
}
