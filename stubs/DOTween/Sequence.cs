// Stand-in for the DOTween plug-in (DG.Tweening): Sequence, a timeline of nested tweens.
using System;
using System.Collections.Generic;

namespace DG.Tweening
{
    public sealed class Sequence : Tween
    {
        readonly List<Tween> children = new List<Tween>();
        float lastInsert;

        internal Sequence()
        {
            easeType = Ease.Linear;
            TweenManager.Add(this);
        }

        /// <summary>Places t at the given time. A delay set on t moves it later; infinite loops become one.</summary>
        internal void Place(float at, Tween t)
        {
            TweenManager.Remove(t);
            t.nested = true;
            t.autoKill = false;
            if (t.loops < 0) t.loops = 1;
            t.insertTime = at + t.delay;
            t.delay = 0f;
            children.Add(t);
            duration = Math.Max(duration, t.insertTime + t.FullDuration);
        }

        internal void AddAt(float at, Tween t, bool moveInsertPoint)
        {
            if (moveInsertPoint) lastInsert = at;
            Place(at, t);
        }

        internal float Duration { get { return duration; } }
        internal float LastInsert { get { return lastInsert; } }

        internal void AddInterval(float interval)
        {
            lastInsert = duration;
            duration += interval;
        }

        internal override void Capture() { }

        internal override void GoTo(float from, float to)
        {
            float d = duration;
            if (to >= from)
            {
                int lf = LoopOf(from), lt = LoopOf(to);
                for (int l = lf; l <= lt; l++)
                {
                    float a = l == lf ? from - l * d : 0f;
                    float b = l == lt ? to - l * d : d;
                    if (l > lf && loopType == LoopType.Restart) Pass(d, 0f);
                    bool back = loopType == LoopType.Yoyo && (l & 1) == 1;
                    Pass(Map(back ? d - a : a), Map(back ? d - b : b));
                }
            }
            else
            {
                Pass(Map(Local(from)), Map(Local(to)));
            }
        }

        float Local(float t)
        {
            int l = LoopOf(t);
            float x = Math.Min(t - l * duration, duration);
            return loopType == LoopType.Yoyo && (l & 1) == 1 ? duration - x : x;
        }

        float Map(float x)
        {
            if (duration <= 0f) return x;
            return duration * EaseCurve.Evaluate(easeType, Math.Clamp(x / duration, 0f, 1f));
        }

        /// <summary>
        /// Moves the children from local time a to b. Forward, each child reached starts, shows its
        /// new time and completes at its end; a child whose time does not change is left alone, so
        /// a finished tween does not overwrite a later one on the same value. Backward (rewind or
        /// yoyo) goes in reverse order and fires nothing.
        /// </summary>
        void Pass(float a, float b)
        {
            if (b >= a)
            {
                for (int i = 0; i < children.Count; i++)
                {
                    Tween c = children[i];
                    if (!c.active || b < c.insertTime) continue;
                    float full = c.FullDuration;
                    float np = Math.Min(b - c.insertTime, full);
                    c.Begin();
                    if (np != c.position)
                    {
                        c.GoTo(Math.Max(c.position, 0f), np);
                        c.position = np;
                    }
                    if (np >= full && !c.completed)
                    {
                        c.completed = true;
                        if (c.onComplete != null) c.onComplete();
                    }
                }
            }
            else
            {
                for (int i = children.Count - 1; i >= 0; i--)
                {
                    Tween c = children[i];
                    if (!c.active || !c.captured) continue;
                    float full = c.FullDuration;
                    float np = Math.Clamp(b - c.insertTime, 0f, full);
                    if (np != c.position)
                    {
                        c.GoTo(Math.Max(c.position, 0f), np);
                        c.position = np;
                    }
                    if (np < full) c.completed = false;
                }
            }
        }

        internal override bool TargetGone()
        {
            for (int i = 0; i < children.Count; i++)
                if (children[i].TargetGone()) return true;
            return false;
        }
    }
}
