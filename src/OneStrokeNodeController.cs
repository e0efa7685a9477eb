/*
 * Displays one level node and turns pointer input into moves. When the pointer enters a node, the
 * node asks OneStrokeLevelLoader whether the move is allowed. If it is, the node makes the move,
 * plays the next link sound and clears the drag line when a current finger node exists. While the
 * pointer stays over the node, Update redraws the line from the current finger node to the
 * pointer. Presses and releases go to OneStrokeTouchManager, which redraws the line while the
 * pointer is held.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using DG.Tweening;

public class OneStrokeNodeController : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler,IPointerDownHandler,IPointerUpHandler
{
    public Image image;
    public Image animImage;
    private OneStrokeNode node;
    private Tweener tween;

    public Sprite normal;
    public Sprite wormHole;
    public Sprite trigger;
    public Sprite normalStart;
    public Sprite triggerStart;

    private bool isStartNode;

    /// <summary>
    /// The sound list and cursor are static, so links step through the eight sounds in turn
    /// whichever node is entered.
    /// </summary>
    private static List<eAudioId> audios = initStatics();
    private static int CURRENT_AUDIO_INDEX = 0;

    private bool enter = false;

    public static List<eAudioId> initStatics()
    {
        List<eAudioId> list = new List<eAudioId>();
        list.Add(eAudioId.audio_logic_link1);
        list.Add(eAudioId.audio_logic_link2);
        list.Add(eAudioId.audio_logic_link3);
        list.Add(eAudioId.audio_logic_link4);
        list.Add(eAudioId.audio_logic_link5);
        list.Add(eAudioId.audio_logic_link6);
        list.Add(eAudioId.audio_logic_link7);
        list.Add(eAudioId.audio_logic_link8);
        return list;
    }

    // Use this for initialization
    void Start () {
        
    }

    // Update is called once per frame
    void Update () {
        if (enter)
        {
            OneStrokeNodeController fingerNodeController = OneStrokeLevelLoader.instance.getCurrentFingerNodeController();
            if (fingerNodeController != null)
            {
                // Only x and y of the world point are used; z is taken from the current node so
                // the line stays at that node's depth.
                Vector2 nextPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
               
                Vector3 currentFingerNodePos = fingerNodeController.transform.position;
                Vector3 nextFingerNodePos = new Vector3(nextPos.x, nextPos.y, currentFingerNodePos.z);
                OneStrokeFingerLineController.instance.setLineRender(currentFingerNodePos, nextFingerNodePos);
            }
        }
    }

    public void setNode(OneStrokeNode node)
    {
        this.node = node;
        float nodeScale = OneStrokeAreaUtils.instance.getNodeScale();
        Vector3 nodePos = OneStrokeAreaUtils.instance.getNodePosition(node.getNodeIndex());
        this.transform.localPosition = nodePos;
        this.transform.localScale = new Vector3(nodeScale, nodeScale, nodeScale);
        this.name = "node" + node.getNodeIndex();
        // Gives this node its own material copy, so later edits to its material stay local to it.
        image.material = new Material(image.material);
        // The wormhole sprite is set before the trigger test, so a node that is both shows the
        // trigger sprite; a plain node keeps the image's existing sprite.
        if (node.getWormHoleIndex() != -1)
        {
            image.sprite = wormHole;
        }
        if (node.isTriggerToChangeDirection())
        {
            image.sprite = trigger;
        }
    }

    /// <summary>
    /// Wormhole nodes keep their sprite in both branches; other nodes switch between the start and
    /// plain variants of the normal or trigger sprite.
    /// </summary>
    public void setAsStartNode(bool startNode)
    {
        if (startNode)
        {
            if (node.getWormHoleIndex() == -1)
            {
                if (node.isTriggerToChangeDirection())
                {
                    image.sprite = triggerStart;
                }
                else
                {
                    image.sprite = normalStart;
                }
            }
        }
        else
        {
            if (node.getWormHoleIndex() == -1)
            {
                if (node.isTriggerToChangeDirection())
                {
                    image.sprite = trigger;
                }
                else
                {
                    image.sprite = normal;
                }
            }
        }
    }

    public void playNodeAnim()
    {
        stopNodeAnim();
        animImage.enabled = true;
        // Scales between normal size and 2x over 0.7 s each way, forever; OnStart resets the scale
        // to 1 so each play starts from the same size.
        tween = animImage.gameObject.transform.DOScale(new Vector3(2f, 2f, 2f), 0.7f).SetLoops(-1, LoopType.Yoyo).OnStart((() =>
        {
            animImage.gameObject.transform.localScale = Vector3.one;
        }));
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

    public OneStrokeNode getNode()
    {
        return node;
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        enter = true;
        if (OneStrokeLevelLoader.instance.canGoToIndex(node.getNodeIndex()))
        {
            OneStrokeLevelLoader.instance.gotoNode(node.getNodeIndex());
            playAudio();
            OneStrokeNodeController fingerNodeController = OneStrokeLevelLoader.instance.getCurrentFingerNodeController();
            if (fingerNodeController != null)
            {
                OneStrokeFingerLineController.instance.clearLineRenderPos();
            }
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        enter = false;
    }

    /// <summary>
    /// Plays the sound at the cursor and then advances it, wrapping after the eighth: 0, 1, … 7, 0.
    /// </summary>
    public static void playAudio()
    {
        AudioManager.PlayOneShot(audios[CURRENT_AUDIO_INDEX]);
        CURRENT_AUDIO_INDEX++;
        if (CURRENT_AUDIO_INDEX == audios.Count)
        {
            CURRENT_AUDIO_INDEX = 0;
        }
    }

    public static void resetAudioIndex()
    {
        CURRENT_AUDIO_INDEX = 0;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        OneStrokeTouchManager.instance.setPointDown(false);
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        OneStrokeTouchManager.instance.setPointDown(true);
    }
}
