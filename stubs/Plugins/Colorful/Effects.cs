// Stands in for Colorful FX (camera image effects used by the photo editor): components that hold
// the settings the game sets; nothing is rendered.
using UnityEngine;

namespace Colorful
{
    public class BaseEffect : MonoBehaviour
    {
        public Shader Shader;
    }

    public class Wiggle : BaseEffect
    {
    }

    public class AnalogTV : BaseEffect
    {
    }

    public class Halftone : BaseEffect
    {
        public float Scale;
    }

    public class Led : BaseEffect
    {
        public float Scale;
        public float Shape;
        public bool AutomaticRatio;
        public float Brightness;
    }

    public class LookupFilter : BaseEffect
    {
    }

    public class LookupFilter3D : MonoBehaviour
    {
        public Shader Shader2D;
        public Shader Shader3D;
        public float Amount;
    }

    public class VintageFast : LookupFilter3D
    {
        public Vintage.InstragramFilter Filter;
    }
}

namespace Colorful.Vintage
{
    // Spelled as the library spells it.
    public enum InstragramFilter
    {
        Amaro,
        Toaster
    }
}
