namespace ProvidersEngine
{
    /// <summary>
    /// Texts the providers engine asks the program for, through IProviderEngineBackApi.GetLocString.
    /// </summary>
    public enum EStrings
    {
        ChannelListCaption_Favorites,
        ChannelListCaption_MostPopular,
        ChannelListCaption_Recorded,
        SavingData,
        /// <summary>
        /// The text holds the token MeldaTra, which is replaced by the application name.
        /// </summary>
        Update_ConnectError,
        Update_NoNewVerion,
        Vod_Actors,
        Vod_Awards,
        Vod_Country,
        Vod_Director,
        Vod_Scenario,
        Vod_Series,
        Vod_Year,
        Vod_SortByCaption,
        Vod_SortByDateInProviderBase,
        Vod_SortByIMDb,
        Vod_SortByKinoPoisk,
        Vod_SortByYear,
        LNB_TYPE_KU_Universal,
        LNB_TYPE_KU_Circular,
        LNB_TYPE_C_Band,
        LNB_TYPE_C_Band_Bandstacked,
        NewDeviceTree_Node_Switch,
        NewDeviceTree_Node_Multiswitch,
        NewDeviceTree_Actions_Positioner,
    }
}
