// Stand-in for the Unity engine's built-in components (Collider2D, Animator, ParticleSystem, AudioSource,
// SpriteRenderer, Camera, CanvasGroup, SortingGroup): only what the game's scripts call, plus the
// read-back members a host or test needs (Animator.AddEvent/triggers, AudioSource.played, ...).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    // Circle trigger: overlapping when the distance between the transforms' positions <= sum of radii.
    public class Collider2D : Behaviour { public float radius = 0.5f; }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly List<(string trigger, string message, object argument)> events = new List<(string, string, object)>();
        public List<string> triggers = new List<string>();   // every SetTrigger, in order

        // Host API: when `trigger` is set, SendMessage(message[, argument]) to this GameObject, as a clip's event would.
        public void AddEvent(string trigger, string message, object argument = null) => events.Add((trigger, message, argument));

        public void SetTrigger(string name)
        {
            triggers.Add(name);
            if (go == null) return;
            foreach (var e in events.ToArray())
                if (e.trigger == name)
                {
                    if (e.argument == null) go.SendMessage(e.message, SendMessageOptions.DontRequireReceiver);
                    else go.SendMessage(e.message, e.argument, SendMessageOptions.DontRequireReceiver);
                }
        }
        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out var v) && v;
        public void SetFloat(string name, float value) => floats[name] = value;
        public float GetFloat(string name) => floats.TryGetValue(name, out var v) ? v : 0f;
    }

    // Alive for `duration` seconds of scaled time after its object becomes active or after Play.
    public class ParticleSystem : Component
    {
        public float duration = 1f;
        bool playing, emissionEnabled = true;
        double startedAt;

        internal override void EngineEnable() => Restart();
        void Restart() { playing = true; startedAt = Time.timeD; }
        bool Alive => running && playing && Time.timeD - startedAt < duration - 1e-6;

        public bool isPlaying => Alive;
        public bool IsAlive() => IsAlive(true);
        public bool IsAlive(bool withChildren) => withChildren ? GetComponentsInChildren<ParticleSystem>().Any(p => p.Alive) : Alive;
        public void Play() => Play(true);
        public void Play(bool withChildren)
        {
            if (withChildren) foreach (var p in go.GetComponentsInChildren<ParticleSystem>(true)) p.Restart();
            else Restart();
        }
        public void Stop() => playing = false;

        public EmissionModule emission => new EmissionModule(this);
        public struct EmissionModule
        {
            readonly ParticleSystem system;
            internal EmissionModule(ParticleSystem system) { this.system = system; }
            public bool enabled { get => system.emissionEnabled; set => system.emissionEnabled = value; }
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool mute, loop;
        public float volume = 1f;
        public List<AudioClip> played = new List<AudioClip>();   // every PlayOneShot clip, in order
        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
        public void PlayOneShot(AudioClip clip) => played.Add(clip);
    }

    public class Renderer : Behaviour { }
    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Camera : Behaviour
    {
        public static Camera main => EngineLoop.FindAll<Camera>().FirstOrDefault(c => c.running && c.tag == "MainCamera");
    }

    public class CanvasGroup : Behaviour { public float alpha = 1f; }
}

namespace UnityEngine.Rendering
{
    public class SortingGroup : Behaviour { public int sortingOrder; }
}
