// Stands in for the cafe community SDK's GLinkConfig: the community id and sign-in client keys.
public static class GLinkConfig
{
    public static int CafeId;

    public static string NaverLoginClientId;

    public static string NaverLoginClientSecret;
}
