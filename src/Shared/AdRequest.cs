using System.Net;
using System.IO;
using System;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace Shared
{
    /// <summary>
    /// Works in two stages: RequestAd sends a version check until one succeeds, then fetches an ad
    /// on every later call.
    /// </summary>
    public class AdRequest
    {

        public AdRequest(ScreenManager _screenManager,string _userAgent)
        {
            screenManager = _screenManager;
            IsResponseCome = false;
            UserAgent = _userAgent;
        }

        #region "---------Properties---------"
        HttpWebRequest request;         // HttpWebRequest class containing all details about http request.
        WebResponse response;           // WebResponse object containing the response to web request.
        /// <summary>
        /// Static, and set as soon as an ad callback runs, even when the request then fails.
        /// </summary>
        public static bool IsResponseCome;
        bool UrlAvailable;              //Weather response url has come or not.
        string Url;                     //Response URL for ad.
        private ScreenManager screenManager;    //Current Screen instance.
        private static string resultString;     //The final response string containing all ad related information.

        public string CLickURL
        {
            get { return clickURL; }
        }
        string clickURL = "";   //http url  for the website page to be visited on click of advertisement.

        Texture2D adImage;      //Texture2d containing the advertisement image.

        /// <summary>
        /// Callers get the shared blank texture instead of null until an image has downloaded.
        /// </summary>
        public Texture2D Adimage
        {
            get
            {
                if (adImage != null) return adImage;
                else return GamePlay.Instance.screenManager.blank;
            }
        }

        /// <summary>
        /// Becomes true only after a version response has been read without an exception; until
        /// then every RequestAd repeats the version check.
        /// </summary>
        public static bool CheckForVersion;
        /// <summary>The studio's ad server; the AD_SERVER environment variable points the game at another one.</summary>
        public static string AdServer = Environment.GetEnvironmentVariable("AD_SERVER") ?? "http://www.adserver.example";
        public static string UserAgent=string.Empty;
        #endregion


        #region "Methods"
        /// <summary>
        /// This function builds the http request uri and sends a http request.
        /// </summary>
        public void RequestAd()
        {
            try
            {
                if (!CheckForVersion)
                {
                    // Needs at least six entries in LevelNumber. For example, {12,4,0,0,0,0} gives
                    // "12.4.0.0.0.0".
                    String levels = MainPage.LevelNumber[0] + "." + MainPage.LevelNumber[1] + "." + MainPage.LevelNumber[2] + "." + MainPage.LevelNumber[3] + "." + MainPage.LevelNumber[4] + "." + MainPage.LevelNumber[5];
                    Url = AdServer + "/CheckNewVersionAndroid.aspx?game=" + ScreenManager.Game_Name + "&level=" + levels;

                    request = HttpWebRequest.Create(Url) as HttpWebRequest;                               //Create http webrequest from http url
                    request.UserAgent = UserAgent;                                             //Set user-agent string.
                    // The callbacks read the request field, so only one request may be in flight
                    // at a time.
                    request.BeginGetResponse(new AsyncCallback(AfterRequestVersion), null);  //Begin asynchronus response to get web response.
                }
                else
                {
                    Url = AdServer + "/Ads_Android.aspx?app_name=" + ScreenManager.Game_Name;
                    request = HttpWebRequest.Create(Url) as HttpWebRequest;                     //Create http webrequest from http url
                    request.UserAgent = UserAgent;                                   //Set user-agent string.
                    request.BeginGetResponse(new AsyncCallback(AfterRequest), null);  //Begin asynchronus response to get web response.
                }
            }
            catch { }                             //Catch blank exceptions to avoid crashes. (nt gud coding habit)
        }


        /// <summary>
        /// This function is called when the http web response is received.
        /// The weblog and image string is extracted from it.
        /// </summary>
        /// <param name="result"></param>
        void AfterRequest(IAsyncResult result)
        {
            // Set before the try so a failed request still counts as a response.
            IsResponseCome = true;
            try
            {
                response = request.EndGetResponse(result);                                              //Get web response for the request
                using (StreamReader sr = new StreamReader(response.GetResponseStream()))                //To read string from the http response.
                {
                    resultString = sr.ReadToEnd();                                                      //Read the ad containing string.
                    GetImageAndURL(resultString);    //Extract image url and website url from the string.
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                if (response != null)
                    response.Close();                                                                   //Close the web response.
            }
        }

        void AfterRequestVersion(IAsyncResult result)
        {
            try
            {
                response = request.EndGetResponse(result);                                              //Get web response for the request
                using (StreamReader sr = new StreamReader(response.GetResponseStream()))                //To read string from the http response.
                {
                    resultString = sr.ReadToEnd();

                    // Expected format is "version#priority#refresh". For example, "14#2#30" flags
                    // a new version if 14 > GameVersion, picks Unity priority and sets the banner
                    // refresh count to 30. Split always returns at least one element.
                    string[] vers = resultString.Split('#');


                    

                    if (vers.Length > 0)
                    {
                        // A non-numeric field throws FormatException. Fields already applied stay
                        // set, but CheckForVersion stays false, so the next RequestAd checks
                        // again.
                        if (Convert.ToInt32(vers[0]) > ScreenManager.GameVersion)
                        {
                            ScreenManager.isNewVersionAvailable = true;
                        }
                    }

                    if (vers.Length > 1)
                    {
                        // Only 2 selects Unity; every other number selects Google.
                        if (Convert.ToInt32(vers[1]) == 2)
                        {
                            AdManager.adPriority = AdManager.AdPriority.Unity;
                        }
                        else
                        {
                            AdManager.adPriority = AdManager.AdPriority.Google;
                        }
                    }

                    if (vers.Length > 2)
                    {
                        screenManager.banner_ad_refresh_count = Convert.ToInt32(vers[2]);
                    }

                    // Reached only when every field present has parsed.
                    screenManager.IsInternetAvailable = true;

                    CheckForVersion = true;
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                if (response != null)
                    response.Close();                                                                   //Close the web response.
            }
        }


        /// <summary>
        /// This function extracts image url to be downloaded and website url to be visited.
        /// Called when the response string is received and extracts the info from it.
        /// </summary>
        /// <param name="resultString"></param>
        void GetImageAndURL(string resultString)
        {
            if (resultString != null && resultString != "")
            {
                // Entries are "imageUrl#clickUrl" joined by '~'. For example,
                // "a.png#site1~b.png#site2" picks one of the two. Next excludes its upper bound,
                // so index stays within range.
                string[] lines = resultString.Split('~');          //Response contains product info lines seprated by '~'

                int index = MainPage.ran.Next(0, lines.Length);       //Select a product randomly from advertised products.
                string[] lineString = lines[index].Split('#');        //Split single product advertisement string to retrieve image and website url. 

                // An entry with no '#' throws here, outside the inner try; AfterRequest's catch
                // absorbs it and no image is loaded.
                clickURL = lineString[1];                             //Website url.

                try
                {
                    UrlAvailable = true;
                    WebClient wc = new WebClient();
                    wc.OpenReadCompleted += new OpenReadCompletedEventHandler(OnWebClientOpenReadCompleted);
                    wc.OpenReadAsync(new Uri(lineString[0]));         //Download image url asynchronusly
                }
                catch (Exception)
                {
                }
            }
        }
        

        /// <summary>
        /// Called when the image from the url is downloaded.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        void OnWebClientOpenReadCompleted(Object sender, OpenReadCompletedEventArgs args)
        {
            try
            {
                // On cancel or error, adImage keeps its previous value.
                if (!args.Cancelled && args.Error == null) //check whether the url is valid
                {
                    adImage = Texture2D.FromStream(screenManager.GraphicsDevice, args.Result);  //Decodes the image and loads in it a texture2d.
                }
            }
            catch { }
        }

        /// <summary>
        /// Returns the user agent string sent with the http requests.
        /// </summary>
        /// <returns></returns>
        public string GetUserAgentStringCustom()
        {
            return UserAgent;
        }

        #endregion
    }

}
