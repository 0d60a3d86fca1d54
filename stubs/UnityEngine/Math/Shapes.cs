// Stand-ins for Unity's plain value types Rect, Bounds, RectOffset, LayerMask and Gradient.
namespace UnityEngine
{
    public struct Rect
    {
        public float x { get; set; }
        public float y { get; set; }
        public float width { get; set; }
        public float height { get; set; }
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    }

    // An axis-aligned box given by its center and size.
    public struct Bounds
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; }
        public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }
    }

    public class RectOffset
    {
        public int left, right, top, bottom;
        public RectOffset() : this(0, 0, 0, 0) { }
        public RectOffset(int left, int right, int top, int bottom) { this.left = left; this.right = right; this.top = top; this.bottom = bottom; }
    }

    // A bit mask of layers, used as an int.
    public struct LayerMask
    {
        public int value { get; set; }
        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int bits) => new LayerMask { value = bits };
    }

    // Only named by the game's data (a particle colour field); no member is called.
    public class Gradient { }
}
