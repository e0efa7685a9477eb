using System.Collections.Generic;
using PathologicalGames;
using Plumber;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Start
{
    /// <summary>The scene table's Plumber scenes (see Scenes.cs).</summary>
    public static partial class Scenes
    {
        static void Plumber()
        {
            // The board loads LevelManager's current level on start; the controller passes the HUD's
            // hint, reset and skip-guide on to it.
            Host.Scenes["PlumberGame"] = () =>
            {
                PlumberBoard<LevelGenerator>();
                new GameObject("PlumberGameController").AddComponent<PlumberGameController>();
            };
            // The level editor: draw on the board, drag a source or a destination from the palette onto
            // a path end; the buttons check and mix, save to LevelData/_PLUMBER_TEMP.txt, reset, show
            // the solution and step through the levels; the toggle checks the levels from here on.
            Host.Scenes["PlumberLevelEditor"] = () =>
            {
                LevelEditor editor = PlumberBoard<LevelEditor>();
                Transform canvas = editor.transform.parent;
                editor.TempRoot = UiChild(canvas, "TempRoot").transform;
                editor.mDropdown = UiChild(canvas, "Size").AddComponent<Dropdown>();
                editor.mDropdown.AddOptions(new List<string> { "5x5", "6x6", "7x7", "8x8", "9x9", "10x10" });
                editor.mDropdown.onValueChanged.AddListener(editor.OnDropDownSelectedChanged);
                editor.mDropDownSections = UiChild(canvas, "Sections").AddComponent<Dropdown>();
                editor.mDropDownSections.onValueChanged.AddListener(editor.OnSectionSeclectedChanged);
                editor.mDrowDownLelevs = UiChild(canvas, "Levels").AddComponent<Dropdown>();
                editor.mDrowDownLelevs.onValueChanged.AddListener(editor.OnLevelSelectedChanged);
                editor.TextVertext = UiChild(canvas, "Vertices").AddComponent<Text>();
                editor.TextError = UiChild(canvas, "Error").AddComponent<Text>();
                editor.ButtonMixText = UiChild(UiButton(canvas, "Mix", editor.OnBtnMix), "Text").AddComponent<Text>();
                UiButton(canvas, "Save", editor.OnBtnSaveClicked);
                UiButton(canvas, "Reset", editor.OnBtnResetClicked);
                UiButton(canvas, "Solution", editor.BtnRecoverToTarget);
                UiButton(canvas, "PreLevel", editor.OnBtnPreLevel);
                UiButton(canvas, "NextLevel", editor.OnBtnNextLevel);
                UiChild(canvas, "AutoCheck").AddComponent<Toggle>().onValueChanged.AddListener(editor.OnToggleAutoValueChanged);
                Transform palette = UiChild(canvas, "Palette").transform;
                PaletteItem(palette, "Source", EPipeType.First);
                PaletteItem(palette, "Destination", EPipeType.Last);
            };
        }

        /// <summary>
        /// The camera, the "Canvas" with the 1000 x 1000 board T and the scene's tip texts, and the pool
        /// "Pipes" with its prefabs: the cell (pipes go under its "PipeRoot"), the pipe (drawn by its
        /// child 0, 188 units wide), the editor's vertex sign and the guide's hand.
        /// </summary>
        static T PlumberBoard<T>() where T : LevelGenerator
        {
            Camera();
            GameObject canvas = new GameObject("Canvas", typeof(RectTransform), typeof(Canvas));
            GameObject board = UiChild(canvas.transform, "Board");
            board.GetComponent<RectTransform>().sizeDelta = new Vector2(1000, 1000);
            board.AddComponent<GridLayoutGroup>();
            T generator = board.AddComponent<T>();
            UiChild(canvas.transform, "MainUi").AddComponent<MainUi>();

            GameObject pool = new GameObject("Pipes");
            SpawnPool spawnPool = pool.AddComponent<SpawnPool>();
            spawnPool.poolName = "Pipes";
            GameObject cell = PoolPrefab(spawnPool, LevelGenerator.RES_PIPES_EMPTY_NAME, typeof(Image));
            UiChild(cell.transform, "PipeRoot");
            GameObject pipe = PoolPrefab(spawnPool, PipeManager.RES_PIPE_NAME, typeof(Image), typeof(CanvasGroup), typeof(PipeComponent), typeof(ViewPipeNode));
            pipe.GetComponent<RectTransform>().sizeDelta = new Vector2(188, 188);
            UiChild(pipe.transform, "Graphic").AddComponent<Image>();
            PoolPrefab(spawnPool, EmptyPipeComponent.RES_PIPE_SIGN_NAME, typeof(Image), typeof(PipeSign));
            PoolPrefab(spawnPool, "GuideHand", typeof(Image));
            return generator;
        }

        /// <summary>An inactive prefab under the pool, known to it by name.</summary>
        static GameObject PoolPrefab(SpawnPool pool, string name, params System.Type[] components)
        {
            GameObject prefab = UiChild(pool.transform, name);
            foreach (System.Type type in components) prefab.AddComponent(type);
            prefab.SetActive(false);
            pool._perPrefabPoolOptions.Add(new PrefabPool(prefab.transform));
            return prefab;
        }

        static GameObject UiChild(Transform parent, string name)
        {
            GameObject child = new GameObject(name, typeof(RectTransform));
            child.transform.SetParent(parent);
            return child;
        }

        static Transform UiButton(Transform parent, string name, UnityAction onClick)
        {
            GameObject button = UiChild(parent, name);
            button.AddComponent<Button>().onClick.AddListener(onClick);
            return button.transform;
        }

        /// <summary>A palette entry that a drag takes a source or destination pipe from.</summary>
        static void PaletteItem(Transform palette, string name, EPipeType type)
        {
            GameObject item = UiChild(palette, name);
            item.AddComponent<CanvasGroup>();
            item.AddComponent<IDragPipes>();
            ViewPipeNode node = item.AddComponent<ViewPipeNode>();
            node.Directions = new List<EDirection> { EDirection.East };
            node.ePipeType = type;
        }
    }
}
