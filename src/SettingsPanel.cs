/*
 * Holds references to the settings panel's buttons and the scene it belongs to, with no behaviour
 * of its own.
 */
using UnityEngine;
 
public class SettingsPanel : MonoBehaviour {
	public PoopDriverConfigs.Scene CurrentScene;
	
	public GameObject CloseButton;
	public GameObject SoundOnButton;
	public GameObject SoundOffButton;
	public GameObject RateAppButton;
	public GameObject NoAdButton;
	public GameObject RestorePurchaseButton;
	
	// Use this for initialization
	void Start () {
	}
}
