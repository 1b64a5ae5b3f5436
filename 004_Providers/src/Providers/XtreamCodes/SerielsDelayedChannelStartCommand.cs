/*
 * Turns a URL request for a series channel into a series-info fetch. The series data fills the
 * channel's episode links, and the first episode's URL is returned through the result interface
 * passed with the request. The request parameters and result sink are kept until the parse
 * finishes. ApplySeries updates and saves the channel first, and only then calls
 * OnFinishUpdateOfChannel to deliver the URL. The command is queued on the fast stack.
 */
using BaseTypes;
using System.Collections.Generic;

namespace Providers.XtreamCodes
{
    class SerielsDelayedChannelStartCommand : SerielsInfoCommand
    {
       
        OTTBase.IGetUrlBaseCommandResult _ResultApi;        
        OTTBase.GetUrlBaseParams _prms;

        /// <summary>
        /// The channel for the series lookup is the copy carried in the request parameters.
        /// </summary>
        internal SerielsDelayedChannelStartCommand(OTTBase.OTTBaseProvider p, OTTBase.GetUrlBaseParams prms, OTTBase.IGetUrlBaseCommandResult resultApi) : base(p, prms.CopyOfChannel)
        {
            _prms = prms;            
            _ResultApi = resultApi;
        }

        internal override bool IsForFastStack()
        {
            return true;
        }

        protected override void OnFinishUpdateOfChannel(BaseTypes.Channel ch)
        { 
            // A series with no episodes, or a channel no longer in the list (null), is reported
            // with no URL, so the pending request fails instead of waiting.
            if (ch != null && ch.m_AdditionLinks != null && ch.m_AdditionLinks.Count > 0)
            {
                _ResultApi.IGetUrlBaseCommandResult_OnFinish(_Provider, _prms, ch.m_AdditionLinks[0].m_Url);
            }            
            else
                _ResultApi.IGetUrlBaseCommandResult_OnFinish(_Provider, _prms, null);
        }

        /// <summary>
        /// Works on the live list channel, not the copy from the request. If that channel is gone,
        /// the request is finished with a null URL.
        /// </summary>
        protected override void ApplySeries(List<Item> result, GlobalInfo glInfo)
        {
            var ch = ChList.ChannelList._m.FindChannel(m_CopyChannel.m_ID);
            if (ch != null)
            {
                // The currently playing channel object, when it is this series' channel, gets the
                // same logo, description and links so the open view shows them without a reload.
                var curCh = PEMain.st.BackApi.GetCurrentChannel();
                // CompareIDes returning non-zero means a different channel is playing. In that
                // case only the list channel is updated.
                if (curCh != null && curCh.m_ID.CompareIDes(ch.m_ID) != 0)
                    curCh = null;
                // The logo changes only when the response has a cover that differs from the
                // current one. A download is started only when SetLogoUrl reports a change.
                if (!string.IsNullOrEmpty(glInfo.CoverUrl) && ch.m_LogoUrl != glInfo.CoverUrl)
                {
                    if (ch.SetLogoUrl(EChangesSourceType.Migration, glInfo.CoverUrl))
                        Tools.ChannelLogosManager.TryDownload(ch);
                    if (curCh != null)
                        curCh.SetLogoUrl(EChangesSourceType.User, glInfo.CoverUrl);
                }

                if (!string.IsNullOrEmpty(glInfo.Description))
                {
                    ch.m_Description = glInfo.Description;
                    if (curCh != null)
                        curCh.m_Description = glInfo.Description;
                }

                // With no episodes, the existing links are left as they were.
                // OnFinishUpdateOfChannel then reports the first of those old links, if any.
                if (result.Count > 0)
                {
                    if (curCh != null)
                        curCh.m_AdditionLinks = new List<BaseTypes.AdditionLink>();
                    ch.m_AdditionLinks = new List<BaseTypes.AdditionLink>();

                    var man = _Provider.GetApiManager();
                    string host = ((XtreamCodesProviderType)_Provider.GetProviderType()).ApiServerUrl;
                    // Link ids count from 1 in response order; for example, three episodes get ids
                    // 1, 2 and 3.
                    ushort n = 1;
                    foreach (var item in result)
                    {
                        BaseTypes.AdditionLink link = new BaseTypes.AdditionLink() { m_Caption = $"{item.Number} - {item.Name}", m_ID = n++, m_Url = item.ID };                        
                        // The initial m_Url is replaced by the stream path. For example, episode
                        // id 123 with extension mkv becomes host/series/login/password/123.mkv.
                        link.m_Url = $"{host}/series/{man.GetLogin()}/{man.GetPassword()}/{item.ID}.{item.Ext}";
                        if (curCh != null)
                            curCh.m_AdditionLinks.Add(link);
                        ch.m_AdditionLinks.Add(link);
                    }
                }

                // The channel is saved before the result is reported.
                ChList.ChannelList._m.TryQuickChannelSave(ch, ch.m_ID, true);
                OnFinishUpdateOfChannel(ch);
            }
            else
                OnFinishUpdateOfChannel(null);
        }

    }
}
