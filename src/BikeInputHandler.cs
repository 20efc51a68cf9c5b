/*
 * Turns touches into go and brake events for the HUD. The first touch in a frame whose ray hits
 * this object's collider is claimed by finger ID. After that, only that finger updates.
 * TouchUpdateAtPosition raycasts to find which button lies under the finger. Switching buttons
 * sends a release for the old one, then a press for the new one, and dims the pressed sprite to
 * 70% alpha. When the claimed finger is no longer in the touch list, TouchUp releases everything.
 */
using UnityEngine;

public class BikeInputHandler : MonoBehaviour {

    public HudHandler hud;

    public tk2dSprite goButton;
    public tk2dSprite stopButton;

    enum eTouchState
    {
        eTouchingNone,
        eTouchingGo,
        eTouchingStop
    }

    Vector3 previousPosition;
    bool touchActive;
    eTouchState touchState;

    /// <summary>
    /// -1 until a touch is claimed; the value stays after release but is compared only while
    /// touchActive is true.
    /// </summary>
    int fingerId = -1;

    void Start()
    {
        touchActive = false;
    }
	
    void Update () 
    {
        // Returns after the first matching touch, so only one finger drives the buttons each
        // frame.
        for(int i = 0; i < Input.touchCount; i++)
        {
            Touch touch = Input.GetTouch(i);

            if(touchActive)
            {
                if(fingerId == touch.fingerId)
                {
                    TouchUpdateAtPosition(touch.position);
                    return;
                }
            }
            else
            {
                // check if within bounding box of go/stop
                if(CheckTouchIsWithinBounds(touch.position))
                {
                    fingerId = touch.fingerId;
                    TouchUpdateAtPosition(touch.position);
                    return;
                }
            }
        }

        // Getting here while active means the claimed finger was not in this frame's touch list,
        // so the press ends.
        if(touchActive)
        {
            TouchUp();
        }
    }


    /// <summary>
    /// Skips the raycast when an active finger has not moved.
    /// </summary>
    void TouchUpdateAtPosition(Vector3 pos)
    {

        if (touchActive)
        {
            if (previousPosition.x == pos.x && previousPosition.y == pos.y)
            {
                return;
            }
        }

        // set variables
        previousPosition = pos;
        touchActive = true;

        // check what buttons within is raycasting 
        Ray ray = Camera.main.ScreenPointToRay(pos);
        RaycastHit hit;

        // The ray reaches only 10 units. A miss leaves the current button pressed, while a hit on
        // any object other than the two buttons gives eTouchingNone and releases it.
        if (Physics.Raycast(ray, out hit, 10))
        {

            eTouchState newState = eTouchState.eTouchingNone;

            if (hit.transform.gameObject.GetInstanceID() == goButton.gameObject.GetInstanceID())
            {
                newState = eTouchState.eTouchingGo;
            }
            else if (hit.transform.gameObject.GetInstanceID() == stopButton.gameObject.GetInstanceID())
            {
                newState = eTouchState.eTouchingStop;
            }

            // only do stuff if touching new button
            if (newState != touchState)
            {
                // reset previous buttons
                if (touchState == eTouchState.eTouchingGo)
                {
                    hud.GoButtonEvent(false);
                    goButton.color = new Color(1f, 1f, 1f, 1f);
                }
                else if (touchState == eTouchState.eTouchingStop)
                {
                    hud.BrakeButtonEvent(false);
                    stopButton.color = new Color(1f, 1f, 1f, 1f);
                }

                // set new state and highlight buttons
                touchState = newState;

                if (touchState == eTouchState.eTouchingGo)
                {
                    hud.GoButtonEvent(true);
                    goButton.color = new Color(1f, 1f, 1f, 0.7f);
                }
                else if (touchState == eTouchState.eTouchingStop)
                {
                    hud.BrakeButtonEvent(true);
                    stopButton.color = new Color(1f, 1f, 1f, 0.7f);
                }
            }
        }
    }


    /// <summary>
    /// Sends a release for whichever button was held and resets the state, so the next touch starts
    /// from none.
    /// </summary>
    void TouchUp()
    {
        touchActive = false;

        // send button events up
        if (touchState == eTouchState.eTouchingGo)
        {
            hud.GoButtonEvent(false);
            goButton.color = new Color(1f, 1f, 1f, 1f);
        }
        else if (touchState == eTouchState.eTouchingStop)
        {
            hud.BrakeButtonEvent(false);
            stopButton.color = new Color(1f, 1f, 1f, 1f);
        }

        touchState = eTouchState.eTouchingNone;

    }


    /// <summary>
    /// RaycastAll with a 100-unit reach detects this object's collider even when other colliders
    /// lie in front of it.
    /// </summary>
    bool CheckTouchIsWithinBounds(Vector3 pos)
    {
        Ray ray = Camera.main.ScreenPointToRay(pos);
        RaycastHit[] hits = Physics.RaycastAll(ray, 100);

        for (int i = 0; i < hits.Length; i++)
        {
            if (hits[i].transform.gameObject.GetInstanceID() == gameObject.GetInstanceID())
            {
                return true;
            }
        }

        return false;
    }

}
