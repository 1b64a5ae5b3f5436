/*
 * Holds the fields of one YouTube entry; every string field starts empty rather than null.
 */
using BaseTypes;
using ChList;
using ProvidersEngine;
using Utils;

namespace Providers.YouTube
{
    class Item
    {
        public string m_Url = "";
        public string m_Name = "";
        public string m_Genre = "";
        public string m_Description = "";
        public string m_ImgID = "";
        public int m_ViewCount;
        public int m_ImgWidth;
    }
}
