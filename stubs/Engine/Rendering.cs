// Stand-in for UnityEngine's camera, renderers, audio, particles and animator. The camera does the
// real orthographic screen/world maths; the others only hold their state and draw or play nothing.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public float aspect { get { return (float)Screen.width / Screen.height; } }

        /// <summary>The enabled camera tagged MainCamera.</summary>
        public static Camera main
        {
            get { return FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.gameObject.tag == "MainCamera"); }
        }

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            float lx = (p.x / Screen.width * 2f - 1f) * orthographicSize * aspect;
            float ly = (p.y / Screen.height * 2f - 1f) * orthographicSize;
            return transform.position + transform.right * lx + transform.up * ly + transform.forward * p.z;
        }

        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            Vector3 d = w - transform.position;
            float lx = Vector3.Dot(d, transform.right), ly = Vector3.Dot(d, transform.up), lz = Vector3.Dot(d, transform.forward);
            return new Vector3((lx / (orthographicSize * aspect) + 1f) * 0.5f * Screen.width, (ly / orthographicSize + 1f) * 0.5f * Screen.height, lz);
        }

        public Ray ScreenPointToRay(Vector3 p)
        {
            return new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, 0f)), transform.forward);
        }
    }

    public class Material : Object
    {
        public Color color = Color.white;
        readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
        public void SetTextureOffset(string name, Vector2 offset) { offsets[name] = offset; }
    }

    public class Renderer : Component
    {
        [SerializeField] bool m_Enabled = true;
        Material instance;
        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        public Material material
        {
            get { return instance ?? (instance = new Material()); }
            set { instance = value; }
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class LineRenderer : Renderer
    {
        /// <summary>Two positions, as a new LineRenderer has in Unity.</summary>
        readonly List<Vector3> points = new List<Vector3> { Vector3.zero, new Vector3(0f, 0f, 1f) };
        public int numPositions
        {
            get { return points.Count; }
            set { while (points.Count < value) points.Add(Vector3.zero); if (points.Count > value) points.RemoveRange(value, points.Count - value); }
        }
        public void SetPosition(int index, Vector3 position) { points[index] = position; }
    }

    public class TrailRenderer : Renderer
    {
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, int> ints = new Dictionary<string, int>();
        public void SetInteger(string name, int value) { ints[name] = value; }
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip lastPlayed { get; private set; }
        public void PlayOneShot(AudioClip clip, float volumeScale = 1f) { lastPlayed = clip; }
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume = 1f) { }
    }

    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawLine(Vector3 from, Vector3 to) { }
    }
}
