using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Pelvavik
{
    /// <summary>
    /// A view with an Animator holding the states OnEnter and OnExit. Enter and exit play their
    /// state and call OnEnterAnimateEnd / OnExitAnimateEnd once the clip has run (at the earliest
    /// the next frame); the exit leaves hiding or destroying the view to OnExitAnimateEnd.
    /// </summary>
    public class AnimateView : BaseView
    {
        protected Animator _animator;

        /// <summary>
        /// Objects the view made for itself; ClearCaches destroys them.
        /// </summary>
        protected List<GameObject> mCaches = new List<GameObject>();

        private Coroutine mAnimateEnd;

        private void Awake()
        {
            _animator = GetComponent<Animator>();
            OnAwake();
        }

        protected virtual void OnAwake()
        {
        }

        public override void OnEnter(BaseContext context)
        {
            base.OnEnter(context);
            PlayAnimation("OnEnter");
            WaitAnimation("OnEnter", () => OnEnterAnimateEnd(context));
        }

        public override void OnExit(BaseContext context)
        {
            PlayAnimation("OnExit");
            WaitAnimation("OnExit", () => OnExitAnimateEnd(context));
        }

        protected virtual void OnEnterAnimateEnd(BaseContext context)
        {
        }

        protected virtual void OnExitAnimateEnd(BaseContext context)
        {
        }

        public void PlayAnimation(string stateName)
        {
            _animator.Play(stateName, -1, 0);
        }

        /// <summary>
        /// Length in seconds of the clip named stateName in the animator's controller, 0 when
        /// there is none.
        /// </summary>
        public float GetAnimationStateLenght(string stateName)
        {
            if (_animator.runtimeAnimatorController == null)
            {
                return 0;
            }
            foreach (AnimationClip clip in _animator.runtimeAnimatorController.animationClips)
            {
                if (clip.name == stateName)
                {
                    return clip.length;
                }
            }
            return 0;
        }

        public void PlayFlyOutAudioDelay(float delay)
        {
            Timer.Register(delay, () => AudioManager.PlayOneShot(eAudioId.fly_out));
        }

        protected void ClearCaches()
        {
            foreach (GameObject cache in mCaches)
            {
                if (cache != null)
                {
                    Destroy(cache);
                }
            }
            mCaches.Clear();
        }

        /// <summary>
        /// A newer animation replaces the wait of the previous one. A view that is not active has
        /// no clip running, so its end is called at once.
        /// </summary>
        private void WaitAnimation(string stateName, Action onEnd)
        {
            if (mAnimateEnd != null)
            {
                StopCoroutine(mAnimateEnd);
                mAnimateEnd = null;
            }
            if (!gameObject.activeInHierarchy)
            {
                onEnd();
                return;
            }
            mAnimateEnd = StartCoroutine(AnimateEnd(GetAnimationStateLenght(stateName), onEnd));
        }

        private IEnumerator AnimateEnd(float length, Action onEnd)
        {
            yield return null;
            if (length > 0)
            {
                yield return new WaitForSeconds(length);
            }
            mAnimateEnd = null;
            onEnd();
        }
    }
}
