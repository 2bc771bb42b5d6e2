/*
 * Drives the in-game interface. Button handlers play a click sound and then either toggle panels
 * directly or raise one of the events below, so that game logic elsewhere reacts to play, retry,
 * continue, vehicle choice and ad requests. Actions that need the network show a spinning loading
 * indicator with a blocking mask and run the connectivity check as a coroutine. On success they
 * hide both before going on; on failure they show the no-internet popup and hide only the spinner.
 * The start-text groups fade through CanvasGroupFade, and each fade is tracked by a stored
 * enumerator so that a new fade stops the old one first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;

public class GameUIController : MonoBehaviour
{
    [Header("Gameplay UI")]
    [Space(5)]
    public CanvasGroup startTextTopPortion;
    public TextMeshProUGUI startTextTopPortionStartText;
    public TextMeshProUGUI startTextTopPortionContinueText;
    public TextMeshProUGUI startTextTopPortionLevelText;

    public CanvasGroup startTextBottomPortion;

    public Button touchToSteerButton;

    public GameObject roads;
    
    [Header("Game End UI")]
    [Space(5)]
    public GameObject endPanel;
    public Image endPanelBG;
    public Button endPanelPlayButton;
    public Button endPanelRetryButton;

    public TextMeshProUGUI bestLevelText;
    public TextMeshProUGUI coinsCollectedText;
    public TextMeshProUGUI nextLevelText;
    
    public TextMeshProUGUI winTitleLevelCompleteText;
    public Animator winTitleAnim;

    public GameObject loseTitle;

    public GameObject continuePanel;
    public Slider continueSlider;

    public GameObject mask;

    public GameObject noInternetPopup;

    public GameObject loadingSpinner;
    /// <summary>
    /// Loop condition for RotateLoadingSpinner. Clearing it is the only way the rotation coroutine
    /// ends.
    /// </summary>
    public bool spinning = false;
    
    [Header("Vehicle Selection UI")]
    [Space(5)]
    public GameObject vehicleSelectionPanel;
    public TextMeshProUGUI currentBalanceAmount;

    [Header("Settings Panel UI")]
    [Space(5)]
    public GameObject settingsPanel;
    public GameObject settingsCloseButton;
    public GameObject soundOnButton;
    public GameObject soundOffButton;
    public GameObject rateAppButton;
    public GameObject noAdButton;
    public GameObject restorePurchaseButton;

    /// <summary>
    /// Each event is invoked without a null check, so it needs a subscriber before its button is
    /// pressed, or the call throws.
    /// </summary>
    public delegate void OnPlayDelegate(bool generateCourse, bool continued, bool victory);
    public event OnPlayDelegate OnPlay;

    public delegate void OnResumeAfterContinueDelegate();
    public event OnResumeAfterContinueDelegate OnResumeAfterContinue;

    public delegate void OnContinueDelegate();
    public event OnContinueDelegate OnContinue;

    public delegate void OnNoThanksDelegate();
    public event OnNoThanksDelegate OnNoThanks;

    public delegate void OnSelectVehicleDelegate(Vehicle vehicle);
    public event OnSelectVehicleDelegate OnSelectVehicle;

    public delegate void OnCloseButtonDelegate();
    public event OnCloseButtonDelegate OnCloseButton;
   
    public delegate void OnSelectPoopDelegate();
    public event OnSelectPoopDelegate OnSelectPoop;

    public delegate void OnWatchAdDelegate();
    public event OnWatchAdDelegate OnWatchAd;
    
    /// <summary>
    /// Handles of the running fades, null when no fade runs. The Stop methods use them to halt a
    /// fade before another one starts on the same group.
    /// </summary>
    public IEnumerator startTextTopPortionIEnumerator = null;
    public IEnumerator startTextBottomPortionIEnumerator = null;
    

    public void WatchAd()
    {
        PrefabSingleton<AudioManager>.Instance.PlaySfxClip(AudioManager.SfxClip.ButtonClick);
    }
    
    public void Home()
    {
        PrefabSingleton<AudioManager>.Instance.PlaySfxClip(AudioManager.SfxClip.ButtonClick);
        SceneManager.LoadScene("home");
    }

    public void SelectPoop()
    {
        PrefabSingleton<AudioManager>.Instance.PlaySfxClip(AudioManager.SfxClip.ButtonClick);
        OnSelectPoop();
    }

    public void Play()
    {
        // The flags are generateCourse, continued and victory. Play passes victory true, while Retry
        // passes it false.
        OnPlay(true, false, true);
        PrefabSingleton<AudioManager>.Instance.PlaySfxClip(AudioManager.SfxClip.ButtonClick);
    }

    public void Settings()
    {
        // Hides the road scenery and the end panel behind the settings panel. SettingsClose turns
        // the end panel back on whatever its state was before.
        settingsPanel.SetActive(true);
        roads.SetActive(false);
        endPanel.SetActive(false);
        PrefabSingleton<AudioManager>.Instance.PlaySfxClip(AudioManager.SfxClip.ButtonClick);
    }

    public void SettingsClose()
    {
        settingsPanel.SetActive(false);
        roads.SetActive(true);
        endPanel.SetActive(true);
        PrefabSingleton<AudioManager>.Instance.PlaySfxClip(AudioManager.SfxClip.ButtonClick);
    }

    public void SoundOn()
    {
        // The stored value is always 1 or 0. Home.LoadPlayerPrefs reads it on the next home load
        // to restore the volume and which sound button is visible.
        PlayerPrefs.SetFloat("sound", 1);
        PrefabSingleton<AudioManager>.Instance.SetSfxVolume(1);
        PrefabSingleton<AudioManager>.Instance.SetMusicVolume(1);

        soundOffButton.SetActive(false);
        soundOnButton.SetActive(true);     
        PrefabSingleton<AudioManager>.Instance.PlaySfxClip(AudioManager.SfxClip.ButtonClick);
    }

    public void SoundOff()
    {
        PlayerPrefs.SetFloat("sound", 0);
        PrefabSingleton<AudioManager>.Instance.SetSfxVolume(0);
        PrefabSingleton<AudioManager>.Instance.SetMusicVolume(0);

        soundOnButton.SetActive(false);
        soundOffButton.SetActive(true);
        PrefabSingleton<AudioManager>.Instance.PlaySfxClip(AudioManager.SfxClip.ButtonClick);
    }

    public void RateApp()
    {
        PrefabSingleton<UtilityManager>.Instance.RateApp();
        PrefabSingleton<AudioManager>.Instance.PlaySfxClip(AudioManager.SfxClip.ButtonClick);
    }

    public void Share()
    {
        PrefabSingleton<UtilityManager>.Instance.ShareScreenshot();
        PrefabSingleton<AudioManager>.Instance.PlaySfxClip(AudioManager.SfxClip.ButtonClick);
    }

    public void Leaderboard()
    {
        PrefabSingleton<AudioManager>.Instance.PlaySfxClip(AudioManager.SfxClip.ButtonClick);
    }

    public void Continue()
    {
        // OnContinue is raised before the connectivity result is known, so its subscribers run
        // whether or not the ad is shown.
        ShowLoadingSpinner();
        OnContinue();
        // If the check succeeds, ShowContinueAd runs. If it fails, ShowNoInternetPopup runs and
        // the mask stays up.
        StartCoroutine(
            PrefabSingleton<UtilityManager>.Instance.CheckInternetAvailability(ShowContinueAd,
                ShowNoInternetPopup));
        PrefabSingleton<AudioManager>.Instance.PlaySfxClip(AudioManager.SfxClip.ButtonClick);
    }

    private void ShowContinueAd()
    {
        HideLoadingSpinnerAndMask();
        // Only when the interstitial callback fires does OnResumeAfterContinue tell the game to
        // resume.
        PrefabSingleton<AdManager>.Instance.FetchInterstitialAd(ResumeGameAfterAd);
    }

    private void ResumeGameAfterAd()
    {
        OnResumeAfterContinue();
    }

    public void SetMask(bool enabled)
    {
        mask.SetActive(enabled);
    }
    
    /// <summary>
    /// Each call starts another rotation coroutine. All of them stop on the frame after spinning is
    /// cleared.
    /// </summary>
    public void ShowLoadingSpinner()
    {
        spinning = true;
        loadingSpinner.SetActive(true);
        SetMask(true);
        StartCoroutine(RotateLoadingSpinner());
    }

    /// <summary>
    /// Leaves the mask active, so input stays blocked behind whatever is shown next, such as the
    /// no-internet popup.
    /// </summary>
    public void HideLoadingSpinner()
    {
        spinning = false;
        loadingSpinner.SetActive(false);
    }

    public void HideLoadingSpinnerAndMask()
    {
        spinning = false;
        loadingSpinner.SetActive(false);
        SetMask(false);
    }

    private IEnumerator RotateLoadingSpinner()
    {
        var cycleTime = 1f;
        var tracker = 0f;
        while (spinning)
        {
            tracker += Time.deltaTime;
            // C# % keeps the sign of the dividend, so timeFactor runs from 0 down toward -1 and
            // then wraps. At tracker 1.25 it is -0.25, which gives a -90 degree z angle: one
            // clockwise turn per cycleTime second.
            var timeFactor = (tracker * -1 / cycleTime) % 1;
            loadingSpinner.transform.rotation = Quaternion.Euler(new Vector3(0, 0, timeFactor * 360));

            yield return null;
        }
        yield return null;
    }

    public void NoThanks()
    {
        OnNoThanks();
        PrefabSingleton<AudioManager>.Instance.PlaySfxClip(AudioManager.SfxClip.ButtonClick);
    }

    public void Retry()
    {
        OnPlay(true, false, false);
        PrefabSingleton<AudioManager>.Instance.PlaySfxClip(AudioManager.SfxClip.ButtonClick);
    }

    public void SelectVehicleButton()
    {
        var currentSelectedButton = EventSystem.current.currentSelectedGameObject;
        // Each vehicle button must sit directly under an object that carries a Vehicle component,
        // because the vehicle is read from the selected button's parent.
        var vehicle = currentSelectedButton.transform.parent.GetComponent<Vehicle>();
        OnSelectVehicle(vehicle);
        PrefabSingleton<AudioManager>.Instance.PlaySfxClip(AudioManager.SfxClip.ButtonClick);
    }

    public void WatchAdForVehicleButton()
    {
        PrefabSingleton<AudioManager>.Instance.PlaySfxClip(AudioManager.SfxClip.ButtonClick);
    }

    public void WatchAdForCoinsButton()
    {
        ShowLoadingSpinner();
        StartCoroutine(
            PrefabSingleton<UtilityManager>.Instance.CheckInternetAvailability(OnWatchAdAction,
                ShowNoInternetPopup));
        PrefabSingleton<AudioManager>.Instance.PlaySfxClip(AudioManager.SfxClip.ButtonClick);
    }

    /// <summary>
    /// Failure callback of both connectivity checks. It hides the spinner but keeps the mask.
    /// </summary>
    private void ShowNoInternetPopup()
    {
        noInternetPopup.SetActive(true);
        HideLoadingSpinner();
    }

    private void OnWatchAdAction()
    {
        HideLoadingSpinnerAndMask();
        OnWatchAd();
    }

    public void ExitApplication()
    {
        Application.Quit();
    }

    public void CloseButton()
    {
        OnCloseButton();
        PrefabSingleton<AudioManager>.Instance.PlaySfxClip(AudioManager.SfxClip.ButtonClick);
    }

    public void FadeInstructionsOnTap()
    {
        // Disabling the button means the fade runs only on the first tap. The bottom text fades to
        // transparent over half a second with no delay.
        touchToSteerButton.interactable = false;
        StartTextBottomPortionCoroutine(0f, 0.5f, 0f);
    }

    public void StartTextTopPortionCoroutine(float endOpacity, float fadeTime, float timeBeforeFade)
    {
        // Stopping any running fade first keeps two coroutines from writing the same group's
        // alpha.
        StopTextTopPortionCoroutine();
        startTextTopPortionIEnumerator = CanvasGroupFade(startTextTopPortion, endOpacity, fadeTime, timeBeforeFade,
            StopTextTopPortionCoroutine);
        StartCoroutine(startTextTopPortionIEnumerator);
    }

    public void StartTextBottomPortionCoroutine(float endOpacity, float fadeTime, float timeBeforeFade)
    {
        StopTextBottomPortionCoroutine();
        startTextBottomPortionIEnumerator = CanvasGroupFade(startTextBottomPortion, endOpacity, fadeTime, timeBeforeFade,
            StopTextBottomPortionCoroutine);
        StartCoroutine(startTextBottomPortionIEnumerator);
    }

    public void StopTextTopPortionCoroutine()
    {
        // The null check makes repeated calls harmless. Setting the field to null marks that no
        // fade is running.
        if (startTextTopPortionIEnumerator != null) 
        {   
            StopCoroutine(startTextTopPortionIEnumerator);
            startTextTopPortionIEnumerator = null;
        }
    }

    public void StopTextBottomPortionCoroutine()
    {
        if (startTextBottomPortionIEnumerator != null)
        {   
            StopCoroutine(startTextBottomPortionIEnumerator);
            startTextBottomPortionIEnumerator = null;
        }
    }

    public IEnumerator CanvasGroupFade(CanvasGroup group, float endOpacity, float fadeTime, float timeBeforeFade, Action callback)
    {   
        // Forcing alpha to 1 means every fade starts fully opaque, whatever the group showed
        // before.
        group.alpha = 1;
        var counter = 0f;
        var startOpacity = group.alpha;
        group.gameObject.SetActive(true);
        yield return new WaitForSeconds(timeBeforeFade);
        
        while (counter < fadeTime)
        {
            counter += Time.deltaTime;
            // Example with fadeTime 0.5 and endOpacity 0: at counter 0.25, lerpRate is 0.5 and
            // SmoothStep gives alpha 0.5, easing near both ends. A fadeTime of 0 skips the loop
            // and hides the group at once.
            var lerpRate = Mathf.Clamp01(counter / fadeTime);
            float alpha = Mathf.SmoothStep(startOpacity, endOpacity, lerpRate);
                        
            group.alpha = alpha;
            yield return null;
        }

        // The group ends inactive with alpha reset to 1, so its next activation shows fully. The
        // callback then clears the stored handle.
        group.gameObject.SetActive(false);
        group.alpha = 1;
        callback();
    }
}
