using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Blendoku
{
    /// <summary>
    /// One tile of the puzzle: an answer cell or an option tile. It shows the colour it holds on its
    /// Image and hands its pointer events to the listeners BlendokuController sets. A fixed tile (shown
    /// by the level or placed by a hint) keeps its colour.
    /// </summary>
    public class GameItemController : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerClickHandler
    {
        /// <summary>
        /// Colour of an answer cell that holds no colour; an empty option tile is not drawn.
        /// </summary>
        private static readonly Color EMPTY_COLOR = new Color(1f, 1f, 1f, 0.2f);

        private int id;
        private int cellSize;
        private ItemType type;
        private Level data;
        /// <summary>
        /// "RRGGBB" of the colour the tile holds, or empty; never null.
        /// </summary>
        private string filledColor = string.Empty;
        private bool isFixedItem;
        private bool isSelectArea;

        private Action<GameItemController> onClickListener;
        private Action<GameItemController> pointerDownListener;
        private Action<GameItemController> pointerUpListener;
        private Action<GameItemController> pointerEnterListener;

        public void setId(int id)
        {
            this.id = id;
        }

        public int getId()
        {
            return id;
        }

        public void setCellSize(int cellSize)
        {
            this.cellSize = cellSize;
        }

        public void setType(ItemType type)
        {
            this.type = type;
        }

        public ItemType getType()
        {
            return type;
        }

        /// <summary>
        /// Takes the tile's level entry and shows its filledColor. A cell the level shows is fixed.
        /// </summary>
        public void setColorItem(Level data)
        {
            this.data = data;
            showColor(data.filledColor, false);
            isFixedItem = data.defaultShow;
        }

        public Level getData()
        {
            return data;
        }

        public void setOnclickListener(Action<GameItemController> listener)
        {
            onClickListener = listener;
        }

        public void setPointerDownListener(Action<GameItemController> listener)
        {
            pointerDownListener = listener;
        }

        public void setPointerUpListener(Action<GameItemController> listener)
        {
            pointerUpListener = listener;
        }

        public void setPointerEnterListener(Action<GameItemController> listener)
        {
            pointerEnterListener = listener;
        }

        /// <summary>
        /// Puts a colour ("RRGGBB"; empty or null for none) into the tile, fading to it when animate
        /// is set. A fixed tile keeps the colour it has.
        /// </summary>
        public void setImageColor(string hex, bool animate)
        {
            if (isFixedItem)
            {
                return;
            }
            showColor(hex, animate);
        }

        private void showColor(string hex, bool animate)
        {
            filledColor = hex ?? string.Empty;
            Color color;
            if (filledColor.Equals(string.Empty))
            {
                color = isSelectArea ? new Color(1f, 1f, 1f, 0f) : EMPTY_COLOR;
            }
            else
            {
                color = ColorUtil.HexToColor(filledColor);
            }
            Image image = GetComponent<Image>();
            if (animate)
            {
                image.DOColor(color, 0.2f);
            }
            else
            {
                image.color = color;
            }
        }

        public string getFilledColor()
        {
            return filledColor;
        }

        /// <summary>
        /// The colour the level wants in this cell; empty for an option tile.
        /// </summary>
        public string getColor()
        {
            return data.color;
        }

        public bool isCorrect()
        {
            return filledColor.Equals(data.color);
        }

        public bool isFixed()
        {
            return isFixedItem;
        }

        public void setFixed(bool isFixed)
        {
            isFixedItem = isFixed;
        }

        /// <summary>
        /// Shows the selection ring over this tile, or hides it wherever it is.
        /// </summary>
        public void showCycle(Image ring, bool show)
        {
            ring.gameObject.SetActive(show);
            if (show)
            {
                ring.transform.position = transform.position;
                ring.rectTransform.sizeDelta = new Vector2(cellSize, cellSize);
            }
        }

        /// <summary>
        /// Marks an option tile: once its colour is taken it is not drawn.
        /// </summary>
        public void setSelectAreaBg()
        {
            isSelectArea = true;
            if (filledColor.Equals(string.Empty))
            {
                showColor(filledColor, false);
            }
        }

        /// <summary>
        /// A short wobble, played when a fixed tile is tapped; it ends upright.
        /// </summary>
        public void doShakeAnimation()
        {
            Sequence sequence = DOTween.Sequence();
            sequence.Append(transform.DORotate(new Vector3(0, 0, 10), 0.05f));
            sequence.Append(transform.DORotate(new Vector3(0, 0, -10), 0.1f));
            sequence.Append(transform.DORotate(new Vector3(0, 0, 5), 0.08f));
            sequence.Append(transform.DORotate(new Vector3(0, 0, 0), 0.05f));
        }

        /// <summary>
        /// Grows and shrinks back, played on each answer cell when the level is solved.
        /// </summary>
        public void doZoomAnimation()
        {
            Sequence sequence = DOTween.Sequence();
            sequence.Append(transform.DOScale(Vector3.one * 1.15f, 0.15f));
            sequence.Append(transform.DOScale(Vector3.one, 0.15f));
        }

        /// <summary>
        /// Grows the new tile from nothing to full size.
        /// </summary>
        public void doInitAnimation()
        {
            transform.localScale = Vector3.zero;
            transform.DOScale(Vector3.one, 0.3f);
        }

        public void Destroy()
        {
            GameObject.Destroy(gameObject);
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            if (pointerDownListener != null)
            {
                pointerDownListener(this);
            }
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            if (pointerUpListener != null)
            {
                pointerUpListener(this);
            }
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            if (pointerEnterListener != null)
            {
                pointerEnterListener(this);
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (onClickListener != null)
            {
                onClickListener(this);
            }
        }
    }
}
