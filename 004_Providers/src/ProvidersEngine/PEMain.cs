using ProvidersEngine;

/// <summary>
/// The providers engine's singleton, filled by ProvidersEngineInterface.Init.
/// </summary>
public class PEMain
{
    public static PEMain st = new PEMain();

    public InitParameters InitParameters;
    public IProviderEngineBackApi BackApi;
    public IDialogsInterface Dialogs;
    /// <summary>
    /// The providers' ini, ProvidersEngine.ini in the data folder.
    /// </summary>
    public Providers.ProvidersConfigFile peConfig;

    public string GetString(EStrings s)
    {
        return BackApi.GetLocString(s);
    }
}
