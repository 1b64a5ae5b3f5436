// stubs/tvserver: a stand-in of the servers of the online TV services (Cydanor TV, Rodina TV, the
// SyneNia family, OttClub, ShuraTV), which cannot be had here. A small HTTP server on 127.0.0.1
// answers the requests of the providers' commands in each service's own reply format, from the
// data files in tvdata/: accounts are checked (Rodina TV's and SyneNia's hashed passwords computed
// and compared), sessions issued and checked (an unknown or expired one gets the service's relogin
// error), channel lists, stream links built for the asked channel and archive time, guides,
// settings that a set changes, film genres, films and their details.
//
// Usage: tvserver <port> [data folder] [session seconds]
// Services: /cydanor/api/xml, /rodina (its portal: /rodina/portal), /synenia/iptv/api/v1/xml,
// /ottclub, /shura.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Web;

namespace TvServer
{
    public class Server : IDisposable
    {
        class Session
        {
            public string Service, Login;
            public DateTime End;
        }

        HttpListener m_Http = new HttpListener();
        string m_Base;
        TimeSpan m_Ttl;
        DateTime m_GuideBase;
        Dictionary<string, string[]> m_Accounts = new Dictionary<string, string[]>();
        List<string[]> m_Channels, m_Guide, m_Servers, m_Genres, m_Films;
        Dictionary<string, Session> m_Sessions = new Dictionary<string, Session>();
        Dictionary<string, string> m_Rand = new Dictionary<string, string>();
        Dictionary<string, string> m_Settings = new Dictionary<string, string>();
        /// <summary>
        /// The logins granted so far, by service.
        /// </summary>
        public Dictionary<string, int> Logins = new Dictionary<string, int>();

        public Server(int port, string dataDir, int sessionSeconds)
        {
            m_Base = "http://127.0.0.1:" + port;
            m_Ttl = TimeSpan.FromSeconds(sessionSeconds);
            DateTime now = DateTime.UtcNow;
            m_GuideBase = new DateTime(now.Year, now.Month, now.Day, now.Hour, 0, 0, DateTimeKind.Utc);
            foreach (string[] a in Read(dataDir, "accounts.txt"))
                m_Accounts[a[0]] = a;
            m_Channels = Read(dataDir, "channels.txt");
            m_Guide = Read(dataDir, "guide.txt");
            m_Servers = Read(dataDir, "servers.txt");
            m_Genres = Read(dataDir, "genres.txt");
            m_Films = Read(dataDir, "films.txt");
            m_Http.Prefixes.Add(m_Base + "/");
        }

        static List<string[]> Read(string dir, string name)
        {
            return File.ReadAllLines(Path.Combine(dir, name)).Where(l => l.Trim() != "").Select(l => l.Split('|')).ToList();
        }

        public void Start()
        {
            m_Http.Start();
            new Thread(() =>
            {
                while (m_Http.IsListening)
                {
                    HttpListenerContext ctx;
                    try { ctx = m_Http.GetContext(); }
                    catch { break; }
                    ThreadPool.QueueUserWorkItem(_ => Answer(ctx));
                }
            }) { IsBackground = true }.Start();
        }

        public void Dispose()
        {
            m_Http.Close();
        }

        void Answer(HttpListenerContext ctx)
        {
            string body;
            try
            {
                body = Handle(ctx.Request.Url.AbsolutePath.TrimEnd('/'), HttpUtility.ParseQueryString(ctx.Request.Url.Query));
            }
            catch (Exception ex)
            {
                body = null;
                Console.Error.WriteLine(ex);
            }
            ctx.Response.StatusCode = body == null ? 404 : 200;
            byte[] b = Encoding.UTF8.GetBytes(body ?? "not found");
            ctx.Response.ContentType = "text/xml; charset=utf-8";
            ctx.Response.OutputStream.Write(b, 0, b.Length);
            ctx.Response.Close();
        }

