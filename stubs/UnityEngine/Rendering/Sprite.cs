// Stand-in for Unity's Sprite: a named placeholder image with a size in world units (there is no
// texture). The constructor and size are not Unity API: Unity makes sprites from textures; the
// host makes them here.
namespace UnityEngine
{
    public sealed class Sprite : Object
    {
        public Sprite() : this("Sprite", Vector2.one) { }
        public Sprite(string name, Vector2 size) { this.name = name; this.size = size; }

        /// <summary>Not a Unity API: width and height in world units (1x1 by default).</summary>
        public Vector2 size { get; set; }
    }
}
