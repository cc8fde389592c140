// Stand-in for Unity's orthographic Camera (the engine does not run here).
namespace UnityEngine
{
    // Screen centre = camera position; pixels per world unit = Screen.height / (2 * orthographicSize).
    public class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 540f;

        float PixelsPerUnit => Screen.height / (2f * orthographicSize);
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            var c = transform.position; float k = PixelsPerUnit;
            return new Vector3((p.x - c.x) * k + Screen.width / 2f, (p.y - c.y) * k + Screen.height / 2f, p.z - c.z);
        }
        public Vector3 ScreenToWorldPoint(Vector3 s)
        {
            var c = transform.position; float k = PixelsPerUnit;
            return new Vector3((s.x - Screen.width / 2f) / k + c.x, (s.y - Screen.height / 2f) / k + c.y, s.z + c.z);
        }
    }
}
