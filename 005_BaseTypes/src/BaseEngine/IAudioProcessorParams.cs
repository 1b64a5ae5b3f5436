namespace BaseEngine
{
    /// <summary>
    /// The settings of the engine's audio processor.
    /// </summary>
    public interface IAudioProcessorParams
    {
    }
}
