/*
 * Caches the films received from a source, plus the genres already fetched, and answers filtered,
 * sorted queries against that cache. An update for the all-genre replaces the whole cache; an
 * update for any other genre merges that genre's films in. Every update ends by removing duplicate
 * IDs. Queries filter by genre and an optional case-insensitive caption search, then sort with the
 * requested sort type.
 */
using System;
using System.Collections.Generic;
using JalmeTec;

namespace VOD
{
    public class VodFilmsList
    {
        List<VodFilm> Films = new List<VodFilm>();
        List<VodGenre> GenresInList = new List<VodGenre>();
        void VodFilmsBase() { }
        public void TotalClear()
        {
            Films.Clear();
            GenresInList.Clear();
        }
        /// <summary>
        /// A null list clears everything. For the all-genre the cache is replaced and the genre
        /// list emptied, so IsGenrePresent then reports false for every genre. For any other genre,
        /// cached films whose IDs appear in the new list are removed first. Incoming films with no
        /// genres are then given this one, and the genre is marked as fetched.
        /// </summary>
        public void UpdateList(VodGenre genre, List<VodFilm> list)
        {
            if (list == null) TotalClear();
            else
            {
                if (genre.IsAll)
                {
                    TotalClear();
                    Films.AddRange(list);
                }
                else
                {
                    for (int j = 0; j < Films.Count; j++)
                    {
                        for (int i = 0; i < list.Count; i++)
                        {
                            if (Films[j].ID.Compare(list[i].ID) == 0)
                            {
                                // Decrementing j keeps the index on the element that shifted into
                                // the removed slot.
                                Films.RemoveAt(j--);
                                break;
                            }
                        }
                    }
                    if (list != null)
                    {
                        foreach (VodFilm f in list)
                        {
                            if (f.Genres.Count == 0) f.Genres.Add(genre);
                        }
                        if (!IsGenrePresent(genre)) GenresInList.Add(genre);
                        Films.AddRange(list);
                    }
                }
            }

            // Removes later duplicates by ID and keeps the first occurrence; the loop compares
            // every pair of cached films.
            for (int j = 0; j < Films.Count; j++)
            {
                for (int i = j + 1; i < Films.Count; i++)
                {
                    // Decrementing i rechecks the element that moved into the removed position.
                    if (Films[j].ID.Compare(Films[i].ID) == 0) Films.RemoveAt(i--);
                }
            }
        }


        /// <summary>
        /// line must already be lower-case; only the caption is lowered here. With bFromBegin, the
        /// caption's first line.Length characters must equal line; otherwise line may appear
        /// anywhere. A null caption, or one shorter than line, never matches.
        /// </summary>
        private bool CompareSearchLine(string caption, string line, bool bFromBegin)
        {
            int len = line.Length;
            if (caption == null) return false;
            if (caption.Length < len) return false;
            if (!bFromBegin) return caption.ToLower().IndexOf(line) >= 0; else
                return caption.Substring(0, len).ToLower() == line;
        }

        public bool IsGenrePresent(VodGenre genre)
        {
            foreach (VodGenre g in GenresInList) if (g.IsSame(genre)) return true;
            return false;
        }

        public List<VodFilm> Request(VodRequestParams req)
        {
            List<VodFilm> result = new List<VodFilm>();

            // The search text is lowered once here, which CompareSearchLine relies on.
            string line = string.IsNullOrEmpty(req.SearchLine) ? null : req.SearchLine.ToLower();
            foreach (VodFilm film in Films)
            {
                if ((req.Genre.IsAll) || (film.InGenre(req.Genre)))
                {
                    if (string.IsNullOrEmpty(line) ||
                        CompareSearchLine(film.Caption, line, req.bSearchLineFromBegin) ||
                        (req.bSearchLineIncludeOrigenal && CompareSearchLine(film.OrigenalCaption, line, req.bSearchLineFromBegin))) result.Add(film);
                }
            }
            req.SortType.Sort(result);
            return result;
        }
    }
}
