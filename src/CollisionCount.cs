/*
 * Counts current contacts with objects tagged CollisionMatch, from both collisions and trigger
 * overlaps, so a Count above zero means the object is touching at least one.
 */
using UnityEngine;

public class CollisionCount : MonoBehaviour
{
    public int Count;
    public string CollisionMatch = "Ground";

    void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.tag == CollisionMatch)
        {
            Count++;
        }
    }

    void OnCollisionExit(Collision collision)
    {
        if (collision.gameObject.tag == CollisionMatch)
        {
            Count--;

            // Clamps at zero so an exit with no counted enter cannot push the count negative.
            if (Count < 0)
                Count = 0;
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == CollisionMatch)
        {
            Count++;
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.gameObject.tag == CollisionMatch)
        {
            Count--;

            if (Count < 0)
                Count = 0;
        }
    }
}
