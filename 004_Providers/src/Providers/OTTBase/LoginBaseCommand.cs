/*
 * Sends a login request and turns the server's reply into a Session. Do sets the session state to
 * Loging and hands the URL from MakeUrl to the download router along with this command.
 * ApplyResult parses the reply through ParseResult and passes the resulting session to
 * ApiManagerBase.ApplyLoginSession. An error from the router cancels the login.
 */
using System;
using BaseTypes;

namespace Providers.OTTBase
{
    // This command implements authentication on the server via user name and password

    internal class LoginBaseCommand : ApiCommand
    {
        public override bool Do()
        {
            ApiManagerBase.m_Log.WriteLine("Loging...");
            ApiManagerBase.m_SessionState = ApiManagerBase.ESessionState.Loging;

            ApiManagerBase.DownloadRouter(MakeUrl(), this);
            return true;
        }

        internal LoginBaseCommand(ApiManagerBase manager) : base(manager)
        {
            // ApplyResult raises this private event through the sync controller, so
            // ApplyLoginSession runs there rather than on the thread that delivered the reply.
            OnApplyLoginSessionUI += ApiManagerBase.ApplyLoginSession;
        }

        protected virtual string MakeUrl()
        {
            return "";
        }

        internal override string GetApiCommandCaption()
        {
            return "Login";
        }

        public override void OnError(string err, ref bool repeat)
        {
            base.OnError(err,ref repeat);
            ApiManagerBase.CancelLoging();
        }

        private delegate void ApplyLoginSessionUIHandler(Session session, string err);
        private event ApplyLoginSessionUIHandler OnApplyLoginSessionUI;

        public override bool ApplyResult(string text, out bool repeat)
        {
            base.ApplyResult(text, out repeat);

            // In offline mode the saved debug XML replaces the server reply; otherwise the real
            // reply is stored under "Login" for later offline runs.
            if (OTTBase.ApiManagerBase.bOfflineMode)
                text = GetDebugXmlText();
            else
                SaveForDebug("Login", text);

            string err = "";
            // A leading U+FEFF byte order mark is removed so that the parser sees the markup from
            // its first character.
            if (!string.IsNullOrEmpty(text) && text[0] == (char)65279)
                text = text.Remove(0, 1);
            Session session = ParseResult(text, out err);
            // Offline, a fixed SID and name are set and the session is applied directly. Online,
            // the session and error go through the sync controller.
            if (OTTBase.ApiManagerBase.bOfflineMode)
            {
                session.m_SID = "123";
                session.m_SidName = "name";

                ApiManagerBase.ApplyLoginSession(session, "");
            }
            else
                PEMain.st.InitParameters.SyncController.SyncController_BeginInvoke(OnApplyLoginSessionUI, session, err);
            return true;
        }

        /// <summary>
        /// Each of the 16 hash bytes becomes two hex digits, giving 32 characters that are then
        /// lowercased. The input is read as ASCII.
        /// </summary>
        internal static string CalculateMD5Hash(string input)
        {
            // Use input string to calculate MD5 hash
            System.Security.Cryptography.MD5 md5 = System.Security.Cryptography.MD5.Create();
            byte[] inputBytes = System.Text.Encoding.ASCII.GetBytes(input);
            byte[] hash = md5.ComputeHash(inputBytes);

            // Convert the byte array to hexadecimal string
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            for (int i = 0; i < hash.Length; i++)
                sb.Append(hash[i].ToString("X2"));

            return Tools.CfgString.ToLower(sb.ToString());
        }

        /// <summary>
        /// The base version returns null with an empty error; provider subclasses supply the real
        /// parsing.
        /// </summary>
        protected virtual Session ParseResult(string text, out string err)
        {
            err = "";
            return null;
        }
    }
}
