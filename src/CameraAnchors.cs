/*
 * Holds four corner transforms set in the inspector; it has no logic of its own.
 */
using UnityEngine;

public class CameraAnchors : MonoBehaviour
{
    public Transform TopLeft;
    public Transform TopRight;
    public Transform BottomLeft;
    public Transform BottomRight;
}
