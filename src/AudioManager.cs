using UnityEngine;

/// <summary>
/// Plays the game's sound effects and looping music at the volumes last set. It survives scene
/// loads, so the music started on the home screen keeps playing in the game.
/// </summary>
public class AudioManager : PrefabSingleton<AudioManager> {
  public enum SfxClip {
    ButtonClick,
    HitWall,
    TadaVictory,
    WaterSplash,
    CrowdCheer,
    GetCoin,
    Start
  }

  public enum MusicClip {
    BGMusic
  }

  private AudioSource _sfxSource;
  private AudioSource _musicSource;
  private string _audioClipsFolderPath = "Audio/";

  #region Main Methods
  private void Awake() {
    DontDestroyOnLoad(this);
    _sfxSource = gameObject.AddComponent<AudioSource>();
    _musicSource = gameObject.AddComponent<AudioSource>();
    _musicSource.loop = true;
  }
  #endregion

  #region Playback
  public void SetSfxVolume(float volume) {
    _sfxSource.volume = volume;
  }

  public void SetMusicVolume(float volume) {
    _musicSource.volume = volume;
  }

  public void PlaySfxClip(SfxClip clip) {
    _sfxSource.PlayOneShot(Resources.Load<AudioClip>(_audioClipsFolderPath + clip));
  }

  public void PlayMusicClip(MusicClip clip) {
    _musicSource.clip = Resources.Load<AudioClip>(_audioClipsFolderPath + clip);
    _musicSource.Play();
  }
  #endregion
}
