// Plain stand-in for the Unity engine: renderers, lights, sound and animation as plain data, with
// animator and audio time kept by the frame loop. Nothing is drawn or heard.
namespace UnityEngine
{
    public class Sprite : Object { }

    public class RuntimeAnimatorController : Object { }

    public class Material : Object
    {
        public Color color { get; set; } = Color.white;
    }

    public class Renderer : Component
    {
        private Material[] shared = new Material[1];

        public bool enabled { get; set; } = true;
        public Material material { get => shared[0]; set => shared[0] = value; }
        public Material sharedMaterial { get => shared[0]; set => shared[0] = value; }

        /// <summary>
        /// A copy: changes reach the renderer only when the array is set back.
        /// </summary>
        public Material[] materials { get => (Material[])shared.Clone(); set => shared = (Material[])value.Clone(); }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public bool flipX { get; set; }
    }

    public class MeshRenderer : Renderer { }

    public class Light : Behaviour
    {
        public float intensity { get; set; } = 1;
    }

    public static class RenderSettings
    {
        public static float ambientIntensity { get; set; } = 1;
    }

    public class AudioClip : Object
    {
        public float length { get; set; }
    }

    public class AudioSource : Behaviour
    {
        private bool playing;
        private float playTime;

        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public float volume { get; set; } = 1;

        /// <summary>
        /// Until the clip's length has passed, or for good when it loops.
        /// </summary>
        public bool isPlaying => playing && clip && (loop || playTime < clip.length);

        public void Play()
        {
            playing = true;
            playTime = 0;
        }

        internal void Advance(float deltaTime) => playTime += deltaTime;
    }

    public class Animator : Behaviour
    {
        private string state = "";
        private float stateTime;

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        public void Play(string stateName)
        {
            state = stateName;
            stateTime = 0;
        }

        /// <summary>
        /// Every state lasts one second: normalizedTime grows by 1 a second.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new(state, stateTime);

        internal void Advance(float deltaTime) => stateTime += deltaTime;
    }

    public struct AnimatorStateInfo
    {
        private readonly string state;

        internal AnimatorStateInfo(string state, float normalizedTime)
        {
            this.state = state;
            this.normalizedTime = normalizedTime;
        }

        public float normalizedTime { get; }
        public bool IsName(string name) => state == name;
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixerSnapshot : Object
    {
        /// <summary>
        /// Host-facing, not Unity API: the snapshot last transitioned to.
        /// </summary>
        public static AudioMixerSnapshot LastTaken { get; private set; }

        public void TransitionTo(float timeToReach) => LastTaken = this;
    }
}
