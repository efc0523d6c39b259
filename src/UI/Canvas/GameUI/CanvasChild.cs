/*
 * Base type for GameUICanvas children, with an overridable no-op InitChild hook.
 */
using UnityEngine;

namespace UI.Canvas.GameUI {
	public class CanvasChild : MonoBehaviour {
		public virtual void InitChild() {}
	}
}
