// Stands in for the Unity engine: UnityEngine.Handheld. No movie is shown and nothing vibrates.
namespace UnityEngine
{
    public static class Handheld
    {
        public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode)
        {
            return PlayFullScreenMovie(path, bgColor, controlMode, FullScreenMovieScalingMode.AspectFit);
        }

        // The movie is reported as played to its end at once.
        public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode, FullScreenMovieScalingMode scalingMode)
        {
            Debug.Log("Handheld: movie " + path + " is not shown");
            return true;
        }

        public static void Vibrate() { }
    }
}
