/*
 * Runs the game's screen flow. It fades out a start logo, then shows a first-run tutorial, resumes
 * a saved game or slides in the start screens, and checks for a once-a-day reward window. The
 * integer openWindow records which screen is in front: other code sets it through OpenWindowSet,
 * Update uses it to send the Escape key to the matching close button, and OnApplicationPause uses
 * it to decide whether to keep a save. The class also runs the game-over window with a timed
 * revive offer, a one-time rate prompt, sound muting stored in ObscuredPrefs, and time-scale
 * control for pause and double speed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;
#pragma warning disable 0414

public class UIManager : MonoBehaviour
{

    public GameObject startLogo;
    public Image logoImage;
    /// <summary>
    /// Subtracted from the logo colour on each fade step: 25 steps of 0.04 alpha take a fully
    /// opaque logo to zero alpha, and the RGB channels stay unchanged.
    /// </summary>
    private Color alpaControl = new Color(0, 0, 0, 0.04f);

    public GameManager _gameManager;

    /// <summary>
    /// Screen code from 0 to 13; any other value makes Escape do nothing, and only 1 and 2 count as
    /// in-game for OnApplicationPause.
    /// </summary>
    public int openWindow;

    public GAui[] startGaui;

    public GAui gameOverWindowGaui;
    public GameObject reviveButton;
    public Image reviveGauge;
    private float reviveGaugeFloat;
    private WaitForSeconds reviveGaugeDelay = new WaitForSeconds(0.08f);
    private WaitForSeconds reviveGaugeStartDelay = new WaitForSeconds(0.8f);

    public GameObject[] blackImage;

    public GameObject quitWindow;

    public GameObject freeContent;
    public Button pauseButton;
    public Button pauseWindowCloseButton;
    public Button gameOverHomeButton;
    public Button quitBackButton;
    public Button stageWindowBackButton;
    public Button optionBackButton;
    public Button clearHomeButton;
    public Button[] shopBackButton;
    public Button tutorialBackButton;
    public Button rateBackButton;
    public Button dailyRewardBackButton;
    public Button languageBackButton;
    public Button stageTutorialBackButton;

    public Camera _camera;
    public CanvasScaler[] _canvasScaler;
    public Image[] backMask;

    public GAui shopWindow;
    public GAui firstTutorialGaui;

    private int dailyRewardWindowBackNum;

    public GAui dailyRewardWindow;
    private string todayDate;

    public GameObject endlessBox;
    public GameObject stageBox;

    private bool gpgsOnOff;
    public GAui gpgsIconGaui;

    private int rateCount;
    public GAui rateWindow;
    private int rateBackOpenWindowNum;

    private int soundOn;
    public GameObject soundBox;
    public AudioSource toggleAudio;
    public GameObject[] soundOnOff;

    private string iosVersion;

    void Start()
    {
        StartCoroutine("FadeIn");

        OptionSet();
        
        // This branch only applies to screens taller than 16:9. For example, 1080x2340 gives a
        // ratio of 2.1667. Canvases then match width, the orthographic size becomes 2.1667*90/32 ≈
        // 6.09, and both masks grow by (2.1667-1.78)*0.1 ≈ 0.039, to about 0.169 and 0.244.
        // Screens at 16:9 or wider keep the values set in the scene.
        float fWidth = Screen.width;
        float fHeight = Screen.height;
        float fRatio = fHeight / fWidth;

        if (fRatio > 1.7778f)
        {
            for(int i=0; i<_canvasScaler.Length; i++)
            {
                _canvasScaler[i].matchWidthOrHeight = 0f;
            }

            _camera.orthographicSize = (fRatio) * 90 / 32;
            backMask[0].fillAmount = 0.13f + ((fRatio - 1.78f) *0.1f);
            backMask[1].fillAmount = 0.205f + ((fRatio - 1.78f) * 0.1f);
        }
    }

    void Update()
    {
        // Escape invokes the front screen's close button through onClick, so backing out runs the
        // same listeners as tapping that button.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (openWindow == 0)
            {
                openWindow = 4;
                quitWindow.SetActive(true);
                _gameManager.ClickSoundPlay();
            }

            else if (openWindow == 1)
            {
                pauseButton.onClick.Invoke();
            }

            else if (openWindow == 2)
            {
                pauseWindowCloseButton.onClick.Invoke();
            }

            else if (openWindow == 3)
            {
                gameOverHomeButton.onClick.Invoke();
            }

            else if (openWindow == 4)
            {
                quitBackButton.onClick.Invoke();
            }

            else if (openWindow == 5)
            {
                stageWindowBackButton.onClick.Invoke();
            }

            else if (openWindow == 6)
            {
                optionBackButton.onClick.Invoke();
            }

            else if (openWindow == 7)
            {
                clearHomeButton.onClick.Invoke();
            }

            else if (openWindow == 8)
            {
                // The shop has three back buttons depending on where it was opened: 0 while
                // freeContent is visible, 2 while the game-over window is up, otherwise 1. This
                // matches the buttons IngameShopOpen leaves active.
                if (freeContent.activeSelf)
                {
                    shopBackButton[0].onClick.Invoke();
                }

                else if (gameOverWindowGaui.gameObject.activeSelf)
                {
                    shopBackButton[2].onClick.Invoke();
                }

                else
                {
                    shopBackButton[1].onClick.Invoke();
                }
            }

            else if (openWindow == 9)
            {
                tutorialBackButton.onClick.Invoke();
            }

            else if (openWindow == 10)
            {
                rateBackButton.onClick.Invoke();
            }

            else if (openWindow == 11)
            {
                dailyRewardBackButton.onClick.Invoke();
            }

            else if (openWindow == 12)
            {
                languageBackButton.onClick.Invoke();
            }

            else if (openWindow == 13)
            {
                stageTutorialBackButton.onClick.Invoke();
            }
        }
    }

    public void OpenWindowSet(int num)
    {
        openWindow = num;
    }

    /// <summary>
    /// Opening the shop during play hides freeContent, so Escape later picks back button 2 or 1,
    /// whichever this method left active.
    /// </summary>
    public void IngameShopOpen()
    {
        blackImage[1].SetActive(true);

        openWindow = 8;

        shopWindow.gameObject.SetActive(true);
        shopWindow.MoveIn();

        freeContent.SetActive(false);

        if (gameOverWindowGaui.gameObject.activeSelf)
        {
            shopBackButton[0].gameObject.SetActive(false);
            shopBackButton[1].gameObject.SetActive(false);
            shopBackButton[2].gameObject.SetActive(true);
        }
        else
        {
            shopBackButton[0].gameObject.SetActive(false);
            shopBackButton[1].gameObject.SetActive(true);
            shopBackButton[2].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// The wait uses real time, so the overlay still hides while Time.timeScale is 0 during a
    /// pause.
    /// </summary>
    public void BlackOut(int num)
    {
        StartCoroutine(BlackOutCoroutine(num));
    }
    IEnumerator BlackOutCoroutine(int num)
    {
        yield return new WaitForSecondsRealtime(0.4f);
        blackImage[num].SetActive(false);
    }

    /// <summary>
    /// Runs once from Start: it shows the logo, starts the fade and Google Play activation in the
    /// same frame, and then ends.
    /// </summary>
    IEnumerator FadeIn()
    {
        startLogo.SetActive(true);

        FadeOut();
        _gameManager._googlePlayManager.StartGooglePlayActivate();

        yield return null;
    }

    public void FadeOut()
    {
        StartCoroutine("FadeOutCoroutine");
    }

    /// <summary>
    /// Fades over 25 steps of at least 0.01 seconds of scaled time each, then waits a further 0.1
    /// seconds before hiding the logo.
    /// </summary>
    IEnumerator FadeOutCoroutine()
    {
        WaitForSeconds delay = new WaitForSeconds(0.01f);
        for (int i = 0; i < 25; i++)
        {
            logoImage.color = logoImage.color - alpaControl;
            yield return delay;
        }

        GC.Collect();

        yield return new WaitForSeconds(0.1f);

        logoImage.gameObject.SetActive(false);
        startLogo.SetActive(false);

        // The flag is set before the tutorial opens, so it is shown only on the first launch. That
        // path also skips the daily reward check.
        if (!ObscuredPrefs.GetBool("FirstTutorial"))
        {
            ObscuredPrefs.SetBool("FirstTutorial", true);

            for (int i = 0; i < startGaui.Length; i++)
            {
                startGaui[i].gameObject.SetActive(true);
            }

            firstTutorialGaui.gameObject.SetActive(true);
            firstTutorialGaui.MoveIn();
        }

        else
        {
            // When a save flag was left by OnApplicationPause, the game reloads straight into play
            // (openWindow 1), and the start screens are activated without MoveIn.
            if (ObscuredPrefs.GetBool("SAVE"))
            {
                for (int i = 0; i < startGaui.Length; i++)
                {
                    startGaui[i].gameObject.SetActive(true);
                }

                _gameManager.LoadGame();
                openWindow = 1;
            }

            else
            {
                for (int i = 0; i < startGaui.Length; i++)
                {
                    startGaui[i].gameObject.SetActive(true);
                    startGaui[i].MoveIn();
                }
                openWindow = 0;
            }


            DailyRewardWindowOpen();
        }

        // Ads are readied on every path once the logo is gone.
        _gameManager._adsManager.Ready();
    }

    /// <summary>
    /// Today's yyyyMMdd date is stored before the window opens, so it shows at most once per
    /// calendar day. The current openWindow is saved so DailyRewardWindowBack can restore it.
    /// </summary>
    public void DailyRewardWindowOpen()  //데일리보상
    {
        todayDate = ObscuredPrefs.GetString("TODAY_DATE");

        if (todayDate != System.DateTime.Now.ToString("yyyyMMdd"))
        {
            ObscuredPrefs.SetString("TODAY_DATE", System.DateTime.Now.ToString("yyyyMMdd"));

            dailyRewardWindowBackNum = openWindow;

            dailyRewardWindow.gameObject.SetActive(true);
            dailyRewardWindow.MoveIn();

            openWindow = 11;
        }
    }

    public void DailyRewardWindowBack()
    {
        openWindow = dailyRewardWindowBackNum;
    }

    public void GameOver()
    {
        // Reward stars on the game-over window appear only after 5 or more started games.
        if (_gameManager.startGameCount >= 5)
        {
            _gameManager.gameOverRewardStarbox[0].SetActive(true);
            _gameManager.gameOverRewardStarbox[1].SetActive(true);
        }


        openWindow = 3;
        _gameManager.GameOverSoundPlay();

        // Mode 0 offers a revive only while revive is 0; other modes offer one while revive is
        // below 3.
        if (_gameManager.gameMode == 0)
        {
            _gameManager.BestScoreSet();
            endlessBox.SetActive(true);
            stageBox.SetActive(false);
            ObscuredPrefs.SetBool("ENDLESS_SAVE", false);
            ObscuredPrefs.SetBool("BOUNCE_ON", false);
            _gameManager._googlePlayManager.HighScoreReport(_gameManager.score - 123);
            _gameManager._googlePlayManager.EndelssAchievementSet(_gameManager.score - 123);
            if(_gameManager.revive == 0)
            {
                reviveButton.SetActive(true);
                StartCoroutine("ReviveGaugeDown");
            }
            else
            {
                reviveButton.SetActive(false);
            }
        }
        else
        {
            endlessBox.SetActive(false);
            stageBox.SetActive(true);
            if (_gameManager.revive < 3)
            {
                reviveButton.SetActive(true);
                StartCoroutine("ReviveGaugeDown");
            }
            else
            {
                reviveButton.SetActive(false);
            }
        }

        gameOverWindowGaui.gameObject.SetActive(true);
        gameOverWindowGaui.MoveIn();

        blackImage[0].SetActive(true);
    }

    /// <summary>
    /// The gauge starts full and waits 0.8 seconds. It then drops 0.02 fifty times at 0.08-second
    /// intervals, about 4 seconds, before hiding the revive button, so the offer lasts about 4.8
    /// seconds of scaled time.
    /// </summary>
    IEnumerator ReviveGaugeDown()
    {
        reviveGaugeFloat = 1f;
        reviveGauge.fillAmount = reviveGaugeFloat;

        yield return reviveGaugeStartDelay;

        for (int i = 0; i < 50; i++)
        {
            reviveGaugeFloat -= 0.02f;
            reviveGauge.fillAmount = reviveGaugeFloat;
            yield return reviveGaugeDelay;
        }

        reviveButton.SetActive(false);
    }

    /// <summary>
    /// gpgsOnOff starts false, so the first call shows the icon; showing activates the object
    /// before MoveIn, while hiding only calls MoveOut.
    /// </summary>
    public void GPGSOnOff()
    {
        if (gpgsOnOff)
        {
            gpgsOnOff = false;
            gpgsIconGaui.MoveOut();
        }

        else
        {
            gpgsOnOff = true;
            gpgsIconGaui.gameObject.SetActive(true);
            gpgsIconGaui.MoveIn();
        }
    }

    /// <summary>
    /// The counter persists across launches and rises on every call, so the prompt opens only on
    /// the fourth call ever. It freezes time and remembers the previous screen for RateWindowBack.
    /// </summary>
    public void RateWindowOpen()
    {
        rateCount = ObscuredPrefs.GetInt("RATE_COUNT");
        rateCount++;
        ObscuredPrefs.SetInt("RATE_COUNT", rateCount);

        if (rateCount == 4)
        {
            Time.timeScale = 0f;
            rateWindow.gameObject.SetActive(true);
            rateWindow.MoveIn();
            rateBackOpenWindowNum = openWindow;
            openWindow = 10;
        }
    }

    public void RateWindowBack()
    {
        Time.timeScale = 1f;
        openWindow = rateBackOpenWindowNum;
    }

    /// <summary>
    /// When the app is backgrounded during play or the pause screen, a save is flagged only in mode
    /// 0. From play, the pause button is also clicked, so the game is paused on return.
    /// Backgrounding from any other screen clears the flag that FadeOutCoroutine reads on the next
    /// launch.
    /// </summary>
    void OnApplicationPause(bool state)
    {
        if (state)
        {
            if (openWindow == 1 || openWindow == 2)
            {

                if (_gameManager.gameMode == 0)
                {
                    ObscuredPrefs.SetBool("SAVE", true);
                }
                else
                {
                    ObscuredPrefs.SetBool("SAVE", false);
                }

                if (openWindow == 1)
                {
                    pauseButton.onClick.Invoke();
                }
            }

            else
            {
                ObscuredPrefs.SetBool("SAVE", false);
            }

        }
    }

    public void Pause()
    {
        Time.timeScale = 0f;
    }
    /// <summary>
    /// Restores speed after a pause: 2 while the x2 indicator object is active, otherwise 1.
    /// </summary>
    public void TimeScaleReset()
    {
        if (!_gameManager.x2Image.activeSelf)
        {
            Time.timeScale = 1f;
        }

        else
        {
            Time.timeScale = 2f;
        }
    }

    /// <summary>
    /// SOUND_ON defaults to 1 (on). Each call flips it and reapplies the state through OptionSet,
    /// and toggleAudio plays only when switching sound back on.
    /// </summary>
    public void SoundOnOff()
    {
        if (ObscuredPrefs.GetInt("SOUND_ON", 1) == 1)
        {
            ObscuredPrefs.SetInt("SOUND_ON", 0);
            OptionSet();
        }

        else
        {
            ObscuredPrefs.SetInt("SOUND_ON", 1);
            OptionSet();
            toggleAudio.Play();
        }
    }

    /// <summary>
    /// Called from Start, so the saved setting applies at launch. Objects 0 and 2 show the on state
    /// and 1 and 3 the off state, and both GameManager audio sources are muted or unmuted to match.
    /// </summary>
    private void OptionSet()
    {
        soundOn = ObscuredPrefs.GetInt("SOUND_ON", 1);
        if (soundOn == 1)
        {
            soundOnOff[0].SetActive(true);
            soundOnOff[1].SetActive(false);
            soundOnOff[2].SetActive(true);
            soundOnOff[3].SetActive(false);
            _gameManager._audioSource.mute = false;
            _gameManager.BlockAudioSource.mute = false;
            soundBox.SetActive(true);
        }
        else
        {
            soundOnOff[0].SetActive(false);
            soundOnOff[1].SetActive(true);
            soundOnOff[2].SetActive(false);
            soundOnOff[3].SetActive(true);
            _gameManager._audioSource.mute = true;
            _gameManager.BlockAudioSource.mute = true;
            soundBox.SetActive(false);
        }
    }

    public void ReviewURLOpen()
    {
        // Opens the store page for this app's own identifier.
        Application.OpenURL("market://details?id=" + Application.identifier);
    }

    public void SendEmail()
    {
        Application.OpenURL("mailto:support@studio.example");
    }

    public void OpenWeibo()
    {
        Application.OpenURL("https://weibo.com/PAGE_ID");
    }

    public void OpenFaceBook()
    {
        Application.OpenURL("https://www.facebook.com/PAGE_ID");
    }

    public void OpenVelroRen()
    {
        Application.OpenURL("https://play.google.com/store/apps/dev?id=DEVELOPER_ID");
    }

    public void OpenPurchaseCancelRule()
    {
        Application.OpenURL("http://www.publisher.example/refundkr.html");
    }

    public void QuitGame()
    {
        Application.Quit();
    }
}
