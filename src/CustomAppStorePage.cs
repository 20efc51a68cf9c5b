/*
 * Singleton overlay for the native store pages. Awake records the instance and Start hides it.
 * Each show method pauses the game, activates the overlay, records whether a banner was visible
 * and hides it, then opens the native page. HideStore reverses those steps. The No button closes
 * the overlay and Yes quits the application.
 */
using UnityEngine;
using AVSimpleUI;
using AVInterface;

using AVAndroidInterface;

public class CustomAppStorePage : AVButtonHandler
{
	bool adNeedsShowing = false;


	#region STATIC

	static CustomAppStorePage m_Instance;
	public static CustomAppStorePage Instance
	{
		get{
            return m_Instance;
		}
	}

	void Awake()
	{
		m_Instance = this;
	}
	#endregion STATIC


	public void Start()
	{

		this.gameObject.SetActive(false);
	}



	public void ShowMoreGamesAppStore()
	{
        Time.timeScale = 0f;
        this.gameObject.SetActive(true);

        // Remembered so HideStore restores the banner only if one was showing before.
        adNeedsShowing = AVAdMobManager.Instance.IsAdvertShowing();

        if(adNeedsShowing) { AVAdMobManager.Instance.HideBanner();}

        AVAndroidInterface.CustomAppStore.ShowMoreGamesAppStore("com.torriro.footyrider", false);
	}

    public void ShowQuitAppStore()
    {
        Time.timeScale = 0f;
        this.gameObject.SetActive(true);

        adNeedsShowing = AVAdMobManager.Instance.IsAdvertShowing();

        if (adNeedsShowing) { AVAdMobManager.Instance.HideBanner(); }

        AVAndroidInterface.CustomAppStore.ShowQuitAppStore("com.torriro.footyrider", false);
    }

	public void HideStore()
	{
        Time.timeScale = 1f;
		this.gameObject.SetActive(false);

        if (adNeedsShowing) { AVAdMobManager.Instance.ShowBanner(); }

        AVAndroidInterface.CustomAppStore.HideAppStore();
	}

    public override void MouseUp(string buttonName)
    {
        // Time is restored before the button is handled, so it is unpaused even after a button
        // other than No or Yes.
        Time.timeScale = 1f;

        SoundController.Instance.PlayClipImmediatley(SoundController.ClipName.click);
        if (buttonName == "No")
        {
            HideStore();
        }
        else if (buttonName == "Yes")
        {
            Application.Quit();
        }
    }

    /// <summary>
    /// Closes the store whatever the response string contains.
    /// </summary>
    void PageResponse(string response)
    {
        HideStore();
    }

}
