/*
 * Custom-list provider for DVB streams carried over IP, which turns on DVB features such as
 * scanning, teletext, transponders, subtitles and modules. A fixed set of options is forced after
 * defaults, after Load and after Save. As a result SDT and DVB EPG parsing stay on, and XMLTV
 * import and scanner-free M3U import stay off, whatever the config holds.
 */
namespace Providers {
    public class DvbOverIPProvider : CustomListProvider {
        public DvbOverIPProvider(BaseTypes.DeviceIDWT dev, ProviderType pt)
            : base(dev, pt) {
            ProviderParams.m_bDisableUseUrlForEmptyName = true;
            ProviderParams.m_bEnableModules = true;
            SetDefault();
        }
        public override AvailableFunctions GetAvailableFunctions() {
            return AvailableFunctions.Mosaic | AvailableFunctions.DvbScan | AvailableFunctions.Teletext
                   | AvailableFunctions.Transponders | AvailableFunctions.PossibleChannelNumberFromSID | AvailableFunctions.Plugins
                   | AvailableFunctions.Subtitles | AvailableFunctions.TsDemux | AvailableFunctions.Modules
                   | AvailableFunctions.Guide;
        }
        public override bool IsUpdateM3uInAnyCase(bool forscan) {
            // A forced M3U update happens only outside a scan, and only when the list URL as the
            // user typed it passes the strict URL check.
            return forscan == false && Tools.MyUrl.IsUrlStrict(IAutoUpdateInterface_GetChannelListUrlAsUserEnter());
        }
        public override bool IsQuickUpdate() {
            return false;
        }
        public override bool IsUseDefaultNameFromM3u() {
            return false;
        }
        public override string GetCaption() {
            return base.GetCaption();
        }
        public override void SetDefaultChannelTreeParams(BaseTypes.ChannelsTreeFormat.TreeParams p) {
            base.SetDefaultChannelTreeParams(p);
            // Only the group type differs from the base defaults; sort and number mode are set to
            // the values the base already wrote.
            p.m_GroupType = BaseTypes.ChannelsTreeFormat.EGroupType.SatName;
            p.m_SortType = BaseTypes.ChannelsTreeFormat.ESortType.ByPosition;
            p.m_ChannelNumberMode = BaseTypes.ChannelsTreeFormat.EChannelNumberMode.Numbers;
        }
        public override void ShowDialog(ProvidersEngine.MyDialogOwner owner, ProvidersEngine.DialogResultAction result_action) {
            PEMain.st.Dialogs.IptvOptionsDlg(owner, this, result_action);
        }
        internal override void Load(ProvidersConfigFile ini, string key) {
            base.Load(ini, key);
            SetDefaultOverCustomList();
        }
        internal override void Save(ProvidersConfigFile ini, string key) {
            base.Save(ini, key);
            // Because this runs after base.Save, the current values are written first and the
            // forced values are then restored in memory.
            SetDefaultOverCustomList();
        }
        protected override void SetDefault() {
            base.SetDefault();
            // Gives one second of buffering with RTP on, and then applies the forced custom-list
            // options.
            ProviderParams.m_BufferingInMs = 1000;
            ProviderParams.m_IptvRtpMode = BaseTypes.EIptvRtpMode.Enabled;
            SetDefaultOverCustomList();
        }
        private void SetDefaultOverCustomList() {
            ProviderParams.m_bDisableSdtParser = false;
            ProviderParams.m_DvbEpgParseMode = BaseTypes.EDvbEpgParseMode.Enabled;
            m_bImportXmlTVFromM3u = false;
            m_bImportM3uWithoutScanner = false;
        }
    }
}
