/*
 * Prepares the home scene when it awakes: it restores the saved sound setting, cycles the
 * background gradient and shows the best level. When PoopDriverConfigs.onAppLoaded is set, it also
 * starts music and, after a connectivity check, runs setup whose ad initialization callback
 * finally hides the spinner. Otherwise the spinner and mask are hidden at once.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class Home : MonoBehaviour
{
    public BGGradient bgGradient;
    
    public HomeUIController uiController;

    private void Awake()
    {
        uiController.ShowLoadingSpinner();
        InitializeHome();
    }

    void Start()
    {
    }

    private void ShowNoInternetPopup()
    {
        uiController.noInternetPopup.SetActive(true);
        uiController.HideLoadingSpinner();
    }

    private void LoadData()
    {
        PrefabSingleton<DailyRewardManager>.Instance.InitializeDailyRewards(0);

        // A diagonal above 7.5 inches marks the device as a tablet. This method sets the flag but
        // never clears it.
        if (PrefabSingleton<UtilityManager>.Instance.GetDeviceDiagonalSizeInInches() > 7.5)
        {
            PoopDriverConfigs.isTablet = true;
        }

        PrefabSingleton<UtilityManager>.Instance.CheckPlatform();
        PrefabSingleton<AdManager>.Instance.InitializeMoPubSDK(OnMoPubInitialized);
        Application.targetFrameRate = 60;
        
        // Clearing the flag sends later home loads down the else branch of InitializeHome. This
        // happens only after the connectivity check succeeds, because LoadData is its success
        // callback.
        PoopDriverConfigs.onAppLoaded = false;
    }

    private void OnMoPubInitialized()
    {
        // Counts how many times this callback has run. From the third run onward (stored 2
        // becoming 3) the initial-ad flag is set.
        var timesLoaded = PlayerPrefs.GetInt("timesLoaded", 0);
        PlayerPrefs.SetInt("timesLoaded", ++timesLoaded);
                
        if (timesLoaded >= 3)
        {
            PrefabSingleton<AdManager>.Instance.showInitialAd = true;
        }
                        
        // The spinner and mask stay up until the interstitial request reports back.
        PrefabSingleton<AdManager>.Instance.RequestInterstitialAd(uiController.HideLoadingSpinnerAndMask);
    }

    private void InitializeHome()
    {      
        LoadPlayerPrefs();
        bgGradient.CycleGradient();
        uiController.DisplayBestLevel();

        if (PoopDriverConfigs.onAppLoaded)
        {
            PrefabSingleton<AudioManager>.Instance.PlayMusicClip(AudioManager.MusicClip.BGMusic);
            
            StartCoroutine(
                PrefabSingleton<UtilityManager>.Instance.CheckInternetAvailability(LoadData,
                    ShowNoInternetPopup));
        }
        else
        {
            uiController.HideLoadingSpinnerAndMask();
        }
    }
    
    private void LoadPlayerPrefs()
    {
        float soundState =  PlayerPrefs.GetFloat("sound", 1);
        PrefabSingleton<AudioManager>.Instance.SetSfxVolume(soundState);
        PrefabSingleton<AudioManager>.Instance.SetMusicVolume(soundState);

        // Comparing exactly with 0 works because the sound setters store only 0 or 1. A missing
        // key defaults to 1, meaning sound on.
        if (soundState == 0)
        {
            uiController.soundOnButton.SetActive(false);
            uiController.soundOffButton.SetActive(true);
        }
        else
        {
            uiController.soundOffButton.SetActive(false);
            uiController.soundOnButton.SetActive(true);
        }
    }
}
