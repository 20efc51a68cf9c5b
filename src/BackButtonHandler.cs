/*
 * Each frame, an Escape press (which Unity also reports for the Android back key) closes the store
 * page if it is active, or else opens the quit store page.
 */
using UnityEngine;
using AVSimpleUI;

public class BackButtonHandler : MonoBehaviour {

    public CustomAppStorePage appStorePage;

    public GameObject objectToShow;
    public GameObject objectToHide;

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (appStorePage.gameObject.activeInHierarchy)
            {
                appStorePage.HideStore();
            }
            else
            {
                appStorePage.ShowQuitAppStore();
            } 
        }
    }

    void MouseUp (string buttonName)
    {
    }
}
