/*
 * Maps each ItemType to a sprite in itemSprites and exposes the component through a static
 * instance set in Awake.
 */
using UnityEngine;

namespace UnrollBall
{
    public class ItemSpriteHelper : MonoBehaviour
    {
        //方块类型对应的图标
        [HideInInspector]
        public Sprite[] itemSprites;
        public static ItemSpriteHelper instance;
        private void Awake()
        {
            instance = this;
        }
        public Sprite GetSprite(ItemType type)
        {
            if (type == ItemType.PlaceHolder)
            {
                return null;
            }
            // Type value 1 is slot 0; PlaceHolder has no sprite.
            int num = (int)type - 1;
            return itemSprites[num];
        }
    }
}
