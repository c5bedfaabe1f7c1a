// Stands in for the Facebook SDK's Facebook.Unity.AccessToken: there is none, as nobody is signed in.
namespace Facebook.Unity
{
    public class AccessToken
    {
        /// <summary>
        /// The signed-in user's token; null while nobody is signed in, which here is always.
        /// </summary>
        public static AccessToken CurrentAccessToken
        {
            get { return null; }
        }

        public string TokenString { get; private set; }

        public string UserId { get; private set; }
    }
}
