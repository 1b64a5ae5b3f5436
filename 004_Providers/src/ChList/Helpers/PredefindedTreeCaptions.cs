/*
 * Keeps the captions for the predefined channel tree nodes: most popular, recorded, playlist and
 * nine favorites slots. Each caption has a flag that says whether the user set it. Init stores the
 * channel list and calls Load, which first applies localized defaults and then overrides them from
 * "UserTreeNames.txt" in the list's current path. Each setter that changes a value marks it
 * user-set and calls Save, which rewrites the file with only the user-set entries. Until Init
 * runs, every caption is null.
 */
using System;
using System.Collections.Generic;
using ProvidersEngine;
using Tools;
using BaseTypes;
using System.IO;
using NoPCL;

namespace ChList.Helpers
{
    public class PredefindedTreeCaptions
    {
        string _MostPopular;
        bool _bMostPopularByUser;
        string _Recorded;
        bool _bRecordedByUser;
        string _Playlist;
        bool _bPlaylistByUser;
        /// <summary>
        /// Favorites slots are indexed by bit_index 0 to 8, and _FavoritesCaptionsByUser runs in
        /// parallel with this array; an index outside that range throws in the getter and the
        /// setter.
        /// </summary>
        string [] _FavoritesCaptions=new string[9];
        bool [] _FavoritesCaptionsByUser=new bool[9];

        ChannelList _ChannelList;

        public PredefindedTreeCaptions()
        {
        }

        /// <summary>
        /// Shared instance; its captions stay null until Init has called Load.
        /// </summary>
        static public PredefindedTreeCaptions _m = new PredefindedTreeCaptions();

        /// <summary>
        /// Slot 0 gets the plain localized caption and later slots append "#" and the index, so
        /// index 3 gives the caption followed by "#3".
        /// </summary>
        string GetDefaultFavoritesCaption(int bit_index)
        {
            string res = PEMain.st.GetString(EStrings.ChannelListCaption_Favorites);
            if (bit_index > 0) res = res + "#" + bit_index;
            return res;
        }

        public string GetFavoritesCaption(int bit_index)
        {
            return _FavoritesCaptions[bit_index];
        }
        /// <summary>
        /// An unchanged value returns early, with no flag change and no write. Any change marks the
        /// slot user-set, even one back to the default text, so it is stored from then on.
        /// </summary>
        public void SetFavoritesCaption(int bit_index, string newValue)
        {
            if (newValue == _FavoritesCaptions[bit_index])
                return;
            _FavoritesCaptionsByUser[bit_index] = true;
            _FavoritesCaptions[bit_index] = newValue;
            Save();
        }

        public string GetPlaylistCaption()
        {
            return _Playlist;
        }

        public void SetPlaylistCaption(string s)
        {
            if (_Playlist == s)
                return;
            _bPlaylistByUser = true;
            _Playlist = s;
            Save();
        }

        public string GetMostPopularCaption()
        {
            return _MostPopular;
        }

        public void SetMostPopularCaption(string s)
        {
            if (_MostPopular == s)
                return;
            _bMostPopularByUser = true;
            _MostPopular = s;
            Save();
        }

        public string GetRecordedCaption()
        {
            return _Recorded;
        }

        public void SetRecordedCaption(string s)
        {
            if (_Recorded == s)
                return;
            _bRecordedByUser = true;
            _Recorded = s;
            Save();
        }

        /// <summary>
        /// Must run before any setter is used: GetFileName reads _ChannelList, and without it the
        /// write in Save fails into its catch, which only logs.
        /// </summary>
        public void Init(ChannelList list)
        {
            _ChannelList = list;
            Load();
        }

        PclFile GetFileName()
        {
            return _ChannelList.CurrentPath.OpenFileInfo("UserTreeNames.txt");
        }

        /// <summary>
        /// Playlist is the only default not taken from the localized strings.
        /// </summary>
        void SetDefault()
        {
            _MostPopular = PEMain.st.GetString(EStrings.ChannelListCaption_MostPopular);
            _bMostPopularByUser = false;

            _Recorded = PEMain.st.GetString(EStrings.ChannelListCaption_Recorded);
            _bRecordedByUser = false;

            _Playlist = "Playlist";
            _bPlaylistByUser = false;

            for (int i = 0; i < 9; i++)
            {
                _FavoritesCaptions[i] = GetDefaultFavoritesCaption(i);
                _FavoritesCaptionsByUser[i] = false;
            }
        }

        void Load()
        {
            // Defaults go first, so keys missing from the file, or a read that fails partway, keep
            // their default or already-read values.
            SetDefault();
            try
            {
                PclFile fileName=GetFileName();
                if (fileName.IsExists())
                {
                    string[] lines = fileName.ReadAllLines(null);
                    foreach (string line in lines)
                    {
                        // Only the first "=" splits the line, so the value may itself contain "=".
                        int index = line.IndexOf("=");
                        // The key needs at least three characters before "=" so that its prefix
                        // can be switched on; lines without "=" give -1 and are skipped.
                        if (index >= "fav".Length)
                        {
                            string left = line.Substring(0, index).ToLower();
                            string right = line.Substring(index + 1);
                            // Only the first three lowercased characters pick the entry, so a key
                            // such as "recorded" is read as "rec".
                            switch (left.Substring(0, "fav".Length))
                            {
                                case "fav":
                                    // The digits after "fav" name the slot: "fav7=News" sets slot
                                    // 7, and numbers 9 or above are ignored.
                                    int num = MyStrings.SafeToInt(left.Substring("fav".Length));
                                    if (num < _FavoritesCaptions.Length)
                                    {
                                        _FavoritesCaptions[num] = right;
                                        _FavoritesCaptionsByUser[num] = true;
                                    }
                                    break;
                                case "rec":
                                    _Recorded = right;
                                    _bRecordedByUser = true;
                                    break;
                                case "mop":
                                    _MostPopular = right;
                                    _bMostPopularByUser = true;
                                    break;
                                case "pll":
                                    _Playlist = right;
                                    _bPlaylistByUser = true;
                                    break;
                            }
                        }
                    }
                }

            }
            catch
            {
            }
        }

        /// <summary>
        /// Writes the entries in the order mop, rec, pll, then favN in slot order, and replaces the
        /// whole file. Non-user captions are never written, so the next Load recomputes them from
        /// the localized strings.
        /// </summary>
        void Save()
        {
            List<string> lines = new List<string>();
            if (_bMostPopularByUser)
                lines.Add("mop=" + _MostPopular);
            if (_bRecordedByUser)
                lines.Add("rec=" + _Recorded);
            if (_bPlaylistByUser)
                lines.Add("pll=" + _Playlist);
            for (int i = 0; i < _FavoritesCaptions.Length; i++)
            {
                if (_FavoritesCaptionsByUser[i])
                    lines.Add("fav" + i + "=" + _FavoritesCaptions[i]);
            }
            try
            {
                PclFile fileInfo = GetFileName();
                fileInfo.WriteAllLinesDef(lines.ToArray());
            }
            catch
            {
                // Errors are logged, not thrown, so the new value stays in memory even when the
                // file could not be written.
                ChannelList.g_Log.WriteLine("File error in UserTreeNames!!!");
            }
        }
    }
}
