/*
 * Requests series info from the Xtream Codes player API for the channel's OTT id and reads the
 * JSON reply. A small state machine collects episodes, plus cover and plot values, into plain
 * holders. ParseXml always passes its results to the virtual ApplySeries, and
 * OnFinishUpdateOfChannel is a second hook. Both hooks do nothing here, so subclasses decide how
 * results are used.
 */
using BaseTypes;
using Providers.Devices;
using Providers.TVClub;
using System;
using System.Collections.Generic;

namespace Providers.XtreamCodes
{
    class SerielsInfoCommand : Providers.OTTBase.GuideBaseCommand
    {
        protected Channel m_CopyChannel;
        /// <summary>
        /// Always uses the shared Xtream Codes manager instance, whatever provider is passed.
        /// </summary>
        internal SerielsInfoCommand(OTTBase.OTTBaseProvider p, Channel ch) : base(XtreamCodesApiManager._m, p)
        {
            m_CopyChannel = ch;
        }

        protected override string MakeUrl()
        {
            XtreamCodesProviderType prov = (XtreamCodesProviderType)_Provider.GetProviderType();
            // The series id is taken from the channel's OTT id, and the login and password travel
            // in the query string escaped.
            return string.Format("{0}/player_api.php?username={1}&password={2}&action=get_series_info&series_id={3}",
                                 prov.ApiServerUrl, Uri.EscapeDataString(prov.m_Login), Uri.EscapeDataString(prov.m_Password), m_CopyChannel.m_ID.OttID.AsString());
        }

        /// <summary>
        /// One episode as read from the reply. An item is kept only if an id value was seen.
        /// </summary>
        protected class Item
        {
            public string Name;
            public string ID;
            public string Number;
            
            public string Ext;
        }

        /// <summary>
        /// Series-wide values. The parser starts Description from the channel's own description, so
        /// a reply without a plot keeps it.
        /// </summary>
        protected class GlobalInfo
        {
            public string CoverUrl = "";
            public string Description = "";
        }

        protected virtual void ApplySeries(List<Item> items, GlobalInfo glInfo)
        {
            
        }

        /// <summary>
        /// None is the state before any "episodes" property. The state is episodes after that name,
        /// and episod while inside an episode object.
        /// </summary>
        enum ELevel { None, episodes, episod };
        /// <summary>
        /// The text is read token by token with the JSON reader. The method returns true even when
        /// reading throws.
        /// </summary>
        protected override bool ParseXml(string text)
        {
            ELevel level = ELevel.None;
            Tools.JsonReader r = new Tools.JsonReader(text);

            List<Item> list = new List<Item>();
            string lastPropName = "";
            Item item = new Item();
            var glInfo = new GlobalInfo();
            glInfo.Description = m_CopyChannel.m_Description;
            try
            {
                while (r.Read())
                {
                    switch (r.Token)
                    {
                        case Tools.JsonReader.EToken.StartObject:
                            // Only the first object opened at episodes level starts an episode.
                            // Objects nested deeper do not change the level.
                            if (level == ELevel.episodes)
                            {
                                level = ELevel.episod;
                            }
                            break;
                        case Tools.JsonReader.EToken.EndObject:
                            // Any object end while at episod closes the current item and goes back
                            // to episodes level.
                            if (level == ELevel.episod)
                            {
                                if (item.ID != null)
                                {
                                    list.Add(item);
                                }
                                item = new Item();
                                level = ELevel.episodes;
                            }
                            break;
                        case Tools.JsonReader.EToken.PropertyName:
                            lastPropName = r.PropertyName;
                            // The "episodes" name is matched case-sensitively, while value names
                            // below are compared in lower case.
                            if (r.PropertyName == "episodes")
                            {
                                level = ELevel.episodes;
                            }                            
                            break;
                        // Non-string tokens are handled as well, so numeric ids and episode
                        // numbers are read.
                        case Tools.JsonReader.EToken.NotString:
                        case Tools.JsonReader.EToken.String:
                            // Value names are matched at any level. A "cover" or "plot" inside an
                            // episode also sets the series values. A later "id" overwrites the
                            // pending item's id.
                            switch(Tools.CfgString.ToLower(lastPropName))
                            {
                                case "id":
                                    item.ID = r.Value;
                                    break;
                                case "episode_num":
                                    item.Number = r.Value;
                                    break;
                                case "title":
                                    item.Name = r.Value;
                                    break;
                                
                                case "container_extension":
                                    item.Ext = r.Value;
                                    break;
                                case "cover":
                                    glInfo.CoverUrl = r.Value;
                                    break;
                                case "plot":
                                    glInfo.Description = r.Value;
                                    break;
                                default:
                                    break;
                            }
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                XtreamCodes.XtreamCodesApiManager._m.m_Log.WriteLine("Crash in import guide: " + ex.ToString());
            }
            ApplySeries(list, glInfo);
            return true;
        }

        protected virtual void OnFinishUpdateOfChannel(Channel ch)
        {

        }
    }
}
