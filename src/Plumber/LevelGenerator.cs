/*
 * Builds and runs a pipe-rotation puzzle board on a Unity UI grid. A section is fetched from game
 * config and parsed from JSON, and a level is picked from it by Id. LoadLevel(Ls_Pipe) spawns one
 * pooled background cell per grid position and places a pooled pipe into the cell whose Vertex
 * equals each point's Value, scaling it to the cell size. After placement, a lazily built
 * LevelChecker recolors the pipes and checks for completion, reporting back through
 * OnLevelCompleted and OnLevelCheckFailure. Start must run Initialize before any load, because
 * cell spawning uses the pool it assigns. On guide levels, normal pipes are unlocked one at a
 * time.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.IO;
using UnityEngine;
using PathologicalGames;
using UnityEngine.UI;
using DG.Tweening;

namespace Plumber
{
    /// <summary>
    /// 卡通管道解密关卡生成器
    /// </summary>
    public class LevelGenerator : MonoSingleton<LevelGenerator>, ILevelCheckerCallBack
    {
        /// <summary>
        /// Pool prefab name spawned once for every background cell.
        /// </summary>
        public const string RES_PIPES_EMPTY_NAME = "PipesEmpty";
        /// <summary>
        /// LoadLevel(sectionId, levelId) appends the section id to this prefix.
        /// </summary>
        private static string RES_LEVEL_DATA_STR = Path.Combine("LevelData", "plumber_section_");

        /// <summary>
        /// When true, the level checker gets no callback target and onLoadLevelCallback is not
        /// raised after a load.
        /// </summary>
        public bool IsEditor = false;

        public Transform TempRoot;
        /// <summary>
        /// 行数
        /// </summary>
        public int MaxRow = 5;
        /// <summary>
        /// 列数
        /// </summary>
        public int MaxCell = 5;

        /// <summary>
        /// 管道缓存
        /// </summary>
        public List<PipeComponent> mCachesPipe = new List<PipeComponent>();
        /// <summary>
        /// Assigned from the "Pipes" pool in Initialize, so it is null until Start has run.
        /// </summary>
        protected SpawnPool spawnPool;
        private GridLayoutGroup gridLayoutGroup;
        [SerializeField]
        protected List<EmptyPipeComponent> emptyTransList = new List<EmptyPipeComponent>();

        /// <summary>
        /// Sized to the level's rows and columns on each successful load; Clear destroys every
        /// entry.
        /// </summary>
        GameObject[,] m_PipesData;

        PipeComponent[,] GetV;
        /// <summary>
        /// 当前关卡id
        /// </summary>
		private int m_CurrentLevelIndex;
        protected int mCurrentSectionIndex;
		

		#region 关卡Mark
		/// <summary>
		/// Used as the Id of the blank level that LoadLevel creates when it receives null.
		/// </summary>
		protected int mCurrentLevelIndex;
		protected Section mCurrentSection;
		private Ls_Pipe _mCurrentLevel;
		protected Ls_Pipe mCurrentLevel
		{
			get { return _mCurrentLevel; }
			set { _mCurrentLevel = value; }
		}

        /// <summary>
        /// Raised about 0.01 s after each non-editor load with the success flag; Start subscribes
        /// and OnDestroy unsubscribes.
        /// </summary>
        private event Action<bool> onLoadLevelCallback;
		#endregion

        /// <summary>
        /// Caches the GridLayoutGroup that ResetGridLayoutGroup resizes on every grid rebuild.
        /// </summary>
        protected override void Awake()
        {
            gridLayoutGroup = GetComponent<GridLayoutGroup>();
        }
        /// <summary>
        /// 计算单元格大小
        /// </summary>
        public Vector2 GetCellSize()
        {
            // 高宽
            Vector2 sizeDelta = GetComponent<RectTransform>().rect.size;
            // Cells are assumed to be 4 units apart. MaxCell is used for both axes, so height is
            // also divided by the column count. For example, a 500x500 rect with MaxCell 5 gives
            // spacingTotal 16, then (484,484)/5 = (96.8,96.8).
            int spacingTotal = (MaxCell - 1) * 4;
            Vector2 totalSizeDelta = new Vector2(sizeDelta.x - spacingTotal, sizeDelta.y - spacingTotal);
            return totalSizeDelta / MaxCell;
        }

        /// <summary>
        /// 设置矩阵
        /// </summary>
        /// <param name="maxRow"></param>
        /// <param name="maxCell"></param>
        public void SetMatrix(int maxRow, int maxCell)
        {
            // Only stores the dimensions; the board is rebuilt only when GenEmptyGrid runs.
            MaxRow = maxRow;
            MaxCell = maxCell;
        }

        /// <summary>
        /// 回收背景格子
        /// </summary>
        protected void RecyleEmptyGrid()
        {
            // Each cell's point and background color are reset before it goes back to the pool, so
            // a reused cell starts without old state.
            foreach (var emptyTrans in emptyTransList)
            {
                PipePoint pipePoint = emptyTrans.GetComponent<PipePoint>();
                if (pipePoint)
                {
                    pipePoint.Reset();
                }

                PipeColor pipeColor = emptyTrans.GetComponent<PipeColor>();
                if (pipeColor)
                {
                    pipeColor.SetBackGroundColor(PipeColor.COLOR_WHITE);
                }

                spawnPool.Despawn(emptyTrans.transform, spawnPool.transform);
            }
            emptyTransList.Clear();
        }

        /// <summary>
        /// Vertices are numbered row-major as r * cell + c. For example, with 5 columns, row 2 and
        /// column 3 give vertex 13 and the name "2x3x13". Cells are spawned in that same order.
        /// </summary>
        protected void GenEmptyGrid(int row, int cell)
        {
            //管道生成前、先回收所有
            RecyleEmptyGrid();
            for (int i = 0; i < row; i++)
            {
                for (int j = 0; j < cell; j++)
                {
                    int r = i;
                    int c = j;
                    int pos_matrix = r * cell + c;
                    Transform emptyTrans = spawnPool.Spawn(RES_PIPES_EMPTY_NAME, transform);
                    EmptyPipeComponent empty = Utils.GetOrAddComponent<EmptyPipeComponent>(emptyTrans);
                    emptyTrans.name = string.Format("{0}x{1}x{2}", r, c, pos_matrix);
                    // The position is zeroed here; the GridLayoutGroup places the cell.
                    emptyTrans.localPosition = Vector3.zero;
                    empty.Vertex = pos_matrix;
                    emptyTransList.Add(empty);
                    #region 添加Point
                    PipePoint pipePoint = Utils.GetOrAddComponent<PipePoint>(emptyTrans);
                    pipePoint.SetValue(r, c, pos_matrix);
                    #endregion
                    #region 添加背景色
                    Utils.GetOrAddComponent<PipeColor>(emptyTrans);
                    #endregion
                }
            }
            // The layout reads MaxCell and MaxRow, not the parameters, so callers pass those
            // fields.
            ResetGridLayoutGroup();
        }
        /// <summary>
        /// 重置gridLayout
        /// </summary>
        private void ResetGridLayoutGroup()
        {
            gridLayoutGroup.constraintCount = MaxCell;
            gridLayoutGroup.cellSize = GetCellSize();
        }

        /// <summary>
        /// The index taken from LevelManager wraps to 0 once it reaches the section's level count.
        /// The index is then used as a level Id by LoadLevel(int), which searches by Id. This needs
        /// mCurrentSection to be set already, or the Count access throws.
        /// </summary>
        public void LoadNextLevel(float delay = 0)
        {
            Clear();
            m_CurrentLevelIndex = LevelManager.currentLevel;
            if (m_CurrentLevelIndex >= mCurrentSection.Levels.Count)
            {
                m_CurrentLevelIndex = 0;
            }
            StartCoroutine(__LoadLevelDelay(m_CurrentLevelIndex, delay));
        }

        private IEnumerator __LoadLevelDelay(int levelId, float delay)
        {
            yield return new WaitForSeconds(delay);
            // Runs LoadLevel(int) after the requested delay.
            LoadLevel(levelId);
        }

        public void Clear()
        {
            // Nothing has been built before the first successful load, so there is nothing to
            // destroy.
            if (m_PipesData == null) return;
            for (var i = 0; i < m_PipesData.GetLength(0); i++)
            {
                for (var j = 0; j < m_PipesData.GetLength(1); j++)
                {
                    DestroyImmediate(m_PipesData[i, j]);
                }
            }
        }
		/// <summary>
		/// 加载新关卡数据
		/// </summary>
		public void LoadLevel(int sectionId, int levelId)
		{
			string path = RES_LEVEL_DATA_STR + sectionId;
			string jsonStr = string.Empty;
			// The section is fetched and deserialized again only when it differs from the cached
			// one, so loading levels within the same section reuses the parsed Section.
			if (mCurrentSection == null || mCurrentSection.Id != sectionId)
			{
                mCurrentSection = Pelvavik.GameConfig.GetSectionObject<Section>(GameType.PLUMBER, sectionId, (string sectionStr) =>
                {
                    return JsonHelper.DeserializeObject<Section>(sectionStr);
                });
			}
			LoadLevel(levelId);

		}

		/// <summary>
		/// 加载新关卡数据
		/// </summary>
		public void LoadLevel(int levelId)
		{
            // Find returns null when no level has this Id, and LoadLevel(Ls_Pipe) then builds a
            // blank level. Without a section, the previous mCurrentLevel is loaded again.
            if (mCurrentSection != null)
            {
                mCurrentLevel = mCurrentSection.Levels.Find(s => s.Id == levelId);
            }
            LoadLevel(mCurrentLevel);
		}

        /// <summary>
        /// Every PipeComponent under this board is returned to PipeManager, and the cache is
        /// emptied so stale pipes don't survive a reload.
        /// </summary>
        private void RecylePipeComponents()
        {
            var pipeComponents = transform.GetComponentsInChildren<PipeComponent>();
            foreach (var pipeComponent in pipeComponents)
            {
                if (pipeComponent != null)
                {
                    MonoSingleton<PipeManager>.Instance.Recyle(pipeComponent.gameObject);
                }
            }
            mCachesPipe.Clear();
        }
        /// <summary>
        /// The result starts as LoadLevelFailure and becomes Success only after every pipe is
        /// placed and checked. Exceptions are logged and their message is returned in param instead
        /// of being thrown.
        /// </summary>
        public LoadLevelObj LoadLevel(Ls_Pipe pipes)
        {
            var r = new LoadLevelObj();
            r.eElevelStatu = ELevelStatu.LoadLevelFailure;
            LoadLevelObj rResult = r;

            string errorMsg = string.Empty;

            try
            {
                if (pipes == null)
                {
                    // A null level becomes an empty MaxRow x MaxCell level, so the board still
                    // shows a blank grid.
                    mCurrentLevel = new Ls_Pipe(MaxRow, MaxCell);
                    mCurrentLevel.Id = mCurrentLevelIndex;
                    pipes = mCurrentLevel;
                }
                else
                {
                    mCurrentLevel = pipes;
                    m_CurrentLevelIndex = pipes.Id;
                }

                // Old pipes are recycled before the grid is rebuilt, because they are parented
                // inside cells that are about to be despawned.
                RecylePipeComponents();

                SetMatrix(mCurrentLevel.MaxRow, mCurrentLevel.MaxCell);

                // The grid must exist before the pipes are placed, because each pipe is parented
                // into the cell found by its vertex. If validation then fails, the board is left
                // as an empty grid.
                GenEmptyGrid(MaxRow, MaxCell);

                PipeRecording.SetBaseDirectedDenseGraph(MaxRow, MaxCell);
                // S验证关卡数据
                if (mCurrentLevel == null)
                {
                    errorMsg = "关卡数据为空";
                }
                else if (!mCurrentLevel.IsValid())
                {
                    // The serialized level is included so the rejected data can be inspected in
                    // the returned message.
                    errorMsg = "关卡数据基本校验失败：" + JsonHelper.SerializeObject(pipes);
                }
                else
                {
                    m_PipesData = new GameObject[pipes.MaxRow, pipes.MaxCell];
                    GetV = new PipeComponent[pipes.MaxRow, pipes.MaxCell];

                    //生成Pipe实体
                    foreach (Ls_Point item in pipes.Pipes)
                    {
                        var point = item;
                        // PipeManager supplies a pipe by its PipeNumber and current facing.
                        PipeComponent pipeComponent = MonoSingleton<PipeManager>.Instance.GetPipeComponent(point.PipeNumber, point.CurrentFront);
                        pipeComponent.BasePipe.SetPipeType(pipes.GetPipeType(point.Value));
                        pipeComponent.BasePipe.TargetFront = point.TargetFront;
                        pipeComponent.SetFront(point.CurrentFront);
                        pipeComponent.transform.localPosition = Vector3.zero;
                        if (pipeComponent != null)
                        {
                            mCachesPipe.Add(pipeComponent);
                        }
                        // 放置管道组件到正确的位置
                        EmptyPipeComponent empty = emptyTransList.Find(s => s.Vertex == point.Value);
                        pipeComponent.transform.SetParent(empty.GetPipeRoot());
                        pipeComponent.transform.localPosition = Vector3.zero;
                        pipeComponent.transform.localEulerAngles = Vector3.zero;
                        Vector2 cellSize = MonoSingleton<LevelGenerator>.Instance.GetCellSize();
                        //计算缩放系数
                        float sX = Mathf.RoundToInt(cellSize.x) / 188f;
                        float sY = Mathf.RoundToInt(cellSize.y) / 188f;
                        pipeComponent.transform.localScale = new Vector3(sX, sY, 1);

                        // Sources and destinations keep the level's color. Every other pipe starts
                        // White, and RebuildColor recolors it later.
                        if(pipeComponent.BasePipe.IsSource())
                        {
                            pipeComponent.eColor = point.eColor;
                        }
                        else if(pipeComponent.BasePipe.IsDestination())
                        {
                            pipeComponent.eColor = point.eColor;
                        }
                        else
                        {
                            pipeComponent.eColor = EColor.White;
                        }

                        pipeComponent.Vertex = point.Value;
                        pipeComponent.SetTestName();
                        // Raycasts are turned off on the pipe's CanvasGroup, so UI raycasts don't
                        // stop on the pipe itself.
                        Utils.GetOrAddComponent<CanvasGroup>(pipeComponent.transform).blocksRaycasts = false;
                    }

                    // Clearing the checker makes the next access rebuild it from the newly placed
                    // pipes. The check that follows can call OnLevelCompleted right away if the
                    // level is already solved.
                    mLevelChecker = null;
                    GetLevelResultObj();

                    errorMsg = string.Empty;
                    rResult.eElevelStatu = ELevelStatu.Success;
                }
            }
            catch (Exception e)
            {
                LogUtil.LogException(e);
                errorMsg = e.Message;
            }

            rResult.param = errorMsg;

            // The flag is set when any destination in the cache has a multi-color value; the loop
            // stops at the first one. After a failed load, the cache may still hold pipes placed
            // before the exception.
            bool isSuccess = false;
            foreach (var pipeCom in mCachesPipe)
            {
                if (pipeCom.BasePipe.IsDestination())
                {
                    isSuccess = PipeColor.isMulColor(pipeCom.eColor);
                    if (isSuccess) break;
                }
            }

            MainUi.Instance.SetHasMulColor(isSuccess);

            if (!IsEditor && onLoadLevelCallback != null)
            {
                // The callback is deferred by a short timer and is skipped in editor mode.
                Timer.Register(0.01f, () =>
                {
                    onLoadLevelCallback(rResult.eElevelStatu == ELevelStatu.Success);
                });
            }
            return rResult;
        }
        protected virtual void Start()
        {
            // Initialize must come first, because loading spawns cells from the pool. The handler
            // is subscribed before the first load so that load's deferred callback reaches it.
            Initialize();

            onLoadLevelCallback += LevelGenerator_onLoadLevelCallback;
            LoadLevel(LevelManager.currentSection, LevelManager.currentLevel);
        }
        /// <summary>
        /// On a successful load, a guide level queues its normal pipes in cache order and locks
        /// them all. After a short delay, the first one is unlocked and the hand points at it;
        /// otherwise the hand is hidden.
        /// </summary>
        private void LevelGenerator_onLoadLevelCallback(bool obj)
        {
            mLevelChecker = null;
            if (obj)
            {
                //是否有引导关
                if (LevelManager.isGuideLevel())
                {
                    guideQueue.Clear();
                    foreach (PipeComponent val in mCachesPipe)
                    {
                        if (val != null && val.BasePipe.IsNormal())
                        {
                            guideQueue.Enqueue(val);
                            val.OnDoNextFrontCallback = OnClickedPipeComponentForGuide;
                            val.SetCanClick(false, true);
                        }
                    }
                    Timer.Register(0.01f, () =>
                    {
                        PipeComponent pipeComponent = guideQueue.Peek();
                        pipeComponent.SetCanClick(true, true);
                        guidePipe(pipeComponent);
                    });
                }
                else
                { //关闭指引
                    if (guideHand != null)
                    {
                        guideHand.gameObject.SetActive(false);
                    }
                }
            }
        }
        private Transform guideHand;
        private CanvasGroup canvas;
        private Canvas plumberCanvas;
        /// <summary>
        /// The hand is spawned once and parented to the GameObject named "Canvas"; later calls only
        /// reactivate it. It is moved to the world position of the pipe's grandparent
        /// RectTransform.
        /// </summary>
        private void guidePipe(PipeComponent pipeComponent)
        {
            if (pipeComponent == null)
            {
                return;
            }

            if (guideHand == null)
            {
                guideHand = spawnPool.Spawn("GuideHand");
                plumberCanvas = GameObject.Find("Canvas").GetComponent<Canvas>();
                guideHand.SetParent(plumberCanvas.transform);
                guideHand.localScale = Vector3.one;
            }
            else
            {
                guideHand.gameObject.SetActive(true);
            }

            RectTransform parenttRect = pipeComponent.transform.parent.parent.GetComponent<RectTransform>();
            Rect rect = guideHand.GetComponent<RectTransform>().rect;
            Vector3 newPos = new Vector3(parenttRect.position.x + rect.width * 0.5f,
                parenttRect.position.y - rect.height * 0.5f, 0);
            guideHand.GetComponent<RectTransform>().position = parenttRect.position;
        }

        private void guideNext()
        {
            // The queue head is dropped; only the head is unlocked, so normally it is the pipe
            // that was rotated.
            guideQueue.Dequeue();
        }
        /// <summary>
        /// 跳过剩余的新手管线指引
        /// </summary>
        public void SkipNewbieGuide()
        {
            if (guideHand != null)
            {
                guideHand.gameObject.SetActive(false);
            }

            while (guideQueue.Count > 0)
            {
                var pipeGuide = guideQueue.Dequeue();
                pipeGuide.SetCanClick(true, true);
            }
        }
        private Queue<PipeComponent> guideQueue = new Queue<PipeComponent>();
        /// <summary>
        /// Rotating a queued pipe advances the queue and locks that pipe. The next queued pipe is
        /// then unlocked and the hand moves to it.
        /// </summary>
        private void OnClickedPipeComponentForGuide(PipeComponent pipeComponent)
        {
            if (guideQueue.Contains(pipeComponent))
            {
                guideNext();

                pipeComponent.SetCanClick(false, true);
            }

            if (guideQueue.Count > 0)
            {
                PipeComponent pipeGuide = guideQueue.Peek();
                pipeGuide.SetCanClick(true, true);
                guidePipe(pipeGuide);
            }
        }

        /// <summary>
        /// Only clickable pipes are reset, so hinted or locked pipes keep their finished facing.
        /// Colors are rebuilt afterwards.
        /// </summary>
        public void ResetPipesFront()
        {
            var pipeComponents = transform.GetComponentsInChildren<PipeComponent>();
            foreach (var pipeComponent in pipeComponents)
            {
                if (pipeComponent.GetCanClick())
                {
                    pipeComponent.ResetFront();
                }
            }
            mLevelChecker.RebuildColor();
        }

        /// <summary>
        /// Candidates are pipes that are neither source nor destination and are not yet finished.
        /// The count is clamped to the number of candidates; for example, asking for 3 with 2
        /// candidates gives 2. Each pass picks a random vertex, takes every candidate on it, and
        /// removes that vertex. Several pipes on one vertex can push the total past count. The
        /// chosen pipes snap to their finished facing and are locked, then colors and completion
        /// are rechecked.
        /// </summary>
        public void RandomHintPipes(int count)
        {
            PipeComponent[] pipeComponents = transform.GetComponentsInChildren<PipeComponent>();

            //1、过滤出当前未完成，且不是源和道口管线
            List<PipeComponent> allPipeComs = new List<PipeComponent>(pipeComponents);
            allPipeComs = allPipeComs.FindAll(s => !s.BasePipe.IsSourceOrDestination() && !s.BasePipe.IsFinished());

            //2、获取所有顶点
            List<int> vertices = new List<int>();
            // Vertices are gathered from all pipes, not only candidates. A pick can find nothing,
            // but every candidate's vertex is in the list, so the loop ends.
            Array.ForEach(pipeComponents, a =>
            {
                if (!vertices.Contains(a.Vertex))
                {
                    vertices.Add(a.Vertex);
                }
            });

            //3、随机获取顶点并设置Complete
            List<PipeComponent> usedPipes = new List<PipeComponent>();
            if (allPipeComs.Count < count)
            {
                count = allPipeComs.Count;
            }
            while (usedPipes.Count < count)
            {
                int index = UnityEngine.Random.Range(0, vertices.Count);
                int vertex = vertices[index];
                List<PipeComponent> pcList = allPipeComs.FindAll(s => s.Vertex == vertex);
                foreach (var pc in pcList)
                {
                    usedPipes.Add(pc);
                    allPipeComs.Remove(pc);
                }
                vertices.Remove(vertex);
            }

            foreach (var item in usedPipes)
            {
                item.SetFinishFront();
                item.SetCanClick(false, true);
            }

            mLevelChecker.RebuildColor();
            mLevelChecker.CheckLevelCompleted();
        }
        protected void Initialize()
        {
            spawnPool = PoolManager.Pools["Pipes"];
        }




        #region 关卡检测
        /// <summary>
        /// The checker is built on first use from the pipes currently under the board and their
        /// vertices. In editor mode it gets no callback target.
        /// </summary>
        protected LevelChecker _levelChecker;
        protected LevelChecker mLevelChecker
        {
            get
            {
                if (_levelChecker == null)
                {
                    PipeComponent[] pipeComponents = transform.GetComponentsInChildren<PipeComponent>();
                    List<int> vertices = new List<int>();
                    Array.ForEach(pipeComponents, s => vertices.Add(s.Vertex));
                    _levelChecker = new LevelChecker(IsEditor?null:this, MaxRow, MaxCell, vertices);
                    _levelChecker.SetPipes(new List<PipeComponent>(pipeComponents));

                }
                return _levelChecker;
            }
            // Any assignment discards the cached checker, whatever value is assigned.
            private set
            {
                _levelChecker = null;
            }
        }
        public LevelChecker LLevelChecker
        {
            get
            {
                return mLevelChecker;
            }
        }
        /// <summary>
        /// 重建颜色并检测关卡是否完成
        /// </summary>
        public void GetLevelResultObj()
        {
            mLevelChecker.RebuildColor();
            mLevelChecker.CheckLevelCompleted();
        }
        protected void RebuildColor()
        {
            mLevelChecker.RebuildColor();
        }

        public virtual void OnLevelDataError(string msg)
        {
            LogUtil.LogError(msg);
        }
        /// <summary>
        /// Updates the UI, disables the game view buttons, locks every cached pipe and hides the
        /// hand. It drops the checker, then tells LevelManager about the completion after 0.5 s.
        /// </summary>
        public void OnLevelCompleted()
        {
            if(MainUi.Instance)
            {
                MainUi.Instance.SetTipText(string.Empty);
                MainUi.Instance.SetCompleted(true);
            }
            Pelvavik.Singleton<HUIEventManager>.Instance.DispatchUIEvent(enUIEventID.UI_Disable_GameViewButtons);

            foreach (PipeComponent pipeComponent in mCachesPipe)
            {
                pipeComponent.SetCanClick(false, false);
            }

            if (guideHand)
            {
                guideHand.gameObject.SetActive(false);
            }

            mLevelChecker = null;
            float delayTime = 0.5f;
            Timer.Register(delayTime, () =>
            {
                LevelManager.levelComplete();
            });
        }

        /// <summary>
        /// Shows the checker's message as the tip and clears the completed state.
        /// </summary>
        public void OnLevelCheckFailure(ECheckResult e, string msg, List<PipeComponent> failurePipes)
        {
            if(MainUi.Instance)
            {
                MainUi.Instance.SetTipText(msg);
                MainUi.Instance.SetCompleted(false);
            }
        }
        #endregion
        private void OnDestroy()
        {
            onLoadLevelCallback -= LevelGenerator_onLoadLevelCallback;
        }

        /// <summary>
        /// 管道连接新的管道节点时播放连接音效
        /// </summary>
        public void OnConnectedNewPipe()
        {
            AudioManager.PlayOneShot(eAudioId.audio_plumber_link_up);
        }
    }

    /// <summary>
    /// Holds a level status; ToString returns the status's enum name.
    /// </summary>
    public class LevelResultObj
    {
        public ELevelStatu eLevelStatu;
        public LevelResultObj()
        {
        }

        public override string ToString()
        {
            return this.eLevelStatu.ToString();
        }
    }

}
