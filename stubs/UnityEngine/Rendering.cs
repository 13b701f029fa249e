// Stand-in for Unity's render pipeline volumes (UnityEngine.Rendering and
// UnityEngine.Rendering.Universal): a profile holds the overrides whose values the game animates.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Rendering
{
    public class VolumeParameter<T>
    {
        public T value;
        public VolumeParameter(T value) => this.value = value;
    }

    public class ClampedFloatParameter : VolumeParameter<float>
    {
        /// <summary>
        /// min and max are ignored, so the value is never clamped, unlike Unity's
        /// ClampedFloatParameter.
        /// </summary>
        public ClampedFloatParameter(float value, float min, float max) : base(value) { }
    }

    public class ColorParameter : VolumeParameter<Color>
    {
        public ColorParameter(Color value) : base(value) { }
    }

    public class VolumeComponent { }

    public class VolumeProfile : Object
    {
        public List<VolumeComponent> components = new List<VolumeComponent>();

        /// <summary>
        /// A second component of the same type is allowed here, which Unity's Add rejects with an
        /// exception.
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

    public class Volume : Behaviour
    {
        public VolumeProfile profile;
    }
}

namespace UnityEngine.Rendering.Universal
{
    public sealed class Vignette : VolumeComponent
    {
        public ClampedFloatParameter intensity = new ClampedFloatParameter(0, 0, 1);
    }

    public sealed class ColorAdjustments : VolumeComponent
    {
        public ColorParameter colorFilter = new ColorParameter(Color.white);
    }
}
