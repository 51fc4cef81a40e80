// Stand-in for DOTween (DG.Tweening), which no package registry serves: only the calls that src/
// makes. A tween moves a transform's angles evenly over its duration, on the engine stand-in's
// game clock.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening
{
    public enum LogBehaviour { Default, Verbose, ErrorsOnly }

    public static class DOTween
    {
        /// <summary>Starts the object that runs the tweens; the other settings mean nothing here.</summary>
        public static void Init(bool recycleAllByDefault, bool useSafeMode, LogBehaviour logBehaviour)
        {
            TweenRunner.Get();
        }
    }

    public static class ShortcutExtensions
    {
        /// <summary>Turns the transform to these angles over this many seconds of game time.</summary>
        public static void DORotate(this Transform target, Vector3 endValue, float duration)
        {
            TweenRunner.Get().Rotate(target, endValue, duration);
        }
    }

    class TweenRunner : MonoBehaviour
    {
        class Tween { public Transform target; public Vector3 from, to; public float duration, elapsed; }

        readonly List<Tween> tweens = new List<Tween>();

        internal static TweenRunner Get()
        {
            return FindObjectOfType<TweenRunner>() ?? new GameObject("[DOTween]").AddComponent<TweenRunner>();
        }

        internal void Rotate(Transform target, Vector3 endValue, float duration)
        {
            // A new tween on the same transform takes over from the one still running.
            tweens.RemoveAll(t => t.target == target);
            tweens.Add(new Tween { target = target, from = target.rotation.eulerAngles, to = endValue, duration = duration });
        }

        void Update()
        {
            foreach (Tween t in tweens.ToList())
            {
                t.elapsed += Time.deltaTime;
                float k = Math.Min(1f, t.elapsed / t.duration);
                t.target.rotation.eulerAngles = new Vector3(t.from.x + (t.to.x - t.from.x) * k,
                    t.from.y + (t.to.y - t.from.y) * k, t.from.z + (t.to.z - t.from.z) * k);
                if (k >= 1f)
                    tweens.Remove(t);
            }
        }
    }
}
