// Stand-in for the FancyScrollView plug-in: ScrollPositionController, which moves a scroll
// position (in data indices) and reports each new value. ScrollTo eases there over the given
// seconds (by the engine's Time.deltaTime); with loop it takes the shorter way round the data.
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace FancyScrollView
{
    public class ScrollPositionController : UIBehaviour
    {
        [SerializeField] bool loop = true;
        [SerializeField] int dataCount;

        Action<float> onUpdatePosition;
        float currentPosition;
        bool autoScrolling;
        float from, to, duration, elapsed;

        public void OnUpdatePosition(Action<float> callback) { onUpdatePosition = callback; }

        public void SetDataCount(int dataCount) { this.dataCount = dataCount; }

        public void ScrollTo(int index, float duration)
        {
            from = currentPosition;
            to = index;
            if (loop && dataCount > 0)
            {
                float diff = Wrap(index) - Wrap(currentPosition);
                if (Mathf.Abs(diff) > dataCount * 0.5f) diff = Mathf.Sign(-diff) * (dataCount - Mathf.Abs(diff));
                to = currentPosition + diff;
            }
            this.duration = duration;
            elapsed = 0f;
            autoScrolling = true;
            if (duration <= 0f) Step(0f);
        }

        float Wrap(float p) { return ((p % dataCount) + dataCount) % dataCount; }

        void Update()
        {
            if (autoScrolling) Step(Time.deltaTime);
        }

        void Step(float dt)
        {
            elapsed += dt;
            float t = duration > 0f ? Mathf.Clamp01(elapsed / duration) : 1f;
            float eased = 1f - (1f - t) * (1f - t) * (1f - t);
            currentPosition = from + (to - from) * eased;
            if (t >= 1f) autoScrolling = false;
            if (onUpdatePosition != null) onUpdatePosition(currentPosition);
        }
    }
}
