// Stand-in for the DOTween tween library, not DOTween itself: a small working tween engine with the
// calls that the game's scripts make, driven by a behaviour that survives scene loads.
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    /// <summary>
    /// Only four eases exist in this stub; DOTween has many more.
    /// </summary>
    public enum Ease
    {
        Linear,
        OutQuad,
        OutQuint,
        OutCirc
    }

    public class Tween
    {
        internal object target;
        internal float duration;
        internal System.Func<System.Action<float>> begin;
        float elapsed;
        bool started;
        bool unscaled;
        Ease ease = Ease.OutQuad;
        System.Action<float> apply;
        System.Action onStart;
        System.Action onComplete;

        public Tween SetEase(Ease value)
        {
            ease = value;
            return this;
        }

        /// <summary>
        /// true: the tween runs on unscaled time.
        /// </summary>
        public Tween SetUpdate(bool isIndependentUpdate)
        {
            unscaled = isIndependentUpdate;
            return this;
        }

        public Tween OnStart(System.Action action)
        {
            onStart = action;
            return this;
        }

        public Tween OnComplete(System.Action action)
        {
            onComplete = action;
            return this;
        }

        /// <summary>
        /// Jumps to the end and runs OnComplete, taking the start value first if not yet started.
        /// </summary>
        internal void Complete()
        {
            elapsed = duration;
            Advance();
        }

        /// <summary>
        /// Takes the start value in the first frame, then advances each frame; true once complete.
        /// </summary>
        internal bool Advance()
        {
            if (!started)
            {
                started = true;
                apply = begin();
                onStart?.Invoke();
            }
            else
            {
                elapsed += unscaled ? Time.unscaledDeltaTime : Time.deltaTime;
            }
            float progress = duration > 0f ? System.Math.Min(elapsed / duration, 1f) : 1f;
            apply(Eased(progress));
            if (progress < 1f) return false;
            onComplete?.Invoke();
            return true;
        }

        float Eased(float p)
        {
            switch (ease)
            {
                case Ease.Linear:
                    return p;
                case Ease.OutQuint:
                    return 1f - System.MathF.Pow(1f - p, 5);
                case Ease.OutCirc:
                    return System.MathF.Sqrt(1f - (p - 1f) * (p - 1f));
                default:
                    return 1f - (1f - p) * (1f - p);
            }
        }
    }

    class TweenRunner : MonoBehaviour
    {
        internal readonly System.Collections.Generic.List<Tween> tweens = new System.Collections.Generic.List<Tween>();

        void Update()
        {
            foreach (Tween tween in tweens.ToArray())
            {
                if (tweens.Contains(tween) && tween.Advance()) tweens.Remove(tween);
            }
        }
    }

    public static class DOTween
    {
        static TweenRunner runner;

        internal static Tween Add(object target, float duration, System.Func<System.Action<float>> begin)
        {
            if (runner == null)
            {
                GameObject host = new GameObject("[DOTween]");
                Object.DontDestroyOnLoad(host);
                runner = host.AddComponent<TweenRunner>();
            }
            Tween tween = new Tween { target = target, duration = duration, begin = begin };
            runner.tweens.Add(tween);
            return tween;
        }

        internal static void Kill(object target, bool complete)
        {
            if (runner == null) return;
            foreach (Tween tween in runner.tweens.FindAll(t => ReferenceEquals(t.target, target)))
            {
                runner.tweens.Remove(tween);
                if (complete) tween.Complete();
            }
        }

        internal static float Lerp(float from, float to, float p) => from + (to - from) * p;

        public static Tween To(System.Func<float> getter, System.Action<float> setter, float endValue, float duration)
        {
            return Add(null, duration, () =>
            {
                float from = getter();
                return p => setter(Lerp(from, endValue, p));
            });
        }
    }

    public static class DOVirtual
    {
        public static Tween DelayedCall(float delay, System.Action callback)
        {
            // In this stub the delay follows scaled time, because SetUpdate is not called;
            // DOTween's own DelayedCall ignores the time scale by default.
            return DOTween.Add(null, delay, () => p => { }).OnComplete(callback);
        }
    }

    public static class ShortcutExtensions
    {
        public static Tween DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.Add(target, duration, () =>
            {
                Vector3 from = target.position;
                return p => target.position = from + (endValue - from) * p;
            });
        }

        public static Tween DOMoveX(this Transform target, float endValue, float duration)
        {
            return DOTween.Add(target, duration, () =>
            {
                float from = target.position.x;
                return p => target.position = new Vector3(DOTween.Lerp(from, endValue, p), target.position.y, target.position.z);
            });
        }

        public static Tween DOScaleY(this Transform target, float endValue, float duration)
        {
            return DOTween.Add(target, duration, () =>
            {
                float from = target.localScale.y;
                return p => target.localScale = new Vector3(target.localScale.x, DOTween.Lerp(from, endValue, p), target.localScale.z);
            });
        }

        /// <summary>
        /// Kills the target's tweens where they stand or, with complete, first jumps each to its end
        /// and runs its OnComplete.
        /// </summary>
        public static void DOKill(this Component target, bool complete = false)
        {
            DOTween.Kill(target, complete);
        }

        public static Tween DOFade(this Image target, float endValue, float duration)
        {
            return DOTween.Add(target, duration, () =>
            {
                float from = target.color.a;
                return p => target.color.a = DOTween.Lerp(from, endValue, p);
            });
        }

        public static Tween DOFade(this AudioSource target, float endValue, float duration)
        {
            return DOTween.Add(target, duration, () =>
            {
                float from = target.volume;
                return p => target.volume = DOTween.Lerp(from, endValue, p);
            });
        }

        /// <summary>
        /// vibrato and randomness are ignored in this stub, whereas DOTween uses them to set how
        /// often and in which directions the shake moves.
        /// </summary>
        public static Tween DOShakePosition(this Camera target, float duration, float strength, int vibrato, float randomness)
        {
            Transform moved = target.transform;
            return DOTween.Add(moved, duration, () =>
            {
                Vector3 from = moved.position;
                return p =>
                {
                    Vector2 offset = Shake(strength, p);
                    moved.position = from + new Vector3(offset.x, offset.y, 0);
                };
            });
        }

        public static Tween DOShakeAnchorPos(this RectTransform target, float duration, float strength, int vibrato, float randomness)
        {
            return DOTween.Add(target, duration, () =>
            {
                Vector2 from = target.anchoredPosition;
                return p => target.anchoredPosition = from + Shake(strength, p);
            });
        }

        /// <summary>
        /// A random offset of up to strength that dies away, and none at the end.
        /// </summary>
        static Vector2 Shake(float strength, float p)
        {
            float reach = strength * (1f - p);
            return new Vector2(UnityEngine.Random.Range(-reach, reach), UnityEngine.Random.Range(-reach, reach));
        }
    }
}
