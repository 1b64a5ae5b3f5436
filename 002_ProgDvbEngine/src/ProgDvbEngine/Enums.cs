namespace ProgDvbEngine
{
    // Value sets of the engine that only appear as field or parameter types here.

    public enum ERecordFormat
    {
    }

    public enum EApplicationState2
    {
    }

    public enum EModuleClass
    {
        None = 0,
    }

    public enum ETimeShiftMode
    {
    }

    public enum ETimeShiftStorage
    {
    }

    public enum EMultiDisplayMode
    {
    }

    public enum E3DViewingMethod
    {
    }

    public enum E3DParam
    {
    }

    public enum EDsFilterType
    {
    }
}
