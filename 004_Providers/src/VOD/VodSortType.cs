/*
 * Names a sort order for film lists and applies it with List.Sort, using a different comparison
 * for each type. Rating and year orders are descending, while caption and index orders are
 * ascending. GetSortsList returns one entry per type, each with a localized caption.
 */
using ProvidersEngine;
using System;
using System.Collections.Generic;
using System.Text;

namespace VOD
{
    public class VodSortType
    {
        public enum Types
        {
            ByCaption = 0,
            ByIMDb = 1,
            ByKinoPoisk = 2,
            ByYear = 3,
            ByDateInProviderBase = 4,
        }
        public VodSortType(Types id, string caption) { Type = id; Caption = caption; }
        public bool IsSame(VodSortType g) { return Type== g.Type; }
        public Types Type;
        public string Caption;

        /// <summary>
        /// Uses string.CompareTo, which is culture-sensitive.
        /// </summary>
        private int CompareByCaption(VodFilm a, VodFilm b) { return a.Caption.CompareTo(b.Caption); }
        /// <summary>
        /// Ratings are compared as text in descending order. For example, "9.5" is placed before
        /// "10.0" because '9' follows '1'.
        /// </summary>
        private int CompareByIMDb(VodFilm a, VodFilm b)
        {
            return b.ImdbRate.CompareTo( a.ImdbRate);
        }
        private int CompareByKP(VodFilm a, VodFilm b)
        {
            return b.KinoPoiskRate.CompareTo(a.KinoPoiskRate);
        }
        private int CompareByYear(VodFilm a, VodFilm b)
        {
            return b.Year.CompareTo(a.Year);
        }
        /// <summary>
        /// Orders by Index ascending; DateInProviderBase itself is not read.
        /// </summary>
        private int CompareByDateInProviderBase(VodFilm a, VodFilm b)
        {
            return a.Index.CompareTo(b.Index);
        }


        /// <summary>
        /// List.Sort is not stable, so films with equal keys may change their relative order. A
        /// Type value not listed in the switch leaves the list untouched.
        /// </summary>
        public void Sort(List<VodFilm> list)
        {
            switch (Type)
            {
                case Types.ByCaption: list.Sort(CompareByCaption); break;
                case Types.ByIMDb: list.Sort(CompareByIMDb); break;
                case Types.ByKinoPoisk: list.Sort(CompareByKP); break;
                case Types.ByYear: list.Sort(CompareByYear); break;
                case Types.ByDateInProviderBase: list.Sort(CompareByDateInProviderBase); break;
            }
        }

        /// <summary>
        /// One entry per enum value, in order 0 to 4.
        /// </summary>
        public static List<VodSortType> GetSortsList()
        {
            return new List<VodSortType>()
            {
                new VodSortType(Types.ByCaption, PEMain.st.GetString(EStrings.Vod_SortByCaption)),
                new VodSortType(Types.ByIMDb, PEMain.st.GetString(EStrings.Vod_SortByIMDb)),
                new VodSortType(Types.ByKinoPoisk, PEMain.st.GetString(EStrings.Vod_SortByKinoPoisk)),
                new VodSortType(Types.ByYear, PEMain.st.GetString(EStrings.Vod_SortByYear)),
                new VodSortType(Types.ByDateInProviderBase, PEMain.st.GetString(EStrings.Vod_SortByDateInProviderBase)),
            };
        }
    }
}
