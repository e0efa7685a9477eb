/*
 * Sets a button's interactable state and swaps its Image between the on and off sprites to match.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class ButtonSwitchSprite : MonoBehaviour
{
    public Sprite spriteOn;
    public Sprite spriteOff;

    public void SetButtonEnable(bool enable)
    {
        var button = GetComponent<Button>();
        if (button == null) return ;
        button.interactable = enable;

        var image = button.gameObject.GetComponent<Image>();
        // With no Image on the button, interactable is still updated but the sprite is left
        // unchanged.
        if (image == null) return ;
        if (enable)
        {
            image.sprite = spriteOn;            
        }
        else
        {
            image.sprite = spriteOff;            
        }
    }
}
