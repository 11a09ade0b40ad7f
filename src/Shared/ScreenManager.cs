using System;
using System.IO;
using System.Xml.Linq;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Media;
using TweenEngine;
using System.Globalization;
using TweenAccesors;
using System.Threading;

#if __ANDROID__
using Android.Views;
using MyCamera;
using MyCamera.ViewportAdapters;
using Android.Content;
using Android.Content.PM;
using Android.App;
using System.Threading;
using System.Timers;
using Microsoft.Xna.Framework.Graphics;
using Android.Gms.Ads;
#endif

#if __IOS__
using MyCamera;
using MyCamera.ViewportAdapters;
#endif

namespace Shared
{
    public class ScreenManager : DrawableGameComponent
    {
        internal static ScreenManager _instance;
        public enum Language { English, NonEnglish };
        public static Language language;
        public static List<GameScreen> gameScreens = new List<GameScreen>();

        public ContentManager screenManagerContent;
        public SpriteBatch spriteBatch;
        public static SpriteFont GameFont, ArialFont;
        public static GestureSample gesture1;
        public Texture2D blank;
        public static Texture2D messageBox;
        public static MouseState mouseState1;
        public static GameScreen updateableGameScreen, drawableGameScreen, fadedGameScreen, AddPageGameScreen;

        private Rectangle fadedRect;

        public static XDocument languageManagerDocument = null;
        public static XDocument languageDocument = null;
        private string currentCulture;
        public static string Game_Name;

        public Rectangle adProviderRectangle;
        public static bool isBrowserLaunch = false;

        /// <summary> 
        /// If mocrosft add is available or showing in full screen.
        /// </summary>
        private bool isMicrosoftAddAvailable;
        public static bool isScreenChange;
        public static int GameVersion;
        public static bool isNewVersionAvailable;

        public TweenManager tweenManager;

        private int bannerAdCount = 0;
        public int banner_ad_refresh_count = 600;
        public AdRequest _bannerAd;

        public Coin _coin_reward = new Coin();
        public Activity1 activity;
        private System.Timers.Timer timer;
        public bool requestInterstitial, can_load_reward_video;
        internal bool IsInternetAvailable = false;

        public Camera2D _camera;
        private float Button_BorderPercentage;

        private float TextScaling_Limit;

        public AdManager _ads;

        public string xml_folder = "";
        public ScreenManager(Game game) : base(game)
        {
            if (_instance == null) _instance = this;
            IsInternetAvailable = false;
            isNewVersionAvailable = false;
            GameVersion = 1;
            Game_Name = "Let Me Roll";
            MainPage.GetCScoreList();
            activity = Activity1._instance;

            _bannerAd = new AdRequest(this, "");

            _bannerAd.RequestAd();
        }
        public override void Initialize()
        {
            if (tweenManager == null && gameScreens.Count == 0)
            {
                tweenManager = new TweenManager();
                // Registering tween Accessors
                Tween.registerAccessor(typeof(TweenObject), new Vector2Accessor());
                Tween.registerAccessor(typeof(TweenTexture2D), new SpriteAccessor());
                // Setting total no of way points
                Tween.setWaypointsLimit(15); // Can change this to your needs                
            }

            gameScreens.Clear();

            if (timer == null)
            {
                timer = new System.Timers.Timer();
                timer.Interval = 1000; // 1000 ms is one second
                timer.Elapsed += new System.Timers.ElapsedEventHandler(Timer_Elapsed);
                timer.Start();

            }

            if (_ads == null)
            {
                _ads = new AdManager();
                _ads.CreateAd(activity);
            }

            base.Initialize();
        }

        public bool Is_Interstitial_Loaded()
        {
            return _ads.Is_Interstitial_Loaded();
        }

        public void ShowInterstitial(int level)
        {
            _ads.ShowInterstitialAd(level);
        }

        public void ShowRewardedVideo()
        {
            _ads.ShowRewardedVideo();
        }

        public bool IsRewardLoaded()
        {
            return _ads.IsRewardLoaded();
        }

        public bool Is_Any_Video_Ad_Available()
        {
            return _ads.Is_Any_Video_Ad_Available();
        }

