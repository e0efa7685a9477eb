using System.Collections.Generic;

namespace Pelvavik
{
    /// <summary>
    /// The UI stack. Push pauses the top view and enters the new one; popping exits a view and, when
    /// it was on top, resumes the one below it.
    /// </summary>
    public class ContextManager : Singleton<ContextManager>
    {
        private List<BaseContext> mContexts = new List<BaseContext>();

        /// <summary>
        /// The context popped last; a resumed view reads it to learn what closed above it.
        /// </summary>
        private BaseContext mPopPreContext;

        public void Push(BaseContext nextContext)
        {
            UnityEngine.Debug.Log("[UI] open " + nextContext.ViewType.Name);
            if (mContexts.Count > 0)
            {
                BaseContext curContext = mContexts[mContexts.Count - 1];
                BaseView curView = GetView(curContext.ViewType, false);
                if (curView != null)
                {
                    curView.OnPause(curContext);
                }
            }
            mContexts.Add(nextContext);
            BaseView nextView = GetView(nextContext.ViewType, true);
            nextView.transform.SetAsLastSibling();
            nextView.context = nextContext;
            nextView.OnEnter(nextContext);
        }

        /// <summary>
        /// Pops the topmost context of this view type, wherever it is in the stack. The view below
        /// is resumed only when the popped one was on top and resume is true.
        /// </summary>
        public void Pop(UIType viewType, bool resume = true)
        {
            int index = mContexts.FindLastIndex(c => c.ViewType == viewType);
            if (index < 0)
            {
                return;
            }
            bool wasTop = index == mContexts.Count - 1;
            BaseContext context = mContexts[index];
            mContexts.RemoveAt(index);
            Exit(context);
            if (wasTop && resume && mContexts.Count > 0)
            {
                BaseContext lastContext = mContexts[mContexts.Count - 1];
                BaseView lastView = GetView(lastContext.ViewType, false);
                if (lastView != null)
                {
                    lastView.OnResume(lastContext);
                }
            }
        }

        /// <summary>
        /// Pops every context, from the top down, except those whose view type is in except. No
        /// view is resumed.
        /// </summary>
        public void PopAll(List<UIType> except = null)
        {
            for (int i = mContexts.Count - 1; i >= 0; i--)
            {
                BaseContext context = mContexts[i];
                if (except != null && except.Contains(context.ViewType))
                {
                    continue;
                }
                mContexts.RemoveAt(i);
                Exit(context);
            }
        }

        public BaseContext GetPopPreContext()
        {
            return mPopPreContext;
        }

        /// <summary>
        /// True when the top of the stack shows the same view type as context.
        /// </summary>
        public bool IsTargetContext(BaseContext context)
        {
            return mContexts.Count > 0 && mContexts[mContexts.Count - 1].ViewType == context.ViewType;
        }

        private void Exit(BaseContext context)
        {
            mPopPreContext = context;
            BaseView view = GetView(context.ViewType, false);
            if (view != null)
            {
                view.OnExit(context);
            }
        }

        private static BaseView GetView(UIType viewType, bool create)
        {
            var ui = Singleton<UIManager>.Instance.GetSingleUI(viewType, create);
            return ui != null ? ui.GetComponent<BaseView>() : null;
        }
    }
}
