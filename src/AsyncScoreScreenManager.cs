/*
 * Runs the end-of-round score screen for the async mode. ShowScoreScreen reveals the root and
 * either the win or the lose panel. It then fills the stat labels from StatTracker, GameControl
 * and ResourceManager, counts the total up and fades the buttons in, using two coroutines driven
 * by scrTimeKeeper's real delta time. ContinueOnClick writes the round's gold, wall resources,
 * sheep, tower layout and score back into the current zone of
 * GameLevelAsyncManager.m_AsyncGameData, then leaves for the hotseat or the networked async game.
 * The Facebook and Twitter share paths each block a second share with an uploading flag, hook
 * service events only while a login, reauthorisation or post is pending, and unhook them in the
 * handlers and in OnDestroy.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Designed to manage the score screen for the async level.
/// - handles display of player score (uses same data as Mp game level system)
/// - handles transitions back into game async level scene.
/// </summary>
public class AsyncScoreScreenManager : MonoBehaviour
{
    /// <summary>
    /// Local Y that Start moves m_ScoreParent to when quality is low and the social panel is
    /// hidden; X and Z are left as they are.
    /// </summary>
    public float m_ScoreParentYOffset = -45.0f;

    public GameObject m_Root;
    public UITweener[] m_TweenTargets;
    public bool m_PlayTweensDebug;
    public GameObject m_VictoryParent;
    public GameObject m_FailureParent;
    public I18nUILabelPrefixSuffix m_EnemiesKilledText;
    public I18nUILabelPrefixSuffix m_TowersBuildText;
    public I18nUILabelPrefixSuffix m_LivesRemainingText;
    public I18nUILabelPrefixSuffix m_GoldRemainingText;
    public I18nUILabelPrefixSuffix m_TowersUpgradedText;
    public I18nUILabelPrefixSuffix m_RoundMultiplierText;
    public I18nUILabelPrefixSuffix m_TotalScoreLabel;
    /// <summary>
    /// Widgets whose alpha SetButtonAlpha sets together; null entries are skipped, so empty slots
    /// in the array are allowed.
    /// </summary>
    public UIWidget[] m_ButtonWidgets;
    public GameObject m_ContinueButtonParent;
    public ScreenshotTaker m_ScreenshotTaker;

    public GameObject m_VideoParent;
    public UITexture m_VideoScreenshotImage;

    /// <summary>
    /// Set when a Facebook share starts and cleared when its login, reauthorisation or upload ends;
    /// ShareOnFacebook ignores taps while it is set.
    /// </summary>
    private bool m_FacebookIsUploading = false;
    /// <summary>
    /// Twitter counterpart of m_FacebookIsUploading, checked by ShareOnTwitter and cleared by the
    /// Twitter login and post handlers.
    /// </summary>
    private bool m_TwitterIsUploading = false;
    /// <summary>
    /// Each service has three panels: the button shown at start, the loading panel shown while
    /// sharing, and the complete panel that replaces the button after a successful post.
    /// </summary>
    public GameObject m_FacebookButtonParent;
    public GameObject m_FacebookLoadingParent;
    public GameObject m_FacebookCompleteParent;
    public GameObject m_TwitterButtonParent;
    public GameObject m_TwitterLoadingParent;
    public GameObject m_TwitterCompleteParent;
    public GameObject m_ScoreParent;
    public GameObject m_SocialParent;

    // score props
    private int m_TotalScore = 0;    

    // Use this for initialization
    void Awake () {
        // hide stuff
        m_ContinueButtonParent.SetActive(false);
        // The root stays hidden until ShowScoreScreen activates it, and the continue button stays
        // off until ShowScoreScreenButtons turns it on to fade it in.
        m_Root.SetActive(false);
        // Both share rows start idle: button shown, loading and complete panels hidden.
        m_FacebookButtonParent.SetActive(true);
        m_FacebookLoadingParent.SetActive(false);
        m_FacebookCompleteParent.SetActive(false);
        m_TwitterButtonParent.SetActive(true);
        m_TwitterLoadingParent.SetActive(false);
        m_TwitterCompleteParent.SetActive(false);
    }

    void Start() {
        // If we're low quality, hide the social stuff and move the UI this
        // component controls up to fill the gap.
        if(JALVIBEXQuality.CurrentQualityLevel == JALVIBEXQualityLevel.Low)
        {
            m_SocialParent.SetActive(false);

            // localPosition returns a Vector3 struct copy, so the changed Y has to be assigned
            // back for it to take effect.
            Vector3 pos = m_ScoreParent.transform.localPosition;
            pos.y = m_ScoreParentYOffset;
            m_ScoreParent.transform.localPosition = pos;
        }
    }

    /// <summary>
    /// Removes every service handler this component may have added, so an event raised after the
    /// object is destroyed doesn't reach it; removing a handler that was never added does nothing.
    /// </summary>
    void OnDestroy() {
        TwitterAndroidManager.loginDidSucceedEvent -= TwitterLoginSucceededAndroid;
        TwitterAndroidManager.loginDidFailEvent -= TwitterLoginFailed;
        TwitterAndroidManager.requestSucceededEvent -= TwitterPostSucceededAndroid;
        TwitterAndroidManager.requestFailedEvent -= TwitterPostFailed;

        FacebookManager.sessionOpenedEvent -= FacebookLoggedIn;
        FacebookManager.loginFailedEvent -= FacebookLoginFailed;
        FacebookManager.reauthorizationSucceededEvent -= ReauthoriseSucceeded;
        FacebookManager.reauthorizationFailedEvent -= ReautheriseFailed;
    }

    // some helper functions
    private void SetButtonAlpha(float a_Alpha) {
        // Clamping keeps alpha within 0..1 even if a caller passes a value past either end.
        a_Alpha = Mathf.Clamp01(a_Alpha);

        foreach (UIWidget widget in m_ButtonWidgets) {
            if (widget != null) {
                widget.alpha = a_Alpha;
            }
        }
    }


    /// <summary>
    /// Persists this round's results into the live zone data and then leaves the scene, so every
    /// write to zoneData and the game data must happen before the load call at the end.
    /// </summary>
    private void ContinueOnClick() {        
        Debug.Log("Score screen Async continue pressed!");

        // The call without an index is used as gold and index 1 as the wall resource, matching how
        // the two are stored on the zone below.
        int gold = ResourceManager.GetResourceVal();
        int wallResource = ResourceManager.GetResourceVal(1);

        // we need to persist new values for gold, sheep, and sheep pending:
        AsyncZoneData zoneData = GameLevelAsyncManager.m_AsyncGameData.GetLiveZoneData(GameLevelAsyncManager.m_AsyncGameData.m_CurrentZoneBeingPlayed);
        // not checking to see that we lost the game, because that will beget index array out of bounds. doing a (-1) sort of thing.        
        zoneData.m_NumGold = gold; // should be 0, bro. :S        
        zoneData.m_NumWallResources = wallResource; // likewise 0, bro :S        
        

        // -- calculate score...
        // get process that calculates score, and apply, plus post to async data...
        int resourcesGainedThisWave = StatTracker.m_Instance.GetResourcesGained(CurrencyType.GOLD);        
        // These are the same inputs, in the same order, that InitialiseScoreScreen passes to
        // GetScoreForZoneDefense, so the score stored here matches the total shown on screen
        // unless the stats change in between.
        int myUnitsKilled = StatTracker.m_Instance.m_UnitsKilled.Count;
        int myTowersBuilt = StatTracker.m_Instance.m_TowersBuilt.Count;
        int myNumTowerUpgrades = StatTracker.m_Instance.m_NumTowerUpgrades;
        int myLivesRemaining = GameControl.GetPlayerLife();

        // The wave is read from the zone before it is marked defended, and the resulting score is
        // appended to the game-wide list, giving one entry per defended zone.
        int scoreForZone = GameLevelAsyncManager.GetScoreForZoneDefense(zoneData.m_CurrentSpawnWave,
            resourcesGainedThisWave, myUnitsKilled, myTowersBuilt, myNumTowerUpgrades, myLivesRemaining, gold);

        AsyncPlayerData lastPlayedPlayerData = GameLevelAsyncManager.m_AsyncGameData.GetPlayerData(GameLevelAsyncManager.m_AsyncGameData.m_CurrentPlayerIndex);

        // update async data, append score for whatever wave we defended...        
        GameLevelAsyncManager.m_AsyncGameData.m_AllScoresForDefending.Add(scoreForZone);

        // -- Remaining sheep...
        zoneData.m_NumSheep = myLivesRemaining;

        // add towers...
        BuildManager.PopulateAsyncTowerDataFromCurrentLayout(zoneData);

        // and num towers is the count...
        byte numTowers = 0;
        // Counts occupied slots in the layout just written by
        // PopulateAsyncTowerDataFromCurrentLayout, treating a slot whose decoded type is COUNT as
        // empty; a layout with four real towers and the rest empty gives 4. The counter is a byte,
        // so it holds at most 255.
        if (zoneData != null && zoneData.m_ZoneTowerData != null) {
            for (int i = 0; i < zoneData.m_ZoneTowerData.Length; i++) {
                TowerTypeAndLevel towerInfo = AsyncGameData.GetTowerTypeAndLevelFromInteger(zoneData.m_ZoneTowerData[i]);
                if (towerInfo.m_SiegecraftTowerType != SiegecraftTowerType.COUNT) {
                    numTowers++;
                }
            }
        }
        zoneData.m_NumTowers = numTowers;

        // last ( async ) update - we're done defending. :)
        zoneData.m_HasBeenDefended = true;

        // ok, i think thats all the data updated... send it back to the async menu
        if (GameLevelAsyncManager.m_AsyncGameData.m_GameIsHotseat) {
            // Hotseat games go back through ReturnToHotseatAsyncGame; other games reload the async
            // game, passing whether the tutorial is showing.
            GameLevelAsyncManager.ReturnToHotseatAsyncGame();
        }
        else {
            GameLevelAsyncManager.LoadIntoAsyncGame(TutorialManager.m_IsShowingTutorial);
        }
    }

    // set up the score screen and run the score sequence.
    public void PlayScoreScreenTweens() {
        // Initialising first matters because the count-up started next reads m_TotalScore;
        // swapping the two calls would animate toward the previous total, which is zero on first
        // use.
        InitialiseScoreScreen();
        ScoreScreenTweensFinished();
    }

    // initialisation is done here, so that intro tweens can get played before score screen is set up...
    private void InitialiseScoreScreen() {
        
        // pull out vals from stat tracker, etc...
        AsyncZoneData zoneData = GameLevelAsyncManager.m_AsyncGameData.GetLiveZoneData(GameLevelAsyncManager.m_AsyncGameData.m_CurrentZoneBeingPlayed);
        // The per-line figures are display-only: kills ×3, towers built ×10, lives ×5, gold ×3 and
        // upgrades ×5, so 12 kills show as "12 = 36". They are not summed into the total, which
        // comes from GetScoreForZoneDefense below.
        int enemiesKilled = StatTracker.m_Instance.m_UnitsKilled.Count;
        float enemiesKilledScore = enemiesKilled * 3;
        int towersBuilt = StatTracker.m_Instance.m_TowersBuilt.Count;
        float towersBuiltScore = towersBuilt * 10;
        int livesRemaining = GameControl.GetPlayerLife();
        float livesRemainingScore = livesRemaining * 5;
        int goldAquired = ResourceManager.GetResourceVal();
        float goldAquiredScore = goldAquired * 3;
        int towersUpgraded = StatTracker.m_Instance.m_NumTowerUpgrades;
        float towersUpgradedScore = towersUpgraded * 5;
        // Adding one keeps the divisor at 1 for wave 0. Wave 0 shows 1.00 and wave 3 shows 1/4,
        // formatted by N2 as 0.25.
        int roundMultiplier = zoneData.m_CurrentSpawnWave + 1;
        float roundMultiplierScore = (1f / (float)roundMultiplier);

        m_EnemiesKilledText.Text = enemiesKilled + " = " + HelperFunctions.FormatScore((long)enemiesKilledScore);
        m_TowersBuildText.Text = towersBuilt + " = " + HelperFunctions.FormatScore((long)towersBuiltScore);
        m_LivesRemainingText.Text = livesRemaining + " = " + HelperFunctions.FormatScore((long)livesRemainingScore);
        m_GoldRemainingText.Text = goldAquired + " = " + HelperFunctions.FormatScore((long)goldAquiredScore);
        m_TowersUpgradedText.Text = towersUpgraded + " = " + HelperFunctions.FormatScore((long)towersUpgradedScore);
        m_RoundMultiplierText.Text = roundMultiplierScore.ToString("N2");

        // Starts the total at zero so the count-up begins from 0 rather than from a stale value.
        m_TotalScoreLabel.IntValue = 0;        

        // Buttons start invisible and the video panel hidden; ShowScoreScreenButtons later fades
        // the buttons in.
        SetButtonAlpha(0.0f);
        m_VideoParent.SetActive(false);


        // and screenshot stuffs...
        if (KamcordManager.ThumbnailPath != null) {
            ThumbnailAvailable();
        }
        else {
            KamcordManager.OnThumbnailAvailable += ThumbnailAvailable;
        }


        // ASYNC m7 - kamcord integration stuffs.
        int myGold = ResourceManager.GetResourceVal(); // gold
        int myGoldGained = StatTracker.m_Instance.GetResourcesGained(CurrencyType.GOLD); // this could be' totally' wrong.        
        int myUnitsKilledLocal = StatTracker.m_Instance.m_UnitsKilled.Count;  // total kills.        
        int myTowersBuiltLocal = StatTracker.m_Instance.m_TowersBuilt.Count; // towers built.
        int myNumTowerUpgradesLocal = StatTracker.m_Instance.m_NumTowerUpgrades;
        int myLivesRemainingLocal = GameControl.GetPlayerLife();
        // This total is the one animated on screen, and it is also passed to the recording
        // integration with the zone name as the level.
        m_TotalScore = GameLevelAsyncManager.GetScoreForZoneDefense(zoneData.m_CurrentSpawnWave, myGoldGained, myUnitsKilledLocal, myTowersBuiltLocal, myNumTowerUpgradesLocal, myLivesRemainingLocal, myGold);
        Kamcord.SetLevelAndScore(GameLevelAsyncManager.m_AsyncGameData.m_ZoneNameBeingPlayed, (double)m_TotalScore);
    }
    private void ThumbnailAvailable() {
    }

    private void SetThumbnailTexture(Texture2D a_Thumbnail) {
        m_VideoScreenshotImage.mainTexture = (Texture)a_Thumbnail;
    }

    /// <summary>
    /// Starts the three-second count-up and the one-second button fade side by side; neither waits
    /// for the other.
    /// </summary>
    private void ScoreScreenTweensFinished() {
        // Score & Tween...
        StartCoroutine(ShowScoreUpdateOverTime(m_TotalScore, 3));

        // transition in buttons...
        StartCoroutine(ShowScoreScreenButtons());
    }

    /// <summary>
    /// Fades the buttons from 0 to 1 over one second, advancing by scrTimeKeeper's real delta time
    /// rather than Time.deltaTime.
    /// </summary>
    private IEnumerator ShowScoreScreenButtons() {
        // hmmm is dis real time? :(
        float totalDuration = 1.0f;
        float timeElapsed = 0.0f;
        float percentComplete = 0.0f;

        // enable buttons to they can be tweened.
        m_ContinueButtonParent.SetActive(true);

        // Alpha is set from the progress before time advances, so the first frame shows 0. The
        // loop ends short of 1, which is why alpha is forced to 1 afterwards.
        while (timeElapsed < totalDuration) {
            percentComplete = timeElapsed / totalDuration;

            SetButtonAlpha(percentComplete);

            timeElapsed += scrTimeKeeper.Instance.f_realDeltaTime;

            yield return null;
        }

        SetButtonAlpha(1.0f);
    }

    // addition for ASYNC M4
    public void ShowScoreScreen(bool a_GameWon) {
        // show me root
        m_Root.SetActive(true);
        // show/hide correct ui widget...
        if (a_GameWon) {
            // Exactly one of the victory and failure panels is active after this branch.
            m_VictoryParent.SetActive(true);
            m_FailureParent.SetActive(false);
        }
        else {
            m_FailureParent.SetActive(true);
            m_VictoryParent.SetActive(false);
        }

        // play tweens, etc...
        PlayScoreScreenTweens();
    }

    /// <summary>
    /// Counts the label from 0 to a_Score over a_Duration seconds, so 900 over 3 seconds shows 450
    /// at 1.5 s. The last assignment sets the exact score because the final loop frame stops short
    /// of 100%; with a duration of 0 or less the loop is skipped and the score appears at once.
    /// </summary>
    private IEnumerator ShowScoreUpdateOverTime(float a_Score, float a_Duration) {
        float timeElapsed = 0.0f;
        float percentComplete = 0.0f;
        while (timeElapsed < a_Duration) {
            percentComplete = timeElapsed / a_Duration;

            int currentScore = Mathf.RoundToInt(Mathf.Lerp(0, a_Score, percentComplete));
            m_TotalScoreLabel.IntValue = currentScore;

            timeElapsed += scrTimeKeeper.Instance.f_realDeltaTime;

            yield return null;
        }

        m_TotalScoreLabel.IntValue = (int)a_Score;
    }

    /// <summary>
    /// Three routes reach the upload. Logged in with publish permission shares at once; logged in
    /// without it reauthorises first; not logged in logs in, then reauthorises through
    /// FacebookLoggedIn. Each failure handler clears the uploading flag so sharing can be tried
    /// again.
    /// </summary>
    private void ShareOnFacebook() {
        if (!m_FacebookIsUploading) {
            m_FacebookIsUploading = true;

            if (m_FacebookLoadingParent != null) {
                m_FacebookLoadingParent.SetActive(true);
            }

            // sorry, need to post from here to trigger facebook dialog.
            if (FacebookHelper.IsLoggedIn()) {

                // Without this permission the flow goes through DoReauthoriseForPublish, and
                // ReauthoriseSucceeded starts the post.
                if (FacebookHelper.HasPermission("publish_stream")) {
                    Debug.Log("OK to share - sharing now...");
                    StartCoroutine(DoShareOnFacebook());
                }
                else {
                    Debug.Log("Logged in but no share permissions - getting them now...");
                    DoReauthoriseForPublish();
                }
            }
            else {
                Debug.Log("Not logged in - loggin in to fb now...");
                // Handlers are attached before the login call, and whichever of the two runs
                // removes both.
                FacebookManager.sessionOpenedEvent += FacebookLoggedIn;
                FacebookManager.loginFailedEvent += FacebookLoginFailed;
                FacebookHelper.LoginWithEmailPermissions();
            }

        }
        else {
            Debug.Log("Cant share on facebook now - you are already in the middle of sharing on facebook...");
        }
    }

    /// <summary>
    /// Clearing the flag and hiding the loading panel lets the player press share again.
    /// </summary>
    private void FacebookLoginFailed(string a_Error) {

        // unhook listeners...
        FacebookManager.sessionOpenedEvent -= FacebookLoggedIn;
        FacebookManager.loginFailedEvent -= FacebookLoginFailed;

        Debug.Log("Facebook login failed with error [" + a_Error + "].");

        // reset upload state and hide loading parent.
        m_FacebookIsUploading = false;
        m_FacebookLoadingParent.SetActive(false);
    }

    /// <summary>
    /// A fresh login always goes on to reauthorisation, without checking whether publish permission
    /// was already granted.
    /// </summary>
    private void FacebookLoggedIn() {
        // unhook listeners...
        FacebookManager.sessionOpenedEvent -= FacebookLoggedIn;
        FacebookManager.loginFailedEvent -= FacebookLoginFailed;

        Debug.Log("Logged in to facebook! Now need to request publish permissions...");
        DoReauthoriseForPublish();
    }

    /// <summary>
    /// Attaches the reauthorisation handlers, then requests publish permissions with the audience
    /// set to everyone; ReauthoriseSucceeded or ReautheriseFailed detaches them.
    /// </summary>
    private void DoReauthoriseForPublish() {
        Debug.Log("Authorising for publish now!");
        FacebookManager.reauthorizationSucceededEvent += ReauthoriseSucceeded;
        FacebookManager.reauthorizationFailedEvent += ReautheriseFailed;
        FacebookHelper.ReauthoriseWithStandardPublishPermissions(FacebookSessionDefaultAudience.Everyone);
    }

    /// <summary>
    /// DoShareOnFacebook also calls this when capture fails, so it serves as the general reset for
    /// the Facebook share state.
    /// </summary>
    private void ReautheriseFailed(string a_Error) {
        // unhook listeners...
        FacebookManager.reauthorizationSucceededEvent -= ReauthoriseSucceeded;
        FacebookManager.reauthorizationFailedEvent -= ReautheriseFailed;

        Debug.Log("Reauthorise failed with error [" + a_Error + "].");
        m_FacebookIsUploading = false;
        if (m_FacebookLoadingParent != null) {
            m_FacebookLoadingParent.SetActive(false);
        }
    }

    private void ReauthoriseSucceeded() {
        // unhook listeners...
        FacebookManager.reauthorizationSucceededEvent -= ReauthoriseSucceeded;
        FacebookManager.reauthorizationFailedEvent -= ReautheriseFailed;

        Debug.Log("Got publish permissions OK! Sharing now...");
        StartCoroutine(DoShareOnFacebook());
    }

    /// <summary>
    /// Turns on the screenshot camera and logo and waits two frames before capturing, then turns
    /// them off again whether or not capture worked.
    /// </summary>
    private IEnumerator DoShareOnFacebook() {
        string adjective = "awesome";

        m_ScreenshotTaker.EnableCamera();
        m_ScreenshotTaker.EnableSCTDLogo();

        // two waits for sure...
        yield return null;
        yield return null;

        // A null result takes the failure path, which resets the uploading state; otherwise
        // FacebookImageUploadComplete is passed as the post callback.
        byte[] imageData = m_ScreenshotTaker.SaveScreenshot(null);

        m_ScreenshotTaker.DisableCamera();
        m_ScreenshotTaker.DisableSCTDLogo();

        if (imageData != null) {
            Debug.Log("Uploading image to facebook... # bytes = [" + imageData.Length + "].");
            Facebook.instance.postImage(imageData, "Check out my " + adjective + " defense in #SiegecraftTD Multiplayer!", FacebookImageUploadComplete);
        }
        else {
            Debug.LogWarning("Image data is null - cant upload to facebook!");
            ReautheriseFailed("ImageDataIsNull");
        }
    }

    /// <summary>
    /// Runs when the post call reports back. It hides the share button so this screen offers no
    /// second post, shows the complete panel and records the share through HelperFunctions.
    /// </summary>
    private void FacebookImageUploadComplete(string a_String, object a_Object) {
        m_FacebookIsUploading = false;

        if (m_FacebookButtonParent != null) {
            m_FacebookButtonParent.SetActive(false);
        }
        if (m_FacebookLoadingParent != null) {
            m_FacebookLoadingParent.SetActive(false);
        }
        if (m_FacebookCompleteParent != null) {
            m_FacebookCompleteParent.SetActive(true);
        }
        string msg = "Response for uploading picture! Data: String = [" + a_String + "], Object = [" + a_Object + "].";
        Debug.Log(msg);



        // awarding credits - num social shares statistic...
        HelperFunctions.SharedContentOnSocialMedia();
    }

    #region Twitter Stuffs

    private static bool TwitterIsLoggedIn() {
        return TwitterAndroid.isLoggedIn();
    }

    /// <summary>
    /// Same shape as the Facebook path, without a permission step. When logged in it posts at once;
    /// otherwise it shows the login dialog and TwitterLoginSucceededAndroid posts afterwards.
    /// InitialiseTwitter is called on every attempt, before the login check.
    /// </summary>
    private void ShareOnTwitter() {
        if (!m_TwitterIsUploading) {
            SocialScreenManager.InitialiseTwitter();

            m_TwitterIsUploading = true;
            m_TwitterLoadingParent.SetActive(true);

            if (TwitterIsLoggedIn()) {
                // we're good. go do stuffs..
                StartCoroutine(DoPostOnTwitter());
            }
            else {
                // android will fire login events for us - ya double posting. :(
                TwitterAndroidManager.loginDidSucceedEvent += TwitterLoginSucceededAndroid;
                TwitterAndroidManager.loginDidFailEvent += TwitterLoginFailed;

                // login dialog...
                TwitterAndroid.showLoginDialog();
            }
        }
        else {
            Debug.LogWarning("Cant share on twitter now - you are in the middle of sharing on twitter");
        }
    }

    /// <summary>
    /// Detaches both login handlers before posting, so a later login event doesn't start a second
    /// post.
    /// </summary>
    private void TwitterLoginSucceededAndroid(string a_String) {

        Debug.Log("Twitter login succeded - android! String is [" + a_String + "]. Posting now...");

        // detach from android listeners..
        TwitterAndroidManager.loginDidSucceedEvent -= TwitterLoginSucceededAndroid;
        TwitterAndroidManager.loginDidFailEvent -= TwitterLoginFailed;

        StartCoroutine(DoPostOnTwitter());
    }

    /// <summary>
    /// Clearing the flag and hiding the loading panel lets the player retry.
    /// </summary>
    private void TwitterLoginFailed(string a_Error) {
        Debug.Log("Twitter login FAILED with error [" + a_Error + "]!");

        // detach from android listeners
        TwitterAndroidManager.loginDidSucceedEvent -= TwitterLoginSucceededAndroid;
        TwitterAndroidManager.loginDidFailEvent -= TwitterLoginFailed;

        m_TwitterIsUploading = false;

        if (m_TwitterLoadingParent != null) {
            m_TwitterLoadingParent.SetActive(false);
        }
    }

    /// <summary>
    /// Uses the same capture sequence as DoShareOnFacebook: camera and logo on, two frames,
    /// capture, then off again.
    /// </summary>
    private IEnumerator DoPostOnTwitter() {

        // image ids...:
        System.DateTime myCurrentTime = System.DateTime.Now;
        string date = myCurrentTime.ToShortDateString() + "_" + myCurrentTime.ToLongTimeString();
        // Slashes from the short date are replaced so they aren't read as directory separators in
        // the file path.
        date = date.Replace("/", "-");
        string path = Application.persistentDataPath + "/" + "Screenshot" + date + ".png";

        m_ScreenshotTaker.EnableCamera();
        m_ScreenshotTaker.EnableSCTDLogo();

        yield return null;
        yield return null;

        byte[] imageData = m_ScreenshotTaker.SaveScreenshot(null);

        m_ScreenshotTaker.DisableCamera();
        m_ScreenshotTaker.DisableSCTDLogo();

        if (imageData != null) {

            string adjective = "awesome";
            
            string twitterPostString = "Check out my " + adjective + " defense in #SiegecraftTD Multiplayer!";

            // Post handlers are attached only when there is an image to send, and before the post
            // call.
            TwitterAndroidManager.requestSucceededEvent += TwitterPostSucceededAndroid;
            TwitterAndroidManager.requestFailedEvent += TwitterPostFailed;

            // post on twitter!!!
            TwitterAndroid.postUpdateWithImage(twitterPostString, imageData);
        }
        else {
            Debug.LogWarning("Image data is null - cant upload to twitter!");
            // Sends a missing screenshot through the normal failure handler, so the flag and
            // loading panel reset.
            TwitterPostFailed("ImageDataIsNull");
        }
    }

    /// <summary>
    /// Adapts the plugin's object-argument success event to the parameterless handler.
    /// </summary>
    private void TwitterPostSucceededAndroid(object o) {
        TwitterPostSucceeded();
    }

    /// <summary>
    /// Detaches the post handlers, resets the flag, replaces the button with the complete panel and
    /// records the share.
    /// </summary>
    private void TwitterPostSucceeded() {

        // detach from android listeners
        TwitterAndroidManager.requestSucceededEvent -= TwitterPostSucceededAndroid;
        TwitterAndroidManager.requestFailedEvent -= TwitterPostFailed;

        m_TwitterIsUploading = false;

        if (m_TwitterButtonParent != null) {
            m_TwitterButtonParent.SetActive(false);
        }
        if (m_TwitterLoadingParent != null) {
            m_TwitterLoadingParent.SetActive(false);
        }
        if (m_TwitterCompleteParent != null) {
            m_TwitterCompleteParent.SetActive(true);
        }

        HelperFunctions.SharedContentOnSocialMedia();
    }

    /// <summary>
    /// Leaves the share button visible so the player can try again.
    /// </summary>
    private void TwitterPostFailed(string a_Error) {
        Debug.Log("Twitter post failed with error [" + a_Error + "].");

        // detach from android listeners
        TwitterAndroidManager.requestSucceededEvent -= TwitterPostSucceededAndroid;
        TwitterAndroidManager.requestFailedEvent -= TwitterPostFailed;

        m_TwitterIsUploading = false;

        if (m_TwitterLoadingParent != null) {
            m_TwitterLoadingParent.SetActive(false);
        }
    }

    #endregion
}
