/*
 * Applies image effects from the Colorful package to a camera by adding the matching component.
 * AddFilterByType first removes any BaseEffect or LookupFilter3D already present, so it leaves at
 * most one new filter. Each Add method assigns shaders found by name and, for some filters, fixed
 * tuning values.
 */
using Colorful;
using Colorful.Vintage;
using UnityEngine;

namespace GARVETEC.PhotoEditor {
  public class FilterUtil : MonoBehaviour {
    /// <summary>
    /// Removes at most one BaseEffect and one LookupFilter3D, whichever GetComponent finds first.
    /// Destroy completes later in the frame, so both still show up in GetComponent until then.
    /// </summary>
    public static void RemoveFilters(Camera camera) {
      BaseEffect effect = camera.GetComponent<BaseEffect>();
      if (effect != null) {
        Destroy(effect);
      }

      LookupFilter3D lookup = camera.GetComponent<LookupFilter3D>();
      if (lookup != null) {
        Destroy(lookup);
      }
    }

    /// <summary>
    /// Any type that is not listed, including the default case, leaves the camera with no filter.
    /// </summary>
    public static void AddFilterByType(FilterType filterType, Camera camera) {
      RemoveFilters(camera);

      switch (filterType) {
        case FilterType.Wiggle:
          AddWiggleFilter(camera);
          break;
        case FilterType.AnalogTv:
          AddAnalogTvFilter(camera);
          break;
        case FilterType.Halftone:
          AddHalftoneFilter(camera);
          break;
        case FilterType.Led:
          AddLedFilter(camera);
          break;
        case FilterType.VintageAmaro:
          AddVintageAmaroFilter(camera);
          break;
        case FilterType.VintageToaster:
          AddVintageToasterFilter(camera);
          break;
        default:
          break;
      }
    }

    /// <summary>
    /// Shader.Find returns null for a shader that is not included in the build, so these names must
    /// match shaders that ship with the game.
    /// </summary>
    public static void AddWiggleFilter(Camera camera) {
      Wiggle wiggle = camera.gameObject.AddComponent<Wiggle>();
      wiggle.Shader = Shader.Find("Hidden/Colorful/Wiggle");
    }

    public static void AddAnalogTvFilter(Camera camera) {
      AnalogTV tv = camera.gameObject.AddComponent<AnalogTV>();
      tv.Shader = Shader.Find("Hidden/Colorful/Analog TV");
    }

    public static void AddHalftoneFilter(Camera camera) {
      Halftone halftone = camera.gameObject.AddComponent<Halftone>();
      halftone.Shader = Shader.Find("Hidden/Colorful/Halftone");
      halftone.Scale = 3.75f;
    }

    public static void AddLedFilter(Camera camera) {
      Led led = camera.gameObject.AddComponent<Led>();
      led.Shader = Shader.Find("Hidden/Colorful/Led");
      led.Scale = 120;
      led.Shape = 1.5f;
      led.AutomaticRatio = true;
      led.Brightness = 1;
    }

    /// <summary>
    /// Both vintage filters use the same component and shaders at full amount and differ only in
    /// the Filter value.
    /// </summary>
    public static void AddVintageAmaroFilter(Camera camera) {
      VintageFast amaro = camera.gameObject.AddComponent<VintageFast>();
      amaro.Shader2D = Shader.Find("Hidden/Colorful/Lookup Filter 2D");
      amaro.Shader3D = Shader.Find("Hidden/Colorful/Lookup Filter 3D");
      amaro.Filter = InstragramFilter.Amaro;
      amaro.Amount = 1.0f;
    }

    public static void AddVintageToasterFilter(Camera camera) {
      VintageFast toaster = camera.gameObject.AddComponent<VintageFast>();
      toaster.Shader2D = Shader.Find("Hidden/Colorful/Lookup Filter 2D");
      toaster.Shader3D = Shader.Find("Hidden/Colorful/Lookup Filter 3D");
      toaster.Filter = InstragramFilter.Toaster;
      toaster.Amount = 1.0f;
    }
  }
}
