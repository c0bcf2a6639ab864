// Plain stand-in for the Unity engine: the post-processing volume and its bloom, as plain data.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Rendering
{
    public class Volume : Behaviour
    {
        public VolumeProfile sharedProfile { get; set; }
    }

    public class VolumeProfile : Object
    {
        private readonly List<VolumeComponent> components = new();

        /// <summary>
        /// Adding a second component of the same type succeeds here, unlike Unity, which throws
        /// InvalidOperationException.
        /// </summary>
        public T Add<T>() where T : VolumeComponent, new()
        {
            var component = new T();
            components.Add(component);
            return component;
        }

        public bool TryGet<T>(out T component) where T : VolumeComponent
        {
            component = components.OfType<T>().FirstOrDefault();
            return component != null;
        }
    }

    public class VolumeComponent : Object { }

    public class FloatParameter
    {
        public FloatParameter(float value) => this.value = value;

        public float value { get; set; }
    }
}

namespace UnityEngine.Rendering.Universal
{
    public sealed class Bloom : VolumeComponent
    {
        public FloatParameter intensity { get; } = new(0);
    }
}
