/*
 * Shows one node in the level generator with its index label and a sprite chosen from its type and
 * selection state, and passes presses to OneStrokeLevelGenerator.gotoIndex. The type constants 0
 * to 2 select the normal, wormhole and trigger looks. The start flag overrides the selected look
 * and is cleared whenever the node becomes unselected.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// 关卡生成器中的
/// </summary>
public class OnstrokeGeneratorNodeController : MonoBehaviour, IPointerDownHandler
{
    public static int NODE_TYPE_NORMAL = 0;
    public static int NODE_TYPE_WORMHOLE = 1;
    public static int NODE_TYPE_TRIGGER = 2;

    public Image statusImage;
    public Image animImage;
    public Sprite normal;
    public Sprite wormHole;
    public Sprite trigger;
    public Sprite start;
    public Sprite unselected;
    public Text index;
    private int nodeIndex;
    private int nodeType = NODE_TYPE_NORMAL;
    private Tweener tween;

    private bool isStartNode;
    // Use this for initialization
    void Start () {
        
    }

    // Update is called once per frame
    void Update () {
	
	}

    public void initNode(int nodeIndex)
    {
        this.nodeIndex = nodeIndex;
        index.text = string.Empty + nodeIndex;
        float nodeScale = OneStrokeAreaUtils.instance.getNodeScale();
        Vector3 nodePos = OneStrokeAreaUtils.instance.getNodePosition(nodeIndex);
        this.transform.localPosition = nodePos;
        this.transform.localScale = new Vector3(nodeScale, nodeScale, nodeScale);
        this.name = "node" + nodeIndex;
        statusImage.sprite = unselected;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        LogUtil.Log("down");
        OneStrokeLevelGenerator.instance.gotoIndex(nodeIndex);
    }


    /// <summary>
    /// Pulses the ring between its current size and 1.2x every 0.7 s, forever, until stopNodeAnim
    /// kills the tween.
    /// </summary>
    public void playNodeAnim()
    {
        animImage.enabled = true;
        tween = animImage.gameObject.transform.DOScale(new Vector3(1.2f, 1.2f, 1.2f), 0.7f).SetLoops(-1, LoopType.Yoyo); ;
    }

    public void stopNodeAnim()
    {
        if (tween != null)
        {
            tween.Kill(false); 
            animImage.transform.localScale = Vector3.one;
            animImage.enabled = false;
        }
    }

    public void setAsStartNode() {
        statusImage.sprite = start;
        isStartNode = true;
    }

    /// <summary>
    /// Start takes priority. A normal node shows the normal sprite when selected and the unselected
    /// sprite otherwise, while wormhole and trigger nodes look the same in both states.
    /// </summary>
    public void setAsSelectedNode() {
        if (isStartNode){
            statusImage.sprite = start;
        } else if (nodeType == NODE_TYPE_WORMHOLE){
            statusImage.sprite = wormHole;
        } else if (nodeType == NODE_TYPE_TRIGGER){
            statusImage.sprite = trigger;
        } else {
            statusImage.sprite = normal;
        }
    }

    public void setAsUnselectedNode() {
        isStartNode = false;
        if (nodeType == NODE_TYPE_WORMHOLE){
            statusImage.sprite = wormHole;
        } else if (nodeType == NODE_TYPE_TRIGGER){
            statusImage.sprite = trigger;
        } else {
            statusImage.sprite = unselected;
        }
    }
    /// <summary>
    /// Changing the type also drops the start flag and shows the unselected look.
    /// </summary>
    public void setNodeType(int nodeType) {
        this.nodeType = nodeType;
        setAsUnselectedNode();
    }
}
