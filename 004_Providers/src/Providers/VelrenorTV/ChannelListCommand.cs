/*
 * Fetches the channel list from the provider's API server and turns its JSON into Channel objects.
 * MakeUrl appends a fixed JSON path to the configured server URL. ParseText walks the reader's
 * tokens and builds one channel per object until the first array end, with the channel number,
 * ratio and icon set when an id field is read.
 */
using Providers.OTTBase;
using System;
using System.Collections.Generic;

namespace Providers.VelrenorTV
{
    class ChannelListCommand : ChannelListBaseCommand
    {
        internal ChannelListCommand(OTTBase.OTTBaseProvider ownProvider) :
           base(VelrenorTvApiManager._m, ownProvider, null)
        {
        }
        protected override string MakeUrl()
        {
            return $"{ApiManagerBase.GetProviderType().ApiServerUrl}/api/json/channel_list.json";
        }
        protected override List<Channel> ParseText(string text)
        {
            var list = new List<Channel>();
            // The channel under construction: the first property name of an object creates it, and
            // the end of that object adds it to the list.
            Channel ch = null;
            // Numbers follow the order in which id values appear, starting at 1.
            int chNumber = 1;
            string url = ApiManagerBase.GetProviderType().ApiServerUrl;
            var reader = new Tools.JsonReader(text);
            try
            {
                bool loop = true;
                while (reader.Read())
                {
                    // Set by EndArray, so reading stops after the first array end and anything
                    // later in the text is ignored.
                    if (!loop)
                        break;
                    switch (reader.Token)
                    {
                        case Tools.JsonReader.EToken.EndArray:
                            loop = false;
                            break;
                        case Tools.JsonReader.EToken.EndObject:
                            if (ch != null)
                                list.Add(ch);
                            ch = null;
                            break;
                        case Tools.JsonReader.EToken.PropertyName:
                            if (ch == null) ch = new Channel();
                            break;
                        case Tools.JsonReader.EToken.NotString:
                        case Tools.JsonReader.EToken.String:
                            switch (Tools.CfgString.ToLower(reader.PropertyName))
                            {
                                case "name": ch.Name = reader.Value; break;
                                case "url":
                                    // The value fills the last part of a fixed UDP address on port
                                    // 4001 and is not used as a URL itself.
                                    ch.Url = $"udp://@225.0.3.{reader.Value}:4001";
                                    break;
                                case "id":
                                    // A value that fails to parse gives id 0, which still gets a
                                    // number, a 16:9 ratio and an icon URL built from it.
                                    long.TryParse(reader.Value, out long id);
                                    ch.ID = new BaseTypes.OttID(BaseTypes.EOttIdType.OTT_VELRENOR, (ulong)id);
                                    ch.ChannelNumber = chNumber++;
                                    ch.Ratio = new BaseTypes.Ratio(16, 9);
                                    ch.IconUrl = $"{url}/img/channel_{id}.png";
                                    break;
                                case "is_video":
                                    // Any value other than "0" counts as true.
                                    ch.IsTV = reader.Value != "0";
                                 break;
                                case "have_archive":
                                    if (reader.Value != "0")
                                        ch.ArchiveRecordTime = System.TimeSpan.FromHours(48);
                                 break;
                            }
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                // On an error the channels collected so far are still returned.
                VelrenorTvApiManager._m.m_Log.WriteLine("Crash in import channel list: " + ex.ToString());
            }
            VelrenorTvApiManager._m.m_Log.WriteLine("imported channels: " + list.Count.ToString());
            return list;
        }
    }
}
