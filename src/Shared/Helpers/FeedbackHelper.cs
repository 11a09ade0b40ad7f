/*
 * Decides at launch whether to offer a rating prompt, and records the user's answer. LoadState
 * reads a launch counter and a reviewed flag from MainPage.settingArray, advances the counter, and
 * picks a FeedbackState only on the 10th, 20th, 30th, 40th or 50th counted launch. Initialise then
 * fills the shared wordsList, chooses the title, message and button texts for that state, and
 * opens RatePopUp through ShowMessage. Review and Reviewed record that the user rated, which stops
 * all further counting. ReviewReward unlocks mode entries 1 to 5 of MainPage.is_mode_unlock.
 * Callers reach every member through the static Default instance.
 */
namespace Shared.Helpers
{
    #region Using Statements
    using System;
    using System.Collections.Generic;
    #endregion

    public enum FeedbackState
    {
        Inactive,
        FirstReview,
         SecondReview,
         ThirdReview,
         FourthReview,
         FIFTHReview,
         Feedback
    }

    public class FeedbackHelper
    {

		private const string LAUNCH_COUNT = "LAUNCH_COUNT";
		private const string REVIEWED = "REVIEWED";
        /// <summary>
        /// These are the launch counts that trigger a prompt. Counts between or beyond them trigger
        /// nothing, so after 50 no prompt is shown again.
        /// </summary>
        private const int FIRST_COUNT = 10;
        private const int SECOND_COUNT = 20;
        private const int THIRD_COUNT = 30;
        private const int FOURTH_COUNT = 40;
        private const int FIFTH_COUNT = 50;

       
        /// <summary>
        /// Holds the count read from settingArray[3] plus this launch; StoreState writes it back.
        /// </summary>
        private int _launchCount;
		private bool _reviewed;

        private FeedbackState _state;


        public FeedbackState State
        {
            get { return this._state; }
            set { this._state = value; }
        }

        public string Message { get; set; }
        /// <summary>
        /// Static and rebuilt on every Initialise call. Index 0 is the title, 1 and 2 are the two
        /// message bodies, and 3 and 4 are the accept and decline texts. The '#' characters inside
        /// the messages are not interpreted by this code.
        /// </summary>
        public static List<string> wordsList = new List<string>();

        private string Title { get; set; }
        private string YesText { get; set; }
        private string NoText { get; set; }


        /// <summary>
        /// private constructor.
        /// </summary>
        private FeedbackHelper()
        {


        }

        /// <summary>
        /// Resets _state to Inactive first, then reads slot 3 of settingArray as the stored launch
        /// count and slot 2 as the reviewed flag, where any nonzero value means reviewed. Once
        /// reviewed, the count is neither incremented nor stored. Any exception is swallowed, so a
        /// failed read leaves _state Inactive and no prompt is shown.
        /// </summary>
        private void LoadState()
        {
            try
            {


                _state = FeedbackState.Inactive;
                _launchCount = MainPage.settingArray[3];
                if (MainPage.settingArray[2] == 0)
                {
                    _reviewed = false;
                }
                else
                {
                    _reviewed = true;
                }

                if (!_reviewed)
                {
                    // Example: a stored count of 9 becomes 10 here and matches FIRST_COUNT, so
                    // FirstReview is chosen. A stored 10 becomes 11, which matches nothing.
                    _launchCount++;

                    // The prompt fires only on an exact match; on any other launch _state stays
                    // Inactive.
                    if (_launchCount == FIRST_COUNT)
                    {
                        _state = FeedbackState.FirstReview;
                    }
                    else if (_launchCount == SECOND_COUNT)
                    {
                        _state = FeedbackState.SecondReview;
                    }
                    else if (_launchCount == THIRD_COUNT)
                    {
                        _state = FeedbackState.ThirdReview;
                    }
                    else if (_launchCount == FOURTH_COUNT)
                    {
                        _state = FeedbackState.FourthReview;
                    }
                    else if (_launchCount == FIFTH_COUNT)
                    {
                        _state = FeedbackState.FIFTHReview;
                    }
                    
                    // The incremented count is stored on every unreviewed launch, whether or not a
                    // prompt is due.
                    StoreState();
                }
            }
            catch (Exception)
            {
                
            }
        }

        /// <summary>
        /// Passes the count as a string to MainPage.Instance.UpdateInfo with first argument 4; any
        /// failure is ignored.
        /// </summary>
        private void StoreState()
        {
            try
            {
                MainPage.Instance.UpdateInfo(4, "" + _launchCount);
            }
            catch (Exception)
            {
                
            }
        }

        /// <summary>
        /// Sets the reviewed flag both in the in-memory settingArray[2], which LoadState checks,
        /// and through UpdateInfo with argument 3. The in-memory flag and the field are set before
        /// the call that can throw, so they stay set even if it fails.
        /// </summary>
        public void Reviewed()
        {
            MainPage.settingArray[2] = 1;
            _reviewed = true;
            try
            {
               
                MainPage.Instance.UpdateInfo(3, "1");
            }
            catch
            {
            }
        }

