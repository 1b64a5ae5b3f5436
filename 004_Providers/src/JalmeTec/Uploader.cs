/*
 * Sends data to the update server in two ways: a batch of files uploaded as multipart POSTs on one
 * background thread, and channel text posted synchronously as a URL-encoded form. Start stops any
 * running upload, stores the file list, leaves MyOnFinish as the only OnFinish handler, clears the
 * stop flag and starts the thread. ThreadProc uploads each file, then InvokeOnFinish raises
 * OnFinish through the SyncController unless a stop was requested. m_LockEventInvoked makes Stop
 * and InvokeOnFinish take turns, so a stop either suppresses the callback or waits until it has
 * finished.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using System.Net;
using System.IO;
using System.Web;
using BaseTypes;
using NoPCL;
using ProvidersEngine;

namespace JalmeTec
{
    public class Uploader
    {
        public static event FinishEventHandler OnFinish = null;
        public delegate void FinishEventHandler(bool ok);

        /// <summary>
        /// Created signaled, this event acts as a lock: each WaitOne takes it, and the matching Set
        /// releases it.
        /// </summary>
        static AutoResetEvent m_LockEventInvoked = new AutoResetEvent(true);
        
        /// <summary>
        /// This manual-reset stop flag stays set after Stop until the next Start resets it.
        /// </summary>
        private static System.Threading.ManualResetEvent m_evTermitate = new System.Threading.ManualResetEvent(false);

        private static bool IsTerminated()
        {
            // The zero timeout only polls the flag and never blocks.
            return m_evTermitate.WaitOne(TimeSpan.FromMilliseconds(0), false);
        }


        static NoPCL.Thread m_Thread = null;

        static List<string> m_FileNames = null;

        public static bool IsAlive()
        {
            try
            {
                return m_Thread != null && API.Owner.Thread_IsAlive(m_Thread);
            }
            catch
            {
            }
            return false;
        }

        public static bool Start(List<string> fnames)
        {
            if (IsAlive())
            {
                Stop();
            }
            
            m_FileNames = fnames;

            // Handlers attached before Start are dropped here; only handlers added after Start
            // will be called for this run.
            OnFinish = null;
            OnFinish += new FinishEventHandler(MyOnFinish);

            m_evTermitate.Reset();

            m_Thread = API.Owner.Thread_Create(new NoPCL.SimpleEventHandler(ThreadProc), "Uploader", true);
            API.Owner.Thread_Start(m_Thread);

            return true;
        }

        public static void Stop()
        {
            if (m_Thread == null)
                return;
            try
            {
                if (!API.Owner.Thread_IsAlive(m_Thread))
                    return;

                // Taking the lock first means the stop flag is never set while InvokeOnFinish is
                // checking it or running the callback.
                m_LockEventInvoked.WaitOne();
                m_evTermitate.Set();
                m_LockEventInvoked.Set();

                // Stop waits at most 10 seconds for the thread, and any exception is ignored.
                API.Owner.Thread_WaitForFinish(m_Thread, TimeSpan.FromSeconds(10));
            }
            catch
            {
            }
        }


        static void MyOnFinish(bool ok)
        {
            ;
        }


        static private void ThreadProc()
        {
            bool bok = false;
            try
            {
                Dictionary<string, string> querystring = new Dictionary<string, string>();
                querystring["MAX_FILE_SIZE"] = "8000000";
                // All files of one batch share this cookie container and this query string.
                CookieContainer cookies = new CookieContainer();

                foreach (string fname in m_FileNames)
                {
                    // One "ok" reply, in any letter case, is enough to report success for the
                    // whole batch. The stop flag is checked after each file, so the file in
                    // progress still completes unless UploadFileEx itself stops early.
                    if (Tools.CfgString.ToLower(UploadFileEx(fname, "http://updates.example/upload_channels.php", "uploaded", "application/zip", querystring, cookies)) == "ok")
                        bok = true;
                    if (IsTerminated())
                        break;
                }
            }
            catch
            {
            }
            // This runs even when an exception ended the loop early, reporting whatever success
            // was reached before it.
            InvokeOnFinish(bok);
        }
                
        static private void InvokeOnFinish(bool ok)
        {
            m_LockEventInvoked.WaitOne();

            if (!IsTerminated())
                if (OnFinish != null)
                    PEMain.st.InitParameters.SyncController.SyncController_Invoke(OnFinish, new object[] { ok });

            m_LockEventInvoked.Set();
        }

        public static bool UploadOnlineChannelSync(Channel NewChannel, bool isClip, List<string> additionText)
        {
            List<string> txt = new List<string>();
            Tools.ItvFunctions.GetChannelAsText(NewChannel, txt);
            if (txt != null)
            {
                for (int i = 0; i < txt.Count; i++)
                {
                    if (txt[i].Length > 4 && txt[i].Substring(0, 4) == "url:")
                    {
                        txt[i] = "url: "+txt[i].Substring(4);
                        break;
                    }
                }
                txt.AddRange(additionText);
                txt.Add("");
                // The clip endpoint is used when the caller asks for it or when IsTorrentTvUrl
                // accepts the channel's URL.
                bool isclip = Tools.MyUrl.IsTorrentTvUrl(NewChannel.m_Url) ? true : false;
                UploadOnlineChannelSync(txt, isClip | isclip);
            }
            // This always returns true, even when no upload was attempted.
            return true;
        }
        
        public static bool UploadOnlineChannelSync(List<string> text, bool isClip)
        {
            try
            {
                StringBuilder s = new StringBuilder();
                foreach (string v in text)
                {
                    s.Append(v);
                    // Every line, the last one included, is followed by CRLF.
                    s.Append("\r\n");
                }

                string urlname = isClip ? "upload_itv_clips.php" : "upload_itv.php";
                WebRequest request = WebRequest.Create("http://updates.example/" + urlname);
                request.Method = "POST";
                request.Timeout = 120000;
                request.ContentType = "application/x-www-form-urlencoded";
                // The body is "message=" followed by the UTF-8 URL-encoded text. The reply is
                // closed unread, and a failure of any step is swallowed, so the caller always sees
                // true.
                byte[] data = Encoding.UTF8.GetBytes("message=" + HttpUtility.UrlEncode(s.ToString(), Encoding.GetEncoding("utf-8")));
                request.ContentLength = data.Length;
                Stream wrt = request.GetRequestStream();
                wrt.Write(data, 0, data.Length);
                wrt.Close();
                WebResponse responce = request.GetResponse();
                responce.Close();

            }
            catch
            {
            }
            return true;
        }


        /// <summary>
        /// Builds a body with one file part: a part header, the raw file bytes, then the boundary
        /// bytes. It returns the server's reply text, or an empty string if a stop cut the upload
        /// short.
        /// </summary>
        public static string UploadFileEx(string uploadfile, string url, string fileFormName, string contenttype, Dictionary<string, string> querystring, CookieContainer cookies)
        {
            if ((fileFormName == null) ||
                (fileFormName.Length == 0))
            {
                fileFormName = "file";
            }

            if ((contenttype == null) ||
                (contenttype.Length == 0))
            {
                contenttype = "application/octet-stream";
            }

            string responseText = "";

            string queryUrlParams = "?";
            if (querystring != null)
            {
                foreach (string name in querystring.Keys)
                {
                    // Pairs are joined without escaping, each followed by '&':
                    // MAX_FILE_SIZE=8000000 gives "?MAX_FILE_SIZE=8000000&". A null dictionary
                    // leaves just "?".
                    queryUrlParams += name + "=" + querystring[name] + "&";
                }
            }
            Uri uri = new Uri(url + queryUrlParams);

            // The boundary is the current UTC tick count in hex behind ten dashes.
            string boundary = "----------" + DateTime.UtcNow.Ticks.ToString("x");

            HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(uri);
            httpWebRequest.CookieContainer = cookies;
            httpWebRequest.ContentType = "multipart/form-data; boundary=" + boundary;
            httpWebRequest.Method = "POST";

            StringBuilder sb = new StringBuilder();
            sb.Append("--");
            sb.Append(boundary);
            sb.Append("\r\n");
            sb.Append("Content-Disposition: form-data; name=\"");
            sb.Append(fileFormName);
            sb.Append("\"; filename=\"");
            sb.Append(Path.GetFileName(uploadfile));
            sb.Append("\"");
            sb.Append("\r\n");
            sb.Append("Content-Type: ");
            sb.Append(contenttype);
            sb.Append("\r\n");
            sb.Append("\r\n");
            string postHeader = sb.ToString();
            byte[] postHeaderBytes = Encoding.UTF8.GetBytes(postHeader);
            byte[] boundaryBytes = Encoding.ASCII.GetBytes("\r\n--" + boundary + "\r\n");

            using FileStream fileStream = new FileStream(uploadfile, FileMode.Open, FileAccess.Read);
            // The declared length is the exact sum of the header, the file and the trailing
            // boundary bytes, which matches what the full write path sends.
            long length = postHeaderBytes.Length + fileStream.Length + boundaryBytes.Length;
            httpWebRequest.ContentLength = length;
            using Stream requestStream = httpWebRequest.GetRequestStream();

            if (!IsTerminated())
            {
                requestStream.Write(postHeaderBytes, 0, postHeaderBytes.Length);
                if (!IsTerminated())
                {
                    // The buffer holds at most 4096 bytes; a 1000-byte file gets a 1000-byte
                    // buffer, and an empty file gets an empty one, so the read loop never runs.
                    byte[] buffer = new Byte[checked((uint)Math.Min(4096, (int)fileStream.Length))];

                    int bytesRead = 0;
                    // The stop flag is polled before each chunk, so a stop can end the copy
                    // midway.
                    while (!IsTerminated() && (bytesRead = fileStream.Read(buffer, 0, buffer.Length)) != 0)
                    {
                        requestStream.Write(buffer, 0, bytesRead);
                    }

                    requestStream.Write(boundaryBytes, 0, boundaryBytes.Length);

                    // The reply is read only when the header was written and no stop came before
                    // the copy; otherwise responseText stays empty.
                    WebResponse httpWebResponse = httpWebRequest.GetResponse();
                    Stream responseStream = httpWebResponse.GetResponseStream();
                    StreamReader streamReader = new StreamReader(responseStream);
                    responseText = streamReader.ReadToEnd();

                    streamReader.Close();
                    responseStream.Close();
                    httpWebResponse.Close();
                }
            }
            fileStream.Close();
            requestStream.Close();

            try
            {
                // The source file is deleted after every attempt that returns normally, whether or
                // not the server accepted it, and errors from the delete are ignored.
                File.Delete(uploadfile);
            }
            catch { }
            return responseText;

        }

    }
}
