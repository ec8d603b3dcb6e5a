// Stands in for iRobi.UVPaint (decal painting through a mesh's UVs). Plain: the texture is not painted; each decal is
// recorded on a UVPaintDecals component of the target (position, rotation, texture, size, colour, angle), and Restore
// erases the recorded decals whose footprint overlaps the given one. DecalColor and AngleInDegrees set the colour and
// angle of the decals made after them.
using System.Collections.Generic;
using UnityEngine;

namespace iRobi
{
    public static class UVPaint
    {
        static Color color = Color.white;
        static float angle;

        public static void DecalColor(Color c) { color = c; }
        public static void AngleInDegrees(float degrees) { angle = degrees; }
        public static float DecalSize(float size) { return size; }

        public static void Create(GameObject target, Vector3 position, Quaternion rotation, Texture decal, float size)
        {
            Decals(target).decals.Add(new UVPaintDecal { position = position, rotation = rotation, texture = decal, size = size, color = color, angle = angle });
        }

        public static void Restore(GameObject target, Vector3 position, Quaternion rotation, Texture decal, float size)
        {
            Decals(target).decals.RemoveAll(d => Vector3.Distance(d.position, position) < (d.size + size) / 2f);
        }

        static UVPaintDecals Decals(GameObject target)
        {
            UVPaintDecals d = target.GetComponent<UVPaintDecals>();
            return d != null ? d : target.AddComponent<UVPaintDecals>();
        }
    }

    public class UVPaintDecal
    {
        public Vector3 position;
        public Quaternion rotation;
        public Texture texture;
        public float size;
        public Color color;
        public float angle;
    }

    // The paint on one object: the decals made on it and not erased.
    public class UVPaintDecals : MonoBehaviour
    {
        public List<UVPaintDecal> decals = new List<UVPaintDecal>();
    }
}
