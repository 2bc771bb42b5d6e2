/*
 * Handles the home screen's buttons. Settings and reset popups toggle panels, the sound buttons
 * save the setting and swap which of the two buttons is visible, and tap-to-start loads the game
 * scene. The best level shown is derived from the saved currentLevel. The spinning flag keeps the
 * loading spinner's rotation coroutine alive, and the two hide methods differ only in whether they
 * also drop the mask.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;

public class HomeUIController : MonoBehaviour
{
    public GameObject backgroundRoad;
    public GameObject title;
    public GameObject controlTypeButton;
    public Button controlTypeSpinButton;
    public Button controlTypeTapButton;
    public GameObject homeButtons;
    public GameObject settingsPanel;
    public GameObject resetButton;
    public GameObject soundOnButton;
    public GameObject soundOffButton;
    public Button tapToStartButton;
    public TextMeshProUGUI bestLevelText;
    public GameObject resetPopup;
    public GameObject noInternetPopup;
    public GameObject mask;
    public GameObject loadingSpinner;
    public bool spinning = false;
    
    public void Close()
    {
        settingsPanel.SetActive(false);
        backgroundRoad.SetActive(true);
        title.SetActive(true);
        homeButtons.SetActive(true);
        tapToStartButton.gameObject.SetActive(true);

        // The best-level text is not re-shown directly here. DisplayBestLevel decides, so the text
        // stays hidden after a reset.
        DisplayBestLevel();
        PrefabSingleton<AudioManager>.Instance.PlaySfxClip(AudioManager.SfxClip.ButtonClick);
    }

    public void Settings()
    {
        settingsPanel.SetActive(true);
        backgroundRoad.SetActive(false);
        title.SetActive(false);
        homeButtons.SetActive(false);
        tapToStartButton.gameObject.SetActive(false);
        // Hidden together with the home elements so it does not overlap the settings panel.
        bestLevelText.gameObject.SetActive(false);

        PrefabSingleton<AudioManager>.Instance.PlaySfxClip(AudioManager.SfxClip.ButtonClick);
    }

    public void SoundOn()
    {
        // The same key that Home.LoadPlayerPrefs reads. Only 1 or 0 is ever written here.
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

    public void NoAd()
    {
        PrefabSingleton<AudioManager>.Instance.PlaySfxClip(AudioManager.SfxClip.ButtonClick);
    }

    public void RestorePurchase()
    {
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

    public void TapToStart()
    {
        SceneManager.LoadScene("game");
    }

    public void Reset()
    {
        // Setting the next level to 1 makes the derived best level 0, so the text hides the next
        // time DisplayBestLevel runs.
        PlayerPrefs.SetInt("currentLevel", 1);
        CloseResetPopup();        
        PrefabSingleton<AudioManager>.Instance.PlaySfxClip(AudioManager.SfxClip.ButtonClick);
    }

    public void ClaimDailyReward()
    {
        PrefabSingleton<DailyRewardManager>.Instance.ClaimReward();
        PrefabSingleton<AudioManager>.Instance.PlaySfxClip(AudioManager.SfxClip.ButtonClick);
    }

    public void ShowResetPopup()
    {
        resetPopup.SetActive(true);
        PrefabSingleton<AudioManager>.Instance.PlaySfxClip(AudioManager.SfxClip.ButtonClick);
    }

    public void CloseResetPopup()
    {
        resetPopup.SetActive(false);
        PrefabSingleton<AudioManager>.Instance.PlaySfxClip(AudioManager.SfxClip.ButtonClick);
    }

    public void DisplayBestLevel()
    {
        // currentLevel holds the level to play next, so the best level is one less. Example:
        // stored 5 shows "BEST LEVEL" over 4. Stored 2 gives a best of 1 and hides the text, as
        // does a missing key, which defaults to 1.
        var currentLevel = PlayerPrefs.GetInt("currentLevel", 1);
        
        if (currentLevel - 1 <= 1)
        {
            bestLevelText.gameObject.SetActive(false);
        }
        else
        {
            bestLevelText.text = $"BEST LEVEL\n{currentLevel - 1}";
            bestLevelText.gameObject.SetActive(true);
        }
    }
    
    public void EnableMask()
    {
        mask.SetActive(true);
    }

    public void DisableMask()
    {
        mask.SetActive(false);
    }

    public void ExitApplication()
    {
        Application.Quit();
    }

    /// <summary>
    /// Each call starts another rotation coroutine, and each one ends once spinning is false.
    /// </summary>
    public void ShowLoadingSpinner()
    {
        spinning = true;
        loadingSpinner.SetActive(true);
        EnableMask();
        StartCoroutine(RotateLoadingSpinner());
    }

    public void HideLoadingSpinner()
    {
        // Leaves the mask active, so the no-internet popup that Home shows stays the only
        // reachable control.
        spinning = false;
        loadingSpinner.SetActive(false);
    }

    public void HideLoadingSpinnerAndMask()
    {
        spinning = false;
        loadingSpinner.SetActive(false);
        DisableMask();
    }

    private IEnumerator RotateLoadingSpinner()
    {
        var cycleTime = 1f;
        var tracker = 0f;
        while (spinning)
        {
            tracker += Time.deltaTime;
            // The negative remainder drives the angle from 0 toward -360 each second. For example,
            // tracker 0.5 gives -0.5, a -180 degree turn.
            var timeFactor = (tracker * -1 / cycleTime) % 1;
            loadingSpinner.transform.rotation = Quaternion.Euler(new Vector3(0, 0, timeFactor * 360));

            yield return null;
        }
        yield return null;
    }
}
