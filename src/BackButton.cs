/*
 * On button release, hides one inspector-assigned screen and then shows the other.
 */
using UnityEngine;
using AVSimpleUI;

public class BackButton : AVButtonHandler
{

    public ScreenTransition screenToShow;
    public ScreenTransition screenToHide;


    public override void MouseUp( string buttonName )
    {

        screenToHide.HideScreen();
        screenToShow.ShowScreen();
    }
}
