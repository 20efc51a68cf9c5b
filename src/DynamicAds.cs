using UnityEngine;

/// <summary>
/// Rotating house-ad banner. Stays hidden until the manager reports its slot image as downloaded,
/// then sizes itself to the image and opens the ad URL when tapped.
/// </summary>
public class DynamicAds : MonoBehaviour {
	
	protected static string AdPrefsPrefix = "avasp";
	
	// private variables
	private MeshRenderer meshRender;
	private BoxCollider boxCollider;
	
	// editor set ad slot ID prefixes
	public string adSlotPrefix;
	public int uniqueDynamicAdId;
	public int nextHouseAdIncrement = 1;
	
	// determines if the dynamic ad has completed loading
	public bool loadedAd = false;
	
	// determines the size of our adverts
	public float scaleAd = 1.0f;
	
	// determines whether or not we automatically increment the prefix
	public bool autoIncrementAd = false;
	// determines whether or not we show the ad automatically when it is loaded
	public bool autoShowAd = true;
	// determines whether or not we can use the fallback slot (Fallback) if we don't find an advert for the current id
	public bool canUseFallback = true;
	
	// object to display as close button.. probably an X or advertising banner
	public GameObject closeButton;
	
	// used so the dynamic ads script knows if the ad will be full screen when it is clicked
	public bool isFullScreen = false;
	
	private bool showAd = false;
	private string url = string.Empty;
	
	private Vector3 normalScale;
	private Vector3 largeScale;
	
	private string slotIdReference;
	
	// MonoBehaviour ===========================================================
	
	/// <summary>
	/// Use this for initialization.
	/// </summary>
	void Start () {
		
		loadedAd = false;
		showAd = autoShowAd;
		
		meshRender = GetComponent<MeshRenderer>();
		boxCollider = GetComponent<BoxCollider>();
		
		meshRender.enabled = false;
		boxCollider.enabled = false;
		
		if (autoIncrementAd){
			// The saved rotation index is kept per uniqueDynamicAdId, so two ads that share a
			// prefix still rotate separately. If nothing is saved, the Inspector value is used.
			nextHouseAdIncrement = PlayerPrefs.GetInt(AdPrefsPrefix + uniqueDynamicAdId, nextHouseAdIncrement);
			slotIdReference = adSlotPrefix + nextHouseAdIncrement;			
		}else{
			slotIdReference = adSlotPrefix;
		}
		
		// The handler is removed again in OnDestroy.
		AVHouseAdManager.Manager.advertImageDownloaded += AdvertImageDownloaded;		
		
	}
	
	void OnDestroy(){
		AVHouseAdManager.Manager.advertImageDownloaded -= AdvertImageDownloaded;
	}
	
	void AdvertImageDownloaded(string slotName){
		if (slotName == slotIdReference){
			AdvertIsAvailable();			
		}
	}
	
	void AdvertIsAvailable(){
		// Runs once per load. ReloadAdWithSlotId clears loadedAd so the next slot can be applied.
		if (!loadedAd){
			AVHouseAd AdvertObject = AVHouseAdManager.Manager.GetAdvertAtSlot(slotIdReference);
			
			if (AdvertObject != null){						
				// Resets the scale so the mesh bounds below are measured without the scale left
				// over from the last ad.
				transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
					
				meshRender.material.mainTexture = AdvertObject.image;

				Vector2 spriteSize = new Vector2(AdvertObject.image.width * 0.9f, 
											AdvertObject.image.height * 0.9f);
							
				// Scale is worked out as 90% of image pixels at 100 pixels per unit. For example,
				// a 200px wide image on a 1-unit mesh gives 180/100 = 1.8.
				float xScale = spriteSize.x / (100 * meshRender.bounds.size.x);
				float yScale = spriteSize.y / (100 * meshRender.bounds.size.y);
				
				Vector3 meshScale = new Vector3(xScale * scaleAd, yScale * scaleAd, 1);
				transform.localScale = meshScale;
				normalScale = meshScale;
				largeScale = normalScale * 1.1f;
				
				// Collider size is in local space, so the world bounds are divided by the scale to
				// make the collider cover exactly the visible mesh.
				boxCollider.size = new Vector3(meshRender.bounds.size.x / normalScale.x, 
												meshRender.bounds.size.y / normalScale.y, 0.1f);
				
				url = AdvertObject.adURL;
				
				loadedAd = true;
				
				if (showAd)
				{
					meshRender.enabled = true;
					boxCollider.enabled = true;
					showAd = false;

					if (closeButton != null)
					{
						AddCloseButton();
					}
				}
			}
		}
	}	

