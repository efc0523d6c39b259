// Stand-in for the engine's renderer and touch input on the UI: the active UI as readable text (Screen) and a tap on a
// named button or toggle (Press). Part of the stand-in's own frame loop class.
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine.UI;

namespace UnityEngine
{
    public static partial class GameLoop
    {
        // One line per shown object that has UI, indented under the shown objects above it:
        // name, [button] (disabled), [x]/[ ] toggle, "text", <sprite fill% #tint> (the tint when not white).
        public static string Screen()
        {
            var sb = new StringBuilder();
            foreach (var (go, depth, usable) in ShownUI())
                sb.Append(' ', depth * 2).Append(Line(go, usable)).Append('\n');
            return sb.Length == 0 ? "(no UI shown)\n" : sb.ToString();
        }

        // Taps the first shown object of that name whose Button or Toggle can be pressed; false if there is none.
        // "name#n" taps the n-th shown object of a name that repeats (counted in screen order), if it can be pressed.
        // The click runs as inside a frame: Destroy and LoadScene take effect at the end of the next frame.
        public static bool Press(string name)
        {
            int nth = 0, hash = name.LastIndexOf('#');
            bool numbered = hash > 0 && int.TryParse(name.Substring(hash + 1), out nth) && nth > 0;
            if (numbered) name = name.Substring(0, hash);
            foreach (var (go, _, usable) in ShownUI())
            {
                if (go.name != name || (numbered && --nth > 0)) continue;
                var button = Enabled<Button>(go);
                var toggle = Enabled<Toggle>(go);
                if (usable && button != null && button.interactable) return Click(() => button.onClick.Invoke());
                if (usable && toggle != null && toggle.interactable) return Click(() => toggle.isOn = !toggle.isOn);
                if (numbered) return false;
            }
            return false;
        }

        static bool Click(Action click)
        {
            bool was = inFrame;
            inFrame = true;
            try { click(); }
            finally { inFrame = was; }
            return true;
        }

        // Active objects in hierarchy order; a disabled Canvas, a CanvasGroup with alpha 0 or a zero scale hides its subtree,
        // a CanvasGroup that is not interactable or blocks no raycasts makes its subtree unusable.
        static IEnumerable<(GameObject go, int depth, bool usable)> ShownUI()
        {
            var list = new List<(GameObject, int, bool)>();
            foreach (var go in GameObject.all.ToArray())
                if (go.transform.parent == null) Walk(go, 0, true, list);
            return list;
        }

        static void Walk(GameObject go, int depth, bool usable, List<(GameObject, int, bool)> list)
        {
            if (!go.activeInHierarchy || go.transform.localScale.x == 0f || go.transform.localScale.y == 0f) return;
            var canvas = go.GetComponent<Canvas>();
            if (canvas != null && !canvas.enabled) return;
            foreach (var g in go.GetComponents<CanvasGroup>())
            {
                if (!g.enabled) continue;
                if (g.alpha <= 0f) return;
                if (!g.interactable || !g.blocksRaycasts) usable = false;
            }
            bool shown = canvas != null || Enabled<Graphic>(go) != null || Enabled<Selectable>(go) != null;
            if (shown) list.Add((go, depth, usable));
            foreach (var child in go.transform.children.ToArray())
                Walk(child.gameObject, shown ? depth + 1 : depth, usable, list);
        }

        static T Enabled<T>(GameObject go) where T : Behaviour
        {
            foreach (var c in go.GetComponents<T>())
                if (c.enabled) return c;
            return null;
        }

        static string Line(GameObject go, bool usable)
        {
            var button = Enabled<Button>(go);
            var toggle = Enabled<Toggle>(go);
            var sb = new StringBuilder();
            if (toggle != null) sb.Append(toggle.isOn ? "[x] " : "[ ] ").Append(go.name);
            else if (button != null) sb.Append('[').Append(go.name).Append(']');
            else sb.Append(go.name);
            Selectable selectable = (Selectable)toggle ?? button;
            if (selectable != null && !(selectable.interactable && usable)) sb.Append(" (disabled)");
            var text = Enabled<Text>(go);
            if (text != null) sb.Append(" \"").Append((text.text ?? "").Replace("\n", "\\n")).Append('"');
            var image = Enabled<Image>(go);
            Color32 tint = image != null ? image.color : Color.white;
            bool tinted = tint.r < 255 || tint.g < 255 || tint.b < 255 || tint.a < 255;
            if (image != null && (image.sprite != null || image.fillAmount < 1f || tinted))
            {
                sb.Append(" <").Append(image.sprite != null ? image.sprite.name : "no sprite");
                if (image.fillAmount < 1f) sb.Append(' ').Append((int)Math.Round(image.fillAmount * 100f)).Append('%');
                if (tinted) sb.Append(" #").Append(tint.r.ToString("X2")).Append(tint.g.ToString("X2")).Append(tint.b.ToString("X2"))
                    .Append(tint.a < 255 ? tint.a.ToString("X2") : "");
                sb.Append('>');
            }
            return sb.ToString();
        }
    }
}
