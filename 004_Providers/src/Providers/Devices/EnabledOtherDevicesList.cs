/*
 * Stores the enabled non-network devices in the OtherSources section of the providers ini file and
 * reads them back as DeviceInfo records. Each device is one string value named src0, src1 and so
 * on, and a Count value shows that the section is in use. When Count is absent, reading falls back
 * to the device list from BackApi, and IsNewStoreMode reports whether a given ini file already has
 * the section.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using BaseEngine.DeviceInfo;
using BaseTypes;

namespace Providers.Devices
{
  public class EnabledOtherDevicesList
  {
    private static String KEY_NAME = "OtherSources";
    private static string IndexToName(int i)
    {
      return "src" + i;
    }

    public void SetDevices(List<DeviceInfo> devs)
    {
    }

    public static void SaveEnabledDeviceList(List<DeviceInfo> devList)
    {
      ProvidersManager._m.g_Log.WriteLine("SaveNetDeviceList " + devList.Count);
      var iniFile = PEMain.st.peConfig;
      iniFile.BeginTransaction();
      iniFile.ClearSection(KEY_NAME);
      // Count is the size of the whole input, but only enabled devices are written, so Count can
      // exceed the number of srcN values; the reader skips the missing ones because they read back
      // as empty.
      iniFile.WriteInt(KEY_NAME, "Count", devList.Count);
      int i = 0;
      foreach(var dev in devList)
      {
        if(dev.m_State == EState.EnabledButError || dev.m_State == EState.Started)
        {
          // For example, DllNameID "bda", DllID 0x12, SubID 3, tuner type 2 and name "Tuner" give
          // "bda.00120003.2:Tuner".
          var str = String.Format("{0}.{1:X4}{2:X4}.{3}:{4}", dev.m_DllNameID.DllNameID,
                                                              dev.m_ID.m_ID.DllID,
                                                              dev.m_DllNameID.SubID,
                                                              (int)dev.m_ID.m_TunerType,
                                                              dev.m_Name2);
          iniFile.WriteString(KEY_NAME, IndexToName(i), str);
          i++;
        }
      }
      iniFile.EndTransaction();
    }

    public static bool IsNewStoreMode(NoPCL.PclFolder ApplicationDataPath)
    {
      var iniFile = new Tools.NetIniFile(ApplicationDataPath.OpenFileInfo("ProvidersEngine.ini"), false, null);
      return iniFile.ReadInt(KEY_NAME, "Count", -1) >= 0;
    }

    public static List<DeviceInfo> ReadOtherDeviceList(bool onlyStarted, bool forUI)
    {
      List<DeviceInfo> list = new List<DeviceInfo>();
      var iniFile = PEMain.st.peConfig;
      var count = iniFile.ReadInt(KEY_NAME, "Count", -1);
      // A Count of -1 means the section was never written.
      if(count < 0)
        return PEMain.st.BackApi.GetNotNetworkDeviceList(onlyStarted);
      // For the UI, the full BackApi device list is fetched so that saved entries merge with live
      // devices.
      var started = forUI ? PEMain.st.BackApi.GetNotNetworkDeviceList(false) : null;
      for(int i = 0; i < count; i++)
      {
        DevDllNameID nameID = new DevDllNameID();
        var real = iniFile.ReadString(KEY_NAME, IndexToName(i), "");
        if(!String.IsNullOrEmpty(real))
        {
          int pos = real.IndexOf('.');
          if(pos >= 0)
          {
            nameID.DllNameID = real.Substring(0, pos);
            int start = pos + 1;
            pos = real.IndexOf('.', start);
            if(pos >= 0)
            {
              var tunerType = Tools.MyStrings.SafeToInt(real.Substring(pos + 1));
              uint devID = 0;
              // For "bda.00120003.2:Tuner", the hex part gives devID 0x00120003, SubID 0x0003 is
              // its low 16 bits, and the name is the text after the first ':'.
              UInt32.TryParse(real.Substring(start, pos - start), System.Globalization.NumberStyles.HexNumber, null, out devID);
              nameID.SubID = (UInt16)((devID >> 0) & 0xFFFF);
              String name = "";
              pos = real.IndexOf(':');
              if(pos >= 0)
                name = real.Substring(pos + 1);
              DeviceInfo existsInfo = null;
              if(started != null)
              {
                foreach(var startedInfo in started)
                {
                  // A live device matches on DLL name and SubID; one that is None or
                  // ImpossibleForStart is shown as EnabledButError, and any other as Started.
                  if(startedInfo.m_DllNameID.DllNameID == nameID.DllNameID && startedInfo.m_DllNameID.SubID == nameID.SubID)
                  {
                    existsInfo = startedInfo;
                    if(existsInfo.m_State == EState.None || existsInfo.m_State == EState.ImpossibleForStart)
                      existsInfo.m_State = EState.EnabledButError;
                    else
                      existsInfo.m_State = EState.Started;

                    if(String.IsNullOrEmpty(startedInfo.m_Name2))
                    {
                      existsInfo.m_Name2 = name;
                    }

                    break;
                  }
                }
              }
              if(existsInfo != null)
              {
                list.Add(existsInfo);
                // Each matched device is removed so it is added only once, and only unmatched
                // devices remain for the AddRange at the end.
                started.Remove(existsInfo);
              }
              else
              {
                // A saved device with no live match is rebuilt from the string alone, with version
                // 200, no caps and the full 32-bit devID; outside the UI it is reported as
                // Started.
                DeviceInfo info = new DeviceInfo();
                info.m_Caps = 0;
                info.m_Version = 200;
                info.m_DllNameID = nameID;
                info.m_State = forUI ? EState.EnabledButError : EState.Started;
                info.m_ID.m_ID.All = devID;
                info.m_ID.m_TunerType = (ETunerTypes)tunerType;
                info.m_Name2 = name;
                list.Add(info);
              }
            }
          }
        }
      }
      // Live devices that are not in the saved list are appended only when all devices are wanted,
      // and they keep their BackApi states.
      if (!onlyStarted && started != null)
      list.AddRange(started);
      ProvidersManager._m.g_Log.WriteLine("ReadOtherDeviceList " + list.Count);
      return list;
    }
  }
}
