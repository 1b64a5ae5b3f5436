/*
 * Fetches the live, VOD or series category list from an Xtream Codes style API and stores it on
 * the provider as a map from id to name. Through ICustomUpdateProcess a task runner starts the
 * command before the channel list: Start pushes it onto the router, Do requests the URL, and
 * ApplyResult parses the reply. Error, success and abort each call OnFinish on the owning task
 * when one is set, so the task always gets a finish signal.
 */
using System;
using System.Collections.Generic;
using JalmeTec;
using JalmeTec.Task;
using Providers.OTTBase;
using Tools;

namespace Providers.XtreamCodes
{
    internal class CategoriesCommand : ApiCommand, ICustomUpdateProcess 
    {
        /// <summary>
        /// Stays null until ICustomUpdateProcess_SetCustomByProviderTask runs; while it is null, no
        /// finish notifications are sent.
        /// </summary>
        protected ICustomByProviderTask m_Task;
        /// <summary>
        /// Categories means outside a category object; CategoriesItem means inside one.
        /// </summary>
        enum ELevels
        {
            Categories,
            CategoriesItem,
        }

        private XtreamCodesProvider _Provider;
        private XtreamCodesProvider.EListType _TypeOfList;

        internal CategoriesCommand(XtreamCodesProvider provider, XtreamCodesProvider.EListType t, ApiManagerBase manager)            : base(manager)        {            
            _Provider = provider;
            _TypeOfList = t;
        }

        public    override bool Do()
        {
            // Without a session it reports ERROR_NOT_SESSION through OnError, which also notifies
            // the task, and asks for no repeat.
            if (!ApiManagerBase.IsSessionReady)
            {
                ApiManagerBase.m_Log.WriteLine("ChannelListCommand skiped. No Session");
                bool repeat = false;
                OnError(ERROR_NOT_SESSION, ref repeat);
                return false;
            }

            // Passes itself as the handler for the download.
            ApiManagerBase.DownloadRouter(MakeUrl(), this);
            return true;
        }

        internal    override string GetApiCommandCaption()        {            return "Channel list";        }

        protected string MakeUrl()
        {
            XtreamCodesProviderType pt = (XtreamCodesProviderType)_Provider.GetProviderType();
            // The default action applies only when _TypeOfList matches none of the three cases
            // below.
            string m = "get_live_streams";
            switch (_TypeOfList) 
            {
                case XtreamCodesProvider.EListType.Live: m = "get_live_categories";break;                
                case XtreamCodesProvider.EListType.VOD: m = "get_vod_categories"; break;
                case XtreamCodesProvider.EListType.Series: m = "get_series_categories"; break;
            }

            // API2 chooses player_api.php over panel_api.php. Login and password are escaped
            // either way, so "a b" is sent as "a%20b".
            if (XtreamCodesProvider.API2)
            {
                return String.Format("{0}/player_api.php?username={1}&password={2}&action={3}", pt.ApiServerUrl, Uri.EscapeDataString(pt.m_Login), Uri.EscapeDataString(pt.m_Password), m);
            }
            else
            {
                return String.Format("{0}/panel_api.php?username={1}&password={2}&action={3}", pt.ApiServerUrl, Uri.EscapeDataString(pt.m_Login), Uri.EscapeDataString(pt.m_Password), m);
            }
        }

        public    override void OnError(string err, ref bool repeat)        {
            // The task is notified before the base handling, so it learns of the failure whatever
            // the base does.
            if (m_Task != null) 
                m_Task.ICustomByProviderTask_OnFinish();

            base.OnError(err, ref repeat);  
        }
        public    override bool ApplyResult(string text, out bool repeat)        {
            base.ApplyResult(text, out repeat);

            // In offline mode the downloaded text is replaced by debug text; otherwise the reply
            // is saved under "Categories".
            if (ApiManagerBase.bOfflineMode)
            {
                text = GetDebugXmlText();
            }
            else
            {
                SaveForDebug("Categories", text);
            }

            // Parse failures are only logged inside ParseText, so this method still reports
            // success.
            ParseText(text);

            if (m_Task != null) 
                m_Task.ICustomByProviderTask_OnFinish();

            return true;
        }

