// Stand-in for the MobileTouchCamera plug-in (camera touch control): holds the settings the scripts read; the touch control itself is not rebuilt.
using UnityEngine;

namespace SyvoTra
{
    public class MobileTouchCamera : MonoBehaviour
    {
        public float camZoomMin = 4f, camZoomMax = 12f;
        public float TiltAngleMax = 90f;

        public void ResetCameraBoundaries() { }
    }
}
