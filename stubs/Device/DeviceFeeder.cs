// Stand-in for the phone's screen, touch screen and back button. DesktopGL never feeds TouchPanel, so from
// the moment the game view is set this component turns the left mouse button into touches through
// MonoGame's internal TouchPanel.AddEvent, and the Escape key into Android's back button through
// an SDL virtual game controller (back pressed for one frame per key press, as Android reports it).
// It also runs what the activity queued for its UI thread, which is the game loop here.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;

namespace Android.Device
{
    public class DeviceFeeder : GameComponent
    {
        const string Sdl = "libSDL2-2.0.so.0";
        const int ControllerType = 1, BackButton = 4, StepPixels = 10;

        [DllImport(Sdl)] static extern int SDL_JoystickAttachVirtual(int type, int naxes, int nbuttons, int nhats);
        [DllImport(Sdl)] static extern IntPtr SDL_JoystickOpen(int deviceIndex);
        [DllImport(Sdl)] static extern int SDL_JoystickSetVirtualButton(IntPtr joystick, int button, byte value);
        [DllImport(Sdl)] static extern void SDL_MinimizeWindow(IntPtr window);

        static readonly MethodInfo addEvent = typeof(TouchPanel).GetMethod("AddEvent", BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Static, null,
            new[] { typeof(int), typeof(TouchLocationState), typeof(Vector2), typeof(bool) }, null);

        static DeviceFeeder feeder;
        IntPtr joystick;
        bool escapeWasDown, backPressed, mouseWasDown;
        Vector2 lastFed;
        int touchId;
        readonly Queue<(TouchLocationState, Vector2)> pending = new Queue<(TouchLocationState, Vector2)>();

        DeviceFeeder(Game game) : base(game)
        {
            UpdateOrder = int.MinValue;
        }

        /// <summary>Hooks the feeder into the game being constructed, once.</summary>
        public static void Attach(Android.App.Activity activity)
        {
            if (feeder != null) return;
            var game = (Game)typeof(Game).GetProperty("Instance", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            if (game == null) return;
            feeder = new DeviceFeeder(game);
            game.Components.Add(feeder);
            // A phone's full-screen game is as large as its screen: here a borderless window the
            // size of the display, as Xvfb can neither switch display modes nor resize a
            // full-screen window without a window manager.
            var graphics = (GraphicsDeviceManager)game.Services.GetService(typeof(IGraphicsDeviceManager));
            var mode = Microsoft.Xna.Framework.Graphics.GraphicsAdapter.DefaultAdapter.CurrentDisplayMode;
            graphics.PreferredBackBufferWidth = mode.Width;
            graphics.PreferredBackBufferHeight = mode.Height;
            graphics.IsFullScreen = false;
            game.Window.IsBorderless = true;
        }

        public static void MinimizeWindow()
        {
            if (feeder != null) SDL_MinimizeWindow(feeder.Game.Window.Handle);
        }

        /// <summary>Feeds one touch event, in window pixels.</summary>
        public static void Touch(TouchLocationState state, Vector2 position, int id)
        {
            addEvent.Invoke(null, new object[] { id, state, position, false });
        }

        public override void Initialize()
        {
            Game.Window.Position = Point.Zero;
            base.Initialize();
        }

        public override void Update(GameTime gameTime)
        {
            Android.App.Activity.RunUiQueue();
            FeedBackKey();
            FeedMouse();
        }

        void FeedBackKey()
        {
            if (joystick == IntPtr.Zero)
            {
                int index = SDL_JoystickAttachVirtual(ControllerType, 0, 15, 0);
                if (index < 0) return;
                joystick = SDL_JoystickOpen(index);
            }
            bool escapeDown = Keyboard.GetState().IsKeyDown(Keys.Escape);
            bool press = escapeDown && !escapeWasDown;
            if (press != backPressed)
                SDL_JoystickSetVirtualButton(joystick, BackButton, (byte)(press ? 1 : 0));
            backPressed = press;
            escapeWasDown = escapeDown;
        }

        void FeedMouse()
        {
            if (pending.Count == 0)
            {
                MouseState mouse = Mouse.GetState();
                Vector2 position = new Vector2(mouse.X, mouse.Y);
                bool down = mouse.LeftButton == ButtonState.Pressed;
                if (down && !mouseWasDown)
                {
                    touchId++;
                    Touch(TouchLocationState.Pressed, position, touchId);
                    lastFed = position;
                }
                else if (down && position != lastFed)
                {
                    Touch(TouchLocationState.Moved, position, touchId);
                    lastFed = position;
                }
                else if (!down && mouseWasDown)
                {
                    // A held button under Xvfb reports no motion until release, so the way from the
                    // last point fed to the release point is fed as moves, a step a frame as a finger
                    // reports it, then the release.
                    float distance = Vector2.Distance(lastFed, position);
                    for (float d = StepPixels; d < distance; d += StepPixels)
                        pending.Enqueue((TouchLocationState.Moved, Vector2.Lerp(lastFed, position, d / distance)));
                    if (distance > 0)
                        pending.Enqueue((TouchLocationState.Moved, position));
                    pending.Enqueue((TouchLocationState.Released, position));
                }
                mouseWasDown = down;
            }
            if (pending.Count > 0)
            {
                var (state, point) = pending.Dequeue();
                Touch(state, point, touchId);
            }
        }
    }
}
