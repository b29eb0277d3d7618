// Replacement for DOTween (DG.Tweening): tweens and sequences that really advance with the engine's frames,
// driven by a "[DOTween]" object as DOTween's own. Only the calls the game's files make.
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public abstract class Tween
    {
        public TweenCallback onComplete;
        internal float Elapsed;
        internal bool Killed;
        internal bool Nested;

        internal abstract float Duration { get; }

        // Moves the tween to the given time from its start.
        internal abstract void Goto(float time);

        internal void Finish(bool withCallbacks)
        {
            Goto(Duration);
            Killed = true;
            DOTween.Active.Remove(this);
            if (withCallbacks)
            {
                onComplete?.Invoke();
            }
        }
    }

    public abstract class Tweener : Tween
    {
    }

    public sealed class Sequence : Tween
    {
        private readonly List<(float at, Tween tween, TweenCallback callback)> _items = new List<(float, Tween, TweenCallback)>();
        private readonly HashSet<int> _called = new HashSet<int>();
        private float _lastStart;
        private float _duration;

        internal override float Duration => _duration;

        internal Sequence Add(float at, Tween tween, TweenCallback callback)
        {
            if (tween != null)
            {
                tween.Nested = true;
                DOTween.Active.Remove(tween);
                _duration = Math.Max(_duration, at + tween.Duration);
            }
            _lastStart = at;
            _items.Add((at, tween, callback));
            return this;
        }

        internal float End => _duration;

        internal float LastStart => _lastStart;

        internal override void Goto(float time)
        {
            for (int i = 0; i < _items.Count; i++)
            {
                var (at, tween, callback) = _items[i];
                if (time < at)
                {
                    continue;
                }
                if (tween != null)
                {
                    tween.Goto(Math.Min(time - at, tween.Duration));
                }
                else if (_called.Add(i))
                {
                    callback?.Invoke();
                }
            }
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> Active = new List<Tween>();
        private static DOTweenComponent _component;

        public static Sequence Sequence() => Register(new Sequence());

        internal static T Register<T>(T tween) where T : Tween
        {
            if (_component == null)
            {
                Active.Clear();
                var go = new GameObject("[DOTween]");
                UnityEngine.Object.DontDestroyOnLoad(go);
                _component = go.AddComponent<DOTweenComponent>();
            }
            Active.Add(tween);
            return tween;
        }

        public static int CompleteAll(bool withCallbacks = false)
        {
            List<Tween> tweens = Active.ToList();
            foreach (Tween tween in tweens)
            {
                tween.Finish(withCallbacks);
            }
            return tweens.Count;
        }

        internal static void Update(float deltaTime)
        {
            foreach (Tween tween in Active.ToList())
            {
                if (tween.Killed)
                {
                    continue;
                }
                tween.Elapsed += deltaTime;
                try
                {
                    if (tween.Elapsed >= tween.Duration)
                    {
                        tween.Finish(true);
                    }
                    else
                    {
                        tween.Goto(tween.Elapsed);
                    }
                }
                catch (Exception e)
                {
                    // Safe mode: a tween whose target is gone is killed.
                    Debug.LogWarning("DOTween: " + e.Message);
                    tween.Killed = true;
                    Active.Remove(tween);
                }
            }
        }
    }

    internal sealed class DOTweenComponent : MonoBehaviour
    {
        private void Update()
        {
            DOTween.Update(Time.deltaTime);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static Sequence Append(this Sequence s, Tween t) => s.Add(s.End, t, null);

        public static Sequence Join(this Sequence s, Tween t) => s.Add(s.LastStart, t, null);

        public static Sequence Insert(this Sequence s, float atPosition, Tween t) => s.Add(atPosition, t, null);

        public static Sequence AppendCallback(this Sequence s, TweenCallback callback) => s.Add(s.End, null, callback);
    }

    public static class TweenExtensions
    {
        public static T Play<T>(this T t) where T : Tween => t;

        public static void Complete(this Tween t) => t.Finish(true);

        public static void Kill(this Tween t, bool complete = false)
        {
            if (complete)
            {
                t.Finish(true);
            }
            t.Killed = true;
            DOTween.Active.Remove(t);
        }

        public static bool IsActive(this Tween t) => !t.Killed;
    }

    public static class ShortcutExtensions
    {
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, float endValue, float duration)
        {
            return TweenerCore<Vector3, Vector3, VectorOptions>.To(() => target.localScale, v => target.localScale = v, new Vector3(endValue, endValue, endValue), duration, Vector3.Lerp);
        }

        /// <summary>
        /// The snapping argument is ignored here, so values are never rounded, unlike DOTween,
        /// where true snaps the tweened values to whole numbers.
        /// </summary>
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return TweenerCore<Vector3, Vector3, VectorOptions>.To(() => target.position, v => target.position = v, new Vector3(target.position.x, endValue, target.position.z), duration,
                (a, b, t) => new Vector3(a.x, a.y + (b.y - a.y) * t, a.z));
        }
    }

    public static class DOTweenModuleUI
    {
        public static TweenerCore<Color, Color, ColorOptions> DOFade(this Graphic target, float endValue, float duration)
        {
            return TweenerCore<Color, Color, ColorOptions>.To(() => target.color, c => target.color = c, new Color(0f, 0f, 0f, endValue), duration,
                (a, b, t) => new Color(a.r, a.g, a.b, a.a + (b.a - a.a) * t));
        }
    }

    public static class ShortcutExtensionsTMPText
    {
        public static TweenerCore<Color, Color, ColorOptions> DOColor(this TMP_Text target, Color endValue, float duration)
        {
            return TweenerCore<Color, Color, ColorOptions>.To(() => target.color, c => target.color = c, endValue, duration, Color.Lerp);
        }
    }
}

namespace DG.Tweening.Core
{
    // A tween of one value from where it stands when the tween starts to its end value.
    public sealed class TweenerCore<T1, T2, TPlugOptions> : Tweener
    {
        private Func<T1> _getter;
        private Action<T1> _setter;
        private Func<T1, T1, float, T1> _lerp;
        private T1 _start;
        private T1 _end;
        private float _duration;
        private bool _started;

        internal override float Duration => _duration;

        internal static TweenerCore<T1, T2, TPlugOptions> To(Func<T1> getter, Action<T1> setter, T1 end, float duration, Func<T1, T1, float, T1> lerp)
        {
            return DOTween.Register(new TweenerCore<T1, T2, TPlugOptions> { _getter = getter, _setter = setter, _end = end, _duration = duration, _lerp = lerp });
        }

        internal override void Goto(float time)
        {
            if (!_started)
            {
                _started = true;
                _start = _getter();
            }
            // The value moves linearly with time here, unlike DOTween, whose tweens use the
            // OutQuad ease by default.
            _setter(_lerp(_start, _end, _duration <= 0f ? 1f : Math.Min(1f, time / _duration)));
        }
    }
}

namespace DG.Tweening.Core.Enums
{
    /// <summary>
    /// Only one member here; DOTween also has KillWholeSequence.
    /// </summary>
    internal enum NestedTweenFailureBehaviour
    {
        TryToPreserveSequence
    }
}

namespace DG.Tweening.Plugins.Options
{
    public struct VectorOptions
    {
    }

    public struct ColorOptions
    {
    }
}
