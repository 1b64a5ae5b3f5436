/*
 * Runs the online TV services end to end against a local HTTP server fed from the tvdata folder.
 * Each test picks a free port, starts the server, writes the account and the server URL into the
 * providers' settings, enables the chosen services and restarts the environment. Results arrive
 * asynchronously and are polled for: channel lists, guide events, fresh stream links, logging in
 * again after a session expires, login errors, server switching, and the film catalogue. The class
 * implements IVodUI so that VodManager's callbacks set volatile flags, which the polling loops
 * read.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using BaseTypes;
using ChList;
using Providers;
using Providers.Devices;
using Providers.OTTBase;
using Tests.Core;
using VOD;
using Xunit;

namespace Tests.Online
{
    /// <summary>
    /// The online services as the program creates them from the providers' ini, against the
    /// stand-in of their servers (stubs/tvserver).
    /// </summary>
    public class OnlineTests : IVodUI
    {
        /// <summary>
        /// Each key is the path a service uses on the server after the base URL. Some keys include
        /// an API subpath, and Enable appends them to url as they stand.
        /// </summary>
        static readonly Dictionary<string, NetProviders.MetaProvider> g_Meta = new Dictionary<string, NetProviders.MetaProvider>
        {
            { "cydanor/api/xml", NetProviders.g_CydanorTv }, { "rodina", NetProviders.g_RodinaTv },
            { "synenia/iptv/api/v1/xml", NetProviders.g_SyneNia }, { "ottclub", NetProviders.g_OttClub }, { "shura", NetProviders.g_ShuraTV },
        };
        /// <summary>
        /// All keys, used to enable every service at once.
        /// </summary>
        static readonly string[] g_All = g_Meta.Keys.ToArray();

        internal static TvServer.Server Serve(int sessionSeconds, out string url)
        {
            // Binding port 0 lets the system choose a free port. The listener is stopped at once
            // so that the server can bind that port.
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            url = "http://127.0.0.1:" + port + "/";
            // The data folder sits next to the test assembly. sessionSeconds is how long a login
            // stays valid, and the expiry tests set it to 2 or 4.
            var s = new TvServer.Server(port, Path.Combine(Path.GetDirectoryName(typeof(OnlineTests).Assembly.Location), "tvdata"), sessionSeconds);
            s.Start();
            return s;
        }

        /// <summary>
        /// The services switched on with their account and server in the providers' ini, then the
        /// sources started again.
        /// </summary>
        static void Enable(TestEnv env, string url, string login, string password, params string[] services)
        {
            foreach (string s in services)
            {
                // Each service's settings section is named after its base device ID in eight hex
                // digits.
                string key = string.Format("Source_{0:X8}", g_Meta[s].m_BaseDeviceID.m_ID.All);
                PEMain.st.peConfig.WriteString(key, "Login", login);
                PEMain.st.peConfig.WriteString(key, "Password", password);
                PEMain.st.peConfig.WriteString(key, "ApiServerUrl", url + s);
            }
            // Only the listed services are enabled. The restart then creates their providers with
            // the settings just written.
            EnabledNetDevicesList.SaveNetDeviceList(services.Select(s => g_Meta[s].m_BaseDeviceID).ToList());
            env.Restart();
        }

        static DeviceID Dev(string s)
        {
            return g_Meta[s].m_BaseDeviceID.m_ID;
        }

        static IProviderExtApi Ext(string s)
        {
            return ((OTTBaseProviderType)ProvidersManager._m.FindProviderForDeviceID(Dev(s)).GetProviderType()).GetProviderExtApi();
        }

        static bool WaitFor(Func<bool> cond)
        {
            for (int i = 0; i < 150; i++)
            {
                // InvalidOperationException is swallowed because a condition can enumerate a list
                // while another thread changes it. There are up to 150 tries 100 ms apart, about
                // 15 seconds, plus one final check.
                try { if (cond()) return true; } catch (InvalidOperationException) { }
                Thread.Sleep(100);
            }
            return cond();
        }

        List<Channel> ChannelsOf(string s)
        {
            // The shared list is copied with ToList before filtering, and channels are matched on
            // their full device ID.
            return ChannelList._m.m_Channels.ToList().FindAll(c => c.m_ID.m_DevID.All == Dev(s).All);
        }

        /// <summary>
        /// What the service does before it opens a channel: the provider is asked for a fresh link,
        /// which the service's EngineAndProvidersManager puts into the channel it opens.
        /// </summary>
        static string OpenChannel(TestEnv env, string s, int id, DateTime archiveStart)
        {
            // A bare channel holding only the OTT channel number and the service's device ID is
            // enough for the provider to build its link.
            var ch = new Channel { m_ID = new ChannelID(new OttID(EOttIdType.Channel, (ulong)id), Dev(s)) };
            Tools.ItvFunctions.SetChannelFakeAudioVideoPids(ch, true);
            // The call only starts the request. The link arrives later in ch.m_Url, so that field
            // is polled. DateTime.MinValue asks for the live stream; any other time asks for the
            // archive from that time.
            Assert.True(ProvidersManager._m.FindProviderForDeviceID(Dev(s)).UpdateDynamicUrlBeforeOpenChannel(new GetUrlBaseParams(ch, archiveStart), env.Manager, false));
            Assert.True(WaitFor(() => ch.m_Url != null));
            return ch.m_Url;
        }

        [Fact]
        public void EachServiceLogsInAndItsChannelListLands()
        {
            string url;
            using (var server = Serve(3600, out url))
            using (var env = new TestEnv())
            {
                Enable(env, url, "demo", "demo", g_All);
                foreach (string s in g_All)
                    Assert.True(WaitFor(() => ChannelsOf(s).Count == 3), s);
                Channel first = ChannelsOf("cydanor/api/xml").Single(c => c.m_Caption == "First");
                Assert.Equal("News", first.m_ProviderName);
                // A channel in the list holds the delayed-URL marker instead of a link, because
                // the real link is only fetched when the channel opens.
                Assert.Equal(Channel.GetDelayedUrl(), first.m_Url);
                Assert.Equal(TimeSpan.FromDays(3), first.ArchiveRecordTime);
                Assert.Equal(url + "cydanor/img/1.png", first.m_LogoUrl);
                Assert.StartsWith(url + "stream/shura/1.m3u8?", ChannelsOf("shura").Single(c => c.m_Caption == "First").m_Url);
                // Logins holds one entry per service key that logged in, and here three keys
                // appear.
                Assert.Equal(3, server.Logins.Count);
            }
        }

        [Fact]
        public void EachServiceGuideLandsInTheGuide()
        {
            string url;
            using (var server = Serve(3600, out url))
            using (var env = new TestEnv())
            {
                Enable(env, url, "demo", "demo", g_All);
                foreach (string s in g_All)
                {
                    var id = new ChannelID(new OttID(EOttIdType.Channel, 1), Dev(s));
                    // Guide events can arrive after the channel list, so each service is polled.
                    // The current event and the one an hour earlier must both be found.
                    Assert.True(WaitFor(() => EPG.EpgInstance.GetEpgItemForRecord(id, DateTime.UtcNow) != null), s);
                    Assert.Equal("Evening news", EPG.EpgInstance.GetEpgItemForRecord(id, DateTime.UtcNow).Caption);
                    Assert.Equal("Morning news", EPG.EpgInstance.GetEpgItemForRecord(id, DateTime.UtcNow.AddHours(-1)).Caption);
                }
            }
        }

        [Fact]
        public void BeforeAChannelOpensTheProviderFetchesAFreshLink()
        {
            string url;
            using (var server = Serve(3600, out url))
            using (var env = new TestEnv())
            {
                Enable(env, url, "demo", "demo", "cydanor/api/xml", "rodina", "synenia/iptv/api/v1/xml", "ottclub");
                DateTime start = DateTime.UtcNow.AddHours(-1);
                // Whole seconds since the Unix epoch. The services put this value in the link as
                // start or, for the last service, as timeshift.
                long unix = (long)(start - new DateTime(1970, 1, 1)).TotalSeconds;
                // The same channel opened live and then from the archive differs only by the added
                // start parameter.
                Assert.Equal(url + "stream/cydanor/2.ts?server=1", OpenChannel(env, "cydanor/api/xml", 2, DateTime.MinValue));
                Assert.Equal(url + "stream/cydanor/2.ts?server=1&start=" + unix, OpenChannel(env, "cydanor/api/xml", 2, start));
                Assert.Equal(url + "stream/rodina/3.ts?server=1&start=" + unix, OpenChannel(env, "rodina", 3, start));
                Assert.Equal(url + "stream/synenia/1.ts?server=1", OpenChannel(env, "synenia/iptv/api/v1/xml", 1, DateTime.MinValue));
                // StartsWith is used because timenow depends on the moment of the request.
                Assert.StartsWith(url + "ottclub/stream/demo/2.m3u8?timeshift=" + unix + "&timenow=", OpenChannel(env, "ottclub", 2, start));
            }
        }

        [Fact]
        public void ExpiredSessionLogsInAgain()
        {
            string url;
            using (var server = Serve(2, out url))
            using (var env = new TestEnv())
            {
                string[] services = { "cydanor/api/xml", "synenia/iptv/api/v1/xml" };
                Enable(env, url, "demo", "demo", services);
                foreach (string s in services)
                    Assert.EndsWith("/1.ts?server=1", OpenChannel(env, s, 1, DateTime.MinValue));
                // Sessions last two seconds here, so after three seconds both have ended. The
                // second round of opens must log in again, which the login counts then show.
                Thread.Sleep(3000);
                foreach (string s in services)
                    Assert.EndsWith("/1.ts?server=1", OpenChannel(env, s, 1, DateTime.MinValue));
                Assert.True(server.Logins["cydanor"] >= 2);
                Assert.True(server.Logins["synenia"] >= 2);
            }
        }

        [Fact]
        public void LoginWithReservedCharactersReachesTheServerWhole()
        {
            string url;
            using (var server = Serve(3600, out url))
            using (var env = new TestEnv())
            {
                string[] services = { "cydanor/api/xml", "rodina", "synenia/iptv/api/v1/xml", "shura" };
                // The login and password hold +, &, #, =, spaces and a non-ASCII letter, all of
                // which have a meaning in URLs or form data. The lists landing with no login
                // errors shows they reached the server whole.
                Enable(env, url, "tv+fan & co #1 ü", "p&ss=w+rd #ü", services);
                foreach (string s in services)
                    Assert.True(WaitFor(() => ChannelsOf(s).Count == 3), s);
                Assert.Equal(3, server.Logins.Count);
                Assert.Equal(0, env.BackApi.LoginErrors);
            }
        }

        [Fact]
        public void WrongPasswordReachesTheLoginErrorCall()
        {
            string url;
            using (var server = Serve(3600, out url))
            using (var env = new TestEnv())
            {
                // Both services must report the rejected password through the login error call,
                // which BackApi.LoginErrors counts, and no channels come from rodina.
                Enable(env, url, "demo", "wrong", "rodina", "synenia/iptv/api/v1/xml");
                Assert.True(WaitFor(() => env.BackApi.LoginErrors >= 2));
                Assert.Empty(ChannelsOf("rodina"));
            }
        }

        [Fact]
        public void SettingsAreReadAndAChangedServerIsSaved()
        {
            string url;
            using (var server = Serve(3600, out url))
            using (var env = new TestEnv())
            {
                string[] services = { "cydanor/api/xml", "rodina", "synenia/iptv/api/v1/xml" };
                Enable(env, url, "demo", "demo", services);
                foreach (string s in services)
                {
                    SessionSettings got = null;
                    // The settings come back through a callback, so got is polled for.
                    Ext(s).ProviderExtApi_RequestSettings(ss => got = ss);
                    Assert.True(WaitFor(() => got != null), s);
                    Assert.Equal("1", got.m_SourceServer);
                    // The server offers two choices, "1" for Europe and "2" for America. After the
                    // switch to "2", the settings and the server parameter of a new link must both
                    // show it.
                    Assert.Equal(new[] { "Europe", "America" }, got.m_SourceServerValues.Select(v => v.Caption));
                    var change = new SessionSettings();
                    change.SetSettingsFrom(got);
                    change.m_SourceServer = "2";
                    Assert.True(Ext(s).ProviderExtApi_ChangeServerSettingsIfNeed(change));
                    got = null;
                    Ext(s).ProviderExtApi_RequestSettings(ss => got = ss);
                    Assert.True(WaitFor(() => got != null), s);
                    Assert.Equal("2", got.m_SourceServer);
                    Assert.EndsWith("/1.ts?server=2", OpenChannel(env, s, 1, DateTime.MinValue));
                }
                // A server the service refuses leaves the one in use in the settings (the link
                // request comes after the change in the same queue).
                foreach (string s in new[] { "cydanor/api/xml", "synenia/iptv/api/v1/xml" })
                {
                    // The change starts from the settings held locally. ChangeServerSettingsIfNeed
                    // returns true even for the refused server 9, so the refusal shows only in the
                    // settings and links that follow.
                    var change = new SessionSettings();
                    change.SetSettingsFrom(Ext(s).ProviderExtApi_GetStaticWayServerSettings());
                    change.m_SourceServer = "9";
                    Assert.True(Ext(s).ProviderExtApi_ChangeServerSettingsIfNeed(change));
                    Assert.EndsWith("/1.ts?server=2", OpenChannel(env, s, 1, DateTime.MinValue));
                    Assert.Equal("2", Ext(s).ProviderExtApi_GetStaticWayServerSettings().m_SourceServer);
                }
            }
        }

        /// <summary>
        /// These flags may be written from VodManager's callbacks on another thread and are read in
        /// WaitFor.
        /// </summary>
        volatile bool m_bStarted, m_bFiles, m_bDetails;
        volatile VodFilm m_Details;
        volatile string m_FilesErr, m_DetailsErr;
        /// <summary>
        /// A null or empty error means the start succeeded.
        /// </summary>
        public void IVodUI_AfterStarted(string err) { m_bStarted = err == null || err == ""; }
        public void IVodUI_FilesReceived(string err) { m_FilesErr = err; m_bFiles = true; }
        public void IVodUI_FileDetailsReceived(VodFilm film, string err) { m_DetailsErr = err; m_Details = film; m_bDetails = true; }

        [Fact]
        public void FilmsByGenreAndAFilmsDetails()
        {
            string url;
            using (var server = Serve(3600, out url))
            using (var env = new TestEnv())
            {
                string[] services = { "cydanor/api/xml", "rodina" };
                Enable(env, url, "demo", "demo", services);
                foreach (string s in services)
                {
                    // The flags are reset for each service so that the waits below only see that
                    // service's callbacks.
                    m_bStarted = m_bFiles = false;
                    IVodSource src = Ext(s).ProviderExtApi_GetVodSource();
                    var vod = new VodManager(src, this);
                    vod.AsyncStart();
                    Assert.True(WaitFor(() => m_bStarted), s);
                    VodGenre drama = vod.GetGenres().Single(g => g.Caption == "Drama");
                    // Once the files callback fires, the films of the same genre are read straight
                    // from the source below.
                    vod.ReuqestFilmsOrFromBase(drama);
                    Assert.True(WaitFor(() => m_bFiles), s);
                    List<VodFilm> films = src.IVodSource_GetFilmsList().Request(new VodRequestParams { Genre = drama });
                    // Sorted by caption so that the server's order does not matter.
                    Assert.Equal(new[] { "Long Road", "Sad Clown" }, films.Select(f => f.Caption).OrderBy(c => c));
                    // Asked twice, the details come the same.
                    for (int i = 0; i < 2; i++)
                    {
                        m_Details = null;
                        vod.RequestDetails(films.Single(f => f.Caption == "Long Road"));
                        Assert.True(WaitFor(() => m_Details != null), s);
                        // The files of all series of Long Road, by ID: 101 and 102.
                        Assert.Equal(new[] { "101", "102" }, m_Details.Series.SelectMany(x => x.Files).Select(f => f.ID.AsString()));
                    }
                    Assert.Equal("Drama", m_Details.Genres.Single().Caption);
                }
            }
        }

        /// <summary>
        /// Film list items carry their genres as nested items with their own ids; once the server
        /// has ended the session (it tells the client no end time), a film list or a film's
        /// details come back as its error.
        /// </summary>
        [Fact]
        public void FilmListIDsAndTheErrorOfAnEndedSession()
        {
            string url;
            // Sessions last four seconds. The 4.5-second sleep below ends the session before the
            // second round of requests.
            using (var server = Serve(4, out url))
            using (var env = new TestEnv())
            {
                Enable(env, url, "demo", "demo", "cydanor/api/xml");
                m_bStarted = m_bFiles = false;
                IVodSource src = Ext("cydanor/api/xml").ProviderExtApi_GetVodSource();
                var vod = new VodManager(src, this);
                vod.AsyncStart();
                Assert.True(WaitFor(() => m_bStarted));
                VodGenre drama = vod.GetGenres().Single(g => g.Caption == "Drama");
                vod.ReuqestFilmsOrFromBase(drama);
                Assert.True(WaitFor(() => m_bFiles));
                List<VodFilm> films = src.IVodSource_GetFilmsList().Request(new VodRequestParams { Genre = drama });
                // The IDs are those of the film items, 10 and 12, not of the genre items nested
                // inside them.
                Assert.Equal(new[] { "10", "12" }, films.Select(f => f.ID.AsString()).OrderBy(id => id));

                Thread.Sleep(4500);
                m_bFiles = m_bDetails = false;
                // A genre not requested before is used for the request after the session has
                // ended.
                vod.ReuqestFilmsOrFromBase(vod.GetGenres().Single(g => g.Caption == "Comedy"));
                Assert.True(WaitFor(() => m_bFiles));
                Assert.Equal("Session expired", m_FilesErr);
                vod.RequestDetails(films.First());
                Assert.True(WaitFor(() => m_bDetails));
                Assert.Equal("Session expired", m_DetailsErr);
                // On error, no film is passed to the details callback.
                Assert.Null(m_Details);
            }
        }
    }
}
