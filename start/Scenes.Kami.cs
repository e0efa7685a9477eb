using System.Collections.Generic;
using Kami;
using UnityEngine;
using UnityEngine.UI;

namespace Start
{
    /// <summary>The scene table's Kami scenes (see Scenes.cs).</summary>
    public static partial class Scenes
    {
        static void Kami()
        {
            // The board reads the current level on start and fills its palette (on a canvas) with one
            // color button per color of the level; its mask, square background and the mask's circle are
            // filled in by the engine.
            Host.Scenes["KamiGame"] = () =>
            {
                Camera();
                KamiGame game = new GameObject("KamiGame").AddComponent<KamiGame>();
                game.colorPanel = ViewChild<Image>(new GameObject("Canvas", typeof(RectTransform), typeof(Canvas)), "palette").transform;
                game.colorButtonPrefab = Resources.Load<GameObject>("Kami/KamiColorButton");
                game.itemPrefab = Resources.Load<GameObject>("Kami/KamiItem");
                game.itemHalfPrefab = Resources.Load<GameObject>("Kami/KamiItemHalf");
                game.linePrefab = Resources.Load<GameObject>("Kami/KamiLine");
                game.squarePercentOfScreen = 0.9f;
                game.squarePadding = 0.05f;
                game.itemMargin = 0.01f;
                game.lineWidth = 0.01f;
                game.lineColor = Color.white;

                KamiConfigs configs = ScriptableObject.CreateInstance<KamiConfigs>();
                configs.holderColor = new Color(0.3f, 0.3f, 0.3f);
                configs.colorArrays = new List<KamiColorArray>
                {
                    new KamiColorArray { colors = new[] { new Color(0.9f, 0.3f, 0.2f), new Color(0.2f, 0.5f, 0.8f), new Color(0.95f, 0.8f, 0.3f), new Color(0.3f, 0.7f, 0.4f) } },
                    new KamiColorArray { colors = new[] { new Color(0.2f, 0.2f, 0.4f), new Color(0.9f, 0.5f, 0.6f), new Color(0.5f, 0.8f, 0.8f), new Color(0.95f, 0.95f, 0.9f) } },
                };
                configs.circleAnimationCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.4f, 1f));
                game.kamiConfigs = configs;
            };
            // A triangle takes taps in a box half its height around its centre (the band it owns in
            // its column); a half triangle in half that.
            Host.Prefabs["Kami/KamiItem"] = go => KamiItemPrefab(go, 0.5f);
            Host.Prefabs["Kami/KamiItemHalf"] = go => KamiItemPrefab(go, 0.25f);
            Host.Prefabs["Kami/KamiLine"] = go => go.AddComponent<KamiLineItem>();
            Host.Prefabs["Kami/KamiColorButton"] = go =>
            {
                go.AddComponent<Image>();
                go.AddComponent<Button>();
            };
        }

        static void KamiItemPrefab(GameObject go, float colliderHeight)
        {
            go.AddComponent<SpriteRenderer>();
            go.AddComponent<BoxCollider2D>().size = new Vector2(1f, colliderHeight);
            go.AddComponent<KamiItem>();
        }
    }
}
