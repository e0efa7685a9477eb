/*
 * Extends the level generator into an editor for building, checking, scrambling and saving
 * pipe-puzzle levels. Awake subscribes to PipeRecording graph changes, and every change runs
 * OnGraphChanged to redraw vertex signs, edge lines, multi-way pipes and endpoint pipes from the
 * White graph, then turn source and destination pipes toward their neighbours. Editing moves
 * through EEditorState via SetEditState, whose own event handler sets the mix button caption and
 * advances None to Edit and Mixed to Save. All levels live in one Section that is read from and
 * written back as JSON to a single temp file, and level indices wrap within LevelLength. Update
 * keeps static mouse and left-control flags and events for other components to read.
 */
using DataStructures.Graphs;
using Newtonsoft.Json;
using PathologicalGames;
using Plumber;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Scripting;
using UnityEngine.UI;

namespace Plumber
{
    public class LevelEditor : Plumber.LevelGenerator
    {
        public UnityEngine.UI.Dropdown mDropdown;
        public Text TextVertext;
        /// <summary>
        /// Static input flags are set and cleared by Update from button down/up events and all
        /// reset to false in OnApplicationFocus when focus is lost.
        /// </summary>
        public static bool MouseLeftPressed = false;
        public static bool MouseRightPressed = true;
        public static bool LeftControlPressed = false;
        /// <summary>
        /// Unlike the flags, these actions fire on every frame the button is held
        /// (Input.GetMouseButton), not once per click.
        /// </summary>
        public static Action OnMouseLeftClicked;
        public static Action OnMouseRightClicked;
        public static event Action<bool> OnLeftControlStatusChangedEvent;
        public bool IsShow = false;


        /// <summary>
        /// Number of level slots: it fills the level dropdown with 0..49 and bounds the wrap-around
        /// in OnBtnPreLevel, OnBtnNextLevel and __AutoCheckLevel.
        /// </summary>
        private static int LevelLength = 50;

        /// <summary>
        /// Resolved against the process working directory, so the data folder moves with wherever
        /// the editor is launched from.
        /// </summary>
        public static readonly string FILE_ROOT = Path.Combine(Environment.CurrentDirectory, "LevelData");
        /// <summary>
        /// One file holds the whole Section (every level) as JSON; LoadCachedSection reads it and
        /// OnBtnSaveClicked overwrites it.
        /// </summary>
        private static readonly string PLUMBER_TEMP_PATH = Path.Combine(FILE_ROOT, "_PLUMBER_TEMP.txt");

        public UnityEngine.UI.Dropdown mDropDownSections;

        public UnityEngine.UI.Dropdown mDrowDownLelevs;

        public Text ButtonMixText;

        public Text TextError;

        public void SetTextErrorInfo(string error)
        {
            TextError.text = error;
        }
        public static event Action<EEditorState, EEditorState, object> OnEditStateChanged;
        /// <summary>
        /// Maps the matrix dropdown index to the side of a square grid, e.g. index 2 gives a 7x7
        /// grid; onLevelSelectedChanged also uses it in reverse to find the index for a level's
        /// MaxCell.
        /// </summary>
        protected Dictionary<int, int> dictionaryMatrix = new Dictionary<int, int>()
        {
            {0,5},
            {1,6 },
            {2,7 },
            {3,8 },
            {4,9 },
            {5,10 }
        };


        /// <summary>
        /// Maps a section index to a file base name; GetCurrentSelectionFileName appends ".txt".
        /// </summary>
        private Dictionary<int, string> dicSelections = new Dictionary<int, string>()
        {
            {0,"section_0" },
            {1,"section_1" },
            {2,"section_2" },
            {3,"section_3" },
            {4,"section_4" }
        };

        private EEditorState mEditState;

        public EEditorState EditState
        {
            get { return mEditState; }
        }
        /// <summary>
        /// Returns early when the state is unchanged so handlers never see a self-transition; the
        /// field is updated before the event fires, so handlers that call SetEditState again nest
        /// correctly.
        /// </summary>
        protected void SetEditState(EEditorState state, object param = null)
        {
            if (state == mEditState)
            {
                return;
            }

            EEditorState tempState = mEditState;
            mEditState = state;

            OnEditStateChanged?.Invoke(tempState, state, param);
        }

