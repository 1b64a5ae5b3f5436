namespace ProgDvbEngine.Record
{
    /// <summary>
    /// Which change of a recording Engine.OnRecordStatusUpdate reports.
    /// </summary>
    public enum EUpdateType
    {
        BeforeRecordUpdate = 0,
        AfterRecordUpdate = 1,
    }
}
