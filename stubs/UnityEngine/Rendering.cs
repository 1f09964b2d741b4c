// Stand-ins for Unity's camera, render settings, materials, renderers, particles, textures and
// curves (Unity isn't available here): plain values, nothing is drawn.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float farClipPlane = 1000;

        /// <summary>The first enabled camera tagged "MainCamera".</summary>
        public static Camera main
        {
            get { return FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera")); }
        }
    }

    public static class RenderSettings
    {
        public static bool fog;
        public static float fogStartDistance;
        public static float fogEndDistance = 300;
    }

    public static class Gizmos
    {
        public static Color color;
    }

    public class Material : Object
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();

        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        public Color GetColor(string propertyName)
        {
            return colors.TryGetValue(propertyName, out Color c) ? c : Color.white;
        }

        public void SetColor(string propertyName, Color value)
        {
            colors[propertyName] = value;
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        /// <summary>
        /// A plain field here, so every reader gets the same object, unlike Unity, where reading
        /// Renderer.material makes this renderer its own copy.
        /// </summary>
        public Material material;
    }

    public class MeshRenderer : Renderer { }

    public class TrailRenderer : Renderer { }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }

        /// <summary>
        /// Nothing here sets isPlaying back to false, unlike Unity, where it turns false once the
        /// system is stopped or finishes.
        /// </summary>
        public void Play() { isPlaying = true; }
    }

    public class Texture2D : Object
    {
        public int width, height;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    /// <summary>A curve asset; the tween stand-in eases linearly whatever its keys.</summary>
    public class AnimationCurve { }
}