        public static string Md5(string s)
        {
            using (MD5 md5 = MD5.Create())
                return string.Concat(md5.ComputeHash(Encoding.ASCII.GetBytes(s)).Select(x => x.ToString("x2")));
        }

        static string X(string s)
        {
            return System.Security.SecurityElement.Escape(s ?? "");
        }

        string NewSession(string service, string login)
        {
            string sid = Guid.NewGuid().ToString("N");
            lock (m_Sessions)
            {
                m_Sessions[sid] = new Session { Service = service, Login = login, End = DateTime.UtcNow + m_Ttl };
                int n;
                Logins.TryGetValue(service, out n);
                Logins[service] = n + 1;
            }
            return sid;
        }

        /// <summary>
        /// The login of a live session of the service, or null.
        /// </summary>
        string Check(string service, string sid)
        {
            Session s;
            lock (m_Sessions)
            {
                if (sid == null || !m_Sessions.TryGetValue(sid, out s) || s.Service != service)
                    return null;
                if (s.End < DateTime.UtcNow)
                {
                    m_Sessions.Remove(sid);
                    return null;
                }
            }
            return s.Login;
        }

        string Setting(string service, string login, string name, string def)
        {
            string v;
            lock (m_Settings)
                return m_Settings.TryGetValue(service + "|" + login + "|" + name, out v) ? v : def;
        }

        void SetSetting(string service, string login, string name, string value)
        {
            lock (m_Settings)
                m_Settings[service + "|" + login + "|" + name] = value;
        }

        string StreamUrl(string service, string login, string id, string start)
        {
            string url = string.Format("{0}/stream/{1}/{2}.ts?server={3}", m_Base, service, id, Setting(service, login, "server", m_Servers[0][0]));
            return string.IsNullOrEmpty(start) ? url : url + "&start=" + start;
        }

        IEnumerable<string[]> Events(string id)
        {
            return m_Guide.Where(g => g[0] == id);
        }

