/*
 * Each frame, keeps a marker pinned just above the ground (y 0.01) beneath objectToFollow. The
 * child Renderer is hidden while the followed object is inactive.
 */
using UnityEngine;

public class ObjectFollower : MonoBehaviour
{

    public GameObject objectToFollow;
    Renderer marker;

    void Awake()
    {
        marker = GetComponentInChildren<Renderer>();
    }

    /// <summary>
    /// LateUpdate runs after Update, so the marker uses the target's position for the current
    /// frame.
    /// </summary>
    void LateUpdate()
    {
        if (objectToFollow.activeSelf)
        {
            if (!marker.enabled)
            {
                marker.enabled = true;
            }
            transform.position = new Vector3(objectToFollow.transform.position.x, 0.01f, objectToFollow.transform.position.z);
        }
        else
        {
            if (marker.enabled)
            {
                marker.enabled = false;
            }
        }
    }
}
