namespace Providers.OTTBase
{
    /// <summary>
    /// Ends the session on the server; a service without a logout request sends nothing.
    /// </summary>
    internal class LogoutBaseCommand : ApiCommand
    {
        internal LogoutBaseCommand(ApiManagerBase manager)
            : base(manager)
        {
        }

        protected virtual string MakeUrl()
        {
            return "";
        }

        public override bool Do()
        {
            if (!ApiManagerBase.IsSessionReady)
                return false;
            ApiManagerBase.DownloadRouter(MakeUrl(), this);
            ApiManagerBase.DropSession();
            return true;
        }
    }
}
