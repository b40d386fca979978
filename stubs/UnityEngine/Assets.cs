// Stand-in for the Unity engine: asset types (Texture, Texture2D, Sprite, Material); blank placeholders that hold values.
namespace UnityEngine
{
    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }

        // A blank placeholder sprite.
        internal static Sprite Blank(string name) => new Sprite { name = name, texture = new Texture2D(2, 2) { name = name }, rect = new Rect(0, 0, 2, 2) };
    }

    public class Material : Object { }
}
