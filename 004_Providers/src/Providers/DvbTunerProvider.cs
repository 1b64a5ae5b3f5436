using System;
using BaseTypes;
using Providers.Satellite.Objects;

namespace Providers
{
    /// <summary>
    /// The channels of a DVB tuner of this computer (cable, terrestrial, ATSC...).
    /// </summary>
    public class DvbTunerProvider : Provider
    {
        public DvbTunerProvider(DeviceIDWT dev, ProviderType pt)
            : base(dev, pt)
        {
        }

        public override AvailableFunctions GetAvailableFunctions()
        {
            return AvailableFunctions.Mosaic | AvailableFunctions.DvbScan | AvailableFunctions.Teletext
                   | AvailableFunctions.Transponders | AvailableFunctions.PossibleChannelNumberFromSID | AvailableFunctions.Plugins
                   | AvailableFunctions.Subtitles | AvailableFunctions.TsDemux | AvailableFunctions.Modules
                   | AvailableFunctions.Guide;
        }

        public override void ShowDialog(ProvidersEngine.MyDialogOwner owner, ProvidersEngine.DialogResultAction result_action)
        {
            PEMain.st.Dialogs.CableTranspondersListDlg(owner, this, result_action);
        }
    }

    /// <summary>
    /// The channels of one dish position of a satellite tuner; its tuning comes from the tree
    /// above the position (LNB, switches, positioner).
    /// </summary>
    public class SatelliteTunerProvider : DvbTunerProvider
    {
        public int m_Alias;
        SatellitePosition m_Position;

        public SatelliteTunerProvider(ProviderType pt, SatellitePosition pos, int posX10, int alias)
            : base(pt == null ? DeviceIDWT.Empty() : pt.GetDeviceIDWT(), pt)
        {
            m_Position = pos;
            m_Alias = alias;
            ProviderParams.m_AngularPositionX10 = posX10;
        }

        /// <summary>
        /// The position as the channel IDs keep it (tenths of a degree, west negative).
        /// </summary>
        internal ushort GetChannelPosition()
        {
            return (ushort)(short)ProviderParams.m_AngularPositionX10;
        }

        public override string GetCaption()
        {
            int p = ProviderParams.m_AngularPositionX10;
            return string.Format("{0}.{1}{2}", Math.Abs(p) / 10, Math.Abs(p) % 10, p < 0 ? "W" : "E");
        }

        public override void UpdateProviderParamsFromTree()
        {
            m_Position.UpdateProviderParamsFromTree(null, this);
        }

        public override void ShowDialog(ProvidersEngine.MyDialogOwner owner, ProvidersEngine.DialogResultAction result_action)
        {
            m_Position.ShowDialog(owner, result_action);
        }

        public override ShortProviderID GetShortProviderID()
        {
            return new ShortProviderID { m_DeviceID = GetDeviceID(), m_TunerType = GetTunerType(), m_Position = GetChannelPosition() };
        }
    }

    /// <summary>
    /// A DVB tuner of this computer; a satellite tuner has its equipment tree under it.
    /// </summary>
    public class DvbTunerProviderType : ProviderType
    {
        public DvbTunerProviderType(DeviceIDWT devID)
            : base(devID)
        {
            if (IsNeedSubItemsInTree())
            {
                Lnb lnb = new Lnb(this);
                lnb.SetPositionsList(new System.Collections.Generic.List<int>());
                SetPort(0, lnb);
            }
            else
                m_SignleProvider = new DvbTunerProvider(devID, this);
        }

        public override bool IsNeedSubItemsInTree()
        {
            return GetDeviceIDWT().m_TunerType == ETunerTypes.DVB_S;
        }

        public override void ShowDialog(ProvidersEngine.MyDialogOwner owner, ProvidersEngine.DialogResultAction result_action)
        {
            PEMain.st.Dialogs.BDADeviceOptionsDlg(owner, GetDeviceID(), result_action);
        }
    }

    /// <summary>
    /// A satellite tuner on the network (SAT>IP server), with a satellite tree like a local
    /// tuner's; the engine reaches the server.
    /// </summary>
    public class SatIpProviderType : DvbTunerProviderType
    {
        public SatIpProviderType(DeviceIDWT devID)
            : base(devID)
        {
        }

        public override void ShowDialog(ProvidersEngine.MyDialogOwner owner, ProvidersEngine.DialogResultAction result_action)
        {
            PEMain.st.Dialogs.SatIpOptionsDlg(owner, this, result_action);
        }
    }
}
