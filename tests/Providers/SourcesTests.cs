/*
 * Tests how sources are built from saved settings. Enabled network lists and engine tuners become
 * providers on restart and are found by device ID, and an older saved layout is still read. A
 * satellite DiSEqC tree survives saving and yields the tuning parameters for a channel, and a
 * switched-off source disappears. Settings are written to the shared configuration and saved
 * before env.Restart, which rebuilds the providers from them, so that order matters throughout.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BaseEngine.DeviceInfo;
using BaseTypes;
using Providers;
using Providers.Devices;
using Providers.Satellite;
using Providers.Satellite.Objects;
using Tests.Core;
using Xunit;

namespace Tests.ProvidersTests
{
    public class SourcesTests
    {
        static DeviceIDWT NewList(string url)
        {
            // A new device ID under the IPTV base becomes the only enabled network source. Its
            // list URL is stored in the section named after the ID in eight hex digits.
            DeviceIDWT id = VirtualDevID.GetUniqDeviceID(NetProviders.g_Iptv.m_BaseDeviceID);
            EnabledNetDevicesList.SaveNetDeviceList(new List<DeviceIDWT> { id });
            PEMain.st.peConfig.WriteString(string.Format("Source_{0:X8}", id.m_ID.All), "ListUrl", url);
            PEMain.st.peConfig.Save();
            return id;
        }

        /// <summary>
        /// The engine's tuner is switched on, as in the options.
        /// </summary>
        static DeviceInfo EnableEngineTuner()
        {
            var all = new List<DeviceInfo>();
            // GetList fills the list with the engine's devices. Each device is marked Started
            // before the enabled list is saved, and Single at the end requires exactly one device.
            ProgDvbEngine.DeviceFunctions.GetList(all, false);
            all.ForEach(d => d.m_State = EState.Started);
            EnabledOtherDevicesList.SaveEnabledDeviceList(all);
            return all.Single();
        }

        [Fact]
        public void EnabledSourcesAreCreatedOnStartAndFoundByDeviceID()
        {
            using (var env = new TestEnv())
            {
                // An empty list URL is enough for the provider to be created.
                DeviceIDWT id = NewList("");
                DeviceInfo sat = EnableEngineTuner();
                env.Restart();

                Provider list = ProvidersManager._m.StrictFindProviderForDeviceID(id.m_ID);
                Assert.IsType<IptvProvider>(list);
                Assert.Equal("IPTV list", list.GetCaption());
                Assert.IsType<SatelliteTunerProvider>(ProvidersManager._m.FindProviderForDeviceID(sat.m_ID.m_ID));
                // Two providers: the IPTV list and the satellite tuner.
                Assert.Equal(2, ProvidersManager._m.GetProviders().Count);

                // A list saved in the older layout (the ID's bytes in hex: SubID, tuner type, number).
                PEMain.st.peConfig.WriteInt("NetSources", "Count", 2);
                // Count is raised to 2 so that the entry src1 is read.
                PEMain.st.peConfig.WriteString("NetSources", "src1", "1000000005230100000400000000");
                PEMain.st.peConfig.Save();
                env.Restart();
                Assert.IsType<IptvProvider>(ProvidersManager._m.StrictFindProviderForDeviceID(new DeviceID(0x81230010)));
            }
        }

        [Fact]
        public void DiseqcChainOfSatelliteChannelComesOutOfSavedTree()
        {
            using (var env = new TestEnv())
            {
                DeviceInfo dev = EnableEngineTuner();
                env.Restart();
                ProviderType tuner = ProvidersManager._m.FindProviderForDeviceID(dev.m_ID.m_ID).GetProviderType();
                // A switch sits on the tuner's port 0 with two LNBs: port 0 for position 192 and
                // port 1 for 130. The second LNB has a distinct LOF1 so its value can be traced
                // through the saved tree.
                var sw = new Switch(tuner);
                tuner.SetPort(0, sw);
                var lnb1 = new Lnb(sw); lnb1.SetPositionsList(new List<int> { 192, 0 });
                var lnb2 = new Lnb(sw); lnb2.SetPositionsList(new List<int> { 130, 0 });
                lnb2.m_LOF1 = 9750001;
                sw.SetPort(0, lnb1);
                sw.SetPort(1, lnb2);
                // The tree is saved and the service restarted, so the lookup below works on the
                // tree read back, not on the objects built here.
                TvSourcesManager._m.SaveTree();
                env.Restart();

                // Position 130 leads to lnb2, on switch port 1.
                var ch = new ChannelID { m_SID = 5, Position = 130 };
                ch.m_DevID = dev.m_ID.m_ID;
                Provider prov = TvSourcesManager._m.FlexyFindProviderForChannelID(ch, ETunerTypes.DVB_S, TvSourceItem.EObjectFindMode.SupportTunings);
                // Exactly one parameter set must come back, for the single path that reaches
                // position 130.
                BaseEngine.ProviderParams p = TvSourcesManager._m.FindSameDiseqTreeItems(prov, ch, false).Single();
                Assert.Equal(130, p.m_AngularPositionX10);
                Assert.Equal(EDiseqTypes.DT_10, p.m_DiseqDevices[0].m_Type);
                Assert.Equal(1, p.m_DiseqDevices[0].m_PortOrPosition);
                Assert.Equal(9750001, p.m_LOF1);
                Assert.Equal(dev.m_ID.m_ID.All, p.m_DeviceID.All);

                // The engine is tuned with them: its stand-in writes the tuning at the head of a recording.
                var gr = ProgDvbEngine.Engine.SetChannel(new Channel { m_ID = ch, m_Caption = "Sat" }, new List<BaseEngine.ProviderParams> { p }, DateTime.MinValue);
                // The recording is written into the Record folder under the root, so that folder
                // must exist first.
                System.IO.Directory.CreateDirectory(System.IO.Path.Combine(env.Root, "Record"));
                BaseEngine.ERecordResult reason = BaseEngine.ERecordResult.Error;
                // StartRecord returns a handle, and the result of Stop on it is asserted.
                Assert.True(gr.StartRecord("sat.txt", DateTime.UtcNow.AddMinutes(1), 0, ref reason).Stop());
                Assert.StartsWith("tuning device=80010000 diseqc=2:1,0:0 position=130 ", System.IO.File.ReadAllLines(System.IO.Path.Combine(env.Root, "Record", "sat.txt"))[0]);
            }
        }

        [Fact]
        public void SourceSwitchedOffIsNoLongerCreated()
        {
            using (var env = new TestEnv())
            {
                DeviceIDWT id = NewList("");
                env.Restart();
                Assert.NotNull(ProvidersManager._m.StrictFindProviderForDeviceID(id.m_ID));

                EnabledNetDevicesList.SaveNetDeviceList(new List<DeviceIDWT>());
                // Restarting the devices already removes the provider. The full restart after it
                // shows that the removal also holds when providers are rebuilt from the saved
                // settings.
                TvSourcesManager._m.StartDevicesAndUpdateTuners();
                Assert.Null(ProvidersManager._m.StrictFindProviderForDeviceID(id.m_ID));
                env.Restart();
                Assert.Null(ProvidersManager._m.StrictFindProviderForDeviceID(id.m_ID));
                // No providers remain, since this test enabled no engine tuner.
                Assert.Empty(ProvidersManager._m.GetProviders());
            }
        }

        [Fact]
        public void TransponderListIDsOfAStreamListAndTheEmptyMarker()
        {
            // A list ID built from a stream URL is not empty, while Empty equals itself under both
            // IsSame and CompareTo.
            Assert.False(new CTransponderListID(ETunerTypes.IPTV, "http://127.0.0.1:8080/mux.m3u").IsEmpty());
            Assert.True(CTransponderListID.Empty.IsSame(CTransponderListID.Empty));
            Assert.Equal(0, CTransponderListID.Empty.CompareTo(CTransponderListID.Empty));
        }
    }
}
