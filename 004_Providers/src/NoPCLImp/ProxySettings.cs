using System.Net;

namespace NoPCLImp
{
    /// <summary>
    /// Класс для кеширования прокси настроек
    /// </summary>
    public class ProxySettings
    {
        static WebProxy m_SaveValue = null;

        /// <summary>
        /// Возвращает вебпрокси из кеша или из настроек.
        /// </summary>
        /// <returns></returns>
        static public WebProxy Get()
        {
            // The first computed proxy is reused until AfterChange clears it.
            if (m_SaveValue != null)
                return m_SaveValue;
            // Without BackApi nothing is cached, so a later call can still read the settings.
            if (PEMain.st.BackApi == null)
                return null;

            WebProxy ret = new WebProxy();
            BaseEngine.ProxyParams pm = PEMain.st.BackApi.GetProxyParams(true);
            if (pm != null && pm.m_bEnabled)
            {
                try
                {
                    ret = new WebProxy(pm.m_Host, pm.m_Port);
                    if(pm.m_bAuthenticationEnabled)
                    {
                        ret.Credentials = new NetworkCredential(pm.m_Login, pm.m_Password);
                    }

                }
                catch { ret = new WebProxy(); }
            }
            // A disabled proxy is cached as an empty WebProxy too, so settings are not read again.
            m_SaveValue = ret;
            return ret;
        }

        /// <summary>
        /// Сбрасывает кешированное значение после изменения настроек.
        /// </summary>
        static public void AfterChange()
        {
            m_SaveValue = null;
        }
    }
}
