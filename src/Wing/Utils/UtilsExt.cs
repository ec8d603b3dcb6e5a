/*
 * Extension helpers for lenient number parsing and for packing an int into a color and back.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.Rendering;

namespace Wing.Utils
{
    public static class UtilsExt
    {
        /// <summary>
        /// ToInt and ToFloat return 0 when the text does not parse.
        /// </summary>
        public static int ToInt(this string s)
        {
            int res = 0;
            int.TryParse(s, out res);
            return res;
        }

        public static float ToFloat(this string s)
        {
            float res = 0f;
            float.TryParse(s, out res);
            return res;
        }
        public static Color32 Encode2Color32(this int value, bool renderBack = true)
        {
            // Packs the low 24 bits as r, g, b from the low byte up: 0x010203 gives r 3, g 2, b 1.
            // Higher bits are dropped, and Encode2Int reverses the packing.
            return new Color32()
            {
                r = (byte)(value & 0x00ff),
                g = (byte)((value & 0x00ff00) >> 8),
                b = (byte)((value & 0x00ff0000) >> 16),
                a = (byte)(renderBack ? 255 : 0),
            };
        }

        public static int Encode2Int(this Color32 value)
        {
            return value.r + (value.g << 8) + (value.b << 16);
        }
    }
}
