/*
 * Builds a hint sprite array parallel to ItemSpriteHelper.itemSprites by loading, for each item
 * sprite, the same-named sprite from Resources/UnrollBall_Hint, and serves them by ItemType
 * through a static instance. The array is filled in Start, so lookups before then find it null.
 */
using UnityEngine;

namespace UnrollBall
{
    public class ItemHintSprites : MonoBehaviour
    {
        //关卡提示界面的方块染色（mask）图标
        [HideInInspector]
        public Sprite[] hintSprites;
        public ItemSpriteHelper itemSpriteHelper;
        public static ItemHintSprites instance;
        private void Awake()
        {
            instance = this;
        }
        private void Start()
        {
            int length = itemSpriteHelper.itemSprites.Length;
            //加载关卡提示界面的方块染色（mask）图标
            hintSprites = new Sprite[length];
            for (int i = 0; i < length; i++)
            {
                hintSprites[i] = LoadSprite(itemSpriteHelper.itemSprites[i].name);
            }
        }
        public Sprite GetSprite(ItemType type)
        {
            if (type == ItemType.PlaceHolder)
            {
                return null;
            }
            // Type value 1 maps to slot 0.
            int num = (int)type - 1;
            return hintSprites[num];
        }
        private Sprite LoadSprite(string name)
        {
            return Resources.Load<Sprite>("UnrollBall_Hint/" + name);
        }
    }
}
