/*
 * Base for side-panel button blocks; it holds a serialized SidePanel reference and an empty Awake
 * for subclasses to override.
 */
using UnityEngine;

namespace UI.SidePanel
{
    public abstract class sp_buttonBlock : MonoBehaviour
    {
        [SerializeField]
        protected SidePanel _sidePanel;
        protected virtual void Awake()
        {


        }
    }
} // namespace
