/*
 * Models one node of a one-stroke puzzle graph: its index, lists of two-way and one-way neighbour
 * indexes with one entry per line (repeats allowed), a wormhole index of -1 when it has none, and
 * a direction-change flag. A one-way line from A to B is stored only in A's list, so counting or
 * reversing the lines that touch a node takes the whole node dictionary and scans every other
 * node. Lists may be null until something is first added to them, and the query and edit methods
 * check for that.
 */
using UnityEngine;
using System.Collections.Generic;
using Newtonsoft.Json;
using System;

//表示数据
[System.Serializable]
public class OneStrokeNode
{
    [SerializeField]
    [JsonProperty("1")]
    private int nodeIndex;

    //相链接的节点，双线
    [SerializeField]
    [JsonProperty("2")]
    private List<int> nextIndexsTwoWay;

    //相链接的节点，单线
    [SerializeField]
    [JsonProperty("3")]
    private List<int> nextIndexsOneWay;

    //相链接的节点，虫洞节点
    [SerializeField]
    [JsonProperty("4")]
    private int wormHoleIndex = -1;

    //相链接的节点，改变方向节点
    [SerializeField]
    [JsonProperty("5")]
    private bool triggerToChangeDirection;
    

    public void setNodeIndex(int nodeIndex) 
    {
        this.nodeIndex = nodeIndex;
    }

    public int getNodeIndex()
    {
        return nodeIndex;
    }

    public void setNextIndexsTwoWay(List<int> nextIndexsTwoWay) {
        this.nextIndexsTwoWay = nextIndexsTwoWay;
    }

    public List<int> getNextIndexsTwoWay()
    {
        return nextIndexsTwoWay;
    }

    public void setNextIndexsOneWay(List<int> nextIndexsOneWay)
    {
        this.nextIndexsOneWay = nextIndexsOneWay;
    }

    public List<int> getNextIndexsOneWay()
    {
        return nextIndexsOneWay;
    }

    public void setWormHoleIndex(int wormHoleIndex)
    {
        this.wormHoleIndex = wormHoleIndex;
    }

    public int getWormHoleIndex()
    {
        return wormHoleIndex;
    }

    public void setTriggerToChangeDirection(bool triggerToChangeDirection)
    {
        this.triggerToChangeDirection = triggerToChangeDirection;
    }

    public bool isTriggerToChangeDirection()
    {
        return triggerToChangeDirection;
    }

    /// <summary>
    /// Copies the neighbour lists into new lists, so the copy can be edited by
    /// deleteOneConnectIndex or changeOneWayDirection without changing the source; null lists stay
    /// null.
    /// </summary>
    public OneStrokeNode copy()
    {
        OneStrokeNode node = new OneStrokeNode();
        node.setNodeIndex(getNodeIndex());

        //相链接的节点，双线
        if (nextIndexsTwoWay != null)
        {
            node.setNextIndexsTwoWay(new List<int>(nextIndexsTwoWay));
        }

        //相链接的节点，单线
        if (nextIndexsOneWay != null)
        {
            node.setNextIndexsOneWay(new List<int>(nextIndexsOneWay));
        }

        //相链接的节点，虫洞节点
        node.setWormHoleIndex(getWormHoleIndex());

        //相链接的节点，改变方向节点
        node.setTriggerToChangeDirection(isTriggerToChangeDirection());

        return node;
    }

