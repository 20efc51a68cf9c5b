/*
 * Forwards show and hide requests to its DynamicAds component.
 */
using UnityEngine;

public class HouseAdHandler : MonoBehaviour {
	public DynamicAds dynamicAds;
	
	public void ShowHouseAd() {
		dynamicAds.Show();
	}
	
	public void HideHouseAd() {
		dynamicAds.Hide();
	}
}
