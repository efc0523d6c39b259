/*
 * Places this object over the ground point hit by a ray from the main camera through a screen
 * point, at a height that grows with the camera's zoom.
 */
using UnityEngine;

public class MicrophoneHandler : MonoBehaviour {

    private void Awake()
    {
        
    }

    public void MoveMicrophone(Vector3 defaultPoint, float zoomMax, float zoomMin)
    {
        LayerMask ground = 1 << LayerManager.LayerGround();

        Camera _cam = Camera.main;
        if (_cam != null)
        {
            Ray ray = _cam.ScreenPointToRay(defaultPoint);
            RaycastHit hit;

            if (Physics.Raycast(ray, out hit, Mathf.Infinity, ground))
            {
                Vector3 hitPoint = hit.point;

                float current = Camera.main.orthographicSize;

                // The height is orthographicSize / zoomMax × 10 + 1. Example: size 5 and maximum
                // 10 give 6.
                float scalar = current / zoomMax * 10 + 1;

                transform.position = new Vector3(hitPoint.x, scalar, hitPoint.z);
            }
        }
    }

}
