/*
 * Draws the edge between two puzzle nodes as a bundle of parallel line segments, one per allowed
 * crossing, with node positions and the maximum spread taken from OneStrokeAreaUtils.instance.
 * setLines or setOneDirectionLines must run first, because they fill the node indices and the
 * lines list that every other method reads. decreaseLine and increaseLine rebuild the bundle with
 * one line fewer or one more. When only one line is left, decreaseLine keeps it but turns it green
 * and sets noPath, and canGoToIndex then reports the edge as blocked. One-way edges also place and
 * colour an arrow that points from nodeIndex1 to nodeIndex2.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class OneStrokeNodeLines : MonoBehaviour {
    public GameObject linePrefab;
    public Image arrow;
    Color whiteColor = new Color(1, 1, 1);
    Color greenColor = new Color(0.2431370f, 0.81176f, 0.8784314f);
    Color purpleColor = new Color(0.6902f, 0.29804f, 0.89804f);
    bool twoWay;
    int lineCount;
    List<LineRenderer> lines;
    int nodeIndex1;
    int nodeIndex2;
    /// <summary>
    /// Set only when decreaseLine is called with a single line left; the line stays on screen in
    /// green but can no longer be crossed.
    /// </summary>
    bool noPath;
    bool isPurple;

    void Start() {

    }

    void Update() {

    }

    public void setLines(int nodeIndex1, int nodeIndex2, int lineCount) {
        this.twoWay = true;
        this.lineCount = lineCount;
        this.nodeIndex1 = nodeIndex1;
        this.nodeIndex2 = nodeIndex2;

        createLines(nodeIndex1, nodeIndex2, lineCount, false);
    }

    /// <summary>
    /// The arrow points from nodeIndex1 to nodeIndex2, the only end canGoToIndex allows.
    /// </summary>
    public void setOneDirectionLines(int nodeIndex1, int nodeIndex2, int lineCount, bool isPurple) {
        this.twoWay = false;
        this.isPurple = isPurple;
        this.lineCount = lineCount;
        this.nodeIndex1 = nodeIndex1;
        this.nodeIndex2 = nodeIndex2;

        createLines(nodeIndex1, nodeIndex2, lineCount, isPurple);
        setArrow();
        setArrowColor(isPurple ? purpleColor : whiteColor);
    }

    public void createLines(int nodeIndex1, int nodeIndex2, int lineCount, bool isPurple) {
        transform.localPosition = Vector3.zero;
        transform.localScale = Vector3.one;

        List<Vector3> linePoints = getLinePointsForTwoNodes(nodeIndex1, nodeIndex2, lineCount);
        string name = getNodeLinesString(nodeIndex1, nodeIndex2);
        lines = new List<LineRenderer>();

        // The points come in start/end pairs, so Count/2 segments are built; this equals lineCount
        // for any count of at least 1, e.g. lineCount 3 gives 2+4 = 6 points and 3 segments.
        for (int i = 0; i < linePoints.Count / 2; i++) {
            LineRenderer lineRenderer = createEdgeGameObject(name, linePoints[2 * i], linePoints[2 * i + 1]);
            // Reading lineRenderer.material gives this renderer its own material instance, which
            // is why the rebuild paths destroy lines[i].material before the GameObject.
            lineRenderer.material.color = isPurple ? purpleColor : whiteColor;

            float width = lineRenderer.startWidth;
            // Thinner lines for bigger bundles: 1 keeps the prefab width, 2 uses 2/3 of it, 3 uses
            // 1/3, and 4 or more use width/lineCount, e.g. 1/4 for four lines.
            if (lineCount == 1) {

            } else if(lineCount == 2) {
                width = lineRenderer.startWidth * 2.0f / 3;
            } else if (lineCount == 3) {
                width = lineRenderer.startWidth * 1.0f / 3;
            } else {
                width = lineRenderer.startWidth / lineCount;
            }

            lineRenderer.startWidth = width;
            lineRenderer.endWidth = width;

            lines.Add(lineRenderer);
        }

        this.name = name;
        // Any rebuild makes the edge crossable again.
        noPath = false;
    }


    LineRenderer createEdgeGameObject(string name, Vector3 pos1, Vector3 pos2) {

        GameObject lineGameObject = Instantiate(linePrefab);
        lineGameObject.transform.SetParent(transform);
        lineGameObject.transform.localPosition = Vector3.zero;
        lineGameObject.transform.localScale = Vector3.one;
        lineGameObject.name = name;

        LineRenderer lineRenderer = lineGameObject.GetComponent<LineRenderer>();

        //一条线就两个点就行，两个点的话，就是两端点。
        lineRenderer.positionCount = 2;
        lineRenderer.SetPosition(0, pos1);
        lineRenderer.SetPosition(1, pos2);

        return lineRenderer;
    }

    /// <summary>
    /// The smaller index always comes first, so (5, 2) and (2, 5) both give "2-5".
    /// </summary>
    public static string getNodeLinesString(int nodeIndex1, int nodeIndex2) {
        if (nodeIndex1 < nodeIndex2) {
            return nodeIndex1 + "-" + nodeIndex2;
        } else {
            return nodeIndex2 + "-" + nodeIndex1;
        }
    }

    public static List<Vector3> getLinePointsForTwoNodes(int nodeIndex1, int nodeIndex2, int lineCount) {
        Vector3 pos1 = OneStrokeAreaUtils.instance.getNodePosition(nodeIndex1);
        Vector3 pos2 = OneStrokeAreaUtils.instance.getNodePosition(nodeIndex2);
        float maxLineRenderPointDeta = OneStrokeAreaUtils.instance.getMaxLineRenderPointDeta();

        List<Vector3> allLinePoints = new List<Vector3>();

        //这是指点1到点2的方向
        Vector3 dir1 = pos2 - pos1;

        //垂直向量是和这个方向垂直的向量
        Vector3 vertiacl;

        // https://answers.unity.com/questions/21241/whats-the-right-way-to-take-cross-product-of-two.html
        Vector3 n = Vector3.Cross(dir1, Vector3.forward);
        vertiacl = n.normalized;


        //计算线的间隔。前提是，最大的线端点的距离是maxLineRenderPointDeta
        //偶数条线组成的线组，中间没有线
        //奇数条线组成的线组，中间一条线
        float pointDeta = 0;
        // With maximum spread 10: five lines get spacing 10/(5/2) = 5, so offsets 0, ±5, ±10; one
        // line gets 0; four lines get 20/3, so offsets 10, 3.33, -3.33, -10. In every case the
        // outermost lines sit at ±maxLineRenderPointDeta.
        if (lineCount % 2 == 1) {
            if (lineCount > 1) {
                pointDeta = maxLineRenderPointDeta / (lineCount / 2);
            }
        } else {
            pointDeta = maxLineRenderPointDeta * 2 / (lineCount - 1);
        }

        if (lineCount % 2 == 1) {
            // The centre segment comes first, then for each step one segment on the positive side
            // and its mirror on the negative side.
            for (int i = 0; i <= lineCount / 2; i++) {
                if (i == 0) {
                    allLinePoints.Add(pos1);
                    allLinePoints.Add(pos2);
                } else {

                    Vector3 newPos1 = vertiacl * pointDeta * i + pos1;
                    Vector3 newPos2 = vertiacl * pointDeta * i + pos2;
                    allLinePoints.Add(newPos1);
                    allLinePoints.Add(newPos2);

                    Vector3 newPos3 = -vertiacl * pointDeta * i + pos1;
                    Vector3 newPos4 = -vertiacl * pointDeta * i + pos2;
                    allLinePoints.Add(newPos3);
                    allLinePoints.Add(newPos4);
                }
            }
        } else {
            // An even bundle starts at the +max offset and steps across the centre towards -max.
            Vector3 pos1_1 = vertiacl * maxLineRenderPointDeta + pos1;
            Vector3 pos2_1 = vertiacl * maxLineRenderPointDeta + pos2;
            for (int i = 0; i < lineCount; i++) {
                Vector3 newPos1 = -vertiacl * pointDeta * i + pos1_1;
                Vector3 newPos2 = -vertiacl * pointDeta * i + pos2_1;
                allLinePoints.Add(newPos1);
                allLinePoints.Add(newPos2);
            }
        }

        return allLinePoints;
    }

    void setArrow() {
        arrow.enabled = true;

        Vector3 pos1 = OneStrokeAreaUtils.instance.getNodePosition(nodeIndex1);
        Vector3 pos2 = OneStrokeAreaUtils.instance.getNodePosition(nodeIndex2);

        arrow.gameObject.transform.localPosition = (pos1 + pos2) / 2;
        // The arrow's local +x axis is turned onto the direction from pos1 to pos2, and its
        // position is the edge's midpoint.
        arrow.gameObject.transform.localRotation = Quaternion.FromToRotation(Vector3.right, pos2 - pos1);
    }

    void setArrowColor(Color color) {
        arrow.color = color;
    }

    //一次只能操作一条边
    public void decreaseLine() {
        // The count is read before the old lines are destroyed, because the rebuild needs it.
        int currLineCount = lines.Count;
        if (currLineCount > 1) {
            for (int i = lines.Count - 1; i >= 0; i--) {
                Destroy(lines[i].material);
                Destroy(lines[i].gameObject);
            }
            lines.Clear();

            createLines(nodeIndex1, nodeIndex2, currLineCount - 1, isPurple);
        } else {
            // The arrow colour is set even for two-way edges, where setArrow never enabled the
            // arrow.
            lines[0].material.color = greenColor;
            noPath = true;
            setArrowColor(greenColor);
        }
    }

    //一次只能操作一条边
    public void increaseLine() {
        int currLineCount = lines.Count;
        // A used-up single line is restored in place, not doubled, so one increase undoes the last
        // decrease.
        if (currLineCount == 1 && noPath) {
            lines[0].material.color = isPurple ? purpleColor : whiteColor;
            noPath = false;
            if (!twoWay) {
                setArrowColor(isPurple ? purpleColor : whiteColor);
            }
        } else {
            for (int i = lines.Count - 1; i >= 0; i--) {
                Destroy(lines[i].material);
                Destroy(lines[i].gameObject);
            }
            lines.Clear();

            createLines(nodeIndex1, nodeIndex2, currLineCount + 1, isPurple);
        }
    }

    /// <summary>
    /// Only the indices and the arrow change; the existing segments stay until the next rebuild.
    /// </summary>
    public void changeDirection() {
        int tmp = nodeIndex1;
        this.nodeIndex1 = nodeIndex2;
        this.nodeIndex2 = tmp;

        setArrow();
    }

    public bool canGoToIndex(int nodeIndex) {
        // A one-way link leads only to nodeIndex2, and a single line is blocked once used up. No
        // lines means it cannot be crossed.
        if (lines.Count > 1) {
            // noPath is not checked here because it is only ever set when a single line is left.
            return twoWay || nodeIndex == nodeIndex2;
        } else if (lines.Count == 1) {
            if (noPath) {
                return false;
            } else {
                if (twoWay) {
                    return true;
                } else {
                    return nodeIndex == nodeIndex2;
                }
            }
        }

        return false;
    }
}
