// Stand-in for UnityEngine.Texture.
namespace UnityEngine
{
    public class Texture : Object
    {
        public int width;
        public int height;
    }
}
