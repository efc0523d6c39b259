// Stand-in for the engine's UI base behaviour (UnityEngine.EventSystems.UIBehaviour).
namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour { }
}
