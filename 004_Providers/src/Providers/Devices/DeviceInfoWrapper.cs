/*
 * Builds one editable list of devices that mixes network providers with other tuner devices, and
 * saves an edited list back. GetDeviceList wraps each MetaProvider from GetMetaProvidersList with
 * NetMetaProvider set, then appends the stored other devices, leaving out those whose DllNameID is
 * "netclient". Set splits the enabled wrappers by IsNetProvider, saves network entries as IDs and
 * the rest as DeviceInfo records, and then asks TvSourcesManager to restart devices and update
 * tuners.
 */
using System;
using System.Collections.Generic;
using BaseEngine.DeviceInfo;
using BaseTypes;

namespace Providers.Devices
{
  public class DeviceInfoWrapper
  {
    public DeviceIDWT m_ID;
    private string m_Name;
    public DevDllNameID m_DllNameID;
    public EState m_State;
    public Info m_Info;
    public NetProviders.MetaProvider NetMetaProvider;

    public string Name
    {
      get
      {
        // A network provider's current Caption takes precedence over the name captured at
        // construction.
        if(NetMetaProvider == null)
          return m_Name;
        return NetMetaProvider.Caption;
      }
    }

    public bool IsNetProvider
    {
      get { return NetMetaProvider != null; }
    }

    public bool IsNetworkTunerType
    {
      get
      {
        return m_ID.m_TunerType == ETunerTypes.IPTV ||
          m_ID.m_TunerType == ETunerTypes.OnlineTV;
      }
    }

    public bool IsMultiInstance
    {
      get { return NetProviders.IsMultiInstanceDevice(m_ID.m_ID); }
    }

    /// <summary>
    /// Both running and enabled-but-failing states count as enabled, but the setter writes only
    /// Started or None, so setting true on an EnabledButError device turns it into Started.
    /// </summary>
    public bool Enabled
    {
      get { return m_State == EState.EnabledButError || m_State == EState.Started; }
      set
      {
        m_State = value ? EState.Started : EState.None;
      }
    }

    public DeviceInfoWrapper(DeviceInfo info)
    {
      m_ID = info.m_ID;
      m_Name = info.m_Name2;
      m_DllNameID = info.m_DllNameID;
      m_State = info.m_State;
      m_Info = new Info();
      m_Info.m_Version = info.m_Version;
      m_Info.m_ApiVersion = info.m_ApiVersion;
      m_Info.m_Caps = info.m_Caps;
      NetMetaProvider = null;
    }

    public DeviceInfoWrapper(DeviceInfoWrapper info)
    {
      m_ID = info.m_ID;
      m_Name = info.m_Name;
      m_DllNameID = info.m_DllNameID;
      m_State = info.m_State;
      if(info.m_Info != null)
      {
        m_Info = new Info();
        m_Info.m_Version = info.m_Info.m_Version;
        m_Info.m_ApiVersion = info.m_Info.m_ApiVersion;
        m_Info.m_Caps = info.m_Info.m_Caps;
      }
      else
        m_Info = null;
      NetMetaProvider = info.NetMetaProvider;
    }

    /// <summary>
    /// Network entries get a fixed "netclient" DLL name, version 100, API version 300 and Network
    /// caps. With isNetProvider false, NetMetaProvider stays null, so IsNetProvider is false and
    /// Set would store the wrapper through GetDeviceInfo rather than as a network ID.
    /// </summary>
    public DeviceInfoWrapper(NetProviders.MetaProvider prov, bool isNetProvider)
    {
      m_ID = prov.m_BaseDeviceID;
      m_Name = prov.Caption;
      m_DllNameID = new DevDllNameID();
      m_DllNameID.DllNameID = "netclient";
      m_DllNameID.SubID = prov.m_BaseDeviceID.m_ID.SubID;
      m_State = prov.m_bEnabled ? EState.Started : EState.None;
      m_Info = new Info();
      m_Info.m_Version = 100;
      m_Info.m_ApiVersion = 300;
      m_Info.m_Caps = ECaps.Network;
      NetMetaProvider = isNetProvider ? prov : null;
    }

    /// <summary>
    /// Reads m_Info without a null check; the copy constructor leaves m_Info null when its source
    /// had none.
    /// </summary>
    public DeviceInfo GetDeviceInfo()
    {
      return new DeviceInfo(m_ID)
      {
        m_Name2 = m_Name,
          m_DllNameID = m_DllNameID,
          m_Version = m_Info.m_Version,
          m_State = m_State,
          m_ApiVersion = m_Info.m_ApiVersion,
          m_Caps = m_Info.m_Caps,
      };
    }

