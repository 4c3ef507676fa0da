/*
 * Adds DOSpiral extension methods that build a Vector3 tween driven by SpiralPlugin, one for a
 * Transform's local position and one for a Rigidbody's world position. Each method first corrects
 * its inputs. It then creates the tween with DOTween.To, passing the axis as the end value, and
 * tags it with the target. Finally it copies the spiral settings into the tween's plugin options
 * before returning it. The static constructor makes a SpiralPlugin instance once, before either
 * method runs.
 */
using DG.Tweening.Core;
using DG.Tweening.Plugins;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTweenProShortcuts
    {
        static DOTweenProShortcuts() // Causes SpiralPlugin class to be created so it can be accessed externally
        {
            new SpiralPlugin();
        }
        
        #region Spiral

        /// <summary>Tweens a Transform's localPosition creating a spiral</summary>
        public static Tweener DOSpiral(this Transform target, float duration, Vector3? axis = null, SpiralMode mode = SpiralMode.Expand,
            float speed = 1, float frequency = 10, float depth = 0, bool snapping = false
        )
        {
            // A zero speed is replaced by 1. Mathf.Approximately also catches values that are
            // merely close to zero, such as 1e-9.
            if (Mathf.Approximately(speed, 0)) speed = 1;
            // A missing or zero axis falls back to Vector3.forward. The axis becomes the tween's
            // end value, so without this a zero vector would reach the plugin.
            if (axis == null || axis.Value == Vector3.zero) axis = Vector3.forward;

            // The getter and setter use localPosition, so the spiral is measured in the parent's
            // space. SetTarget links the tween to the Transform for target-based DOTween calls.
            TweenerCore<Vector3, Vector3, SpiralOptions> t = DOTween.To(
                    SpiralPlugin.Get(),
                    () => target.localPosition,
                    x => target.localPosition = x,
                    axis.Value,
                    duration
                )
                .SetTarget(target);
            // The spiral settings reach the plugin only through these option fields. They are set
            // here, before the caller receives the tween.
            t.plugOptions.mode = mode;
            t.plugOptions.speed = speed;
            t.plugOptions.frequency = frequency;
            t.plugOptions.depth = depth;
            t.plugOptions.snapping = snapping;
            return t;
        }

        /// <summary>Tweens a Rigidbody's position creating a spiral</summary>
        public static Tweener DOSpiral(this Rigidbody target, float duration, Vector3? axis = null, SpiralMode mode = SpiralMode.Expand,
            float speed = 1, float frequency = 10, float depth = 0, bool snapping = false
        )
        {
            if (Mathf.Approximately(speed, 0)) speed = 1;
            // These are the same input corrections as the Transform overload: a zero speed becomes
            // 1 and a zero or missing axis becomes forward.
            if (axis == null || axis.Value == Vector3.zero) axis = Vector3.forward;

            // This overload reads the world position and writes through MovePosition, so the body
            // is moved by the physics API rather than by setting its transform.
            TweenerCore<Vector3, Vector3, SpiralOptions> t = DOTween.To(
                    SpiralPlugin.Get(),
                    () => target.position,
                    target.MovePosition,
                    axis.Value,
                    duration
                )
                .SetTarget(target);
            t.plugOptions.mode = mode;
            t.plugOptions.speed = speed;
            t.plugOptions.frequency = frequency;
            t.plugOptions.depth = depth;
            t.plugOptions.snapping = snapping;
            return t;
        }

        #endregion
    }
}
