/*
 * Device and platform helpers kept in one instance: setting the platform flag, reading the iOS
 * version, computing the screen diagonal, checking connectivity, sharing a screenshot through a
 * native Android intent and opening the store review page. Results are written to static
 * PoopDriverConfigs fields or passed to callbacks.
 */
using System;
using System.Collections;
using System.IO;
using Prime31;
using UnityEngine;
using UnityEngine.Networking;
 
public class UtilityManager: PrefabSingleton<UtilityManager> {
	private void OnEnable() {
	}
	
	private void OnDisable() {
	}
	
	public void CheckPlatform(){
		// The platform is always set to Android, whatever the device is.
		PoopDriverConfigs.platform = PoopDriverConfigs.Platform.Android;
	}
	
	private void CheckiOSVersion() {
		string operatingSystem = SystemInfo.operatingSystem;
		if(operatingSystem.Contains("iOS")) {
			// Example: "iOS 10.3.1" becomes "10.3.1", which splits into 10 and 3, so the
			// 10.3-or-above flag is set.
			PoopDriverConfigs.iOSVersion = SystemInfo.operatingSystem.Replace("iOS", string.Empty).Trim();
			string[] versions = PoopDriverConfigs.iOSVersion.Split('.');
			int mainVersion = int.Parse(versions[0]);
			int subVersion = int.Parse(versions[1]);
			if(mainVersion > 10 || (mainVersion == 10 && subVersion >= 3)) {
				PoopDriverConfigs.versionIsOrAbove10Dot3 = true;
			}
		}
	}
	
	// Calculate based on formula :
	// d^2 = (width/dpi)^2 + (height/dpi)^2
	// source: http://stackoverflow.com/questions/6982776/calculating-the-diagonal-of-an-android-device
	public float GetDeviceDiagonalSizeInInches() {
		
		// Screen.width is an int, and dividing by the float dpi gives inches. Example: 1080 x 1920
		// at 440 dpi gives 2.45 and 4.36 inches, a diagonal of about 5.0.
		float screenWidth = Screen.width/Screen.dpi;
		float screenHeight = Screen.height/Screen.dpi;
		float diagonalInches = Mathf.Sqrt(Mathf.Pow(screenWidth, 2) + Mathf.Pow(screenHeight, 2));
		
		return diagonalInches;
	}
	
	/// <summary>
	/// This coroutine must be started with StartCoroutine; a request gets up to 10 seconds, and
	/// exactly one of the two callbacks runs before the request is disposed.
	/// </summary>
	public IEnumerator CheckInternetAvailability(Action onSucceed, Action onFail) {
		using(UnityWebRequest www = UnityWebRequest.Get(PoopDriverConfigs.internetCheckUrl)) {
			www.timeout = 10;
			yield return www.SendWebRequest();
			if (www.isNetworkError || www.isHttpError) {
				onFail();
			}
			else {
				onSucceed();
			}
		}
	}
	
	public void ShareScreenshot() {
		StartCoroutine(AndroidSaveScreenshot((path) => { AndroidScreenshotCallback(path); }));
	}
	
	private IEnumerator AndroidSaveScreenshot(Action<string> callback) {
		// Waiting for the end of the frame lets ReadPixels capture the fully rendered frame.
		yield return new WaitForEndOfFrame();
		Texture2D tex = new Texture2D( Screen.width, Screen.height, TextureFormat.RGB24, false );
		tex.ReadPixels( new Rect( 0, 0, Screen.width, Screen.height ), 0, 0, false );
		byte[] bytes = tex.EncodeToPNG( );
		
		Destroy(tex);
		// The same file name is used each time, so each screenshot overwrites the last one.
		string path = Path.Combine( Application.persistentDataPath, PoopDriverConfigs.androidShareScreenshotFileName);
		File.WriteAllBytes(path, bytes);
		
		callback(path);
	}
	
	private void AndroidScreenshotCallback(string path) {
		// Without a saved level, the message shows level 1.
		int level = PlayerPrefs.GetInt("currentLevel", 1);
		string message = "OMG! I am on Level " + level + " in Food Driver Can you do better?";
		
		EtceteraAndroid.shareWithNativeShareIntent (message, string.Empty, "Share", path);
	}
	
	public void RateApp() {
		EtceteraAndroid.openReviewPageInPlayStore(false);
	}
}
