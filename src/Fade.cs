/*
 * Fades a CanvasGroup in from 0 to opacity, reaching it after 1/fadeSpeed seconds; disabling it
 * resets the fade.
 */
using UnityEngine;

public class Fade : MonoBehaviour {
  public float fadeSpeed;
  public float opacity;
  public CanvasGroup objectToFade;
  private float counter;

  void Update() {
    if (gameObject.activeInHierarchy) {
      counter += Time.deltaTime * fadeSpeed;
      objectToFade.alpha = Mathf.Lerp(0, opacity, counter);
    }
  }

  void OnDisable() {
    objectToFade.alpha = 0;
    counter = 0;
  }
}
