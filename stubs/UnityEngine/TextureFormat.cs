// Stand-in for UnityEngine.TextureFormat.
namespace UnityEngine
{
    public enum TextureFormat
    {
        ARGB32 = 5
    }
}
