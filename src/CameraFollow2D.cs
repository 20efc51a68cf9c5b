/*
 * While following, moves this object's x and y to the target's position minus the offset, keeping
 * its own z.
 */
using UnityEngine;

public class CameraFollow2D : MonoBehaviour {

    public Vector2 targetFocusOffset = new Vector2(0, 0);
    public bool followTarget;
    public Transform target;

    private Transform cam;

    // Use this for initialization
    void Start () 
    {
        cam = transform;
    }

    /// <summary>
    /// Turning follow off with resetPos puts the object at (0, 0, -10). The target is replaced on
    /// every call, even with null.
    /// </summary>
    public void SetFollowTarget(bool fol, bool resetPos = false, Transform trans = null)
    {
        followTarget = fol;

        if (!followTarget && resetPos)
        {
            cam.position = new Vector3(0, 0, -10);
        }

        target = trans;
    }

	void Update () 
    {
        if(followTarget)
        {
            // The offset is subtracted, e.g. a target at x = 5 with offset 2 puts the camera at x
            // = 3; target must be set while following.
            cam.position = new Vector3(target.position.x - targetFocusOffset.x, target.position.y - targetFocusOffset.y, cam.position.z);
        }   
    }
}
