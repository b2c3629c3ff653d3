// Stand-in for the DOTween tween library (DG.Tweening): DOMove and DOMoveY move a transform
// linearly over their duration in game time, and OnComplete is called once at the end.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public class Tweener
    {
        internal Transform target;
        internal Vector3 from, to;
        internal bool onlyY;
        internal float duration, elapsed;
        internal TweenCallback onComplete;

        public Tweener OnComplete(TweenCallback action)
        {
            onComplete = action;
            return this;
        }
    }

    public static class ShortcutExtensions
    {
        static readonly List<Tweener> tweens = new List<Tweener>();
        static TweenRunner runner;

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration) => Add(target, endValue, false, duration);

        public static Tweener DOMoveY(this Transform target, float endValue, float duration) => Add(target, new Vector3(0, endValue), true, duration);

        static Tweener Add(Transform target, Vector3 to, bool onlyY, float duration)
        {
            if (!runner)
            {
                tweens.Clear();
                runner = new GameObject("[DOTween]").AddComponent<TweenRunner>();
            }
            Tweener tween = new Tweener { target = target, from = target.position, to = to, onlyY = onlyY, duration = duration };
            tweens.Add(tween);
            return tween;
        }

        class TweenRunner : MonoBehaviour
        {
            void Update()
            {
                foreach (Tweener tween in tweens.ToArray())
                {
                    tween.elapsed += Time.deltaTime;
                    // Real DOTween eases with OutQuad by default and slows near the end; this stub
                    // moves at a constant rate, so halfway through the duration the target is
                    // exactly halfway.
                    float k = tween.elapsed >= tween.duration ? 1 : tween.elapsed / tween.duration;
                    Vector3 at = tween.from + (tween.to - tween.from) * k, now = tween.target.position;
                    tween.target.position = tween.onlyY ? new Vector3(now.x, at.y, now.z) : at;
                    if (k < 1) continue;
                    tweens.Remove(tween);
                    tween.onComplete?.Invoke();
                }
            }
        }
    }
}
