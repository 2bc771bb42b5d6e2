/*
 * Loads splash sprites and a child renderer when created, and plays them through
 * SimpleAnimationManager with no callback.
 */
using UnityEngine;
 
public class Toilet: MonoBehaviour {
	private Sprite[] _splashAnimationSprites;
	private SpriteRenderer _animationRenderer;
	
	private void Awake() {
		_splashAnimationSprites = Resources.LoadAll<Sprite>(PoopDriverConfigs.splashAnimationPath);
		// The prefab must have a child named "AnimationRenderer" with a SpriteRenderer.
		_animationRenderer = transform.Find("AnimationRenderer").GetComponent<SpriteRenderer>();
	}
	
	public void PlaySplashAnimation() {
		SimpleAnimationManager.Instance.PlaySimpleAnimation(_animationRenderer, _splashAnimationSprites);
	}
}