    /// <summary>
    /// Enabled providers come first, built from the saved network list, and sources that
    /// CreateMetaProvider cannot build are dropped. Unless OnlyStarted is asked for, each enabled
    /// source removes its first matching provider from a copy of all providers, and the providers
    /// left over are appended with m_bEnabled false.
    /// </summary>
    private static List<NetProviders.MetaProvider> GetMetaProvidersList(EGetParams param)
    {
      var srcs = EnabledNetDevicesList.ReadNetDeviceList();
      var res = new List<NetProviders.MetaProvider>();
      var allProviders = NetProviders.GetAllList();
      var disabled = new List<NetProviders.MetaProvider>();
      disabled.AddRange(allProviders);

      foreach(var src in srcs)
      {
        var nProv = NetProviders.CreateMetaProvider(src, allProviders);
        if(nProv != null)
        {
          nProv.m_bEnabled = true;
          res.Add(nProv);

          if(param != EGetParams.OnlyStarted)
          {
            // Only StartedAndDisabled lets a multi-instance provider match any provider that
            // shares its network base. In every other case, StartedAndDisabledAndMulti included,
            // only an exact ID match removes a provider, so other instances still appear as
            // disabled.
            var multiInst = nProv.IsMultiInstance() && param == EGetParams.StartedAndDisabled;
            NetProviders.MetaProvider existsInst = null;
            foreach(var cmp in disabled)
            {
              var condition = multiInst ? src.m_ID.IsSameNetBase(cmp.m_BaseDeviceID.m_ID) :
                                          src.m_ID.Compare(cmp.m_BaseDeviceID.m_ID) == 0;

              if(condition)
              {
                existsInst = cmp;
                break;
              }
            }
            if(existsInst != null)
              disabled.Remove(existsInst);
          }
        }
      }
      if(param != EGetParams.OnlyStarted)
      {
        foreach(var dis in disabled)
        {
          var add = new NetProviders.MetaProvider(dis);
          add.m_bEnabled = false;
          res.Add(add);
        }
      }
      return res;
    }

    public static List<DeviceInfoWrapper> GetDeviceList(EGetParams param, bool forUI)
    {
      List<DeviceInfo> enabled = EnabledOtherDevicesList.ReadOtherDeviceList(param == EGetParams.OnlyStarted, forUI);
      var res = new List<DeviceInfoWrapper>();
      foreach(var prov in GetMetaProvidersList(param))
      {
        if(param != EGetParams.OnlyStarted || prov.m_bEnabled)
          res.Add(new DeviceInfoWrapper(prov, true));
      }

      foreach(var ena in enabled)
      {
        // Network devices come only from the provider list above, so a "netclient" record from the
        // other-device list is skipped rather than listed a second time.
        if(ena.m_DllNameID.DllNameID != "netclient")
        {
          res.Add(new DeviceInfoWrapper(ena));
        }
      }
      return res;
    }

    public static void Set(List<DeviceInfoWrapper> list)
    {
      var enabled = new List<DeviceInfo>();
      var netEnabled = new List<DeviceIDWT>();
      foreach(var w in list)
      {
        if(w.Enabled)
        {
          if(!w.IsNetProvider)
            enabled.Add(w.GetDeviceInfo());
          else
            netEnabled.Add(w.m_ID);
        }
      }
      // Both lists are saved before the restart; any exception from the restart is caught and
      // ignored, and the saved lists stay as written.
      EnabledNetDevicesList.SaveNetDeviceList(netEnabled);
      EnabledOtherDevicesList.SaveEnabledDeviceList(enabled);
      try
      {
        TvSourcesManager._m.StartDevicesAndUpdateTuners();
      }
      catch
      {
      }
    }

    /// <summary>
    /// Any tuner type not listed yields an empty string.
    /// </summary>
    public static String GetDeviceTypeCaption(ETunerTypes type)
    {
      switch(type)
      {
        case ETunerTypes.AnalogTV: return "Analog TV";
        case ETunerTypes.ATSC: return "ATSC";
        case ETunerTypes.DVB_C: return "DVB-C";
        case ETunerTypes.DVB_S: return "DVB-S";
        case ETunerTypes.DVB_T: return "DVB-T";
        case ETunerTypes.IPTV: return "IPTV";
        case ETunerTypes.ISDB_T: return "ISDB-T";
        case ETunerTypes.MPEG2: return "MPEG2";
        case ETunerTypes.OnlineTV: return "OnlineTV";
      }
      return "";
    }

    /// <summary>
    /// GetMetaProvidersList returns only enabled providers for OnlyStarted and adds disabled
    /// providers for the other two values, which differ only in how multi-instance providers are
    /// matched.
    /// </summary>
    public enum EGetParams
    {
      OnlyStarted,
      StartedAndDisabled,
      StartedAndDisabledAndMulti,
    }

    public class Info
    {
      public int m_Version;
      public int m_ApiVersion;
      public ECaps m_Caps;
    }
  }
}
