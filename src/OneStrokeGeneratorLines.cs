/*
 * Shows the lines between one pair of nodes in the level generator and keeps that pair's line
 * count. Each add or delete rebuilds the drawn lines from points given by OneStrokeNodeLines.
 * Adding hides a gray line, and deleting the last line shows it again. A direction arrow can be
 * placed at the midpoint of the pair and flipped by a half turn.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class OneStrokeGeneratorLines : MonoBehaviour
{
    public GameObject linePrefab;
    private int lineCount;
    private int nodeIndex1;
    private int nodeIndex2;
    private List<LineRenderer> lines = new List<LineRenderer>();
    public LineRenderer grayLineRenderer;
    public Image arrow;
    private Color greenColor = new Color(0.243137f, 0.81176f, 0.8784314f);

    // Use this for initialization
    void Start () {
    }

    // Update is called once per frame
    void Update () {
        
    }

    /// <summary>
    /// Only stores the pair and zeroes the count; lines drawn earlier stay until the next
    /// resetLines.
    /// </summary>
    public void init(int nodeIndex1, int nodeIndex2)
    {
        this.lineCount = 0;
        this.nodeIndex1 = nodeIndex1;
        this.nodeIndex2 = nodeIndex2;
    }

    public void addLine()
    {
        lineCount++;
        resetLines();
        if (lineCount > 0)
        {
            grayLineRenderer.enabled = false;
        }
    }

    public void deleteLine()
    {
        lineCount--;
        resetLines();
        if(lineCount == 0)
        {
            grayLineRenderer.enabled = true;
        }
    }

    /// <summary>
    /// Destroys every line and its material, then, when the count is above zero, reads the flat
    /// point list from OneStrokeNodeLines in pairs: six points give the segments (0,1), (2,3) and
    /// (4,5).
    /// </summary>
    public void resetLines()
    {
        for (int i = lines.Count - 1; i >= 0; i--)
        {
            // Reading .material below gives each line its own material instance, so that instance
            // is destroyed together with its object.
            Destroy(lines[i].sharedMaterial);
            Destroy(lines[i].gameObject);
        }
        lines.Clear();

        if (lineCount == 0)
        {
            return;
        }

        transform.localPosition = Vector3.zero;
        transform.localScale = Vector3.one;
        List<Vector3> linePoints = OneStrokeNodeLines.getLinePointsForTwoNodes(nodeIndex1, nodeIndex2, lineCount);
        string name = OneStrokeNodeLines.getNodeLinesString(nodeIndex1, nodeIndex2);
        for (int i = 0; i < linePoints.Count / 2; i++)
        {
            LineRenderer gameObject = createEdgeGameObject(name, linePoints[2 * i], linePoints[2 * i + 1]);
            gameObject.material.color = new Color(0.023f, 0.278f, 0.78f);
            lines.Add(gameObject);
        }
        this.name = name;
    }

    public void enableArrow()
    {
        arrow.enabled = true;

        Vector3 node1Pos = OneStrokeAreaUtils.instance.getNodePosition(nodeIndex1);
        Vector3 node2Pos = OneStrokeAreaUtils.instance.getNodePosition(nodeIndex2);

        // The arrow sits halfway between the nodes and points from the first to the second: nodes
        // at (0,0) and (2,0) give position (1,0) and no rotation.
        arrow.gameObject.transform.localPosition = (node1Pos + node2Pos) / 2f;
        arrow.gameObject.transform.localRotation = Quaternion.FromToRotation(Vector3.right, node2Pos - node1Pos);

        grayLineRenderer.enabled = true;
        grayLineRenderer.positionCount = 2;
        grayLineRenderer.SetPosition(0, node1Pos);
        grayLineRenderer.SetPosition(1, node2Pos);

        arrow.color = greenColor;
    }

    public void disableArrow()
    {
        arrow.enabled = false;
        grayLineRenderer.enabled = false;
    }

    /// <summary>
    /// The rotation from right to left is a half turn, so each call reverses the arrow and two
    /// calls restore it.
    /// </summary>
    public void changeDirection()
    {
        arrow.gameObject.transform.localRotation = arrow.gameObject.transform.localRotation * Quaternion.FromToRotation(Vector3.right, Vector3.left);
    }

    private LineRenderer createEdgeGameObject(string name, Vector3 pos1, Vector3 pos2)
    {
        GameObject gameObject = GameObject.Instantiate(linePrefab) as GameObject;
        gameObject.transform.SetParent(transform);
        gameObject.transform.localPosition = Vector3.zero;
        gameObject.transform.localScale = Vector3.one;

        gameObject.name = name;
        LineRenderer lineRenderer = gameObject.GetComponent<LineRenderer>();
        lineRenderer.positionCount = 2;
        lineRenderer.SetPosition(0, pos1);
        lineRenderer.SetPosition(1, pos2);
        return lineRenderer;
    }

    public int getLineCount()
    {
        return lineCount;
    }
}
