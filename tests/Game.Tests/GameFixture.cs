using System;
using System.IO;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input.Touch;
using Shared;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>
    /// Starts the game once, as the host example does (the ad server stand-in, then Activity1 through
    /// the Android stand-in), on a thread of its own, starting with no saved progress (the tests'
    /// home folder is their own, see test.runsettings). Tests act on the game loop
    /// through the activity's UI thread and touch the 480x800 window as a finger would.
    /// </summary>
    public sealed class GameFixture : IDisposable
    {
        private readonly Thread gameThread;
        private int touchId = 1000;

        public GameFixture()
        {
            Directory.CreateDirectory(Environment.GetEnvironmentVariable("HOME"));
            File.Delete(DBHelper.DatabaseHelperClass.DatabasePath);
            Environment.SetEnvironmentVariable("AD_SERVER", AdServer.AdServerStandIn.Start());
            gameThread = new Thread(() => new Activity1().Launch()) { IsBackground = true };
            gameThread.Start();
            WaitUntil(() => ScreenManager.updateableGameScreen == MainPage.Instance, 60);
        }

        /// <summary>Runs the action on the game loop and waits for it.</summary>
        public void Run(Action action)
        {
            Get(() => { action(); return true; });
        }

        public T Get<T>(Func<T> read)
        {
            while (Activity1._instance == null)
                Thread.Sleep(50);
            T result = default(T);
            Exception error = null;
            using (var done = new ManualResetEventSlim())
            {
                Activity1._instance.RunOnUiThread(() =>
                {
                    try { result = read(); }
                    catch (Exception e) { error = e; }
                    done.Set();
                });
                Assert.True(done.Wait(TimeSpan.FromSeconds(30)), "the game loop did not answer");
            }
            if (error != null)
                throw new Exception("on the game loop", error);
            return result;
        }

        public void WaitUntil(Func<bool> condition, int seconds = 20)
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            while (!Get(condition))
            {
                Assert.True(DateTime.Now < end, "timed out waiting");
                Thread.Sleep(50);
            }
        }

        /// <summary>Waits until a private field of a screen satisfies the condition (a tween has landed, say).</summary>
        public void WaitForField<T>(object screen, string field, Func<T, bool> condition)
        {
            var info = screen.GetType().GetField(field, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
            WaitUntil(() => condition((T)info.GetValue(screen)));
        }

        public void Frames(int count)
        {
            for (int i = 0; i < count; i++)
                Run(() => { });
        }

        /// <summary>A finger's tap: pressed, then released two frames later; every touch has an id of its own.</summary>
        public void Tap(int x, int y)
        {
            int id = ++touchId;
            Run(() => Android.Device.DeviceFeeder.Touch(TouchLocationState.Pressed, new Vector2(x, y), id));
            Frames(2);
            Run(() => Android.Device.DeviceFeeder.Touch(TouchLocationState.Released, new Vector2(x, y), id));
            Frames(3);
        }

        /// <summary>A finger's drag: pressed, moved a step a frame, released.</summary>
        public void Drag(int x1, int y1, int x2, int y2, int step = 10)
        {
            var from = new Vector2(x1, y1);
            var to = new Vector2(x2, y2);
            int id = ++touchId;
            Run(() => Android.Device.DeviceFeeder.Touch(TouchLocationState.Pressed, from, id));
            Frames(2);
            float distance = Vector2.Distance(from, to);
            for (float d = step; d < distance + step; d += step)
            {
                Vector2 point = Vector2.Lerp(from, to, Math.Min(d / distance, 1));
                Run(() => Android.Device.DeviceFeeder.Touch(TouchLocationState.Moved, point, id));
            }
            Run(() => Android.Device.DeviceFeeder.Touch(TouchLocationState.Released, to, id));
            Frames(3);
        }

        /// <summary>A finger's slide of a tile from one board cell to another.</summary>
        public void Slide(int fromRow, int fromCol, int toRow, int toCol, int step = 10)
        {
            Point from = Cell(fromRow, fromCol), to = Cell(toRow, toCol);
            Drag(from.X, from.Y, to.X, to.Y, step);
        }

        /// <summary>Opens a level of a mode, as the level page does, and waits until the board takes touches.</summary>
        public void OpenLevel(int mode, int level)
        {
            Run(() =>
            {
                GamePlay.Instance.SetMode(mode);
                GamePlay.actual_level = level;
                ScreenManager._instance.setCurrentScreen(GamePlay.Instance);
            });
            WaitUntil(() => GamePlay.Instance.canDetectTouch);
        }

        /// <summary>Centre of a board cell on the screen.</summary>
        public static Point Cell(int row, int col)
        {
            return new Point(GamePlay.leftGap + col * GamePlay.imageWidth + GamePlay.imageWidth / 2, GamePlay.upperGap + row * GamePlay.imageHeight + GamePlay.imageHeight / 2);
        }

        public void Dispose()
        {
            Run(() => ScreenManager._instance.Game.Exit());
            gameThread.Join(TimeSpan.FromSeconds(20));
        }
    }

    [CollectionDefinition("game")]
    public class GameCollection : ICollectionFixture<GameFixture> { }
}
