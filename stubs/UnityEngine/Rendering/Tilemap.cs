// Stand-in for Unity's UnityEngine.Tilemaps namespace: GroundedElement imports it but uses none of
// its members, so it holds only the Tilemap component type, without members.
namespace UnityEngine.Tilemaps
{
    public sealed class Tilemap : Behaviour
    {
    }
}
