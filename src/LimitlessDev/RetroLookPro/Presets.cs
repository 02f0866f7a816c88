/*
 * Serializable data for color palettes: a palette asset wraps one effectPreset holding a name, a
 * color count, color and pixel arrays and a changed flag.
 */
using System.Collections.Generic;
using UnityEngine;

namespace LimitlessDev.RetroLookPro
{
    [System.Serializable]


  

    public class ColorPalettePreset : ScriptableObject
    {

        public effectPreset preset;

    }


    [System.Serializable]
    public class effectPreset
    {

        public string effectName;
        public int numberOfColors;
        public Color32[] palette;

        public bool changed;

        public Color32[] pixels;

    }

    [System.Serializable]
    public class effectPresets : ScriptableObject
    {

        /// <summary>
        /// A separate asset that groups palette assets into one list.
        /// </summary>
        public List<ColorPalettePreset> presetsList;


    }

 
}
