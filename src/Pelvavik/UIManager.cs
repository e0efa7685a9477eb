using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Pelvavik
{
    /// <summary>
    /// Keeps one instance of each view under a UI canvas that lives across scenes. A view's prefab
    /// is Resources/&lt;UIType.Path&gt;; its component is the class named like the view type. A view
    /// type without such a class is an error.
    /// </summary>
    public class UIManager : Singleton<UIManager>
    {
        private Dictionary<UIType, GameObject> mSingleUIs = new Dictionary<UIType, GameObject>();
        private Dictionary<string, Object> mPreloads = new Dictionary<string, Object>();
        private Canvas mCanvas;
        private Camera mUICamera;

        /// <summary>
        /// Loads the view's prefab ahead of its first use.
        /// </summary>
        public IEnumerator PreLoadObject<T>(UIType uiType) where T : Object
        {
            mPreloads[uiType.Path] = Resources.Load<T>(uiType.Path);
            yield return null;
        }

        /// <summary>
        /// The view's instance; with create false, null when there is none.
        /// </summary>
        public GameObject GetSingleUI(UIType uiType, bool create = true)
        {
            GameObject ui;
            if (mSingleUIs.TryGetValue(uiType, out ui) && ui != null)
            {
                return ui;
            }
            if (!create)
            {
                return null;
            }
            Type viewType = Type.GetType(uiType.Name);
            if (viewType == null || !typeof(BaseView).IsAssignableFrom(viewType))
            {
                throw new InvalidOperationException("No view class " + uiType.Name);
            }
            Object preload;
            GameObject prefab = mPreloads.TryGetValue(uiType.Path, out preload) && preload != null
                ? preload as GameObject
                : Resources.Load<GameObject>(uiType.Path);
            ui = Object.Instantiate(prefab, GetCanvas().transform, false);
            ui.name = uiType.Name;
            if (ui.GetComponent(viewType) == null)
            {
                ui.AddComponent(viewType);
            }
            mSingleUIs[uiType] = ui;
            return ui;
        }

        public Camera GetUICamera()
        {
            if (mUICamera == null)
            {
                GameObject go = new GameObject("UICamera");
                mUICamera = go.AddComponent<Camera>();
                Object.DontDestroyOnLoad(go);
            }
            return mUICamera;
        }

        public Canvas GetCanvas()
        {
            if (mCanvas == null)
            {
                GameObject go = new GameObject("UICanvas");
                mCanvas = go.AddComponent<Canvas>();
                mCanvas.worldCamera = GetUICamera();
                Object.DontDestroyOnLoad(go);
            }
            return mCanvas;
        }
    }
}
