/*
 * Describes the Torrent TV provider: its caption, its channel tree defaults, the single TsDemux
 * function it offers and the Internet TV dialogs it uses for channel properties and options.
 */
using ProvidersEngine;
using BaseTypes;
using Providers.Devices;

namespace Providers
{
	class TorrentTVProvider : Provider
	{
		public TorrentTVProvider( BaseTypes.DeviceIDWT devID, ProviderType pt ) : base( devID, pt )
		{
		}

		public override string GetCaption()
		{
			return "Torrent TV";
		}

		public override void SetDefaultChannelTreeParams( BaseTypes.ChannelsTreeFormat.TreeParams p )
		{
			// Base defaults are applied first so the four settings below override them, giving a
			// flat list in raw order with assigned channel numbers and compact style.
			base.SetDefaultChannelTreeParams( p );

			p.m_GroupType = BaseTypes.ChannelsTreeFormat.EGroupType.list;
			p.m_SortType = BaseTypes.ChannelsTreeFormat.ESortType.raw;
			p.m_ChannelNumberMode = BaseTypes.ChannelsTreeFormat.EChannelNumberMode.assigned;
			p.m_bCompactStyle = true;
		}

		public override AvailableFunctions GetAvailableFunctions()
		{
			return AvailableFunctions.TsDemux;
		}

		public override EChannelPropertesDlgType GetChannelPropertiesDlgType()
		{
			return EChannelPropertesDlgType.InternetTV;
		}

		public override void ShowDialog( MyDialogOwner owner, DialogResultAction result_action )
		{
			PEMain.st.Dialogs.InternetTVOptionsDlg( owner, this, VirtualDevID.g_BaseTorrentTVDeviceID.m_ID, result_action );
		}
	}
}
