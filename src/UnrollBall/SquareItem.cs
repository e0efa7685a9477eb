/*
 * Handles one grid tile's visuals: a base sprite colour plus child objects for the path line, lock
 * marker, hint and hole, stacked by sorting order. Static wrappers accept a GameObject that may be
 * null and act only when it carries a SquareItem. SetupStart and SetupEnd pin the colour, so later
 * lock or normal colour changes leave the start and end tiles as they are.
 */
using DG.Tweening;
using UnityEngine;

namespace UnrollBall
{
    public class SquareItem : MonoBehaviour
    {
        public ItemType itemType;
        public GameObject lineObj;
        public GameObject lockObj;
        public GameObject hintObj;
        public GameObject holeObj;

        public Color startColor;
        public Color endColor;
        public Color hintColor;
        public Color normalColor;
        public Color lockColor;

        public Sprite startLockSprite;

        /// <summary>
        /// Once true, SetColor ignores every later colour, including lockColor and normalColor from
        /// EnableLock.
        /// </summary>
        private bool isItemColorLocked;
        /// <summary>
        /// Records that a colour was applied before Start ran, so Start does not overwrite it with
        /// normalColor.
        /// </summary>
        private bool itemColorExist;

        // Use this for initialization
        void Start()
        {
            SpriteRenderer sr = GetComponent<SpriteRenderer>();
            // Children sit above the tile itself: lock at +1, line at +2, hint at +3 and hole at
            // +4 relative to the tile's own order.
            int order = sr.sortingOrder;
            lockObj.GetComponent<SpriteRenderer>().sortingOrder = order + 1;
            lineObj.GetComponent<SpriteRenderer>().sortingOrder = order + 2;
            hintObj.GetComponent<SpriteRenderer>().sortingOrder = order + 3;
            holeObj.GetComponent<SpriteRenderer>().sortingOrder = order + 4;
            if (!itemColorExist)
            {
                SetColor(normalColor);
            }
        }

        public void SetColor(Color color)
        {
            if (isItemColorLocked)
            {
                return;
            }
            GetComponent<SpriteRenderer>().color = color;
            itemColorExist = true;
        }

        public static void SetColor(GameObject obj, Color color)
        {
            if (obj != null)
            {
                var item = obj.GetComponent<SquareItem>();
                if (item != null)
                {
                    item.SetColor(color);
                }
            }
        }

        public static void SetupStart(GameObject obj)
        {
            if (obj != null)
            {
                var item = obj.GetComponent<SquareItem>();
                if (item != null)
                {
                    item.SetColor(item.startColor);
                    // The colour is set before locking it, since SetColor would otherwise be
                    // ignored.
                    item.isItemColorLocked = true;
                    item.EnableLockForStart();
                }
            }
        }

        public static void SetupEnd(GameObject obj)
        {
            if (obj != null)
            {
                var item = obj.GetComponent<SquareItem>();
                if (item != null)
                {
                    item.SetColor(item.endColor);
                    item.isItemColorLocked = true;
                    item.EnableLockForStart();
                    item.EnableHole();
                }
            }
        }

        //设置连接类型
        public void SetItemType(ItemType type)
        {
            itemType = type;
            // Placeholder tiles carry no connection, so their line is hidden; every other type
            // fetches its line sprite from ItemSpriteHelper.
            if (type == ItemType.PlaceHolder)
            {
                lineObj.SetActive(false);
            }
            else
            {
                lineObj.SetActive(true);
                lineObj.GetComponent<SpriteRenderer>().sprite = (ItemSpriteHelper.instance.GetSprite(type));
            }
        }

        public static void SetItemType(GameObject obj, ItemType type)
        {
            if (obj != null)
            {
                var item = obj.GetComponent<SquareItem>();
                if (item != null)
                {
                    item.SetItemType(type);
                }
            }
        }

        public void EnableLock(bool enable)
        {
            lockObj.SetActive(enable);
            if (enable)
            {
                // For a start or end tile this colour change is ignored because its colour is
                // locked; only the marker toggles.
                SetColor(lockColor);
            }
            else
            {
                SetColor(normalColor);
            }
        }

        public static void EnableLock(GameObject obj, bool enable)
        {
            if (obj != null)
            {
                var item = obj.GetComponent<SquareItem>();
                if (item != null)
                {
                    item.EnableLock(enable);
                }
            }
        }

        public void ShowHint(ItemType type)
        {
            // The tile's own sprite is cleared so only the pulsing hint shows.
            gameObject.GetComponent<SpriteRenderer>().sprite = null;
            hintObj.SetActive(true);
            SpriteRenderer hint = hintObj.GetComponent<SpriteRenderer>();
            hint.sprite = (ItemHintSprites.instance.GetSprite(type));
            hint.color = hintColor;
            StartHintAnim();
        }

        public static void ShowHint(GameObject obj, ItemType type)
        {
            if (obj != null)
            {
                var item = obj.GetComponent<SquareItem>();
                if (item != null)
                {
                    item.ShowHint(type);
                }
            }
        }

        public void StartHintAnim()
        {
            var renderer = hintObj.GetComponent<SpriteRenderer>();
            // Fades the hint's alpha to 0.1 over 0.7 s and back, looping forever (-1) in yoyo
            // mode.
            renderer.DOFade(0.1f, 0.7f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
        }

        public void EnableLockForStart()
        {
            // Only swaps the lock sprite; whether the lock is visible depends on EnableLock
            // activating lockObj.
            lockObj.GetComponent<SpriteRenderer>().sprite = startLockSprite;
        }

        public void EnableHole()
        {
            holeObj.SetActive(true);
        }
    }
}
