/*
 * Drives the game from the main menu through play and the game-over screen and back, and keeps the
 * settings and purchase flags it stores in PlayerPrefs. Start reads the scene's base colors,
 * builds the color scheme list, wires the difficulty and reset events, and begins the store
 * connection. StartGame raises the reset event and launches coroutines that count time and advance
 * stages. Each stage raises the difficulty event, which bumps the level and blends in a random
 * color scheme, while IncreaseScore feeds a timed bonus combo. GameOver stops those coroutines,
 * saves best score and time, and picks an ad by loss count; BackToMenu clears the field and
 * restores base colors.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Prime31.WinPhoneStore;
using UnityEngine;

public class GameManager : MonoBehaviour
{
    #region SINGLETON
    /// <summary>
    /// Set by Awake for the first component that wakes; later components leave it unchanged.
    /// </summary>
    private static GameManager instance = null;

    /// <summary>
    /// Returns the stored manager; if none exists yet, it creates a new object with a fresh
    /// component, and that component has none of its inspector references set.
    /// </summary>
    public static GameManager Instance
    {
        get { return GameManager.instance ?? (GameManager.instance = new GameObject("GameManager").AddComponent<GameManager>()); }
    }

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
    }
    #endregion

    #region EVENTS
    public delegate void OnDifficultyIncreaseEventHandler();
    /// <summary>
    /// Raised by LevelChangerCoroutine once per stage and invoked without a null check, so Start
    /// must have subscribed IncreaseLevel and ChangeColorScheme before a run begins.
    /// </summary>
    public event OnDifficultyIncreaseEventHandler OnDifficultyChangeEvent;

    public delegate void OnLevelResetEventHandler();
    /// <summary>
    /// Raised by StartGame before each run; Start subscribes ResetLevel, the creator's obstacle
    /// reset, the camera speed reset and ResetColors.
    /// </summary>
    public event OnLevelResetEventHandler OnLevelResetEvent;
    #endregion

    #region INSPECTORS
    public Camera myCamera;
    public MyTouchController playerController;
    public GameStartActiveArea gameStartArea;
    public Creator creator;    
    
    //GUI
    public GameObject mainGUI;
    public GameObject levelGUI;
    public GameObject gameOverGUI;
    public GameObject shopPanel;
    public GameObject pauseGUI;
    public EveryPlayServiceScript everyplayScript;   
    public TweenAlpha helpText;
    public TweenAlpha creditsText;
    public AdMobBanner adBanner;
    public AdMobBannerInterstitial adInterBanner;
    public UISlider energySlider;
    public UILabel scoreLabel;
    public UILabel scoreGOLabel;
    public UILabel scoreBestGOLabel;
    public UILabel timeLabel;
    public UILabel timeGOLabel;
    public UILabel timeBestLabel;
    public UISprite soundSpriteOn;
    public UISprite soundSpriteOff;

    /// <summary>
    /// Each entry holds three colors in the order background, light-ray color, particle color,
    /// matching the baseColors indexes.
    /// </summary>
    private List<Color[]> colorSchemes;
    public TweenPosition checkpointUnlockedMessageTween;
    public int score;
    public int curLevel;
    public GameCenterWrapper gameCenterWrapper;
    public GameState gameState;

    public UIPopupList checkpointList;

    public AudioClip mainMusic;
    public AudioClip endMusic;

    /// <summary>
    /// Recorded in Start so BackToMenu can put the player back where the scene placed it.
    /// </summary>
    private Vector3 playerStartPosition;
    /// <summary>
    /// Seconds of the current run, advanced on scaled time, so it stops while paused.
    /// </summary>
    private float curTime;
    private UILabel checkpointLabel;

    public GameObject curBonusObject;
    public GameObject finishBonusNumberGO;
    public UILabel bonusCounterLabel;
    public UILabel bunusMultiplierLaber;
    public UILabel finishBonusLabel;
    public UISlider bonusSlider;
    private int bonusCount;
    /// <summary>
    /// True from the first hit of a combo until its payout; it keeps FinishBonusCountdown from
    /// adding the same payout twice.
    /// </summary>
    private bool isBonusActive;
    /// <summary>
    /// Read from the scene in Start before any scheme is applied; ResetColors writes these back.
    /// </summary>
    Color[] baseColors;

    public bool isCapEnabled;
    public UILabel capLabel;

    public ParticleSystem snowParticle;

    public TweenAlpha taFirstLaunchRecAlert;
    
    #endregion

    #region VARIABLES
    int showInterstitialPerLoss = 5;
    /// <summary>
    /// Starts at 1 and GameOver increments it before testing against showInterstitialPerLoss, so
    /// with 5 the interstitial comes on the 4th, 9th and 14th loss.
    /// </summary>
    int curGameNumber = 1;

    /// <summary>
    /// Stage length in seconds, whose last levelChangeTime seconds run with the builder suspended:
    /// with 18 and 3, 15 s of building, a 3 s pause, then the next stage.
    /// </summary>
    float levelTime = 18f;
    float levelChangeTime = 3f;
    /// <summary>
    /// Reset to 1 at each combo start; the payout is (multiplier − 1) × hits, so the first 9 hits
    /// earn no bonus.
    /// </summary>
    int bonusMultiplier = 1;
    /// <summary>
    /// Refilled to maxBonusTime on every hit; the combo ends when it drops to zero.
    /// </summary>
    float curBonusTime = 2f;
    float maxBonusTime = 3f;
    #endregion

    /// <summary>
    /// Escape does one thing per frame, tested in this order: pause toggle during play, back to
    /// menu on the game-over screen, close the shop if its panel is fully visible, quit in the main
    /// menu. Because the shop test comes first, Escape with the shop open in the menu closes the
    /// shop instead of quitting.
    /// </summary>
    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape) && gameState == GameState.Game)
        {
            PauseGame();
        }
        else if(Input.GetKeyDown(KeyCode.Escape) && gameState == GameState.GameOverScreen)
        {
            BackToMenu();
        }
        else if (Input.GetKeyDown(KeyCode.Escape) && shopPanel.GetComponent<UIPanel>().alpha == 1)
        {
            shopPanel.GetComponent<TweenAlpha>().PlayReverse();
            shopPanel.GetComponent<TweenPosition>().PlayReverse();
        }
        else if (Input.GetKeyDown(KeyCode.Escape) && gameState == GameState.MainMenu)
        {
            Application.Quit();
        }
    }

    #region GAME COROUTINES

    /// <summary>
    /// Restarts at zero and adds scaled frame time each frame, shown with one decimal (12.345 shows
    /// "12.3"); it loops until GameOver stops it by name.
    /// </summary>
    IEnumerator TimeCounterCoroutine()
    {
        curTime = 0;

        while (true)
        {
            curTime += Time.deltaTime;
            timeLabel.text = string.Format("{0:0.0}", curTime);
            yield return null;
        }
    }

    /// <summary>
    /// Toggles on timeScale: at 1 it freezes time, which also halts deltaTime counting and
    /// WaitForSeconds in the running coroutines, and shows the pause panel and, unless ads were
    /// removed, the banner; any other scale resumes at 1 and hides them.
    /// </summary>
    private void PauseGame()
    {
        if (Time.timeScale == 1)
        {
            Time.timeScale = 0;
            pauseGUI.GetComponent<TweenAlpha>().PlayForward();

            if (PlayerPrefs.GetInt("WasAdsRemoved") != 1)
            {
                Interop.RaiseDisplayAdControl();
                adBanner.ShowBanner();
            }
        }
        else
        {
            Time.timeScale = 1;
            pauseGUI.GetComponent<TweenAlpha>().PlayReverse();
            Interop.RaiseCollapsedAdControl();
            adBanner.HideBanner();
        }
    }

    /// <summary>
    /// The base colors must be read before any scheme blends, and the handlers must be attached
    /// before StartGame raises OnLevelResetEvent.
    /// </summary>
    void Start()
    {
        adBanner.HideBanner();
        CheckSound();
        Application.targetFrameRate = 60;
        playerStartPosition = playerController.transform.position;
        CheckpointListUpdater();
        // Checkpoint dropdown changes go through OnCheckpointNumberChange, which redirects locked
        // picks.
        checkpointList.onChange.Add(new EventDelegate(OnCheckpointNumberChange));

        checkpointLabel = checkpointUnlockedMessageTween.GetComponent<UILabel>();

        OnDifficultyChangeEvent += IncreaseLevel;
        OnDifficultyChangeEvent += ChangeColorScheme;

        OnLevelResetEvent += ResetLevel;
        OnLevelResetEvent += creator.ResetObstacles;
        OnLevelResetEvent += myCamera.GetComponent<CameraFollow>().ResetSpeed;
        OnLevelResetEvent += ResetColors;

        baseColors = new Color[3];
        baseColors[0] = myCamera.backgroundColor;
        baseColors[1] = playerController.lightRays.LightColor;
        baseColors[2] = playerController.lightParticle.startColor;

        // Each call takes background, light-ray and particle colors as six-digit hex;
        // ChangeColorSchemeCoroutine picks an entry at random, so a scheme listed twice is twice
        // as likely.
        colorSchemes = new List<Color[]>();
        colorSchemes.Add(CreateColorScheme("097054", "FFDE00", "6599FF"));
        colorSchemes.Add(CreateColorScheme("000000", "6600CC", "FFCC00"));
        colorSchemes.Add(CreateColorScheme("0F3B5F", "E5DBCF", "CC9752"));
        colorSchemes.Add(CreateColorScheme("587058", "E86850", "587498"));
        colorSchemes.Add(CreateColorScheme("028482", "CCCCCC", "B76EB8"));
        colorSchemes.Add(CreateColorScheme("000066", "FFCC00", "FFFFFF"));
        colorSchemes.Add(CreateColorScheme("FF6600", "009933", "FFFF66"));
        colorSchemes.Add(CreateColorScheme("B22222", "FFFF99", "5F9EA0"));
        colorSchemes.Add(CreateColorScheme("000000", "FFFFFF", "3D72A4"));
        colorSchemes.Add(CreateColorScheme("336666", "333366", "CCFFFF"));
        colorSchemes.Add(CreateColorScheme("669966", "99CC00", "FFFFFF"));
        colorSchemes.Add(CreateColorScheme("663333", "CC6666", "999966"));
        colorSchemes.Add(CreateColorScheme("1921B1", "FFDD00", "FF9900"));
        colorSchemes.Add(CreateColorScheme("0772A1", "FF4900", "48DD00"));
        colorSchemes.Add(CreateColorScheme("1437AD", "FF8900", "00AE68"));
        colorSchemes.Add(CreateColorScheme("3515B0", "FFB000", "086FA1"));
        colorSchemes.Add(CreateColorScheme("620CAC", "FFD200", "1435AD"));
        colorSchemes.Add(CreateColorScheme("910033", "C3F500", "640CAB"));
        colorSchemes.Add(CreateColorScheme("FFAB00", "06799F", "FF4100"));
        colorSchemes.Add(CreateColorScheme("443266", "C3C3E5", "F1F0FF"));
        colorSchemes.Add(CreateColorScheme("097054", "FFDE00", "6599FF"));
        colorSchemes.Add(CreateColorScheme("66CCFF", "003399", "CCFFCC"));
        colorSchemes.Add(CreateColorScheme("ACD1E9", "6D929B", "F5FAFA"));
        colorSchemes.Add(CreateColorScheme("421C52", "732C7B", "FFFFFF"));
        colorSchemes.Add(CreateColorScheme("CCCCCC", "003366", "FFFFFF"));
        colorSchemes.Add(CreateColorScheme("92CD00", "2C6700", "E5E4D7"));
        colorSchemes.Add(CreateColorScheme("666666", "336699", "FFFFFF"));
        colorSchemes.Add(CreateColorScheme("EECD86", "7A3E48", "E18942"));
        colorSchemes.Add(CreateColorScheme("B95835", "3D3242", "FFFFFF"));
        colorSchemes.Add(CreateColorScheme("990033", "FFFFFF", "CCCC99"));
        colorSchemes.Add(CreateColorScheme("000000", "AA0114", "FFE9E8"));
        colorSchemes.Add(CreateColorScheme("8FBCDB", "294052", "F8E4CC"));
        colorSchemes.Add(CreateColorScheme("177F75", "7F171F", "21B6A8"));
        colorSchemes.Add(CreateColorScheme("B67721", "7F5417", "B6212D"));
        colorSchemes.Add(CreateColorScheme("C13100", "FFFBD0", "FF9900"));
        colorSchemes.Add(CreateColorScheme("FFCC66", "336699", "FFFFFF"));
        colorSchemes.Add(CreateColorScheme("505050", "129793", "FFF5C3"));
        colorSchemes.Add(CreateColorScheme("E86850", "587498", "FFD800"));
        colorSchemes.Add(CreateColorScheme("3399FF", "333399", "FFFFFF"));
        colorSchemes.Add(CreateColorScheme("81A594", "E6E6DC", "00628B"));
        colorSchemes.Add(CreateColorScheme("7B4A12", "738F9B", "BA6222"));
        colorSchemes.Add(CreateColorScheme("BDD8DA", "AD235E", "ECECEC"));

        // An unset key reads as 0, so capturing is off until enabled.
        if (PlayerPrefs.GetInt("isCapEnabled") == 0)
        {
            isCapEnabled = false;
            capLabel.text = "capturing: off";
        }
        else
        {
            isCapEnabled = true;
            capLabel.text = "capturing: on";
        }

        // The recording prompt shows only on the first launch; the flag is saved at once so an
        // early exit does not bring it back.
        if (PlayerPrefs.GetInt("isNotTheFirstLaunch") == 0)
        {
            taFirstLaunchRecAlert.PlayForward();
            PlayerPrefs.SetInt("isNotTheFirstLaunch", 1);
            PlayerPrefs.Save();
        }

        // Products and listeners are registered before loadStore so that its setup callback,
        // OnBillingConnected, can go on to product retrieval and the restore of purchases.
        GooglePlayConnection.instance.connect();

        AndroidInAppPurchaseManager.instance.addProduct("unlock_checkpoints");
        AndroidInAppPurchaseManager.instance.addProduct("remove_ads");
        AndroidInAppPurchaseManager.instance.addEventListener("on_product_purchased", OnProductPurchased);
        AndroidInAppPurchaseManager.instance.addEventListener("on_billing_setup_finished", OnBillingConnected);

        AndroidInAppPurchaseManager.instance.loadStore("YOUR_GOOGLE_PLAY_LICENSE_KEY");
    }

    /// <summary>
    /// Only the light-ray color gets alpha 0; code that copies it to the snow particle forces alpha
    /// back to 1.
    /// </summary>
    private Color[] CreateColorScheme(string bg, string shadow, string light)
    {
        var scheme = new Color[3];
        scheme[0] = HexToColor(bg, 255);
        scheme[1] = HexToColor(shadow, 0);
        scheme[2] = HexToColor(light, 255);
        return scheme;
    }

    /// <summary>
    /// Reads the first six characters as RRGGBB pairs: "1A2B3C" gives r 26, g 43, b 60. A shorter
    /// string makes Substring throw, and non-hex digits make byte.Parse throw; the Color32 converts
    /// to Color with each channel divided by 255.
    /// </summary>
    private Color HexToColor(string hex, byte alpha)
    {
        byte r = byte.Parse(hex.Substring(0, 2), System.Globalization.NumberStyles.HexNumber);
        byte g = byte.Parse(hex.Substring(2, 2), System.Globalization.NumberStyles.HexNumber);
        byte b = byte.Parse(hex.Substring(4, 2), System.Globalization.NumberStyles.HexNumber);
        return new Color32(r, g, b, alpha);
    }


    /// <summary>
    /// Restores purchase flags once the store listing has loaded.
    /// </summary>
    private void onListingLoadHandler(ListingInformation obj)
    {
        RestorePurchases();
    }
    #endregion

    #region GAME HANDLERS

    /// <summary>
    /// Resets timeScale and the clock, swaps the menu GUI for the level GUI, and records only if
    /// capturing is on. The coroutines are started by name so GameOver can stop them by the same
    /// names.
    /// </summary>
    public void StartGame() 
    {
        adInterBanner.gameObject.SetActive(false);
        Time.timeScale = 1;
        curTime = 0;
        mainGUI.GetComponent<TweenAlpha>().PlayReverse();
        levelGUI.GetComponent<TweenAlpha>().PlayForward();
        everyplayScript.HideUI();

        if (isCapEnabled)
        {
            everyplayScript.StartRecording();
        }

        gameStartArea.SetColInactive();
        adBanner.HideBanner();
        helpText.gameObject.SetActive(false);
        gameState = GameState.Game;
        // Must come before LevelChangerCoroutine starts, because ResetLevel zeroes curLevel and
        // the coroutine's first step raises it to stage 1.
        OnLevelResetEvent();
        creator.SetToStart();
        StartCoroutine("TimeCounterCoroutine");
        StartCoroutine("LevelChangerCoroutine");
    }

    /// <summary>
    /// Flips and persists the capture setting that StartGame reads.
    /// </summary>
    public void EnableDisableCapturing()
    {
        isCapEnabled = !isCapEnabled;

        if(isCapEnabled)
        {
            PlayerPrefs.SetInt("isCapEnabled", 1);
            capLabel.text = "capturing: on";
        }
        else
        {
            PlayerPrefs.SetInt("isCapEnabled", 0);
            capLabel.text = "capturing: off";
        }

        PlayerPrefs.Save();
    }

    /// <summary>
    /// Announces stage 1 at once; each loop then waits levelTime − levelChangeTime, suspends the
    /// builder for levelChangeTime, raises the difficulty event that announces the next stage, and
    /// resumes building, giving a new stage every 18 s of unpaused play.
    /// </summary>
    IEnumerator LevelChangerCoroutine()
    {
        curLevel++;
        checkpointLabel.text = "STAGE " + curLevel;
        checkpointUnlockedMessageTween.ResetToBeginning();
        checkpointUnlockedMessageTween.PlayForward();

        while(true)
        {
            yield return new WaitForSeconds(levelTime - levelChangeTime);

            creator.SuspendBuilder();

            yield return new WaitForSeconds(levelChangeTime);

            OnDifficultyChangeEvent();

            creator.ResumeBuilder();
        }
    }

    private void ChangeColorScheme()
    {
        // Any blend still running is stopped before a new 5-second one starts, so two blends never
        // write the same colors.
        GameManager.Instance.StopCoroutine("ChangeColorSchemeCoroutine");
        StartCoroutine("ChangeColorSchemeCoroutine", 5f);
    }

    IEnumerator ChangeColorSchemeCoroutine(float maxTime)
    {        
        // The int overload of Random.Range excludes the upper bound, so any index up to Count − 1
        // can come, including the current scheme.
        int newColorIndex = UnityEngine.Random.Range(0, colorSchemes.Count);
        var bgColor = colorSchemes[newColorIndex][0];
        var shadowColor = colorSchemes[newColorIndex][1];
        var lightColor = colorSchemes[newColorIndex][2];
        var bgColorOld = myCamera.backgroundColor;
        var shadowColorOld = playerController.lightRays.LightColor;
        var lightColorOld = playerController.lightParticle.startColor;

        // The snow particle switches at once; the other colors blend below.
        snowParticle.startColor = new Color(shadowColor.r, shadowColor.g, shadowColor.b, 1f);

        float blendTime = 0;

        while (blendTime < maxTime)
        {
            yield return new WaitForSeconds(0.02f);
            // Each step adds frame time plus 0.02; Lerp clamps the fraction to 0..1, so at
            // blendTime 2.5 of 5 the colors are halfway.
            blendTime += Time.deltaTime + 0.02f;
            myCamera.backgroundColor = Color.Lerp(bgColorOld, bgColor, blendTime / maxTime);
            playerController.lightRays.LightColor = Color.Lerp(shadowColorOld, shadowColor, blendTime / maxTime);
            playerController.lightParticle.startColor = Color.Lerp(lightColorOld, lightColor, blendTime / maxTime);
            playerController.raystParticle.startColor = Color.Lerp(lightColorOld, lightColor, blendTime / maxTime);
            playerController.starTraitParticle.startColor = Color.Lerp(lightColorOld, lightColor, blendTime / maxTime);
            playerController.pulseTrailParticle.startColor = Color.Lerp(lightColorOld, lightColor, blendTime / maxTime);
        }

        myCamera.backgroundColor = bgColor;
        playerController.lightRays.LightColor = shadowColor;
        playerController.lightParticle.startColor = lightColor;
        playerController.raystParticle.startColor = lightColor;
        playerController.starTraitParticle.startColor = lightColor;
        playerController.pulseTrailParticle.startColor = lightColor;
    }

    public void enableRec()
    {
        isCapEnabled = true;
        PlayerPrefs.SetInt("isCapEnabled", 1);
        capLabel.text = "capturing: on";
        PlayerPrefs.Save();

        // Zero delay makes the prompt fade out at once.
        taFirstLaunchRecAlert.delay = 0f;
        taFirstLaunchRecAlert.PlayReverse();
    }

    public void disableRec()
    {
        isCapEnabled = false;
        PlayerPrefs.SetInt("isCapEnabled", 0);
        capLabel.text = "capturing: off";
        PlayerPrefs.Save();

        taFirstLaunchRecAlert.delay = 0f;
        taFirstLaunchRecAlert.PlayReverse();
    }

    /// <summary>
    /// Uppercase RRGGBB without alpha, the reverse of HexToColor: (26, 43, 60) gives "1A2B3C".
    /// </summary>
    private string ColorToHex(Color32 color)
    {
        return color.r.ToString("X2") + color.g.ToString("X2") + color.b.ToString("X2");
    }

    void ResetColors()
    {
        myCamera.backgroundColor = baseColors[0];
        playerController.lightRays.LightColor = baseColors[1];
        playerController.lightParticle.startColor = baseColors[2];
        playerController.raystParticle.startColor = baseColors[2];
        playerController.starTraitParticle.startColor = baseColors[2];
        playerController.pulseTrailParticle.startColor = baseColors[2];

        // Snow takes the base light-ray color with alpha forced to 1.
        snowParticle.startColor = new Color(baseColors[1].r, baseColors[1].g, baseColors[1].b, 1f);
    }

    /// <summary>
    /// Runs on each difficulty event. The camera speeds up when curLevel − 1 is a nonzero multiple
    /// of 3, so at stages 4, 7, 10 (stage 4: 3 % 3 = 0), while obstacle difficulty rises every
    /// stage.
    /// </summary>
    private void IncreaseLevel()
    {
        curLevel++;
        checkpointLabel.text = "STAGE " + curLevel;
        checkpointUnlockedMessageTween.ResetToBeginning();
        checkpointUnlockedMessageTween.PlayForward();

        if (curLevel != 1 && (curLevel - 1) % 3 == 0)
        {
            myCamera.GetComponent<CameraFollow>().IncreaseSpeed();
        }

        creator.IncreaseObstaclesDifficulty();
    }

    private void ResetLevel()
    {
        // Zero, so the next increment announces stage 1.
        curLevel = 0;
        curTime = 0;
    }

    /// <summary>
    /// Puts the player back at its start, restores base colors and menu music, destroys every
    /// object tagged Bonus or Enemy, resets the score and reopens the start area.
    /// </summary>
    public void BackToMenu()
    {
        playerController.gameObject.SetActive(false);
        playerController.transform.position = playerStartPosition;
        playerController.gameObject.SetActive(true);
        if (PlayerPrefs.GetInt("WasAdsRemoved") != 1)
        {
            Interop.RaiseCollapsedAdControl();
        }
        
        // Stopped before ResetColors so a running blend cannot overwrite the restored colors.
        GameManager.Instance.StopCoroutine("ChangeColorSchemeCoroutine");
        ResetColors();
        myCamera.audio.clip = mainMusic;
        myCamera.audio.Play();
        Time.timeScale = 1;
        mainGUI.GetComponent<TweenAlpha>().PlayForward();
        adBanner.HideBanner();

        var bonusObjects = GameObject.FindGameObjectsWithTag("Bonus");

        foreach (GameObject bonusObject in bonusObjects)
        {
            if (bonusObject != null) Destroy(bonusObject);
        }

        var enemyObjects = GameObject.FindGameObjectsWithTag("Enemy");

        foreach (GameObject enemyObject in enemyObjects)
        {
            if (enemyObject != null) Destroy(enemyObject);
        }

        score = 0;
        // Only refreshes the label; the bonus branch in IncreaseScore runs only while gameState is
        // Game.
        IncreaseScore(0);

        gameOverGUI.GetComponent<TweenPosition>().PlayReverse();
        gameOverGUI.GetComponent<TweenAlpha>().PlayReverse();
        creditsText.ResetToBeginning();
        creditsText.PlayForward();
        gameState = GameState.MainMenu;
        gameStartArea.SetColActive();
        // Camera height returns to 0; x and z are kept.
        myCamera.transform.position = new Vector3(myCamera.transform.position.x, 0, myCamera.transform.position.z);
        playerController.transform.position = playerStartPosition;
        creator.ClearCreatorPool();
    }

    public void DosplayHowToPlay()
    {
        helpText.gameObject.SetActive(true);
        helpText.ResetToBeginning();
        helpText.PlayForward();
    }

    IEnumerator StopRecordingCoroutine()
    {
        // Waits 1.5 scaled seconds before stopping the recording, then makes the snow fully
        // transparent and small.
        yield return new WaitForSeconds(1.5f);
        everyplayScript.StopRecording();
        snowParticle.startColor = new Color(0f, 0f, 0f, 0f);
        snowParticle.startSize = 0.03f;
    }


    public void GameOver()
    {
        // Pays out an open combo before the score is read, so metadata and bests include it; since
        // this clears isBonusActive, a BonusCountdown still running adds nothing when it ends.
        FinishBonusCountdown();

        Everyplay.SetMetadata("Score", score);
        Everyplay.SetMetadata("Time", curTime);
        curGameNumber++;       

        myCamera.audio.clip = endMusic;
        myCamera.audio.Play();
        levelGUI.GetComponent<TweenAlpha>().PlayReverse();
        StartCoroutine("StopRecordingCoroutine");

        // Unless ads were removed, every showInterstitialPerLoss-th game over shows the
        // interstitial, activating its object first if needed, and other game overs show the
        // banner.
        if (PlayerPrefs.GetInt("WasAdsRemoved") != 1)
        {
            if (curGameNumber % showInterstitialPerLoss == 0)
            {
                if (!adInterBanner.gameObject.activeSelf)
                {
                    adInterBanner.gameObject.SetActive(true);
                    adInterBanner.ShowBanner();
                }
                else
                {
                    adInterBanner.ShowBanner();
                }
            }
            else
            {
                Interop.RaiseDisplayAdControl();
                adBanner.ShowBanner();
            }
        }        

        // "0.#" drops a trailing zero: 12.0 shows "12" and 12.34 shows "12.3".
        timeGOLabel.text = string.Format("time: {0:0.#}", curTime);

        // An unset key reads 0, so the first run of any length sets a best.
        float bestTime = PlayerPrefs.GetFloat("bestTime");

        if (curTime > bestTime)
        {
            bestTime = curTime;
            PlayerPrefs.SetFloat("bestTime", bestTime);
            PlayerPrefs.Save();
        }

        timeBestLabel.text = string.Format("best: {0:0.#}", bestTime);


        StopCoroutine("TimeCounterCoroutine");
        StopCoroutine("LevelChangerCoroutine");
        scoreGOLabel.text = "score: " + score;
        int bestScore = PlayerPrefs.GetInt("bestScore");

        if (score > bestScore)
        {
            bestScore = score;
            PlayerPrefs.SetInt("bestScore", bestScore);
            PlayerPrefs.Save();
        }

        scoreBestGOLabel.text = "best: " + bestScore;

        gameOverGUI.GetComponent<TweenPosition>().PlayForward();
        gameOverGUI.GetComponent<TweenAlpha>().PlayForward();
        gameState = GameState.GameOverScreen;
        audio.Play();
        // Rechecks checkpoint unlocks against the best score, which may be new.
        CheckpointListUpdater();
        creator.isPaused = true;
        // Leaderboards get the stored bests, not this run's; time is cast to int, so 42.9 s posts
        // 42.
        GooglePlayManager.instance.submitScore("leaderboard_soul_takers", bestScore);
        GooglePlayManager.instance.submitScore("leaderboard_time_avengers", (int)bestTime);

        // Each threshold is tested on its own, so a score of 600 reports meteor, flames, spark and
        // twinkle together.
        if (score >= 1000)
        {
            GooglePlayManager.instance.reportAchievement("achievement_inferno");
        }

        if (score >= 500)
        {
            GooglePlayManager.instance.reportAchievement("achievement_meteor");
        }

        if (score >= 100)
        {
            GooglePlayManager.instance.reportAchievement("achievement_flames");
        }

        if (score >= 50)
        {
            GooglePlayManager.instance.reportAchievement("achievement_spark");
        }

        if (score >= 5)
        {
            GooglePlayManager.instance.reportAchievement("achievement_twinkle");
        }
    }

    /// <summary>
    /// During play each hit refills the combo timer and counts once, and every 10th hit raises the
    /// multiplier: 25 hits reach multiplier 3, at hits 10 and 20, and pay (3 − 1) × 25 = 50.
    /// </summary>
    public void IncreaseScore(int number)
    {
        score += number;
        scoreLabel.text = "score: " + score;

        if (gameState == GameState.Game)
        {
            curBonusTime = maxBonusTime;

            if (!isBonusActive)
            {
                bonusMultiplier = 1;
                bonusCount = 0;
                isBonusActive = true;
                curBonusObject.GetComponent<TweenPosition>().PlayForward();
                StartCoroutine("BonusCountdown");                
            }

            bonusCount++;

            if(bonusCount % 10 == 0)
            {
                bonusMultiplier++;
            }

            bonusCounterLabel.text = "+ " + bonusCount.ToString();
            // Shows multiplier − 1, the per-hit factor that FinishBonusCountdown pays.
            bunusMultiplierLaber.text = (bonusMultiplier - 1).ToString();
        }
    }

    /// <summary>
    /// Each step shows the remaining fraction of maxBonusTime, subtracts frame time plus 0.08 and
    /// waits 0.08 s, so the bar empties in about 3 scaled seconds without a new hit.
    /// </summary>
    IEnumerator BonusCountdown()
    {
        while (curBonusTime > 0)
        {
            bonusSlider.value = curBonusTime / maxBonusTime;
            curBonusTime -= (Time.deltaTime + 0.08f);
            yield return new WaitForSeconds(0.08f);
        }

        curBonusObject.GetComponent<TweenPosition>().PlayReverse();
        FinishBonusCountdown();
        isBonusActive = false;
        // Shows the same (multiplier − 1) × count amount that FinishBonusCountdown adds.
        finishBonusLabel.text = "+" + ((bonusMultiplier - 1) * bonusCount).ToString();
        finishBonusNumberGO.GetComponent<TweenPosition>().PlayForward();
        
        yield return new WaitForSeconds(1f);

        finishBonusNumberGO.GetComponent<TweenPosition>().PlayReverse();
    }

    /// <summary>
    /// Adds (multiplier − 1) × count once per combo; because isBonusActive is cleared, a second
    /// call adds nothing.
    /// </summary>
    private void FinishBonusCountdown()
    {
       if (isBonusActive)
       {
            score += (bonusMultiplier - 1) * bonusCount;
            scoreLabel.text = "score: " + score;
            isBonusActive = false;
        }
    }

    /// <summary>
    /// A stored 0, which an unset key also reads as, means sound on and maps to volume 1, and a
    /// stored 1 maps to volume 0; any other value is used as the volume unchanged. The matching on
    /// or off sprite is shown.
    /// </summary>
    public void CheckSound()
    {
        var volume = PlayerPrefs.GetInt("Volume");

        if (volume == 0)
        {
            volume = 1;
        }
        else if (volume == 1)
        {
            volume = 0;
        }

        AudioListener.volume = volume;

        if (volume == 0)
        {
            soundSpriteOff.gameObject.SetActive(true);
            soundSpriteOn.gameObject.SetActive(false);
        }
        else
        {
            soundSpriteOff.gameObject.SetActive(false);
            soundSpriteOn.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Flips the stored value between 0 and 1, saves it, and applies it through CheckSound.
    /// </summary>
    public void ChangeSound()
    {
        var volume = PlayerPrefs.GetInt("Volume");

        if (volume == 0)
        {
            volume = 1;
        }
        else if (volume == 1)
        {
            volume = 0;
        }

        PlayerPrefs.SetInt("Volume", volume);
        PlayerPrefs.Save();
        CheckSound();
    }

    /// <summary>
    /// Picking "Locked" opens the shop, and both "Locked" and "Coming soon.." then fall back to
    /// "Checkpoint 1".
    /// </summary>
    public void OnCheckpointNumberChange()
    {
        Debug.Log(checkpointList.value);
        if (checkpointList.value == "Locked")
        {
            shopPanel.GetComponent<TweenAlpha>().PlayForward();
            shopPanel.GetComponent<TweenPosition>().PlayForward();
        }

        if (checkpointList.value == "Locked" || checkpointList.value == "Coming soon..")
        {
            checkpointList.value = "Checkpoint 1";
        }
    }

    /// <summary>
    /// Items 1 and 2 unlock when the best score reaches 50 and 100, or both unlock through the
    /// purchase flag; this method never writes a locked label back.
    /// </summary>
    void CheckpointListUpdater()
    {
        int bestScore = PlayerPrefs.GetInt("bestScore");

        if (bestScore >= 50)
        {
            checkpointList.items[1] = "Checkpoint 2";
        }
        if (bestScore >= 100)
        {
            checkpointList.items[2] = "Checkpoint 3";
        }

        if (PlayerPrefs.GetInt("WasCheckpointsUnlocked") == 1)
        {
            checkpointList.items[1] = "Checkpoint 2";
            checkpointList.items[2] = "Checkpoint 3";
        }
    }

    public void PurchaseCheckpoints()
    {
        AndroidInAppPurchaseManager.instance.purchase("unlock_checkpoints");
    }

    public void PurchaseAdRemoving()
    {
        AndroidInAppPurchaseManager.instance.purchase("remove_ads");
    }

    /// <summary>
    /// Each flag accepts two product ids, and the response is logged whether or not the purchase
    /// succeeded.
    /// </summary>
    private void OnProductPurchased(CEvent e)
    {
        BillingResult result = e.data as BillingResult;
        if (result.isSuccess)
        {
            if (result.purchase.SKU == "unlock_checkpoints" || result.purchase.SKU == "unlock_all_checkpoints")
            {
                PlayerPrefs.SetInt("WasCheckpointsUnlocked", 1);
                PlayerPrefs.Save();
                CheckpointListUpdater();
            }

            if (result.purchase.SKU == "remove_ads" || result.purchase.SKU == "remove_all_ads")
            {
                PlayerPrefs.SetInt("WasAdsRemoved", 1);
                PlayerPrefs.Save();
            }
        }

        Debug.Log("Purchased Response: " + result.response.ToString() + " " + result.message);
    }

    /// <summary>
    /// Sets the same flags from a StoreKit response and shows a notification banner for each.
    /// </summary>
    private void OnProductPurchasedIOS(CEvent e)
    {
        var storeKitResponse = e.data as IOSStoreKitResponse;
        if (storeKitResponse.productIdentifier == "unlock_all_checkpoints")
        {
            IOSNotificationController.instance.ShowNotificationBanner("Checkpoints unlocked!", string.Empty);
            PlayerPrefs.SetInt("WasCheckpointsUnlocked", 1);
            PlayerPrefs.Save();
            CheckpointListUpdater();
        }

        if (storeKitResponse.productIdentifier == "remove_all_ads")
        {
            IOSNotificationController.instance.ShowNotificationBanner("Ads removed!", string.Empty);
            PlayerPrefs.SetInt("WasAdsRemoved", 1);
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// Ownership comes from the loaded store inventory, and only positive flags are written, so a
    /// product not owned leaves an earlier flag as it was.
    /// </summary>
    public void RestorePurchases()
    {
        if (AndroidInAppPurchaseManager.instance.inventory.IsProductPurchased("unlock_checkpoints"))
        {
            PlayerPrefs.SetInt("WasCheckpointsUnlocked", 1);
        }

        if (AndroidInAppPurchaseManager.instance.inventory.IsProductPurchased("remove_ads"))
        {
            PlayerPrefs.SetInt("WasAdsRemoved", 1);
        }

        PlayerPrefs.Save();
        CheckpointListUpdater();
    }

    /// <summary>
    /// It unsubscribes itself first, so it runs once per subscription; on success it chains to
    /// product retrieval, whose callback restores purchases.
    /// </summary>
    void OnBillingConnected(CEvent e)
    {
        BillingResult result = e.data as BillingResult;

        AndroidInAppPurchaseManager.instance.removeEventListener("on_billing_setup_finished", OnBillingConnected);

        if (result.isSuccess)
        {
            AndroidInAppPurchaseManager.instance.addEventListener("on_retrieve_produc_finished", OnRetrieveProductsFinished);
            AndroidInAppPurchaseManager.instance.retrieveProducDetails();
        }
        Debug.Log("Connection Responce: " + result.response.ToString() + " " + result.message);
    }

    void OnRetrieveProductsFinished(CEvent e)
    {
        BillingResult result = e.data as BillingResult;

        // Also unsubscribes itself, then restores purchases only if retrieval succeeded.
        AndroidInAppPurchaseManager.instance.removeEventListener("on_retrieve_produc_finished", OnRetrieveProductsFinished);
        if (result.isSuccess)
        {
            RestorePurchases();
        }
    }

    private void OnWP8PurchaseFinished(CEvent e)
    {
        WP8PurchseResponce response = e.data as WP8PurchseResponce;

        if (response.IsSuccses)
        {
            if (response.productId == "unlock_checkpoints")
            {
                PlayerPrefs.SetInt("WasCheckpointsUnlocked", 1);
            }

            if (response.productId == "remove_ads")
            {
                PlayerPrefs.SetInt("WasAdsRemoved", 1);
            }
        }
    }

    /// <summary>
    /// After product details load, only durable products marked purchased set their flags, and
    /// prefs are saved once for each such product.
    /// </summary>
    private void OnWP8InitComplete()
    {
        WP8InAppPurchasesManager.instance.removeEventListener("PRODUCTS_DETAILS_LOADED", OnWP8InitComplete);
        foreach (WP8ProductTemplate pt in WP8InAppPurchasesManager.instance.products)
        {
            if (pt.Type == WP8PurchaseProductType.Durable && pt.isPurchased)
            {
                if (pt.Name == "unlock_checkpoints")
                {
                    PlayerPrefs.SetInt("WasCheckpointsUnlocked", 1);
                    CheckpointListUpdater();
                }

                if (pt.Name == "remove_ads")
                {
                    PlayerPrefs.SetInt("WasAdsRemoved", 1);
                }

                PlayerPrefs.Save();

                Debug.Log("Product " + pt.Name + " is purchased");
            }
        }
    }
    #endregion
}
