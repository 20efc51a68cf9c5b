/*
 * Relays the OnClick and OnPress messages this object receives into two C# events; subclasses can
 * override the virtual raisers.
 */
using UnityEngine;

public class ButtonEventHandler : MonoBehaviour
{

    public static float _lastClickTime = 0;

    public event BtnEventHandle onTouchUpInside;
    public event BtnPressHandle onTouchPress;

    protected virtual void OnTouchUpInside()
    {
        if (onTouchUpInside != null)
        {
            onTouchUpInside(this);
        }
    }

    protected virtual void TouchPress(bool touchDown)
    {
        if (onTouchPress != null)
        {
            onTouchPress(this, touchDown);
        }
    }

    private void OnClick()
    {
        Debug.Log("OnClick");
        OnTouchUpInside();
    }

    private void OnPress(bool isDown)
    {
        Debug.Log("OnPress");
        TouchPress(isDown);
    }
}