        /// <summary>
        /// Passing isGame skips LoadState and forces FirstReview, so the prompt is offered without
        /// reading or advancing the launch count. The Inactive and Feedback states set no texts and
        /// show nothing.
        /// </summary>
        public void Initialise(ScreenManager screenManager, bool isGame = false)
        {
            wordsList.Clear();
            wordsList.Add("Enjoying Let Me Roll?");
            wordsList.Add("We'd love you to rate our game.#Showing us some love on the store#helps us to continue to work on the#game and make things even better!");
            wordsList.Add("You look to be getting a lot#of use out of our game!##Please give us 5 rating to#show your appreciation.");
            wordsList.Add("rate now");
            wordsList.Add("may be later");

            if(!isGame)
            {
                LoadState();
            }
            else
            {
                _state = FeedbackState.FirstReview;
            }

            // First, Third and Fifth reviews use message 1, while Second and Fourth use message 2,
            // so the two bodies alternate across milestones.
            if (State == FeedbackState.FirstReview)
            {
                Title = wordsList[0];
                Message = wordsList[1];
                YesText = wordsList[3];
                NoText = wordsList[4];
                ShowMessage(screenManager);
            }
            else if (State == FeedbackState.SecondReview)
            {
               
                Title = wordsList[0];
                Message = wordsList[2];
                YesText = wordsList[3];
                NoText = wordsList[4];
                ShowMessage(screenManager);
            }
            else if (State == FeedbackState.ThirdReview)
            {

                Title = wordsList[0];
                Message = wordsList[1];
                YesText = wordsList[3];
                NoText = wordsList[4];
                ShowMessage(screenManager);
            }
            else if (State == FeedbackState.FourthReview)
            {
               
                Title = wordsList[0];
                Message = wordsList[2];
                YesText = wordsList[3];
                NoText = wordsList[4];
                ShowMessage(screenManager);
            }
            else if (State == FeedbackState.FIFTHReview)
            {

                Title = wordsList[0];
                Message = wordsList[1];
                YesText = wordsList[3];
                NoText = wordsList[4];
                ShowMessage(screenManager);
            }
        }

        /// <summary>
        /// show the message.
        /// </summary>
        /// <param name="screenManager"></param>
        private void ShowMessage(ScreenManager screenManager)
        {
            // Without an internet connection the popup is skipped. Because LoadState has already
            // stored the count, that milestone is not offered again.
            if (screenManager.IsInternetAvailable)
            {

                screenManager.setCurrentScreen(RatePopUp.Instance, true, false);
            }
        }

        /// <summary>
        /// Stores "true" for each of the five mode names through a new DatabaseHelperClass, sets
        /// the matching is_mode_unlock entries 1 to 5, then shows an alert. An exception at any
        /// step is swallowed and skips every remaining step, the alert included.
        /// </summary>
        public void ReviewReward()
        {
            try
            {
                DBHelper.DatabaseHelperClass newHelper = new DBHelper.DatabaseHelperClass();
                    newHelper.UpdateNewInfo("Moving", "true");
                    newHelper.UpdateNewInfo("Rotation", "true");
                    newHelper.UpdateNewInfo("Portal", "true");
                    newHelper.UpdateNewInfo("Combine", "true");
                    newHelper.UpdateNewInfo("Star", "true");

                    MainPage.is_mode_unlock[1] = true;
                    MainPage.is_mode_unlock[2] = true;
                    MainPage.is_mode_unlock[3] = true;
                    MainPage.is_mode_unlock[4] = true;
                    MainPage.is_mode_unlock[5] = true;
                ScreenManager._instance.ShowAlertDialog("Review Reward", "All Modes has been unlocked.");
            }
            catch
            {
            }
            
        }

        /// <summary>
        /// Marks the user as reviewed before opening the store, so counting stops even if no app
        /// can open the store page. The intent built from the package name starts only when
        /// QueryIntentActivities finds at least one activity for it.
        /// </summary>
        public void Review()
        {
            

            Reviewed();
           
            Android.Net.Uri _uri = Android.Net.Uri.Parse("market://details?id=" + Activity1._instance.ApplicationContext.PackageName);
            var intent = new Android.Content.Intent(Android.Content.Intent.ActionView, _uri);

            if (Activity1._instance.PackageManager.QueryIntentActivities(intent, 0).Count > 0)
            {
                Activity1._instance.StartActivity(intent);
            }

        }

        /// <summary>
        /// Single shared instance; the constructor is private, so every caller uses this one.
        /// </summary>
        public static readonly FeedbackHelper Default = new FeedbackHelper();
    }
}
