/*
 * Base commands for film lists, searches, film details and genre lists, which all run the same
 * way. Do checks that the session is ready, builds the URL with the virtual MakeUrl and hands the
 * URL and the command to DownloadRouter. ApplyResult takes the reply (or saved debug text in
 * offline mode), parses it with the virtual ParseText, logs any parse error and passes the result
 * and the error to the caller's handler through the sync controller. OnError sends the handler
 * null data with the error text. Subclasses supply MakeUrl and ParseText.
 */
using System.Collections.Generic;
using VOD;
using BaseTypes;

namespace Providers.CydanorBase
{
	/// <summary>
	/// Requests the films of one genre; the handler receives Genre, the parsed list and the error
	/// text.
	/// </summary>
	internal class VodRequestFilmsBaseCommand : ApiCommand
	{
		VodSourceBase.OnReceiveFilmsEventHandler OnReceiveFilms;
		protected VodGenre Genre;
		internal VodRequestFilmsBaseCommand(ApiManagerBase manager, VodSourceBase.OnReceiveFilmsEventHandler proc, VodGenre g)
			: base(manager)
		{
			OnReceiveFilms = proc;
			Genre = g;
		}

		/// <summary>
		/// A subclass overrides this to address its provider's endpoint.
		/// </summary>
		protected virtual string MakeUrl()
		{
			return "";
		}

		/// <summary>
		/// Without a ready session no download starts and the handler still hears back through
		/// OnError, so the caller never waits for nothing.
		/// </summary>
		public override bool Do()
		{
			if (!ApiManagerBase.IsSessionReady)
			{
				ApiManagerBase.m_Log.WriteLine("VodRequestFilms skiped. Session=0");
				OnError(ERROR_NOT_SESSION);
				return false;
			}
			string url = MakeUrl();
			ApiManagerBase.DownloadRouter(url, this);
			return true;
		}

		public override string GetCaption()
		{
			return "VodRequestFilms";
		}

        /// <summary>
        /// Reports the failure to the handler as a null film list plus the error, then runs the
        /// base error handling.
        /// </summary>
        public override void OnError(string err)
        {
            if (OnReceiveFilms != null)
            {
                PEMain.st.InitParameters.SyncController.SyncController_BeginInvoke(OnReceiveFilms, Genre, null, err);
            }
            base.OnError(err);
        }
		public override bool ApplyResult(string text, out bool repeat)
		{
			// The base call assigns the out parameter repeat; nothing below changes it.
			base.ApplyResult(text, out repeat);

			// Offline mode swaps the received text for saved debug text; online, the raw reply is
			// stored for debugging under the command name.
			if (CydanorBase.ApiManagerBase.bOfflineMode)
			{
				text = GetDebugXmlText();
			}
			else
			{
				SaveForDebug("VodRequestFilms", text);
			}

		    string err;
            // A parse error is only logged, and both films and err reach the handler, so the
            // handler must cope with a null list and a non-empty error arriving together.
            List<VodFilm> films = ParseText(text, out err);
			if (!string.IsNullOrEmpty(err))
			{
				ApiManagerBase.m_Log.WriteLine("VodRequestFilms error!!! " + err);
			}

			if (OnReceiveFilms != null)
			{
                PEMain.st.InitParameters.SyncController.SyncController_BeginInvoke(OnReceiveFilms, Genre, films, err);
			}

			// The result is true even after a parse error; the error reaches the caller through
			// the handler, not through the return value.
			return true;
		}

		/// <summary>
		/// Default reports "not implemented" with a null list until a subclass overrides it.
		/// </summary>
		protected virtual List<VodFilm> ParseText(string text, out string err)
		{
			err = "not implemented" ;
			return null;
		}
	}

	/// <summary>
	/// Search command; the handler gets a null genre with the films and the error.
	/// </summary>
	internal class VodSearchBaseCommand : ApiCommand
	{
		VodSourceBase.OnReceiveFilmsEventHandler OnReceiveFilms;
		/// <summary>
		/// Search text held for subclasses to build their request from.
		/// </summary>
		protected string m_SearchLine;
		internal VodSearchBaseCommand(ApiManagerBase manager, VodSourceBase.OnReceiveFilmsEventHandler proc, string line)
			: base(manager)
		{
			OnReceiveFilms = proc;
			m_SearchLine = line;
		}

		protected virtual string MakeUrl()
		{
			return "";
		}

		public override bool Do()
		{
			if (!ApiManagerBase.IsSessionReady)
			{
				ApiManagerBase.m_Log.WriteLine("VodSearch skiped. Session=0");
				OnError(ERROR_NOT_SESSION);
				return false;
			}
			string url = MakeUrl();
			ApiManagerBase.DownloadRouter(url, this);
			return true;
		}

		public override string GetCaption()
		{
			return "VodSearch";
		}

        public override void OnError(string err)
        {
            if (OnReceiveFilms != null)
            {
                // The argument count must match the handler; a search has no genre.
                PEMain.st.InitParameters.SyncController.SyncController_BeginInvoke(OnReceiveFilms, null, null, err);
            }
            base.OnError(err);
        }
		public override bool ApplyResult(string text, out bool repeat)
		{
			base.ApplyResult(text, out repeat);

			if (CydanorBase.ApiManagerBase.bOfflineMode)
			{
				text = GetDebugXmlText();
			}
			else
			{
				SaveForDebug("VodSearch", text);
			}

		    string err;
            List<VodFilm> films = ParseText(text, out err);
			if (!string.IsNullOrEmpty(err))
			{
				ApiManagerBase.m_Log.WriteLine("VodSearch error!!! " + err);
			}

			if (OnReceiveFilms != null)
			{
                PEMain.st.InitParameters.SyncController.SyncController_BeginInvoke(OnReceiveFilms, null, films, err);
			}

			return true;
		}

