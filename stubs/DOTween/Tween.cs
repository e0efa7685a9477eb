// Stand-in for the DOTween plug-in (DG.Tweening): Tween, the base of Tweener and Sequence.
using System;

namespace DG.Tweening
{
    /// <summary>
    /// A tween plays on its own timeline (loops included, delay excluded). A root tween is moved
    /// each frame by the hidden driver; a nested one by its Sequence.
    /// </summary>
    public abstract class Tween
    {
        internal object target;
        internal float duration;
        internal float delay;
        internal int loops = 1;
        internal LoopType loopType = LoopType.Restart;
        internal Ease easeType;
        internal bool autoKill = true;
        internal TweenCallback onStart;
        internal TweenCallback onComplete;

        internal bool active = true;
        internal bool playing = true;
        internal bool started;
        internal bool captured;
        internal bool completed;
        internal bool nested;
        internal float elapsed;
        internal float position = -1f;
        internal float insertTime;

        internal float FullDuration { get { return loops < 0 ? float.PositiveInfinity : duration * loops; } }

        public void Kill(bool complete = false)
        {
            if (!active) return;
            if (complete && !completed)
            {
                Begin();
                if (!float.IsInfinity(FullDuration))
                {
                    GoTo(Math.Max(position, 0f), FullDuration);
                    position = FullDuration;
                }
                completed = true;
                if (onComplete != null) onComplete();
            }
            active = false;
        }

        public bool IsPlaying() { return active && playing && !completed; }

        public void Restart(bool includeDelay = true, float changeDelayTo = -1f)
        {
            if (!active) return;
            if (changeDelayTo >= 0f) delay = changeDelayTo;
            if (captured && position > 0f) GoTo(position, 0f);
            position = captured ? 0f : -1f;
            elapsed = includeDelay ? 0f : delay;
            completed = false;
            started = false;
            playing = true;
        }

        /// <summary>OnStart first (so it can set the values the tween starts from), then the start values are read.</summary>
        internal void Begin()
        {
            if (!started)
            {
                started = true;
                if (onStart != null) onStart();
            }
            if (!captured)
            {
                captured = true;
                Capture();
            }
        }

        /// <summary>One frame of a root tween.</summary>
        internal void Tick(float dt)
        {
            if (!active || !playing || completed) return;
            if (TargetGone()) { active = false; return; }
            elapsed += dt;
            if (elapsed < delay) return;
            Begin();
            float to = Math.Min(elapsed - delay, FullDuration);
            GoTo(Math.Max(position, 0f), to);
            position = to;
            if (to >= FullDuration)
            {
                completed = true;
                if (onComplete != null) onComplete();
                if (autoKill && completed) active = false;
            }
        }

        /// <summary>The loop index holding time t of the own timeline.</summary>
        internal int LoopOf(float t)
        {
            if (duration <= 0f) return 0;
            int l = (int)Math.Floor(t / duration);
            if (loops > 0 && l >= loops) l = loops - 1;
            return l < 0 ? 0 : l;
        }

        internal abstract void Capture();

        /// <summary>Shows the state at time 'to' of the own timeline, coming from time 'from'.</summary>
        internal abstract void GoTo(float from, float to);

        internal abstract bool TargetGone();
    }

    /// <summary>A tween of one value from the value read at start to an end value.</summary>
    public class Tweener : Tween
    {
        internal Action capture;
        internal Action<float> apply;

        internal Tweener(object target, float duration)
        {
            this.target = target;
            this.duration = duration;
            easeType = Ease.OutQuad;
            TweenManager.Add(this);
        }

        internal override void Capture() { if (capture != null) capture(); }

        internal override void GoTo(float from, float to)
        {
            if (!captured || TargetGone()) return;
            float p = 1f;
            if (duration > 0f)
            {
                int l = LoopOf(to);
                p = Math.Min((to - l * duration) / duration, 1f);
                if (loopType == LoopType.Yoyo && (l & 1) == 1) p = 1f - p;
            }
            apply(EaseCurve.Evaluate(easeType, p));
        }

        internal override bool TargetGone()
        {
            UnityEngine.Object o = target as UnityEngine.Object;
            return o is not null && o == null;
        }
    }
}
