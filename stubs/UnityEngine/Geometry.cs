// Stand-in for the engine's box and rectangle maths (UnityEngine.Bounds, Rect): plain own code, only what the scripts use.
using System;

namespace UnityEngine
{
    public struct Bounds
    {
        public Vector3 center;
        Vector3 ext;

        public Bounds(Vector3 center, Vector3 size) { this.center = center; ext = size * 0.5f; }

        public Vector3 extents { get => ext; set => ext = value; }
        public Vector3 size { get => ext * 2f; set => ext = value * 0.5f; }
        public Vector3 min => center - ext;
        public Vector3 max => center + ext;

        public bool Contains(Vector3 p)
        {
            Vector3 lo = min, hi = max;
            return p.x >= lo.x && p.x <= hi.x && p.y >= lo.y && p.y <= hi.y && p.z >= lo.z && p.z <= hi.z;
        }

        public bool Intersects(Bounds o)
        {
            Vector3 a = min, b = max, c = o.min, d = o.max;
            return a.x <= d.x && b.x >= c.x && a.y <= d.y && b.y >= c.y && a.z <= d.z && b.z >= c.z;
        }

        public override string ToString() => $"Center: {center}, Extents: {ext}";
    }

    public struct Rect
    {
        public float x, y, width, height;

        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }

        public Vector2 position => new Vector2(x, y);
        public Vector2 size => new Vector2(width, height);
        public Vector2 center => new Vector2(x + width / 2f, y + height / 2f);

        /// <summary>
        /// A negative width or height still contains points here. Unity's Contains(Vector2) takes x
        /// to x + width as given, so such a rect contains no point there.
        /// </summary>
        public bool Contains(Vector2 p) =>
            p.x >= Math.Min(x, x + width) && p.x < Math.Max(x, x + width) && p.y >= Math.Min(y, y + height) && p.y < Math.Max(y, y + height);

        public override string ToString() => FormattableString.Invariant($"(x:{x:F2}, y:{y:F2}, width:{width:F2}, height:{height:F2})");
    }
}
