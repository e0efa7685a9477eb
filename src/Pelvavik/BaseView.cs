using UnityEngine;

namespace Pelvavik
{
    /// <summary>
    /// A view on the UI stack. ContextManager sets context before OnEnter, then calls OnPause and
    /// OnResume while other views cover it, and OnExit when it is popped. The base shows the view on
    /// enter and hides it on exit.
    /// </summary>
    public class BaseView : MonoBehaviour
    {
        public BaseContext context { get; internal set; }

        public virtual void OnEnter(BaseContext context)
        {
            SetActive(true);
        }

        public virtual void OnExit(BaseContext context)
        {
            SetActive(false);
        }

        public virtual void OnPause(BaseContext context)
        {
        }

        public virtual void OnResume(BaseContext context)
        {
        }

        public void SetActive(bool active)
        {
            gameObject.SetActive(active);
        }

        /// <summary>
        /// Pops this view's own context.
        /// </summary>
        public void UIPopSelf()
        {
            Singleton<ContextManager>.Instance.Pop(context.ViewType);
        }

        public void UIPopSelf(UIType viewType)
        {
            Singleton<ContextManager>.Instance.Pop(viewType);
        }
    }
}
