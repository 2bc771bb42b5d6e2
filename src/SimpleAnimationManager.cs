/*
 * Plays a sprite sequence on a renderer through a lazily found or created single instance. One
 * sprite is shown per fixed-update step, then the renderer is hidden and an optional callback
 * runs.
 */
using UnityEngine;
using System.Collections;
 
public class SimpleAnimationManager: MonoBehaviour {
	public delegate void Callback();
	private static SimpleAnimationManager _instance;
	
	public static SimpleAnimationManager Instance {
		get {
			// The instance is looked up in the scene first; a new GameObject is created only if
			// none exists.
			if(_instance == null) {
				_instance = FindObjectOfType<SimpleAnimationManager>();
				
				if(_instance == null) {
					_instance = new GameObject().AddComponent<SimpleAnimationManager>();
				}
				
				_instance.name = "SimpleAnimationManager";
			}
			
			return _instance;
		}
	}
	
	public void PlaySimpleAnimation(SpriteRenderer animationRenderer, Sprite[] animation, Callback func = null) {
		// Setting this changes the physics step for the whole game, and it also sets how long each
		// sprite stays on screen.
		Time.fixedDeltaTime = PoopDriverConfigs.animationFixedTimeStep;
		StartCoroutine(StartAnimation(animationRenderer, animation, func));
	}
	
	private IEnumerator StartAnimation(SpriteRenderer animationRenderer, Sprite[] animation, Callback func) {
		int currentAnimationIndex = 0;
		
		animationRenderer.enabled = true;
		
		while(currentAnimationIndex < animation.Length) {
			animationRenderer.sprite = animation[currentAnimationIndex++];
			// Each sprite lasts one fixed step, so a sequence of N sprites takes N steps.
			yield return new WaitForFixedUpdate();
		}
		
		animationRenderer.enabled = false;
		if(func != null) {
			func();
		}
		yield return null;
	}
}
