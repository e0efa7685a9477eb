/*
 * Drives the OneStroke level tool. Start lays out one OnstrokeGeneratorNodeController per grid
 * cell; a press on a node calls gotoIndex. With nodeType set to wormhole, two presses pair two
 * nodes as each other's wormhole; with trigger, a press marks the node as a trigger. With normal,
 * presses draw the solution: the first press places the start node, each later one adds a line
 * from the current node (two-way, or one-way in the drawn direction when oneWay is set) and moves
 * on as the game would (through a wormhole to its partner, reversing the one-way lines around an
 * entered trigger). save writes the level into its chapter file with the lines as they stand
 * before the first move.
 */
using System.Collections.Generic;
using UnityEngine;

public class OneStrokeLevelGenerator : MonoBehaviour
{
    public static OneStrokeLevelGenerator instance;

    public GameObject nodePrefab;
    public GameObject linesPrefab;
    public GameObject nodesPanel;
    public GameObject linesPanel;

    /// <summary>
    /// Tool settings: the chapter and level that save writes, whether drawn lines are one-way, and
    /// what a press does (OnstrokeGeneratorNodeController.NODE_TYPE_*).
    /// </summary>
    public int chapterIndex = 1;
    public int levelIndex = 0;
    public bool oneWay = false;
    public int nodeType = 0;

    private Dictionary<int, OnstrokeGeneratorNodeController> nodeControllers = new Dictionary<int, OnstrokeGeneratorNodeController>();
    private Dictionary<string, OneStrokeGeneratorLines> lines = new Dictionary<string, OneStrokeGeneratorLines>();
    /// <summary>
    /// The nodes pressed so far, with the lines as they stand now (after trigger reversals).
    /// </summary>
    private Dictionary<int, OneStrokeNode> nodes = new Dictionary<int, OneStrokeNode>();
    /// <summary>
    /// The path as the game records it: a move into a wormhole records its partner.
    /// </summary>
    private List<int> steps = new List<int>();
    private int pendingWormHole = -1;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        for (int i = 0; i < OneStrokeAreaUtils.NODE_COUNT * OneStrokeAreaUtils.NODE_COUNT; i++)
        {
            OnstrokeGeneratorNodeController nodeController = Instantiate(nodePrefab, nodesPanel.transform).GetComponent<OnstrokeGeneratorNodeController>();
            nodeController.initNode(i);
            nodeControllers[i] = nodeController;
        }
    }

    private OneStrokeNode getNode(int nodeIndex)
    {
        if (!nodes.ContainsKey(nodeIndex))
        {
            OneStrokeNode node = new OneStrokeNode();
            node.setNodeIndex(nodeIndex);
            nodes[nodeIndex] = node;
        }
        return nodes[nodeIndex];
    }

    public void gotoIndex(int nodeIndex)
    {
        if (nodeType == OnstrokeGeneratorNodeController.NODE_TYPE_WORMHOLE)
        {
            nodeControllers[nodeIndex].setNodeType(nodeType);
            if (pendingWormHole == -1)
            {
                pendingWormHole = nodeIndex;
                return;
            }
            getNode(pendingWormHole).setWormHoleIndex(nodeIndex);
            getNode(nodeIndex).setWormHoleIndex(pendingWormHole);
            pendingWormHole = -1;
            return;
        }
        if (nodeType == OnstrokeGeneratorNodeController.NODE_TYPE_TRIGGER)
        {
            nodeControllers[nodeIndex].setNodeType(nodeType);
            getNode(nodeIndex).setTriggerToChangeDirection(true);
            return;
        }

        if (steps.Count == 0)
        {
            getNode(nodeIndex);
            steps.Add(nodeIndex);
            nodeControllers[nodeIndex].setAsStartNode();
            nodeControllers[nodeIndex].playNodeAnim();
            return;
        }
        int from = steps[steps.Count - 1];
        if (nodeIndex == from)
        {
            return;
        }
        string key = OneStrokeNodeLines.getNodeLinesString(from, nodeIndex);
        if (!lines.ContainsKey(key))
        {
            OneStrokeGeneratorLines newLines = Instantiate(linesPrefab, linesPanel.transform).GetComponent<OneStrokeGeneratorLines>();
            newLines.init(from, nodeIndex);
            if (oneWay)
            {
                newLines.enableArrow();
            }
            lines[key] = newLines;
        }
        lines[key].addLine();
        // Two-way lines are listed at both ends, one-way lines at their start only.
        OneStrokeNode node = getNode(nodeIndex);
        if (oneWay)
        {
            getNode(from).addOneWayNode(nodeIndex);
        }
        else
        {
            getNode(from).addTwoWayNode(nodeIndex);
            node.addTwoWayNode(from);
        }

        nodeControllers[from].stopNodeAnim();
        steps.Add(node.getWormHoleIndex() != -1 ? node.getWormHoleIndex() : nodeIndex);
        nodeControllers[nodeIndex].setAsSelectedNode();
        nodeControllers[steps[steps.Count - 1]].setAsSelectedNode();
        nodeControllers[steps[steps.Count - 1]].playNodeAnim();
        if (node.isTriggerToChangeDirection())
        {
            changeDirection(node);
        }
    }

    private void changeDirection(OneStrokeNode trigger)
    {
        List<int> changed = trigger.changeOneWayDirection(nodes);
        for (int i = 0; i < changed.Count; i++)
        {
            lines[OneStrokeNodeLines.getNodeLinesString(changed[i], trigger.getNodeIndex())].changeDirection();
        }
    }

    /// <summary>
    /// Writes the level into its chapter file, replacing a level of the same index. Each trigger
    /// entered on the path reversed the one-way lines around it; reversing them once more gives
    /// the lines as the level starts.
    /// </summary>
    public bool save()
    {
        Dictionary<int, OneStrokeNode> levelNodes = new Dictionary<int, OneStrokeNode>();
        foreach (KeyValuePair<int, OneStrokeNode> kvp in nodes)
        {
            if (kvp.Value.hasConnectedNode(nodes) || kvp.Value.getWormHoleIndex() != -1)
            {
                levelNodes[kvp.Key] = kvp.Value.copy();
            }
        }
        for (int i = 1; i < steps.Count; i++)
        {
            if (levelNodes[steps[i]].isTriggerToChangeDirection())
            {
                levelNodes[steps[i]].changeOneWayDirection(levelNodes);
            }
        }
        OneStrokeLevelData level = new OneStrokeLevelData();
        level.setNodes(levelNodes);
        level.setSteps(new List<int>(steps));
        level.setLevelIndex(levelIndex);

        OneStrokeChapterData chapter = OneStrokeLevelManager.LoadChapterDataFromGenerator(chapterIndex);
        if (chapter == null)
        {
            chapter = new OneStrokeChapterData();
            chapter.setChapterIndex(chapterIndex);
            chapter.setLevels(new List<OneStrokeLevelData>());
        }
        chapter.getLevels().RemoveAll(l => l.getLevelIndex() == levelIndex);
        chapter.getLevels().Add(level);
        chapter.getLevels().Sort((a, b) => a.getLevelIndex().CompareTo(b.getLevelIndex()));
        return OneStrokeLevelManager.saveChapterDataToGenerator(chapter);
    }
}
