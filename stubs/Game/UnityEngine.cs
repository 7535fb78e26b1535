// Stand-in for the game engine's UI types that the mods call. Drawing is text (see Verse.Widgets),
// so positions, colours and groups are kept but not drawn.
namespace UnityEngine
{
    public struct Rect
    {
        public float x, y, width, height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }
    }

    public struct Vector2
    {
        public static readonly Vector2 zero = new Vector2(0f, 0f);
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }
    }

    public struct Color
    {
        public static readonly Color white = new Color(1f, 1f, 1f, 1f);
        public float r, g, b, a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }
    }

    public enum TextAnchor
    {
        UpperLeft,
    }

    public static class GUI
    {
        public static Color color = Color.white;

        public static void BeginGroup(Rect position) { }

        public static void EndGroup() { }
    }
}
