/*
 * Point cell view: shows its count as text and tints its Image by the value's sign. Positive
 * values show the number in normalColor, 0 hides it and uses rightColor, negative values hide it
 * and use wrongColor.
 */
using UnityEngine;
using UnityEngine.UI;

namespace NumberLink
{
    public class NumberItem : MonoBehaviour
    {
        public Text text;

        public Color wrongColor;

        public Color rightColor;

        public Color normalColor;

        public void SetTextValue(int value)
        {
            // Non-positive values hide the text, so an over-linked cell shows only its colour.
            if(value > 0)
            {
                text.gameObject.SetActive(true);
                text.text = value.ToString();
            } else
            {
                text.gameObject.SetActive(false);
            }
            UpdateImageColor(value);
        }

        public void UpdateImageColor(int value)
        {
            Image image = this.GetComponent<Image>();
            if(value == 0)
            {
                image.color = rightColor;
            } else if(value < 0)
            {
                image.color = wrongColor;
            } else
            {
                image.color = normalColor;
            }
        }

        /// <summary>
        /// Does nothing for a null object or one without NumberItem.
        /// </summary>
        public static void SetNumberValue(GameObject obj, int value)
        {
            if(obj != null)
            {
                NumberItem numberItem = obj.GetComponent<NumberItem>();
                if(numberItem != null)
                {
                    numberItem.SetTextValue(value);
                }
            }
        }
    }
}
