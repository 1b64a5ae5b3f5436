/*
 * A genre is identified by its ID alone, and IsSame compares IDs only. A reserved ID marks the
 * pseudo-genre meaning all films, and an empty ID marks no genre.
 */
namespace VOD
{
    public class VodGenre
    {
        public string Caption;
        public string ID;
        static string AllID = "999999";
        public VodGenre(string id, string caption) { ID = id; Caption = caption; }
        public bool IsSame(VodGenre g) { return ID == g.ID; }
        public bool IsEmpty { get { return string.IsNullOrEmpty(ID); } }
        public bool IsAll { get { return ID == AllID; } }
        public static VodGenre All() { return new VodGenre(AllID, ""); }
        public static VodGenre Empty() { return new VodGenre("", ""); }
    }
}
