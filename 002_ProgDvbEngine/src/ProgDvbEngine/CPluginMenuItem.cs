/*
 * Builds a tree of plugin menu items from the engine's native menu and forwards a clicked item ID
 * back to the engine.
 */
namespace ProgDvbEngine
{
    public partial class CPluginMenuItem
    {
        public string m_Capttion;
        public bool m_bChecked;
        public bool m_bDefault;
        public bool m_bSeparator;
        public bool m_bDisabled;
        public bool m_bGrayed;
        public int m_ID;
        public CPluginMenuItem[] m_SubItems;

        /// <summary>
        /// Returns null when the engine has no plugin menu; otherwise the root item is filled by
        /// FromHMenu.
        /// </summary>
        public static unsafe CPluginMenuItem GetPluginsMenuTree()
        {
            HMENU__* m = NativeMethods.Engine_GetPluginsMenu();
            if (m == null)
            {
                return null;
            }
            CPluginMenuItem c = new CPluginMenuItem();
            c.FromHMenu(m);
            return c;
        }
        /// <summary>
        /// The ID is widened to ulong with sign extension, so -1 arrives as 0xFFFFFFFFFFFFFFFF; the
        /// counter makes Engine.IsEngineWindowsShow report true during the send.
        /// </summary>
        public static void MenuClick(int id)
        {
            Engine.m_ShowWindowCounter++;
            NativeMethods.Engine_SendModuleMessage(273u, (ulong)id, 0ul);
            Engine.m_ShowWindowCounter--;
        }
        public static string NoPluginsCaption = "No plugins";
    }
}
