namespace Shared
{
    using System.Collections.Generic;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;
    using Microsoft.Xna.Framework.Input.Touch;

    /// <summary>
    /// Base of every screen. The screen manager adds a screen, loads and initializes it once, then
    /// re-initializes it each time it becomes current; Update and Draw run while it is current
    /// (Draw inside the manager's begun sprite batch, in the 480x800 virtual screen).
    /// </summary>
    public class GameScreen : StaticThing
    {
        public ScreenManager screenManager;
        public static SpriteFont gameFont;

        /// <summary>The gesture the screen read last; the screen manager's hit tests read it as gesture1.</summary>
        public GestureSample gesture
        {
            get { return ScreenManager.gesture1; }
            set { ScreenManager.gesture1 = value; }
        }
        public bool isTopAddAvailable, isBottomAddAvailable, isServerAddAvailable;
        public List<string> wordsList = new List<string>();
        public int Button_Width;
        public float Text_Scaling = 1f;
        public int Device_Width = 480, Device_Height = 800;

        private GestureType gestureType = GestureType.Tap;

        /// <summary>
        /// The zero point under the name of its type. Screens write Vector2.Zero; without a member
        /// of that name here, C# reads Vector2 as StaticThing's Vector2 method there. Calls such as
        /// Vector2(x, y) still reach the method.
        /// </summary>
        protected static new readonly Vector2 Vector2 = Microsoft.Xna.Framework.Vector2.Zero;

        /// <summary>The gestures this screen reads; they become TouchPanel's enabled gestures while it is current.</summary>
        public GestureType myGestureType
        {
            get { return gestureType; }
            set
            {
                gestureType = value;
                if (ScreenManager.updateableGameScreen == this)
                    TouchPanel.EnabledGestures = value;
            }
        }

        public SpriteBatch spriteBatch
        {
            get { return screenManager.spriteBatch; }
        }

        public T LoadAsset<T>(string assetName)
        {
            return screenManager.screenManagerContent.Load<T>(assetName);
        }

        /// <summary>Runs once, when the screen is first shown: reads its texts from the language files.</summary>
        public virtual void Initialize()
        {
            if (ScreenManager.languageManagerDocument == null)
                ScreenManager.loadXml(System.Globalization.CultureInfo.CurrentUICulture.TwoLetterISOLanguageName);
            screenManager.readXml();
        }

        public virtual void ReInitialize()
        {
        }

        public virtual void LoadContent()
        {
            gameFont = ScreenManager.GameFont;
        }

        public virtual void UnloadContent()
        {
        }

        public virtual void Update(GameTime gameTime)
        {
        }

        public virtual void Draw(GameTime gameTime)
        {
        }

        public virtual void SetAdRectangle()
        {
        }
    }
}
