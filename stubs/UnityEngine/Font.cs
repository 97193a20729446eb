// Stand-in for UnityEngine.Font: a placeholder, named.
namespace UnityEngine
{
    public class Font : Object
    {
    }
}
