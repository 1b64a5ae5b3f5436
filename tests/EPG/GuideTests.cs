/*
 * Tests the programme guide. XMLTV text, whether plain, gzip-compressed or zipped behind an M3U
 * list, is matched to existing channels by display name, stored per channel, saved and reloaded,
 * and looked up by time to name recordings. Ch adds channels straight into the shared channel list
 * before import, because the import only fills channels whose caption matches a display name.
 * XmlTv builds one fixed guide around a given start time, and several tests reuse it with
 * different checks.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using BaseTypes;
using ChList;
using EPG;
using Tests.Core;
using Tests.Service;
using Xunit;

namespace Tests.EPGTests
{
    public class GuideTests
    {
        /// <summary>
        /// All channels made here share one device ID, so they differ only by their SID.
        /// </summary>
        static Channel Ch(string caption, ushort sid)
        {
            var ch = new Channel { m_Caption = caption, m_TunerType = ETunerTypes.IPTV };
            ch.m_ID.m_DevID.All = 0x00100001;
            ch.m_ID.m_SID = sid;
            ChannelList._m.m_Channels.Add(ch);
            return ch;
        }

        static string XmlTv(DateTime start)
        {
            // Times are written with a +0000 offset, so the start passed in must already be UTC.
            string t(DateTime d) => d.ToString("yyyyMMddHHmmss") + " +0000";
            // The guide declares two channels and gives them three programmes. A fourth programme
            // is on unknown.tv, which has no channel element and no matching channel, so it is
            // never imported.
            return "<?xml version=\"1.0\" encoding=\"UTF-8\"?><!DOCTYPE tv SYSTEM \"xmltv.dtd\"><tv>" +
                "<channel id=\"news.tv\"><display-name>News 24</display-name></channel>" +
                "<channel id=\"sport.tv\"><display-name>Sport</display-name></channel>" +
                "<programme start=\"" + t(start) + "\" stop=\"" + t(start.AddHours(1)) + "\" channel=\"news.tv\"><title>Morning News</title><desc>Headlines</desc></programme>" +
                "<programme start=\"" + t(start.AddHours(1)) + "\" stop=\"" + t(start.AddHours(2)) + "\" channel=\"news.tv\"><title>Weather</title></programme>" +
                "<programme start=\"" + t(start) + "\" stop=\"" + t(start.AddHours(2)) + "\" channel=\"sport.tv\"><title>Football: Final</title></programme>" +
                "<programme start=\"" + t(start) + "\" stop=\"" + t(start.AddHours(2)) + "\" channel=\"unknown.tv\"><title>Nobody</title></programme>" +
                "</tv>";
        }

        [Fact]
        public void EventsImportedForTwoChannelsAreSavedUnloadedAndLoadedBack()
        {
            using (var env = new TestEnv())
            {
                Channel news = Ch("News 24", 1), sport = Ch("Sport", 2);
                DateTime start = new DateTime(2026, 12, 14, 8, 0, 0, DateTimeKind.Utc);
                string f = Path.Combine(env.Root, "guide.xml");
                File.WriteAllText(f, XmlTv(start));
                // The result, 2, counts the channels that received events (news and sport), not
                // the three events. DeviceID.Empty() puts no device limit on the import, unlike
                // the gzip test.
                Assert.Equal(2, EpgInstance.ImportXmlTv(NoPCL.API.Owner.File_FromUri(f), DeviceID.Empty()));

                // As the service stops the engine: Done saves the base, then the guide is unloaded.
                ProvidersEngine.ProvidersEngineInterface.Done();
                EpgInstance.MainStorage.Unload();
                // The count drops to 0 after Unload, which shows that the reload below reads the
                // saved base rather than memory.
                Assert.Equal(0, EpgInstance.MainStorage.GetTotalEventsCount());
                EpgInstance.MainStorage.InitAndLoad(ChannelList._m.CurrentPath);

                // Three events come back: two on news and one on sport.
                Assert.Equal(3, EpgInstance.MainStorage.GetTotalEventsCount());
                var back = EpgInstance.MainStorage.Find(news.m_ID);
                Assert.Equal(new[] { "Morning News", "Weather" }, new[] { back.EpgEvents[0].Caption, back.EpgEvents[1].Caption });
                Assert.Equal("Headlines", back.EpgEvents[0].Description);
                // The sport programme lasts two hours, so it ends at start plus two hours.
                Assert.Equal(start.AddHours(2), EpgInstance.MainStorage.Find(sport.m_ID).EpgEvents[0].UtcEndTime);
            }
        }

        [Fact]
        public void EventAtTimeNamesTheRecording()
        {
            using (var env = new TestEnv())
            {
                Channel sport = Ch("Sport", 2);
                DateTime start = new DateTime(2026, 12, 14, 8, 0, 0, DateTimeKind.Utc);
                string f = Path.Combine(env.Root, "guide.xml");
                File.WriteAllText(f, XmlTv(start));
                EpgInstance.ImportXmlTv(NoPCL.API.Owner.File_FromUri(f), DeviceID.Empty());

                // Thirty minutes into the two-hour Football programme finds it. Three hours after
                // start is past every event on the channel, so null is returned.
                var ev = EpgInstance.GetEpgItemForRecord(sport.m_ID, start.AddMinutes(30));
                Assert.Equal("Football: Final", ev.Caption);
                Assert.Null(EpgInstance.GetEpgItemForRecord(sport.m_ID, start.AddHours(3)));

                // The pattern is filled with the channel caption and the event caption. The colon
                // in "Football: Final" becomes a space, which gives two spaces in the expected
                // name.
                string name = Tools.RecordFileNameGenerator._m.Make("%channel% - %epg%", sport, ev, new DateTime(2026, 12, 14, 9, 30, 0));
                Assert.Equal("Sport - Football  Final", name);
            }
        }

        [Fact]
        public void GzipXmlTvWithTimeZonesImportsForOneDeviceOnly()
        {
            using (var env = new TestEnv())
            {
                Channel news = Ch("News 24", 1);
                // This channel has the same caption under another device ID. The import below is
                // limited to news's device, so this channel must get nothing.
                var other = new Channel { m_Caption = "News 24" };
                other.m_ID.m_DevID.All = 0x00200001;
                ChannelList._m.m_Channels.Add(other);

                // The display name "NEWS 24" differs in case from the caption "News 24". The times
                // carry +0200, so 10:00 local is 08:00 UTC.
                string xml = "<tv><channel id=\"n\"><display-name>NEWS 24</display-name></channel>" +
                    "<programme start=\"20261214100000 +0200\" stop=\"20261214110000 +0200\" channel=\"n\"><title>At eight UTC</title></programme></tv>";
                string f = Path.Combine(env.Root, "guide.xml.gz");
                // The GZipStream is disposed before the import so the compressed data is complete
                // on disk.
                using (var gz = new GZipStream(File.Create(f), CompressionMode.Compress))
                {
                    byte[] b = Encoding.UTF8.GetBytes(xml);
                    gz.Write(b, 0, b.Length);
                }
                Assert.Equal(1, EpgInstance.ImportXmlTv(NoPCL.API.Owner.File_FromUri(f), news.m_ID.m_DevID));
                var e = EpgInstance.MainStorage.Find(news.m_ID).EpgEvents[0];
                // 10:00 at +02:00 is stored as 08:00 in UtcTime.
                Assert.Equal(new DateTime(2026, 12, 14, 8, 0, 0), e.UtcTime);
                Assert.Null(EpgInstance.MainStorage.Find(other.m_ID));
            }
        }
    
        [Fact]
        public void ZippedGuideOfAListIsImportedAndADamagedOneIsNot()
        {
            using (var env = new TestEnv())
            {
                // Two network sources are registered. Each gets a list whose url-tvg header points
                // to its own zip guide, a device ID numbered i+1 under the IPTV base, and a
                // ListUrl naming that list.
                PEMain.st.peConfig.WriteInt("NetSources", "Count", 2);
                for (int i = 0; i < 2; i++)
                {
                    string name = i == 0 ? "News 24" : "Sport";
                    string list = Path.Combine(env.Root, name + ".m3u"), zip = Path.Combine(env.Root, name + ".zip");
                    File.WriteAllText(list, "#EXTM3U url-tvg=\"" + zip + "\"\n#EXTINF:-1," + name + "\nhttp://127.0.0.1:1/" + name.Length + ".ts\n");
                    // CompressionLevel.None stores the XML as it is, so its text can be found in
                    // the archive bytes and changed below.
                    using (var z = new Ionic.Zip.ZipFile { CompressionLevel = Ionic.Zlib.CompressionLevel.None })
                    {
                        // The guide starts 30 minutes ago, so its events fall around the present.
                        z.AddEntry("guide.xml", XmlTv(DateTime.UtcNow.AddMinutes(-30)));
                        z.Save(zip);
                    }
                    var id = new DeviceIDWT((ushort)(i + 1), Providers.Devices.NetProviders.g_Iptv.m_BaseDeviceID.SubID, ETunerTypes.IPTV);
                    PEMain.st.peConfig.WriteDeviceID("NetSources", "src" + i, id);
                    PEMain.st.peConfig.WriteString(string.Format("Source_{0:X8}", id.m_ID.All), "ListUrl", list);
                }
                // Sport's archive is damaged in transfer: its check sum no longer fits.
                byte[] bad = File.ReadAllBytes(Path.Combine(env.Root, "Sport.zip"));
                // ASCII decoding gives one char per byte, so the string index of "Morning" is also
                // its byte offset in the archive.
                bad[Encoding.ASCII.GetString(bad).IndexOf("Morning")] = (byte)'W';
                File.WriteAllBytes(Path.Combine(env.Root, "Sport.zip"), bad);
                // The settings are saved before the restart so that the restarted service builds
                // both sources from them.
                PEMain.st.peConfig.Save();
                env.Restart();

                string log = Path.Combine(env.Logs, "TaskManager.log");
                // The log is split on "Finish task: Guide", so three pieces mean two guide tasks
                // have finished, one for each source.
                Assert.True(ServiceRun.WaitFor(() => File.Exists(log) && File.ReadAllText(log).Split(new[] { "Finish task: Guide" }, StringSplitOptions.None).Length == 3));
                Channel news = ChannelList._m.m_Channels.Single(c => c.m_Caption == "News 24"), sport = ChannelList._m.m_Channels.Single(c => c.m_Caption == "Sport");
                Assert.Equal("Morning News", EpgInstance.MainStorage.Find(news.m_ID).EpgEvents[0].Caption);
                // Sport has no guide entry at all because its archive was not imported.
                Assert.Null(EpgInstance.MainStorage.Find(sport.m_ID));
            }
        }
    }
}
