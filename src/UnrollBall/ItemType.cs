namespace UnrollBall
{
    /// <summary>
    /// Tile kinds as stored in the level JSON (items, hints). 0 is an empty cell and has no member;
    /// PlaceHolder (1) is a blank movable tile; the track pieces follow. ItemSpriteHelper and
    /// ItemHintSprites index their sprites by value - 1, so their lists follow this order.
    /// </summary>
    public enum ItemType
    {
        PlaceHolder = 1,
        CircleLeftBottom,
        CircleLeftTop,
        CircleRightBottom,
        CircleRightTop,
        LineVertical,
        LineHorizontal,
        RayLeft,
        RayRight,
        RayTop,
        RayBottom
    }
}
