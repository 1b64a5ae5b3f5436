/*
 * Reads and writes the enabled network devices in the NetSources section of the shared config: a
 * Count key, then device IDs under src0 to src(Count-1). Reading logs and skips bad entries, and
 * saving rewrites the whole section inside one transaction.
 */
using System.Collections.Generic;
using BaseTypes;

namespace Providers.Devices
{
    /// <summary>
    /// The enabled network sources, in the "NetSources" section of the providers' ini as
    /// src0..srcN (device ID and tuner type, XXXXXXXX.YY).
    /// </summary>
    public static class EnabledNetDevicesList
    {
        private static string KEY_NAME = "NetSources";

        public static List<DeviceIDWT> ReadNetDeviceList()
        {
            List<DeviceIDWT> list = new List<DeviceIDWT>();
            var ini = PEMain.st.peConfig;
            int count = ini.ReadInt(KEY_NAME, "Count", 0);
            for (int i = 0; i < count; i++)
            {
                bool import = false;
                string err;
                DeviceIDWT id = ini.ReadDeviceID(KEY_NAME, "src" + i, ref import, out err);
                // An entry with a read error is logged and skipped, and an entry with an empty ID
                // is skipped silently, so the list can be shorter than Count.
                if (err != null)
                    ProvidersManager._m.g_Log.WriteLine(err);
                else if (!id.m_ID.IsEmpty())
                    list.Add(id);
            }
            return list;
        }

        public static void SaveNetDeviceList(List<DeviceIDWT> list)
        {
            ProvidersManager._m.g_Log.WriteLine("SaveNetDeviceList " + list.Count);
            var ini = PEMain.st.peConfig;
            ini.BeginTransaction();
            // The section is cleared first, so src keys beyond the new count, left over from a
            // longer earlier list, do not remain.
            ini.ClearSection(KEY_NAME);
            ini.WriteInt(KEY_NAME, "Count", list.Count);
            for (int i = 0; i < list.Count; i++)
                ini.WriteDeviceID(KEY_NAME, "src" + i, list[i]);
            ini.EndTransaction();
        }
    }
}
