/*
 * Tests the channel list inside a temporary TestEnv: channels saved to the Channels folder reload
 * after a restart and can be found by ChannelID and by guide event, M3U and XSPF playlists import
 * into IPTV channels, saved trees group and sort as their parameters say, and repeated imports
 * merge with user edits and a deleted-channels file. ChannelList._m is the shared instance. Each
 * test fills it, saves, calls env.Restart to reload from disk, and then asserts. Everything runs
 * inside a using block so the environment is disposed after each test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BaseTypes;
using BaseTypes.ChannelsTreeFormat;
using ChList;
using ChList.Import;
using Tests.Core;
using Xunit;

namespace Tests.ChListTests
{
    public class ChannelListTests
    {
        /// <summary>
        /// Frequency is derived from the sid, so sid 20 gives 11020, while the ID's transponder
        /// stays fixed at 11000. Lookups therefore match on DevID, SID and transponder ID. The tv
        /// flag chooses fake TV or radio pids.
        /// </summary>
        static Channel Ch(string caption, ushort sid, int number, string network, bool tv = true)
        {
            var ch = new Channel { m_Caption = caption, m_ChannelNumber = number, m_NetworkName = network, m_ProviderName = network, m_TunerType = ETunerTypes.DVB_S, m_Frequency = 11000 + sid };
            Tools.ItvFunctions.SetChannelFakeAudioVideoPids(ch, tv);
            ch.m_ID.m_DevID.All = 0x00020001;
            ch.m_ID.m_SID = sid;
            ch.m_ID.m_TransponderID = 11000;
            return ch;
        }

        /// <summary>
        /// The channels go straight into the backing list and are then saved with
        /// SaveAllWithoutExt, so a later Restart finds them on disk.
        /// </summary>
        static void Fill(params Channel[] list)
        {
            ChannelList._m.m_Channels.AddRange(list);
            ChannelList._m.Save(SaveParameters.SaveAllWithoutExt());
        }

        [Fact]
        public void ChannelsSavedToChannelsFolderLoadBackAndAreFoundByID()
        {
            using (var env = new TestEnv())
            {
                Fill(Ch("B", 20, 2, "Net"), Ch("A", 10, 1, "Net"), Ch("C", 30, 3, "Other"));
                Assert.True(File.Exists(Path.Combine(env.Root, "Channels", "Channels.dat")));

                // Restart drops the in-memory state and reloads it, so the count and lookups below
                // prove the channels were persisted.
                env.Restart();
                Assert.Equal(3, ChannelList._m.Count);
                var id = new ChannelID { m_SID = 30, m_TransponderID = 11000 }; id.m_DevID.All = 0x00020001;
                // SID 30 with the same DevID and transponder matches channel C. SID 31 below
                // matches nothing and gives null.
                Assert.Equal("C", ((ChList.Storage.ChannelsStorage)ChannelList._m).FindChannel(id).m_Caption);
                id.m_SID = 31;
                Assert.Null(ChannelList._m.FindChannel(id));

                // A guide event whose transponder key is unknown finds the channel of its own tuner and
                // network; a network source has no such fallback.
                Channel x = Ch("X", 50, 5, "Net"), y = Ch("Y", 50, 6, "Net");
                // x and y share SID 50 and TID 7 but differ in DevID and NID. Their IDs set no
                // transponder ID, so an event lookup must fall back on tuner and network.
                x.m_ID.m_DevID.All = 0x80010000; x.m_TID = 7; x.m_NID = 0;
                y.m_ID.m_DevID.All = 0x80000000; y.m_TID = 7; y.m_NID = 1;
                ChannelList._m.m_Channels.AddRange(new[] { x, y });
                ChannelList._m.Sort();
                foreach (Channel ch in new[] { x, y })
                {
                    // Each event is built from its channel's own DevID and NID, with TID 7.
                    var ev = new NewEpgEventParams { ChannelID = new ChannelID { m_DevID = ch.m_ID.m_DevID, m_SID = 50 }, TID = 7, NID_SourceID = ch.m_NID };
                    Assert.Same(ch, ChannelList._m.GetChannelForEpgEvent(ev, false));
                    // Marking the device as a network device removes the fallback, so the same
                    // event now finds nothing.
                    ev.ChannelID.m_DevID.IsNetDevice = true;
                    Assert.Null(ChannelList._m.GetChannelForEpgEvent(ev, false));
                }
            }
        }

        [Fact]
        public void M3uAndXspfListsImportIntoIptvChannels()
        {
            using (var env = new TestEnv())
            {
                // Every imported channel takes this device's ID, as checked below.
                var dev = new DeviceIDWT(0x0010, 0x0001, ETunerTypes.IPTV);
                string m3u = Path.Combine(env.Root, "list.m3u");
                // The playlist holds a header guide URL, a group name containing a comma, catch-up
                // days, a VLC user-agent option, and a radio entry whose group comes from EXTGRP.
                File.WriteAllText(m3u, "#EXTM3U url-tvg=\"http://127.0.0.1/epg.xml\"\n" +
                    "#EXTINF:-1 tvg-logo=\"http://127.0.0.1/1.png\" group-title=\"News, World\" catchup-days=\"3\",News 24\n" +
                    "#EXTVLCOPT:http-user-agent=Box/1.0\n" +
                    "http://127.0.0.1/news.m3u8\n" +
                    "#EXTINF:-1 radio=\"true\",Radio One\n#EXTGRP:Music\nhttp://127.0.0.1/radio.mp3\n");
                var info = M3uFormat.Import(NoPCL.API.Owner.File_FromUri(m3u), dev);
                Assert.Equal("http://127.0.0.1/epg.xml", info.m_XmlTvUrl);
                Assert.Equal(2, info.m_Channels.Count);
                Channel news = info.m_Channels[0];
                Assert.Equal("News 24", news.m_Caption);
                Assert.Equal("News, World", news.m_NetworkName);
                // The user-agent option is packed into the URL after "|" as a percent-encoded
                // header, so "/" becomes %2F.
                Assert.Equal("http://127.0.0.1/news.m3u8|User-Agent=Box%2F1.0", news.m_Url);
                // catchup-days="3" becomes a three-day archive time.
                Assert.Equal(TimeSpan.FromDays(3), news.ArchiveRecordTime);
                Assert.Equal(EChannelType.Tv, news.GetChannelType());
                Assert.Equal(dev.m_ID.All, news.m_ID.m_DevID.All);
                Assert.Equal(EChannelType.Radio, info.m_Channels[1].GetChannelType());
                Assert.Equal("Music", info.m_Channels[1].m_NetworkName);
                // Two channels from the same device must still get distinct IDs.
                Assert.NotEqual(0, news.m_ID.CompareIDes(info.m_Channels[1].m_ID));
                // The engine gets the plain address and the header apart.
                Channel open = Tools.PackedUrlInfo.CopyOfChannelWithUnpackedUrl2(news, null);
                Assert.Equal("http://127.0.0.1/news.m3u8", open.m_Url);
                Assert.Equal("Box/1.0", open.m_TextDescription.m_IptvUserAgent);

                string xspf = Path.Combine(env.Root, "list.xspf");
                // There are three tracks. The extension tree puts track 1 under Sports, track 2
                // under Sports\Football, and track 0 at top level.
                File.WriteAllText(xspf, "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n<playlist xmlns=\"http://xspf.org/ns/0/\" xmlns:vlc=\"http://www.videolan.org/vlc/playlist/ns/0/\" version=\"1\">\n" +
                    "<title>My list</title><trackList>" +
                    "<track><title>Film</title><location>http://127.0.0.1/film.ts</location><extension application=\"http://www.videolan.org/vlc/playlist/0\"><vlc:id>0</vlc:id></extension></track>" +
                    "<track><title>Sport</title><location>http://127.0.0.1/sport.ts</location><extension application=\"http://www.videolan.org/vlc/playlist/0\"><vlc:id>1</vlc:id></extension></track>" +
                    "<track><title>Match</title><location>http://127.0.0.1/match.ts</location><extension application=\"http://www.videolan.org/vlc/playlist/0\"><vlc:id>2</vlc:id></extension></track>" +
                    "</trackList><extension application=\"http://www.videolan.org/vlc/playlist/0\"><vlc:node title=\"Sports\"><vlc:item tid=\"1\"/>" +
                    "<vlc:node title=\"Football\"><vlc:item tid=\"2\"/></vlc:node></vlc:node><vlc:item tid=\"0\"/></extension></playlist>");
                var file = NoPCL.API.Owner.File_FromUri(xspf);
                Assert.True(XspfImport.IsXspf(file));
                string caption;
                var list = XspfImport.Import(file, dev, out caption);
                Assert.Equal("My list", caption);
                // The three tracks yield only two channels, Film and Sport.
                Assert.Equal(2, list.Count);
                Channel sport = list.Single(c => c.m_Caption == "Sport");
                // The network name comes from the folder that encloses the track.
                Assert.Equal("Sports", sport.m_NetworkName);
                Assert.Equal("http://127.0.0.1/sport.ts", sport.m_Url);
                Assert.Equal(EChannelType.Tv, sport.GetChannelType());
                // A track two folders deep is a link of the channel before it.
                Assert.Equal("Sports\\Football\\Match", sport.m_AdditionLinks.Single().m_Caption);
                Assert.Equal("http://127.0.0.1/match.ts", sport.m_AdditionLinks[0].m_Url);
            }
        }

        [Fact]
        public void TreeSavedAndLoadedIsGroupedAndSortedAsItsParametersSay()
        {
            using (var env = new TestEnv())
            {
                // Channel numbers run against name order (Beta 1, Alpha 2, Zeta 3), so the two
                // sorts below give different results. Radio is the only radio channel.
                Fill(Ch("Zeta", 10, 3, "Net1"), Ch("Alpha", 20, 2, "Net2"), Ch("Beta", 30, 1, "Net1"), Ch("Radio", 40, 4, "Net1", false));
                var tree = new ChannelTree();
                tree.Parameters.m_GroupType = EGroupType.NetworkName;
                tree.Parameters.m_SortType = ESortType.BY_CHANNEL_NAME;
                // With m_bRadio false, the Radio channel stays out of the tree.
                tree.Parameters.m_bRadio = false;
                // The tree is added under the caption "My TV", and SaveAll then writes it to disk
                // along with the channels.
                ChannelList._m.AddNewTree(tree, "My TV", true);
                ChannelList._m.Save(SaveParameters.SaveAll());

                env.Restart();
                ChannelTree back = ChannelList._m.GetCurrentTree();
                Assert.Equal("My TV", back.Parameters.m_Caption);
                // Groups follow network names, Net1 then Net2. Inside Net1, channels sort by name
                // as Beta, Zeta. Walking the whole tree visits groups in order, so Alpha from Net2
                // comes last.
                Assert.Equal(new[] { "Net1", "Net2" }, back.Nodes.Select(n => n.Caption).ToArray());
                Assert.Equal(new[] { "Beta", "Zeta" }, back.Nodes[0].Nodes.Select(n => n.Caption).ToArray());
                Assert.Equal(new[] { "Beta", "Zeta", "Alpha" }, back.Select(n => n.Channel.m_Caption).ToArray());

                // The same channels sorted by number, without groups.
                back.Parameters.m_GroupType = EGroupType.None;
                back.Parameters.m_SortType = ESortType.ByPosition;
                // Changed parameters only take effect after Build regroups the channels.
                back.Build(ChannelList._m.m_Channels);
                // ByPosition orders by channel number 1, 2, 3, which gives Beta, Alpha, Zeta.
                Assert.Equal(new[] { "Beta", "Alpha", "Zeta" }, back.Select(n => n.Channel.m_Caption).ToArray());
            }
        }
    }
}

namespace Tests.ChListTests
{
    public class ImportRulesTests
    {
        /// <summary>
        /// Every channel sits on the provider's device below, and only the SID tells channels
        /// apart, so SIDs drive the matching during import.
        /// </summary>
        static Channel Ch(string caption, ushort sid)
        {
            var ch = new Channel { m_Caption = caption, m_TunerType = ETunerTypes.IPTV };
            ch.m_ID.m_DevID.All = 0x00400010;
            ch.m_ID.m_SID = sid;
            return ch;
        }

        [Fact]
        public void ImportKeepsUserChangesDropsDeletedAndMissingChannels()
        {
            using (var env = new TestEnv())
            {
                // The provider type uses the same device IDs as the channels. Its single enabled
                // provider is the target of every import.
                var pt = new Providers.IptvProviderType(new DeviceIDWT(0x0040, 0x0010, ETunerTypes.IPTV));
                pt.DeviceInfo = new Providers.Devices.DeviceInfoWrapper(Providers.Devices.NetProviders.g_Iptv, true);
                var prov = pt.GetProviders(Providers.EGetProvidersType.Enabled).Single();
                // The desktop viewer deleted channel 3 earlier.
                var deleted = new List<BaseTypes.ChannelsTreeFormat.TreeNode> { new BaseTypes.ChannelsTreeFormat.TreeNode { m_IDs = new[] { Ch("", 3).m_ID } } };
                // The deleted list is written before Restart, so the channel list loads it at
                // startup.
                ChList.File.ChannelsReader.SaveTree(NoPCL.API.Owner.File_FromUri(Path.Combine(env.Root, "Channels", "DeletedChannels.dat")), new BaseTypes.ChannelsTreeFormat.TreeParams(), deleted);
                env.Restart();

                ChannelList._m.ImportChannels(new ImportChannelsParams(new List<Channel> { Ch("One", 1), Ch("Two", 2), Ch("Three", 3) }, prov, EUpdateChannelsMode.UpdateWithoutDialog), true);
                // Three is dropped because SID 3 is in the deleted list.
                Assert.Equal(new[] { "One", "Two" }, ChannelList._m.m_Channels.Select(c => c.m_Caption).ToArray());

                Channel one = ChannelList._m.m_Channels[0];
                one.m_Caption = "My one";
                one.m_UserChangedFlags |= EUserChangedFlags.Caption;
                // A full update: Two is no longer in the import and is removed, One keeps its user
                // caption because the Caption flag is set, and Four is added.
                ChannelList._m.ImportChannels(new ImportChannelsParams(new List<Channel> { Ch("One", 1), Ch("Four", 4) }, prov, EUpdateChannelsMode.UpdateWithoutDialog), true);
                Assert.Equal(new[] { "My one", "Four" }, ChannelList._m.m_Channels.Select(c => c.m_Caption).ToArray());

                // OnlyAddNew adds SID 5 and removes nothing. After the restart, the list shows the
                // import was saved.
                ChannelList._m.ImportChannels(new ImportChannelsParams(new List<Channel> { Ch("New", 5) }, prov, EUpdateChannelsMode.OnlyAddNew), true);
                env.Restart();
                Assert.Equal(new[] { "My one", "Four", "New" }, ChannelList._m.m_Channels.Select(c => c.m_Caption).ToArray());
                // The list got one tree, which follows its channels.
                Assert.Equal(3, ChannelList._m.GetCurrentTree().Count());
            }
        }
    }
}
