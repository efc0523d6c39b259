/*
 * A stop with its bus and a particle system that MakePuff fires once per call.
 */
using UnityEngine;

public class BusStop : MonoBehaviour
{
    #region Properties
    public BusController bus;
    public ParticleSystem puffEffect;
    #endregion
    #region Methods

    public void MakePuff()
    {
        puffEffect.Emit(1);
    }
    #endregion
}
