// Stand-in for UnityEngine.Camera: an orthographic camera; viewport and world points map both ways.
namespace UnityEngine
{
    public class Camera : Component
    {
        public int cullingMask = -1;
        public float orthographicSize = 1;

        float halfWidth
        {
            get { return orthographicSize * Screen.width / Screen.height; }
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 d = position - transform.position;
            return new Vector3(d.x / (2 * halfWidth) + 0.5f, d.y / (2 * orthographicSize) + 0.5f, d.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            return transform.position + new Vector3((position.x - 0.5f) * 2 * halfWidth, (position.y - 0.5f) * 2 * orthographicSize, position.z);
        }
    }
}
