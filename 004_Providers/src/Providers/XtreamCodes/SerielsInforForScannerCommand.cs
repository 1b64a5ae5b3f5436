/*
 * Scanner variant of the series-info command. Each episode becomes a cloned channel in a shared
 * output list, and the command removes its source channel from a shared pending list. When that
 * pending list becomes empty, the command that emptied it imports the whole output list for the
 * provider. It runs on the normal stack, not the fast one.
 */
using BaseTypes;
using System.Collections.Generic;

namespace Providers.XtreamCodes
{
    class SerielsInforForScannerCommand : SerielsInfoCommand
    {
        List<BaseTypes.Channel> _InAlltasks;
        List<BaseTypes.Channel> _AllOutChannelstasks;
        BaseTypes.Channel _Channel;

        internal SerielsInforForScannerCommand(OTTBase.OTTBaseProvider p, BaseTypes.Channel channel, List<BaseTypes.Channel> alltasks, List<BaseTypes.Channel> globalOutAllList) : base(p, channel)
        {
            _InAlltasks = alltasks;
            _Channel = channel;
            _AllOutChannelstasks = globalOutAllList;
        }
        /// <summary>
        /// The id joins the provider caption and the channel's index in its source list.
        /// </summary>
        public override string ICustomUpdateProcess_GetUniqClassID()
        {
            return _Provider.GetCaption() + _Channel.m_IndexInSourceList;
        }

        public override string ICustomUpdateProcess_UiGetCaption()
        {
            return "Info: " + _Channel.m_Caption;
        }

        internal override bool IsForFastStack()
        {
            return false;
        }

        protected override void ApplySeries(List<Item> result, GlobalInfo glInfo)
        {
            foreach (var item in result)
            {
                var ch = _Channel.CloneMe();
                ch.m_Caption = $"{item.Number} - {item.Name}";
                ch.m_ID.OttID = new BaseTypes.OttID(BaseTypes.EOttIdType.Vod, Tools.MyStrings.SafeToUInt32(item.ID));
                ch.m_Description = glInfo.Description;
                ch.SetLogoUrl(EChangesSourceType.Migration, glInfo.CoverUrl);
                // The URL holds only "?" plus the extension, for example "?mkv".
                ch.m_Url = "?" + item.Ext;
                ch.m_NetworkName = _Channel.m_Caption;
                ch.m_ProviderName = _Channel.m_Caption;
                _AllOutChannelstasks.Add(ch);
            }
            // The channel is removed even when there were no episodes. The check below then sees
            // the updated count.
            _InAlltasks.Remove(_Channel);

            if (_InAlltasks.Count == 0)
            {
                OTTBase.ChannelListBaseCommand.ImportChannels(_AllOutChannelstasks, _Provider.GetCaption(), _Provider);
            }
        }
    }
}
