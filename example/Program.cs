// The host example: it does Android's part for the game, creating Activity1 and running its
// lifecycle (OnCreate, then OnStart and OnResume) through the Android stand-in, and no more.
namespace Example
{
    public static class Program
    {
        public static void Main()
        {
            new Shared.Activity1().Launch();
        }
    }
}
