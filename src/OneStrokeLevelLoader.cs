/*
 * Builds the playable board for the current level and keeps the stroke the player has drawn so
 * far. init loads the level, copies its nodes, creates one controller per node and one line object
 * per connected pair, and hands the solution to the guide manager. Each move goes through
 * canGoToIndex and then gotoNode. These append to steps, use up a pass on the line, flip one-way
 * lines around trigger nodes and check for completion, and undo reverses the last move. UI events
 * for hint, reset, undo and skipping the tutorial are wired in Awake; hint and reset rebuild
 * everything through init.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class OneStrokeLevelLoader : MonoBehaviour
{
    public static OneStrokeLevelLoader instance;

    public GameObject nodePrefab;
    public GameObject nodeLinesPrefab;
    public GameObject nodesPanel;
    public GameObject nodeLinesPanel;

    /// <summary>
    /// Line objects keyed by the string OneStrokeNodeLines builds from two endpoint indexes;
    /// gotoNode, undo and canGoToIndex find lines through the same key.
    /// </summary>
    private Dictionary<string, OneStrokeNodeLines> nodeLines = new Dictionary<string, OneStrokeNodeLines>();
    private Dictionary<int, OneStrokeNodeController> nodeControllers = new Dictionary<int, OneStrokeNodeController>();

    private List<int> successSteps;
    /// <summary>
    /// The path so far, as node indexes; a move into a wormhole records the partner node rather
    /// than the entered one.
    /// </summary>
    private List<int> steps = new List<int>();
    /// <summary>
    /// Working copies of the level's nodes, on which trigger moves change one-way directions; init
    /// makes fresh copies each time it runs.
    /// </summary>
    private Dictionary<int, OneStrokeNode> nodesCopied;
    private Dictionary<int, OneStrokeNode> nodesOri;

    /// <summary>
    /// Index into successSteps of the next hinted target while hintMode is on, and -1 otherwise.
    /// </summary>
    private int hintStep = -1;
    private bool hintMode = false;

    void Awake()
    {
        // Paired with the removals in OnDestroy, so a destroyed loader receives no further events.
        HUIEventManager.Instance.AddUIEventListener(enUIEventID.UI_Game_Hint, hint);
        HUIEventManager.Instance.AddUIEventListener(enUIEventID.UI_Game_Reset, refresh);
        HUIEventManager.Instance.AddUIEventListener(enUIEventID.UI_Game_Undo, undo);
        HUIEventManager.Instance.AddUIEventListener(enUIEventID.UI_Skip_NewbieGuide, skipNewbie);
    }

    void OnDestroy()
    {
        HUIEventManager.Instance.RemoveUIEventListener(enUIEventID.UI_Game_Hint, hint);
        HUIEventManager.Instance.RemoveUIEventListener(enUIEventID.UI_Game_Reset, refresh);
        HUIEventManager.Instance.RemoveUIEventListener(enUIEventID.UI_Game_Undo, undo);
        HUIEventManager.Instance.RemoveUIEventListener(enUIEventID.UI_Skip_NewbieGuide, skipNewbie);

    }

    // Use this for initialization
    void Start()
    {
        // instance stays null until this Start runs.
        instance = this;
        init();
    }

    // Update is called once per frame
    private void Update()
    {
    }

    public void init()
    {
        hintStep = -1;
        hintMode = false;
        OneStrokeNodeController.resetAudioIndex();
        OneStrokeFingerLineController.instance.init();
        // Destroys the objects of the previous board, so reset and hint start from an empty one.
        foreach (KeyValuePair<int, OneStrokeNodeController> kvp in nodeControllers)
        {
            OneStrokeNodeController nodeController = kvp.Value;
            Destroy(nodeController.gameObject);
        }
        nodeControllers.Clear();
        foreach (KeyValuePair<string, OneStrokeNodeLines> kvp in nodeLines)
        {
            OneStrokeNodeLines nodeLine = kvp.Value;
            Destroy(nodeLine.gameObject);
        }
        nodeLines.Clear();
        steps.Clear();
        // Reads the section and level from LevelManager, so those must be set before init runs;
        // the chapter is loaded again on every call.
        OneStrokeLevelData level = OneStrokeLevelManager.getLevel(LevelManager.getCurrentSection().Id, LevelManager.currentLevel);
        nodesOri = level.getNodes();
        nodesCopied = copyNodes(nodesOri);
        successSteps = level.getSteps();
        bool hasTrigger = false;
        bool hasWormHole = false;
        bool hasTwoWay = false;
        bool hasOneWay = false;

        foreach (KeyValuePair<int, OneStrokeNode> kvp in nodesCopied)
        {
            OneStrokeNode node = kvp.Value;
            Vector3 nodePosition = OneStrokeAreaUtils.instance.getNodePosition(node.getNodeIndex());
            GameObject gameObject = GameObject.Instantiate(nodePrefab, nodesPanel.transform);
            OneStrokeNodeController nodeController = gameObject.GetComponent<OneStrokeNodeController>();
            nodeController.setNode(node);
            nodeControllers[node.getNodeIndex()] = nodeController;
            if (node.isTriggerToChangeDirection())
            {
                hasTrigger = true;
            }
            if (node.getWormHoleIndex() != -1)
            {
                hasWormHole = true;
            }
            // Creates one line object per distinct neighbour, whose count is how often that
            // neighbour appears in this list. A list of 3, 3, 7 gives a line to 3 with count 2 and
            // a line to 7 with count 1. A pair already created, from this list or from the other
            // end's list, is skipped.
            if (node.getNextIndexsTwoWay() != null)
            {
                for (int i = 0; i < node.getNextIndexsTwoWay().Count; i++)
                {
                    int nodeIndex = node.getNextIndexsTwoWay()[i];
                    string nodeLinesString = OneStrokeNodeLines.getNodeLinesString(node.getNodeIndex(), nodeIndex);
                    if (nodeLines.ContainsKey(nodeLinesString))
                    {
                        continue;
                    }
                    int lineCount = node.getNextIndexsTwoWay().FindAll((int n) => { return n == nodeIndex; }).Count;
                    GameObject nodeLinesGameObject = GameObject.Instantiate(nodeLinesPrefab, nodeLinesPanel.transform);
                    OneStrokeNodeLines newNodeLines = nodeLinesGameObject.GetComponent<OneStrokeNodeLines>();
                    newNodeLines.setLines(node.getNodeIndex(), nodeIndex, lineCount);

                    // hasTwoWay marks any line that needs more than one pass, whichever list it
                    // comes from.
                    if (lineCount > 1)
                    {
                        hasTwoWay = true;
                    }
                    this.nodeLines.Add(nodeLinesString, newNodeLines);
                }
            }
            if (node.getNextIndexsOneWay() != null)
            {
                for (int i = 0; i < node.getNextIndexsOneWay().Count; i++)
                {
                    int nodeIndex = node.getNextIndexsOneWay()[i];
                    string nodeLinesString = OneStrokeNodeLines.getNodeLinesString(node.getNodeIndex(), nodeIndex);
                    if (nodeLines.ContainsKey(nodeLinesString))
                    {
                        continue;
                    }
                    int lineCount = node.getNextIndexsOneWay().FindAll((int n) => { return n == nodeIndex; }).Count;
                    GameObject nodeLinesGameObject = GameObject.Instantiate(nodeLinesPrefab, nodeLinesPanel.transform);
                    OneStrokeNodeLines newNodeLines = nodeLinesGameObject.GetComponent<OneStrokeNodeLines>();
                    // A one-way line is built to allow reversal if either of its endpoints is a
                    // trigger node.
                    bool hasTriggerChangeDirection = nodesCopied[node.getNodeIndex()].isTriggerToChangeDirection() || nodesCopied[nodeIndex].isTriggerToChangeDirection();
                    newNodeLines.setOneDirectionLines(node.getNodeIndex(), nodeIndex, lineCount, hasTriggerChangeDirection);
                    if (lineCount > 1)
                    {
                        hasTwoWay = true;
                    }
                    hasOneWay = true;
                    this.nodeLines.Add(nodeLinesString, newNodeLines);
                }
            }
        }
        // The flags collected above decide which rule explanations the guide view shows.
        OnestrokeUserGuideView.showGuide(hasTwoWay, hasWormHole, hasOneWay, hasTrigger);

        // The guide manager shares this nodeControllers dictionary, so it sees the controllers of
        // the rebuilt board.
        OneStrokeGuideManager.instance.init(successSteps, nodeControllers);
        OneStrokeGuideManager.instance.playAnim();
        if (!LevelManager.isGuideLevel())
        {
            // Enables the undo button after a 0.01 second delay; in the tutorial it is not enabled
            // here, and skipNewbie enables it instead.
            Timer.Register(0.01f, () => { 
                HUIEventManager.Instance.DispatchUIEvent(enUIEventID.UI_Enable_GameViewUndoButton);
            });
        }
        // No steps exist yet, so there is nothing to undo.
        HUIEventManager.Instance.DispatchUIEvent(enUIEventID.UI_Set_UndoButtonInteractable, new stUIEventParams() { bool_param1 = false });
    }

    /// <summary>
    /// Copies each node through its copy method and keys the copy by node index.
    /// </summary>
    private Dictionary<int, OneStrokeNode> copyNodes(Dictionary<int, OneStrokeNode> oriNodes)
    {
        Dictionary<int, OneStrokeNode> copied = new Dictionary<int, OneStrokeNode>();
        foreach (KeyValuePair<int, OneStrokeNode> kvp in oriNodes)
        {
            OneStrokeNode ori = kvp.Value;
            copied.Add(ori.getNodeIndex(), ori.copy());
        }
        return copied;
    }

    private OneStrokeLevelData getTestLevelData()
    {
        OneStrokeLevelData oneStrokeLevelData = new OneStrokeLevelData();
        Dictionary<int, OneStrokeNode> nodes = new Dictionary<int, OneStrokeNode>();
        OneStrokeNode oneStrokeNode = new OneStrokeNode();
        oneStrokeNode.setNodeIndex(0);
        List<int> nextIndexsTwoWay = new List<int>();
        nextIndexsTwoWay.Add(OneStrokeAreaUtils.NODE_COUNT - 1);
        nextIndexsTwoWay.Add(OneStrokeAreaUtils.NODE_COUNT * (OneStrokeAreaUtils.NODE_COUNT - 1));
        oneStrokeNode.setNextIndexsTwoWay(nextIndexsTwoWay);
        nodes.Add(oneStrokeNode.getNodeIndex(), oneStrokeNode);

        oneStrokeNode = new OneStrokeNode();
        oneStrokeNode.setNodeIndex(OneStrokeAreaUtils.NODE_COUNT - 1);
        nextIndexsTwoWay = new List<int>();
        nextIndexsTwoWay.Add(0);
        nextIndexsTwoWay.Add(OneStrokeAreaUtils.NODE_COUNT * OneStrokeAreaUtils.NODE_COUNT - 1);
        oneStrokeNode.setNextIndexsTwoWay(nextIndexsTwoWay);
        nodes.Add(oneStrokeNode.getNodeIndex(), oneStrokeNode);

        oneStrokeNode = new OneStrokeNode();
        oneStrokeNode.setNodeIndex(OneStrokeAreaUtils.NODE_COUNT * OneStrokeAreaUtils.NODE_COUNT - 1);
        nextIndexsTwoWay = new List<int>();
        nextIndexsTwoWay.Add(OneStrokeAreaUtils.NODE_COUNT * (OneStrokeAreaUtils.NODE_COUNT - 1));
        nextIndexsTwoWay.Add(OneStrokeAreaUtils.NODE_COUNT - 1);
        oneStrokeNode.setTriggerToChangeDirection(true);
        oneStrokeNode.setNextIndexsTwoWay(nextIndexsTwoWay);
        List<int> nextIndexsOneWay = new List<int>();
        nextIndexsOneWay.Add(0);
        oneStrokeNode.setNextIndexsOneWay(nextIndexsOneWay);
        nodes.Add(oneStrokeNode.getNodeIndex(), oneStrokeNode);

        oneStrokeNode = new OneStrokeNode();
        oneStrokeNode.setNodeIndex(OneStrokeAreaUtils.NODE_COUNT * (OneStrokeAreaUtils.NODE_COUNT - 1));
        nextIndexsTwoWay = new List<int>();
        nextIndexsTwoWay.Add(0);
        nextIndexsTwoWay.Add(OneStrokeAreaUtils.NODE_COUNT * OneStrokeAreaUtils.NODE_COUNT - 1);
        oneStrokeNode.setNextIndexsTwoWay(nextIndexsTwoWay);
        nodes.Add(oneStrokeNode.getNodeIndex(), oneStrokeNode);

        oneStrokeLevelData.setNodes(nodes);
        List<int> steps = new List<int>();
        steps.Add(0);
        steps.Add(OneStrokeAreaUtils.NODE_COUNT - 1);
        steps.Add(OneStrokeAreaUtils.NODE_COUNT * OneStrokeAreaUtils.NODE_COUNT - 1);
        steps.Add(0);
        steps.Add(OneStrokeAreaUtils.NODE_COUNT * (OneStrokeAreaUtils.NODE_COUNT - 1));
        steps.Add(OneStrokeAreaUtils.NODE_COUNT * OneStrokeAreaUtils.NODE_COUNT - 1);
        oneStrokeLevelData.setSteps(steps);
        return oneStrokeLevelData;
    }

    public bool canGoToIndex(int nodeIndex)
    {
        // In the tutorial only the next solution step is accepted. If that step is a wormhole, the
        // player must arrive at its partner, except on the very first move, which places the player
        // on the step itself.
        if (OneStrokeGuideManager.instance.isInGuideLevel())
        {
            if (nodeControllers[successSteps[steps.Count]].getNode().getWormHoleIndex() != -1)
            {
                if (steps.Count == 0)
                {
                    return nodeIndex == successSteps[0];
                }
                return nodeIndex == nodeControllers[successSteps[steps.Count]].getNode().getWormHoleIndex();
            }
            else
            {
                return nodeIndex == successSteps[steps.Count];
            }
        }

        // Hint mode applies the same rule using hintStep, which equals steps.Count while hinting.
        if (hintMode)
        {

            if (nodeControllers[successSteps[hintStep]].getNode().getWormHoleIndex() != -1)
            {
                if (hintStep == 0)
                {
                    return nodeIndex == successSteps[0];
                }
                return nodeControllers[successSteps[hintStep]].getNode().getWormHoleIndex() == nodeIndex;
            }
            else
            {
                return successSteps[hintStep] == nodeIndex;
            }
        }
        // Outside those modes, any node may start the stroke.
        if (steps == null || steps.Count == 0)
        {
            return true;
        }

        // Staying on the current node is not a move.
        if (nodeIndex == steps[steps.Count - 1])
        {
            return false;
        }

        // Only a node joined to the current one by a line can be reached, and that line object
        // then has the final say.
        string nodeLinesString = OneStrokeNodeLines.getNodeLinesString(steps[steps.Count - 1], nodeIndex);
        if (!nodeLines.ContainsKey(nodeLinesString))
        {
            return false;
        }
        OneStrokeNodeLines oneStrokeNodeLine = nodeLines[nodeLinesString];
        // Also rejects a line object that Unity has already destroyed.
        if (oneStrokeNodeLine == null)
        {
            return false;
        }
        return oneStrokeNodeLine.canGoToIndex(nodeIndex);
    }

    public OneStrokeNodeController getCurrentFingerNodeController()
    {
        // Returns null before the first move.
        if (steps.Count == 0)
        {
            return null;
        }
        return nodeControllers[steps[steps.Count - 1]];
    }


    public void gotoNode(int nodeToIndex)
    {
        OneStrokeNodeController triggerNodeController = null;

        // The first move only places the start node and uses no line.
        if (steps.Count == 0)
        {
            steps.Add(nodeToIndex);
            nodeControllers[nodeToIndex].playNodeAnim();
            nodeControllers[nodeToIndex].setAsStartNode(true);
        }
        else
        {
            string nodeLinesString = OneStrokeNodeLines.getNodeLinesString(steps[steps.Count - 1], nodeToIndex);
            // Uses one pass of the line between the current node and the entered node.
            // canGoToIndex must have accepted the move, or the lookup throws for a missing pair.
            OneStrokeNodeLines nodeLine = nodeLines[nodeLinesString];
            nodeLine.decreaseLine();
            OneStrokeNodeController nodeController = nodeControllers[nodeToIndex];
            OneStrokeNode node = nodeController.getNode();
            // Entering a wormhole puts the player on its partner. With 5 as the current node and a
            // wormhole at 12 whose partner is 40, steps gains 40, and the next move starts from
            // node 40.
            if (node.getWormHoleIndex() != -1)
            {
                nodeControllers[steps[steps.Count - 1]].stopNodeAnim();
                steps.Add(node.getWormHoleIndex());
                nodeControllers[steps[steps.Count - 1]].playNodeAnim();
            }
            else {
                nodeControllers[steps[steps.Count - 1]].stopNodeAnim();
                steps.Add(nodeToIndex);
                nodeControllers[steps[steps.Count - 1]].playNodeAnim();
            }
            // The trigger check uses the entered node. Each returned index is the far end of a
            // line to this node, and that line object is reversed as well.
            if (node.isTriggerToChangeDirection())
            {
                List<int> changedIndesxs = node.changeOneWayDirection(nodesCopied);
                for (int i = 0; i < changedIndesxs.Count; i++)
                {
                    string nL = OneStrokeNodeLines.getNodeLinesString(changedIndesxs[i], node.getNodeIndex());
                    nodeLines[nL].changeDirection();
                }
            }
        }

        // In hint mode, hintNext performs the success check itself.
        if (hintMode)
        {
            hintNext();
        }
        else { 
            checkSuccess();
        }
        // Runs on every move; playAnim ignores it outside the tutorial.
        OneStrokeGuideManager.instance.increaseIndex();
        OneStrokeGuideManager.instance.playAnim();

        HUIEventManager.Instance.DispatchUIEvent(enUIEventID.UI_Set_UndoButtonInteractable, new stUIEventParams() { bool_param1 = true });
    }
    public void skipNewbie(HUIEvent huiEvent) {
        // Enables the undo button that init leaves off in the tutorial, with the same 0.01 second
        // delay.
        Timer.Register(0.01f, () =>
        {
            HUIEventManager.Instance.DispatchUIEvent(enUIEventID.UI_Enable_GameViewUndoButton);
        });
        OneStrokeGuideManager.instance.skipGuide();
    }
    public void undo(HUIEvent huiEvent) {
        // Undo is blocked while a hint replays, which keeps steps and hintStep in step.
        if (hintMode) {
            return;
        }
        if (steps.Count > 0)
        {
            AudioManager.PlayOneShot(eAudioId.audio_logic_cancel);

            if (steps.Count > 1)
            {
                // node1 is the node the path now ends on, and node2 is the one before it.
                OneStrokeNode node1 = nodeControllers[steps[steps.Count - 1]].getNode();
                OneStrokeNode node2 = nodeControllers[steps[steps.Count - 2]].getNode();
                // If the last step came through a wormhole, steps holds the partner, and the
                // partner's wormhole index leads back to the entered node, which is the true end
                // of the used line. In the earlier example, 40 maps back to 12 and the line
                // between 12 and 5 regains a pass. This requires the partner to point back at the
                // entered node.
                if (node1.getWormHoleIndex() != -1)
                {
                    node1 = nodesCopied[node1.getWormHoleIndex()];
                }
                string nodeLinesString = OneStrokeNodeLines.getNodeLinesString(node1.getNodeIndex(), node2.getNodeIndex());
                OneStrokeNodeLines nodeLine = nodeLines[nodeLinesString];
                nodeLine.increaseLine();
                // Calling changeOneWayDirection again for the trigger turns the flipped lines
                // back.
                if (node1.isTriggerToChangeDirection())
                {
                    OneStrokeNode node = node1;
                    List<int> changedIndesxs = node.changeOneWayDirection(nodesCopied);
                    for (int i = 0; i < changedIndesxs.Count; i++)
                    {
                        string nL = OneStrokeNodeLines.getNodeLinesString(changedIndesxs[i], node.getNodeIndex());
                        nodeLines[nL].changeDirection();
                    }
                }
                nodeControllers[steps[steps.Count - 1]].stopNodeAnim();
                steps.RemoveAt(steps.Count - 1);
                // The previous node becomes current and is pulsed again.
                nodeControllers[steps[steps.Count - 1]].playNodeAnim();
            }
            else
            {
                // Undoing the only step clears the start node and leaves nothing more to undo.
                nodeControllers[steps[steps.Count - 1]].stopNodeAnim();
                nodeControllers[steps[steps.Count - 1]].setAsStartNode(false);
                steps.RemoveAt(steps.Count - 1);
                HUIEventManager.Instance.DispatchUIEvent(enUIEventID.UI_Set_UndoButtonInteractable, new stUIEventParams() { bool_param1 = false });
            }
            // Clears the drawn finger line after any undo.
            OneStrokeFingerLineController.instance.clearLineRenderPos();
        }
    }

    public void hint(HUIEvent huiEvent)
    {
        if (hintMode)
        {
            return;
        }
        // A hint restarts the level and replays the solution from the first node, so all progress
        // is lost. Hint mode lasts until the next init or the win, and the hint button stays
        // disabled until refresh.
        init();
        hintMode = true;
        hintStep = 0;
        nodeControllers[successSteps[hintStep]].playNodeAnim();
        HUIEventManager.Instance.DispatchUIEvent(enUIEventID.UI_Set_GameHitButtonInteractable, new stUIEventParams() { bool_param1 = false });
        HUIEventManager.Instance.DispatchUIEvent(enUIEventID.UI_Set_UndoButtonInteractable, new stUIEventParams() { bool_param1 = false });
    }

    private void hintNext()
    {

        // Stops the pulse on the node just reached and on the hinted target, including its
        // wormhole partner.
        nodeControllers[steps[steps.Count - 1]].stopNodeAnim();

        nodeControllers[successSteps[hintStep]].stopNodeAnim();
        if (nodeControllers[successSteps[hintStep]].getNode().getWormHoleIndex() != -1)
        {
            nodeControllers[nodeControllers[successSteps[hintStep]].getNode().getWormHoleIndex()].stopNodeAnim();
        }
        // Advances before checking, so after the last solution step checkSuccess ends the hint
        // before successSteps is indexed past its end.
        hintStep++;
        if (checkSuccess())
        {
            return;
        }
        if (nodeControllers[successSteps[hintStep]].getNode().getWormHoleIndex() != -1)
        {
            nodeControllers[nodeControllers[successSteps[hintStep]].getNode().getWormHoleIndex()].playNodeAnim();
        }
        else
        {
            nodeControllers[successSteps[hintStep]].playNodeAnim();
        }
    }

    private bool checkSuccess()
    {
        // Completion is judged by count alone: the path is done once it has as many entries as the
        // stored solution.
        if (steps.Count == successSteps.Count)
        {
            LogUtil.Log("=========Success");
            hintMode = false;
            OneStrokeFingerLineController.instance.complete();
            nodeControllers[steps[steps.Count - 1]].stopNodeAnim();
            // Ends any tutorial guidance, then reports the level as complete.
            OneStrokeGuideManager.instance.skipGuide();
            LevelManager.levelComplete();
            return true;
        }
        return false;
    }

    public void refresh(HUIEvent huiEvent)
    {
        // Rebuilds the board, which also ends hint mode, and makes the hint button usable again.
        init();
        HUIEventManager.Instance.DispatchUIEvent(enUIEventID.UI_Set_GameHitButtonInteractable, new stUIEventParams() { bool_param1 = true });
    }

    public void toHome()
    {
        SceneManager.LoadScene("Home");
    }
}
