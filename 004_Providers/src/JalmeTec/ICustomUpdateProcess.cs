namespace JalmeTec
{
    /// <summary>
    /// A provider's own update work (a guide or category download over its API), run as a task by
    /// CustomByProviderTask.
    /// </summary>
    internal interface ICustomUpdateProcess
    {
        string ICustomUpdateProcess_GetUniqClassID();
        void ICustomUpdateProcess_SetCustomByProviderTask(ICustomByProviderTask owner);
        string ICustomUpdateProcess_UiGetCaption();
        Task.ESortIndex ICustomUpdateProcess_GetSortIndex();
        Providers.Provider ICustomUpdateProcess_GetProviderForGuide();
        bool ICustomUpdateProcess_IsGuide();
        bool ICustomUpdateProcess_IsBeforeChannelList();
        int ICustomUpdateProcess_GetProgress100();
        bool ICustomUpdateProcess_Start();
        void ICustomUpdateProcess_Abort();
    }
}
