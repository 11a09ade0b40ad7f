/*
 * Game entry class: configures the graphics device and touch input, registers the screen manager
 * as a game component, and shows the splash screen once content loads.
 */
namespace Shared
{
    #region Using Statements
    using System;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;
    

    using Microsoft.Xna.Framework.Input.Touch;
    using Microsoft.Xna.Framework.Media;
#endregion

    public class Start : Game
    {

        private GraphicsDeviceManager graphicsDeviceManager;

        private SpriteBatch spriteBatch;

        public static Texture2D _backKey;

        private ScreenManager myScreenManager;

        public Start()
        {

            graphicsDeviceManager = new GraphicsDeviceManager(this);
            Content.RootDirectory = "Content";
            graphicsDeviceManager.SupportedOrientations = DisplayOrientation.Portrait;


            TouchPanel.EnableMouseGestures = true;
            TouchPanel.EnableMouseTouchPoint = true;


            // 333333 ticks of 100 nanoseconds is about 33.3 ms per update, roughly 30 frames per
            // second.
            TargetElapsedTime =  TimeSpan.FromTicks(333333);
            graphicsDeviceManager.IsFullScreen = true;

            InactiveSleepTime = TimeSpan.FromSeconds(1);

            myScreenManager = new ScreenManager(this);
            // Added as a component, so the game calls its update and draw each frame.
            Components.Add(myScreenManager);


            IsMouseVisible = true;
        }

        protected override void Initialize()
        {
            base.Initialize();
        }

        protected override void LoadContent()
        {
            base.LoadContent();

            spriteBatch = new SpriteBatch(GraphicsDevice);

            AudioManager.LoadSounds(Content);
            AudioManager.LoadMusic(Content);
            myScreenManager.setCurrentScreen(SplashScreen.Instance, false, false);


        }
    }
}