	void OnMouseDown(){
		
		// Tap feedback: the ad grows 10% while pressed, and OnMouseUp puts it back. Both scales
		// stay zero until an ad has loaded.
		gameObject.transform.localScale = largeScale;
		
		if (loadedAd && meshRender.enabled == true){
			
			GoogleAnalytics.Instance.LogEvent("House Ad Clicked", slotIdReference, url, 0);
			
			Debug.Log("Advert URL: "+url);
			AVHouseAdInterface.OpenHouseAdUrl(url, slotIdReference);
			// Hiding a full-screen ad also moves the rotation on to the next slot, so it comes after
			// the tapped ad's URL is opened.
			if(isFullScreen){ Hide(); }
		}
	}
	
	void OnMouseUp(){
		gameObject.transform.localScale = normalScale;
	}
	
	// Public Functions ========================================================
	
	/// <summary>
	/// Shows the ad if it is loaded.
	/// </summary>
	public void Show(){
		// If the ad isn't loaded yet, showAd stays set so AdvertIsAvailable shows it as soon as
		// the download arrives.
		showAd = true;
		ShowIfLoaded();
		
	}
	
	public void ShowIfLoaded(){
		if (loadedAd){
			meshRender.enabled = true;
			boxCollider.enabled = true;
			showAd = false;

			if (closeButton != null)
			{
				AddCloseButton();
			}
		}
	}
	
	/// <summary>
	/// Hides the ad.
	/// </summary>
	public void Hide(){
		meshRender.enabled = false;
		boxCollider.enabled = false;
		showAd = false;
		
		if (closeButton != null)
		{
			closeButton.SetActive(false);
		}
		
		if (autoIncrementAd){

			// load the next ad			
			nextHouseAdIncrement += 1;
			string nextHouseAdSlot = adSlotPrefix + nextHouseAdIncrement;
			
			// Wraps back to slot 1 once the next numbered slot doesn't exist, e.g. prefix+4
			// missing gives prefix+1.
			if (AVHouseAdManager.Manager.GetAdvertAtSlot(nextHouseAdSlot) == null)
			{
				nextHouseAdIncrement = 1;
				nextHouseAdSlot = adSlotPrefix + nextHouseAdIncrement;		
			}
			
			ReloadAdWithSlotId(adSlotPrefix + nextHouseAdIncrement);	
			
			// Saves the index so rotation carries on across app runs.
			PlayerPrefs.SetInt(AdPrefsPrefix + uniqueDynamicAdId, nextHouseAdIncrement);
			PlayerPrefs.Save();
		}
	}
	
	public void ReloadAdWithSlotId(string slot){
		loadedAd = false;
		
		AVHouseAd AdvertObject = AVHouseAdManager.Manager.GetAdvertAtSlot(slot);

		bool useSlot = true;
		
		if (AdvertObject == null)
		{
			Debug.Log("Dynamic Ad: Ad slot '" + slot + "' was not found!");
			useSlot = false;
		}
		
		// A slot that promotes this same game is treated like a missing slot.
		if (useSlot && "com.example.footyrider" == AdvertObject.adURL) // hack to test that cross promo doesn't set us up to promote this game - in this case we would temporarily use a fallback ad so that we're not promoting the game during it's promotion period.
		{
			useSlot = false;
			Debug.Log("Dynamic Ad: Ad slot '" + slot + "' is using a URL matching this game!");
		}
		
		if (useSlot == false && canUseFallback) // if we can't use the slot we want, replace it with the fallback
		{
			Debug.Log("Dynamic Ad: Unable to use desired ad slot. Using fallback slot.");		
			
			// With fallback turned off, the missing slot name is still kept, so nothing shows
			// until that slot appears.
			slot = adSlotPrefix + "Fallback"; // this will wind up loading a different ad slot

		}
		
		slotIdReference = slot;
		AdvertIsAvailable();	
	}
	
	
	// Private Functions =======================================================
	private void AddCloseButton () {
		closeButton.SetActive(true);
		// Places the close button at the ad's top-right corner, keeping the button's own depth.
		Vector3 closePosition = new Vector3 (meshRender.bounds.size.x / 2,
											meshRender.bounds.size.y / 2, 0);
		Vector3 shiftedPosition = new Vector3 (transform.position.x, transform.position.y, closeButton.transform.position.z);
		closeButton.transform.position = shiftedPosition + closePosition;
	}
}
