using Blendoku;
using UnityEngine;
using UnityEngine.UI;

namespace Start
{
    /// <summary>The scene table's Blendoku scenes (see Scenes.cs).</summary>
    public static partial class Scenes
    {
        static void Blendoku()
        {
            // The puzzle on a camera-space canvas (1080x1920 units seen by the 10-unit-high camera; the
            // code's moves of 0.2 and 1.2 are world units). The controller's object is the screen
            // (root, whose height the guide's mask slide measures). The answer grid is laid out from its
            // lower-left corner, the option rows from the left edge around the middle, so their pivots
            // sit there; the ring, mask, background, guide and hint texts are filled in by the engine.
            Host.Scenes["BlendokuGame"] = () =>
            {
                Camera();
                GameObject canvas = new GameObject("Canvas", typeof(RectTransform), typeof(Canvas));
                canvas.GetComponent<RectTransform>().sizeDelta = new Vector2(1080, 1920);
                canvas.transform.localScale = Vector3.one * (10f / 1920);
                canvas.GetComponent<Canvas>().worldCamera = UnityEngine.Camera.main;

                GameObject root = BlendokuChild("BlendokuGame", canvas, new Vector2(1080, 1920), new Vector2(0.5f, 0.5f), Vector2.zero);
                BlendokuController controller = root.AddComponent<BlendokuController>();
                controller.root = root;
                controller.contentLayout = BlendokuChild("Content", root, new Vector2(1080, 1920), new Vector2(0.5f, 0.5f), Vector2.zero);
                controller.contentLayout.SetActive(false);
                controller.answerArea = BlendokuChild("AnswerArea", controller.contentLayout, new Vector2(900, 900), Vector2.zero, new Vector2(-450, -100));
                controller.selectArea = BlendokuChild("SelectArea", controller.contentLayout, new Vector2(1000, 400), new Vector2(0, 0.5f), new Vector2(-500, -450));
                controller.itemPrefab = Resources.Load<GameObject>("Blendoku/GameItem");
                controller.GuideHandPrefab = Resources.Load<GameObject>("Blendoku/GuideHand");
            };
            Host.Prefabs["Blendoku/GameItem"] = go =>
            {
                go.AddComponent<Image>();
                go.AddComponent<GameItemController>();
            };
            Host.Prefabs["Blendoku/GuideHand"] = go =>
            {
                go.AddComponent<SpriteRenderer>();
                go.AddComponent<GuideHand>();
            };
        }

        /// <summary>A UI panel of the given size and pivot, its pivot placed at position.</summary>
        static GameObject BlendokuChild(string name, GameObject parent, Vector2 size, Vector2 pivot, Vector2 position)
        {
            GameObject go = new GameObject(name, typeof(RectTransform));
            go.transform.SetParent(parent.transform, false);
            RectTransform rect = go.GetComponent<RectTransform>();
            rect.sizeDelta = size;
            rect.pivot = pivot;
            rect.localPosition = position;
            return go;
        }
    }
}