		protected virtual List<VodFilm> ParseText(string text, out string err)
		{
            err = "not implemented";
			return null;
		}
	}

	/// <summary>
	/// Requests details of one film; the handler's two arguments are the film (or null) and the
	/// error text.
	/// </summary>
	internal class VodRequestFilmDetailsBaseCommand : ApiCommand
	{
		VodSourceBase.OnReceiveFilmDetailsEventHandler ReceiveFilmDetails;
		protected VodFilm m_Film;
		internal VodRequestFilmDetailsBaseCommand(ApiManagerBase manager, VodSourceBase.OnReceiveFilmDetailsEventHandler proc, VodFilm film)
			: base(manager)
		{
			ReceiveFilmDetails = proc;
			m_Film = film;
		}

		protected virtual string MakeUrl()
		{			
			return "";
		}

		public override bool Do()
		{
			if (!ApiManagerBase.IsSessionReady)
			{
				ApiManagerBase.m_Log.WriteLine("VodRequestFilmDetailsBaseCommand skiped. Session=0");
				OnError(ERROR_NOT_SESSION);
				return false;
			}

			string url = MakeUrl();

			ApiManagerBase.DownloadRouter(url, this);
			return true;
		}

		public override string GetCaption()
		{
			return "VodRequestFilmDetails";
		}

        public override void OnError(string err)
        {
            if (ReceiveFilmDetails != null)
            {
                // A failure reaches the handler as a null film with the error text.
                PEMain.st.InitParameters.SyncController.SyncController_BeginInvoke(ReceiveFilmDetails, null, err);
            }
            base.OnError(err);
        }

		public override bool ApplyResult(string text, out bool repeat)
		{
            base.ApplyResult(text, out repeat);

			if (CydanorBase.ApiManagerBase.bOfflineMode)
			{
				text = GetDebugXmlText();
			}
			else
			{
				SaveForDebug("VodRequestFilmDetails", text);
			}

		    string err;
            VodFilm film = ParseText(text, out err);
			if (!string.IsNullOrEmpty(err))
			{
				ApiManagerBase.m_Log.WriteLine("VodRequestFilmDetails error!!! " + err);
			}

            // Each parsed genre takes the caption of the first genre in the VOD source's list that
            // IsSame matches, and a genre with no match keeps its own caption; for example, if a
            // film lists two genres and only one matches, only that one is renamed.
            if (film != null)
            {
                List<VodGenre> vodGenres = this.ApiManagerBase.ProviderExtApi_GetVodSource().IVodSource_GetGenres();
                foreach (VodGenre film_g in film.Genres)
                {
                    foreach (VodGenre g in vodGenres)
                    {
                        if (g.IsSame(film_g))
                        {
                            film_g.Caption = g.Caption;
                            break;
                        }
                    }
                }
            }
			if (ReceiveFilmDetails != null)
			{
                PEMain.st.InitParameters.SyncController.SyncController_BeginInvoke(ReceiveFilmDetails, film, err);
			}

			return true;
		}

		protected virtual VodFilm ParseText(string text, out string err)
		{
            err = "not implemented";
			return null;
		}
	}

	/// <summary>
	/// Requests the genre list; it declares its own handler type that takes the genres and the
	/// error text.
	/// </summary>
	internal class VodRequestGenresBaseCommand: ApiCommand
	{
		internal delegate void OnReceiveGenresEventHandler(List<VodGenre> genres, string err);
		OnReceiveGenresEventHandler OnReceiveGenres;
		internal VodRequestGenresBaseCommand(ApiManagerBase manager, OnReceiveGenresEventHandler proc)
			: base(manager)
		{
			OnReceiveGenres = proc;
		}

		protected virtual string MakeUrl()
		{
			return "";
		}

		public override bool Do()
		{
			if (!ApiManagerBase.IsSessionReady)
			{
				ApiManagerBase.m_Log.WriteLine("VodRequestGenres skiped. Session=0");
				OnError(ERROR_NOT_SESSION);
				return false;
			}
			string url = MakeUrl();
			ApiManagerBase.DownloadRouter(url, this);
			return true;
		}

		public override string GetCaption()
		{
			return "VodRequestGenres";
		}

        public override void OnError(string err)
        {
            if (OnReceiveGenres != null)
            {
                PEMain.st.InitParameters.SyncController.SyncController_BeginInvoke(OnReceiveGenres, null, err);
            }
            base.OnError(err);
        }

		public override bool ApplyResult(string text, out bool repeat)
		{
            base.ApplyResult(text, out repeat);

            if (CydanorBase.ApiManagerBase.bOfflineMode)
            {
                text = GetDebugXmlText();
            }
            else
            {
                SaveForDebug("VodRequestGenres", text);
            }

		    string err;
            List<VodGenre> genres = ParseText(text, out err);
            if (!string.IsNullOrEmpty(err))
            {
                ApiManagerBase.m_Log.WriteLine("VodRequestGenres error!!! " + err);
            }

			if (OnReceiveGenres != null)
			{
                PEMain.st.InitParameters.SyncController.SyncController_BeginInvoke(OnReceiveGenres, genres, err);
			}

			return true;
		}

		/// <summary>
		/// Default reports "not implemented" with a null list until a subclass overrides it.
		/// </summary>
		protected virtual List<VodGenre> ParseText(string text, out string err)
		{
			err = "not implemented";
			return null;
		}
	}
}
