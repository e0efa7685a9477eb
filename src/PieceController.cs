using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// One tangram piece. setPieceData gives it a mesh made of the piece data's outline vertices, in
/// order and relative to the piece's centre cell, with the data's triangles, so the loader's checks
/// can walk mesh.vertices as the outline. The piece waits in its tray slot at the tray scale. A
/// press lifts it to the board scale with its centre under the finger, a drag moves it, and the
/// release snaps its origin to the middle of a board cell. If the loader then finds no collision
/// and the piece lies inside the board, it stays there and the loader checks for success; otherwise
/// it goes back to its slot. In a guide level only the guide's current piece moves, and it stays
/// only at its correct cell. Obstacles sit at their cell and hinted pieces where the hint put them;
/// neither can be moved.
/// </summary>
public class PieceController : MonoBehaviour, IPointerDownHandler, IDragHandler, IPointerUpHandler
{
    private const int RENDER_QUEUE_NORMAL = 3000;
    private const int RENDER_QUEUE_TOP = 3001;

    /// <summary>
    /// Position of the piece in the loader's list: its tray slot for a piece, the piece count plus
    /// its number for an obstacle. The loader's checks skip the piece itself by this number.
    /// </summary>
    public int index;

    /// <summary>
    /// Child at the piece's origin; the loader measures the piece's out rectangle from it.
    /// </summary>
    public GameObject outRectangle;

    private TangramPieceData pieceData;
    private TangramLevelLoader loader;
    private bool isObstacle;
    private bool inSelectedArea = true;

    private Vector3 selectAreaPos;
    private Vector3 selectAreaScale;
    private Vector3 correctPos;

    /// <summary>
    /// Centre of the piece's bounding box in its own units: the point kept under the finger.
    /// </summary>
    private Vector3 center;

    private bool isDragging;
    /// <summary>
    /// World point of the finger at the previous pointer event; the piece moves by the difference.
    /// </summary>
    private Vector3 lastPointerPos;

    /// <summary>
    /// outRectangleBounds is the tray slot in the piece's own units, around the piece's bounding-box
    /// centre.
    /// </summary>
    public void setPieceData(bool isObstacle, int pieceCount, TangramPieceData pieceData, int index, TangramLevelLoader loader, bool flag, List<Vector2> outRectangleBounds, float centerX)
    {
        this.isObstacle = isObstacle;
        this.pieceData = pieceData;
        this.index = isObstacle ? pieceCount + index : index;
        this.loader = loader;
        center = new Vector3(centerX, (outRectangleBounds[0].y + outRectangleBounds[2].y) / 2, 0);

        Mesh mesh = new Mesh();
        mesh.vertices = pieceData.getVertexs().ToArray();
        mesh.triangles = pieceData.getTriangles();
        GetComponent<MeshFilter>().mesh = mesh;

        if (!isObstacle)
        {
            Material material = GetComponent<MeshRenderer>().material;
            material.color = loader.pieceColors[loader.colorsIndex[index]];
            material.mainTexture = loader.pieceTextures[loader.texturesIndex[index]];
        }
    }

    public TangramPieceData getPieceData()
    {
        return pieceData;
    }

    public int getIndex()
    {
        return index;
    }

    /// <summary>
    /// Keeps the tray slot (position and scale) and the piece's place on the board, both in world
    /// units; the piece now waits in the tray.
    /// </summary>
    public void setSelectAreaPosition(Vector3 pos, Vector3 scale, Vector3 correctPos)
    {
        selectAreaPos = pos;
        selectAreaScale = scale;
        this.correctPos = correctPos;
        inSelectedArea = true;
    }

    /// <summary>
    /// Puts the obstacle on its cell at the board scale, in the palette's last colour (a grey no
    /// colour mode uses).
    /// </summary>
    public void setAsObstaclePieces()
    {
        placeOnBoard(correctPos);
        GetComponent<MeshRenderer>().material.color = loader.pieceColors[loader.pieceColors.Count - 1];
    }

    public Vector3 getSelectAreaPos()
    {
        return selectAreaPos;
    }

    public Vector3 getCorrectPos()
    {
        return correctPos;
    }

    public bool isInSelectedArea()
    {
        return inSelectedArea;
    }

    /// <summary>
    /// Puts the piece on its correct cell, as a hint does, and marks it with the hint texture.
    /// </summary>
    public void setToCorrectPos()
    {
        placeOnBoard(correctPos);
        GetComponent<MeshRenderer>().material.mainTexture = loader.hintTexture;
    }

    public void setToSelectArea()
    {
        transform.position = selectAreaPos;
        transform.localScale = selectAreaScale;
        inSelectedArea = true;
    }

    private void placeOnBoard(Vector3 position)
    {
        transform.position = position;
        transform.localScale = TangramAreaUtils.Instance.getGameMainScale();
        inSelectedArea = false;
    }

    public void setRenderQueueToNormal()
    {
        GetComponent<MeshRenderer>().material.renderQueue = RENDER_QUEUE_NORMAL;
    }

    public void setRenderQueueToTop()
    {
        GetComponent<MeshRenderer>().material.renderQueue = RENDER_QUEUE_TOP;
    }

    private Vector3 getPointerPos(PointerEventData eventData)
    {
        Vector3 pos = Camera.main.ScreenToWorldPoint(eventData.position);
        return new Vector3(pos.x, pos.y, 0);
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (isObstacle || isDragging || loader.hintedIndex.Contains(index))
        {
            return;
        }
        if (TangramGuideManager.instance.isInGuideLevel() && !TangramGuideManager.instance.isCurrentPiece(index))
        {
            return;
        }
        isDragging = true;
        loader.setPieceToTop(this);
        TangramGuideManager.instance.stopAnim();
        lastPointerPos = getPointerPos(eventData);
        if (inSelectedArea)
        {
            // Out of the tray the piece takes the board scale, its centre under the finger.
            transform.localScale = TangramAreaUtils.Instance.getGameMainScale();
            Vector3 offset = center * transform.localScale.x;
            transform.position = new Vector3(lastPointerPos.x - offset.x, lastPointerPos.y - offset.y, transform.position.z);
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (!isDragging)
        {
            return;
        }
        Vector3 pointerPos = getPointerPos(eventData);
        transform.position = transform.position + (pointerPos - lastPointerPos);
        lastPointerPos = pointerPos;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (!isDragging)
        {
            return;
        }
        isDragging = false;
        Vector3 position = TangramAreaUtils.Instance.adjustPosition(transform.position);
        if (TangramGuideManager.instance.isInGuideLevel())
        {
            if (TangramAreaUtils.Instance.checkPositionCorrect(position, pieceData.getCenterIndex()))
            {
                placeOnBoard(position);
                TangramGuideManager.instance.increaseIndex();
                loader.checkSuccess();
            }
            else
            {
                setToSelectArea();
            }
        }
        else
        {
            placeOnBoard(position);
            // checkCollision also reports a piece reaching past the board's edge.
            if (loader.checkCollision(this) == TangramLevelLoader.COLLISION_NO)
            {
                loader.checkSuccess();
            }
            else
            {
                setToSelectArea();
            }
        }
        TangramGuideManager.instance.playAnim();
    }
}