        public void Do_Full_Screen()
        {
            int uiOptions = (int)activity.Window.DecorView.SystemUiVisibility;
            uiOptions |= (int)SystemUiFlags.LowProfile;
            uiOptions |= (int)SystemUiFlags.Fullscreen;
            uiOptions |= (int)SystemUiFlags.HideNavigation;
            uiOptions |= (int)SystemUiFlags.ImmersiveSticky;
            activity.Window.DecorView.SystemUiVisibility = (StatusBarVisibility)uiOptions;
        }


#region EVENTS
        protected void Timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                // Banner ad refresh
                if (bannerAdCount < banner_ad_refresh_count)
                {
                    bannerAdCount++;
                }
                else
                {
                    bannerAdCount = 0;
                    _bannerAd.RequestAd();
                }

                if (requestInterstitial)
                {
                    requestInterstitial = false;
                    _ads.LoadInterstitial();
                }

                if (can_load_reward_video)
                {
                    can_load_reward_video = false;
                    _ads.LoadRewardAd();
                }
            }
            catch (Exception E)
            {
            }
        }
        #endregion

        protected override void LoadContent()
        {
            var viewportAdapter = new BoxingViewportAdapter(Game.Window, GraphicsDevice, 480, 800);
            _camera = new Camera2D(viewportAdapter);
            _camera.Zoom = 1.0f;

            viewportAdapter.Reset();

            screenManagerContent = Game.Content;
            spriteBatch = new SpriteBatch(Game.GraphicsDevice);
            GameFont = screenManagerContent.Load<SpriteFont>("gamefont");
            blank = screenManagerContent.Load<Texture2D>("blank");

            fadedRect = new Rectangle(0, 0, GraphicsDevice.Viewport.Width, GraphicsDevice.Viewport.Height);

            base.LoadContent();
        }

        public async void ShowFullScreenAd(int currentLevel)
        {
        }
        public void ShowAlertDialog(string title, string message)
        {
            AlertDialog.Builder alert = new AlertDialog.Builder(Activity1._instance);
            alert.SetTitle(title);
            alert.SetMessage(message);
            alert.SetPositiveButton("OK", (senderAlert, args) =>{
                Do_Full_Screen();
                return;
                });
            alert.SetCancelable(false);
            alert.SetOnCancelListener(activity);
            activity.RunOnUiThread(() => {
                alert.Show();
                return;
            });
        }

        async void methodToRun()
        {

        }

        public Texture2D LoadImageFromAssetFolder(string imageName)
        {
            using (Stream stream = activity.Assets.Open(imageName))
            {
                return Texture2D.FromStream(GraphicsDevice, stream);
            }
        }

        #region Tween Implementation
        public static Texture2D TextureFromUncompressedXnbStream(GraphicsDevice graphicsDevice, Stream stream)
        {
            var reader = new BinaryReader(stream);

            //XNB check
            byte x = reader.ReadByte();
            byte n = reader.ReadByte();
            byte b = reader.ReadByte();
            byte platform = reader.ReadByte();

            if (x != 'X' || n != 'N' || b != 'B') return null;

            byte version = reader.ReadByte();
            byte flags = reader.ReadByte();

            if (version != 5 && version != 4) return null;

            int fileSize = reader.ReadInt32();
            reader.ReadBytes(157);
            int typeStringSize = reader.ReadInt32();
            int width = reader.ReadInt32();
            int height = reader.ReadInt32();
            int mipCount = reader.ReadInt32();

            var tex = new Texture2D(graphicsDevice, width, height, mipCount > 1, SurfaceFormat.Color);
            for (int i = 0; i < mipCount; i++)
            {
                int dataSize = reader.ReadInt32();
                byte[] data = reader.ReadBytes(dataSize);

                tex.SetData<byte>(i, null, data, 0, data.Length);
            }

            reader.Dispose();

            return tex;
        }

        public void UpdateTween(TweenObject _tweenObject, int _accessor, float duration, float relativeTargetPosition)
        {
            Tween.to(_tweenObject, _accessor, duration)
            .ease(_tweenObject.Equation)
            .targetRelative(relativeTargetPosition)
            .start(tweenManager);
        }
        public void UpdateTween(TweenTexture2D _tweenObject, int _accessor, float duration, float TargetPosition,bool isNotRelativeTarget = false)
        {
            if (isNotRelativeTarget)
            {
                Tween.to(_tweenObject, _accessor, duration)
                         .ease(TweenEquations.easeOutBack)
                         .target(TargetPosition, TargetPosition)
                       .Delay((float)MainPage.ran.NextDouble())
                       .start(tweenManager);
            }
            else
            {
                Tween.to(_tweenObject, _accessor, duration)
                .ease(TweenEquations.easeNone)
                .targetRelative(TargetPosition, 0f)     // used for fading
                .start(tweenManager);
            }
        }

        public void UpdateTweenTarget(TweenObject _tweenObject, int _accessor, float duration, float relativeTargetPosition)
        {
            Tween.to(_tweenObject, _accessor, duration)
           .ease(_tweenObject.Equation)
           .target(relativeTargetPosition)
           .start(tweenManager);
        }

        public void UpdateBlock(TweenTexture2D _tweenObject, Vector2 _blockScale, string _direction, float _delay, float duration = 0.1f)
        {
            Tween.to(_tweenObject, 3, duration)
            .target(_blockScale.X, _blockScale.Y)
            .ease(TweenEquations.easeNone)
            .Delay(_delay)
            .start(tweenManager);
        }

        public void UpdateBall(TweenTexture2D _tween, Vector2 _target, bool isBounceBack = false, bool isDialogBox = false)
        {
            if (isDialogBox)
            {
                Tween.to(_tween, 1, 0.5f)
                .target(_target.X, _target.Y)
                .ease(TweenEquations.easeOutBack)
                .Delay(0f)
                .start(tweenManager);
            }
            else if (isBounceBack)
            {
                Tween.to(_tween, 1, 0.3f)
                .target(_target.X, _target.Y)
                .ease(TweenEquations.easeOutBack)
                .Delay(0f)
                .start(tweenManager);
            }
            else
            {
                Tween.to(_tween, 1, 0.1f)
                .target(_target.X, _target.Y)
                .ease(TweenEquations.easeNone)
                .Delay(0f)
                .start(tweenManager);
            }
        }

        public void RewardCoin(int coin_count)
        {
            _coin_reward.Initialize(coin_count, this);
        }

        internal static bool free_coins = false;
        internal void Reward_User()
        {
            if (free_coins)
            {
                MainPage.TotalCoins += 10;

                MainPage.Instance.UpdateInfo(2, "" + MainPage.TotalCoins);

                RewardCoin(10);
            }
        }

        internal void CloseVideo()
        {
            if (free_coins)
            {
                free_coins = false;
            }
        }

        public void NotEnoughCoins()
        {
            AlertDialog.Builder alert = new AlertDialog.Builder(Activity1._instance);
            alert.SetTitle("Not Enough Coins");
            alert.SetMessage("Earn Free coins by watching advertisement videos by clicking Gift Box.");
            alert.SetPositiveButton("Ok", (senderAlert, args) => {
                OnNoClick();
                return;
            });
            
            alert.SetCancelable(false);
            alert.SetOnCancelListener(activity);
            activity.RunOnUiThread(() => {
                alert.Show();
                return;
            });
        }

        private void OnNoClick()
        {
            Do_Full_Screen();
        }

        public void UpdateStar(TweenTexture2D _tweenObject, Vector2 _finalScale)
        {            
            _tweenObject.setScale(0, 0);

            Tween.to(_tweenObject, 3, 0.1f)
            .target(_finalScale.X, _finalScale.Y)
            .ease(TweenEquations.easeNone)
            .Delay(0f)
            .start(tweenManager);
        }

        public void UpdateHand(TweenTexture2D _tweenObject, Vector2 target, bool isRotateBlock = false)
        {
            if (isRotateBlock)
            {
                Tween.to(_tweenObject, 3, 1)
                .target(0.85f, 0.85f)
                .ease(TweenEquations.easeNone)
                .Delay(0f)
                .repeatYoyo(20, 0f)
                .start(tweenManager);
            }
            else
            {
                Timeline.createParallel()
         .beginParallel()
           .push(Tween.to(_tweenObject, 1, 0.5f)
             .target(target.X, target.Y)
             .ease(TweenEquations.easeNone))
           .push(Tween.to(_tweenObject, 5, 2)
             .target(.1f, .1f)
              .ease(TweenEquations.easeNone))
         .end()
         .Delay(0f)
        .repeat(10, 0f)
         .start(tweenManager);
            }
        }

        public void UpdateStar(TweenTexture2D _tweenObject, Vector2 _finalScale, bool _isBackStar)
        {
            if (_isBackStar)
            {
                _tweenObject.setTransparency(1);
                
                Timeline.createParallel()
           .beginParallel()
             .push(Tween.to(_tweenObject, 3, 0.5f)
               .target(_finalScale.X, _finalScale.Y)
               .ease(TweenEquations.easeNone))
             .push(Tween.to(_tweenObject, 5, 0.5f)
               .target(0, 0)
                .ease(TweenEquations.easeNone))
           .end()
           .Delay(0f)
           .start(tweenManager);

               
            }
            else
            {
                _tweenObject.setScale(2f, 2f);
                _tweenObject.setRotation(MathHelper.ToRadians(360));
                Timeline.createParallel()
          .beginParallel()
            .push(Tween.to(_tweenObject, 3, 0.25f)
              .target(_finalScale.X, _finalScale.Y)
              .ease(TweenEquations.easeNone))
            .push(Tween.to(_tweenObject, 4, 0.25f)
              .target(0)
               .ease(TweenEquations.easeNone))
          .end()
          .Delay(0f)
        .start(tweenManager);
            }
        }
        public void UpdateAchievement(TweenTexture2D _tweenObject, bool isSetValues = true, int relativeTarget = -200)
        {
            if (isSetValues)
            {
                _tweenObject.setTransparency(1);
                _tweenObject.setPosition(240, 400);
                _tweenObject.setScale(0, 0);

            }
            Timeline.createSequence()
          .push(Tween.to(_tweenObject, 3, 0.75f)
            .target(1, 1)
            .ease(TweenEquations.easeOutBack))
          .beginParallel()
            .push(Tween.to(_tweenObject, 2, 0.75f)
                  .targetRelative(0, relativeTarget)
              .ease(TweenEquations.easeInSine)
              .Delay(.2f))
            .push(Tween.to(_tweenObject, 5, 0.75f)
              .target(0)
              .ease(TweenEquations.easeInSine)
              .Delay(.2f))
          .end()
          .start(tweenManager);
        }
        #endregion

        public override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Microsoft.Xna.Framework.Color.Black);
            Microsoft.Xna.Framework.Matrix cameraMatrix = _camera.GetViewMatrix(Vector2.Zero);
            spriteBatch.Begin(SpriteSortMode.Deferred, null, null, null, null, null, cameraMatrix);
            if (fadedGameScreen == null)
            { //if no screen is faded do this.
                gameScreens[gameScreens.IndexOf(drawableGameScreen)].Draw(gameTime);
                AddPageGameScreen = drawableGameScreen;

            }
            else
            {
                gameScreens[gameScreens.IndexOf(fadedGameScreen)].Draw(gameTime);
                AddPageGameScreen = drawableGameScreen;
                gameScreens[gameScreens.IndexOf(drawableGameScreen)].Draw(gameTime);


            }

            _coin_reward.Draw(spriteBatch, GameFont, this);

            spriteBatch.End();
            base.Draw(gameTime);
        }

        public override void Update(GameTime gameTime)
        {
            if (GamePad.GetState(PlayerIndex.One).Buttons.Back == ButtonState.Pressed)
            {
                onBackKey();
            }

            gameScreens[gameScreens.IndexOf(updateableGameScreen)].Update(gameTime);

            tweenManager.update((float)gameTime.ElapsedGameTime.TotalSeconds);

            _coin_reward.Update(this);

            base.Update(gameTime);
        }

        protected override void UnloadContent()
        {
            base.UnloadContent();
        }

        public List<GameScreen> screenList
        {
            get { return gameScreens; }
        }

        /// <summary>
        /// Sets the screen to display at that moment. This is independent from the updateable screen.
        /// </summary>
        /// <param name="ScreenInstance"></param>
        public void setCurrentScreen(GameScreen ScreenInstance, bool isPreviousScreenFaded = false, bool isWordListAlwaysUpdates = false)
        {
            if (isPreviousScreenFaded)
            {
                fadedGameScreen = drawableGameScreen;
            }
            else fadedGameScreen = null;
            if (!gameScreens.Contains(ScreenInstance))
            {
                gameScreens.Add(ScreenInstance);
                ScreenInstance.screenManager = this;
                ScreenInstance.LoadContent();
                updateableGameScreen = ScreenInstance;

                updateableGameScreen.Initialize();
            }

            updateableGameScreen = ScreenInstance;

            drawableGameScreen = updateableGameScreen;

            updateableGameScreen.myGestureType = drawableGameScreen.myGestureType;

            updateableGameScreen.ReInitialize();

            updateableGameScreen.SetAdRectangle();
            isScreenChange = true;

            Do_Full_Screen();
            _ads.UpdateAds(updateableGameScreen.isTopAddAvailable, updateableGameScreen.isBottomAddAvailable);
        }

        public void swapScreen()
        {
            if (fadedGameScreen != null)
            {
                updateableGameScreen = fadedGameScreen;
                updateableGameScreen.SetAdRectangle();
                updateableGameScreen.myGestureType = fadedGameScreen.myGestureType;
                drawableGameScreen = updateableGameScreen;
                fadedGameScreen = null;
                isScreenChange = true;
                Do_Full_Screen();
                _ads.UpdateAds(updateableGameScreen.isTopAddAvailable, updateableGameScreen.isBottomAddAvailable);
            }
        }

        public static void UpdateAds(bool isMicrosoftAddAvailable)
        {
        }

        public Vector2 getScaledPosition()
        {
            return (_camera.ScreenToWorld(gesture1.Position));
        }

        public bool checkPoints(Rectangle rectangleName)
        {
            Vector2 tempVector = _camera.ScreenToWorld(gesture1.Position);
            return rectangleName.Contains(Convert.ToInt32(tempVector.X), Convert.ToInt32(tempVector.Y));
        }

        public bool checkPoints(Rectangle rectangleName, Vector2 gesturePosition)
        {
            Vector2 _tempVector = _camera.ScreenToWorld(gesturePosition);
            return rectangleName.Contains(Convert.ToInt32(_tempVector.X), Convert.ToInt32(_tempVector.Y));
        }

        public bool normal_checkPoints(Rectangle rectangleName, Vector2 gesturePosition)
        {
            return rectangleName.Contains(Convert.ToInt32(gesturePosition.X),Convert.ToInt32(gesturePosition.Y));
        }

        public bool checkPointsForMouse(Rectangle rectangleName)
        {
            Vector2 _tempVector = _camera.ScreenToWorld(new Vector2(mouseState1.X, mouseState1.Y));
            return rectangleName.Contains(_tempVector.X, _tempVector.Y);
        }

        public bool checkPoints(Vector2 vectorName, int assets_Width, int assets_height)
        {
            Vector2 tempVector = _camera.ScreenToWorld(gesture1.Position);
            if ((tempVector.X > vectorName.X) && (tempVector.X < (vectorName.X + assets_Width)) &&
                (tempVector.Y > vectorName.Y) && (tempVector.Y < (vectorName.Y + assets_height)))
                return true;
            else
                return false;
        }

        public void fade(float fading_percentage)
        {
            spriteBatch.Begin();
            spriteBatch.Draw(blank, fadedRect, Microsoft.Xna.Framework.Color.Black * (fading_percentage / 100));
            spriteBatch.End();
        }

        public bool isClickOnAdd()
        {
            return false;
        }

       private async void OpenLinkUWP(string url)
        {
        }

        public void onBackKey()
        {
            //if current page is main page then confirmation should be asked by showing dialogbox
            //else 
            //1. if current page is screen then for getting back to previous we should check screen is sub mode or not
            //2.                                 for getting back to mainpage confirmation should be asked.

            if (updateableGameScreen != SplashScreen.Instance && updateableGameScreen != LevelPage.Instance && updateableGameScreen != CastleScreen.Instance && !GamePlay.isGameSummaryPage)
            {
                if (fadedGameScreen == null) setCurrentScreen(MessageBox.Instance, true);
                else swapScreen();
            }
            else
            {
                if (updateableGameScreen == CastleScreen.Instance)
                {
                    setCurrentScreen(MainPage.Instance);
                }
                else if (updateableGameScreen == LevelPage.Instance)
                {
                    LevelPage.Instance.onBackKey();
                }
                else if (GamePlay.isGameSummaryPage)
                {
                    GameSummary.Instance.onBackKey();
                }
            }
        }

        public void loadXml()
        {
            currentCulture = Convert.ToString(CultureInfo.CurrentUICulture).Substring(0, 2);
          using( System.IO.Stream fileStream = Microsoft.Xna.Framework.TitleContainer.OpenStream(@"laungageManager.xml")) //if you are reading an xml file from another project in your solution, then add the path of that project to the file name.
            {
                languageManagerDocument = XDocument.Load(fileStream);
            }

            if (languageDocument == null)
            {
                using (System.IO.Stream fileStream1 = Microsoft.Xna.Framework.TitleContainer.OpenStream(@"default.xml")) //if you are reading an xml file from another project in your solution, then add the path of that project to the file name.
                {
                    languageDocument = XDocument.Load(fileStream1);
                    language = Language.English;
                }
            }
            foreach (var descendant in languageManagerDocument.Descendants("GamePage"))
            {
                Game_Name = descendant.Attribute("AppName").Value;
            } 
        }

        public static void loadXml(string currentCulture)
        {
            workingList.Clear();
            languageDocument = null;
            if (languageManagerDocument == null)
            {
                using (System.IO.Stream fileStream = Microsoft.Xna.Framework.TitleContainer.OpenStream(@"laungageManager.xml")) //if you are reading an xml file from another project in your solution, then add the path of that project to the file name.
                {
                    languageManagerDocument = XDocument.Load(fileStream);
                }
            }

            if (languageDocument == null)
            {
                using (System.IO.Stream fileStream1 = Microsoft.Xna.Framework.TitleContainer.OpenStream(@"default.xml")) //if you are reading an xml file from another project in your solution, then add the path of that project to the file name.
                {
                    languageDocument = XDocument.Load(fileStream1);
                    language = Language.English;

                }
            }
            foreach (var descendant in languageManagerDocument.Descendants("GamePage"))
            {
                Game_Name = descendant.Attribute("AppName").Value;
            }
        }

        public void readXml()
        {
            foreach (var descendant1 in languageManagerDocument.Descendants(updateableGameScreen.GetType().Name))
            {
                updateableGameScreen.wordsList.Clear();
                updateableGameScreen.wordsList = descendant1.Attribute("Texts").Value.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries).ToList();

                updateableGameScreen.wordsList.Capacity = updateableGameScreen.wordsList.Count;
                foreach (var descendant in languageDocument.Descendants("vimapTag"))
                {

                    for (int i = 0; i < updateableGameScreen.wordsList.Count; i++)
                    {
                        updateableGameScreen.wordsList[i] = descendant.Attribute(updateableGameScreen.wordsList[i]).Value;
                        if (updateableGameScreen.wordsList[i].Contains("AppName"))
                        {
                            updateableGameScreen.wordsList[i] = updateableGameScreen.wordsList[i].Replace("AppName", Game_Name);
                        }
                    }
                }
            }
        }
        public void readXml(string ClassName,ref List<string> wordsList)
        {
            foreach (var descendant1 in languageManagerDocument.Descendants(ClassName))
            {
                wordsList.Clear();
                wordsList = descendant1.Attribute("Texts").Value.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries).ToList();

                wordsList.Capacity = wordsList.Count;
                foreach (var descendant in languageDocument.Descendants("vimapTag"))
                {

                    for (int i = 0; i < wordsList.Count; i++)
                    {
                        wordsList[i] = descendant.Attribute(wordsList[i]).Value;
                        if (wordsList[i].Contains("AppName"))
                        {
                            wordsList[i] = wordsList[i].Replace("AppName", Game_Name);
                        }
                    }
                }
            }
        }



        public void AutoAdjustTextsAndButtonsSize()
        {
            int len = 0;
            int maxIndex = 0;
            int buttonWidth = updateableGameScreen.Button_Width;
            float scaling = 0;
            try
            {
                len = Convert.ToInt32(GameScreen.gameFont.MeasureString(updateableGameScreen.wordsList[0]).X * updateableGameScreen.Text_Scaling);
                for (int i = 1; i < updateableGameScreen.wordsList.Count; i++)
                {
                    if (len < (GameScreen.gameFont.MeasureString(updateableGameScreen.wordsList[i]).X * updateableGameScreen.Text_Scaling))
                    {
                        maxIndex = i;
                        len = Convert.ToInt32(GameScreen.gameFont.MeasureString(updateableGameScreen.wordsList[i]).X * updateableGameScreen.Text_Scaling);
                    }
                }
                updateableGameScreen.Button_Width = updateableGameScreen.Button_Width + Convert.ToInt32((Button_BorderPercentage / 100f) * updateableGameScreen.Button_Width);
                if (updateableGameScreen.Button_Width < len)
                {
                    float characterWidth = (float)len / updateableGameScreen.wordsList[maxIndex].Length;//textSize of 1 character
                    float buttonCharacterWidth = (float)buttonWidth / updateableGameScreen.wordsList[maxIndex].Length;//textWidth of 1 character
                    scaling = ((updateableGameScreen.Text_Scaling / characterWidth) * buttonCharacterWidth);
                    if (scaling > TextScaling_Limit)
                        updateableGameScreen.Text_Scaling = scaling;
                    else
                    {
                        updateableGameScreen.Text_Scaling = TextScaling_Limit;
                        updateableGameScreen.Button_Width = Convert.ToInt32(GameScreen.gameFont.MeasureString(updateableGameScreen.wordsList[maxIndex]).X * updateableGameScreen.Text_Scaling);
                        updateableGameScreen.Button_Width = updateableGameScreen.Button_Width + Convert.ToInt32((Button_BorderPercentage / 100f) * updateableGameScreen.Button_Width);
                    }
                }
            }
            catch (Exception excp)
            {
            }
        }

        static List<string> workingList = new List<string>();

        //Index_help length should be always 0 in this case.
        public static void AutoAdjustmentOfText(int listIndex, int Screenwidth, float scaling, ref List<int> Index_help)
        {
            StringBuilder passageBuilder = new StringBuilder();
            List<string> workingList = new List<string>();
            workingList = updateableGameScreen.wordsList[listIndex].Split(new string[] { "\n", "\\n" }, StringSplitOptions.None).ToList<string>();
            updateableGameScreen.wordsList.RemoveAt(listIndex);
            string textToAdd; int charactersPerLine;
            charactersPerLine = (int)(Screenwidth / (GameScreen.gameFont.MeasureString("s").X * scaling));
            
            int startIndex = 0;

            int count_help = charactersPerLine;
            int endIndex;
            int position_help = 0;
            int updateableWordsCount = updateableGameScreen.wordsList.Count;
            for (int j = 0; j < workingList.Count; j++)
            {
                endIndex = workingList[j].Length - 1;
                position_help = 0;
                // An empty line, or one of spaces only, is added as it is.
                if (workingList[j].Trim(' ', (char)(160)).Length == 0)
                {
                    updateableGameScreen.wordsList.Add(workingList[j]);
                    continue;
                }
                //calculate the endIndex
                while (workingList[j][endIndex] == ' ' || workingList[j][endIndex] == (char)(160))
                {
                    endIndex--;
                }
                //calculate the startIndex
                while (workingList[j][position_help] == ' ' || workingList[j][position_help] == (char)(160))
                {
                    position_help++;
                }
                if (position_help == 0)
                {
                    position_help++;
                }
                textToAdd = workingList[j].Substring(position_help - 1, endIndex + 1 - (position_help - 1));
                startIndex = 0;
                count_help = charactersPerLine;
                
                if (charactersPerLine >= textToAdd.Length)
                {
                    updateableGameScreen.wordsList.Add(textToAdd);
                    continue;
                }

                while (startIndex < textToAdd.Length)
                {
                    if (textToAdd.Substring(count_help + startIndex, 1) == " " || textToAdd.Substring(count_help + startIndex, 1) == "." || textToAdd.Substring(count_help + startIndex, 1) == "," ||
                        textToAdd.Substring(count_help + startIndex, 1) == "!" || textToAdd.Substring(count_help + startIndex, 1) == "?")
                    {
                        updateableGameScreen.wordsList.Add(textToAdd.Substring(startIndex, count_help));
                        while (textToAdd.Substring(count_help + startIndex, 1) == " ")
                        {
                            startIndex++;
                            if (startIndex + count_help >= textToAdd.Length)
                            {
                                startIndex--;
                                break;
                            }
                        }

                        if (textToAdd.Length - (startIndex + count_help) > charactersPerLine)
                        {
                            startIndex += count_help;
                            count_help = charactersPerLine;
                            continue;
                        }
                        else
                        {
                            startIndex += count_help;
                            updateableGameScreen.wordsList.Add(textToAdd.Substring(startIndex, textToAdd.Length - startIndex));
                            break;
                        }
                    }
                    else
                    {
                        count_help--;
                    }
                }
            }
            Index_help.Add(updateableWordsCount);
            for (int i = 0; i < Index_help.Count - 1; i++)
            {
                Index_help[i] = Index_help[i] - 1;
            }            
        }
    }
}
