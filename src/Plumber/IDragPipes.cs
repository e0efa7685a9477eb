/*
 * Drag-and-drop handler for pipe tiles in the editor. OnBeginDrag either lifts a placed clone out
 * of its grid slot, undoing its vertex and end-point records, or takes a fresh pipe from
 * PipeManager and tags it with CloneObject and its own IDragPipes. The dragged pipe is then
 * coloured and reparented under the temporary root, scaled to one cell. OnDrag moves it with the
 * pointer. OnEndDrag either drops it into the EmptyPipeComponent under the pointer and records a
 * vertex and PathNode, or strips the added components and recycles it. The drag state lives in
 * static fields shared by all instances and is reset at the end of OnEndDrag.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using PathologicalGames;

namespace Plumber
{
    [RequireComponent(typeof(Image))]
    [DisallowMultipleComponent]
    public class IDragPipes : MonoBehaviour, IDragHandler, IBeginDragHandler, IEndDragHandler, IPointerEnterHandler
    {
        #region 全局静态属性
        /// <summary>
        /// The object being moved. It is set in OnBeginDrag and cleared in OnEndDrag; while it is
        /// null, OnDrag does nothing and GetSelectedPipeType throws.
        /// </summary>
        static GameObject selectedObject;
        static SpawnPool spawnPool;
        /// <summary>
        /// Instance field filled in Start, so an instance must have run Start before its own drag
        /// reparents anything here.
        /// </summary>
        Transform TempRoot;
        #endregion

        #region 静态属性
        /// <summary>
        /// Canvas group of the object the pointer began dragging. Its raycasts are off during the
        /// drag so the slot underneath can be hit, and OnEndDrag restores them.
        /// </summary>
        static CanvasGroup targetCanvasGroup;
        #endregion

        #region 成员属性

        /// <summary>
        /// Canvas group of the object actually moved. It is likewise kept out of raycasts while
        /// dragging.
        /// </summary>
        CanvasGroup mCurrentCanvasGroup;
        #endregion

        #region 全局静态属性
        static Transform rootParent;
        #endregion

        #region 成员属性
        RectTransform currentRectTransform;

        /// <summary>
        /// 克隆对象
        /// </summary>
        private CloneObject cloneObject;

        /// <summary>
        /// 克隆对象的拖拽组件
        /// </summary>
        private IDragPipes dragPipes;

        /// <summary>
        /// Colour component added at drag start; it is destroyed again if the drop misses the grid.
        /// </summary>
        private PipeColor pipeColor;
        #endregion

        /// <summary>
        /// Components created by palette drags. Recyle walks cachesDragPipes, and a missed drop
        /// removes its entries from both lists.
        /// </summary>
        public static List<IDragPipes> cachesDragPipes = new List<IDragPipes>();
        public static List<PipeComponent> cachesPipeComp = new List<PipeComponent>();
        /// <summary>
        /// Pipes里面生成PipePoint的根节点
        /// </summary>
        public Transform selectedParent;
        /// <summary>
        /// 最后一个拖拽的对象，包括所有行为
        /// </summary>
        public static GameObject LastDragObj;
        Color whiteColor = Color.white;
        /// <summary>
        /// Colour key of the shared graph that records which cells hold drawn paths and dropped
        /// pipes.
        /// </summary>
        public EColor eWhiteColor = EColor.White;

        /// <summary>
        /// 是否克隆对象
        /// </summary>
        public bool IsClone
        {
            get
            {
                return GetComponent<CloneObject>() != null;
            }
        }

        /// <summary>
        /// 当前是否拖入了END节点
        /// </summary>
        public static bool IsDragEndPipe
        {
            get
            {
                // LastDragObj is set in OnBeginDrag and cleared in OnEndDrag, so PipePoint
                // handlers use this flag to ignore pointer input during a drag.
                return LastDragObj != null;
            }
        }

        /// <summary>
        /// 获取当前拖拽的水管节点信息
        /// </summary>
        public static ViewPipeNode DragViewPipeNode
        {
            get
            {
                // Returns null after logging when no drag is running, so callers must handle null.
                if (LastDragObj)
                {
                    return LastDragObj.GetComponent<ViewPipeNode>();
                }
                else
                {
                    LogUtil.LogError("意外错误，没有找到拖拽的对象");
                    return null;
                }
            }
        }

        /// <summary>
        /// 是否克隆对象
        /// </summary>
        bool IsCloneObject
        {
            get
            {
                return GetComponent<CloneObject>() != null;
            }
        }

        /// <summary>
        /// Runs per instance; the static pool and root are simply overwritten with the same values
        /// each time.
        /// </summary>
        void Start()
        {
            spawnPool = PoolManager.Pools["Pipes"];
            rootParent = LevelGenerator.Instance.transform;
            TempRoot = LevelGenerator.Instance.TempRoot;//在画布里面挂一个“根节点” 编辑状态时
        }

        /// <summary>
        /// 获取当前对象拖拽的水管类型数据
        /// </summary>
        /// <returns></returns>
        public EPipeType GetSelectedPipeType()
        {
            // Validates selectedObject, but the returned type is read through DragViewPipeNode
            // from LastDragObj. For a palette drag, that is the palette item rather than the new
            // clone.
            if (selectedObject == null)
            {
                throw (new Exception("没有选中的对象"));
            }

            ViewPipeNode vpn = selectedObject.GetComponent<ViewPipeNode>();

            if (vpn == null)
            {
                throw (new Exception("获取数据水管类型数据失败"));
            }

            return DragViewPipeNode.ePipeType;
        }

        #region IDragHandler 实现

        /// <summary>
        ///目标分为两种状态，Pipes面板里面拖出的物体，新建一个一样的POOL管节点
        ///                 Normal面板里面的状态叫“克隆对象”
        /// </summary>
        /// <param name="eventData"></param>
        public void OnBeginDrag(PointerEventData eventData)
        {
            // With left Ctrl held, nothing is set. selectedObject stays null, so OnDrag is inert
            // and OnEndDrag logs and returns.
            if (LevelEditor.LeftControlPressed)
            {
                return;
            }
            LastDragObj = eventData.pointerDrag;
            Transform target = LastDragObj.transform;
            Transform dragObject = null;

            //从Nomal目录下拖到管道上和从Pipes拖到管道上
            dragPipes = target.GetComponent<IDragPipes>();
            // Dragging a placed clone: the clone itself moves. Its slot goes back to Normal, and
            // its white-graph vertex and end-point entry are removed before it leaves.
            if (dragPipes && dragPipes.IsClone)//管道是克隆对象 是从Nomal面板拖到管道上
            {
                dragObject = target;
                EmptyPipeComponent epc = dragObject.GetComponentInParent<EmptyPipeComponent>();
                LogUtil.Log("脱离:" + epc);
                PipePoint pipePoint = epc.GetComponent<PipePoint>();
                pipePoint.ePipeType = EPipeType.Normal;//设置为普通水管

                #region 删除历史边的数据

                PipeRecording.RemoveVertext(eWhiteColor, pipePoint.Value);//删除旧顶点
                PipePoint.PipePoints.Add(pipePoint);

                // Matches only on the currently selected colour. If no entry matches, Find returns
                // null, Remove fails, and the error is logged.
                PathNode pn = PipeRecording.pathEndPoints.Find(delegate (PathNode s)
                {
                    return s.Value == pipePoint.Value && s.eColor == PipeOptions.SelectedEColor;
                });
                if (!PipeRecording.pathEndPoints.Remove(pn))
                {
                    LogUtil.LogError("移除失败");
                }

                #endregion
            }
            else //脉络为普通水管
            {
                int tmp = -1;
                // Palette drag: asks PipeManager for a new pipe of the dragged type with one East
                // opening. The out index is ignored.
                PipeComponent pipeComponent = MonoSingleton<PipeManager>.Instance.GetPipeComponent(new List<EDirection> { EDirection.East },
                    DragViewPipeNode.ePipeType, out tmp);//重新获取水管，不要RC节点
                dragObject = pipeComponent.transform;
                //实例化新的水管，记录状态，添加新创建的水管组件
                cachesPipeComp.Add(pipeComponent);

                // Tags the new pipe as a clone with its own handler, so dragging it again later
                // takes the clone branch above.
                cloneObject = Utils.GetOrAddComponent<CloneObject>(dragObject.gameObject);
                dragPipes = Utils.GetOrAddComponent<IDragPipes>(dragObject.gameObject);
                cachesDragPipes.Add(dragPipes);
            }
            //克隆对象
            selectedObject = dragObject.gameObject;

            // Both the visual colour and the component's colour key are set to the current
            // selection.
            pipeColor = Utils.GetOrAddComponent<PipeColor>(selectedObject);
            pipeColor.SetColor(PipeOptions.SelectedColor);
            selectedObject.GetComponent<PipeComponent>().eColor = PipeOptions.SelectedEColor;

            RectTransform itemRectTransform = target.GetComponent<RectTransform>();
            currentRectTransform = dragObject.GetComponent<RectTransform>();

            Vector2 size = MonoSingleton<LevelGenerator>.Instance.GetCellSize();
            // Forces a layout pass so the rect size read after reparenting is current.
            Canvas.ForceUpdateCanvases();

            Vector2 centerVector = new Vector2(0.5f, 0.5f);

            // Centring anchors and pivot makes the pointer position set in OnDrag land on the
            // pipe's centre.
            currentRectTransform.anchoredPosition = centerVector;
            currentRectTransform.pivot = centerVector;
            currentRectTransform.anchorMin = centerVector;
            currentRectTransform.anchorMax = centerVector;
            dragObject.SetParent(TempRoot);
            //灰常重要
            var rect = currentRectTransform.rect.size;

            // Scales the pipe so it fills exactly one grid cell. For example, a 94x94 cell with a
            // 188x188 rect gives a scale of 0.5, 0.5.
            float proX = size.x / rect.x;
            float proY = size.y / rect.y;

            currentRectTransform.localScale = new Vector3(proX, proY, 1);

            mCurrentCanvasGroup = dragObject.GetComponent<CanvasGroup>();
            // Both objects stop blocking raycasts, so on release pointerEnter reports the slot
            // beneath, not the dragged pipe.
            mCurrentCanvasGroup.blocksRaycasts = false;

            targetCanvasGroup = target.GetComponent<CanvasGroup>();
            targetCanvasGroup.blocksRaycasts = false;
        }

        /// <summary>
        /// 拖拽中
        /// </summary>
        /// <param name="eventData"></param>
        public void OnDrag(PointerEventData eventData)
        {
            if (selectedObject)
            {
                // Screen position is assigned directly as world position, which follows the
                // pointer on a screen-space overlay canvas.
                selectedObject.transform.position = eventData.position;
            }
        }

        void OnEnable()
        {
            // Subscription is paired with OnDisable, so disabled or destroyed handlers stop
            // reacting to Ctrl changes.
            LevelEditor.OnLeftControlStatusChangedEvent += OnLeftControlStatusChanged;
        }

        void OnDisable()
        {
            LevelEditor.OnLeftControlStatusChangedEvent -= OnLeftControlStatusChanged;
        }

        /// <summary>
        /// 左Ctrl按下时不接收射线
        /// </summary>
        /// <param name="v"></param>
        public void OnLeftControlStatusChanged(bool v)
        {
            // While Ctrl is held, neither the canvas group nor the Image takes raycasts, so
            // pointer events pass to whatever lies beneath.
            CanvasGroup m_Can = Utils.GetOrAddComponent<CanvasGroup>(transform);
            m_Can.blocksRaycasts = !v;

            transform.GetComponent<Image>().raycastTarget = !v;
        }

        /// <summary>
        /// 结束拖拽
        /// </summary>
        /// <param name="eventData"></param>
        public void OnEndDrag(PointerEventData eventData)
        {
            if (selectedObject == null)
            {
                LogUtil.LogError("选择的拖拽目标失败");
                return;
            }
            // pointerEnter is the topmost object under the pointer on release. It counts as a drop
            // target only if it has an EmptyPipeComponent; the log below only reports.
            GameObject tempObj = eventData.pointerEnter;//进入管道范围内
            if (tempObj == null || tempObj.GetComponent<EmptyPipeComponent>() == null)
            {
                LogUtil.Log("脱离编辑区");
            }

            EmptyPipeComponent emptyPipe = null;
            Transform targetTransform = null;
            if (tempObj != null)//拖拽进入到了新的管道节点
            {
                targetTransform = tempObj.transform;
                emptyPipe = targetTransform.GetComponent<EmptyPipeComponent>();
            }

            if (emptyPipe != null)
            {
                LogUtil.Log("拖入：" + targetTransform);

                #region 设置水管节点关联数据

                // Parents the pipe to the slot's pipe root at its origin. The slot's PipePoint
                // takes the dropped pipe's type.
                selectedObject.transform.SetParent(emptyPipe.GetPipeRoot());
                selectedObject.transform.localPosition = Vector3.zero;//当前父节点为emptyPipe
                PipePoint pp = targetTransform.GetComponent<PipePoint>();
                pp.ePipeType = (selectedObject.GetComponent<PipeComponent>().ePipeType);

                PipePoint.PipePoints.Add(pp);

                #endregion

                #region 添加历史研究脉络

                // The vertex is added only if absent, so repeated drops on one cell add it once.
                if (!PipeRecording.ContainsVertext(eWhiteColor, pp.Value))//添加脉络 
                {
                    PipeRecording.AddVertex(eWhiteColor, pp.Value);
                }

                PipeComponent timer = selectedObject.GetComponent<PipeComponent>();

                timer.Vertex = timer.ParentEpc.Vertex;

                // The pipe's own PipePoint copies the slot's Value. A later drag of this clone
                // finds its records by that Value.
                PipePoint tempPippoint = Utils.GetOrAddComponent<PipePoint>(selectedObject);
                tempPippoint.ePipeType = timer.ePipeType;
                tempPippoint.Value = pp.Value;

                PipeRecording.pathEndPoints.Add(new PathNode(PipeOptions.SelectedEColor, tempPippoint.Value, GetSelectedPipeType()));//记录一个节点

                // Both graphs are notified only after the vertex and PathNode are recorded.
                PipeRecording.CallGraphChanged(eWhiteColor);
                PipeRecording.CallGraphChanged(PipeOptions.SelectedEColor);

                #endregion
            }
            else //放回主背包
            {
                // Missed drop: a pipe with both ViewPipeNode and PipePoint is reset and loses its
                // end-point entry. Here a missing entry is skipped quietly. The added components
                // are then destroyed and the object is recycled.
                PipePoint pipePoint = selectedObject.GetComponent<PipePoint>();

                ViewPipeNode vpn = selectedObject.GetComponent<ViewPipeNode>();
                if (vpn && pipePoint)
                {
                    pipePoint.Reset();
                    pipePoint.ePipeType = vpn.ePipeType;
                    PathNode pn = PipeRecording.pathEndPoints.Find(delegate (PathNode s)
                    {
                        return s.Value == pipePoint.Value && s.eColor == PipeOptions.SelectedEColor;
                    });
                    if (pn != null && !PipeRecording.pathEndPoints.Remove(pn))
                    {
                        LogUtil.LogError("移除失败");
                    }
                }

                cachesPipeComp.Remove(selectedObject.GetComponent<PipeComponent>());
                // Destroy takes effect after the current update, so these components are still
                // valid for the list removal and recycle below.
                Destroy(cloneObject);
                Destroy(dragPipes);
                Destroy(pipeColor);
                cachesDragPipes.Remove(dragPipes);


                MonoSingleton<PipeManager>.Instance.Recyle(selectedObject);
            }

            // Raycasts are restored whatever the outcome. The statics are then reset, so
            // IsDragEndPipe reads false again.
            if (mCurrentCanvasGroup)
            {
                mCurrentCanvasGroup.blocksRaycasts = true;
            }
            if (targetCanvasGroup)
            {
                targetCanvasGroup.blocksRaycasts = true;
            }
            selectedObject = null;
            targetCanvasGroup = null;
            LastDragObj = null;
        }

        public void OnPointerEnter(PointerEventData eventData)
        {

        }

        /// <summary>
        /// Resets and recycles every tracked clone. Entries already destroyed fail Unity's boolean
        /// check and are skipped. Only cachesDragPipes is cleared.
        /// </summary>
        public static void Recyle()
        {
            foreach (IDragPipes item in cachesDragPipes)
            {
                if (item)
                {
                    item.transform.GetComponent<PipePoint>().Reset();
                    MonoSingleton<PipeManager>.Instance.Recyle(item.gameObject);
                }
            }
            cachesDragPipes.Clear();
        }
        #endregion
    }
}