    /// <summary>
    /// A target equal to the wormhole index is refused even when it is also listed as a neighbour.
    /// Otherwise any outgoing two-way or one-way entry allows the move.
    /// </summary>
    public bool canGoToIndex(int nodeIndex)
    {
        if (wormHoleIndex == nodeIndex)
        {
            return false;
        }

        if ((nextIndexsTwoWay != null && nextIndexsTwoWay.Contains(nodeIndex))
            ||
            (nextIndexsOneWay != null && nextIndexsOneWay.Contains(nodeIndex)))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// 删除与该节点的一条连线
    /// </summary>
    /// <param name="nodeIndex"></param>
    public void deleteOneConnectIndex(int nodeIndex)
    {
        // Removes a single entry and prefers the two-way list; List.Remove drops only the first
        // match, so a pair joined by two two-way lines keeps one of them.
        if (nextIndexsTwoWay != null && nextIndexsTwoWay.Contains(nodeIndex))
        {
            nextIndexsTwoWay.Remove(nodeIndex);
        }
        else if (nextIndexsOneWay != null && nextIndexsOneWay.Contains(nodeIndex))
        {
            nextIndexsOneWay.Remove(nodeIndex);
        }
    }

    public void addOneWayNode(int nodeIndex)
    {
        if (nextIndexsOneWay == null)
        {
            nextIndexsOneWay = new List<int>();
        }
        nextIndexsOneWay.Add(nodeIndex);
    }

    public void addTwoWayNode(int nodeIndex)
    {
        if (nextIndexsTwoWay == null)
        {
            nextIndexsTwoWay = new List<int>();
        }
        nextIndexsTwoWay.Add(nodeIndex);
    }

    /// <summary>
    /// Reverses every one-way line that touches this node and returns the indexes of the nodes
    /// whose lists changed. Example: node 1 has one-way [2] and node 3 has one-way [1]. The first
    /// loop empties node 1's list and appends 1 to node 2. The second loop then moves node 3's
    /// entry, which leaves node 1 with [3] and node 3 with an empty list. The result is [2, 3].
    /// </summary>
    public List<int> changeOneWayDirection(Dictionary<int, OneStrokeNode> nodes)
    {
        List<int> changedNodes = new List<int>();
        // A snapshot of the outgoing targets, taken before the list is emptied, that later tells
        // appended reverse entries apart from original incoming ones.
        List<int> reversedTargets = nextIndexsOneWay == null ? new List<int>() : new List<int>(nextIndexsOneWay);
        if (nextIndexsOneWay != null)
        {
            // Iterating backwards keeps RemoveAt(i) from shifting entries that have not been
            // visited yet.
            for (int i = nextIndexsOneWay.Count - 1; i >= 0; i--)
            {
                int index = nextIndexsOneWay[i];

                // Every target must be a key in nodes; otherwise the dictionary indexer throws.
                OneStrokeNode toIndexNode = nodes[index];
                List<int> toIndexNodeTargets = toIndexNode.getNextIndexsOneWay();
                if (toIndexNodeTargets == null)
                {
                    toIndexNodeTargets = new List<int>();
                    toIndexNode.setNextIndexsOneWay(toIndexNodeTargets);
                }
                toIndexNodeTargets.Add(nodeIndex);

                nextIndexsOneWay.RemoveAt(i);

                if (!changedNodes.Contains(toIndexNode.getNodeIndex()))
                {
                    changedNodes.Add(toIndexNode.getNodeIndex());
                }
            }
        }
        foreach (KeyValuePair<int, OneStrokeNode> keyvalue in nodes)
        {
            OneStrokeNode node = keyvalue.Value;
            if (node.getNodeIndex() == nodeIndex)
            {
                continue;
            }
            // Entries added above sit at the end of the list and point at this node only because of
            // the reversal, so they are skipped rather than flipped back.
            int addedCount = reversedTargets.FindAll(n => n == node.getNodeIndex()).Count;
            List<int> nodeToIndexList = node.getNextIndexsOneWay();
            if (nodeToIndexList != null && nodeToIndexList.Contains(nodeIndex))
            {
                // Every original copy of this index is moved, so a pair with two one-way lines stays at two
                // lines after reversal.
                for (int i = nodeToIndexList.Count - 1; i >= 0; i--)
                {
                    int toIndex = nodeToIndexList[i];
                    if (toIndex == nodeIndex)
                    {
                        // The scan runs from the end, so the appended entries are met first and
                        // this counter uses them up before it reaches any original entry.
                        if (addedCount > 0)
                        {
                            addedCount--;
                            continue;
                        }
                        if (nextIndexsOneWay == null)
                        {
                            nextIndexsOneWay = new List<int>();
                        }
                        nextIndexsOneWay.Add(node.getNodeIndex());
                        nodeToIndexList.RemoveAt(i);

                        if (!changedNodes.Contains(node.getNodeIndex()))
                        {
                            changedNodes.Add(node.getNodeIndex());
                        }

                    }
                }
            }

        }

        return changedNodes;
    }

    /// <summary>
    /// Incoming lines are found through each node's canGoToIndex, so an entry from a node whose
    /// wormhole index is this node does not count as a connection.
    /// </summary>
    public bool hasConnectedNode(Dictionary<int, OneStrokeNode> nodes)
    {
        if ((nextIndexsTwoWay != null 
            && nextIndexsTwoWay.Count > 0)
            ||
            (nextIndexsOneWay != null 
            && nextIndexsOneWay.Count > 0))
        {
            return true;
        }
        foreach (KeyValuePair<int, OneStrokeNode> keyvalue in nodes)
        {
            OneStrokeNode node = keyvalue.Value;
            if (node.canGoToIndex(nodeIndex))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Counts this node's outgoing one-way lines to the target, repeats included: [4,4,7] gives 2
    /// for target 4. The count is 0 when the target is this node's wormhole index.
    /// </summary>
    public int toIndexOneWayLineCount(int nodeIndex)
    {
        if (wormHoleIndex == nodeIndex)
        {
            return 0;
        }
        if (nextIndexsOneWay != null && nextIndexsOneWay.Contains(nodeIndex))
        {
            int count = nextIndexsOneWay.FindAll(n=>n == nodeIndex).Count;
            return count;
        }
        return 0;
    }

    /// <summary>
    /// Adds all outgoing two-way and one-way entries to every incoming one-way line from the
    /// dictionary. Example: node 1 with two-way [2] and one-way [3,3], plus node 5 with one-way
    /// [1], gives 1 + 2 + 1 = 4.
    /// </summary>
    public int getConnectedNodeCount(Dictionary<int, OneStrokeNode> nodes)
    {
        int count = 0;
        if (nextIndexsTwoWay != null
            && nextIndexsTwoWay.Count > 0)
        {
            count += nextIndexsTwoWay.Count;
        }
        if (nextIndexsOneWay != null
            && nextIndexsOneWay.Count > 0)
        {
            count += nextIndexsOneWay.Count;
        }
        foreach (KeyValuePair<int, OneStrokeNode> keyvalue in nodes)
        {
            OneStrokeNode node = keyvalue.Value;
            int lineCount = node.toIndexOneWayLineCount(nodeIndex);
            count += lineCount;
        }
        return count;
    }
}
