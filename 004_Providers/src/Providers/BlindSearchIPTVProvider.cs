/*
 * Describes an IPTV provider that has no URL and is configured by multicast address and port
 * ranges called bands. The constructor seeds one default band. The options dialog edits the
 * provider, and Save and Load keep the bands in the provider config file under the caller's
 * section key. The channel tree is grouped by transponder.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Providers.Devices;
using ProvidersEngine;


namespace Providers
{
	public class BlindSearchIPTVProvider : IptvProvider
    {
        public List<Band> Bands = new List<Band>();
        public class Band
        {
            public string FromMulticast;
            public string ToMulticast;
            public string FromPort;
            public string ToPort;
        }
        public BlindSearchIPTVProvider(BaseTypes.DeviceIDWT dev, ProviderType pt)
            : base(dev, pt)
        {
            ProviderParams.m_bDisableSdtParser = false;
            // The list starts with exactly one band, so Load can index band 0 without adding one.
            // Addresses and ports are kept as strings and are not checked here.
            this.Bands.Add(new Band());
            Bands[0].FromMulticast = "233.3.2.1";
            Bands[0].ToMulticast = "233.3.2.255";
            Bands[0].FromPort = "5000";
            Bands[0].ToPort = "5000";
        }
        public override bool IsProviderHaveUrl()
        {
            return false;
        }
        public override void ShowDialog(MyDialogOwner owner, DialogResultAction result_action)
        {
            PEMain.st.Dialogs.IptvBlindSearchOptionsDlg(owner, this, result_action);
        }
        public override void SetDefaultChannelTreeParams(BaseTypes.ChannelsTreeFormat.TreeParams p)
        {
            base.SetDefaultChannelTreeParams(p);
            p.m_GroupType = BaseTypes.ChannelsTreeFormat.EGroupType.Tramsponder;
        }
        internal override void Save(ProvidersConfigFile ini, string key)
        {
            base.Save(ini, key);
            // Each band's keys are prefixed with its index. With two bands, this writes
            // BandsCount=2, then 0FromMulticast through 0ToPort, then 1FromMulticast through
            // 1ToPort.
            ini.WriteInt(key, "BandsCount", this.Bands.Count);
            for (int i = 0; i < this.Bands.Count; i++)
            {
                ini.WriteString(key, i.ToString() + "FromMulticast", this.Bands[i].FromMulticast);
                ini.WriteString(key, i.ToString() + "ToMulticast", this.Bands[i].ToMulticast);
                ini.WriteString(key, i.ToString() + "FromPort", this.Bands[i].FromPort);
                ini.WriteString(key, i.ToString() + "ToPort", this.Bands[i].ToPort);
            }
        }
        internal override void Load(ProvidersConfigFile ini, string key)
        {
            base.Load(ini, key);
            // Only band 0 is filled here, from the keys 0FromMulticast to 0ToPort. A missing key
            // keeps the band's current value, which is the constructor default on a fresh
            // provider.
            ini.ReadInt(key, "BandsCount", 1);
            {
                int i = 0;
                this.Bands[i].FromMulticast = ini.ReadString(key, i.ToString() + "FromMulticast", Bands[i].FromMulticast);
                this.Bands[i].ToMulticast = ini.ReadString(key, i.ToString() + "ToMulticast", Bands[i].ToMulticast);
                this.Bands[i].FromPort = ini.ReadString(key, i.ToString() + "FromPort", Bands[i].FromPort);
                this.Bands[i].ToPort = ini.ReadString(key, i.ToString() + "ToPort", Bands[i].ToPort);
            }
        }

    }
}
