// Stand-in for the game engine's rendering and audio (UnityEngine): nothing is drawn; the text
// screen of StandIn.Engine shows what these hold, and a sound that plays prints a line.
using System.IO;
using System.IO.Compression;
using System.Linq;
using StandIn;

namespace UnityEngine {
  public class Camera : Behaviour {
    public static Camera main => GameObject.FindGameObjectsWithTag("MainCamera").Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);
    public Vector3 ScreenToViewportPoint(Vector3 position) => new Vector3(position.x / Screen.width, position.y / Screen.height, position.z);
  }

  public class Sprite : Object {
    public Vector2 size = Vector2.one;
  }

  public class SpriteRenderer : Component {
    public bool enabled = true;
    public Sprite sprite;
    public Color color = Color.white;
  }

  public class ParticleSystem : Component {
    internal bool _playing;
    public void Play() => _playing = true;
    public void Stop() => _playing = false;
  }

  public class Animator : Behaviour {
    internal string _trigger;
    /// <summary>
    /// Only the last trigger name is kept and nothing clears it; Unity's Animator holds each
    /// trigger until a transition consumes it.
    /// </summary>
    public void SetTrigger(string name) => _trigger = name;
  }

  public enum TextureFormat {
    RGB24
  }

  public class Texture2D : Object {
    private readonly int _width, _height;
    public Texture2D(int width, int height, TextureFormat format, bool mipChain) { _width = width; _height = height; }

    // Nothing is drawn, so the screen reads as black.
    public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps) { }

    /// <summary>
    /// Every pixel byte is zero whatever was read, since each row stays as allocated; Unity encodes
    /// the texture's own pixels.
    /// </summary>
    public byte[] EncodeToPNG() {
      var png = new MemoryStream();
      png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
      var header = new MemoryStream();
      WriteInt(header, _width);
      WriteInt(header, _height);
      header.Write(new byte[] { 8, 2, 0, 0, 0 });
      WriteChunk(png, "IHDR", header.ToArray());
      var pixels = new MemoryStream();
      using (var zlib = new ZLibStream(pixels, CompressionLevel.Fastest)) {
        var row = new byte[1 + _width * 3];
        for (int y = 0; y < _height; y++) zlib.Write(row);
      }
      WriteChunk(png, "IDAT", pixels.ToArray());
      WriteChunk(png, "IEND", new byte[0]);
      return png.ToArray();
    }

    private static void WriteInt(Stream stream, int value) =>
      stream.Write(new[] { (byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value });

    private static void WriteChunk(Stream png, string type, byte[] data) {
      var body = System.Text.Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
      WriteInt(png, data.Length);
      png.Write(body);
      uint crc = 0xFFFFFFFF;
      foreach (var b in body) {
        crc ^= b;
        for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
      }
      WriteInt(png, (int)~crc);
    }
  }

  public class AudioClip : Object { }

  // The speaker: each sound that plays prints its clip and volume.
  public class AudioSource : Behaviour {
    public AudioClip clip;
    public float volume = 1;
    public bool loop;
    public void Play() => Engine.Print($"sound: {clip?.name} volume {volume}{(loop ? " (looping)" : "")}");
    public void PlayOneShot(AudioClip oneShot) => Engine.Print($"sound: {oneShot?.name} volume {volume}");
  }
}
