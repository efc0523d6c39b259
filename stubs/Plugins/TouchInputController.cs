// Stand-in for the TouchInputController plug-in (touch input for the camera control): an empty behaviour to enable or disable; not rebuilt.
using UnityEngine;

namespace SyvoTra
{
    public class TouchInputController : MonoBehaviour { }
}
