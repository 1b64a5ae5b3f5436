/*
 * Groups the Torrent TV providers under one device type. The constructor creates one provider and
 * then applies defaults, and the enabled flag decides whether GetProviders returns that provider.
 * The buffering setting is stored in each provider's parameters, not in this object, so Save and
 * Load pass it through the property. At startup, every provider is queued for update the first
 * time the device loads, if the root channel list does not yet contain it.
 */
using BaseTypes;
using BaseTypes.ChannelsTreeFormat;
using ChList;
using Providers.Devices;
using Providers.TorrentTV;
using ProvidersEngine;
using System.Collections.Generic;

namespace Providers
{
    public class TorrentTVProviderType : ProviderType
    {
        /// <summary>
        /// The getter reads only the first provider, so the list must not be empty; the constructor
        /// guarantees this. The setter writes the value to each provider.
        /// </summary>
        public int m_BufferingInMs
        {
            get { return m_Lists[0].ProviderParams.m_BufferingInMs; }
            set
            {
                foreach (var p in m_Lists)
                {
                    p.ProviderParams.m_BufferingInMs = value;
                }
            }
        }
        List<TorrentTVProvider> m_Lists = new List<TorrentTVProvider>();
        public bool m_bTorrent_Tv_ru = true;

        public TorrentTVProviderType()
            : base(VirtualDevID.g_BaseTorrentTVDeviceID)
        {
            m_Lists.Add(new TorrentTV.TorrentTVProvider_torrent_tv(this));
            // This must come after the Add, because the buffering setter only loops over existing
            // providers; on an empty list the 10 000 ms default would be lost.
            SetDefault();
        }

        public override bool IsNeedSubItemsInTree() { return false; }

        /// <summary>
        /// The type argument is ignored. When the flag is false the result is an empty list.
        /// </summary>
        public override List<Provider> GetProviders(EGetProvidersType type)
        {
            List<Provider> rez = new List<Provider>();

            if (m_bTorrent_Tv_ru)
            {
                rez.Add(m_Lists[0]);
            }

            return rez;
        }

        public override void StartupInitSettingsAndUpdateProvidersIfNeed(List<Provider> UpdatedProviders)
        {
            bool bneed = false;

            // Update is needed only if both checks hold: this is the first load of the device, and
            // the root channel list has no channels for it.
            if (EnabledNetDevicesList.IsFirstDeviceLoad(VirtualDevID.g_BaseTorrentTVDeviceID.m_ID, true))
                if (!InfoFunctions.IsDevicePressent(VirtualDevID.g_BaseTorrentTVDeviceID.m_ID, ChannelList._m.GetSubChannelListProc(ESubListType.Root, null, null)))
                    bneed = true;

            if (bneed)
                UpdatedProviders.AddRange(m_Lists.ToArray());
        }

        public override string GetCaption()
        {
            return "Torrent TV";
        }

        internal override void Save(ProvidersConfigFile ini, string key)
        {
            base.Save(ini, key);
            ini.WriteBool(key, "List1Enabled", m_bTorrent_Tv_ru);
            ini.WriteInt(key, "BufferingInMS", m_BufferingInMs);
        }

        void SetDefault()
        {
            m_bTorrent_Tv_ru = true;
            m_BufferingInMs = 10 * 1000;

        }

        internal override void Load(ProvidersConfigFile ini, string key)
        {
            base.Load(ini, key);
            m_bTorrent_Tv_ru = ini.ReadBool(key, "List1Enabled", m_bTorrent_Tv_ru);
            // Each read falls back to the value currently held, which is the constructor default
            // unless something changed it.
            m_BufferingInMs = ini.ReadInt(key, "BufferingInMS", m_BufferingInMs);
        }
    }
}
