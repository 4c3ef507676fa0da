// Stand-in for DOTween's core (DG.Tweening), not DOTween itself: a tween starts from its getter's value and, at each
// frame of the engine stand-in, sets through its setter what its plugin gives for the time elapsed, until the
// duration ends.
using System;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
    public enum SpiralMode { Expand }

    public class Tween { public object target; }

    public class Tweener : Tween { }

    public static class TweenSettingsExtensions
    {
        public static T SetTarget<T>(this T t, object target) where T : Tween
        {
            t.target = target;
            return t;
        }
    }

    public static class DOTween
    {
        public static TweenerCore<T1, T2, TPlugOptions> To<T1, T2, TPlugOptions>(ABSTweenPlugin<T1, T2, TPlugOptions> plugin,
            DOGetter<T1> getter, DOSetter<T1> setter, T2 endValue, float duration)
        {
            TweenerCore<T1, T2, TPlugOptions> t = new();
            T1 startValue = getter();
            float elapsed = 0;
            void Step()
            {
                elapsed = Math.Min(elapsed + Time.fixedDeltaTime, duration);
                setter(plugin.Evaluate(t.plugOptions, startValue, endValue, elapsed, duration));
                if (elapsed >= duration) Host.onFrame -= Step;
            }
            Host.onFrame += Step;
            return t;
        }
    }
}

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    public class TweenerCore<T1, T2, TPlugOptions> : Tweener { public TPlugOptions plugOptions; }
}

namespace DG.Tweening.Plugins.Core
{
    public abstract class ABSTweenPlugin<T1, T2, TPlugOptions>
    {
        public abstract T1 Evaluate(TPlugOptions options, T1 startValue, T2 endValue, float elapsed, float duration);
    }
}

namespace DG.Tweening.Plugins.Options
{
    public struct SpiralOptions
    {
        public SpiralMode mode;
        public float speed, frequency, depth;
        public bool snapping;
    }
}

namespace DG.Tweening.Plugins
{
    /// <summary>The end value is the spiral's axis, through the start: the value turns about it frequency times over the
    /// duration, its distance from it grows by speed a second (Expand), and it moves depth along it.</summary>
    public class SpiralPlugin : ABSTweenPlugin<Vector3, Vector3, SpiralOptions>
    {
        static SpiralPlugin plugin;
        public SpiralPlugin() { plugin = this; }
        public static SpiralPlugin Get() => plugin;

        public override Vector3 Evaluate(SpiralOptions options, Vector3 startValue, Vector3 axis, float elapsed, float duration)
        {
            Vector3 n = axis.normalized, u = Vector3.Cross(n, Math.Abs(n.y) < 0.9f ? Vector3.up : Vector3.right).normalized, v = Vector3.Cross(n, u);
            float part = elapsed / duration, angle = (float)(2 * Math.PI * options.frequency * part), radius = options.speed * elapsed;
            Vector3 p = startValue + (u * (float)Math.Cos(angle) + v * (float)Math.Sin(angle)) * radius + n * (options.depth * part);
            return options.snapping ? new Vector3(MathF.Round(p.x), MathF.Round(p.y), MathF.Round(p.z)) : p;
        }
    }
}
