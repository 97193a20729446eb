// Stand-in for UnityEngine.Material: a placeholder with its shader.
namespace UnityEngine
{
    public class Material : Object
    {
        public Shader shader;

        internal Material()
        {
        }

        public Material(Shader shader)
        {
            this.shader = shader;
        }
    }
}