        /// <summary>
        /// Reads the JSON as a token stream and tracks one object level. The first StartObject at
        /// the outer level opens an item, and the first EndObject inside it closes the item, even
        /// if that EndObject belongs to a nested object.
        /// </summary>
        protected void ParseText(string text)
        {
            JsonReader r = new JsonReader(text);

            string id = "";
            string name = "";
            ELevels n = ELevels.Categories;

            var lstRet = new Dictionary<string, string>();

            bool bNext = true;
            try
            {
                while (r.Read() && bNext)
                {
                    switch (r.Token)
                    {
                        case JsonReader.EToken.Undefined:
                            // An Undefined token ends the loop.
                            bNext = false;
                            break;
                        case JsonReader.EToken.StartObject:
                            if (n == ELevels.Categories)
                            {
                                n = ELevels.CategoriesItem;
                                // Clearing both fields at each item start keeps values from
                                // leaking into the next category.
                                name = "";
                                id = "";
                            }
                            break;
                        case JsonReader.EToken.EndObject:
                            if (n == ELevels.CategoriesItem)
                            {
                                n = ELevels.Categories;
                                // Items without a name are skipped. A repeated id keeps the later
                                // name, so two items with category_id "5" leave only the second.
                                // An item with a name but no id is stored under the empty key.
                                if (!String.IsNullOrEmpty(name))
                                {
                                    lstRet[id] = name;
                                }
                            }
                            break;
                        case JsonReader.EToken.PropertyName:
                            switch (n)
                            {
                                case ELevels.Categories:
                                    if (r.PropertyName == "available_channels")
                                        break;
                                    break;
                            }
                            break;
                        case JsonReader.EToken.NotString:
                        // String and non-string tokens are both read through Value, so a numeric
                        // category_id such as 5 is stored as the key "5".
                        case JsonReader.EToken.String:
                            // Property names are compared in lower case, and values outside an
                            // item are ignored.
                            switch (CfgString.ToLower(r.PropertyName))
                            {
                                case "category_id":
                                    if (n != ELevels.CategoriesItem)
                                        break;
                                    id = r.Value;
                                    break;
                                case "category_name":
                                    if (n != ELevels.CategoriesItem)
                                        break;
                                    name = r.Value;
                                    break;
                            }
                            break;
                        case JsonReader.EToken.EndArray:
                            break;
                    }//switch
                }//while
            }
            catch (Exception ex)
            {
                // A malformed reply keeps the categories the provider already has.
                ApiManagerBase.m_Log.WriteLine("Crash in Categories parser: " + ex.Message);
                return;
            }
            // Replaces the provider's categories on every parsed run, with an empty map when
            // nothing parsed.
            _Provider.Categories = lstRet;
        }

        #region ICustomUpdateProcess
        public void ICustomUpdateProcess_SetCustomByProviderTask(ICustomByProviderTask owner)        {          m_Task = owner;        }
        public ESortIndex ICustomUpdateProcess_GetSortIndex()        {            return ESortIndex.ChannelCategories;        }
        public Provider ICustomUpdateProcess_GetProviderForGuide()        {            return _Provider;        }
        public bool ICustomUpdateProcess_IsGuide()        {            return false;        }
        /// <summary>
        /// Marks itself as a non-guide step that runs before the channel list, sorted at
        /// ChannelCategories.
        /// </summary>
        public bool ICustomUpdateProcess_IsBeforeChannelList()        {   return true;          }
        public bool ICustomUpdateProcess_Start()        {           ApiManagerBase.PushAndStepRouter(this);            return true;        }
        /// <summary>
        /// Abort notifies the task as well, matching the success and error paths.
        /// </summary>
        public void ICustomUpdateProcess_Abort()        {            ApiManagerBase.AbortStackCurrentTaskRouter(this);            if (m_Task != null) m_Task.ICustomByProviderTask_OnFinish();        }
        public int ICustomUpdateProcess_GetProgress100()        {            return 0;        }

        public virtual string ICustomUpdateProcess_UiGetCaption()        {            return GetUiCaption();        }
        /// <summary>
        /// Caption and unique class id both come from GetUiCaption, so instances with the same
        /// caption share an id.
        /// </summary>
        public virtual string ICustomUpdateProcess_GetUniqClassID()        {            return GetUiCaption();        }
        #endregion ICustomUpdateProcess
    }
}
