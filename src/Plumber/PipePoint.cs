/*
 * One grid cell, holding its row, cell, vertex Value and pipe type. In play mode, a click rotates
 * the cell's pipes that are neither source nor destination. In the editor, left press, drag across
 * cells and release draw a path into the white PipeRecording graph through OnXXOO, using a static
 * list of cells visited in the current stroke. Alt-clicks rotate or reshape the cell's pipes, and
 * Ctrl-clicks pick two cells to toggle an edge. Each instance joins the static PipePoints list on
 * Awake and leaves it on OnDestroy; DrawLine searches that list by Value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using PathologicalGames;

namespace Plumber
{
    public class PipePoint : MonoBehaviour, IPointerEnterHandler, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler, IPointerExitHandler
    {
        /// <summary>
        /// Registry searched by Value. IDragPipes also adds slot entries without checking, so one
        /// point can appear more than once; Find uses the first match.
        /// </summary>
        public static List<PipePoint> PipePoints = new List<PipePoint>();
        public int Row;
        public int Cell;
        /// <summary>
        /// Vertex key for PipeRecording and for lookups in PipePoints.
        /// </summary>
        public int Value;
        public EPipeType ePipeType;
        private EColor eColor;
        private SpawnPool mSpawnPool;

        EColor whiteColor = EColor.White;
        private EmptyPipeComponent emptyPipeComponent;

        /// <summary>
        /// 允许点击
        /// </summary>
        private bool mCanClicked = true;

        /// <summary>
        /// Clears only the type and click lock; row, cell, Value and colour are kept.
        /// </summary>
        public void Reset()
        {
            ePipeType = EPipeType.Normal;
            CanClicked = true;
        }

        public EColor EColor
        {
            get { return eColor; }
            set
            {
                eColor = value;
            }
        }

        public bool CanClicked { get { return mCanClicked; } set { mCanClicked = value; } }
        /// <summary>
        /// Cells visited in the current left-button stroke, in order. It is shared by all points
        /// and cleared on left release.
        /// </summary>
        [SerializeField] static List<int> dragValue = new List<int>();

        /// <summary>
        /// Cells picked by Ctrl-click; it holds at most one entry between pairs.
        /// </summary>
        static List<int> tempControlList = new List<int>();

        /// <summary>
        /// 左Ctrl状态变化时，清空临时选择的点
        /// </summary>
        /// <param name="pressed"></param>
        public static void OnLeftControlPressChanged(bool pressed)
        {
            tempControlList.Clear(); //置空存储的临时数据
        }

        private void Awake()
        {
            PipePoints.Add(this);
            // Removing before adding keeps the static handler subscribed exactly once, however
            // many points wake.
            LevelEditor.OnLeftControlStatusChangedEvent -= OnLeftControlPressChanged;
            LevelEditor.OnLeftControlStatusChangedEvent += OnLeftControlPressChanged;
        }

        private void Start()
        {
            // Null when the cell has no EmptyPipeComponent; OnXXOO then ignores left clicks here.
            emptyPipeComponent = GetComponent<EmptyPipeComponent>();
        }


        /// <summary>
        /// Editor-only. The left button edits this cell in the white graph, but only for Normal
        /// cells; other buttons open the node options panel.
        /// </summary>
        public void OnXXOO(PointerEventData eventData)
        {
            if (!LevelGenerator.Instance.IsEditor)
            {
                return;
            }

            if (eventData.button == UnityEngine.EventSystems.PointerEventData.InputButton.Left)
            {
                if (emptyPipeComponent == null) //移除了水管
                {
                    return;
                }
                if (ePipeType != EPipeType.Normal)
                {
                    return;
                }
                if (mSpawnPool == null)
                {
                    mSpawnPool = PoolManager.Pools["Pipes"];
                }

                // A recorded cell mid-stroke is linked from the last stroke cell. On a fresh
                // press, it is removed instead, toggling it off. For example, press 7 (new) gives
                // stroke [7]; entering 8 gives [7,8]; entering 7 again adds edge 8→7 and gives
                // [7,8,7].
                if (PipeRecording.ContainsVertext(whiteColor, Value)) //判断点是否被记录过
                {
                    if (dragValue.Count > 0)
                    {
                        PipeRecording.AddEdge(whiteColor, dragValue[dragValue.Count - 1], Value);
                        dragValue.Add(Value);
                    }
                    else
                    {
                        dragValue.Remove(Value);   //不添加相同的
                        PipeRecording.RemoveVertext(whiteColor, Value);    //移除顶点
                    }
                }
                else
                {
                    PipeRecording.AddVertex(whiteColor, Value);
                    dragValue.Add(Value);

                    // A new cell gets the edges GraphHelper.GetEdges derives from the base dense
                    // graph and the stroke so far, added key→value to the white graph.
                    Dictionary<int, int> temp = GraphHelper.GetEdges(PipeRecording.baseDirectedDenseGraph, dragValue);
                    foreach (var item in temp)
                    {
                        PipeRecording.AddEdge(whiteColor, item.Key, item.Value);
                    }

                }
            }
            else
            {
                LogUtil.LogError("弹出菜单");
                UINodeOptions.Instance.Show(true);
            }
        }
        /// <summary>
        /// Does nothing while CanClicked is false. In play mode, each child pipe that is not a
        /// source or destination steps to its next facing and plays the move sound once per pipe.
        /// </summary>
        public void OnPointerClick(PointerEventData eventData)
        {
            if (!CanClicked) return;
            if (!LevelGenerator.Instance.IsEditor)
            {
                PipeComponent[] pcs = transform.GetComponentsInChildren<PipeComponent>();


                Array.ForEach(pcs, (PipeComponent p) =>
                {
                    if (!p.BasePipe.IsSourceOrDestination())
                    {
                        //播放自动旋转到Target的音效
                        AudioManager.PlayOneShot(eAudioId.audio_plumber_move1);
                        p.DoNextFront(true);
                    }
                });

                return;
            }
            //Alt+
            if (Input.GetKey(KeyCode.LeftAlt))
            {
                PipeComponent[] pcs = transform.GetComponentsInChildren<PipeComponent>();

                List<EDirection> temps = new List<EDirection>();

                foreach (var item in pcs)
                {
                    temps.AddRange(item.BasePipe.GetCurrentFrontConnectDirections());
                }

                // Fewer than four openings in total: the cell is rotated instead of reshaped, and
                // only in the Save or Mixed editor states. A lone West-East pipe gives 2.
                if (temps.Count < 4)
                {
                    EEditorState e = ((LevelEditor)LevelGenerator.Instance).EditState;
                    if (e == EEditorState.Save || e == EEditorState.Mixed)
                    {
                        foreach (var item in pcs)
                        {
                            item.DoNextFront(false);
                        }
                        LevelGenerator.Instance.LLevelChecker.RebuildColor();
                    }
                    return;
                }

                if (eventData.button == PointerEventData.InputButton.Left)
                {
                    // flag is true when any pipe opens on both ends of one axis, for example West
                    // and East together.
                    bool flag = false;

                    var directionlist = new List<List<EDirection>> { new List<EDirection> { EDirection.West, EDirection.East }, new List<EDirection> { EDirection.South, EDirection.North } };


                    foreach (var item in pcs)
                    {
                        var temp = item.BasePipe.GetCurrentFrontConnectDirections();
                        foreach (var d in directionlist)
                        {
                            // A count of 2 means both ends of that axis are open on this pipe.
                            var dd = d.Intersect(temp);

                            var zz = dd.Count();

                            if (zz == 2)
                            {
                                flag = true;
                                break;
                            }
                        }

                        if (flag)
                        {
                            break;
                        }
                    }


                    foreach (var item in pcs)
                    {
                        // DestroyImmediate removes the old pipes now, before the replacements are
                        // parented under the same root in this call.
                        DestroyImmediate(item.gameObject);
                    }

                    // Left Alt-click toggles the shape: straights become two corners (North-West
                    // and East-South), and corners become two straights (West-East and
                    // South-North).
                    for (int j = 0; j < 2; j++)
                    {
                        List<EDirection> temo2 = new List<EDirection>();

                        if (j == 0)
                        {
                            if (flag)
                            {
                                temo2.Add(EDirection.North);
                                temo2.Add(EDirection.West);
                            }
                            else
                            {
                                temo2.AddRange(directionlist[0]);
                            }
                        }
                        else
                        {
                            if (flag)
                            {
                                temo2.Add(EDirection.East);
                                temo2.Add(EDirection.South);
                            }
                            else
                            {
                                temo2.AddRange(directionlist[1]);
                            }
                        }
                        BasePipe tempPipe = MonoSingleton<PipeManager>.Instance.GetBasePipe(temo2, EPipeType.Normal);

                        PipeComponent tempPc = MonoSingleton<PipeManager>.Instance.GetPipeComponent(tempPipe);

                        EmptyPipeComponent e = transform.GetComponent<EmptyPipeComponent>();
                        tempPc.Vertex = e.Vertex;
                        tempPc.transform.SetParent(e.GetPipeRoot());
                        tempPc.transform.localPosition = Vector3.zero;

                        // Only the inner child is rotated to the TargetFront angle; the pipe
                        // object itself stays unrotated and takes this point's colour.
                        tempPc.transform.GetChild(0).localEulerAngles = new Vector3(0, 0, tempPipe.GetEulerZ(tempPipe.TargetFront));
                        tempPc.transform.localEulerAngles = Vector3.zero;
                        tempPc.eColor = eColor;

                        //全部禁止 点击
                        Utils.GetOrAddComponent<CanvasGroup>(tempPc.transform).interactable = false;

                        tempPc.GetComponent<Image>().enabled = false;

                        var tempSize = MonoSingleton<LevelGenerator>.Instance.GetCellSize();
                        // Scale is cell size divided by 188 on each axis: a 94 by 94 cell gives
                        // 0.5, 0.5.
                        float scaleX = tempSize.x / 188;
                        float scaleY = tempSize.y / 188;

                        tempPc.transform.localScale = new Vector3(scaleX, scaleY, 1);
                        //解决随着屏幕缩放变化适配的问题
                    }


                    // Colours are rebuilt once, after both replacement pipes exist.
                    LevelGenerator.Instance.LLevelChecker.RebuildColor();
                }
                else if (eventData.button == PointerEventData.InputButton.Right)
                {
                    foreach (var item in pcs)
                    {
                        item.DoNextFront(false);
                    }
                    LevelGenerator.Instance.LLevelChecker.RebuildColor();
                }
            }
            else if (Input.GetKey(KeyCode.LeftControl))
            {
                // Picking the same cell twice is rejected and the first pick is kept. A second
                // distinct pick toggles the edge from the first to the second if ValidEdge allows
                // it. For example, picking 3 then 4 adds 3→4 if absent and removes it if present;
                // the picks are cleared either way.
                if (tempControlList.Contains(Value))
                {
                    LogUtil.LogError("选择了两个相同的点");
                    return;
                }
                tempControlList.Add(Value);
                //选择了两个点收集边的数据，放到PipeRecording中
                if (tempControlList.Count > 1)
                {
                    int source = tempControlList[0];
                    int target = tempControlList[1];
                    if (PipeRecording.ValidEdge(source, target))
                    {
                        if (PipeRecording.HasEdge(whiteColor, source, target))
                        {
                            PipeRecording.RemoveEdge(whiteColor, source, target);
                        }
                        else
                        {
                            PipeRecording.AddEdge(whiteColor, source, target);
                        }
                    }
                    else
                    {
                        LogUtil.LogError("边不合法");
                    }
                    tempControlList.Clear();
                }
            }
        }


        /// <summary>
        /// 释放资源
        /// </summary>
        private void OnDestroy()
        {
            // Leaves the registry so DrawLine cannot find destroyed points.
            PipePoints.Remove(this);
        }



        #region  事件委托DrawLine
        /// <summary>
        /// 设置数据
        /// </summary>
        /// <param name="row"></param>
        /// <param name="cell"></param>
        /// <param name="value"></param>
        public void SetValue(int row, int cell, int value)
        {
            this.Row = row;
            this.Cell = cell;
            this.Value = value;
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            if (!LevelGenerator.Instance.IsEditor)
            {
                return;
            }

            if (LevelEditor.LeftControlPressed)
            {
                return;
            }

            if (IDragPipes.IsDragEndPipe)
            {
                return;
            }

            // Entering a cell while a left press is still held extends the current stroke.
            if (eventData.pointerPress != null && eventData.button == PointerEventData.InputButton.Left)
            {
                OnXXOO(eventData);
            }
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            if (!LevelGenerator.Instance.IsEditor)
            {
                return;
            }

            if (LevelEditor.LeftControlPressed)
            {
                return;
            }

            if (IDragPipes.IsDragEndPipe)
            {
                return;
            }

            // With Alt or Ctrl held, the press is left to OnPointerClick and no stroke starts.
            if (Input.GetKey(KeyCode.LeftAlt) || Input.GetKey(KeyCode.LeftControl))
            {
                return;
            }

            if (eventData.button == PointerEventData.InputButton.Left)
            {
                OnXXOO(eventData);
                IsPress = true;
            }
        }

        public static bool IsPress = false;

        public void OnPointerUp(PointerEventData eventData)
        {
            if (!LevelGenerator.Instance.IsEditor)
            {
                return;
            }

            if (LevelEditor.LeftControlPressed)
            {
                return;
            }

            if (IDragPipes.IsDragEndPipe)
            {
                return;
            }


            if (Input.GetKey(KeyCode.LeftAlt) || Input.GetKey(KeyCode.LeftControl))
            {
                return;
            }

            if (eventData.button == PointerEventData.InputButton.Left)
            {
                // Ending the stroke means the next press starts a new path, and a press on a
                // recorded cell removes that cell instead of linking it.
                dragValue.Clear();       //绘制的节点清空     
                IsPress = false;


            }
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            if (!LevelGenerator.Instance.IsEditor)
            {
                return;
            }

            if (LevelEditor.LeftControlPressed)
            {
                return;
            }
        }

        /// <summary>
        /// 画线
        /// </summary>
        /// <param name="eColor"></param>
        /// <param name="source"></param>
        /// <param name="destination"></param>
        /// <param name="color"></param>
        public void DrawLine(EColor eColor, int source, int destination, Color color)
        {
            // Finds both endpoints by Value in the registry. A Value with no point yields null,
            // and GetComponent then throws a NullReferenceException.
            var pp = PipePoints.Find(delegate (PipePoint s)
            {
                return s.Value == source;
            });
            var rt0 = pp.GetComponent<RectTransform>();


            var dd = PipePoints.Find(delegate (PipePoint s) { return s.Value == destination; });
            var rt1 = dd.GetComponent<RectTransform>();

            MonoSingleton<DrawLineManager>.Instance.DrawLine(eColor, rt0, rt1, source, destination, color);

        }

        /// <summary>
        /// 获取所有管道组件
        /// </summary>
        /// <returns></returns>
        public PipeComponent[] GetPipeComponents()
        {
            // Searches this object and its active descendants.
            return transform.GetComponentsInChildren<PipeComponent>();
        }

        #endregion
    }
}
