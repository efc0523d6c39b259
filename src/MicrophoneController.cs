/*
 * Each LateUpdate moves the microphone handler to the ground under the screen centre, passing the
 * camera's zoom limits.
 */
using UnityEngine;
using SyvoTra;

public class MicrophoneController : MonoBehaviour {

    private MicrophoneHandler microphone;
    private MobileTouchCamera mtc;

    private void Awake()
    {
        mtc = GetComponent<MobileTouchCamera>();
        microphone = FindObjectOfType<MicrophoneHandler>();
    }

    private void LateUpdate()
    {
        microphone.MoveMicrophone(new Vector3(Screen.width * 0.5f, Screen.height * 0.5f), mtc.camZoomMax, mtc.camZoomMin);
    }

}
