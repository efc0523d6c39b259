// Stand-in for the engine's ParticleSystem: no particles; Play and Emit make it count as playing and emitting for a second.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        const float busyFor = 1f;
        float until = -1f;

        public bool isPlaying => gameObject.activeInHierarchy && Time.time < until;
        public bool isEmitting => isPlaying;

        public void Play() => until = Time.time + busyFor;
        public void Emit(int count) => until = Time.time + busyFor;
        public void Stop() => until = -1f;
    }
}
