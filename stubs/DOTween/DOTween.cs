// Stand-in for the DOTween plug-in (DG.Tweening): DOTween.To / DOTween.Sequence and the hidden
// driver that moves every tween each frame by the engine's Time.deltaTime.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        public static Sequence Sequence() { return new Sequence(); }

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            float start = 0f;
            Tweener t = new Tweener(null, duration);
            t.capture = () => start = getter();
            t.apply = p => setter(start + (endValue - start) * p);
            return t;
        }

        public static Tweener To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration)
        {
            int start = 0;
            Tweener t = new Tweener(null, duration);
            t.capture = () => start = getter();
            t.apply = p => setter((int)System.Math.Round(start + (endValue - start) * p));
            return t;
        }

        /// <summary>Tweens a virtual float from startValue to endValue, handing each value to setter.</summary>
        public static Tweener To(DOSetter<float> setter, float startValue, float endValue, float duration)
        {
            Tweener t = new Tweener(null, duration);
            t.apply = p => setter(startValue + (endValue - startValue) * p);
            return t;
        }
    }

    /// <summary>The running root tweens and the hidden object whose Update moves them.</summary>
    internal static class TweenManager
    {
        static readonly List<Tween> tweens = new List<Tween>();
        static DOTweenDriver driver;

        internal static void Add(Tween t)
        {
            if (driver == null)
            {
                tweens.Clear();
                GameObject go = new GameObject("[DOTween]");
                Object.DontDestroyOnLoad(go);
                driver = go.AddComponent<DOTweenDriver>();
            }
            tweens.Add(t);
        }

        internal static void Remove(Tween t) { tweens.Remove(t); }

        internal static void Update(float dt)
        {
            Tween[] now = tweens.ToArray();
            for (int i = 0; i < now.Length; i++) now[i].Tick(dt);
            tweens.RemoveAll(t => !t.active);
        }

        internal static void Clear(DOTweenDriver d)
        {
            if (driver == d) tweens.Clear();
        }
    }

    internal class DOTweenDriver : MonoBehaviour
    {
        /// <summary>
        /// Every tween here moves in Update by the scaled Time.deltaTime. DOTween's SetUpdate,
        /// which picks late, fixed or time-scale-independent updates, does not exist in this stub.
        /// </summary>
        void Update() { TweenManager.Update(Time.deltaTime); }

        void OnDestroy() { TweenManager.Clear(this); }
    }
}
