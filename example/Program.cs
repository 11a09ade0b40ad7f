// The host example: it does Android's part for the game, creating Activity1 and running its
// lifecycle (OnCreate, then OnStart and OnResume) through the Android stand-in. Unless AD_SERVER
// names another, it starts the ad server stand-in and points the game at it.
namespace Example
{
    public static class Program
    {
        public static void Main()
        {
            if (System.Environment.GetEnvironmentVariable("AD_SERVER") == null)
                System.Environment.SetEnvironmentVariable("AD_SERVER", AdServer.AdServerStandIn.Start());
            new Shared.Activity1().Launch();
        }
    }
}
