// Stand-in for the game engine's services (UnityEngine, UnityEngine.SceneManagement,
// UnityEngine.Networking): time, input, the screen, the application, saved preferences,
// resources, scene loading and web requests.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.Json;
using StandIn;

namespace UnityEngine {
  public static class Time {
    public static float deltaTime => Engine.FrameTime;
    public static float fixedDeltaTime { get; set; } = 0.02f;
  }

  public static class Debug {
    public static void Log(object message) => Engine.Print(message?.ToString());
  }

  public static class Input {
    internal static bool _mouseDown;
    public static Vector3 mousePosition { get; internal set; }
    /// <summary>
    /// Only the left button is tracked, so any other button gives false, unlike Unity.
    /// </summary>
    public static bool GetMouseButton(int button) => button == 0 && _mouseDown;
  }

  // A phone held upright.
  public static class Screen {
    public static int width => 1080;
    public static int height => 1920;
    public static float dpi => 440;
  }

  public static class SystemInfo {
    public static string operatingSystem => "Android OS 10 / API-29";
  }

  /// <summary>
  /// Has no members, while Unity's enum has NotReachable and two reachable values.
  /// </summary>
  public enum NetworkReachability { }

  public static class LayerMask {
    public static int NameToLayer(string layerName) => Engine.Layers.IndexOf(layerName);
  }

  public static class Application {
    public static bool isEditor => false;
    public static int targetFrameRate { get; set; } = -1;
    public static string persistentDataPath => Engine.DataPath;
    public static void Quit() => Engine.Quit();
  }

  // Kept in a file under the persistent data folder, so progress survives a restart.
  public static class PlayerPrefs {
    private static Dictionary<string, string> _values;
    private static string FilePath => Path.Combine(Application.persistentDataPath, "playerprefs.json");

    internal static void Unload() => _values = null;

    private static Dictionary<string, string> Values =>
      _values ??= File.Exists(FilePath) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath)) : new Dictionary<string, string>();

    private static string Get(string key, char kind) =>
      Values.TryGetValue(key, out var value) && value[0] == kind ? value.Substring(2) : null;

    /// <summary>
    /// Each set rewrites the file at once; Unity keeps changes in memory until PlayerPrefs.Save or
    /// quit.
    /// </summary>
    private static void Set(string key, char kind, string value) {
      Values[key] = kind + ":" + value;
      Directory.CreateDirectory(Application.persistentDataPath);
      File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
    }

    public static int GetInt(string key, int defaultValue = 0) => Get(key, 'i') is string s ? int.Parse(s) : defaultValue;
    public static float GetFloat(string key, float defaultValue = 0) =>
      Get(key, 'f') is string s ? float.Parse(s, System.Globalization.CultureInfo.InvariantCulture) : defaultValue;
    public static string GetString(string key, string defaultValue = "") => Get(key, 's') ?? defaultValue;
    public static void SetInt(string key, int value) => Set(key, 'i', value.ToString());
    public static void SetFloat(string key, float value) => Set(key, 'f', value.ToString(System.Globalization.CultureInfo.InvariantCulture));
    public static void SetString(string key, string value) => Set(key, 's', value);
  }

  // What the host registered; null or empty when missing.
  public static class Resources {
    public static Object Load(string path) => Engine.Assets.TryGetValue(path, out var assets) ? assets[0] : null;
    public static T Load<T>(string path) where T : Object => LoadAll<T>(path).FirstOrDefault();
    public static T[] LoadAll<T>(string path) where T : Object =>
      Engine.Assets.TryGetValue(path, out var assets) ? assets.OfType<T>().ToArray() : new T[0];
  }
}

namespace UnityEngine.SceneManagement {
  public static class SceneManager {
    // Takes effect at the end of the frame.
    public static void LoadScene(string sceneName) => Engine.PendingScene = sceneName;
  }
}

namespace UnityEngine.Networking {
  // A real HTTP GET. The request completes while no game time passes, and the coroutine that
  // waits on it resumes on the next frame.
  public class UnityWebRequest : IDisposable {
    private readonly string _url;
    public int timeout;
    public bool isNetworkError { get; private set; }
    public bool isHttpError { get; private set; }

    private UnityWebRequest(string url) { _url = url; }

    public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri);

    public AsyncOperation SendWebRequest() {
      try {
        using var client = new HttpClient(new HttpClientHandler { UseProxy = false });
        // A timeout of 0 leaves HttpClient's own 100-second limit in place, where Unity's 0 means
        // no timeout.
        if (timeout > 0) client.Timeout = TimeSpan.FromSeconds(timeout);
        using var response = client.Send(new HttpRequestMessage(HttpMethod.Get, _url));
        isHttpError = (int)response.StatusCode >= 400;
      }
      catch (Exception) {
        isNetworkError = true;
      }
      return new AsyncOperation();
    }

    public void Dispose() { }
  }
}
