/*
 * Provider type holding one BlindSearchIPTVProvider. When it is added with needScanIfNeed true, it
 * opens the scan dialog for that provider.
 */
using Providers.Devices;


namespace Providers
{
	public class BlindSearchIPTVProviderType : IptvProviderType
    {
        public BlindSearchIPTVProviderType(BaseTypes.DeviceIDWT devID)
            : base(devID)
        {
            m_SignleProvider = new BlindSearchIPTVProvider(devID, this);
        }
        public override void OnNewProviderTypeAdded(bool needScanIfNeed)
        {
            if (needScanIfNeed)
                PEMain.st.Dialogs.IptvBlindSearchScanDlg((BlindSearchIPTVProvider)m_SignleProvider);
        }
    }
}
