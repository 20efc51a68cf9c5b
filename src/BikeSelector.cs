/*
 * Bike menu buttons named with a leading digit choose a bike. An unlocked bike becomes the static
 * active bike and the screens swap. A locked bike blocks further taps and goes through the static
 * purchase helpers, which re-enable taps through a callback when the prompt or purchase popup
 * closes.
 */
using UnityEngine;
using AVSimpleUI;
using AVAndroidInterface;

public class BikeSelector : AVButtonHandler
{
	public GameDataCache gameDataCache;
	public SoundController soundControl;

	
	public ScreenTransition screenToShow;
	public ScreenTransition screenToHide;

	/// <summary>
	/// Blocks repeated taps while a purchase prompt is open; reset on each OnEnable.
	/// </summary>
	bool enabledBikeSelect = true;

    public delegate void IAPPopupClosedCallback();
    /// <summary>
    /// Single static slot; a later purchase request replaces any earlier callback.
    /// </summary>
    public static IAPPopupClosedCallback popupCallback;

	void OnEnable()
	{
		enabledBikeSelect = true;
	}

    public override void MouseUp( string buttonName )
    {
		if(!enabledBikeSelect)
			return;
		
		soundControl.PlayClipImmediatley(SoundController.ClipName.click);
		
        if(buttonName == "NextButton")
        {
            return;
        }

        // The first character maps to a zero-based bike index, e.g. a button name starting with
        // '3' gives index 2.
        int i = buttonName[0] - '1';
        
        Debug.Log(buttonName);
        Debug.Log(i);

        // check if unlocked
        if(gameDataCache.IsBikeUnlocked(i))
        {
			GameDataCache.activeBike = (eBikeTypes)i;

			screenToHide.HideScreen();
            screenToShow.ShowScreen();
        }
        else  
		{
			enabledBikeSelect = false;
			AttemptToPurchaseBike(i, new IAPPopupClosedCallback(() => {
                    enabledBikeSelect = true;   
                }));

		}
    }

    /// <summary>
    /// With skipPrompt the confirmation box is skipped. The callback runs at once on No or when no
    /// in-app item matches; otherwise it waits for the purchase popup to close.
    /// </summary>
    public static void AttemptToPurchaseBike(int index, IAPPopupClosedCallback callback, bool skipPrompt = false)
    {

        if (skipPrompt)
        {
            RequestPurchase(index, callback);
        }
        else
        {
            AVMsgBox.Show("Bike Locked", "Would you like to unlock " + GameDataCache.BikeReferenceNames[index] + "?",
                    AVMsgBoxType.YES_NO, (response) =>
                    {
                        if (response == AVMsgBoxResponse.YES)
                        {
                            RequestPurchase(index, callback);
                        }
                        else if (callback != null)
                        {
                            callback();
                        }
                    });
        }
    }

    private static void RequestPurchase(int index, IAPPopupClosedCallback callback)
    {

        AVInAppID inap = AVInAppUnity.Instance.GetInAppWithReferenceName(GameDataCache.BikeReferenceNames[index]);
        Debug.Log("Attemping to purchase bike with id: " + (inap == null ? "null" : inap.AndroidID));

        if (inap != null)
        {
            // Hooks the message-box hide event so the callback runs when the purchase popup
            // closes.
            AVMsgBox.hide += IAPPopupClosed;
            popupCallback = callback;
            AVInAppUnity.Instance.RequestPurchase(inap);

        }
        else
        {
            if (callback != null)
            {
                callback();
            }
        }

    }

    private static void IAPPopupClosed()
    {
        Debug.Log("Pop up closed");

        // Unsubscribes itself so each purchase request fires its callback only once.
        AVMsgBox.hide -= IAPPopupClosed;

        if (popupCallback != null)
        {
            popupCallback();
        }
    }

}
