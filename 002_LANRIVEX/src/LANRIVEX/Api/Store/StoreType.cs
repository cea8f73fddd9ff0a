namespace LANRIVEX.Api.Store
{
    /// <summary>
    /// 課金ストアの種類
    /// </summary>
    public enum StoreType
    {
        AppStore,
        GooglePlay,
    }
}
