using UnityEngine.Rendering.PostProcessing;

namespace RetroLookPro.Enums
{
    // Warp shapes: the first blits with pass 0, any other with pass 1.
    public enum WarpMode
    {
        Bend,
        Bulge
    }

    [System.Serializable]
    public sealed class WarpModeParameter : ParameterOverride<WarpMode> { }
}
