using System.Collections.Generic;
using BaseEngine;
using BaseEngine.DeviceInfo;
using BaseTypes;
using JalmeTec;
using Providers.Devices;

namespace Providers
{
    /// <summary>
    /// The tree of TV sources: creates the enabled sources (network sources from the registry,
    /// DVB tuners from the engine's devices), keeps their settings in the providers' ini and finds
    /// the provider and tuning of a channel.
    /// </summary>
    public class TvSourcesManager
    {
        public static TvSourcesManager _m = new TvSourcesManager();

        List<ProviderType> m_Tuners = new List<ProviderType>();
        DisabledProvidersData m_DisabledData = new DisabledProvidersData();

        static string GetKey(ProviderType pt)
        {
            return string.Format("Source_{0:X8}", pt.GetDeviceID().All);
        }

        static ProvidersConfigFile Ini
        {
            get { return PEMain.st.peConfig; }
        }

        /// <summary>
        /// A source already running is kept; a new one reads its settings, or those it had when
        /// it was switched off.
        /// </summary>
        ProviderType TakeOrCreate(List<ProviderType> old, DeviceIDWT id, NetProviders.CreateProviderTypeHandler create)
        {
            ProviderType pt = old.Find(t => t.GetDeviceID().All == id.m_ID.All);
            if (pt != null)
                return pt;
            pt = create(id);
            string key = GetKey(pt);
            if (Ini.ReadSection(key).Count > 0)
                pt.Load(Ini, key);
            else
            {
                m_DisabledData.TryGetFromSavedData(pt);
                m_DisabledData.RemoveData(pt);
            }
            ProvidersManager._m.g_Log.WriteLine("Source created: " + key + " " + pt.GetCaption());
            return pt;
        }

        public void StartDevicesAndUpdateTuners()
        {
            m_DisabledData.SetConfigPath(PEMain.st.InitParameters.ApplicationDataPath);
            List<ProviderType> old = m_Tuners;
            List<ProviderType> tuners = new List<ProviderType>();

            List<NetProviders.MetaProvider> all = NetProviders.GetAllList();
            List<DeviceIDWT> net = EnabledNetDevicesList.ReadNetDeviceList();
            List<DeviceIDWT> forced = new List<DeviceIDWT>();
            PEMain.st.BackApi.GetForcedDevices(forced);
            foreach (DeviceIDWT f in forced)
            {
                if (!net.Exists(n => n.m_ID.All == f.m_ID.All))
                    net.Add(f);
            }
            foreach (DeviceIDWT id in net)
            {
                NetProviders.MetaProvider meta = NetProviders.CreateMetaProvider(id, all);
                if (meta == null)
                {
                    ProvidersManager._m.g_Log.WriteLine(string.Format("Unknown source {0:X8}", id.m_ID.All));
                    continue;
                }
                meta.m_bEnabled = true;
                ProviderType pt = TakeOrCreate(old, id, d => meta.CreateProviderType());
                pt.DeviceInfo = new DeviceInfoWrapper(meta, true);
                tuners.Add(pt);
            }

            List<DevDllNameID> names = new List<DevDllNameID>();
            foreach (DeviceInfo d in EnabledOtherDevicesList.ReadOtherDeviceList(true, false))
                names.Add(d.m_DllNameID);
            PEMain.st.BackApi.StartNotNetworkDevices(names);
            foreach (DeviceInfo d in PEMain.st.BackApi.GetNotNetworkDeviceList(true))
            {
                ProviderType pt = TakeOrCreate(old, d.m_ID, id => new DvbTunerProviderType(id));
                pt.DeviceInfo = new DeviceInfoWrapper(d);
                tuners.Add(pt);
            }

            foreach (ProviderType pt in old)
            {
                if (!tuners.Contains(pt))
                {
                    m_DisabledData.DisableProviderType(pt);
                    ProvidersManager._m.g_Log.WriteLine("Source switched off: " + GetKey(pt));
                }
            }
            m_Tuners = tuners;

            List<Provider> providers = new List<Provider>();
            foreach (ProviderType pt in tuners)
                pt.GetProviders(providers, EGetProvidersType.Enabled);
            foreach (Provider p in providers)
                p.UpdateProviderParamsFromTree();
            ProvidersManager._m.SetProviders(providers);
        }

        /// <summary>
        /// On the program's start: the sources that want it, and those whose update interval has
        /// passed, queue their update tasks.
        /// </summary>
        public void StartupInitSettingsAndUpdateProvidersIfNeed_FromStartApplication(ProvidersEngine.MyDialogOwner owner)
        {
            List<Provider> updated = new List<Provider>();
            foreach (ProviderType pt in m_Tuners)
                pt.StartupInitSettingsAndUpdateProvidersIfNeed(updated);
            List<Task> tasks = new List<Task>();
            UpdateProviderRequestParams p = new UpdateProviderRequestParams(tasks, Task.EForceMode.None);
            foreach (Provider prov in ProvidersManager._m.GetProviders())
            {
                if (updated.Contains(prov) || prov.CheckUpdateInterval(p, ""))
                    prov.GetTaskListForProviderUpdate(p);
            }
            TaskManager._m.AddTasks(tasks);
        }

        /// <summary>
        /// The tunings that reach the channel: the provider's, and in dual-tuner mode those of the
        /// other tuners at the same satellite position.
        /// </summary>
        public List<ProviderParams> FindSameDiseqTreeItems(Provider prov, ChannelID id, bool dual)
        {
            List<ProviderParams> res = new List<ProviderParams>();
            if (prov == null)
                return res;
            prov.UpdateProviderParamsFromTree();
            res.Add(prov.ProviderParams);
            SatelliteTunerProvider sat = prov as SatelliteTunerProvider;
            if (dual && sat != null)
            {
                foreach (Provider p in ProvidersManager._m.GetProviders())
                {
                    SatelliteTunerProvider other = p as SatelliteTunerProvider;
                    if (other != null && other != sat && other.GetChannelPosition() == sat.GetChannelPosition())
                    {
                        other.UpdateProviderParamsFromTree();
                        res.Add(other.ProviderParams);
                    }
                }
            }
            return res;
        }

        /// <summary>
        /// The provider of the channel's device; for a satellite tuner the one of the channel's
        /// position. Unless only tuning providers are asked for, a network source of the same kind
        /// will do.
        /// </summary>
        public Provider FlexyFindProviderForChannelID(ChannelID id, ETunerTypes type, TvSourceItem.EObjectFindMode mode)
        {
            foreach (Provider p in ProvidersManager._m.GetProviders())
            {
                if (p.GetDeviceID().All != id.m_DevID.All)
                    continue;
                SatelliteTunerProvider sat = p as SatelliteTunerProvider;
                if (sat == null || type != ETunerTypes.DVB_S || sat.GetChannelPosition() == id.Position)
                    return p;
            }
            if (mode == TvSourceItem.EObjectFindMode.SupportTunings)
                return null;
            return ProvidersManager._m.FindProviderForDeviceID(id.m_DevID);
        }

        /// <summary>
        /// Writes the settings of every source into the providers' ini.
        /// </summary>
        public void SaveTree()
        {
            foreach (ProviderType pt in m_Tuners)
                pt.Save(Ini, GetKey(pt));
            Ini.Save();
        }

        /// <summary>
        /// When the engine stops: the settings are saved and the sources dropped; the next start
        /// creates them again from the settings.
        /// </summary>
        internal void Done()
        {
            SaveTree();
            m_Tuners = new List<ProviderType>();
            m_DisabledData = new DisabledProvidersData();
            ProvidersManager._m.SetProviders(new List<Provider>());
        }
    }
}
