namespace JalmeTec
{
    /// <summary>
    /// Interface for ProviderTask called after finish of device operation.
    /// </summary>

    internal interface ICustomByProviderTask
    {
        /// <summary>
        /// Called once the device operation the task waits for has finished.
        /// </summary>
        void ICustomByProviderTask_OnFinish();
    }

}
