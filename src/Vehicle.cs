/*
 * Holds one shop vehicle's id, cost and buy state, along with its UI images, text and button.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
 
public class Vehicle: MonoBehaviour {
	public int id;
	public int cost;
	public PoopDriverConfigs.VehicleBuyState buyState;
	
	public Image vehicleIcon;
	public Image lockIcon;
	public Image coinIcon;
	public Image watchAdIcon;
	public Image ownedCheckmark;
	
	public TextMeshProUGUI costText;
	public Button watchAdButton;
}
