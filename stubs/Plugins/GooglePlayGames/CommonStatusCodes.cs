// Stands in for Google Play Games' BasicApi.CommonStatusCodes.
namespace GooglePlayGames.BasicApi
{
    public enum CommonStatusCodes
    {
        SuccessCached = -1,
        Success = 0,
        SignInRequired = 4
    }
}