        long Unix(string[] ev, int durationOnly)
        {
            DateTime t = m_GuideBase.AddMinutes(int.Parse(ev[1]) + durationOnly * int.Parse(ev[2]));
            return (long)(t - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
        }

        IEnumerable<string[]> FilmsOf(string genres)
        {
            string[] ids = (genres ?? "").Split('|');
            return m_Films.Where(f => f[1].Split(',').Any(g => ids.Contains(g)));
        }

        string Handle(string path, NameValueCollection q)
        {
            if (path.StartsWith("/cydanor/api/xml/"))
                return Cydanor(path.Substring("/cydanor/api/xml/".Length), q);
            if (path.StartsWith("/synenia/iptv/api/v1/xml/"))
                return SyneNia(path.Substring("/synenia/iptv/api/v1/xml/".Length), q);
            if (path == "/rodina/auth.xml")
                return RodinaAuth(q);
            if (path == "/rodina/portal")
                return RodinaPortal(q);
            if (path.StartsWith("/ottclub/api/"))
                return OttClub(path.Substring("/ottclub/api/".Length));
            if (path == "/shura")
                return Shura(q);
            return null;
        }

        // Cydanor TV: XML replies in <response>; the session goes as SID=...; code 12: no session.
        static string CydanorError(string message, int code)
        {
            return string.Format("<response><error><message>{0}</message><code>{1}</code></error></response>", X(message), code);
        }

        string CydanorSettings(string login)
        {
            StringBuilder sb = new StringBuilder("<settings><stream_server><value>" + Setting("cydanor", login, "server", m_Servers[0][0]) + "</value><list>");
            foreach (string[] s in m_Servers)
                sb.AppendFormat("<item><ip>{0}</ip><descr>{1}</descr></item>", s[0], X(s[1]));
            sb.Append("</list></stream_server><bitrate><value>" + Setting("cydanor", login, "bitrate", "1500") + "</value><list><item><val>1500</val><title>HD</title></item><item><val>900</val><title>SD</title></item></list></bitrate>");
            sb.Append("<http_caching><value>" + Setting("cydanor", login, "http_caching", "1500") + "</value><list><item>1000</item><item>1500</item><item>3000</item></list></http_caching></settings>");
            return sb.ToString();
        }

        string Cydanor(string cmd, NameValueCollection q)
        {
            if (cmd == "login")
            {
                string[] a;
                if (!m_Accounts.TryGetValue(q["login"] ?? "", out a) || a[1] != q["pass"])
                    return CydanorError("Wrong login or password", 4);
                return string.Format("<response><sid>{0}</sid><sid_name>SID</sid_name>{1}</response>", NewSession("cydanor", a[0]), CydanorSettings(a[0]));
            }
            string login = Check("cydanor", q["SID"]);
            if (login == null)
                return CydanorError("Session expired", 12);
            StringBuilder sb = new StringBuilder("<response>");
            switch (cmd)
            {
                case "logout":
                    lock (m_Sessions) m_Sessions.Remove(q["SID"]);
                    break;
                case "get_url":
                    sb.AppendFormat("<url>{0} :http-caching=1500</url>", X(StreamUrl("cydanor", login, q["cid"], q["gmt"])));
                    break;
                case "vod_geturl":
                    sb.AppendFormat("<url>{0}</url>", X(StreamUrl("cydanor", login, "vod" + q["fileid"], null)));
                    break;
                case "settings":
                    sb.Append(CydanorSettings(login));
                    break;
                case "settings_set":
                    string var = q["var"] == "stream_server" ? "server" : q["var"];
                    if (var == "server" && !m_Servers.Any(s => s[0] == q["val"]))
                        return CydanorError("Unknown server", 20);
                    SetSetting("cydanor", login, var, q["val"]);
                    sb.Append(CydanorSettings(login));
                    break;
                case "channel_list":
                    sb.Append("<channels>");
                    foreach (string[] c in m_Channels)
                        sb.AppendFormat("<item><id>{0}</id><name>{1}</name><group>{2}</group><icon>/img/{3}</icon><archive>{4}</archive></item>", c[0], X(c[1]), X(c[2]), c[3], c[4]);
                    sb.Append("</channels>");
                    break;
                case "epg":
                    sb.Append("<epg>");
                    foreach (string[] e in Events(q["cid"]))
                        sb.AppendFormat("<item><ut_start>{0}</ut_start><ut_end>{1}</ut_end><progname>{2}</progname><description>{3}</description></item>", Unix(e, 0), Unix(e, 1), X(e[3]), X(e[4]));
                    sb.Append("</epg>");
                    break;
                case "vod_genres":
                    sb.Append("<genres>");
                    foreach (string[] g in m_Genres)
                        sb.AppendFormat("<item><id>{0}</id><name>{1}</name></item>", g[0], X(g[1]));
                    sb.Append("</genres>");
                    break;
                case "vod_list":
                    sb.Append("<rows>");
                    foreach (string[] f in FilmsOf(q["genre"]))
                        sb.AppendFormat("<item><id>{0}</id><genres>{4}</genres><name>{1}</name><year>{2}</year><description>{3}</description><poster>/img/film{0}.jpg</poster></item>", f[0], X(f[2]), f[3], X(f[4]), CydanorGenres(f));
                    sb.Append("</rows>");
                    break;
                case "vod_info":
                    string[] film = m_Films.FirstOrDefault(f => f[0] == q["id"]);
                    if (film == null)
                        return CydanorError("No film", 30);
                    sb.AppendFormat("<film><id>{0}</id><name>{1}</name><year>{2}</year><description>{3}</description><videos>", film[0], X(film[2]), film[3], X(film[4]));
                    int num = 1;
                    foreach (string v in film[5].Split(','))
                        sb.AppendFormat("<item><id>{0}</id><title>Part {1}</title><format>mp4</format><num>{1}</num></item>", v, num++);
                    sb.Append("</videos><genres>" + CydanorGenres(film) + "</genres></film>");
                    break;
                default:
                    return null;
            }
            return sb.Append("</response>").ToString();
        }

        // The genres of a film, as items of a film list or a film's details.
        string CydanorGenres(string[] film)
        {
            return string.Concat(m_Genres.Where(g => film[1].Split(',').Contains(g[0])).Select(g => string.Format("<item><id>{0}</id><name>{1}</name></item>", g[0], X(g[1]))));
        }

        // SyneNia family: XML replies in <response>; sid=...; STIMEOUT: no session.
        static string SyneNiaError(string code, string message)
        {
            return string.Format("<response><error><code>{0}</code><message>{1}</message></error></response>", code, X(message));
        }

        string SyneNiaSettings(string login)
        {
            StringBuilder sb = new StringBuilder("<settings><media_server_id>" + Setting("synenia", login, "server", m_Servers[0][0]) + "</media_server_id><media_servers>");
            foreach (string[] s in m_Servers)
                sb.AppendFormat("<item><id>{0}</id><title>{1}</title></item>", s[0], X(s[1]));
            return sb.Append("</media_servers></settings>").ToString();
        }

        string SyneNia(string cmd, NameValueCollection q)
        {
            if (cmd == "login")
            {
                string[] a;
                if (!m_Accounts.TryGetValue(q["login"] ?? "", out a) || Md5(Md5(a[0]) + Md5(a[1])) != q["pass"])
                    return SyneNiaError("AUTH", "Wrong login or password");
                return string.Format("<response><sid>{0}</sid><sid_name>sid</sid_name>{1}</response>", NewSession("synenia", a[0]), SyneNiaSettings(a[0]));
            }
            string login = Check("synenia", q["sid"]);
            if (login == null)
                return SyneNiaError("STIMEOUT", "Session expired");
            StringBuilder sb = new StringBuilder("<response>");
            switch (cmd)
            {
                case "logout":
                    lock (m_Sessions) m_Sessions.Remove(q["sid"]);
                    break;
                case "get_url_tv":
                case "get_url_radio":
                    sb.AppendFormat("<url>{0} :http-caching=1500</url>", X(StreamUrl("synenia", login, q["cid"], q["uts"])));
                    break;
                case "get_settings":
                    sb.Append(SyneNiaSettings(login));
                    break;
                case "set":
                    if (q["var"] != "media_server_id" || !m_Servers.Any(s => s[0] == q["val"]))
                        return SyneNiaError("None", "Unable to set value.");
                    SetSetting("synenia", login, "server", q["val"]);
                    sb.AppendFormat("<media_server_id>{0}</media_server_id>", q["val"]);
                    break;
                case "get_list_tv":
                    sb.Append("<channels>");
                    foreach (string[] c in m_Channels)
                        sb.AppendFormat("<item><id>{0}</id><name>{1}</name><group>{2}</group><icon>/img/{3}</icon><archive>{4}</archive></item>", c[0], X(c[1]), X(c[2]), c[3], c[4]);
                    sb.Append("</channels>");
                    break;
                case "get_epg":
                    sb.Append("<epg>");
                    foreach (string[] e in Events(q["cid"]))
                        sb.AppendFormat("<item><begin>{0}</begin><end>{1}</end><title>{2}</title><description>{3}</description></item>", Unix(e, 0), Unix(e, 1), X(e[3]), X(e[4]));
                    sb.Append("</epg>");
                    break;
                default:
                    return null;
            }
            return sb.Append("</response>").ToString();
        }

        // Rodina TV: items named by their first attribute; the portal after the login is its own
        // address; a bad token gets a message.
        static string Item(string name, object value)
        {
            return string.Format("<item name=\"{0}\">{1}</item>", name, X(value.ToString()));
        }

        static string RodinaMessage(string message)
        {
            return "<response>" + Item("message", message) + "</response>";
        }

        string RodinaAuth(NameValueCollection q)
        {
            if (q["sid"] == null)
            {
                string sid = Guid.NewGuid().ToString("N"), rand = Guid.NewGuid().ToString("N").Substring(0, 8);
                lock (m_Rand) m_Rand[sid] = rand;
                return "<response>" + Item("sid", sid) + Item("rand", rand) + "</response>";
            }
            string r;
            string[] a;
            lock (m_Rand)
            {
                if (!m_Rand.TryGetValue(q["sid"], out r))
                    return RodinaMessage("Unknown sid");
                m_Rand.Remove(q["sid"]);
            }
            if (!m_Accounts.TryGetValue(q["login"] ?? "", out a) || Md5(r + Md5(a[1])) != q["passwd"])
                return RodinaMessage("Wrong login or password");
            return "<response>" + Item("portal", m_Base + "/rodina/portal") + Item("token", NewSession("rodina", a[0])) + Item("ttl", (int)m_Ttl.TotalSeconds) + "</response>";
        }

        string RodinaPortal(NameValueCollection q)
        {
            string login = Check("rodina", q["token"]);
            if (login == null)
                return RodinaMessage("Token expired");
            string[] keys = (q["key"] ?? "").Split('|'), values = (q["value"] ?? "").Split('|');
            Func<string, string> arg = k => Array.IndexOf(keys, k) >= 0 && Array.IndexOf(keys, k) < values.Length ? values[Array.IndexOf(keys, k)] : null;
            StringBuilder sb = new StringBuilder("<response>");
            switch (q["query"])
            {
                case "get_url":
                    string id = arg("number") ?? (arg("lid") != null ? "vod" + arg("lid") : "film" + arg("fid"));
                    sb.Append(Item("url", StreamUrl("rodina", login, id, arg("start"))));
                    break;
                case "get_settings":
                    sb.Append(Item("dc", Setting("rodina", login, "server", m_Servers[0][0])) + Item("bitrate", Setting("rodina", login, "bitrate", "1500")) + "<array name=\"dc\">");
                    foreach (string[] s in m_Servers)
                        sb.Append("<row>" + Item("number", s[0]) + Item("title", s[1]) + "</row>");
                    sb.Append("</array><array name=\"bitrate\"><row>" + Item("number", 1500) + Item("title", "HD") + "</row><row>" + Item("number", 900) + Item("title", "SD") + "</row></array>");
                    break;
                case "set_settings":
                    if (arg("dc") != null && !m_Servers.Any(s => s[0] == arg("dc")))
                        return RodinaMessage("Unknown server");
                    if (arg("dc") != null)
                        SetSetting("rodina", login, "server", arg("dc"));
                    if (arg("bitrate") != null)
                        SetSetting("rodina", login, "bitrate", arg("bitrate"));
                    break;
                case "get_channels":
                    foreach (string[] c in m_Channels)
                        sb.Append("<row>" + Item("number", c[0]) + Item("title", c[1]) + Item("group", c[2]) + Item("icon", m_Base + "/img/" + c[3]) + Item("has_record", c[4]) + "</row>");
                    break;
                case "get_epg":
                    foreach (string[] e in Events(arg("number")))
                        sb.Append("<row>" + Item("start", Unix(e, 0)) + Item("end", Unix(e, 1)) + Item("title", e[3]) + Item("description", e[4]) + "</row>");
                    break;
                case "get_cinema_genres":
                    foreach (string[] g in m_Genres)
                        sb.Append("<row>" + Item("number", g[0]) + Item("title", g[1]) + "</row>");
                    break;
                case "get_cinema_films":
                    foreach (string[] f in arg("num_genre") == null ? m_Films : FilmsOf(arg("num_genre")))
                        sb.Append("<row>" + Item("fid", f[0]) + Item("title", f[2]) + Item("year", f[3]) + Item("small_desc", f[4]) + Item("small_cover", m_Base + "/img/film" + f[0] + ".jpg") + "</row>");
                    break;
                case "get_cinema_desc":
                    string[] film = m_Films.FirstOrDefault(f => f[0] == arg("fid"));
                    if (film == null)
                        return RodinaMessage("No film");
                    sb.Append(Item("title", film[2]) + Item("full_desc", film[4]) + Item("pub_date", film[3] + "-01-01") + "<array name=\"genres\">");
                    foreach (string[] g in m_Genres.Where(g => film[1].Split(',').Contains(g[0])))
                        sb.Append("<row>" + Item("number", g[0]) + Item("title", g[1]) + "</row>");
                    sb.Append("</array><array name=\"files\">");
                    int num = 1;
                    foreach (string v in film[5].Split(','))
                        sb.Append("<row>" + Item("title", "Part " + num++) + "<array name=\"qualities\"><row>" + Item("lid", v) + Item("quality_number", 1) + "</row></array></row>");
                    sb.Append("</array>");
                    break;
                default:
                    return RodinaMessage("Unknown query");
            }
            return sb.Append("</response>").ToString();
        }

        // OttClub: no login; the list and the guide are open, the stream links carry the login.
        string OttClub(string cmd)
        {
            StringBuilder sb = new StringBuilder("<list>");
            if (cmd == "channel_now.xml")
            {
                foreach (string[] c in m_Channels)
                    sb.AppendFormat("<channel><ch_id>{0}</ch_id><channel_name>{1}</channel_name><img>{2}</img>{3}<category><name>{4}</name></category></channel>", c[0], X(c[1]), c[3], c[4] != "0" ? "<rec>1</rec>" : "", X(c[2]));
            }
            else if (cmd.StartsWith("epg/") && cmd.EndsWith(".xml"))
            {
                foreach (string[] e in Events(cmd.Substring(4, cmd.Length - 8)))
                    sb.AppendFormat("<item><start>{0}</start><stop>{1}</stop><name>{2}</name><descr>{3}</descr></item>", Unix(e, 0), Unix(e, 1), X(e[3]), X(e[4]));
            }
            else
                return null;
            return sb.Append("</list>").ToString();
        }

        // ShuraTV: the login is the list's uid; the list carries the links (plain and HLS).
        string Shura(NameValueCollection q)
        {
            StringBuilder sb = new StringBuilder("<list>");
            if (!m_Accounts.ContainsKey(q["uid"] ?? ""))
                return sb.Append("</list>").ToString();
            if (q["epg"] != null)
            {
                foreach (string[] e in Events(q["epg"]))
                    sb.AppendFormat("<prog><start>{0}</start><stop>{1}</stop><name>{2}</name><descr>{3}</descr></prog>", Unix(e, 0), Unix(e, 1), X(e[3]), X(e[4]));
            }
            else
            {
                foreach (string[] c in m_Channels)
                {
                    string url = StreamUrl("shura", q["uid"], c[0], null) + "&srv=" + q["srv"];
                    sb.AppendFormat("<feed id=\"{0}\"><name>{1}</name><url>{2}</url><url_hls>{3}</url_hls><archive>{4}</archive></feed>", c[0], X(c[1]), X(url), X(url.Replace(".ts?", ".m3u8?")), c[4]);
                }
            }
            return sb.Append("</list>").ToString();
        }
    }

    static class Program
    {
        static int Main(string[] args)
        {
            int port;
            if (args.Length < 1 || !int.TryParse(args[0], out port))
            {
                Console.Error.WriteLine("Usage: tvserver <port> [data folder] [session seconds]");
                return 1;
            }
            string data = args.Length > 1 ? args[1] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "tvdata");
            int ttl = args.Length > 2 ? int.Parse(args[2]) : 3600;
            using (Server s = new Server(port, data, ttl))
            {
                s.Start();
                Console.WriteLine("tvserver on http://127.0.0.1:" + port + "/");
                Thread.Sleep(Timeout.Infinite);
            }
            return 0;
        }
    }
}
