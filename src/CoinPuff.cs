using UnityEngine;

// coins bursting out where money is earned
public class CoinPuff : MonoBehaviour
{
    public ParticleSystem puffEffect;

    public void MakePuff()
    {
        puffEffect.Emit(1);
    }
}
