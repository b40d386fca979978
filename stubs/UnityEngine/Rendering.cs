// Stand-in for the Unity engine: renderers, Camera (orthographic math) and Canvas; nothing is drawn.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public Material material { get; set; }
        public string sortingLayerName { get; set; } = "Default";
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    // Orthographic: the screen shows orthographicSize world units above and below the camera's position, facing its forward.
    public sealed class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5f;

        static readonly List<Camera> s_All = new List<Camera>();
        public Camera() { s_All.RemoveAll(c => c.m_Destroyed); s_All.Add(this); }

        // The first enabled camera on an active object.
        public static Camera main => s_All.FirstOrDefault(c => c.isActiveAndEnabled && !c.gameObject.m_IsAsset);

        float UnitsPerPixel => orthographicSize * 2f / Screen.height;

        public Vector3 ScreenToWorldPoint(Vector3 p) =>
            transform.position + transform.right * ((p.x - Screen.width * 0.5f) * UnitsPerPixel) + transform.up * ((p.y - Screen.height * 0.5f) * UnitsPerPixel) + transform.forward * p.z;
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            var d = p - transform.position;
            return new Vector3(Vector3.Dot(d, transform.right) / UnitsPerPixel + Screen.width * 0.5f, Vector3.Dot(d, transform.up) / UnitsPerPixel + Screen.height * 0.5f, Vector3.Dot(d, transform.forward));
        }
        public Ray ScreenPointToRay(Vector3 p) => new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, 0)), transform.forward);
    }

    public sealed class Canvas : Behaviour
    {
        public Camera worldCamera { get; set; }
    }
}
