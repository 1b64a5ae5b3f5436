/*
 * Holds the user's current VOD query, made up of genre, sort order and search options. It is saved
 * to and restored from the VOD section of the configuration. On Load, each current value serves as
 * the default when its key is missing.
 */
using System;

namespace VOD
{
    public class VodRequestParams
    {
        public VodGenre Genre = new VodGenre("","");
        public VodSortType SortType = new VodSortType(VodSortType.Types.ByCaption,"");
        public string SearchLine = "";
        public bool bSearchLineFromBegin=false;
        public bool bSearchLineIncludeOrigenal=true;

        public void Save()
        {
            PEMain.st.peConfig.WriteString("VOD", "Genre", Genre.ID);
            PEMain.st.peConfig.WriteInt("VOD", "SortTypeID", (int)SortType.Type);
            PEMain.st.peConfig.WriteString("VOD", "SearchLine", SearchLine );
            PEMain.st.peConfig.WriteBool("VOD", "SearchLineFromBegin", bSearchLineFromBegin); 
            PEMain.st.peConfig.WriteBool("VOD", "SearchLineIncludeOrigenal", bSearchLineIncludeOrigenal); 
        }
        public void Load()
        {
            // Only the genre ID is restored; Caption keeps its old value, which IsSame and IsAll
            // do not read.
            Genre.ID =  PEMain.st.peConfig.ReadString("VOD", "Genre", Genre.ID);
            // The stored int is cast straight to Types. A value with no matching case in
            // VodSortType.Sort leaves query results in filter order.
            SortType.Type = (VodSortType.Types)PEMain.st.peConfig.ReadInt("VOD", "SortTypeID", (int)SortType.Type);
            SearchLine =  PEMain.st.peConfig.ReadString("VOD", "SearchLine", SearchLine );
            bSearchLineFromBegin =  PEMain.st.peConfig.ReadBool("VOD", "SearchLineFromBegin", bSearchLineFromBegin); 
            bSearchLineIncludeOrigenal =  PEMain.st.peConfig.ReadBool("VOD", "SearchLineIncludeOrigenal", bSearchLineIncludeOrigenal); 

        }
    }
}
