// Stands in for DOTween (namespace DG.Tweening): Transform.DORotate and the tween members the project calls
// (ElapsedPercentage is the elapsed part of the duration).
// A tween starts playing at once and is advanced each frame by a hidden runner object with Time.deltaTime * timeScale,
// eased with the default OutQuad ease; OnUpdate runs after each step, OnComplete at the end.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public abstract class Tween
    {
        public float timeScale = 1f;
        public TweenCallback onUpdate, onComplete;
        internal bool playing = true;

        // Returns false when the tween is over and should be dropped.
        internal abstract bool Advance(float dt);
        // The elapsed part of the duration, 0..1.
        internal abstract float Percentage();
    }

    public class Tweener : Tween
    {
        readonly Transform target;
        readonly Quaternion endValue;
        readonly float duration;
        Quaternion startValue;
        bool started;
        float elapsed;

        internal Tweener(Transform target, Vector3 endValue, float duration)
        {
            this.target = target;
            this.endValue = Quaternion.Euler(endValue);
            this.duration = duration;
            TweenRunner.Add(this);
        }

        internal override bool Advance(float dt)
        {
            if (target == null) return false;
            if (!playing) return true;
            if (!started) { startValue = target.rotation; started = true; }
            elapsed += dt * timeScale;
            float p = Percentage();
            target.rotation = Quaternion.Slerp(startValue, endValue, p * (2f - p));
            if (onUpdate != null) onUpdate();
            if (p < 1f) return true;
            if (onComplete != null) onComplete();
            return false;
        }

        internal override float Percentage() { return duration <= 0f ? 1f : Mathf.Min(1f, elapsed / duration); }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration)
        {
            return new Tweener(target, endValue, duration);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { t.onUpdate = action; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
    }

    public static class TweenExtensions
    {
        public static T Play<T>(this T t) where T : Tween { t.playing = true; return t; }
        public static float ElapsedPercentage(this Tween t, bool includeLoops = true) { return t.Percentage(); }
    }

    // The hidden object that steps every live tween once a frame.
    internal class TweenRunner : MonoBehaviour
    {
        static TweenRunner runner;
        readonly List<Tween> tweens = new List<Tween>();

        internal static void Add(Tween t)
        {
            if (runner == null)
            {
                GameObject go = new GameObject("[DOTween]");
                Object.DontDestroyOnLoad(go);
                runner = go.AddComponent<TweenRunner>();
            }
            runner.tweens.Add(t);
        }

        void Update()
        {
            foreach (Tween t in tweens.ToArray())
                if (!t.Advance(Time.deltaTime)) tweens.Remove(t);
        }
    }
}
