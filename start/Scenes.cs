using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Start
{
    /// <summary>
    /// The scene table: for each scene name the code loads, the root objects, their components and only
    /// the serialized values the code cannot run without. A scene not listed loads empty.
    /// </summary>
    public static partial class Scenes
    {
        /// <summary>The Blowfish key and iv of the bundled level data (GameLauncher's serialized fields).</summary>
        public const string LevelKey = "PuzzleHubLevelKey", LevelIv = "HubIV-01";

        public static void Register()
        {
            Launcher();
            Blocks();
            Tangram();
            Blendoku();
            OneStroke();
            NumberLink();
            UnrollBall();
            Plumber();
            Kami();
            Views();
            GameViews();
            ShopViews();
            Dialogs();
            // Sudoku generator tool: its buttons call genEnd, genStart and save, the count of blanks is
            // typed in a field; the cell template shows its digit in child 0.
            Host.Scenes["SudokuGen"] = () =>
            {
                SudokuGen gen = new GameObject("SudokuGen").AddComponent<SudokuGen>();
                gen.cell = new GameObject("cell");
                new GameObject("Text", typeof(UnityEngine.UI.Text)).transform.SetParent(gen.cell.transform);
                Buttons(gen, gen.genEnd, gen.genStart, gen.save);
                Typed(gen, "emptyCellCount");
            };
        }

        /// <summary>
        /// A prefab's button with its persistent listener: the view's own button field (a Button, or a
        /// GameObject holding one) of the given name, else a new child button named after the handler.
        /// </summary>
        static Button Bind(Component view, UnityAction handler, string field = null)
        {
            Button button = Part<Button>(view, field ?? handler.Method.Name);
            button.onClick.AddListener(handler);
            return button;
        }

        /// <summary>A prefab's buttons, one bound to each handler as Bind binds one.</summary>
        static void Buttons(Component view, params UnityAction[] handlers)
        {
            foreach (UnityAction handler in handlers) Bind(view, handler);
        }

        /// <summary>
        /// A prefab's input fields: each shows what the player types in the view's Text field of that
        /// name (found or made as Part finds it), its text component.
        /// </summary>
        static void Typed(Component view, params string[] fields)
        {
            foreach (string field in fields)
            {
                Text shown = Part<Text>(view, field);
                shown.gameObject.AddComponent<InputField>().textComponent = shown;
            }
        }

        /// <summary>A prefab's toggle with its persistent listener, found or made as Bind finds a button.</summary>
        static Toggle Bind(Component view, UnityAction<bool> handler, string field = null)
        {
            Toggle toggle = Part<Toggle>(view, field ?? handler.Method.Name);
            toggle.onValueChanged.AddListener(handler);
            return toggle;
        }

        /// <summary>
        /// The T on the object of the view's serialized field of that name, else on a new child of that
        /// name, which the field, when the view has it, then refers to (as the prefab's reference would).
        /// </summary>
        static T Part<T>(Component view, string name) where T : Component
        {
            System.Reflection.FieldInfo info = FieldOf(view, name);
            object part = info == null ? null : info.GetValue(view);
            GameObject go = part is Component c ? c.gameObject : part as GameObject;
            if (go != null) return go.GetComponent<T>() ?? go.AddComponent<T>();
            T made = ViewChild<T>(view.gameObject, name);
            if (info != null)
                info.SetValue(view, info.FieldType == typeof(GameObject) ? made.gameObject : (object)(made.gameObject.GetComponent(info.FieldType) ?? made.gameObject.AddComponent(info.FieldType)));
            return made;
        }
    }
}
