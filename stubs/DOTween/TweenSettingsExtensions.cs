// Stand-in for the DOTween plug-in (DG.Tweening): the chained settings of tweens and sequences.
namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.easeType = ease; return t; }

        public static T SetDelay<T>(this T t, float delay) where T : Tween { if (!t.started) t.delay = delay; return t; }

        public static T SetLoops<T>(this T t, int loops) where T : Tween { return t.SetLoops(loops, t.loopType); }

        /// <summary>loops -1 is infinite (one loop inside a Sequence).</summary>
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            if (t.started) return t;
            t.loops = t.nested && loops < 0 ? 1 : (loops == 0 ? 1 : loops);
            t.loopType = loopType;
            return t;
        }

        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion = true) where T : Tween { if (!t.nested) t.autoKill = autoKillOnCompletion; return t; }

        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween { t.onStart = action; return t; }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }

        public static Sequence Append(this Sequence s, Tween t) { s.AddAt(s.Duration, t, true); return s; }

        /// <summary>
        /// Join places the tween at the point set by the last Append or AppendInterval. In this
        /// stub an Insert made after that does not move this point, unlike DOTween, where a Join
        /// follows the last tween added by Insert as well.
        /// </summary>
        public static Sequence Join(this Sequence s, Tween t) { s.AddAt(s.LastInsert, t, false); return s; }

        public static Sequence Insert(this Sequence s, float atPosition, Tween t) { s.AddAt(atPosition, t, false); return s; }

        public static Sequence AppendInterval(this Sequence s, float interval) { s.AddInterval(interval); return s; }
    }
}
