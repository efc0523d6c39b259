// Stand-in for the engine's art assets (sprites, materials, clips, animator controllers): blank placeholders with a name.
namespace UnityEngine
{
    public class Sprite : Object
    {
        public static Sprite Create(string name) => new Sprite { name = name };
    }
    public class Material : Object
    {
        public Color color = Color.white;
        public Material(string name) { this.name = name; }
    }
    public class AudioClip : Object
    {
        public float length = 1f;
        public static AudioClip Create(string name, float length) => new AudioClip { name = name, length = length };
    }
    public class RuntimeAnimatorController : Object { }
}
