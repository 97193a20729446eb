// Stand-in for UnityEngine.BoxCollider: marks an object that catches touches.
namespace UnityEngine
{
    public class BoxCollider : Component
    {
    }
}
