/*
 * Obtains a playable stream URL for a channel. Do sends the request built by MakeUrl. ApplyResult
 * parses the reply with GetNewUrlFromResultText and passes the URL, or null, to the result
 * interface together with the chosen provider and the request parameters. A Relogin result drops
 * the session and repeats the command once. The error text of the last attempt is kept in the
 * manager's m_LastGetUrlState.
 */
using System;

namespace Providers.OTTBase
{
	internal class GetUrlBaseCommand : ApiCommand
	{
		public enum ENewUrlResult { OK, Error, Relogin }

		protected BaseTypes.OttID m_OttID;
		protected GetUrlBaseParams m_Params;
		IGetUrlBaseCommandResult m_ResultApi;
		OTTBaseProvider m_Provider;
		bool m_bRelogined;
		internal GetUrlBaseCommand(ApiManagerBase manager, GetUrlBaseParams prms, IGetUrlBaseCommandResult resultApi)
			: base(manager)
		{
			BaseTypes.Channel ch = prms.CopyOfChannel;
			m_Params = prms;
			m_ResultApi = resultApi;
            m_OttID = ch.m_ID.OttID;

			ApiManagerBase.m_LastGetUrlState = "";
			// The TV provider is used when the channel's device ID matches it; otherwise the VOD
			// provider is used.
			m_Provider = manager.GetProviderType().GetTvProvider().GetDeviceID().Compare(ch.m_ID.m_DevID) == 0 ? manager.GetProviderType().GetTvProvider() : manager.GetProviderType().GetVodProvider();
		}

		protected virtual string MakeUrl()
		{
			return "";
		}

		public override bool Do()
		{
			if (!ApiManagerBase.IsSessionReady)
			{
				ApiManagerBase.m_Log.WriteLine("GetUrlCommand skiped. Session=0");
				bool repeat = false;
				// This OnError overload takes repeat by reference; here it starts false.
				OnError(ERROR_NOT_SESSION, ref repeat);
				return false;
			}

			string url = MakeUrl();
			ApiManagerBase.DownloadRouter(url, this);

			return true;
		}

		internal override string GetApiCommandCaption()
		{
			return "GetUrl";
		}

		public override bool ApplyResult(string text, out bool repeat)
		{
			base.ApplyResult(text, out repeat);

			if (ApiManagerBase.bOfflineMode)
			{
				text = GetDebugXmlText();
			}
			else
			{
				SaveForDebug("GetURL", text);
			}

		    string err, urlStream;
            ENewUrlResult res = GetNewUrlFromResultText(text, out urlStream, out err);
			// The server ended the session: one new login, then the same request again.
			if (res == ENewUrlResult.Relogin && !m_bRelogined)
			{
				ApiManagerBase.m_Log.WriteLine("GetURL - relogin");
				m_bRelogined = true;
				ApiManagerBase.DropSession();
				repeat = true;
				return true;
			}
			// A missing URL is reported as null, and err is kept as the last GetUrl state.
			if (string.IsNullOrEmpty(urlStream))
			{
				ApiManagerBase.m_Log.WriteLine("GetURL - not detected");
                ApiManagerBase.m_LastGetUrlState = err;
				m_ResultApi.IGetUrlBaseCommandResult_OnFinish(m_Provider, m_Params, null);
			}
			else
			{
                ApiManagerBase.m_Log.WriteLine("stream url: " + urlStream);
                ApiManagerBase.m_LastGetUrlState = "";
                // A "protected" reply is replaced by the channel's no-access URL before it is
                // passed on.
                if (urlStream == "protected")
                {
                    urlStream = BaseTypes.Channel.GetNoAccessUrl();
                }
				m_ResultApi.IGetUrlBaseCommandResult_OnFinish(m_Provider, m_Params, urlStream);
			}

			return true;
		}

		/// <summary>
		/// Default reports Error with no URL and "not implemented" until a subclass overrides it.
		/// </summary>
		protected virtual ENewUrlResult GetNewUrlFromResultText(string text, out string url, out string err)
		{
		    err = "not implemented";
			url = null;
			return ENewUrlResult.Error;
		}
	}
}
