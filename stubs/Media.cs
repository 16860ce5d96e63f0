// Stand-in for the game engine (UnityEngine): renderers, animation, audio, video and the camera. They
// keep the state the scripts set so that it can be read back; nothing is drawn or heard. Not the
// engine; a plain replacement.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Art asset placeholder; it carries only a name.</summary>
    public class Sprite : Object { }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public bool flipX { get; set; }
    }

    public class LineRenderer : Renderer
    {
        private List<Vector3> positions = new List<Vector3>();
        public Color startColor { get; set; } = Color.white;
        public Color endColor { get; set; } = Color.white;

        public int positionCount
        {
            get => positions.Count;
            set
            {
                while (positions.Count > value) positions.RemoveAt(positions.Count - 1);
                while (positions.Count < value) positions.Add(Vector3.zero);
            }
        }

        public void SetPosition(int index, Vector3 position) => positions[index] = position;
        public Vector3 GetPosition(int index) => positions[index];
        public void SetPositions(Vector3[] newPositions) { for (int i = 0; i < newPositions.Length && i < positions.Count; i++) positions[i] = newPositions[i]; }
        public int GetPositions(Vector3[] result) { int n = System.Math.Min(result.Length, positions.Count); positions.CopyTo(0, result, 0, n); return n; }
    }

    public struct AnimatorStateInfo
    {
        internal string state;
        public bool IsName(string name) => state == name;
    }

    /// <summary>Keeps the played state and the parameters set.</summary>
    public class Animator : Behaviour
    {
        private string state = "";
        private readonly Dictionary<string, int> ints = new Dictionary<string, int>();
        private readonly HashSet<string> triggers = new HashSet<string>();

        public void Play(string stateName) => state = stateName;
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { state = state };
        public void SetTrigger(string name) => triggers.Add(name);
        public bool GetBool(string name) => triggers.Contains(name);
        public void SetInteger(string name, int value) => ints[name] = value;
        public int GetInteger(string name) => ints.TryGetValue(name, out int v) ? v : 0;
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { objectName = name, length = (float)lengthSamples / frequency };
    }

    /// <summary>Plays for the clip's length in game time.</summary>
    public class AudioSource : Behaviour
    {
        private float playEnd = -1f, oneShotEnd = -1f;
        public AudioClip clip { get; set; }
        public bool isPlaying => Time.time < playEnd || Time.time < oneShotEnd;
        public void Play() => playEnd = clip == null ? -1f : Time.time + clip.length;
        public void Stop() => playEnd = oneShotEnd = -1f;
        public void PlayOneShot(AudioClip oneShot) => oneShotEnd = System.Math.Max(oneShotEnd, Time.time + oneShot.length);
    }

    public class ParticleSystem : Component { }

    /// <summary>A plain orthographic camera: one screen unit is one world unit from its position.</summary>
    public class Camera : Behaviour
    {
        public static Camera main
        {
            get
            {
                foreach (var go in GameObject.FindGameObjectsWithTag("MainCamera"))
                    if (go.GetComponent<Camera>() is Camera cam && cam.enabled) return cam;
                return null;
            }
        }

        public Vector3 ScreenToWorldPoint(Vector3 position) =>
            transform.position + transform.right * position.x + transform.up * position.y + transform.forward * position.z;

        public Ray ScreenPointToRay(Vector3 position) =>
            new Ray(transform.position + transform.right * position.x + transform.up * position.y, transform.forward);
    }

    /// <summary>Editor drawing; there is no editor here, so nothing is drawn.</summary>
    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
    }
}

namespace UnityEngine.Rendering.Universal
{
    public class Light2D : Behaviour
    {
        public Color color { get; set; } = Color.white;
    }
}

namespace UnityEngine.Video
{
    /// <summary>Keeps the url and whether it plays.</summary>
    public class VideoPlayer : Behaviour
    {
        public string url { get; set; } = "";
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
    }
}
