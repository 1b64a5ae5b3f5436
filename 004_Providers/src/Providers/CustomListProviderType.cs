/*
 * Wraps a single CustomListProvider as the provider type for one device and lets the user rename
 * it. The caption is kept on the provider itself.
 */
namespace Providers {
    public class CustomListProviderType : BaseNetProviderType {
        public CustomListProviderType(BaseTypes.DeviceIDWT devID)
            : base(devID) {
            m_SignleProvider = new CustomListProvider(devID, this);
        }

        public override bool IsNeedSubItemsInTree() {
            return false;
        }

        internal override void Load(ProvidersConfigFile ini, string key) {
            base.Load(ini, key);
        }

        public override bool IsUserCaption() {
            return true;
        }

        public override void SetUserCaption(string cap) {
            // An unchanged caption returns early, so the channel list hears only of real renames.
            if (m_SignleProvider.GetCaption() == cap)
                return;
            ((CustomListProvider)m_SignleProvider).SetCaption(cap);
            ChList.ChannelList._m.OnProviderRename(m_SignleProvider);
        }

        public override string GetUserCaption() {
            return m_SignleProvider.GetCaption();
        }
    }
}
