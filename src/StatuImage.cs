using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Switches the Image beside it between named sprites: those in sprites first, else the sprite of
/// that name under Resources.
/// </summary>
public class StatuImage : MonoBehaviour
{
    public List<Sprite> sprites;

    public Sprite GetSprite(string spriteName)
    {
        Sprite sprite = sprites.Find(s => s != null && s.name == spriteName);
        return sprite != null ? sprite : Resources.Load<Sprite>(spriteName);
    }

    public void SetSprite(string spriteName)
    {
        GetComponent<Image>().sprite = GetSprite(spriteName);
    }

    /// <summary>
    /// Greys the image out, or shows it in its own colors.
    /// </summary>
    public void SetGray(bool gray)
    {
        GetComponent<Image>().color = gray ? Color.gray : Color.white;
    }
}
