/*
 * Draws a two-point line from the current node to the pointer and moves a finger marker to its far
 * end. One scene instance is reached through the static field, and after complete() every redraw
 * is ignored until init() runs again.
 */
using UnityEngine;

public class OneStrokeFingerLineController : MonoBehaviour
{
    public  static OneStrokeFingerLineController    instance;
    public LineRenderer lineRender;
    public GameObject fingerPoint;

    private bool completed;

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
	
	}

    public void init()
    {
        completed = false;
        clearLineRenderPos();
    }

    public void setLineRender(Vector3 pos1,Vector3 pos2)
    {
        // Set by complete(); this blocks the per-frame calls from the touch and node controllers
        // until init() clears the flag.
        if (completed)
        {
            return;
        }
        lineRender.positionCount = 2;
        lineRender.SetPosition(0, pos1);
        lineRender.SetPosition(1, pos2);
        fingerPoint.SetActive(true);
        fingerPoint.transform.position = pos2;
    }

    public void clearLineRenderPos()
    {
        lineRender.positionCount = 0;
        fingerPoint.SetActive(false);
    }

    public void complete()
    {
        completed = true;
    }
}
