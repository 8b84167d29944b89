// Stands in for UnityEngine's rendering, audio and camera types: they keep the values set on them and draw nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public Material material { get; set; }
    }

    public class SpriteRenderer : Renderer
    {
        public Color color { get; set; } = Color.white;
        public Sprite sprite { get; set; }
    }

    public class TrailRenderer : Renderer
    {
        public void Clear() { }
    }

    public class Sprite : Object { }

    public class AudioClip : Object { }

    public class Shader : Object
    {
        internal static readonly HashSet<string> known = new HashSet<string>();
        static readonly Dictionary<string, int> ids = new Dictionary<string, int>();

        /// <summary>
        /// Only names added to known are found, and each call makes a new Shader object, whereas
        /// Unity returns the same shader asset every time.
        /// </summary>
        public static Shader Find(string n) => n != null && known.Contains(n) ? new Shader { name = n } : null;

        public static int PropertyToID(string n)
        {
            if (!ids.TryGetValue(n, out int id)) ids[n] = id = ids.Count + 1;
            return id;
        }
    }

    public class Material : Object
    {
        readonly Dictionary<int, float> floats = new Dictionary<int, float>();
        public Material(Shader s) => shader = s;
        public Shader shader { get; set; }
        public void SetFloat(int id, float v) => floats[id] = v;
        public float GetFloat(int id) => floats.TryGetValue(id, out float v) ? v : 0;
    }

    public class ParticleSystem : Component
    {
        bool playing;
        float duration;
        MinMaxCurve startLifetime;
        MinMaxGradient lifetimeColor;

        public bool isPlaying => playing;
        public void Play() => playing = true;
        public void Stop() => playing = false;
        public void Clear() { }
        public MainModule main => new MainModule(this);
        public ColorOverLifetimeModule colorOverLifetime => new ColorOverLifetimeModule(this);

        public struct MainModule
        {
            readonly ParticleSystem system;
            internal MainModule(ParticleSystem system) => this.system = system;
            public float duration { get => system.duration; set => system.duration = value; }
            public MinMaxCurve startLifetime { get => system.startLifetime; set => system.startLifetime = value; }
        }

        public struct ColorOverLifetimeModule
        {
            readonly ParticleSystem system;
            internal ColorOverLifetimeModule(ParticleSystem system) => this.system = system;
            public MinMaxGradient color { get => system.lifetimeColor; set => system.lifetimeColor = value; }
        }

        public struct MinMaxCurve
        {
            public MinMaxCurve(float constant) => this.constant = constant;
            public float constant { get; set; }
            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
        }

        public struct MinMaxGradient
        {
            public MinMaxGradient(Gradient gradient) { this.gradient = gradient; }
            public Gradient gradient { get; set; }
            public static implicit operator MinMaxGradient(Gradient gradient) => new MinMaxGradient(gradient);
        }
    }

    public class AudioSource : Behaviour
    {
        internal int oneShots;
        public float volume { get; set; } = 1;
        public void PlayOneShot(AudioClip c) => oneShots++;
    }

    public class TextMesh : Component
    {
        public string text { get; set; } = "";
        public Color color { get; set; } = Color.white;
        public int fontSize { get; set; }
    }

    public class Camera : Behaviour
    {
        float? fixedAspect;

        public static Camera main
        {
            get
            {
                foreach (Camera c in FindObjectsOfType<Camera>())
                    if (c.isActiveAndEnabled && c.gameObject.tag == "MainCamera") return c;
                return null;
            }
        }

        public Color backgroundColor { get; set; }
        public float orthographicSize { get; set; } = 5;
        public float aspect { get => fixedAspect ?? (float)Screen.width / Screen.height; set => fixedAspect = value; }

        /// <summary>
        /// Both conversions treat the camera as orthographic and ignore its rotation, unlike Unity,
        /// which uses the camera's projection and full transform.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x / Screen.width * 2 - 1) * orthographicSize * aspect, c.y + (p.y / Screen.height * 2 - 1) * orthographicSize, p.z + c.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3(((p.x - c.x) / (orthographicSize * aspect) + 1) / 2 * Screen.width, ((p.y - c.y) / orthographicSize + 1) / 2 * Screen.height, p.z - c.z);
        }
    }

    public static class GUI
    {
        internal static string lastLabel;
        /// <summary>
        /// Draws nothing and only keeps the text of the last call.
        /// </summary>
        public static void Label(Rect r, string t, GUIStyle s) => lastLabel = t;
    }

    public class GUIStyle
    {
        public GUIStyleState normal { get; set; } = new GUIStyleState();
        public int fontSize { get; set; }
        public TextAnchor alignment { get; set; }
    }

    public class GUIStyleState
    {
        public Color textColor { get; set; }
    }

    public class Rigidbody : Component
    {
        public float maxAngularVelocity { get; set; } = 7;
        public Vector3 angularVelocity { get; set; }

        // Acceleration mode: the torque changes the spin by torque x frame time, capped at maxAngularVelocity.
        public void AddRelativeTorque(Vector3 t, ForceMode m)
        {
            // The mode is ignored, the torque is not turned into the body's local axes, and the
            // spin changes at once, whereas Unity applies it in local space at the next physics
            // step.
            Vector3 w = angularVelocity + t * Time.deltaTime;
            angularVelocity = w.magnitude > maxAngularVelocity ? w.normalized * maxAngularVelocity : w;
        }
    }
}
