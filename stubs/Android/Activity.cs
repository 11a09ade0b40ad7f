// Stand-in for Android's Activity (Android.App) and what it hands out: Window.DecorView, Assets,
// PackageManager, BaseContext, ApplicationContext. On this machine the game's window is the
// screen: the UI thread is the game loop, assets are files in the output folder, no store app is
// installed, and sending the task to the back minimizes the window.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Microsoft.Xna.Framework;

namespace Android.App
{
    public class Activity : Context
    {
        /// <summary>The activity the host started last; MonoGame's Game.Activity hands it out.</summary>
        public static Activity Current { get; private set; }

        static readonly ConcurrentQueue<Action> uiQueue = new ConcurrentQueue<Action>();
        readonly List<Action> lifecycleAfterCreate = new List<Action>();

        public Window Window { get; } = new Window();
        public AssetManager Assets { get; } = new AssetManager();
        public Context BaseContext => this;
        public Context ApplicationContext => this;

        public Activity() { Current = this; }

        protected virtual void OnCreate(Bundle savedInstanceState) { }
        protected virtual void OnStart() { }
        protected virtual void OnResume() { }

        /// <summary>
        /// Does Android's part for a launch: OnCreate, then OnStart and OnResume. The game loop runs
        /// inside OnCreate here (DesktopGL's Run does not return while the game runs), so OnStart and
        /// OnResume are run on the game loop's first frame, after the game view is set.
        /// </summary>
        public void Launch(Bundle bundle = null)
        {
            lock (lifecycleAfterCreate)
            {
                lifecycleAfterCreate.Add(OnStart);
                lifecycleAfterCreate.Add(OnResume);
            }
            OnCreate(bundle);
        }

        public void SetContentView(View view)
        {
            Device.DeviceFeeder.Attach(this);
            lock (lifecycleAfterCreate)
            {
                foreach (Action a in lifecycleAfterCreate) uiQueue.Enqueue(a);
                lifecycleAfterCreate.Clear();
            }
        }

        public void AddContentView(View view, ViewGroup.LayoutParams layoutParams) { }

        /// <summary>Queues the action for the UI thread, which is the game loop here.</summary>
        public void RunOnUiThread(Action action)
        {
            uiQueue.Enqueue(action);
        }

        /// <summary>Runs what was queued for the UI thread before this frame; the device feeder calls it each frame.</summary>
        public static void RunUiQueue()
        {
            for (int n = uiQueue.Count; n > 0 && uiQueue.TryDequeue(out Action a); n--) a();
        }

        public void StartActivity(Intent intent)
        {
            Console.WriteLine("[android] start activity: " + intent.Action + " " + intent.Data);
        }

        public bool MoveTaskToBack(bool nonRoot)
        {
            Console.WriteLine("[android] task moved to the back: the game window is minimized");
            Device.DeviceFeeder.MinimizeWindow();
            return true;
        }
    }

    /// <summary>Stand-in for Xamarin's [Activity] attribute.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public bool MainLauncher { get; set; }
        public string Icon { get; set; }
        public string Theme { get; set; }
        public bool AlwaysRetainTaskState { get; set; }
        public LaunchMode LaunchMode { get; set; }
        public ScreenOrientation ScreenOrientation { get; set; }
        public ConfigChanges ConfigurationChanges { get; set; }
    }

    public class AssetManager
    {
        public Stream Open(string fileName)
        {
            return File.OpenRead(Path.Combine(AppContext.BaseDirectory, fileName));
        }
    }
}

namespace Android.Content
{
    using Android.Content.PM;

    public class Context
    {
        public string PackageName => "com.example.game";
        public PackageManager PackageManager { get; } = new PackageManager();
    }

    public interface IDialogInterface { }

    public interface IDialogInterfaceOnCancelListener
    {
        void OnCancel(IDialogInterface dialog);
    }

    public class Intent
    {
        public const string ActionView = "android.intent.action.VIEW";
        public string Action { get; }
        public Android.Net.Uri Data { get; }
        public Intent(string action, Android.Net.Uri uri) { Action = action; Data = uri; }
    }
}

namespace Android.Content.PM
{
    public enum LaunchMode { SingleInstance }
    public enum ScreenOrientation { Portrait }
    [Flags] public enum ConfigChanges { Keyboard = 0x10, KeyboardHidden = 0x20, Orientation = 0x80, ScreenSize = 0x400 }
    [Flags] public enum PackageInfoFlags { MatchDefaultOnly = 0x10000 }

    public class ResolveInfo { }
    public class ApplicationInfo { }

    /// <summary>No other app is installed here: no package is found and no activity answers an intent.</summary>
    public class PackageManager
    {
        public class NameNotFoundException : Exception
        {
            public NameNotFoundException(string name) : base(name) { }
        }

        public ApplicationInfo GetApplicationInfo(string packageName, int flags)
        {
            throw new NameNotFoundException(packageName);
        }

        public IList<ResolveInfo> QueryIntentActivities(Intent intent, PackageInfoFlags flags)
        {
            return new List<ResolveInfo>();
        }
    }
}

namespace Android.Net
{
    public class Uri
    {
        readonly string text;
        Uri(string text) { this.text = text; }
        public static Uri Parse(string uriString) { return new Uri(uriString); }
        public override string ToString() { return text; }
    }
}

namespace Android.OS
{
    public class Bundle { }
}

namespace Microsoft.Xna.Framework
{
    /// <summary>Stand-in for MonoGame's Android activity base class.</summary>
    public class AndroidGameActivity : Android.App.Activity { }

    public static class GameActivityExtension
    {
        /// <summary>MonoGame's Android static Game.Activity: the activity that hosts the game.</summary>
        extension(Game)
        {
            public static Android.App.Activity Activity => Android.App.Activity.Current;
        }
    }
}
