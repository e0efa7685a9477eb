/*
 * Tracks whether the pointer is held. The flag is set by this object's own press and release
 * events and by node controllers. Each frame, a held pointer redraws the drag line from the
 * current finger node to the pointer. A pointer that is not held clears the line once it leaves
 * the game area's rectangle.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class OneStrokeTouchManager : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{

    public  static   OneStrokeTouchManager   instance;
	public RectTransform gameAreaTransform;
    private Vector3[] gameAreaCorners;
    private bool enter;
    private bool down;

	void Awake()
    {
        instance = this;
    }

    void OnDestroy()
    {
        instance = null;
    }

    // Use this for initialization
    void Start () {
    
	}

	// Update is called once per frame
	void Update () {
        if (down)
        {
            OneStrokeNodeController fingerNodeController = OneStrokeLevelLoader.instance.getCurrentFingerNodeController();
            if (fingerNodeController != null)
            {
                Vector2 nextPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                Vector3 currentFingerNodePos = fingerNodeController.transform.position;
                Vector3 nextFingerNodePos = new Vector3(nextPos.x, nextPos.y, currentFingerNodePos.z);
                OneStrokeFingerLineController.instance.setLineRender(currentFingerNodePos, nextFingerNodePos);
            }
        }
        else
        {
            Vector2 nextPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            if (!isInGameArea(nextPos))
            {
                OneStrokeFingerLineController.instance.clearLineRenderPos();
            }
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        setPointDown(false);
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        setPointDown(true);
    }

    public void setPointDown(bool pointDown)
    {
        down = pointDown;
    }

    /// <summary>
    /// World corners come in the order bottom-left, top-left, top-right, bottom-right and are
    /// cached on first use, so later moves or resizes of the area are not picked up. A point is
    /// inside when its y lies between corners 0 and 1 and its x lies between corners 1 and 2.
    /// </summary>
    private bool isInGameArea(Vector2 nextPos)
    {
        if(gameAreaCorners == null)
        {
            gameAreaCorners = new Vector3[4];
            gameAreaTransform.GetWorldCorners(gameAreaCorners);
        }
        if (nextPos.y < gameAreaCorners[0].y || nextPos.y > gameAreaCorners[1].y || nextPos.x < gameAreaCorners[1].x || nextPos.x > gameAreaCorners[2].x)
        {
            return false;
        }
        return true;
    }
}
