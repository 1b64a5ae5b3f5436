/*
 * Keeps the settings of disabled provider types in ProvidersOldData.ini, so they can be restored
 * when the type returns.
 */
namespace Providers
{
    internal class DisabledProvidersData
    {
        ProvidersConfigFile _Ini;
        /// <summary>
        /// The key depends only on the net base device ID, so device IDs that share a base use the
        /// same section.
        /// </summary>
        string GetProviderTypeKey(ProviderType pt)
        {
            string key = "Disabled_";
            var did = pt.GetDeviceID(); did = did.GetNetBaseDeviceID(); key += did.All;
            return key;
        }
        public void SetConfigPath(NoPCL.PclFolder folder)
        {
            // Only the first call opens the file. The other methods need this call first, because
            // _Ini is null until then.
            if (_Ini == null)
                _Ini = new ProvidersConfigFile(folder.OpenFileInfo("ProvidersOldData.ini"));
        }
        public void DisableProviderType(ProviderType pt)
        {
            string key = GetProviderTypeKey(pt);
            pt.Save(_Ini, key);
            _Ini.WriteBool(key, "__IsPressent", true);
            _Ini.Save();
        }
        internal void TryGetFromSavedData(ProviderType pt)
        {
            string key = GetProviderTypeKey(pt);
            bool isPressent = _Ini.ReadBool(key, "__IsPressent", false);
            if (isPressent)
                pt.Load(_Ini, key);

        }
        internal void RemoveData(ProviderType pt)
        {
            string key = GetProviderTypeKey(pt);
            // Only the flag is cleared. The saved settings stay in the file but are ignored by
            // TryGetFromSavedData.
            _Ini.WriteBool(key, "__IsPressent", false);
            _Ini.Save();
        }
    }
}
