/*
 * Walks the player through the stored solution of the tutorial level by pulsing the next node to
 * reach and animating a guide hand towards it. The level loader calls init with the solution steps
 * and the node controllers. After every accepted move it calls increaseIndex and then playAnim, so
 * currentStepIndex always counts the moves made. Skipping sets a flag that ends guidance for the
 * rest of this component's life.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class OneStrokeGuideManager : MonoBehaviour
{

    public static OneStrokeGuideManager instance;
    private List<int> successSteps;

    /// <summary>
    /// Number of solution steps already made, which is also the index of the next target in
    /// successSteps.
    /// </summary>
    private int currentStepIndex = 0;

    private Dictionary<int, OneStrokeNodeController> nodeControllers;

    public GameObject fingerIns;
    public GuideHand guideHand;

    private bool isSkipNewbie = false;

    void Awake()
    {
        instance = this;
    }
    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    private void Update()
    {
    }

    public void init(List<int> successSteps, Dictionary<int, OneStrokeNodeController> nodeControllers)
    {
        this.successSteps = successSteps;
        this.nodeControllers = nodeControllers;
        currentStepIndex = 0;
    }

    public void playAnim()
    {
        // Does nothing outside the tutorial or once every step has been made.
        if (!isInGuideLevel() || currentStepIndex >= successSteps.Count)
        {
            return;
        }
        if (currentStepIndex == 0)
        {
            // On the first step there is no previous node, so the hand only taps on the start
            // node.
            nodeControllers[successSteps[0]].playNodeAnim();

            Vector3 pos = OneStrokeAreaUtils.instance.getNodePosition(successSteps[0]);
            fingerIns.transform.localPosition = pos;
            Vector3 pos1 = fingerIns.transform.position;
            guideHand.StartTapAnimCoroutine(pos1, 1f, 1.0f);
        }
        else
        {
            // A step that entered a wormhole left the player on its partner, so the partner's
            // pulse is stopped as well.
            if (nodeControllers[successSteps[currentStepIndex - 1]].getNode().getWormHoleIndex() != -1)
            {
                nodeControllers[nodeControllers[successSteps[currentStepIndex - 1]].getNode().getWormHoleIndex()].stopNodeAnim();
                nodeControllers[successSteps[currentStepIndex - 1]].stopNodeAnim();
            }
            else {
                nodeControllers[successSteps[currentStepIndex - 1]].stopNodeAnim();
            }
            Vector3 pos = OneStrokeAreaUtils.instance.getNodePosition(nodeControllers[successSteps[currentStepIndex - 1]].getNode().getWormHoleIndex() != -1 ? nodeControllers[successSteps[currentStepIndex - 1]].getNode().getWormHoleIndex() : successSteps[currentStepIndex - 1]);
            Vector3 pos1 = OneStrokeAreaUtils.instance.getNodePosition(successSteps[currentStepIndex]);
            // When the next target is a wormhole, the player ends on its partner, so the partner
            // is pulsed and the hand aims there.
            if (nodeControllers[successSteps[currentStepIndex] ].getNode().getWormHoleIndex() != -1)
            {
                int nextIndex = nodeControllers[successSteps[currentStepIndex] ].getNode().getWormHoleIndex();
                nodeControllers[nextIndex].playNodeAnim();
                pos1 = OneStrokeAreaUtils.instance.getNodePosition(nextIndex);
            }
            else
            {
                nodeControllers[successSteps[currentStepIndex]].playNodeAnim();
                pos1 = OneStrokeAreaUtils.instance.getNodePosition(successSteps[currentStepIndex]);
            }

            guideHand.StopGuideAnim();
            // Grid positions are local to the hand's parent. Setting the local position and
            // reading back the world position converts each point, and the hand is then left at
            // the start point for the move animation.
            fingerIns.transform.localPosition = pos;
            Vector3 pos2 = fingerIns.transform.position;
            fingerIns.transform.localPosition = pos1;
            Vector3 pos3 = fingerIns.transform.position;
            fingerIns.transform.localPosition = pos;
            guideHand.StartMoveOnlyAnimCoroutine(new Vector3[] { pos2, pos3 }, 0.5f, 0.2f);
        }
    }

    public bool isInGuideLevel()
    {
        return LevelManager.isGuideLevel() && !isSkipNewbie;
    }

    public void increaseIndex(){
        currentStepIndex++;
    }

    public void skipGuide() {
        if (isInGuideLevel()) {
            guideHand.StopGuideAnim();
            isSkipNewbie = true;
            // Stops the pulse on the current target, then pulses the last reached node again so
            // the player still sees where the stroke stands.
            if (currentStepIndex < successSteps.Count && nodeControllers[successSteps[currentStepIndex]].getNode().getWormHoleIndex() != -1)
            {
                nodeControllers[nodeControllers[successSteps[currentStepIndex]].getNode().getWormHoleIndex()].stopNodeAnim();
            }
            else if (currentStepIndex < successSteps.Count)
            {
                nodeControllers[successSteps[currentStepIndex]].stopNodeAnim();
            }

            if (currentStepIndex > 0)
            {
                nodeControllers[successSteps[currentStepIndex - 1]].playNodeAnim();
            }
        }
    }

}
