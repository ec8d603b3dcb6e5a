using System.Collections.Generic;
using UnityEngine;
namespace Wing.Utils
{
    public class SnapSetting
    {
        public float Precision;
        public bool Enable;

        public SnapSetting(float precision)
        {
            Precision = precision;
        }

        /// <summary>
        /// Adds a drag delta to rest and takes out what may be applied now. While snapping is on,
        /// that is rest rounded to whole steps of Precision (ValueMod), and the remainder stays in
        /// rest; otherwise all of it.
        /// </summary>
        public Vector3 Take(ref Vector3 rest, Vector3 delta)
        {
            rest += delta;
            Vector3 result = rest;
            if (Enable && Precision > 0)
            {
                result = GemetryHelper.Vector3Mod(rest, Precision);
            }
            rest -= result;
            return result;
        }
    }

    /// <summary>
    /// One snap setting per gizmo type, off at first.
    /// </summary>
    public class SnapFactory : NormalSingleton<SnapFactory>
    {
        private Dictionary<ESnapType, SnapSetting> _settings = new Dictionary<ESnapType, SnapSetting>()
        {
            { ESnapType.Move, new SnapSetting(1f) },
            { ESnapType.Scale, new SnapSetting(0.1f) },
            { ESnapType.Rotate, new SnapSetting(15f) },
        };

        public SnapSetting Get(ESnapType type)
        {
            return _settings[type];
        }
    }
}
