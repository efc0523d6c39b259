/*
 * Level asset with a default and a hangar state list, plus StateWrapper, which pairs an airplane
 * state with its confirmation settings, a confirm sound and optional camera placement.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "StatesDataFile", menuName = "Level/States", order = 7)]
public class StatesData : ScriptableObject
{
    public StateList DefaultStateList;
    public StateList HangarStateList;

    [System.Serializable]
    public class StateWrapper
    {
        public AirplaneStateBase AirplaneState;
        public bool Confirmable;
        public AirplanesManager.AirplaneConfirmPoints acp;
        public AudioClip stateConfirmSound;
        [HideInInspector]
        public bool showInfo;

        public bool moveCamera;
        public Vector2 cameraPosition;
        public Vector3 cameraRotation;
        public float cameraSize;
    }
}
