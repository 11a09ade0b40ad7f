/*
 * Splash screen that shows a full-screen image while sprite atlases load, then hands over to the
 * main page. LoadContent loads audio and the splash texture, registers the logo frames if the
 * sprite table is empty, and starts a thread. That thread loads the remaining atlas files into
 * GamePlay.Instance._sprites and calls GamePlay.LoadImage. Each atlas file bumps the static
 * progressvalue, and Update polls it on the game thread and switches screens once it reaches 100.
 */
namespace Shared
{
    #region Using Statements
    using System;
    using System.Collections.Generic;

    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Audio;
    using Microsoft.Xna.Framework.Content;
    using Microsoft.Xna.Framework.Graphics;
    using Microsoft.Xna.Framework.Input;
    using System.Threading;
    using SpriteReader;
    using Shared.Helpers;
    #endregion

    sealed class SplashScreen : GameScreen
    {

        /// <summary>
        /// Created lazily by Instance on first access.
        /// </summary>
        private static SplashScreen splashScreen;
        
        private Texture2D background;

        private Texture2D ProgressBar;

        /// <summary>
        /// Shared progress counter: the loading thread writes it, and Update on the game thread
        /// reads and resets it.
        /// </summary>
        public static int progressvalue = 0;

        private string[] _xmlFiles = new string [4];

        private SplashScreen()
        {
            isTopAddAvailable = false;
            isBottomAddAvailable = false;
            _xmlFiles[0] = "Buttons.xml";
            _xmlFiles[1] = "levelPage.xml";
            _xmlFiles[2] = "images.xml";
            _xmlFiles[3] = "balls.xml";
        }

        public static SplashScreen Instance
        {
            get
            {
                if (splashScreen == null)
                {
                    splashScreen = new SplashScreen();
                }
                return splashScreen;
            }
        }

        public override void Initialize()
        {
            base.Initialize();
        }

        public override void LoadContent()
        {
            AudioManager.LoadSounds(screenManager.screenManagerContent);
            AudioManager.LoadMusic(screenManager.screenManagerContent);

            background = LoadAsset<Texture2D>("Splash");
            
            // Logo frames are registered with Add only while the sprite table is empty. The
            // background loaders assign by key instead, so a frame name seen again there replaces
            // the earlier entry.
            if (GamePlay.Instance._sprites.Count == 0)
            {
                PList _frames;

                string[] _XmlFiles = { "logo.xml" };

                for (int i = 0; i < _XmlFiles.Length; i++)
                {
                    PList _storage = new PList();

                    _storage.Load(screenManager.xml_folder + _XmlFiles[i]);

                    _frames = (PList)_storage["frames"];

                    foreach (KeyValuePair<string, object> item in _frames)
                    {
                        // Frame names lose their ".png" extension, so "logo1.png" is stored as
                        // "logo1".
                        string key = item.Key.Replace(".png", "");


                        PList values = (PList)_frames[item.Key];

                        string _frameRect = (string)values["frame"];
                        bool _rotated = (bool)values["rotated"];

                        GamePlay.Instance._sprites.Add(key, new SpriteFrame(_frameRect, _rotated, false));

                    }
                }
            }
            // The heavy loading runs off the game thread so the splash keeps drawing; _sprites is
            // filled from that thread while frames are still being drawn, and a later showing
            // replaces the frames it loaded before.
            LoadAssetOnBackgroundThread();
            base.LoadContent();
        }

        private void LoadAssetOnBackgroundThread()
        {
            Thread _backgroundThread = new Thread(new ThreadStart(() =>
            {
                LoadXMLFiles();
                LoadNewXML("blocksImage.xml");
                // LoadImage runs only after both atlas loaders have finished and GamePlay has been
                // given this screen manager.
                GamePlay.Instance.screenManager = this.screenManager;
                GamePlay.Instance.LoadImage();

            }));
            _backgroundThread.Start();
        }

        /// <summary>
        /// Unlike the other atlas files, this one stores the rectangle and rotation under
        /// textureRect and textureRotated. It adds one to progressvalue before loading.
        /// </summary>
        private void LoadNewXML(string xml_file)
        {
            PList _frames;


            progressvalue++;
            PList _storage = new PList();

            _storage.Load(screenManager.xml_folder + xml_file);

            _frames = (PList)_storage["frames"];

            foreach (KeyValuePair<string, object> item in _frames)
            {
                string key = item.Key.Replace(".png", "");
                
               
                PList values = (PList)_frames[item.Key];

                string texture = (string)values["textureRect"];
                bool _rotated = (bool)values["textureRotated"];

                GamePlay.Instance._sprites[key] = new SpriteFrame(texture, _rotated, false);
            }
        }

        private void LoadXMLFiles()
        {
            PList _frames;

            // Adds one progress step per file: four here and one in LoadNewXML, five in total.
            // These loaders alone do not reach the 100 that Update waits for.
            for (int ii = 0; ii < _xmlFiles.Length; ii++)
            {

                progressvalue++;
                PList _storage = new PList();

                _storage.Load(screenManager.xml_folder + _xmlFiles[ii]);

                _frames = (PList)_storage["frames"];

                foreach (KeyValuePair<string, object> item in _frames)
                {
                    string key = item.Key.Replace(".png", "");


                    PList values = (PList)_frames[item.Key];

                    string _frameRect = (string)values["frame"];
                    bool _rotated = (bool)values["rotated"];

                    GamePlay.Instance._sprites[key] = new SpriteFrame(_frameRect, _rotated, false);
                }
            }
        }

        public override void UnloadContent()
        {
            base.UnloadContent();
        }

        public override void Draw(GameTime gameTime)
        {

            // Stretches the splash image to the full device size, whatever its aspect ratio.
            spriteBatch.Draw(background, Rectangle(0, 0, Device_Width, Device_Height), Color.White);
     

            base.Draw(gameTime);
        }

        public override void Update(GameTime gameTime)
        {

            #region Entry to Game Page

            // Once loading reports 100, the main page is shown and the rating check runs, which
            // may switch to the rating popup. Resetting the counter keeps this from repeating on
            // later frames.
            if (progressvalue >= 100)
            {

                screenManager.setCurrentScreen(MainPage.Instance, false, false);
                FeedbackHelper.Default.Initialise(screenManager);


                progressvalue = 0;
            }

            #endregion

            base.Update(gameTime);
        }
    }
}