        protected override void Awake()
        {
            IsEditor = true;

            //每次移动显示管道后，重新构建管道
            base.Awake();

            PipeRecording.OnGraphChanged += OnGraphChanged;
            OnEditStateChanged += LevelEditor_OnEditStateChanged;
        }

        /// <summary>
        /// Sets the button caption per state and chains transitions: None immediately becomes Edit,
        /// and Mixed immediately becomes Save, whose nested call sets the caption before the outer
        /// case sets the same text.
        /// </summary>
        private void LevelEditor_OnEditStateChanged(EEditorState arg1, EEditorState arg2, object arg3)
        {
            LogUtil.Log(string.Format("_OnEditStateChanged:{0}--->{1}", arg1, arg2));
            switch (arg2)
            {
                case EEditorState.None:
                    ButtonMixText.text = "编辑";
                    SetEditState(EEditorState.Edit);
                    break;
                case EEditorState.Edit:
                    ButtonMixText.text = "检查";
                    break;
                case EEditorState.Mixed:
                    SetEditState(EEditorState.Save);
                    ButtonMixText.text = "打乱";
                    break;
                case EEditorState.Save:
                    ButtonMixText.text = "打乱";
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 当图数据发生变化时触发
        /// 1，显示有向图的所有点
        /// 2，显示度大于2的点
        /// </summary>
        /// <param name="eColor"></param>
        private void OnGraphChanged(EColor eColor)
        {
            //显示点
            EmptyPipeComponent[] ecs = transform.GetComponentsInChildren<EmptyPipeComponent>();
            // Copies the children found before pipes are rebuilt, so both sign passes below walk
            // the same set of cells.
            List<EmptyPipeComponent> tempList = new List<EmptyPipeComponent>();
            tempList.AddRange(ecs);

            // Only the White graph is consulted here and throughout this method; the eColor
            // argument is used only to tint the pipes that get created.
            IGraph<int> graph = PipeRecording.GetGraph(EColor.White);
            foreach (var ec in tempList)
            {
                // A graph vertex with neither pipe nor sign gets a White sign, a cell outside the
                // graph loses its signs, and any cell holding pipes loses its signs so a sign
                // never sits under a pipe.
                if (graph.HasVertex(ec.Vertex))
                {
                    if (!ec.HasPipeComponents && !ec.HasSigns)
                    {
                        ec.AddSign(EColor.White);
                    }
                }
                else
                {
                    ec.RecyleSigns(EColor.White);
                }

                if (ec.HasPipeComponents)
                {
                    ec.RecyleSigns(EColor.White);
                }
            }

            List<InnerConnector> list = new List<InnerConnector>();
            //显示有向图的所有边
            //保存edge相交点
            foreach (var edge in PipeRecording.GetGraph(EColor.White).Edges)
            {
                // Each current edge is drawn and its connector kept, so the set difference below
                // can find lines that no longer match an edge.
                list.Add(MonoSingleton<DrawLineManager>.Instance.DrawLine(EColor.White, edge.Source, edge.Destination));
            }

            List<InnerConnector> existLines = MonoSingleton<DrawLineManager>.Instance.GetInnerConnectors();
            // Connectors that exist in the manager but were not returned for a current edge are
            // removed, which clears lines of deleted edges.
            List<InnerConnector> temp = existLines.Except(list).ToList();

            foreach (var t in temp)
            {
                MonoSingleton<DrawLineManager>.Instance.RemoveLine(t);
            }
            //显示度大于2的点,使用不同的管道资源

            //重新显示
            Dictionary<int, List<EDirection>> dictionary = PipeRecording.GetGreaterTwo(EColor.White);

            List<int> temp3 = new List<int>();
            //找到不在dictionary中的点，清除之前生成的pipecomponent
            foreach (var q in lastShow)
            {
                // A vertex shown last time that no longer appears in GetGreaterTwo has its
                // multi-way pipes destroyed, so only vertices still above the threshold keep them.
                if (!dictionary.ContainsKey(q.Key))
                {
                    temp3.Add(q.Key);
                    PipePoint pp = PipePoint.PipePoints.Find(s => s.Value == q.Key);
                    PipeComponent[] pcs = pp.GetPipeComponents();
                    foreach (var pc in pcs)
                    {
                        GameObject.DestroyImmediate(pc.gameObject);
                    }
                }
            }
            //需要根据情况生成符合规励的管道
            Action<int, List<EDirection>, bool> action = (vertex, directions, isDouble) =>
            {
                // Rebuilds a vertex: destroys its pipes, then makes one pipe from all directions,
                // or with isDouble two pipes; e.g. [Up, Right, Down, Left] gives a pipe for Up and
                // Right, RemoveRange leaves [Down, Left], and the second pipe uses those.
                PipePoint pp = PipePoint.PipePoints.Find(s => s.Value == vertex);
                PipeComponent[] pcs = pp.GetPipeComponents();

                var temp2 = new List<PipeComponent>(pcs);
                foreach (var pc in pcs)
                {
                    GameObject.DestroyImmediate(pc.gameObject);
                }

                int genTime = isDouble ? 2 : 1; //默认生成一个管道
                for (int i = 0; i < genTime; i++)
                {
                    List<EDirection> tempSelected = new List<EDirection>();
                    if (isDouble && i == 0)
                    {
                        tempSelected.Add(directions[0]);
                        tempSelected.Add(directions[1]);
                        directions.RemoveRange(0, 2);
                    }
                    else
                    {
                        // Uses the same list instance, so after the first pass of a double vertex
                        // the second pipe sees only the two remaining directions; that list is
                        // also the one kept in lastShow.
                        tempSelected = directions;
                    }

                    BasePipe basePipe = MonoSingleton<PipeManager>.Instance.GetBasePipe(tempSelected, EPipeType.Normal);
                    PipeComponent pipeComponent = MonoSingleton<PipeManager>.Instance.GetPipeComponent(basePipe);
                    EmptyPipeComponent ec = pp.GetComponent<EmptyPipeComponent>();

                    pipeComponent.Vertex = ec.Vertex;
                    pipeComponent.transform.SetParent(ec.GetPipeRoot());
                    pipeComponent.transform.localPosition = Vector3.zero;
                    // The child holds the visible rotation toward TargetFront while the root
                    // rotation is reset, so rotation always comes from the base pipe's target.
                    pipeComponent.transform.GetChild(0).localEulerAngles = new Vector3(0, 0, basePipe.GetEulerZ(basePipe.TargetFront));
                    pipeComponent.transform.localEulerAngles = Vector3.zero;
                    pipeComponent.eColor = eColor;

                    // Generated multi-way pipes are display only: not interactable and with their
                    // root Image hidden.
                    pipeComponent.transform.GetOrAddComponent<CanvasGroup>().interactable = false;
                    pipeComponent.GetComponent<UnityEngine.UI.Image>().enabled = false;

                    var temp1 = MonoSingleton<LevelGenerator>.Instance.GetCellSize();
                    // Scale is the cell size divided by 188 on each axis; a 94 x 94 cell gives a
                    // scale of 0.5, 0.5.
                    var scalex = temp1.x / 188;
                    var scaley = temp1.y / 188;
                    pipeComponent.transform.localScale = new Vector3(scalex, scaley, 1);
                }
            };

            foreach (var item in dictionary)
            {
                // isDouble is true only when a vertex has exactly four directions; any other count
                // builds a single pipe from the whole list.
                action.Invoke(item.Key, item.Value, item.Value.Count == 4);
            }
            // Kept so the next graph change can find vertices that dropped out of GetGreaterTwo.
            lastShow = dictionary;

            //EndPoints
            ShowEndpoints(eColor, EPipeType.First);
            ShowEndpoints(eColor, EPipeType.Last);

            //显示点
            foreach (var ec in tempList)
            {
                // Second sign pass: cells that gained pipes above now drop their signs, and cells
                // left without pipes get one back.
                if (graph.HasVertex(ec.Vertex))
                {
                    if (!ec.HasPipeComponents && !ec.HasSigns)
                    {
                        ec.AddSign(EColor.White);
                    }
                }
                else
                {
                    ec.RecyleSigns(EColor.White);
                }

                if (ec.HasPipeComponents)
                {
                    ec.RecyleSigns(EColor.White);
                }
            }


            // Positions give, per vertex, the directions to its neighbours in diretion2v; they are
            // used below to turn endpoint pipes.
            List<Position> pss = graph.GetPosition(graph.Vertices, MaxRow, MaxCell, true, false, false);

            PipeComponent[] tempOld = transform.GetComponentsInChildren<PipeComponent>();
            List<PipeComponent> r = new List<PipeComponent>(tempOld);

            // For each source or destination pipe, the neighbour directions of its cell are passed
            // to GetFront; a result other than -1 becomes both target and current front and
            // rotates the root, while -1 only logs an error.
            var doubleSource = r.FindAll(s => s.BasePipe.IsSourceOrDestination());
            foreach (var sourceVertex in doubleSource)
            {
                Position pp = pss.Find(s => s.Vertex == sourceVertex.ParentEpc.Vertex);
                if (pp != null)
                {
                    List<EDirection> keys = new List<EDirection>();
                    foreach (var item in pp.diretion2v)
                    {
                        keys.Add(item.Key);
                    }

                    if (keys.Count > 0)
                    {
                        var result = sourceVertex.BasePipe.GetFront(keys);
                        if (result != -1)
                        {
                            sourceVertex.BasePipe.TargetFront = result;
                            sourceVertex.BasePipe.CurrentFront = result;

                            sourceVertex.transform.localEulerAngles = new Vector3(0, 0, sourceVertex.BasePipe.GetEulerZ(result));
                        }
                        else
                        {
                            LogUtil.LogError("没有合适的管道匹配");
                        }
                    }
                }
            }
            GetLevelResultObj();
        }

        /// <summary>
        /// Replaces an endpoint's pipes only when its cell already holds at least one pipe; cells
        /// with none are skipped. Unlike multi-way pipes these stay interactive, with colour, drag
        /// and clone components added.
        /// </summary>
        private void ShowEndpoints(EColor eColor, EPipeType ePipeType)
        {
            Dictionary<int, List<EDirection>> sourceInfo = PipeRecording.GetEndPointsDirections(EColor.White, ePipeType);

            foreach (var item in sourceInfo)
            {
                PipePoint pp = PipePoint.PipePoints.Find(s => s.Value == item.Key);
                PipeComponent[] pcs = pp.GetPipeComponents();
                if (pcs.Length > 0)
                {
                    foreach (var pc in pcs)
                    {
                        GameObject.DestroyImmediate(pc.gameObject);
                    }
                    BasePipe basePipe = MonoSingleton<PipeManager>.Instance.GetBasePipe(item.Value, ePipeType);

                    PipeComponent pipeComponent = MonoSingleton<PipeManager>.Instance.GetPipeComponent(basePipe);
                    EmptyPipeComponent ec = pp.GetComponent<EmptyPipeComponent>();

                    pipeComponent.Vertex = ec.Vertex;
                    pipeComponent.transform.SetParent(ec.GetPipeRoot());
                    pipeComponent.transform.localPosition = Vector3.zero;
                    pipeComponent.transform.GetChild(0).localEulerAngles = new Vector3(0, 0, basePipe.GetEulerZ(basePipe.TargetFront));
                    pipeComponent.transform.localEulerAngles = Vector3.zero;
                    pipeComponent.eColor = eColor;

                    pipeComponent.transform.GetOrAddComponent<PipeColor>().SetColor(eColor);
                    pipeComponent.transform.GetOrAddComponent<IDragPipes>();
                    pipeComponent.transform.GetOrAddComponent<CloneObject>();
                    var temp1 = MonoSingleton<LevelGenerator>.Instance.GetCellSize();
                    var scalex = temp1.x / 188;
                    var scaley = temp1.y / 188;
                    pipeComponent.transform.localScale = new Vector3(scalex, scaley, 1);
                }
            }
        }

        /// <summary>
        /// Vertex to direction list from the previous OnGraphChanged, read only by the removal step
        /// there.
        /// </summary>
        Dictionary<int, List<EDirection>> lastShow = new Dictionary<int, List<EDirection>>();

        /// <summary>
        /// 是否有当前关卡
        /// </summary>
        /// <returns></returns>
        private bool HasCurrentLevel()
        {
            // True only when a level is loaded and it reports itself non-empty.
            return mCurrentLevel != null && !mCurrentLevel.IsEmpty();
        }

        protected override void Start()
        {
            // base.Start is not called; the "Pipes" pool is fetched here because ClearComponents
            // despawns signs into it.
            spawnPool = PoolManager.Pools["Pipes"];

            //开始初始化
            int maxCount = mDropdown.value; //5,6,7,8,9,10(5+index)

            //加载sections
            LoadCaches();
            //根据矩阵的长宽来选择读取某一section
            InitSelectedData();

            this.TextVertext.gameObject.SetActive(false);
        }

        private void LoadCaches()
        {
            //预加载LevelData
            mCurrentSection = LoadCachedSection();

            //记录关卡选择
            List<UnityEngine.UI.Dropdown.OptionData> levelSelection = new List<UnityEngine.UI.Dropdown.OptionData>();
            // Adds options "0" to "49"; the dropdown index equals the level Id used when loading
            // and saving.
            for (int j = 0; j < LevelLength; j++)
            {
                var t = j;
                UnityEngine.UI.Dropdown.OptionData data = new UnityEngine.UI.Dropdown.OptionData();
                data.text = t.ToString();
                levelSelection.Add(data);
            }
            this.mDrowDownLelevs.AddOptions(levelSelection);
        }

        private void InitSelectedData()
        {
            //读取Level
            OnLevelSelectedChanged(mCurrentLevelIndex);
        }

        public string GetCurrentSelectionFileName()
        {
            // The Dictionary indexer throws KeyNotFoundException for a section index outside 0 to
            // 4.
            return this.dicSelections[this.mCurrentSectionIndex] + ".txt";
        }

        /// <summary>
        /// Ensures the folder and file exist, then returns the deserialized Section, or a new one
        /// when the file is empty. The finally only swaps in an empty Section when nothing was
        /// deserialized; an exception from deserialization still propagates to the caller.
        /// </summary>
        public Section LoadCachedSection()
        {
            Section section = null;
            bool isCreate = false;
            if (!Directory.Exists(FILE_ROOT))
            {
                Directory.CreateDirectory(FILE_ROOT);
            }

            if (!File.Exists(PLUMBER_TEMP_PATH))
            {
                // The using disposes the handle returned by File.Create so ReadAllText below can
                // open the file.
                using (File.Create(PLUMBER_TEMP_PATH))
                {
                    isCreate = true;
                }
            }
            var text = File.ReadAllText(PLUMBER_TEMP_PATH);

            try
            {
                if (string.IsNullOrEmpty(text))
                {

                }
                else
                {
                    section = JsonHelper.DeserializeObject<Section>(text);
                }
            }
            finally
            {
                if (section == null)
                {
                    section = new Section();
                }
            }
            // The Id is forced to 0 whatever the file held.
            section.Id = 0;

            // An empty Section is written only for a freshly created file, so an existing file is
            // never rewritten here.
            if (isCreate)
            {
                File.WriteAllText(PLUMBER_TEMP_PATH, JsonHelper.SerializeObject(section));
            }

            return section;
        }

        public void SetPipeRecordingVerticesCount(int maxRow, int maxCell)
        {
            PipeRecording.SetBaseDirectedDenseGraph(maxRow, maxCell);
        }

        /// <summary>
        /// Resizes the grid for a matrix dropdown index, e.g. index 3 gives an 8x8 grid: clear, set
        /// matrix, regenerate empty cells, then reset the graph to that size. A level whose stored
        /// MaxRow differs is cleared, because its vertices would not fit the new grid.
        /// </summary>
        public void OnDropDownSelectedChanged(int selectedIndex)
        {
            LogUtil.Log("OnDropDownSelectedChanged");
            ClearAll();
            int x = this.dictionaryMatrix[selectedIndex];
            SetMatrix(x, x);
            GenEmptyGrid(MaxRow, MaxCell);

            SetPipeRecordingVerticesCount(MaxRow, MaxCell);

            if (mCurrentLevel.MaxRow != MaxRow)
            {
                LogUtil.Log(string.Format("修改矩阵大小{0}x{0}->{1}x{1}，直接清空Level:[{2}]数据!!", mCurrentLevel.MaxRow, MaxRow, mCurrentLevel.Id));
                mCurrentLevel.Clear();
            }

            mCurrentLevel.MaxRow = MaxRow;
            mCurrentLevel.MaxCell = MaxCell;
        }

        public void OnSectionSeclectedChanged(int selectedIndex)
        {
            onSectionSeclectedChanged(selectedIndex);
        }

        /// <summary>
        /// 改变矩阵点击事件响应
        /// 1,清空当前屏幕上所有的Pipe
        /// 2,清空记录
        /// 3,加载缓存记录
        /// 4,创建EmptyPipe
        /// </summary>
        /// <param name="selectedIndex"></param>
        public void OnLevelSelectedChanged(int selectedIndex)
        {
            onLevelSelectedChanged(selectedIndex);
        }

        private void onSectionSeclectedChanged(int selectedIndex)
        {
            LogUtil.Log("onSectionSeclectedChanged:" + selectedIndex);
        }

        /// <summary>
        /// Clears the board, then loads the level whose Id equals the index, working on the result
        /// of Clone rather than the entry stored in the Section, so edits reach the Section only
        /// through OnBtnSaveClicked.
        /// </summary>
        private void onLevelSelectedChanged(int selectedIndex)
        {
            LogUtil.Log("onLevelSelectedChanged:" + selectedIndex);

            ClearAll();

            mCurrentLevelIndex = selectedIndex;

            //只做展示用
            mCurrentLevel = mCurrentSection.Levels.Find(s => s != null && s.Id == mCurrentLevelIndex);
            if (mCurrentLevel != null)
            {
                mCurrentLevel = (Ls_Pipe)mCurrentLevel.Clone();
            }
            LoadLevelObj lo = LoadLevel(mCurrentLevel);

            //标记矩阵选中状态
            foreach (var item in dictionaryMatrix)
            {
                if (item.Value == mCurrentLevel.MaxCell)
                {
                    //需要先清空之前所有的
                    this.mDropdown.onValueChanged.RemoveAllListeners();
                    this.mDropdown.value = item.Key;
                    this.mDropdown.onValueChanged.AddListener(OnDropDownSelectedChanged);
                }
            }

            //选中
            if (lo.eElevelStatu == ELevelStatu.Success)
            {
                SetTextErrorInfo("加载缓存关卡数据成功！" + mCurrentLevelIndex);
                SetEditState(EEditorState.Save);
            }
            else
            {
                SetTextErrorInfo("加载缓存关卡数据失败:" + lo.param);
                SetEditState(EEditorState.Edit);
            }
        }
        ///获取要保存的数据
        public Ls_Pipe GetSaveLs_Pipe()
        {
            Ls_Pipe tempLs_Pipe = new Ls_Pipe(mCurrentLevel.MaxRow, MaxCell);
            tempLs_Pipe.Id = mCurrentLevelIndex;

            foreach (var item in emptyTransList)
            {
                PipeComponent[] pipes = item.GetComponentsInChildren<PipeComponent>();
                Array.ForEach(pipes, (t) =>
                {
                    var tempLsPoint = new Ls_Point(t.BasePipe, t.eColor, item.Vertex);
                    tempLs_Pipe.Pipes.Add(tempLsPoint);

                    if (t.ePipeType == EPipeType.First)
                    {
                        tempLs_Pipe.Sources.Add(item.Vertex);
                    }
                    else if (t.ePipeType == EPipeType.Last)
                    {
                        tempLs_Pipe.Destinations.Add(item.Vertex);
                    }
                });
            }
            return tempLs_Pipe;
        }
        public void OnBtnSaveClicked()
        {
            try
            {
                // Saving is allowed only in Save state, which is reached after a successful load
                // or after mixing; otherwise the user is told to keep editing.
                if (mEditState == EEditorState.Save)
                {
                    //获取当前所有的
                    //保存为json文件
                    Ls_Pipe tempLs_Pipe = GetSaveLs_Pipe();

                    if (!Directory.Exists(FILE_ROOT))
                    {
                        Directory.CreateDirectory(FILE_ROOT);
                    }

                    // Drops stored levels that fail IsValid; i-- keeps the index on the element
                    // that shifted into the removed slot so none is skipped.
                    for (int i = 0; i < this.mCurrentSection.Levels.Count; i++)
                    {
                        var c = this.mCurrentSection.Levels[i];
                        if (c != null && !c.IsValid())
                        {
                            this.mCurrentSection.Levels.Remove(c);
                            i--;
                        }
                    }

                    // Replaces any stored level with the same Id; when none exists Find returns
                    // null and Remove returns false without changing the list.
                    Ls_Pipe temp = this.mCurrentSection.Levels.Find(s => s != null && s.Id == tempLs_Pipe.Id);
                    mCurrentSection.Levels.Remove(temp);
                    this.mCurrentSection.Levels.Add(tempLs_Pipe);

                    string txt = JsonHelper.SerializeObject(mCurrentSection);
                    LogUtil.Log(PLUMBER_TEMP_PATH);
                    // The whole Section is written as UTF-8, replacing the file's earlier
                    // contents; any exception in this block is shown in the error text instead of
                    // thrown.
                    File.WriteAllBytes(PLUMBER_TEMP_PATH, Encoding.UTF8.GetBytes(txt));
                    LogUtil.LogError(JsonHelper.SerializeObject(tempLs_Pipe));
                    SetTextErrorInfo("保存成功：" + tempLs_Pipe.Id);
                }
                else
                {
                    SetTextErrorInfo("请继续编辑");
                }
            }
            catch (Exception e)
            {
                SetTextErrorInfo("保存数据异常:" + e);
            }
        }

        /// <summary>
        /// Setting None makes the handler move straight to Edit; the board is then cleared and
        /// rebuilt at the size the matrix dropdown currently shows.
        /// </summary>
        public void OnBtnResetClicked()
        {
            //重置状态
            SetEditState(EEditorState.None);
            ClearAll();
            //回调到第一次state
            OnDropDownSelectedChanged(mDropdown.value);
        }

        /// <summary>
        /// Turns every pipe to its TargetFront, recolours, and runs the completion check so a
        /// failing level reports its result; the state then returns to Edit.
        /// </summary>
        public void BtnRecoverToTarget()
        {
            PipeComponent[] pcs = transform.GetComponentsInChildren<PipeComponent>();
            foreach (var item in pcs)
            {
                item.SetFront(item.BasePipe.TargetFront);
            }
            mLevelChecker.RebuildColor();
            mLevelChecker.CheckLevelCompleted((e, msg, list) =>
            {
                if (e != ECheckResult.Success)
                {
                    SetTextErrorInfo(e.ToString());
                }
            });
            SetEditState(EEditorState.Edit);
        }

        private void ClearAll()
        {
            ClearRecordingData();
            ClearComponents();
            ClearLines();
        }

        public void ClearRecordingData()
        {
            PipeRecording.Clear();
        }

        /// <summary>
        /// Destroys all pipes, resets every PipePoint, despawns signs back into the "Pipes" pool
        /// and clears drawn lines.
        /// </summary>
        private void ClearComponents()
        {
            //删除所有管道
            var pps = transform.GetComponentsInChildren<PipeComponent>();
            foreach (var item in pps)
            {
                GameObject.DestroyImmediate(item.gameObject);
            }
            pps = transform.GetComponentsInChildren<PipeComponent>();
            foreach (var item in pps)
            {
                GameObject.DestroyImmediate(item.gameObject);
            }
            mCachesPipe.Clear();

            //重置当前管道点状态
            var sss = GetComponentsInChildren<PipePoint>();
            foreach (var item in sss)
            {
                item.Reset();
            }

            var as2 = GetComponentsInChildren<PipeSign>();
            foreach (var item in as2)
            {
                spawnPool.Despawn(item.transform, spawnPool.transform);
            }

            MonoSingleton<DrawLineManager>.Instance.Clear();
        }

        private void ClearLines()
        {
            MonoSingleton<DrawLineManager>.Instance.Clear();
        }

        /// <summary>
        /// Mouse actions fire while held; the pressed flags change only on the down and up frames.
        /// </summary>
        private void Update()
        {
            if (Input.GetKeyDown(KeyCode.LeftControl))
            {
                LogUtil.Log("LeftControl GetKeyDown");
                LeftControlPressed = true;
                OnLeftControlStatusChangedEvent?.Invoke(LeftControlPressed);
            }

            if (Input.GetKeyUp(KeyCode.LeftControl))
            {
                LogUtil.Log("LeftControl GetKeyUp ");
                LeftControlPressed = false;
                OnLeftControlStatusChangedEvent?.Invoke(LeftControlPressed);
            }

            if (Input.GetMouseButton(0))
            {
                OnMouseLeftClicked?.Invoke();
            }

            if (Input.GetMouseButton(1))
            {
                OnMouseRightClicked?.Invoke();
            }

            if (Input.GetMouseButtonDown(0))
            {
                MouseLeftPressed = true;
            }
            if (Input.GetMouseButtonUp(0))
            {
                MouseLeftPressed = false;
            }

            if (Input.GetMouseButtonDown(1))
            {
                MouseRightPressed = true;
            }
            if (Input.GetMouseButtonUp(1))
            {
                MouseRightPressed = false;
            }
        }

        /// <summary>
        /// Clears all flags when focus is lost, since the button-up or key-up events may happen
        /// outside the window and never reach Update.
        /// </summary>
        private void OnApplicationFocus(bool focus)
        {
            if (!focus)
            {
                MouseLeftPressed = false;
                MouseRightPressed = false;
                LeftControlPressed = false;
            }
        }

        /// <summary>
        /// Wraps from 0 to LevelLength - 1; it only moves the level dropdown, and
        /// mCurrentLevelIndex changes when onLevelSelectedChanged runs.
        /// </summary>
        public void OnBtnPreLevel()
        {
            int temp = mCurrentLevelIndex;
            temp--;
            if (temp < 0)
            {
                temp = LevelLength - 1;
            }
            this.mDrowDownLelevs.value = temp;
        }

        /// <summary>
        /// Wraps from LevelLength - 1 back to 0, again only by moving the level dropdown.
        /// </summary>
        public void OnBtnNextLevel()
        {
            int temp = mCurrentLevelIndex;
            temp++;
            if (temp >= LevelLength)
            {
                temp = 0;
            }
            this.mDrowDownLelevs.value = temp;
        }
        public void OnToggleAutoValueChanged(bool value)
        {
            // Only a true value starts the chain; false does nothing.
            if (value)
            {
                StartCoroutine(__AutoCheckLevel(this.mCurrentLevel.Id));
            }
        }

        /// <summary>
        /// Restores the level to its targets, waits 0.2 s, checks it, and on success moves the
        /// dropdown to the next index and starts itself again after 0.3 s; the chain stops at the
        /// first failure or after index 49 (next reaches 50).
        /// </summary>
        private IEnumerator __AutoCheckLevel(int levelIndex)
        {
            BtnRecoverToTarget();
            yield return new WaitForSeconds(0.2f);
            // checkResult is read right after CheckLevelCompleted returns, so it reflects the
            // callback only if that call has already run it.
            bool checkResult = false;
            mLevelChecker.CheckLevelCompleted((e, msg, list) =>
            {
                if (e != ECheckResult.Success)
                {
                    SetTextErrorInfo(e.ToString());
                    checkResult = false;
                }
                else
                {
                    checkResult = true;
                }
            });

            var next = levelIndex + 1;
            if (next >= LevelLength)
            {
                if (checkResult)
                {
                    SetTextErrorInfo("检查完成");
                }
                yield break;
            }
            else
            {
                if (checkResult)
                {
                    mDrowDownLelevs.value = next;
                    yield return new WaitForSeconds(0.3f);
                    StartCoroutine(__AutoCheckLevel(next));
                }
            }
        }

        /// <summary>
        /// In Edit it validates the level and checks it is solved, then records each pipe's current
        /// front as its target and enters Mixed, which the handler turns into Save. In any other
        /// state it scrambles pipes and enters Save.
        /// </summary>
        public void OnBtnMix()
        {
            if (mEditState == EEditorState.Edit)
            {
                Ls_Pipe ls = GetSaveLs_Pipe();
                if (!ls.IsValid())
                {
                    SetTextErrorInfo("关卡数据基本校验失败！" + JsonHelper.SerializeObject(ls));
                    return;
                }

                mLevelChecker.CheckLevelCompleted((e, msg, list) =>
                 {
                     if (e != ECheckResult.Success)
                     {
                         SetTextErrorInfo(e.ToString());
                         return;
                     }

                     PipeComponent[] pps = transform.GetComponentsInChildren<PipeComponent>();

                     Array.ForEach(pps, a =>
                     {
                         a.BasePipe.TargetFront = a.BasePipe.CurrentFront;
                     });

                     SetTextErrorInfo(string.Empty);
                     SetEditState(EEditorState.Mixed);
                 });
            }
            else
            {
                foreach (var ec in emptyTransList)
                {
                    List<PipeComponent> comps = new List<PipeComponent>(ec.GetComponentsInChildren<PipeComponent>());
                    comps =
                        comps.FindAll(s => !s.BasePipe.IsSourceOrDestination());
                    int nowDesire = -1;
                    foreach (var comp in comps)
                    {
                        int desire;
                        if (nowDesire == -1)
                        {
                            // Random.Range with ints excludes the upper bound, so a FrontCount of
                            // 4 gives 0 to 3; the first pipe's pick is reused for every other pipe
                            // in the same cell.
                            desire = UnityEngine.Random.Range(0, comp.BasePipe.FrontCount);
                            nowDesire = desire;
                        }
                        else
                        {
                            desire = nowDesire;
                        }
                        nowDesire = desire;

                        comp.RandomRotate(nowDesire);
                    }
                }
                SetEditState(EEditorState.Save);
            }
        }
    }
}
