/*
 * Static prompt offering bike index 4. Yes goes straight to the purchase request without a second
 * confirmation; No closes the prompt. popupDel runs on every path, either directly or once the
 * purchase popup closes.
 */
using UnityEngine;
using AVSimpleUI;

public class BuyBetterBikePopup
{

    public delegate void BikePopupClosed();

    public static void ShowBuyBikePrompt( BikePopupClosed popupDel)
    {
        AVMsgBox.Show(" ", "\n\nWould you like to buy the faster and more powerful " + GameDataCache.BikeReferenceNames[4] + " Bike?",
                AVMsgBoxType.YES_NO, (response) =>
                {
                    if (response == AVMsgBoxResponse.YES)
                    {
                        BikeSelector.AttemptToPurchaseBike(4, new BikeSelector.IAPPopupClosedCallback(() =>
                            {
                                if (popupDel != null)
                                    popupDel();

                            }), true);
                    }
                    else if (popupDel != null)
                    {
                        popupDel();
                    }
                });

    }

}
