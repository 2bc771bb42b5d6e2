using UnityEngine;

/// <summary>
/// The background: a top and a bottom colour, moved on to the next pair on each cycle. It needs
/// no Awake of its own, since GameManager.Awake and Home may cycle it first.
/// </summary>
public class BGGradient : MonoBehaviour {
  public SpriteRenderer topRenderer;
  public SpriteRenderer bottomRenderer;
  public Color[] topColors;
  public Color[] bottomColors;
  private int _currentGradientIndex = -1;

  #region Gradient
  public void CycleGradient() {
    _currentGradientIndex = (_currentGradientIndex + 1) % topColors.Length;
    topRenderer.color = topColors[_currentGradientIndex];
    bottomRenderer.color = bottomColors[_currentGradientIndex];
  }
  #endregion
}
