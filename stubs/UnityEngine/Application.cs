// Stand-in for the Unity engine: Application (quit request, product name).
namespace UnityEngine
{
    public static class Application
    {
        public static void Quit() { Host.QuitRequested = true; }
        public static string productName => Host.ProductName;
        public static bool runInBackground { get; set; }
    }
}
