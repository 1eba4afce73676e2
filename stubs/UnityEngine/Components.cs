// Plain stand-in for the Unity engine, written from this project's calls: the state that the
// scripts set on renderers, sounds, particles and animators, which the host's screen reads. Nothing
// is drawn or played; art and sound are blank placeholders.
using System.Collections.Generic;

namespace UnityEngine {
    public class Sprite : Object {
        public Bounds bounds;
        public Sprite(string name, Vector3 size) { this.name = name; bounds.size = size; }
    }

    public class TextAsset : Object {
        public string text;
        public TextAsset(string text) { this.text = text; }
    }

    public class AudioClip : Object {
        public float length;
        public AudioClip(string name, float length) { this.name = name; this.length = length; }
    }

    public class SpriteRenderer : Component {
        public Color color = Color.white;
        public Sprite sprite;
        public bool enabled = true;
        public bool flipY;
    }

    public class SpriteMask : Component {
        public Sprite sprite;
        public float alphaCutoff;
    }

    public class Rigidbody2D : Component {
        public bool simulated = true;
    }

    public class CanvasRenderer : Component {
        float alpha = 1;
        public void SetAlpha(float value) { alpha = value; }
        public float GetAlpha() { return alpha; }
    }

    public class Camera : Behaviour {
        /// <summary>From the camera through the screen point along +z, a screen unit to a world unit.</summary>
        public Ray ScreenPointToRay(Vector3 pos) {
            return new Ray(transform.position + new Vector3(pos.x, pos.y), new Vector3(0, 0, 1));
        }
    }

    /// <summary>Its time runs while it plays and goes back to 0 when the clip ends.</summary>
    public class AudioSource : Behaviour {
        public float volume = 1, pitch = 1, panStereo, time;
        public AudioClip clip;
        public bool loop;

        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }

        public void Stop() {
            isPlaying = false;
            time = 0;
        }

        internal override void Tick() {
            if (!isPlaying || clip == null) { return; }
            time += Time.unscaledDeltaTime;
            if (time >= clip.length) {
                time = 0;
                isPlaying = loop;
            }
        }
    }

    public class ParticleSystem : Component {
        float speed = 5, rate = 10, simulation = 1;

        public MainModule main { get { return new MainModule { system = this }; } }
        public EmissionModule emission { get { return new EmissionModule { system = this }; } }

        /// <summary>Writes through to its system, as a copy kept by a script must.</summary>
        public struct MainModule {
            internal ParticleSystem system;
            public float startSpeedMultiplier { get { return system.speed; } set { system.speed = value; } }
            public float simulationSpeed { get { return system.simulation; } set { system.simulation = value; } }
        }

        public struct EmissionModule {
            internal ParticleSystem system;
            public float rateOverTimeMultiplier { get { return system.rate; } set { system.rate = value; } }
        }
    }

    public struct AnimatorStateInfo {
        public int shortNameHash;
    }

    /// <summary>
    /// Its controller, an engine asset, stands in as an entry state, placeholder clips of 1 s for
    /// any other state played, and messages that the host ties to a bool parameter's change.
    /// </summary>
    public class Animator : Behaviour {
        static readonly Dictionary<int, string> names = new Dictionary<int, string>();
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        readonly List<(string parameter, bool value, string message)> events = new List<(string, bool, string)>();
        string state;
        float stateTime;

        public string entryState;
        public IReadOnlyDictionary<string, object> Parameters { get { return parameters; } }

        public static int StringToHash(string name) {
            var hash = name.GetHashCode();
            names[hash] = name;
            return hash;
        }

        public void OnBoolChange(string parameter, bool value, string message) { events.Add((parameter, value, message)); }

        public void Play(string stateName) {
            state = stateName;
            stateTime = 0;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) {
            return new AnimatorStateInfo { shortNameHash = StringToHash(state ?? entryState) };
        }

        public void SetFloat(int id, float value) { parameters[names[id]] = value; }
        public void SetBool(string name, bool value) { SetBool(StringToHash(name), value); }

        /// <summary>A first setting is no change.</summary>
        public void SetBool(int id, bool value) {
            object old;
            var changed = parameters.TryGetValue(names[id], out old) && (bool) old != value;
            parameters[names[id]] = value;
            if (!changed) { return; }
            foreach (var e in events) {
                if (e.parameter != names[id] || e.value != value) { continue; }
                foreach (var c in gameObject.GetComponents<MonoBehaviour>()) { Engine.Call(c, e.message); }
            }
        }

        internal override void Tick() {
            if (state == null || !enabled) { return; }
            stateTime += Time.deltaTime;
            if (stateTime >= 1) { state = null; }
        }

        internal override void Cloned() {
            base.Cloned();
            parameters = new Dictionary<string, object>(parameters);
        }
    }
}
