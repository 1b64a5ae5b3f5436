using System;

namespace Providers.CydanorBase
{
	/// <summary>
	/// Base for commands that fetch a stream link for a channel; subclasses supply MakeUrl and
	/// GetNewUrlFromResultText, and the base calls the result interface with the outcome.
	/// </summary>
	internal class GetUrlBaseCommand : ApiCommand
	{
		protected BaseTypes.OttID m_OttID;
		protected BaseTypes.Channel m_Channel;
		protected DateTime m_UtcStartTime;
		IGetUrlBaseCommandResult m_ResultApi;
		CydanorBaseProvider m_Provider;
		internal GetUrlBaseCommand(ApiManagerBase manager, BaseTypes.Channel ch, DateTime utcStartTime, IGetUrlBaseCommandResult resultApi)
			: base(manager)
		{
			m_Channel = ch;
			m_ResultApi = resultApi;
            m_OttID = ch.m_ID.OttID;

			// Cleared up front so an error text left by an earlier request is not reported for
			// this one.
			ApiManagerBase.m_LastGetUrlState = "";
			m_UtcStartTime = utcStartTime;
			// Picks the TV provider when the channel's device ID matches it; any other channel is
			// reported against the VOD provider.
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
				OnError(ERROR_NOT_SESSION);
				return false;
			}

			string url = MakeUrl();
			ApiManagerBase.DownloadRouter(url, this);

			return true;
		}

		public override string GetCaption()
		{
			return "GetUrl";
		}

		public override bool ApplyResult(string text, out bool repeat)
		{
			base.ApplyResult(text, out repeat);

			// In offline mode the received text is replaced by stored debug text, so parsing runs
			// without the service.
			if (CydanorBase.ApiManagerBase.bOfflineMode)
			{
				text = GetDebugXmlText();
			}
			else
			{
				SaveForDebug("GetURL", text);
			}

		    string err;
            string urlStream = GetNewUrlFromResultText(text, out err);
			// A null or empty link is still reported, with a null URL, so the caller always gets a
			// finish call.
			if (string.IsNullOrEmpty(urlStream))
			{
				ApiManagerBase.m_Log.WriteLine("GetURL - not detected");
                ApiManagerBase.m_LastGetUrlState = err;
				m_ResultApi.IGetUrlBaseCommandResult_OnFinish(m_Provider, m_Channel, m_UtcStartTime, null);
			}
			else
			{
                ApiManagerBase.m_Log.WriteLine("stream url: " + urlStream);
                ApiManagerBase.m_LastGetUrlState = "";
                // The literal "protected" from the parser means no access; it is swapped for the
                // channel's no-access URL.
                if (urlStream == "protected")
                {
                    urlStream = BaseTypes.Channel.GetNoAccessUrl();
                }
				m_ResultApi.IGetUrlBaseCommandResult_OnFinish(m_Provider, m_Channel, m_UtcStartTime, urlStream);
			}

			return true;
		}

		protected virtual string GetNewUrlFromResultText(string text, out string err)
		{
		    err = "not implemented";
			return null;
		}
	}
}
