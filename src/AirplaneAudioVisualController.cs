/*
 * Binds an Animator on this object to the Airplane found in its parents. Its public methods fire
 * animator triggers or pass straight through to the Airplane, so animation events can switch
 * state, emit smoke and play sounds. Awake sets both references, so it must run before any method
 * is called.
 */
using UnityEngine;

public class AirplaneAudioVisualController : MonoBehaviour
{
    #region Properties

    [System.NonSerialized] public Animator animator;

    private Airplane airplane;

    #endregion

    #region Methods

    void Awake()
    {
        animator = GetComponent<Animator>();
        airplane = GetComponentInParent<Airplane>();
    }

    public void EnableAnimator(bool enable)
    {
        animator.enabled = enable;
    }

    public void SetNormalSpeedAndAcceleration()
    {
        airplane.SetNormalSpeedAndAcceleration();
    }

    public void NextAirplaneState()
    {
        airplane.SwitchNextState();
    }

    public void EmitMotorSmoke(int index)
    {
        airplane.EmitMotorSmoke(index);
    }

    /// <summary>
    /// Fires the landing trigger and plays the landing sound together.
    /// </summary>
    public void Land()
    {
        animator.SetTrigger("Land");

        airplane.LandingSound();
    }

    public void TakeOff()
    {
        animator.SetTrigger("TakeOff");
    }

    public void StopEngine()
    {
        animator.SetTrigger("Stop");

        airplane.StopEngineSound();
    }

    public void StartEngine()
    {
        animator.SetTrigger("Start");

        airplane.StartEngineSound();
    }

    public void IdleSound()
    {
        airplane.IdleSound();
    }
    #endregion
}
