/*
 * Asks an Xtream Codes style player_api for get_series_info, one series per step. On step 0
 * FirstStep runs, then the entry of OldEpgChannels at the current step becomes the current
 * channel, and its OttID is sent as series_id.
 */
using System;
using Providers.OTTBase;
using Tools;
using JalmeTec;
using JalmeTec.Task;
using Providers.Devices;
using BaseTypes;

namespace Providers.XtreamCodes
{
    internal class SeriesInfoForAllChannelsCommand : VodInfoGuideCommand
    {
        internal SeriesInfoForAllChannelsCommand(OTTBaseProvider p)            : base(p)        {        }

        protected override string MakeUrl()
        {
            if (m_Step == 0) 
                FirstStep();

            // An empty list yields an empty URL instead of an index error.
            if (OldEpgChannels.Count == 0)
                return "";

            _CurrentEpgChannel = OldEpgChannels[m_Step];

            XtreamCodesProviderType pt = (XtreamCodesProviderType)_Provider.GetProviderType();
            return String.Format("{0}/player_api.php?username={1}&password={2}&action=get_series_info&series_id={3}", pt.ApiServerUrl, Uri.EscapeDataString(pt.m_Login), Uri.EscapeDataString(pt.m_Password), _CurrentEpgChannel.Channel.m_ID.OttID.AsString());
        }
    }



}
